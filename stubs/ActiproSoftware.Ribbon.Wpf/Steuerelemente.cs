// Stand-in for the Actipro ribbon controls (Button, ComboBox, TextBox, CheckBox, Tab, Group) of ActiproSoftware.Ribbon.Wpf.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>Args of a ribbon button's Click.</summary>
    public class ExecuteRoutedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>Args of the ribbon's SelectedTabChanged.</summary>
    public class TabPropertyChangedRoutedEventArgs : RoutedEventArgs
    {
    }

    /// <summary>
    /// Ribbon button: shows its Label, raises Click with the button as sender and never toggles
    /// IsChecked itself; the callers flip it.
    /// </summary>
    public class Button : ContentControl
    {
        bool _istGewählt;
        bool _gedrückt;

        public Button()
        {
            var rand = new FrameworkElementFactory(typeof(Border));
            rand.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            rand.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(BorderBrushProperty));
            rand.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(BorderThicknessProperty));
            rand.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            rand.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(Button)) { VisualTree = rand };
            Padding = new Thickness(6, 2, 6, 2);
            BorderThickness = new Thickness(1);
            BorderBrush = SystemColors.ControlDarkBrush;
            Background = SystemColors.ControlLightBrush;
        }

        public event EventHandler<ExecuteRoutedEventArgs> Click;

        public string Label
        {
            get { return Content as string; }
            set { Content = value; }
        }

        public bool IsChecked
        {
            get { return _istGewählt; }
            set
            {
                _istGewählt = value;
                Background = value ? SystemColors.ControlDarkBrush : SystemColors.ControlLightBrush;
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Buttons without a Label show their name.
            if (Content == null)
                Content = Name;
        }

        // Handled, so a click on a button inside a ComboBox item does not select that item.
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _gedrückt = true;
            e.Handled = true;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            _gedrückt = false;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!_gedrückt)
                return;
            _gedrückt = false;
            e.Handled = true;
            Click?.Invoke(this, new ExecuteRoutedEventArgs());
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key != Key.Enter && e.Key != Key.Space)
                return;
            e.Handled = true;
            Click?.Invoke(this, new ExecuteRoutedEventArgs());
        }
    }

    /// <summary>
    /// Ribbon combo box: a WPF ComboBox whose items sit in a plain StackPanel. WPF's text search is
    /// off, so a typed name that no entry starts with keeps the selected entry and reaches the Text
    /// binding as its new name instead of dropping the selection.
    /// </summary>
    public class ComboBox : System.Windows.Controls.ComboBox
    {
        public ComboBox()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(StackPanel)));
            IsTextSearchEnabled = false;
        }

        /// <summary>The container of the selected item, or null.</summary>
        public object ActiveItem
        {
            get { return SelectedIndex < 0 ? null : ItemContainerGenerator.ContainerFromIndex(SelectedIndex); }
        }
    }

    /// <summary>Ribbon text box: a WPF TextBox.</summary>
    public class TextBox : System.Windows.Controls.TextBox
    {
    }

    /// <summary>Ribbon check box: a WPF CheckBox whose Label is its content.</summary>
    public class CheckBox : System.Windows.Controls.CheckBox
    {
        public string Label
        {
            get { return Content as string; }
            set { Content = value; }
        }
    }

    /// <summary>Ribbon tab: its Label is the header, its children stand side by side.</summary>
    [ContentProperty("Items")]
    public class Tab : TabItem
    {
        readonly StackPanel _leiste = new StackPanel { Orientation = Orientation.Horizontal };

        public Tab()
        {
            Content = _leiste;
        }

        public string Label
        {
            get { return Header as string; }
            set { Header = value; }
        }

        public UIElementCollection Items
        {
            get { return _leiste.Children; }
        }
    }

    /// <summary>Ribbon group: a framed row of controls under its Label.</summary>
    [ContentProperty("Items")]
    public class Group : GroupBox
    {
        readonly StackPanel _leiste = new StackPanel { Orientation = Orientation.Horizontal };

        public Group()
        {
            Content = _leiste;
        }

        public string Label
        {
            get { return Header as string; }
            set { Header = value; }
        }

        public UIElementCollection Items
        {
            get { return _leiste.Children; }
        }
    }
}
