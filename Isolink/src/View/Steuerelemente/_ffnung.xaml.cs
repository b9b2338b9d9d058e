/*
 * Code-behind for an opening editor whose name combo box keeps a fixed first entry that creates a
 * new opening, while later entries can be renamed or removed. Handlers read the ÖffnungenViewModel
 * from DataContext and write names and list changes back to it. The numeric text boxes reject
 * keystrokes that fail the integer check.
 */
using System.Windows;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavex.Gemeinsam.Allgemein;
using Isolink.ViewModels;
using System;

namespace Isolink.View.Steuerelemente
{
	/// <summary>
	/// Interaktionslogik für Öffnung.xaml
	/// </summary>
	public partial class Öffnung : EingabeControl
	{
		public Öffnung()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Picking entry 0 asks the view model for a new opening, then reselects the view model's
		/// Name so the box shows that name.
		/// </summary>
		private void ÖffnungBezeichnungCombo_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			System.Windows.Controls.ComboBox comboBox = (System.Windows.Controls.ComboBox)sender;
			if(comboBox.SelectedItem != null && comboBox.SelectedIndex == 0) 
			{
				ÖffnungenViewModel öffnungenViewModel = (ÖffnungenViewModel)DataContext;
				öffnungenViewModel?.SetzeNeueÖffnung();
				comboBox.SelectedItem = öffnungenViewModel?.Name;
			}
		}

		/// <summary>
		/// Writes the active item's content to Name only when it differs.
		/// </summary>
		private void Combo_OnLostFocus(object sender, RoutedEventArgs e)
		{
			ÖffnungenViewModel viewModel = (ÖffnungenViewModel)DataContext;
			ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox combo = (ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox)sender;

			if(combo.ActiveItem is System.Windows.Controls.ComboBoxItem newItem)
			{
				if(!newItem.Content.Equals(viewModel.Name))
				{
					viewModel.Name = newItem.Content.ToString();
				}
			}
		}

		/// <summary>
		/// SystemKey is also checked so that Return still commits while Alt is held.
		/// </summary>
		private void ComboBox_KeyUp(object sender, KeyEventArgs e)
		{
			if(e.Key == Key.Return || e.SystemKey == Key.Return)
			{
				ÖffnungenViewModel viewModel = (ÖffnungenViewModel)DataContext;
				ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox combo = (ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox)sender;
				if(combo.SelectedItem != null && !combo.SelectedItem.ToString().Equals(viewModel.Name))
				{
					viewModel.Name = combo.SelectedItem.ToString();
				}
			}
		}

		/// <summary>
		/// Marking the event handled discards the typed text.
		/// </summary>
		private void TextBox_CheckIntegerInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !Konverter.IstGültigerIntegerWert(e.Text);
		}

		private void ÖffnungBezeichnungCombo_TextChanged(object sender, TextChangedEventArgs e)
		{
			ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox comboBox = (ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox)sender;
			// Typed text is cleared when nothing is selected, so the box only shows listed names.
			if(comboBox.SelectedItem == null)
			{
				comboBox.Text = "";
			}
		}

		/// <summary>
		/// Recurses upward through the visual tree and returns null once the root is passed without
		/// a match.
		/// </summary>
		public static T FindParent<T>(DependencyObject child) where T : DependencyObject
		{
			var parentObject = System.Windows.Media.VisualTreeHelper.GetParent(child);
			if(parentObject == null) return null;

			if(parentObject is T parent)
			{
				return parent;
			}
			else
			{
				return FindParent<T>(parentObject);
			}
		}

		private void ÖffnungBezeichnungCombo_LostFocus(object sender, RoutedEventArgs e)
		{
			ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox comboBox = (ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox)sender;
			ÖffnungenViewModel viewModel = (ÖffnungenViewModel)DataContext;

			int selectedIndex = comboBox.SelectedIndex;
			// Entry 0 is never renamed; the index is reapplied after replacing the entry so it
			// stays selected.
			if(selectedIndex > 0)
			{
				if(viewModel.ÖffnungenNamenListe[selectedIndex] != comboBox.Text)
				{
					viewModel.ÖffnungenNamenListe[selectedIndex] = comboBox.Text;
					comboBox.SelectedIndex = selectedIndex;
				}
			}
		}

		private void DeleteComboboxItem(object sender, ExecuteRoutedEventArgs e)
		{
			int selectedIndex = ÖffnungBezeichnungCombo.SelectedIndex;
			// The row index is the ComboBoxItem's position in the StackPanel that holds the items;
			// row 0 is never deleted.
			var cbi = FindParent<System.Windows.Controls.ComboBoxItem>(sender as DependencyObject);
			var pan = System.Windows.Media.VisualTreeHelper.GetParent(cbi) as System.Windows.Controls.StackPanel;
			int zuLöschenderIndex = pan.Children.IndexOf(cbi);
			if(zuLöschenderIndex > 0)
			{
				if(selectedIndex < zuLöschenderIndex)
				{
					//Ausgewähltes Element liegt vor dem Element, welches gelöscht werden soll
				}
				else
				{
					//Die gerade ausgewählte Öffnung soll gelöscht werden, also die Auswahl löschen
					ÖffnungBezeichnungCombo.SelectedIndex = -1;
				}


				ÖffnungenViewModel viewModel = (ÖffnungenViewModel)DataContext;

				viewModel.LoescheÖffnungAt(zuLöschenderIndex);

				// Example: with four items, deleting selected entry 3 leaves three, so index 3 is
				// out of range and entry 2 is selected. An entry deleted above the selected one moves
				// it up by one.
				if(ÖffnungBezeichnungCombo.Items.Count > 1)
				{
					if(selectedIndex < ÖffnungBezeichnungCombo.Items.Count)
					{
						ÖffnungBezeichnungCombo.SelectedIndex = selectedIndex > zuLöschenderIndex ? selectedIndex - 1 : selectedIndex;
					}
					else
					{
						//Wenn die gerade ausgewählte Öffnung die letzte in der Liste ist und nach dem Löschen nicht mehr existiert, setze letzten Eintrag
						ÖffnungBezeichnungCombo.SelectedIndex = ÖffnungBezeichnungCombo.Items.Count - 1;
					}
				}
			}
		}
	}
}
