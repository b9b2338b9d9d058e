/*
 * Keeps the grid of positions and the view model in step. Button, context-menu and grid events
 * become flags or calls on the PositionViewModel taken from DataContext, so that object must be
 * set before any handler runs. Typed name and quantity text is filtered key by key, and a finished
 * name is cleaned and made unique when its editor loses focus. The selected row's name is
 * remembered in _currentPosName so the selection can be restored after the list changes or is
 * re-sorted.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.ViewModels;
using TA2_Calculation;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaction logic for Position.xaml
    /// </summary>
    public partial class Position : UserControl
    {
        public Position()
        {
            _currentPosName = "";
            AlterName = "";
            InitializeComponent();
            // The control subscribes to its own event, so the add button reaches the same handler
            // the grid's AddingNewItem event uses.
            NeueZeileHinzugefügt += PositionDataGrid_NeueZeileHinzugefügt;
            NameÄndern += TextBoxName_Eingeben;
        }

        /// <summary>
        /// Wenn ein Projekt geöffnet wird, wird die zuletzt ausgewälte Zeile im Datagrid nicht noch mal selektiert, daher muss man dies manuel machen
        /// </summary>
        /// <param name="projekt"></param>
        private void SetzeAusgewälteZeileImDataGridAufDieOberste(ObservableCollection<PositionsDaten> projekt)
        {
            // Any failure while selecting is logged and not shown to the user.
            try
            {
                if (projekt.Count > 0)
                    PositionDataGrid.SelectedItem = projekt[0];
            }
            catch (Exception ex)
            {
                Sollavex.Gemeinsam.Logbuch.Fehler.Info("Fehler beim Selektieren der zuletzt selektierten Position aus der Projekt-Datei" + ex);
            }
        }
        
        
        public const string VerboteneZeichen = "|";

        // Private Fields
        private string _currentPosName;
        // ReSharper disable once InconsistentNaming
        private string AlterName { get; set; }

        /// <summary>
        /// Starts from the cleaned name and appends 0, 1, 2 and so on until IstVorhanden reports
        /// the candidate as free. For "Wand": if "Wand0" is free and no other row is named "Wand",
        /// it becomes "Wand"; otherwise the first free of "Wand0", "Wand1", ... is returned.
        /// </summary>
        public string MacheNamenGültig(string name)
        {
            var positionViewModel = (PositionViewModel)DataContext;

            if (string.IsNullOrEmpty(name))
                name = Isolink.Properties.Resources.Position + 0;
            else
            {
                // Each character of VerboteneZeichen is turned into a space, and the
                // trim then removes any that end up at either end.
                foreach (char c in VerboteneZeichen)
                    name = name.Replace(c, ' ');
                name = name.Trim(); // Führende und anhängende Leerzeichen entfernen
            }

            int i = -1;
            string basisName = name;
            do
            {
                i++;
                name = $"{basisName}{i}";
            } while (positionViewModel.IstVorhanden(name));
            if (i == 0 && !positionViewModel.PositionsListeTA.Any(p => p != PositionDataGrid.SelectedItem && p.ItemName == basisName))
                name = $"{basisName}";
            return name;
        }

        public event EventHandler<AddingNewItemEventArgs> NeueZeileHinzugefügt;
        public event EventHandler<RoutedEventArgs> NameÄndern;

        private void SendeNeueZeileHinzugefügtEvent(AddingNewItemEventArgs e)
        {
            // The grid is passed as sender because the handler accepts only a ThemedDataGrid
            // sender.
            NeueZeileHinzugefügt?.Invoke(PositionDataGrid, e);
        }

        private void SendePositionUmbenennenEvent(RoutedEventArgs e)
        {
            NameÄndern?.Invoke(PositionDataGrid, e);
        }

        /// <summary>
        /// Runs when the name editor loses focus. AlterName holds the last name this control
        /// applied, so a name that has not changed is not checked again.
        /// </summary>
        private void TextBoxName_Eingeben(object sender, RoutedEventArgs e)
        {
            if (PositionDataGrid.SelectedItem != null &&
                PositionDataGrid.SelectedItem.GetType() == typeof(PositionsDaten))
            {
                var viewModel = (PositionViewModel)DataContext;

                var row = ((PositionsDaten)PositionDataGrid.SelectedItem);

                var name = row.ItemName;
                if (AlterName != name)
                {
                    if (name == "")
                    {
                        // The message is only a notice: MacheNamenGültig then replaces the empty
                        // name with the default position name.
                        MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("Der leere Text ist ungültig."));
                    }
                    row.ItemName = MacheNamenGültig(name);
                    AlterName = row.ItemName;
                }
            }
        }

        private void TextBoxAnzahl_Eingeben(object sender, RoutedEventArgs e)
        {
        }

        private void TextBoxBemerkung_Eingeben(object sender, RoutedEventArgs e)
        {
            if (PositionDataGrid.SelectedItem != null &&
                PositionDataGrid.SelectedItem.GetType() == typeof(PositionsDaten))
            {
            }
        }

        private void TextBoxName_PrüfeEingabe(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled drops the typed text, so a forbidden character never
            // reaches the cell.
            e.Handled = !IstNameGültig(e.Text);
        }

        private void TextBoxAnzahl_PrüfeEingabe(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IstAnzahlGültig(e.Text);
        }

        private void PositionDataGrid_NeueZeileHinzugefügt(object sender, AddingNewItemEventArgs e)
        {
            // The add button sends PositionDataGrid as sender, so it passes this check.
            if (sender != null && sender.GetType() == typeof(ActiproSoftware.Windows.Controls.DataGrid.ThemedDataGrid))
            {
                var viewModel = (PositionViewModel)DataContext;

                // The view model builds the final name from its requested one. Storing it in
                // AlterName keeps the name handler from renaming the new row again.
                var name = viewModel.ErstelleNamenDerNeuenPosition(viewModel.NeuePositionName);
                AlterName = name;
                viewModel.NeuePositionName = name;

                ((ActiproSoftware.Windows.Controls.DataGrid.ThemedDataGrid)sender).SelectedIndex =
                    FindDataGridRowIndexFromName(name);
            }
        }

        /// <summary>
        /// Searches the rows in order and returns the first one whose ItemName matches, or -1 if no
        /// row matches.
        /// </summary>
        private int FindDataGridRowIndexFromName(string name)
        {
            for (int i = 0; i < PositionDataGrid.Items.Count; i++)
            {
                if ((PositionDataGrid.Items.GetItemAt(i) as PositionsDaten).ItemName == name)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Prüft, ob eingegebene Anzahl gültig ist
        /// Punkt oder Komma als Tausendertrenner wird nicht zugelassen
        /// </summary>
        /// <param name="anzahl"></param>
        public static bool IstAnzahlGültig(string anzahl)
        {
            // Sees only the text of one input event, so each typed character must be a digit: "12"
            // is accepted, while "1.5", "1,5" and "-" are rejected.
            var result = !string.IsNullOrEmpty(anzahl);
            for (var i = 0; i < anzahl.Length && result; i++)
                result = result && Char.IsDigit(anzahl[i]);

            return result;
        }


        public bool IstNameGültig(string name)
        {
            // Rejects any text that contains a character of VerboteneZeichen, which is only "|".
            var result = !string.IsNullOrEmpty(name);
            for (var i = 0; i < Position.VerboteneZeichen.Length && result; i++)
                result = result && !name.Contains(Position.VerboteneZeichen[i].ToString());

            return result;
        }

        private void Löschen_Click(object sender, RoutedEventArgs e)
        {
            if (PositionDataGrid.SelectedItem != null &&
                PositionDataGrid.SelectedItem.GetType() == typeof(PositionsDaten))
            {
                var positionViewModel = (PositionViewModel)DataContext;
                PositionsDaten positionsDaten = ((PositionsDaten)PositionDataGrid.SelectedItem);

                int index = PositionDataGrid.SelectedIndex;

                // The dialog's default button is No, so pressing Enter does not delete.
                MessageBoxResult result = MessageBox.Show(
                            positionsDaten.ItemName + "  " + Lokalisation.GebeLaenderspezifischenText("löschen") + "?",
                            Lokalisation.GebeLaenderspezifischenText("Löschen") + positionsDaten.ItemName, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.No);

                var löschen = result != MessageBoxResult.No && result != MessageBoxResult.Cancel;
                // The view model is told the answer in both cases. After a delete the row above
                // becomes selected, and after deleting the first row the new first row.
                positionViewModel.PositionLöschen = löschen;
                if (löschen)
                    PositionDataGrid.SelectedIndex = Math.Max(index - 1, 0);
            }
        }

        private void Kopieren_Click(object sender, RoutedEventArgs e)
        {
            if (PositionDataGrid.SelectedItem != null &&
                PositionDataGrid.SelectedItem.GetType() == typeof(PositionsDaten))
            {
                var positionViewModel = (PositionViewModel)DataContext;
                positionViewModel.PositionKopieren = true;

                // Selects the last row of the grid once the copy flag is set.
                PositionDataGrid.SelectedIndex = PositionDataGrid.Items.Count - 1;
            }
        }
        private void Hinzufügen_Click(object sender, RoutedEventArgs e)
        {
            SendeNeueZeileHinzugefügtEvent(new AddingNewItemEventArgs());
        }

        private void LayoutGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsVisible)
                SelektiereErstePosition();
        }

        private void PositionDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IsVisible)
            {
                // A selection lost after the list changes is restored from the remembered name,
                // and is left at -1 if that name is gone.
                if (PositionDataGrid.SelectedIndex == -1)
                    PositionDataGrid.SelectedIndex = FindDataGridRowIndexFromName(_currentPosName);

                if (PositionDataGrid.SelectedItem is PositionsDaten ausgewähltePosition)
                    _currentPosName = ausgewähltePosition.ItemName;


                var viewModel = (PositionViewModel)DataContext;
                // The view model is told on every selection change while the control is visible.
                viewModel.PositionGeändert();
            }
        }

        public void SelektiereErstePosition()
        {
            if (IsVisible)
            {
                var viewModel = (PositionViewModel)DataContext;
                SetzeAusgewälteZeileImDataGridAufDieOberste(viewModel.PositionsListeTA);
            }
        }

        private void PositionDataGrid_OnSorting(object sender, DataGridSortingEventArgs e)
        {
            var viewModel = (PositionViewModel)DataContext;

            if (viewModel != null)
            {
                // The column's direction before the click decides the order: Ascending gives a
                // list sorted by name in descending order, while null or Descending gives
                // ascending order.
                var bisherigeRichtung = e.Column.SortDirection;
                var sorted = bisherigeRichtung == System.ComponentModel.ListSortDirection.Ascending
                    ? viewModel.PositionsListeTA.OrderByDescending(n => n.ItemName)
                    : viewModel.PositionsListeTA.OrderBy(n => n.ItemName);
                

                var sortedList = new ObservableCollection<PositionsDaten>();
                foreach (var s in sorted)
                    sortedList.Add(s);

                // The arrow is cleared before the grid gets the new collection, then set again
                // from the direction read before the sort.
                e.Column.SortDirection = null;

                viewModel.PositionsListeTA = sortedList;
                e.Column.SortDirection = bisherigeRichtung == System.ComponentModel.ListSortDirection.Ascending
                    ? System.ComponentModel.ListSortDirection.Ascending
                    : System.ComponentModel.ListSortDirection.Descending;
            }
        }
    }
}
