/*
 * Drives the print panel. Assoziiere must first hand over the main window and the project. Loading
 * the control then fills the printer list, hides position choices that do not apply and builds the
 * preview. Every option change goes through InitialisiereReport, which picks the document kind
 * from the radio buttons, warns before all positions are printed, and passes the chosen positions
 * and culture to the ReportVorschau. The handlers share the flags _interneAenderung and
 * _druckeAllePosOK, so a selection set by code neither saves settings nor causes a second rebuild
 * or warning. Printing is left to the preview, which then calls the project's Blob with a name
 * built from the chosen options.
 */
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.Properties;
using Isolink.ViewModels;
using TA2_Calculation;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ComboBox = ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox;
using RadioButton = System.Windows.Controls.RadioButton;
using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
using UserControl = System.Windows.Controls.UserControl;
using TextBox = System.Windows.Controls.TextBox;
using Cursors = System.Windows.Input.Cursors;

namespace Isolink.View.Steuerelemente.Drucken
{
    /// <summary>
    /// Interaction logic for ProjektDrucken.xaml
    /// </summary>
    public partial class ProjektDrucken : UserControl
    {
        /// <summary>
        /// Localized language names keyed 0 and 1, filled in the constructor before
        /// InitializeComponent runs.
        /// </summary>
        private readonly Dictionary<int, string> _sprachen;
        private Hauptfenster _hauptfenster;
        private Projekt _projekt;

        /// <summary>
        /// Created in Fülle only to read the name of the default printer.
        /// </summary>
        private PrintDocument _druckDokument;

        /// <summary>
        /// True while code changes a selection itself, so the change handlers neither save the
        /// language nor rebuild the preview for that change.
        /// </summary>
        private bool _interneAenderung;
        /// <summary>
        /// Set once the user has confirmed the all-positions warning in
        /// DruckerPosition_SelectionChanged, so InitialisiereReport does not ask a second time;
        /// cleared after each check.
        /// </summary>
        private bool _druckeAllePosOK;

        public ProjektDrucken()
        {
            _sprachen = new Dictionary<int, string>
            {
                {0, Lokalisation.GebeLaenderspezifischenText("Language de-DE")},
                {1, Lokalisation.GebeLaenderspezifischenText("Language en-US")},
            };
            InitializeComponent();
        }

        /// <summary>
        /// Initialisiert alle Objekte.
        /// </summary>
        public void Assoziiere(ref Hauptfenster hauptfenster, ref Projekt projekt)
        {
            // Loaded reads _hauptfenster, so this method has to run before the control is shown.
            _hauptfenster = hauptfenster;
            _projekt = projekt;
            Vorschau.DataContext = (ProjektViewModel) DataContext;
            // A local copy is needed because this cannot be passed by ref.
            ProjektDrucken projektDrucken = this;
            Vorschau.Assoziiere(ref hauptfenster, ref projektDrucken);
        }

        /// <summary>
        /// Füllt alle Drop-Down Menüs.
        /// </summary>
        public void Fülle()
        {
            // While the panel is hidden, the printer list is left as it was.
            if (!IsVisible)
                return;
            druckerAuswahl.Items.Clear();
            var printerNames = PrinterSettings.InstalledPrinters;
            foreach (var pn in printerNames)
            {
                druckerAuswahl.Items.Add(pn);
            }
            // A fresh PrintDocument starts on the system default printer, so its name preselects
            // that entry in the list.
            _druckDokument = new PrintDocument();
            druckerAuswahl.Text = _druckDokument.PrinterSettings.PrinterName;
        }

        private void InitialisiereReport()
        {
            //Default-Sprache setzen
            if (druckerSprache.SelectedIndex < 0)
            {
                // The flag stops DruckerSprache_OnSelectionChanged from writing the setting back
                // and rebuilding from inside this rebuild.
                _interneAenderung = true;
                // Picks the list entry whose culture name matches the stored print language; if
                // none matches, SelectedItem becomes null.
                druckerSprache.SelectedItem = ((List<KulturInfo>)druckerSprache.ItemsSource).FirstOrDefault(sprache => sprache.CultureInfo.Name == new KulturInfo(Settings.Default.SprachkürzelAusdruck).CultureInfo.Name);
                _interneAenderung = false;
            }

            //Dokument-Art ermitteln
            DruckDokumentArt dokumentArt;
            // The three radio buttons share one group, so when neither of the first two is checked
            // the parts list is the remaining case.
            if (Allgemeindruck.IsChecked!.Value)
                dokumentArt = DruckDokumentArt.Statik;
            else if (Plaenedruck.IsChecked!.Value)
                dokumentArt = DruckDokumentArt.Plaene;
            else dokumentArt = DruckDokumentArt.Stueckliste;

            //Warung wenn Alle Positionen gedruckt werden sollen
            if (druckerPosition.SelectedIndex == 1 && dokumentArt != DruckDokumentArt.Stueckliste && !_druckeAllePosOK)
            {
                // Asks only when the user did not already confirm in the combo handler. On Cancel,
                // setting index 0 fires DruckerPosition_SelectionChanged without the internal
                // flag, and that handler rebuilds the preview for the current position; this call
                // then stops.
                if (MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("TextWarnungAllePositionenDrucken"), "",
                        MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                {
                    druckerPosition.SelectedIndex = 0;
                    return;
                }
            }
            // Cleared here so that the next rebuild with all positions asks again, unless the
            // combo handler has just confirmed it.
            _druckeAllePosOK = false;
            InitialisiereReport(dokumentArt);
        }

        private void InitialisiereReport(DruckDokumentArt dokumentArt)
        {
            switch (dokumentArt)
            {
                case DruckDokumentArt.Statik:
                    // The combo index is cast to the enum, so the order of the combo items
                    // (current, all, selected) must match the enum order.
                    InitialisiereReportAllgemein((DruckPositionenArt)druckerPosition.SelectedIndex, dokumentArt);
                    break;
                case DruckDokumentArt.Plaene:
                    InitialisiereReportAllgemein((DruckPositionenArt)druckerPosition.SelectedIndex, dokumentArt);
                    break;
                case DruckDokumentArt.Stueckliste:
                    // The parts list ignores the position choice and takes only the language.
                    InitialisiereReportStueckliste();
                    break;
            }
        }

        private void InitialisiereReportAllgemein(DruckPositionenArt positionsArt, DruckDokumentArt dokumentArt)
        {
            List<PositionsDaten> positionsCollection = new List<PositionsDaten>();
            ProjektViewModel vm = (ProjektViewModel)DataContext;
            // Shows the wait cursor while the report is built; the cursor is reset to null at the
            // end.
            Mouse.OverrideCursor = Cursors.Wait;

            switch (positionsArt)
            {
                case DruckPositionenArt.AktuellePosition:
                    // The current position is the view model's TaObject, not a grid selection.
                    positionsCollection.Add(vm.TaObject);
                    break;
                case DruckPositionenArt.AllePosition:
                    for (int i = 0; i < vm.Positionen.Count; i++)
                    {
                        positionsCollection.Add(vm.Positionen[i]);
                    }
                    break;
                case DruckPositionenArt.NurSelektiertePositionen:
                    // Takes the rows in SelectedItems order, casting each one to PositionsDaten.
                    foreach (PositionsDaten t in _hauptfenster.PositionListe.PositionSteuerelement.PositionDataGrid.SelectedItems)
                    {
                        positionsCollection.Add(t);
                    }
                    break;
            }

            var sprache = (druckerSprache.SelectedItem as KulturInfo).CultureInfo;

            Vorschau.InitialisiereReport_Static_Plaene(sprache, positionsCollection, dokumentArt);
            // Forces an immediate layout pass, so the preview shows the new report without waiting
            // for the next render.
            Vorschau.UpdateLayout();

            Mouse.OverrideCursor = null;
        }

        private void InitialisiereReportStueckliste()
        {
            Mouse.OverrideCursor = Cursors.Wait;

            var sprache = (druckerSprache.SelectedItem as KulturInfo).CultureInfo;

            Vorschau.InitialisiereReportStueckliste(sprache);
            Vorschau.UpdateLayout();

            Mouse.OverrideCursor = null;
        }

        #region Ereignisse

        private void ProjektDrucken_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!IsVisible) return;
            // All positions is offered only when the grid has more than one row, for example 1 row
            // hides it and 3 rows show it.
            if (_hauptfenster.PositionListe.PositionSteuerelement.PositionDataGrid.Items.Count > 1)
                (druckerPosition.Items.GetItemAt(1) as System.Windows.Controls.ComboBoxItem).Visibility  = Visibility.Visible;
            else (druckerPosition.Items.GetItemAt(1) as System.Windows.Controls.ComboBoxItem).Visibility = Visibility.Collapsed;
            // The selected-positions choice needs at least two selected rows; a single selection
            // is covered by the current position.
            if (_hauptfenster.PositionListe.PositionSteuerelement.PositionDataGrid.SelectedItems.Count > 1)
                (druckerPosition.Items.GetItemAt(2) as System.Windows.Controls.ComboBoxItem).Visibility = Visibility.Visible;
            else (druckerPosition.Items.GetItemAt(2) as System.Windows.Controls.ComboBoxItem).Visibility = Visibility.Collapsed;
            // When the current choice has just been hidden, the combo falls back to the current
            // position.
            if ((druckerPosition.SelectedItem as System.Windows.Controls.ComboBoxItem).Visibility == Visibility.Collapsed)
            {
                druckerPosition.SelectedIndex = 0;
            }
            Fülle();
            InitialisiereReport();
        }

        private void ProjektDrucken_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Lets the preview redraw the CAD view that was active before the report.
            Vorschau.Beende();
        }

        private void DruckerAuswahl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Drucken_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            // Prints first, then names the record from the options: for plans or calculation the
            // enum member name is appended, e.g. "Projektausdruck AllePosition"; for the parts
            // list the fixed suffix " Stückliste ab DIN" is appended.
            Vorschau.Drucke();
            var blobName = "Projektausdruck";
            if (Allgemeindruck.IsChecked == true)
                blobName = blobName + " " + (DruckPositionenArt) druckerPosition.SelectedIndex;
            if (Plaenedruck.IsChecked == true)
                blobName = blobName + " " + (DruckPositionenArt)druckerPosition.SelectedIndex;
            if (Stuecklistedruck.IsChecked == true)
                blobName += " Stückliste ab DIN";
            _projekt.Blob(true, blobName);
        }

        private void DruckerSprache_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_interneAenderung) return;
            // Stores the culture name, such as "en-US", so the default selection in
            // InitialisiereReport picks this language the next time.
            Settings.Default.SprachkürzelAusdruck = (((System.Windows.Controls.ComboBox) sender).SelectedItem as KulturInfo).CultureInfo.Name;
            InitialisiereReport();
        }

        private void DruckerFußzeile_OnSourceUpdated(object sender, DataTransferEventArgs e)
        {
            // SourceUpdated fires after the binding has written the footer text to the view model,
            // so the rebuilt report already uses the new text.
            InitialisiereReport();
        }

        private void Druckereigenschaften_OnClick(object sender, RoutedEventArgs e)
        {
            Vorschau.DruckerDialog();
        }

        private void ZulassungHyper_OnClick(object sender, RoutedEventArgs e)
        {
            // Switches the backstage view to the project properties tab.
            _projekt.ProjektEigenschaftenBackstageTab.IsSelected = true;
        }

        private void PositionHyper_OnClick(object sender, RoutedEventArgs e)
        {
            // Closes the application menu so that the position view can take focus.
            _hauptfenster.MRibbon.IsApplicationMenuOpen = false;
            _hauptfenster.Position.Focus();
        }

        private void DruckerZulassungComboBox_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!IsVisible) return;
            var control = (System.Windows.Controls.ComboBox)sender;
            var vm = (ProjektViewModel) DataContext;
            var index = control.SelectedIndex;
            // A combo with no selection gets its first entry; otherwise the existing index is
            // assigned again.
            if (index == - 1)
            {
                control.SelectedIndex = 0;
            }
            else
            {
                control.SelectedIndex = index;
            }
        }

        private void DruckMitRahmen_Changed(object sender, RoutedEventArgs e)
        {
            // During InitializeComponent the checked Allgemeindruck and the initial position index
            // raise events before Vorschau, declared last in the XAML, is set; these null checks
            // skip those early calls.
            if (Vorschau == null) return;
            InitialisiereReport();
        }

        private void DruckerPosition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Vorschau == null) return;
            if (druckerPosition.SelectedIndex == 1)
            {
                // Warns at the moment of selection. On OK, _druckeAllePosOK stops
                // InitialisiereReport from asking again.
                if (MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("TextWarnungAllePositionenDrucken"), "",
                        MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                {
                    // The flag makes the nested SelectionChanged for index 0 return without
                    // rebuilding; this call then rebuilds the preview for the current position once.
                    _interneAenderung = true;
                    druckerPosition.SelectedIndex = 0;
                    _interneAenderung = false;
                    InitialisiereReport();
                    return;
                }

                _druckeAllePosOK = true;
            }
            if (_interneAenderung) return;
            InitialisiereReport();
        }

        private void Allgemeindruck_Checked(object sender, RoutedEventArgs e)
        {
            if (Vorschau == null) return;
            InitialisiereReport();
        }

        private void Plaenedruck_Checked(object sender, RoutedEventArgs e)
        {
            if (Vorschau == null) return;
            InitialisiereReport();
        }

        private void Stuecklistedruck_Checked(object sender, RoutedEventArgs e)
        {
            if (Vorschau == null) return;
            InitialisiereReport();
        }

        #endregion
    }
}
