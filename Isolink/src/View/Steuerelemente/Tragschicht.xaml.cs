/*
 * Handles the input form for a supporting layer. Typed characters in numeric fields are filtered,
 * and the first entry of the openings and facing-layer combo boxes acts as a trigger for creating
 * a new entry. Typed combo text is kept as an item when focus leaves without a selection. Changes
 * that matter to the model go to the TragschichtViewModel read from DataContext at each event.
 * These include checked openings and facing layers, edits and focus loss of the CAD point table,
 * and taking over the facing-layer geometry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Sollavex.Gemeinsam.Allgemein;
using Isolink.ViewModels;
using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
using CheckBox = ActiproSoftware.Windows.Controls.Ribbon.Controls.CheckBox;
using ComboBox = ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für Tragschicht.xaml
    /// </summary>
    public partial class Tragschicht : EingabeControl
    {
        public Tragschicht()
        {
            InitializeComponent();
        }

        private void ToggleButton_Click(object sender, ExecuteRoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                // The ribbon button does not toggle by itself here, so each click flips its
                // checked state by hand.
                button.IsChecked = !button.IsChecked;
            }
        }


        /// <summary>
        /// Check input, if TextBox has only Doublewert
        /// </summary>
        private void TextBox_CheckDoubleInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled rejects the typed text, so anything Konverter does not accept as a
            // double never reaches the box.
            e.Handled = !Konverter.IstGültigerDoubleWert(e.Text);
            var textBox = (TextBox) sender;

            //Punkt wird nicht eingegeben, wenn schon einer vorhanden ist
            if (e.Text == ".")
            {
                // This overrides the result above for a dot: the first dot is always let through
                // and a second one is refused, so typing "." into "3.5" is rejected.
                e.Handled = (textBox.Text.Contains("."));
            }
        }

        private void ÖffnungenTragschichtCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (System.Windows.Controls.ComboBox) sender;
            // Position 0 is treated as the "new opening" entry, so choosing it runs the command
            // instead of selecting an existing opening.
            if ((comboBox.SelectedItem != null) && (comboBox.SelectedIndex == 0))
            {
                var trvm = (TragschichtViewModel) DataContext;
                trvm?.NeueÖffnungKommando.Execute(sender);
            }
        }

        private void TestCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void ComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var box = (ComboBox) sender;
                // Pressing Return adds the current text as a new item and selects it; duplicates
                // and empty text are added as well.
                var newItem = new ComboBoxItem {Content = box.Text};
                box.Items.Add(newItem);
                newItem.IsSelected = true;
            }
        }

        private void TragschichtCombo_LostFocus(object sender, RoutedEventArgs e)
        {
            var box = (ComboBox) sender;
            if (box.SelectedItem == null)
            {
                // With no selection the whole list is replaced by a single item holding the typed
                // text, so free text survives leaving the box.
                box.Items.Clear();
                var newItem = new ComboBoxItem {Content = box.Text};
                box.Items.Add(newItem);
                box.SelectedItem = newItem;
            }
        }

        private void ÖffnungenTragschichtCombo_LostFocus(object sender, RoutedEventArgs e)
        {
            var box = (ComboBox) sender;
            if (box.SelectedItem == null)
            {
                // Unlike the supporting-layer box, existing items are kept and the typed text is
                // appended as one more item.
                var newItem = new ComboBoxItem {Content = box.Text};
                box.Items.Add(newItem);
                box.SelectedItem = newItem;
            }
        }

        private void VorsatzschichtCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var box = (System.Windows.Controls.ComboBox) sender;
            if (box.SelectedValue != null)
            {
                // Only a real selection at position 0 creates a new facing layer; clearing the
                // selection leaves SelectedValue null and does nothing.
                if ((box.SelectedItem != null) && (box.SelectedIndex == 0))
                {
                    var trvm = (TragschichtViewModel) DataContext;
                    trvm?.NeueVorsatzschichtKommando.Execute(sender);
                }
            }
        }

        private void ÖffnungenCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var checkBox = (CheckBox) sender;
            var trvm = (TragschichtViewModel) DataContext;
            // The checkbox label is what identifies the opening added to the supporting layer.
            trvm?.FügeÖffnungDerTragschichtHinzu(checkBox.Label);
        }

        private void ÖffnungenCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking only shows a message; the view model is not changed.
            MessageBox.Show("Alter wird nicht hinzugefügt");
        }

        private void Vorsatzschicht_Checked(object sender, RoutedEventArgs e)
        {
            var checkBox = (CheckBox) sender;
            var trvm = (TragschichtViewModel) DataContext;
            trvm?.FügeVorsatzschichtDerTragschichtHinzu(checkBox.Label);
        }

        private void Vorsatzschicht_Unchecked(object sender, RoutedEventArgs e)
        {
            // As with openings, unchecking only shows a message and leaves the view model
            // unchanged.
            MessageBox.Show(@"wird nicht hinzugefügt");
        }

        private void KoordinatenDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }

        private void ThemedDataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Diese Methode wird auch dann aufgerufen, wenn man z.B. 'TAB'
            // drückt ohne eine Änderung vorgenommen zu haben.
            // Man kann diese Ereignisse aber nicht mehr unterscheiden, da Cell bereits geändert wurde
            // https://stackoverflow.com/questions/4763363/silverlight-datagrid-cell-edit-event-not-fired-accurately/4789738#4789738
            var trvm = (TragschichtViewModel) DataContext;
            // The view model is told on every edit end, changed or not.
            trvm.CADPunkteTabelleIstGeändert();
        }

        private void ThemedDataGrid_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus also arrives when focus only moves between cells, so the newly focused
            // element is checked first.
            var lFocusedElement = FocusManager.GetFocusedElement(Application.Current.MainWindow) as Control;

            if (lFocusedElement != null)
            {
                if (lFocusedElement.Parent != null)
                {
                    // Only when focus lands on a control that is not directly inside a
                    // DataGridCell is the table treated as left; the exact type comparison means
                    // subclasses of DataGridCell count as outside.
                    if (lFocusedElement.Parent.GetType() != typeof(DataGridCell))
                    {
                        var trvm = (TragschichtViewModel) DataContext;
                        trvm.CADPunkteTabelleLostFocus();
                    }
                }
            }
        }

        private void ThemedDataGrid_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
        }

        private void VorsatzschichtGeometrie_Button_Click(object sender, RoutedEventArgs e)
        {
            var trvm = (TragschichtViewModel) DataContext;
            // Asks the view model to take over the facing-layer geometry.
            trvm.VorsatzschichtGeometrieÜbernehmen();
        }
    }
}
