// Stand-in for the maker's docking-layout helpers (extension methods on the dock site): the layout is kept as an XML string.
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Serialization;

namespace Sollavex.Einstellung.Dateien.Medium
{
    public static class DockSiteLayout
    {
        public static string SaveLayoutToXmlString(this DockSite dockSite) => new DockSiteLayoutSerializer().SaveToString(dockSite);

        public static void LoadLayoutFromXmlString(this DockSite dockSite, string xml) => new DockSiteLayoutSerializer().LoadFromString(xml, dockSite);

        /// <summary>Lays the split containers out anew after a layout was applied.</summary>
        public static void RefreshSlotsSizesAllSplitContainer(this DockSite dockSite) => dockSite.UpdateLayout();
    }
}
