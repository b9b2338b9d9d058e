/*
 * Opens a saved project file, either chosen in a file dialog or passed by path from the
 * recent-files list held inside this control. Assoziiere must run first, because it stores the
 * main window and the project and reads the view model from DataContext, and ÖffneDatei uses all
 * three. Opening first offers to save the current project and stops on Cancel. Otherwise it loads
 * the file into both the project settings and the view model, adds it to the recent list, renames
 * the document and redraws. Whether or not a file was loaded, the application menu is then closed
 * and the first position is selected.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.Logbuch;
using Isolink.ViewModels;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace Isolink.View.Steuerelemente
{
    /// <summary>
    /// Interaction logic for ProjektÖffnen.xaml
    /// </summary>
    public partial class ProjektÖffnen
    {
        /// <summary>
        /// Set only by Assoziiere; until it runs, ÖffneDatei and the button handler would
        /// dereference null.
        /// </summary>
        private Hauptfenster _hauptfenster;
        private Projekt _projekt;
        private ProjektViewModel _viewModel;

        /// <summary>Initialisiert eine neue Instanz der ProjektÖffnen-Klasse.</summary>
        public ProjektÖffnen()
        {
            InitializeComponent();
        }

        /// <summary>Verknüpft die benötigten Objekte in richtiger Reihenfolge.</summary>
        /// <param name="hauptfenster">Hauptfenster</param>
        /// <param name="projekt">Projekt</param>
        public void Assoziiere(ref Hauptfenster hauptfenster, ref Projekt projekt)
        {
            _hauptfenster = hauptfenster;
            _projekt = projekt;
            // Read once here, so DataContext has to be assigned before Assoziiere is called.
            _viewModel = (ProjektViewModel)DataContext;

            DataContext = (ProjektViewModel)DataContext;

            // Hands this control to the recent-files list; the local is needed because the
            // parameter is passed by ref.
            var verlaufsliste = this;
            ProjektÖffnenZuletzt.Assoziiere(ref verlaufsliste);
        }

        /// <summary>
        /// Öffnet die in dem datei und pfad angegebene Datei.
        /// Ausgelagert von Click-Ereignis, damit auch "Zuletzt verwendete" Dateien geöffnet werden können.
        /// </summary>
        /// <param name="dateiUndPfad">Pfad zur eigenen Isolink Datei</param>
        public void ÖffneDatei(string dateiUndPfad)
        {
            if (Datei.IstDateiVorhanden(dateiUndPfad))
            {
                // Read before Speichere, so the flag describes the project as it was before the
                // save prompt.
                var projektWurdeGeaendert = _viewModel.ProjektWurdeGeaendert;

                // Speichere(true) returns the user's choice; Cancel keeps the current project open
                // and skips loading.
                var dr = _projekt.Speichere(true);

                if (dr != DialogResult.Cancel)
                {
                    if (projektWurdeGeaendert)
                    {
                        // Called only for a changed project; the first argument is true when the
                        // user chose Yes.
                        _projekt.Blob(dr == DialogResult.Yes, "Datei geschlossen");
                    }

                    Isolink.Projekt.Einstellungen.LadeEigenesProjekt(dateiUndPfad);
                    Isolink.Projekt.Einstellungen.DateiName = dateiUndPfad;
                    var viewmodel = (ProjektViewModel)DataContext;
                    viewmodel.LadeEigenesProjekt(dateiUndPfad);

                    // Marks the project as having a real file name; ProjektNeu sets this back to
                    // false for a new project.
                    _projekt.echterSpeicherNameVergeben = true;

                    ProjektÖffnenZuletzt.FügeHinzu(dateiUndPfad); // Datei in die Liste der zuletzt geöffneten einfügen

                    _hauptfenster.DocumentName = Datei.GibDateiname(dateiUndPfad);

                    var entwurf = (ProjektViewModel)DataContext;
                    entwurf.CadViewModel.ZeichneNeu();
                    // Reset last, after loading and redrawing, so the freshly opened project
                    // starts as unchanged.
                    entwurf.ProjektWurdeGeaendert = false;
                }
            }
            else
            {
                Fehler.Info("Datei nicht gefunden: " + dateiUndPfad);
            }
            _hauptfenster.MRibbon.IsApplicationMenuOpen = false;
            _hauptfenster.PositionListe.PositionSteuerelement.SelektiereErstePosition();
        }

        /// <summary>
        /// Hole die Datei, die der Benutzer im Datei auswählen-Dialog auswählt, frage ihn evtl. ab, ob Änderungen am letzten geladenen Projekt gespeichert werden sollen, lade die Datei und zeichne neu.
        /// </summary>
        private void OnProjektÖffnenButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var ofd = new OpenFileDialog
                { DefaultExt = Isolink.Projekt.Einstellungen.DateiEndung, Filter = "Isolink-Projekt (." + Isolink.Projekt.Einstellungen.DateiEndung + ")|*." + Isolink.Projekt.Einstellungen.DateiEndung };

                var pfad = _projekt.GetIsokorbAktuellesSpeichernPfad();
                if (!string.IsNullOrEmpty(pfad) && Datei.IstVerzeichnisVorhanden(pfad)) // nur ein existierendes Verzeichnis als Initialpfad verwenden
                {
                    ofd.InitialDirectory = pfad;
                }

                if (DialogResult.OK == ofd.ShowDialog())
                {
                    ÖffneDatei(ofd.FileName);
                }
            }
            catch (Exception exception)
            {
                // Also catches exceptions thrown while loading inside ÖffneDatei and reports all
                // of them with the same message.
                Fehler.Info("Datei nicht gefunden.", exception, true);
            }
        }
    }
}
