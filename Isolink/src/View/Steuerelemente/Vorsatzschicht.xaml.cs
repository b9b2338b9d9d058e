/*
 * Code-behind for the facing-layer input panel. Keystroke filters reject text that Konverter does
 * not accept as a double or integer. The remaining handlers pass combo box, data grid and button
 * events to the VorsatzschichtViewModel taken from DataContext. The name combo treats index 0 as a
 * request to create a new facing layer, rebuilds its list on mouse down, and writes edited text
 * back into the view model's name list when it loses focus. The coordinate grid reports every cell
 * edit, and reports again once focus leaves the grid entirely.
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
using IVisual = Sollavex.CAD.EngineDWG.IVisual;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für Vorsatzschicht.xaml
    /// </summary>
    public partial class Vorsatzschicht : EingabeControl
    {
        public Vorsatzschicht()
        {
            InitializeComponent();

           
        }

        /// <summary>
        /// The typed text is checked by Konverter first, but for a decimal point that result is
        /// overwritten: a point is accepted only while the box holds none yet, so typing "." into
        /// "1" gives "1." and a second point is rejected.
        /// </summary>
        private void TextBox_CheckDoubleInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !Konverter.IstGültigerDoubleWert(e.Text);
            TextBox textbox = (TextBox)sender;

            if (e.Text == ".")
            {
                e.Handled = textbox.Text.Contains(".");
                
            }
            
        }

        private void TextBox_CheckIntegerInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !Konverter.IstGültigerIntegerWert(e.Text);
        }


        /// <summary>
        /// Index 0 works as a create entry: the view model creates a new facing layer and the combo
        /// then selects the name the view model reports as selected, moving off the create entry. A
        /// cleared selection (null item) does nothing.
        /// </summary>
        private void BezeichnungVorsatzschichtCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = (ComboBox)sender;

            if (cb.SelectedItem != null)
            {
                if (cb.SelectedIndex == 0)
                {
                    VorsatzschichtViewModel vm = (VorsatzschichtViewModel)this.DataContext;
                    vm?.SetzeNeueVorsatzschicht();

                    cb.SelectedItem = vm?.SelektierteVorsatzschichtName;
                }
            }
        }

        /// <summary>
        /// The name list is rebuilt on every mouse down, before the drop-down opens, so its items
        /// match the view model's current layers.
        /// </summary>
        private void BezeichnungVorsatzschichtCombo_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            VorsatzschichtViewModel vm = (VorsatzschichtViewModel)this.DataContext;
            vm.AktualisiereVorsatzschichtNamenListe();
        }

        private void ÖffnungenVorsatzschichtCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        private void BezeichnungVerstärkungVorsatzschichtCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           

        }

        private void BezeichnungAnkerVorsatzschichtCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }

        private void ÖffnungenVorsatzschicht_Checked(object sender, RoutedEventArgs e)
        {
          
        }

        private void ÖffnungenVorsatzschicht_UnChecked(object sender, RoutedEventArgs e)
        {
            
            MessageBox.Show("Unchecked");
        }

        private void KoordinatenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            
           
        }

        /// <summary>
        /// Text with no selected item behind it is cleared, so the box shows nothing until a list
        /// entry is chosen.
        /// </summary>
        private void VorsatzschichtBezeichnungCombo_TextChanged(object sender, TextChangedEventArgs e)
        {
            RibbonControls.ComboBox cb = (RibbonControls.ComboBox) sender;

            if (cb.SelectedItem == null)
            {
                cb.Text = "";
            }

           
        }

        /// <summary>
        /// Renames the selected layer: typed text that differs from the list entry replaces it. The
        /// &gt; 0 check leaves out both the create entry at index 0 and the no-selection index -1.
        /// </summary>
        private void BezeichnungVorsatzschichtCombo_LostFocus(object sender, RoutedEventArgs e)
        {
            RibbonControls.ComboBox cb = (RibbonControls.ComboBox) sender;
            
            VorsatzschichtViewModel vm = (VorsatzschichtViewModel) this.DataContext;
            int altIndex = cb.SelectedIndex;

            if ( (altIndex) > 0)
            {
                if (vm.VorsatzschichtNamenListe[altIndex] !=cb.Text)
                {
                    vm.VorsatzschichtNamenListe[altIndex] = cb.Text;
                    // The index is set again after the list element is replaced, so the renamed
                    // entry stays selected.
                    cb.SelectedIndex = altIndex;
                    
                }
               
            }
            
        }

        /// <summary>
        /// Each finished cell edit tells the view model that the CAD point table has changed,
        /// before the row is committed.
        /// </summary>
        private void ThemedDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            VorsatzschichtViewModel vm = (VorsatzschichtViewModel) this.DataContext;
            vm.CADPunkteTabelleIstGeändert();
        }

        private void ThemedDataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
            
        }

        private void ThemedDataGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            // The focused element is read from the main window, because focus has already moved on
            // when this handler runs.
            Control ctrl = System.Windows.Input.FocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow) as Control;

            // Focus landing on a control whose parent is not a DataGridCell means it has left the
            // grid rather than moved between cells. Only then is the lost focus reported. A
            // focused element that is not a Control, or has no parent, is ignored.
            if ( ctrl != null && ctrl.Parent !=null && ctrl.Parent.GetType() != typeof(DataGridCell))
            {
                VorsatzschichtViewModel vm = (VorsatzschichtViewModel) this.DataContext;
                vm.CADPunkteTabelleLostFocus();
            }
           
        }

        private void TragschichtGeometrie_Button_Click(object sender, RoutedEventArgs e)
        {
            VorsatzschichtViewModel vm = (VorsatzschichtViewModel) this.DataContext;
            vm.TragschichtGeometrieÜbernehmen();
        }
    }
}
