/*
 * Keeps UI-bound copies of the project metadata and pushes every edit straight on to the model or
 * the application settings, raising PropertyChanged each time. SetzeEigenschaften pulls all values
 * back through those same setters, so every refresh also writes them to the model and settings
 * again. A single changed flag is raised by every property notification and by the model's
 * BerechnungAktualisiert event. Only creating or loading a project clears it, and that must happen
 * after the refresh. Two builders turn the model's position list and the catalog's summed anchors
 * into DataTables whose columns are all strings.
 */
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.Models;
using Isolink.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using TA2;
using TA2_Calculation;
using PositionsDatenList = System.Collections.ObjectModel.ObservableCollection<TA2_Calculation.PositionsDaten>;

// ReSharper disable PossibleNullReferenceException

namespace Isolink.ViewModels
{
    /// <summary>
    /// Dieses View-Model sorgt für die Verbindung der Benutzeroberfläche (View) mit im Bereich Projektverwaltung mit Eingabedaten, 
    /// Projektpositionen, Einstellungen und sonstigen Funktionalitäten.
    /// </summary>
    public class ProjektViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Tritt auf, wenn der Projektort geändert wurde.
        /// </summary>
        public event EventHandler ProjektOrtGeändert;

        /// <summary>
        /// Gibt alle verfügbaren TaRegulation Enum-Werte als IEnumerable zurück.
        /// </summary>
        public IEnumerable<TaRegulation> ZulassungTypen => Enum.GetValues(typeof(TaRegulation)).Cast<TaRegulation>();

        /// <summary>
        /// Assigned once in the constructor and used by every property and method below; it must be
        /// set before SetzeEigenschaften runs, because the setters call into it.
        /// </summary>
        private readonly Model _model;
        private string _projektName;
        private string _projektBemerkung;
        private string _projektNummer;
        private string _projektNutzer;
        private string _projektDateiDatumErstellt;
        private string _projektDateiDatumGeändert;
        private string _fußzeile1;
        private string _fußzeile2;
        private bool _automatischAktualisieren;
        private string _thermoankerVersion;
        private string _quellPfadFürMSI;
        private TaRegulation _zulassung;
        /// <summary>
        /// Set to true by OnPropertyChanged and by ProjektGeändert; only ErzeugeNeuesProjekt and
        /// LadeEigenesProjekt reset it to false, each as its last step.
        /// </summary>
        private bool _projektWurdeGeaendert;
        /// <summary>
        /// Kept apart from _zulassung; no setter here ties the two together, and SetzeEigenschaften
        /// resets it to 0 on every refresh.
        /// </summary>
        private int _zulassungsIndex;
        private List<string> _zulassungsListeÜbersetzt;
        private List<string> _zulassungsListeKeys;

        #region Properties

        /// <summary>
        /// Ruft ab oder legt fest, ob der aktuelle Projektstatus bearbeitet wurde.
        /// </summary>
        public bool ProjektWurdeGeaendert
        {
            get => _projektWurdeGeaendert;
            // Unlike the other setters, this one raises no PropertyChanged, so assigning the flag
            // does not set it again.
            set => _projektWurdeGeaendert = value;
        }

        /// <summary>
        /// Das View-Model, das mit der CAD-Zeichnung verbunden ist.
        /// </summary>
        public CADViewModel CadViewModel { get; private set; }


        /// <summary>
        /// Der verifizierte Quellenpfad für den MSI-Download.
        /// </summary>
        public string QuellPfadMSIverifiziert { get; set; }

        /// <summary>
        /// Gibt an, ob der MSI-Download erfolgreich war.
        /// </summary>
        public bool DownloadErfolgreich { get; set; }

        /// <summary>
        /// Das Projektmodell, das mit diesem View-Model verbunden ist.
        /// </summary>
        public Model ProjektModel => _model;

        /// <summary>
        /// Die ausgewählte Zulassung für das Projekt.
        /// </summary>
        public TaRegulation Zulassung
        {
            get => _zulassung;
            set
            {
                // The value is stored locally and forwarded to the model before the notification,
                // so bindings reading either source see the new value; the notification also marks
                // the project as changed.
                _zulassung = value;
                _model.SetzeZulassung(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Die Version des Thermoanker-Berechnungskerns.
        /// </summary>
        public string ThermoankerVersion => _model.TAVersion;


        /// <summary>
        /// Gibt das TaObject des Models zurück.
        /// </summary>
        /// <remarks>
        /// Die Eigenschaft bietet Zugriff auf das TaObject des Models.
        /// Dieses Objekt repräsentiert einen Thermoanker. Es ermöglicht vollständigen Zugriff auf alle Eingabedaten und Berechnungsergebnisse.
        /// </remarks>
        public PositionsDaten TaObject => _model.TAObject;

        /// <summary>
        /// Der gewählte Zulassungs-Index für die UI-Auswahl.
        /// </summary>
        public int SelektierterZulassungsIndex
        {
            get => _zulassungsIndex;
            set
            {
                // Only the index is stored; the model is not told about it here.
                _zulassungsIndex = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt die Liste der aktuell im Projekt enthaltenen Position-Objekte zurück.
        /// </summary>
        public PositionsDatenList Positionen => _model.ProjektPositionsListe;

        /// <summary>
        /// Gibt die Liste der für Isolink verfügbaren Sprachen inkl. Länderkürzel zurück.
        /// </summary>
        public List<KulturInfo> LaenderSprachenListe => _model.LaenderSprachenModel.KulturenListe;

        /// <summary>
        /// Ruft die Liste der Zulassungs-Schlüssel ab oder legt sie fest.
        /// </summary>
        public List<string> ZulassungsListeKeys
        {
            get => _zulassungsListeKeys;
            set
            {
                _zulassungsListeKeys = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt die Instanz mit den Enum-Inhalten des Models zurück.
        /// </summary>
        public EnumsModel EnumsListe => _model.EnumsModel;


        /// <summary>
        /// Gibt den Fußzeilentext Zeile 1 für den Druck zurück und legt ihn fest.
        /// </summary>
        public string Fußzeile1
        {
            get => _fußzeile1;
            set
            {
                _fußzeile1 = value;
                // The footer goes into the shared application settings object and not into the
                // model, so it does not travel with a saved project.
                Settings.Default.Drucken_Fußzeile1 = _fußzeile1;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt den Fußzeilentext Zeile 2 für den Druck zurück und legt ihn fest.
        /// </summary>
        public string Fußzeile2
        {
            get => _fußzeile2;
            set
            {
                _fußzeile2 = value;
                Settings.Default.Drucken_Fußzeile2 = _fußzeile2;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Bestimmt, ob Isolink automatisch nach Aktualisierungen suchen soll.
        /// </summary>
        public bool AutomatischAktualisieren
        {
            get => _automatischAktualisieren;
            set
            {
                _automatischAktualisieren = value;
                // Like the footers, this is an application setting rather than project data.
                Settings.Default.AutomatischAktualisieren = _automatischAktualisieren;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt den Projekttitel zurück und legt ihn fest.
        /// </summary>
        public string ProjektName
        {
            get => _projektName;
            set
            {
                // The same three steps as the other metadata setters: local field, model,
                // notification. The model is the source that SetzeEigenschaften later reads back.
                _projektName = value;
                _model.SetzeProjektName(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt eine Bemerkung zum Projekt zurück und erlaubt die Festlegung dieser Bemerkung.
        /// </summary>
        public string ProjektBemerkung
        {
            get => _projektBemerkung;
            set
            {
                _projektBemerkung = value;
                _model.SetzeProjektBemerkung(value);
                OnPropertyChanged();
            }
        }
        
        /// <summary>
        /// Gibt die Projektnummer zurück oder legt sie fest.
        /// </summary>
        public string ProjektNummer
        {
            get => _projektNummer;
            set
            {
                _projektNummer = value;
                _model.SetzeProjektNummer(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt den Nutzer des Projekts zurück oder legt ihn fest.
        /// </summary>
        public string ProjektNutzer
        {
            get => _projektNutzer;
            set
            {
                _projektNutzer = value;
                _model.SetzeProjektNutzer(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt das System-Datum der Projektdatei-Erstellung zurück und legt es fest.
        /// </summary>
        public string ProjektDateiDatumErstellt
        {
            get => _projektDateiDatumErstellt;
            set
            {
                _projektDateiDatumErstellt = value;
                _model.SetzeProjektDateiDatumErstellt(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gibt das System-Datum der Projektdatei-Änderung zurück und legt es fest.
        /// </summary>
        public string ProjektDateiDatumGeändert
        {
            get => _projektDateiDatumGeändert;
            set
            {
                _projektDateiDatumGeändert = value;
                _model.SetzeProjektDateiDatumGeändert(value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Der Quellpfad für den MSI-Download.
        /// </summary>
        public string QuellPfadFürMSI
        {
            get => _quellPfadFürMSI;
            set => _quellPfadFürMSI = value;
        }

        /// <summary>
        /// Gibt den Dateinamen des aktuellen Projekts ohne Pfad und Endung zurück.
        /// </summary>
        public string ProjektDateiName
        {
            get
            {
                // Path.GetFileName on a path already stripped of its extension leaves the bare
                // name; for example "C:\Projekte\Halle3" becomes "Halle3".
                string dateiNameOhnePfadUndEndung = Projekt.Einstellungen.DateiPfadOhneEndung;   // mit Pfad, ohne Endung
                dateiNameOhnePfadUndEndung = Path.GetFileName(dateiNameOhnePfadUndEndung);  // ohne Pfad und ohne Endung
                // If no file path is set, the project name is used instead; only an empty string
                // triggers this, and a null value is returned as it is.
                if (dateiNameOhnePfadUndEndung == "") dateiNameOhnePfadUndEndung = ProjektName;

                // Last fallback, when both the file name and the project name are empty.
                if (dateiNameOhnePfadUndEndung == "") dateiNameOhnePfadUndEndung = "Eigene Ankerposition";
                return dateiNameOhnePfadUndEndung;
            }
        }
        #endregion

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="ProjektViewModel"/> Klasse.
        /// </summary>
        /// <param name="model">Die zugrunde liegende Model-Instanz.</param>
        /// <param name="cadViewModel">Das mit dem CAD verbundene View-Model.</param>
        public ProjektViewModel(Model model, CADViewModel cadViewModel)
        {
            _model = model;
            CadViewModel = cadViewModel;
            // Because SetzeEigenschaften goes through the setters, the changed flag is already
            // true once construction finishes; the model event is only subscribed after this
            // refresh.
            SetzeEigenschaften();
            ZulassungsListeKeys = new List<string>() { "randstreifen-erst-ab-geschossdecke", "eingewänigt-und-reduzierter-randabstand" };



            // Event-Handler registrieren:

            _model.BerechnungAktualisiert += ProjektGeändert;
        }

        /// <summary>
        /// Reacts to the model's BerechnungAktualisiert event; it sets the field directly, so no
        /// PropertyChanged is raised.
        /// </summary>
        private void ProjektGeändert(object sender, EventArgs eventArgs)
        {
            _projektWurdeGeaendert = true;
        }
        /// <summary>
        /// Aktualisiert alle UI-gebundene Eigenschaften basierend auf dem aktuellen Modell.
        /// </summary>
        private void SetzeEigenschaften()
        {
            // Each assignment runs the matching setter, which writes the value back to the model
            // or the settings and raises PropertyChanged, so the changed flag ends up true.
            ProjektName = _model.ProjektName;
            ProjektBemerkung = _model.ProjektBemerkung;
            ProjektNummer = _model.ProjektNummer;
            ProjektNutzer = _model.ProjektNutzer;
            ProjektDateiDatumErstellt = _model.ProjektDateiDatumErstellt;
            ProjektDateiDatumGeändert = _model.ProjektDateiDatumGeändert;
            Fußzeile1 = Settings.Default.Drucken_Fußzeile1;
            Fußzeile2 = Settings.Default.Drucken_Fußzeile2;
            AutomatischAktualisieren = Settings.Default.AutomatischAktualisieren;
            // Zulassung is read from the model, while the UI index below is forced to 0 no matter
            // which approval is loaded.
            Zulassung = _model.Zulassung;
            SelektierterZulassungsIndex = 0;
            // Download state is reset on every refresh, including after a new project is created
            // or one is loaded.
            QuellPfadMSIverifiziert = "";
            DownloadErfolgreich = false;
        }

        /// <summary>
        /// Erstellt (unabhängig von der Datei-Speicherung im XML-Format) ein neues Projekt und setzt alle Eigenschaften zurück.
        /// </summary>
        public void ErzeugeNeuesProjekt()
        {
            // The model must be reset first, so that SetzeEigenschaften copies the fresh defaults.
            _model.ErstelleNeuesProjekt();
            SetzeEigenschaften();
            // Blanking the dates through the setters writes empty strings into the model too.
            ProjektDateiDatumErstellt = "";
            ProjektDateiDatumGeändert = "";
            // Cleared last, because every setter call above has set it to true.
            _projektWurdeGeaendert = false;
        }

        /// <summary>
        /// Lädt ein Projekt aus einer XML-Datei.
        /// </summary>
        /// <param name="dateiUndPfad">Der Datei- und Pfad des zu ladenden Projekts.</param>
        public void LadeEigenesProjekt(string dateiUndPfad)
        {
            // Same order as for a new project: load the model, copy its values, then clear the
            // flag that the copying set.
            _model.LadeProjektAusXML(dateiUndPfad);
            SetzeEigenschaften();
            _projektWurdeGeaendert = false;
        }
        

        /// <summary>
        /// Speichert das aktuelle Projekt in eine XML-Datei.
        /// </summary>
        public void SpeichereProjekt()
        {
            // Only delegates to the model; the changed flag is not touched here.
            _model.SpeichereProjektInXML();
        }

        /// <summary>
        /// Stellt eine Tabelle mit der gesamten Positionsliste des aktuellen Projekts zusammen.
        /// </summary>
        /// <returns>Eine DataTable mit den Spalten Positionsbezeichnung, Erzeugnisnummer, HA-Anker-Bezeichnung, HA-Gewicht, DA-Anker-Bezeichnung, DA-Gewicht.</returns>
        public DataTable StücklisteTabelle()
        {
            DataTable Tabelle;
            DataRow Zeile;
            Tabelle = new DataTable();
            var spalte = new DataColumn();
            // Type.GetType("System.String") is the same as typeof(string); every column is text,
            // so numeric results are stored as strings.
            spalte.DataType = Type.GetType("System.String"); // Symbol muss an Summen-Tabelle angeglichen werden.
            spalte.ColumnName = "Positionsbezeichnung";
            Tabelle.Columns.Add(spalte);

            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "Erzeugnisnummer";
            Tabelle.Columns.Add(spalte);

            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "HA-Anker-Bezeichnung";
            Tabelle.Columns.Add(spalte);

            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "HA-Gewicht";
            Tabelle.Columns.Add(spalte);



            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "DA-Anker-Bezeichnung";
            Tabelle.Columns.Add(spalte);

            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "DA-Gewicht";
            Tabelle.Columns.Add(spalte);




            // One row per project position, in list order; an empty position list gives a table
            // with all columns and no rows.
            for (int n = 0, loopTo = _model.ProjektPositionsListe.Count - 1; n <= loopTo; n++)
            {
                Zeile = Tabelle.NewRow();
                Zeile["Positionsbezeichnung"] = _model.ProjektPositionsListe[n].ItemName;
                Zeile["Erzeugnisnummer"] = _model.ProjektPositionsListe[n].ItemNum;
                Zeile["HA-Anker-Bezeichnung"] = _model.ProjektPositionsListe[n].Ergebnisse.HorizAnkBezeichnung;
                // The weight is put into a String column, so it is stored as text whatever type
                // the results hold.
                Zeile["HA-Gewicht"] = _model.ProjektPositionsListe[n].Ergebnisse.HorizAnkGew;
                Zeile["DA-Anker-Bezeichnung"] = _model.ProjektPositionsListe[n].Ergebnisse.DiagAnkBezeichnung;

                // Only a non-empty diagonal anchor name fills the weight; otherwise the cell stays
                // DBNull. A null name is not equal to "", so its weight is still written.
                if (_model.ProjektPositionsListe[n].Ergebnisse.DiagAnkBezeichnung != "") // leere Bezeichnung tragen doofe Zahlen ein.
                    Zeile["DA-Gewicht"] = _model.ProjektPositionsListe[n].Ergebnisse.DiagAnkGew;

                Tabelle.Rows.Add(Zeile);
            }

            return Tabelle;
        }

        /// <summary>
        /// Stellt eine Tabelle mit der gesamten Stückliste des aktuellen Projekts zusammen nach Anker-Bezeichnung summiert.
        /// </summary>
        /// <returns>Eine DataTable mit den Spalten Symbol, HA-Anker-Bezeichnung, HA-Gewicht, DA-Anker-Bezeichnung, DA-Gewicht.</returns>
        public DataTable StücklisteSummenTabelle()
        {

            // TABELLE DEFINIEREN -----------------------------------------------------------
            DataTable Tabelle;
            // Shares the last four column names with StücklisteTabelle; only the first column
            // differs, "Symbol" instead of "Positionsbezeichnung".
            DataRow Zeile;
            Tabelle = new DataTable();
            var spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String"); // Symbol muss an Stueckliste-Tabelle angeglichen werden.
            spalte.ColumnName = "Symbol";
            Tabelle.Columns.Add(spalte);

            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "HA-Anker-Bezeichnung";
            Tabelle.Columns.Add(spalte);

            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "HA-Gewicht";
            Tabelle.Columns.Add(spalte);

            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "DA-Anker-Bezeichnung";
            Tabelle.Columns.Add(spalte);

            spalte = new DataColumn();
            spalte.DataType = Type.GetType("System.String");
            spalte.ColumnName = "DA-Gewicht";
            Tabelle.Columns.Add(spalte);
            // -----------------------------------------------------------



            // Fill the list with all point positions of the project
            List<PositionsDaten> positionsListe = _model.ProjektPositionsListe.ToList();

            // Die Erzeugnisse werden nach Bezeichnung summiert, getrennt nach Horizontal- und Diagonalankern.
            _model.ProjektKatalog.SummiereProdukteNachBezeichnung(positionsListe);
            // Both lists are read only after SummiereProdukteNachBezeichnung has refilled them
            // from the current positions; each entry holds an anchor name as Key and its summed
            // value as Value.
            var horizontalankerSummen = _model.ProjektKatalog.GesamtlisteHorizontalanker.ToList();
            var diagonalankerSummen = _model.ProjektKatalog.GesamtlisteDiagonalanker.ToList();

            // The row count is the longer of the two lists. For example, 3 horizontal and 1
            // diagonal entries give 3 rows, and rows 1 and 2 leave the DA cells empty. If both
            // lists are empty, no rows are added.
            for (int zeilenIndex = 0, loopTo = Math.Max(horizontalankerSummen.Count, diagonalankerSummen.Count) - 1; zeilenIndex <= loopTo; zeilenIndex++)
            {
                Zeile = Tabelle.NewRow();
                // The "Σ" symbol goes only into the first row; the other rows keep DBNull in
                // column 0.
                if (zeilenIndex == 0)
                    Zeile[0] = "Σ";
                if (zeilenIndex < horizontalankerSummen.Count)
                {
                    Zeile[1] = horizontalankerSummen[zeilenIndex].Key;
                    Zeile[2] = horizontalankerSummen[zeilenIndex].Value;
                }

                if (zeilenIndex < diagonalankerSummen.Count)
                {
                    Zeile[3] = diagonalankerSummen[zeilenIndex].Key;
                    Zeile[4] = diagonalankerSummen[zeilenIndex].Value;
                }

                Tabelle.Rows.Add(Zeile);
            }

            return Tabelle;
        }






        #region INotifyPropertyChanged-Implementierung

        /// <summary>
        /// Tritt auf, wenn eine Eigenschaft des View-Models geändert wird.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Löst das PropertyChanged-Ereignis aus.
        /// </summary>
        /// <param name="propertyName">Der Name der geänderten Eigenschaft. Standardmäßig der Name des aufrufenden Members.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Bindings are notified first.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            // Every notification marks the project, including the ones raised while
            // SetzeEigenschaften refreshes, which is why the callers clear the flag afterwards.
            _projektWurdeGeaendert = true;  // Wenn eine Eigenschaft der ViewModel geändert wird, wurde das Projekt unabhängig von vorher auch geändert.
        }
        #endregion
    }
}
