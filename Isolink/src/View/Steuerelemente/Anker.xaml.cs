/*
 * Seeds default minimum edge distances and anchor spacings, limits the numeric text boxes to
 * number input, and flips the checked state of the ribbon option buttons. It also keeps the
 * editable layout-name combo box AVcombo in step with the view model's AnkerverteilungNamenListe.
 * Picking entry 0 creates a new layout, leaving the box writes the typed name back, and an item's
 * X button deletes that layout. All three work through the AnkerViewModel taken from DataContext
 * and rely on entry 0 being a command rather than a layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using Isolink.ViewModels;
using Sollavex.Gemeinsam.Allgemein;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für Anker.xaml
    /// </summary>
    public partial class Anker : EingabeControl
    {
        #region Properties
        /// <summary>
        /// Four edge distances, one per side (left, right, top, bottom), each set to 100.0 mm by
        /// the constructor.
        /// </summary>
        public List<AbstandThermoanker> Mindestrandabstand { get; set; }
        /// <summary>
        /// Two spacings, one per direction, set by the constructor to 420.0 mm horizontal and 425.0
        /// mm vertical.
        /// </summary>
        public List<AbstandThermoanker> Ankerabstand { get; set; }
        #endregion

        #region Konstruktor
        public Anker()
        {
            // Both lists are built before InitializeComponent, so they are already filled when the
            // markup is loaded.
            Mindestrandabstand = new List<AbstandThermoanker>
                                       {
                                           new AbstandThermoanker
                                               {
                                                   AbstandRichtung = "Links",
                                                   AbstandMillimeter =
                                                       100.0
                                               },
                                           new AbstandThermoanker
                                               {
                                                   AbstandRichtung = "Rechts",
                                                   AbstandMillimeter =
                                                       100.0
                                               },
                                           new AbstandThermoanker
                                               {
                                                   AbstandRichtung = "Oben",
                                                   AbstandMillimeter =
                                                       100.0
                                               },
                                           new AbstandThermoanker
                                               {
                                                   AbstandRichtung =
                                                       "Unten",
                                                   AbstandMillimeter =
                                                       100.0
                                               }
                                       };

            // The horizontal and vertical spacings differ: 420.0 against 425.0 mm.
            Ankerabstand = new List<AbstandThermoanker>
                                       {
                                           new AbstandThermoanker
                                               {
                                                   AbstandRichtung =
                                                       "Horizontal",
                                                   AbstandMillimeter =
                                                       420.0
                                               },
                                           new AbstandThermoanker
                                               {
                                                   AbstandRichtung =
                                                       "Vertikal",
                                                   AbstandMillimeter =
                                                       425.0
                                               }
                                       };

            InitializeComponent();
        }

        #endregion
        
        /// <summary>
        /// Handles PreviewTextInput, so setting Handled to true drops the typed text before it
        /// reaches the box.
        /// </summary>
        private void TextBox_CheckDoubleInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any input that Konverter.IstGültigerDoubleWert does not accept.
            e.Handled = !(Konverter.IstGültigerDoubleWert(e.Text));

            TextBox t = (TextBox)sender;
            // Double nur einmal vergeben
            if (e.Text == Isolink.Lokalisierung.Dezimaltrennzeichen)
            {
                // Overrides the result above for the separator alone: with 12 in the box a
                // separator is accepted, but with 12, a separator and 5 a second one is refused.
                e.Handled = t.Text.Contains(Isolink.Lokalisierung.Dezimaltrennzeichen);
            }

        }


        /// <summary>
        /// Shared by the three option buttons; each click inverts IsChecked, and a sender that is
        /// not a ribbon Button is left alone.
        /// </summary>
        private void ToggleButton_Click(object sender, ActiproSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
        {
            var button = sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;

            if (button != null)
            {
                button.IsChecked = !button.IsChecked;
            }
        }


        private void VerteilungCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void ThermoankerCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void AnkerabstandTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void DämmplatteCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void LinksTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void RechtsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void ObenTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void UntenTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void HorizontalTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void VertikalTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
        }
        

        /// <summary>
        /// If the edit text changes while no item is selected, the text is emptied, so the box
        /// never keeps text without a selected entry.
        /// </summary>
        private void BezeichnungCombo_TextChanged(object sender, TextChangedEventArgs e)
        {
            var cb = (ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox)sender;

            if (cb.SelectedItem == null)
            {
                cb.Text = "";
            }
        }

        /// <summary>
        /// Index 0 acts as a command, not a layout: choosing it has the view model create a new
        /// layout, then selects the name the view model reports as selected.
        /// </summary>
        private void BezeichnungAnkerverteilungCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = (ComboBox)sender;

            if (cb.SelectedItem != null && cb.SelectedIndex == 0)
            {
                // gewählt: "Neue Ankeranordnung"
                var vm = (AnkerViewModel)DataContext;
                // Null-conditional calls let a missing DataContext skip creation instead of
                // throwing here.
                vm?.SetzeNeueAnkerverteilung();

                // nach der letzten Nummer markieren
                cb.SelectedItem =  vm?.SelektierteAnkerverteilungName;
            }
        }



        /// <summary>
        /// Treats editing the visible text as a rename of the selected layout, committed when focus
        /// leaves the box.
        /// </summary>
        private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var cb = (ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox)sender;
            var vm = (AnkerViewModel)DataContext;

            // geänderten Namen in die Liste übernehmen
            // zuerst alten Index suchen
            int alterIndex = cb.SelectedIndex;
            // Index 0 is the new-layout entry and -1 means nothing is selected, so neither is
            // renamed.
            if (alterIndex > 0) { 
                // Writes only when the text really differs, leaving the list untouched otherwise.
                if (vm.AnkerverteilungNamenListe[alterIndex] != cb.Text) {
                    // Replaces the entry in the list that AVcombo shows through its ItemsSource
                    // binding.
                    vm.AnkerverteilungNamenListe[alterIndex] = cb.Text;

                    // Index wieder setzen
                    cb.SelectedIndex = alterIndex ;
                }
            }
        }



        /// <summary>
        /// Runs from the X button in each item's template, so the item to delete is found from the
        /// button's place in the visual tree.
        /// </summary>
        private void DeleteComboboxItem(object sender, ActiproSoftware.Windows.Controls.Ribbon.Controls.ExecuteRoutedEventArgs e)
        {

            // Deletes only with more than two entries, so entry 0 and at least one layout always
            // remain.
            if (this.AVcombo.Items.Count > 2)
            {
                var selIndex = AVcombo.SelectedIndex;

                // 1. suche das Sender-Controle
                ComboBoxItem comboItem = FindParent<ComboBoxItem>(sender as DependencyObject);

                // 2. hole die Container und dann Index
                var commboParent = VisualTreeHelper.GetParent(comboItem) as StackPanel;
                // The items panel is a StackPanel holding one container per item in list order, so
                // its child index matches the list index.
                int indexToRemove = commboParent.Children.IndexOf(comboItem);

                // erstes Element kann nicht gelöscht werden
                if (indexToRemove > 0)
                {

                    // If the selected item is the one removed or lies after it, the selection is
                    // cleared before the list shrinks.
                    if (selIndex >= indexToRemove)
                    {
                        AVcombo.SelectedIndex = -1;
                    }

                    var vm = (AnkerViewModel) DataContext;
                    // The view model removes the name at that index.
                    vm.LoescheAnkerverteilungAt(indexToRemove);

                    // A layout after the removed one has moved up one place, so its index is
                    // lowered by one: with 4 items, selecting 3 and deleting 1 selects 2, the same
                    // layout. If the selected layout itself was removed, the one now at its index
                    // is selected, or the last if it was the last.
                    if (selIndex > indexToRemove)
                    {
                        selIndex--;
                    }

                    if (selIndex < AVcombo.Items.Count)
                    {
                        AVcombo.SelectedIndex = selIndex;
                    }
                    else
                    {
                        AVcombo.SelectedIndex = AVcombo.Items.Count - 1;
                    }

                }



            }
        }

        /// <summary>
        /// Walks up from the child's parent and returns the nearest ancestor of type T, or null at
        /// the root; the child itself is never tested.
        /// </summary>
        public static T FindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                // Recursion depth equals the number of levels climbed.
                return FindParent<T>(parentObject);
            }
        }


    }
}
