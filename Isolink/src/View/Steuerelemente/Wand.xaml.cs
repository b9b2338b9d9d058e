/*
 * Code-behind for the wall panel. It filters keystrokes with Konverter and copies each
 * layer-thickness text box into the matching WandViewModel property as an integer on every text
 * change. A Ribbon toggle button's checked state is flipped by hand when it executes. The two
 * wall-type radio buttons switch the view model between manual embedding depth for a sandwich wall
 * and non-manual depth for an element wall.
 */
using System.Windows;
using System.Windows.Controls;

using System.Windows.Input;
using RibbonControls = ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.Logbuch;
using Sollavex.Gemeinsam.WPF.Spracheinstellungen;
using Sollavex.Gemeinsam.WPF.Steuerelemente.MCN.Aktivierungsrahmen;
using Sollavex.Gemeinsam.WPF.Steuerelemente.MCN.Bedienelemente;
using Sollavex.Textformat.WPF;
using Isolink.ViewModels;

namespace Isolink.View.Steuerelemente
{
    public partial class Wand : EingabeControl
    {
        public Wand()
        {
            InitializeComponent();
            
        }

        private void TextBox_CheckDoubleInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !Konverter.IstGültigerDoubleWert(e.Text);
            TextBox textbox = (TextBox)sender;

            if (e.Text == ".")
            {
                e.Handled = textbox.Text.Contains(".");

            }

        }

        /// <summary>
        /// Applied per typed text, so the thickness handlers below only see digits entered from the
        /// keyboard.
        /// </summary>
        private void TextBox_CheckIntegerInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !Konverter.IstGültigerIntegerWert(e.Text);
        }

        /// <summary>
        /// Runs on every change, so each keystroke updates the view model at once. Empty text
        /// stores 0, so clearing the box resets the thickness. Otherwise, for example, "80" becomes
        /// 80, and text that is no integer (pasted letters, too many digits) changes nothing.
        /// </summary>
        private void TragschichtTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            WandViewModel vm = (WandViewModel) this.DataContext;
            TextBox tb = (TextBox)sender;

            if (tb.Text == "") vm.DickeTragschicht = 0;
            else if (int.TryParse(tb.Text, out int dicke)) vm.DickeTragschicht = dicke;
        }

        private void VorsatzschichtTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            WandViewModel vm = (WandViewModel)this.DataContext;
            TextBox tb = (TextBox)sender;

            if (tb.Text == "") vm.DickeVorsatzschicht = 0;
            else if (int.TryParse(tb.Text, out int dicke)) vm.DickeVorsatzschicht = dicke;

            
        }

        private void EinbindetiefeTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void DämmschichtTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            WandViewModel vm = (WandViewModel)this.DataContext;
            TextBox tb = (TextBox)sender;

            if (tb.Text == "") vm.DickeDämmschicht = 0;
            else if (int.TryParse(tb.Text, out int dicke)) vm.DickeDämmschicht = dicke;
        }

        private void OrtbetonschichtTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            WandViewModel vm = (WandViewModel)this.DataContext;
            TextBox tb = (TextBox)sender;

            if (tb.Text == "") vm.DickeOrtbetonschicht = 0;
            else if (int.TryParse(tb.Text, out int dicke)) vm.DickeOrtbetonschicht = dicke;
        }

        private void GesamtwandstärkeTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Flips IsChecked and moves focus to the button. A sender that is not a Ribbon Button is
        /// ignored.
        /// </summary>
        private void ToggleButton_Click(object sender, RibbonControls.ExecuteRoutedEventArgs e)
        {
            RibbonControls.Button button = sender as RibbonControls.Button;

            if (button != null)
            {
                button.IsChecked = !button.IsChecked;
                button.Focus();
            }
        }

        /// <summary>
        /// Turns on manual embedding depth and fills only zero depths, in order. The facing-layer
        /// depth defaults to the facing thickness, and the supporting-layer depth then defaults to
        /// that facing depth. Example: thickness 70 with both depths 0 gives both depths 70. The
        /// order matters, because the second default reads the value the first one just set.
        /// Non-zero depths are kept.
        /// </summary>
        private void radioButtonSandwichwand_Checked(object sender, RoutedEventArgs e)
        {
            WandViewModel vm = (WandViewModel) this.DataContext;
            vm.EinbindeTiefeManuell = true;

            if (vm.EinbindeTiefeVorsatzschicht == 0) vm.EinbindeTiefeVorsatzschicht = vm.DickeVorsatzschicht;

            if (vm.EinbindeTiefeTragschicht == 0) vm.EinbindeTiefeTragschicht = vm.EinbindeTiefeVorsatzschicht;


        }

        /// <summary>
        /// Only switches manual depth off. The depth values already set stay unchanged.
        /// </summary>
        private void radioButtonElementwand_Checked(object sender, RoutedEventArgs e)
        {
            WandViewModel vm = (WandViewModel)this.DataContext;
            vm.EinbindeTiefeManuell = false;
        }
    }
}
