// Stand-in for the Actipro WPF assembly ActiproSoftware.Ribbon.Wpf: XAML namespace mapping, theme names, ribbon string overrides, shared event args.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/ribbon", "ActiproSoftware.Windows.Controls.Ribbon.Controls")]
[assembly: XmlnsDefinition("http://schemas.actiprosoftware.com/winfx/xaml/docking", "ActiproSoftware.Windows.Controls.Docking")]

namespace ActiproSoftware.Windows
{
    /// <summary>Args of a bool property change, raised after the new value is stored.</summary>
    public class BooleanPropertyChangedRoutedEventArgs : RoutedEventArgs
    {
    }
}

namespace ActiproSoftware.Windows.Themes
{
    /// <summary>Theme names the program passes on as text.</summary>
    public enum ThemeName
    {
        Office2010Silver
    }
}

namespace ActiproSoftware.Products.Ribbon
{
    /// <summary>Names of the built-in ribbon texts that can be overridden.</summary>
    public enum SRName
    {
        RibbonContextMenu_DropDownMaxCountExceeded,
        QuickAccessToolBar_CustomizeThisList,
        QuickAccessToolBar_AddItemsToThisToolbar,
        QuickAccessToolBar_CollapsedButton,
        QuickAccessToolBar_RemoveFromQuickAccessToolBar,
        QuickAccessToolBar_AddToQuickAccessToolBar,
        QuickAccessToolBar_ShowAboveTheRibbon,
        QuickAccessToolBar_ShowBelowTheRibbon
    }

    /// <summary>Holds the overrides of built-in ribbon texts.</summary>
    public static class SR
    {
        static readonly Dictionary<string, string> _texte = new Dictionary<string, string>();

        public static void SetCustomString(string name, string text)
        {
            _texte[name] = text;
        }
    }
}
