// Stand-in for the Actipro ribbon backstage (Backstage, BackstageTab) of ActiproSoftware.Ribbon.Wpf.
using System;
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>Backstage: its tabs listed on the left, the selected tab's page on the right.</summary>
    public class Backstage : TabControl
    {
        public Backstage()
        {
            TabStripPlacement = Dock.Left;
        }
    }

    /// <summary>A backstage page; clicking its tab focuses it.</summary>
    public class BackstageTab : TabItem
    {
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Tabs without a header show their name.
            if (Header == null)
                Header = Name;
        }
    }
}
