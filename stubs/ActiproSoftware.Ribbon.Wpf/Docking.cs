// Stand-in for the Actipro docking controls (DockSite, SplitContainer, ToolWindowContainer, ToolWindow) of ActiproSoftware.Ribbon.Wpf.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking.Primitives;

namespace ActiproSoftware.Windows.Controls.Docking
{
    /// <summary>Kinds of docking menus.</summary>
    public enum DockingMenuKind
    {
        WindowTabChannel
    }

    /// <summary>Args naming the tool window an event is about.</summary>
    public class DockingWindowEventArgs : RoutedEventArgs
    {
        public DockingWindowEventArgs(ToolWindow window)
        {
            Window = window;
        }

        public ToolWindow Window { get; }
    }

    /// <summary>Args of a docking menu about to open; Handled keeps it shut.</summary>
    public class DockingMenuEventArgs : DockingWindowEventArgs
    {
        public DockingMenuEventArgs(ToolWindow window, DockingMenuKind kind, ContextMenu menu) : base(window)
        {
            Kind = kind;
            Menu = menu;
        }

        public DockingMenuKind Kind { get; }

        public ContextMenu Menu { get; }
    }

    /// <summary>Hosts the docked tool windows and reports which one is active.</summary>
    public class DockSite : ContentControl
    {
        ToolWindow _aktivesFenster;

        public event EventHandler<DockingWindowEventArgs> WindowActivated;

        public event EventHandler<DockingMenuEventArgs> MenuOpening;

        public DockSite()
        {
            AddHandler(Keyboard.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler(BeiFokus), true);
        }

        public DockHost PrimaryDockHost { get; } = new DockHost();

        /// <summary>Raises WindowActivated only when the active window changes.</summary>
        internal void Aktiviere(ToolWindow fenster)
        {
            if (fenster == _aktivesFenster)
                return;
            _aktivesFenster = fenster;
            WindowActivated?.Invoke(this, new DockingWindowEventArgs(fenster));
        }

        /// <summary>Raises MenuOpening and tells whether the menu may show.</summary>
        internal bool ÖffneMenü(ToolWindow fenster, ContextMenu menü)
        {
            var args = new DockingMenuEventArgs(fenster, DockingMenuKind.WindowTabChannel, menü);
            MenuOpening?.Invoke(this, args);
            return !args.Handled;
        }

        // Focus moving into a docked window (or its tab) makes that window the active one.
        void BeiFokus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var element = e.NewFocus as DependencyObject;
            while (element != null && element != this)
            {
                var fenster = element as ToolWindow ?? (element as TabItem)?.Content as ToolWindow;
                if (fenster != null && LogicalTreeHelper.GetParent(fenster) is ToolWindowContainer)
                {
                    Aktiviere(fenster);
                    return;
                }
                element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
        }
    }

    /// <summary>Places its children side by side (or one above the other) with splitters between them.</summary>
    public class SplitContainer : Grid
    {
        public Orientation Orientation { get; set; }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            var teile = new UIElement[Children.Count];
            Children.CopyTo(teile, 0);
            var waagerecht = Orientation == Orientation.Horizontal;
            for (int i = 0; i < teile.Length; i++)
            {
                if (i > 0)
                {
                    var trenner = new GridSplitter { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                    if (waagerecht)
                        trenner.Width = 5;
                    else
                        trenner.Height = 5;
                    Setze(trenner, GridLength.Auto, waagerecht);
                    Children.Add(trenner);
                }
                Setze(teile[i], new GridLength(1, GridUnitType.Star), waagerecht);
            }
        }

        void Setze(UIElement element, GridLength größe, bool waagerecht)
        {
            if (waagerecht)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = größe });
                SetColumn(element, ColumnDefinitions.Count - 1);
            }
            else
            {
                RowDefinitions.Add(new RowDefinition { Height = größe });
                SetRow(element, RowDefinitions.Count - 1);
            }
        }
    }

    /// <summary>Shows its tool windows as tabs titled with their Title; closed windows lose their tab.</summary>
    public class ToolWindowContainer : TabControl
    {
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var reiter = (TabItem)element;
            var fenster = (ToolWindow)item;
            reiter.Header = fenster.Title;
            reiter.SetBinding(VisibilityProperty, new Binding("IsOpen") { Source = fenster, Converter = new BooleanToVisibilityConverter() });
            var menü = new ContextMenu();
            reiter.ContextMenu = menü;
            reiter.ContextMenuOpening += (sender, e) =>
            {
                var schließen = new MenuItem { Header = "Schließen" };
                schließen.Click += (s, a) => fenster.IsOpen = false;
                menü.Items.Clear();
                menü.Items.Add(schließen);
                e.Handled = fenster.DockSite != null && !fenster.DockSite.ÖffneMenü(fenster, menü);
            };
        }
    }

    /// <summary>A dockable window showing its content.</summary>
    public class ToolWindow : ContentControl
    {
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(ToolWindow), new FrameworkPropertyMetadata(true, BeiIsOpenGeändert));

        public string Title { get; set; }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>The dock site holding this window, found through the logical parents.</summary>
        public DockSite DockSite
        {
            get
            {
                var element = LogicalTreeHelper.GetParent(this);
                while (element != null && !(element is DockSite))
                    element = LogicalTreeHelper.GetParent(element);
                return (DockSite)element;
            }
        }

        public DockHost DockHost
        {
            get { return DockSite?.PrimaryDockHost; }
        }

        /// <summary>Opens the window, selects its tab, makes it the active window and focuses it.</summary>
        public void Activate()
        {
            IsOpen = true;
            var behälter = LogicalTreeHelper.GetParent(this) as ToolWindowContainer;
            if (behälter != null)
            {
                behälter.SelectedItem = this;
                behälter.UpdateLayout();
            }
            DockSite?.Aktiviere(this);
            Focus();
        }

        // A closed window that is the selected tab hands the selection to an open one.
        static void BeiIsOpenGeändert(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var fenster = (ToolWindow)d;
            var behälter = LogicalTreeHelper.GetParent(fenster) as ToolWindowContainer;
            if ((bool)e.NewValue || behälter == null || behälter.SelectedItem != fenster)
                return;
            foreach (ToolWindow anderes in behälter.Items)
            {
                if (anderes.IsOpen)
                {
                    behälter.SelectedItem = anderes;
                    return;
                }
            }
            behälter.SelectedItem = null;
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Docking.Primitives
{
    /// <summary>The host a docked tool window sits in; compared by reference only.</summary>
    public class DockHost
    {
    }
}
