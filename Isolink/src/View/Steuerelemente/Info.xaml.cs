using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Sollavex.Gemeinsam.Basis;
using Sollavex.Gemeinsam.WPF;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaction logic for Info.xaml
    /// </summary>
    public partial class Info : UserControl
    {
        public Info()
        {
            InitializeComponent();
            var entryAssemly = Assembly.GetEntryAssembly();
            ProgrammName.ToolTip = entryAssemly.Location;
        }

        private void Info_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
                var entryAssemly = Assembly.GetEntryAssembly();
                Sollavex.Gemeinsam.Basis.Allgemein.Programm.Info(entryAssemly, out _, out var version, out var copyright);

                Version.Content = "Version " + version;
                Copyright.Content = copyright;
            }
        }

        private void HyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Hyperlink.HyperlinkRequestNavigate(sender, e);
        }
    }
}
