/*
 * Handles the reinforcement form, where a combo box lists named reinforcements and position 0 is
 * reserved for creating a new one. Selecting that position asks the VerstärkungenViewModel for a
 * new reinforcement. Each item carries a delete button that removes its entry and restores a
 * fitting selection. Leaving the box writes edited text back as the name of the selected entry.
 * Integer fields reject typed text that Konverter does not accept.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Sollavex.Gemeinsam.Allgemein;
using Isolink.ViewModels;
using ComboBox = ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaktionslogik für Verstärkungen.xaml
    /// </summary>
    public partial class Verstärkungen : EingabeControl
    {
        public Verstärkungen()
        {
            InitializeComponent();
        }

        private void VerstärkungenBezeichnungCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var box = (System.Windows.Controls.ComboBox) sender;
            if ((box.SelectedItem != null) && (box.SelectedIndex == 0))
            {
                var verstärkungen = (VerstärkungenViewModel) DataContext;
                verstärkungen?.SetzeNeueVerstärkung();
                // After the new reinforcement is set up, its name from the view model becomes the
                // selected item, moving the selection away from the trigger entry.
                box.SelectedItem = verstärkungen?.Name;
            }
        }

        private void TextBox_CheckIntegerInput(object sender, TextCompositionEventArgs e)
        {
            // Handled set to true discards the typed text, so only text Konverter accepts as an
            // integer is entered.
            e.Handled = !Konverter.IstGültigerIntegerWert(e.Text);
        }

        private void VerstärkungBezeichnungCombo_TextChanged(object sender,
            TextChangedEventArgs e)
        {
            var box = (ComboBox) sender;
            if (box.SelectedItem == null)
            {
                // Typed text is kept only while an entry is selected; without a selection it is
                // cleared at once.
                box.Text = "";
            }
        }

        /// <summary>
        /// Walks up the visual tree recursively and returns the nearest ancestor of type T, or null
        /// at the root; the starting element itself is never tested.
        /// </summary>
        public static T FindParent<T>(DependencyObject child)
            where T : DependencyObject
        {
            //get parent item
            var parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            if (parentObject is T parent)
            {
                return parent;
            }

            return FindParent<T>(parentObject);
        }

        private void DeleteComboboxItem(object sender, ExecuteRoutedEventArgs e)
        {
            var selectedIndex = VerstärkungenBezeichnungCombo.SelectedIndex;

            // The delete button lives inside an item template, so its ComboBoxItem and that item's
            // position in the items panel identify the entry to remove.
            var comboItem = FindParent<ComboBoxItem>(sender as DependencyObject);
            var itemsPanel = VisualTreeHelper.GetParent(comboItem) as StackPanel;
            var zuLöschenderIndex = itemsPanel.Children.IndexOf(comboItem);
            // Position 0 is the new-entry trigger and is never deleted.
            if (zuLöschenderIndex > 0)
            {
                if (selectedIndex >= zuLöschenderIndex)
                {
                    // Clearing the selection first keeps it from following shifted items while the
                    // entry is removed.
                    VerstärkungenBezeichnungCombo.SelectedIndex = -1;
                }

                var verstärkungen = (VerstärkungenViewModel) DataContext;
                verstärkungen.LöscheVerstärkungAt(zuLöschenderIndex);

                if (VerstärkungenBezeichnungCombo.Items.Count > 1)
                {
                    if (selectedIndex < VerstärkungenBezeichnungCombo.Items.Count)
                    {
                        // The old index, one less when the deleted entry lay above it, points to
                        // the same entry, or to the one that followed a deleted selected entry; for
                        // [new, A, B, C, D] with C selected, deleting B reselects index 2, which is C.
                        VerstärkungenBezeichnungCombo.SelectedIndex = selectedIndex > zuLöschenderIndex ? selectedIndex - 1 : selectedIndex;
                    }
                    else
                    {
                        VerstärkungenBezeichnungCombo.SelectedIndex = VerstärkungenBezeichnungCombo.Items.Count - 1;
                    }
                }
            }
        }

        private void VerstärkungenBezeichnungCombo_LostFocus(object sender, RoutedEventArgs e)
        {
            var box = (ComboBox) sender;
            var viewModel = (VerstärkungenViewModel) DataContext;
            var index = box.SelectedIndex;
            if (index > 0)
            {
                // The trigger entry at 0 and an empty selection are never renamed; only changed
                // text is written back.
                if (viewModel.VerstärkungNamenListe[index] != box.Text)
                {
                    viewModel.VerstärkungNamenListe[index] = box.Text;
                    // The index is applied again so the same position stays selected after its
                    // name is replaced.
                    box.SelectedIndex = index;
                }
            }
        }
    }
}
