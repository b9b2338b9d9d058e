/*
 * Filters keyboard input for the numeric text boxes, toggles ribbon buttons and keeps the name
 * combo box in step with the EinwirkungenViewModel read from DataContext. Index 0 of that combo is
 * the create entry: choosing it asks the view model for a new entry, and losing focus writes
 * edited text back into the name list for any later entry. The delete command works out the
 * clicked item's position from its item panel, removes that entry through the view model and then
 * picks a nearby selection. FindParent supplies the visual-tree walk used to find the clicked
 * item.
 */
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Docking.Primitives;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Core;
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
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;


namespace Isolink.View.Steuerelemente {
    /// <summary>
    /// Einwirkungen
    /// </summary>
    public partial class Einwirkungen : EingabeControl {
        
        /// <summary>
        /// Einwirkungen-Komponenteninitialisierung
        /// </summary>
        public Einwirkungen() {
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Runs before typed text reaches the box; setting Handled to true drops the typed text.
        /// </summary>
        private void TextBox_CheckDoubleInput(object sender, TextCompositionEventArgs e)
        {
            //plausibiltiätsüberprüfung eingabe.
            e.Handled =  !Sollavex.Gemeinsam.Allgemein.Konverter.IstGültigerDoubleWert(e.Text);
            System.Windows.Controls.TextBox t = (System.Windows.Controls.TextBox)sender;
            // For this one character the first verdict is overwritten, so acceptance depends only
            // on whether the box's current text already holds the looked-up string.
            if (e.Text == SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-1973640074 << 1 ^ 347673432))
            {
                // Nur ein "." zulassen.
                e.Handled = t.Text.Contains(SG9KiyIbtdgGDf12qr.z2jc63fLkugS1X8Q9N.tE1kD1vbB(-525577648 >> 6 ^ -8197379));
            }
        }

        /// <summary>
        /// Flips the checked state of an Actipro ribbon Button; any other sender is ignored.
        /// </summary>
        private void ToggleButton_Click(object sender, ExecuteRoutedEventArgs e)
        {
            if (sender is ActiproSoftware.Windows.Controls.Ribbon.Controls.Button myToggleButton)
            {
                myToggleButton.IsChecked = !myToggleButton.IsChecked;
            }
        }
        
        private void DifferenzTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void LineareÄnderungTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void BezeichnungCombo_TextChanged(object sender, TextChangedEventArgs e)
        {
            ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox combobox = (ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox)sender;
            // Text that matches no item is cleared, so the combo only ever shows names from its
            // list.
            if (combobox.SelectedItem == null)
            {
                combobox.Text = "";
            }
        }

        private void BezeichnungEinwirkungenCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            System.Windows.Controls.ComboBox combobox = (System.Windows.Controls.ComboBox)sender;
            if (combobox.SelectedItem != null)
            {
                // Choosing the create entry makes a new entry and then moves the selection to its
                // name, so the combo does not stay on the create entry.
                if (combobox.SelectedIndex == 0) //Erstellen
                {
                    EinwirkungenViewModel einwirkungenViewModel = (EinwirkungenViewModel)this.DataContext;
                    einwirkungenViewModel?.SetzeNeueEinwirkungen();
                    combobox.SelectedItem = einwirkungenViewModel?.SelektierteEinwirkungenName;
                }
            }
        }

        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox combobox = (ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox)sender;
            EinwirkungenViewModel einwirkungen = (EinwirkungenViewModel)this.DataContext;
            
            int i = combobox.SelectedIndex;
            // Index 0 (create entry) and -1 (nothing selected) are skipped, so only existing
            // entries can be renamed.
            if (i > 0)//Namen von neuen Kombinationen setzen
            {
                if (einwirkungen.EinwirkungenNamenListe[i] != combobox.Text)
                {
                    einwirkungen.EinwirkungenNamenListe[i] = combobox.Text;
                    // Selects index i again after the name list entry has been replaced, so the
                    // combo stays on the renamed entry.
                    combobox.SelectedIndex = i;
                }
            }
        }

        private void DeleteComboboxItem(object sender, ExecuteRoutedEventArgs e)
        {
            // Needs at least three items, the create entry plus two others, so the last remaining
            // entry can never be deleted.
            if (EWKcombo.Items.Count > 2)
            {
                int currentlySelectedIndex = this.EWKcombo.SelectedIndex;
                System.Windows.Controls.ComboBoxItem item = FindParent<System.Windows.Controls.ComboBoxItem>(sender as DependencyObject);
                System.Windows.Controls.StackPanel stackPanel = VisualTreeHelper.GetParent(item) as System.Windows.Controls.StackPanel;
                // The position comes from the panel's children, which relies on the panel holding
                // the items in list order.
                int index = stackPanel.Children.IndexOf(item);
                if (index > 0)
                {
                    // A selection at or after the deleted item is cleared before removal, so the
                    // combo is not left pointing at a shifted or removed entry.
                    if (!(currentlySelectedIndex < index))
                    {
                        EWKcombo.SelectedIndex = -1;
                    }
                    EinwirkungenViewModel einwirkungenViewModel = (EinwirkungenViewModel)this.DataContext;
                    einwirkungenViewModel.LoescheEinwirkungAt(index);

                    //Lag die Auswahl hinter dem gelöschten Element, ist sie um eins nach oben gerückt
                    if (currentlySelectedIndex > index)
                    {
                        currentlySelectedIndex--;
                    }

                    //Nach Löschen des Items wird das nächste Element ausgewählt
                    if (currentlySelectedIndex < EWKcombo.Items.Count)
                    {
                        EWKcombo.SelectedIndex = currentlySelectedIndex;
                    }
                    else
                    {
                        EWKcombo.SelectedIndex = EWKcombo.Items.Count - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Walks up the visual tree from the element's parent and returns the nearest ancestor of
        /// type T; the element itself is never tested, and null comes back once the root is passed
        /// without a match.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null)
                return null;
            T parent = parentObject as T;
            if (parent != null)
            {

                return parent;
            }
            else
            {
                return FindParent<T>(parentObject);
            }
        }
    }
}
