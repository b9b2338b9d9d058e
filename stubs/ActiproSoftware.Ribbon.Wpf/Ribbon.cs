// Stand-in for the Actipro ribbon window and ribbon (RibbonWindow, Ribbon, quick access toolbar, application button) of ActiproSoftware.Ribbon.Wpf.
using System;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Core;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    /// <summary>Window holding a ribbon; shows the open document's name in its title.</summary>
    public class RibbonWindow : Window
    {
        string _titel;

        public string DocumentName
        {
            set
            {
                if (_titel == null)
                    _titel = Title;
                Title = string.IsNullOrEmpty(value) ? _titel : value + " - " + _titel;
            }
        }
    }

    /// <summary>
    /// Ribbon: application button and quick access items on top, the tabs below; while the
    /// application menu is open it shows that menu instead of the tabs.
    /// </summary>
    public class Ribbon : ContentControl
    {
        readonly QuickAccessToolBar _schnellzugriff = new QuickAccessToolBar();
        readonly TabControl _reiter = new TabControl();
        readonly ContentControl _anwendungsmenü = new ContentControl { Visibility = Visibility.Collapsed };
        bool _istAnwendungsmenüOffen;
        int _zeilen;
        int _ebene;

        public Ribbon()
        {
            var datei = new ApplicationButton();
            datei.Click += (sender, e) => IsApplicationMenuOpen = !IsApplicationMenuOpen;
            var kopf = new StackPanel { Orientation = Orientation.Horizontal };
            kopf.Children.Add(datei);
            kopf.Children.Add(_schnellzugriff);
            DockPanel.SetDock(kopf, Dock.Top);
            DockPanel.SetDock(_reiter, Dock.Top);
            var wurzel = new DockPanel { Background = SystemColors.ControlBrush };
            wurzel.Children.Add(kopf);
            wurzel.Children.Add(_reiter);
            wurzel.Children.Add(_anwendungsmenü);
            Content = wurzel;
            // SelectionChanged also bubbles up from controls inside the tabs.
            _reiter.SelectionChanged += (sender, e) =>
            {
                if (e.OriginalSource == _reiter)
                    SelectedTabChanged?.Invoke(this, new TabPropertyChangedRoutedEventArgs());
            };
        }

        public event EventHandler<BooleanPropertyChangedRoutedEventArgs> IsApplicationMenuOpenChanged;

        public event EventHandler<TabPropertyChangedRoutedEventArgs> SelectedTabChanged;

        public UIElementCollection QuickAccessToolBarItems
        {
            get { return _schnellzugriff.Children; }
        }

        public ItemCollection Tabs
        {
            get { return _reiter.Items; }
        }

        public object ApplicationMenu
        {
            get { return _anwendungsmenü.Content; }
            set { _anwendungsmenü.Content = value; }
        }

        /// <summary>Shows or hides the application menu; the change event fires after the value is stored.</summary>
        public bool IsApplicationMenuOpen
        {
            get { return _istAnwendungsmenüOffen; }
            set
            {
                if (value == _istAnwendungsmenüOffen)
                    return;
                _istAnwendungsmenüOffen = value;
                _anwendungsmenü.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                _reiter.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
                // While open, the ribbon spans the rows below it in its Grid and covers them.
                if (value)
                {
                    _zeilen = Grid.GetRowSpan(this);
                    _ebene = Panel.GetZIndex(this);
                }
                Grid.SetRowSpan(this, value ? int.MaxValue : _zeilen);
                Panel.SetZIndex(this, value ? int.MaxValue : _ebene);
                IsApplicationMenuOpenChanged?.Invoke(this, new BooleanPropertyChangedRoutedEventArgs());
            }
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives
{
    /// <summary>Row of always visible ribbon buttons.</summary>
    public class QuickAccessToolBar : StackPanel
    {
        public QuickAccessToolBar()
        {
            Orientation = Orientation.Horizontal;
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls.Core
{
    /// <summary>Button that opens and closes the ribbon's application menu.</summary>
    public class ApplicationButton : System.Windows.Controls.Button
    {
        public ApplicationButton()
        {
            Content = "Datei";
        }
    }
}
