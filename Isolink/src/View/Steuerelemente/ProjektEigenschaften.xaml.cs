/*
 * Code-behind for the project properties page. It passes the chosen approval index from the combo
 * box to the view model and filters typed characters out of the project name. The name check
 * rejects every character listed in VerboteneZeichen before it reaches the text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Isolink.ViewModels;

namespace Isolink.View.Steuerelemente
{
    public partial class ProjektEigenschaften
    {
        /// <summary>Initialisiert eine neue Instanz der ProjektEigenschaften-Klasse.</summary>
        public ProjektEigenschaften()
        {
            InitializeComponent();
        }

        private void ProjektEigenschaften_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
            }
        }

        private void ZulassungsGrid_OnLoadedGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
            {
            }
        }

        private void ZulassungComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var viewmodel = (ProjektViewModel)DataContext;
            var combobox = (ComboBox)sender;
            // A cleared selection is reset to 0 when there is no view model; when a view model is
            // present, its approval is selected again, so -1 is not passed on.
            if (combobox.SelectedIndex == -1)
            {
                if (viewmodel == null)
                {
                    combobox.SelectedIndex = 0;
                }
                else
                {
                    combobox.SelectedItem = viewmodel.Zulassung;
                }
            }

            if (viewmodel != null)
            {
                viewmodel.SelektierterZulassungsIndex = combobox.SelectedIndex;
            }
        }

        /// <summary>
        ///  Verhindert, dass verbotene Zeichen zur Verwendung des Projektnamens beim Speichern verwendet werden.
        /// </summary>
        private void TextBoxName_PrüfeEingabe(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true drops the typed text, so a keystroke such as ':' never
            // appears in the box.
            e.Handled = !IstNameGültig(e.Text);
        }

        /// <summary>aktuell verboteten Zeichen</summary>
        public const string VerboteneZeichen = "~\"#%&*:<>?/\\{|}"; // https://docs.microsoft.com/de-de/previous-versions/windows/it-pro/windows-vista/cc722482(v=ws.10)?redirectedfrom=MSDN#fat-file-system

        /// <summary>Testet, ob der übergebene Name gültig ist</summary>
        /// <param name="name"></param>
        /// <returns>ein Boolean, der angibt, ob der Name gültig ist</returns>
        public bool IstNameGültig(string name)
        {
            // Null or empty input is invalid from the start, and the loop stops at the first
            // forbidden character; for example "Plan:1" fails at ':' and "Plan1" passes.
            var gültig = !String.IsNullOrEmpty(name);
            for (int i = 0; i < VerboteneZeichen.Length && gültig; i++)
            {
                gültig = gültig && !name.Contains(VerboteneZeichen[i].ToString());
            }

            return gültig;
        }
    }
}
