/*
 * Code-behind for the material input control: it toggles ribbon buttons, filters typed characters
 * for the numeric boxes the same way as the actions control, and writes the concrete combo's
 * choice into MaterialViewModel. The selection is not mapped to values; the combo's index is cast
 * directly to the TA2.Concrete enum.
 */
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Primitives;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using Isolink.ViewModels;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Baml2006;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;


namespace Isolink.View.Steuerelemente {
    /// <summary>
    /// Material
    /// </summary>
    public partial class Material : EingabeControl {
        
        /// <summary>
        /// Material-Komponenteninitialisierung
        /// </summary>
        public Material() {
            this.InitializeComponent();
        }
        
        private void ToggleButton_Click(object sender, ExecuteRoutedEventArgs e)
        {
            if (sender is ActiproSoftware.Windows.Controls.Ribbon.Controls.Button myToggleButton)
            {
                myToggleButton.IsChecked = !myToggleButton.IsChecked;
            }
        }
        
        /// <summary>
        /// Sets Handled to true to reject typed text that the converter check refuses.
        /// </summary>
        private void TextBox_CheckDoubleInput(object sender, TextCompositionEventArgs e)
        {
            //plausibiltiätsüberprüfung eingabe.
            e.Handled =  !Sollavex.Gemeinsam.Allgemein.Konverter.IstGültigerDoubleWert(e.Text);
            System.Windows.Controls.TextBox t = (System.Windows.Controls.TextBox)sender;
            // For this character the converter verdict is replaced, so it passes only while the
            // box's text does not yet contain the looked-up string.
            if (e.Text == SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1725988203 ^ 647127161 ^ -1081231016))
            {
                // Nur ein "." zulassen.
                e.Handled = t.Text.Contains(SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(2064402310 ^ 2064391218));
            }
        }

        private void BetongueteTragschichtCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When DataContext is null no value is written.
            MaterialViewModel material = (MaterialViewModel)this.DataContext;
            System.Windows.Controls.ComboBox combo = (System.Windows.Controls.ComboBox)sender;
            if (material != null)
            {
                // The combo's items must be in the same order as the numeric values of
                // TA2.Concrete, since the index is cast without a lookup; for example, index 2
                // becomes the member with value 2.
                material.BetonGueteTragschicht = (TA2.Concrete)combo.SelectedIndex;
            }
        }

        private void DämmstoffCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
