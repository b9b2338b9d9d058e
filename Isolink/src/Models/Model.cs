/*
 * Keeps the state of one wall project: an observable list of positions, one of which is the
 * current position TAObject, plus cached copies of that position's layer data and the project's
 * header fields. Each Setze… method for wall data checks the new value, writes it into TAObject
 * and then calls AktualisiereEigenschaftenUndErgebnis, which copies TAObject's values back into
 * the cached fields and raises EigenschaftenGeändert only if something differed. Selecting a
 * position through SetzeIndexAktuellePosition swaps TAObject and the lists taken from it, rewires
 * its BerechnungAktualisiert event and resyncs the cache. Loading and saving go through the shared
 * Isolink.Projekt.Einstellungen.Projekt object. A 30-second idle DispatcherTimer is restarted
 * whenever properties or calculations change while autosave is on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using TA2;
using TA2_Calculation;
using ccAd = Sollavex.Gemeinsam.Allgemein;

namespace Isolink.Models
{
    /// <summary>
    ///   Modelklasse für alle Anwendungsdaten.
    /// </summary>
    public class Model
    {
        private Sollavex.Gemeinsam.WPF.Sprache.LänderSprachen _LaenderSprachenModel;
        private EnumsModel _enumsModel;
        private string _projektName;
        private string _projektBemerkung;
        private string _projektNummer;
        private string _projektNutzer;
        private string _projektDateiName;
        private string _projektDateiDatumErstellt;
        private string _projektDateiDatumGeändert;
        private string _projektGUID;
        private string _taVersion;
        private TaRegulation _zulassung;
        private string _positionsName;
        private string _positionsBemerkung;
        private int _positionsAnzahl;
        private string _neuePositionName;
        private bool _positionKopieren;
        private bool _positionLöschen;
        private int _indexAktuellePosition;
        private string _fensterName;
        /// <summary>
        /// The position currently being edited. It is the same object as one entry of
        /// ProjektPositionsListe, so every write to TAObject also changes that list entry. Only
        /// this class replaces it: in Initialisiere, AktuellePositionBearbeiten, SetzeNeuePosition
        /// and SetzePositionKopieren.
        /// </summary>
        public TA2_Calculation.PositionsDaten TAObject { get; private set; }

        private  bool _automatischesSpeichern;
        /// <summary>
        /// Restarted by Stop followed by Start on each change while _automatischesSpeichern is
        /// true, so it only completes its interval after 30 seconds without changes. It is internal
        /// so that other classes in the assembly can reach it.
        /// </summary>
        internal DispatcherTimer _aktivitätsTimer;
        /// <summary>
        /// After Initialisiere and after every change of position these three lists are the very
        /// list objects held by the current TAObject, not copies, so edits made through TAObject
        /// show up here until one of the SetzeÖffnungen/Verstärkungen/Vorsatzschicht setters
        /// replaces the reference.
        /// </summary>
        private List<Oeffnung> _öffnungenProjektListe;
        private List<Verstaerkung> _verstärkungenProjektListe;
        private List<Vorsatzschicht> _vorsatzschichtProjektListe;

        /// <summary>
        /// The following fields cache the current position's values. AktualisiereEigenschaften
        /// compares them with TAObject to decide whether EigenschaftenGeändert must be raised, so
        /// they must only be changed through that sync and not set ahead of it by the setters.
        /// </summary>
        private  bool _istSandwichwand;
        private  bool _istGestützt;
        private  int _dickeVorsatzschicht;
        private int _dickeDämmschicht;
        private int _dickeOrtbetonschicht;
        private int _dickeTragschicht;
        public int _einbindeTiefeTragschicht;
        public int _einbindeTiefeVorsatzschicht;
        /// <summary>
        /// Derived value: the sum of the facing, insulation, load-bearing and in-situ layer
        /// thicknesses, recomputed on every call of AktualisiereEigenschaften.
        /// </summary>
        public int _gesamtWandStärke;

        private  bool _einbindeTiefeManuell;
        private Concrete _betongueteTragschicht;
        private ConcreteSchichten _betongueteVorsatzschicht;
        private ConcreteSchichten _betonGueteOrtbetonschicht;
        private DaemmstoffArt _daemmStoff;
        /// <summary>
        /// Both diameters are held as the names of enum members, for example the text of
        /// TDuebelChoices.d80, not as numbers.
        /// </summary>
        private  string _taDurchmesser;
        private  string _diagonalAnkerDurchmesser;

        public Sollavex.Gemeinsam.WPF.Sprache.LänderSprachen LaenderSprachenModel
            {
                get
                {
                    return _LaenderSprachenModel;
                }
            }

        public EnumsModel EnumsModel
        {
            get
            {
                return _enumsModel;
            }
        }


        public string ProjektName
        {
            get
            {
                return _projektName;
            }
        }

        public string ProjektBemerkung
        {
            get
            {
                return _projektBemerkung;
            }
        }

        public string ProjektNummer
        {
            get
            {
                return _projektNummer;
            }
        }

        public string ProjektNutzer
        {
            get
            {
                return _projektNutzer;
            }
        }

       

        public string ProjektDateiName
        {
            get
            {
                return _projektDateiName;
            }
        }

        public string ProjektDateiDatumErstellt
        {
            get
            {
                return _projektDateiDatumErstellt;
            }
        }

        public string ProjektDateiDatumGeändert
        {
            get
            {
                return _projektDateiDatumGeändert;
            }
        }



        /// <summary>
        /// Generates a new GUID on first read if the field is null. This covers a project loaded
        /// through SetzeProjektEigenschaften whose stored ProjektGUID was null.
        /// </summary>
        public string ProjektGUID
        {
            get
            {
                if (_projektGUID == null)
                    _projektGUID = Guid.NewGuid().ToString();
                return _projektGUID;
            }
        }

        public string TAVersion
        {
            get
            {
                return _taVersion;
            }
        }

        public TaRegulation Zulassung
        {
            get
            {
                return _zulassung;
            }
        }

        public string Positionsname
        {
            get
            {
                return _positionsName;
            }
        }

        public string PositionsBemerkung
        {
            get
            {
                return _positionsBemerkung;
            }
        }

        public int PositionsAnzahl
        {
            get
            {
                return _positionsAnzahl;
            }
        }

        public string NeuePositionName
        {
            get
            {
                return _neuePositionName;
            }
        }

        /// <summary>
        /// Used as a toggle: SetzePositionKopieren sets it and resets it to false within the same
        /// call, so outside that call it always reads false.
        /// </summary>
        public bool PositionKopieren
        {
            get
            {
                return _positionKopieren;
            }

        }

        public bool PositionLöschen
        {
            get
            {
                return _positionLöschen;
            }
        }

        public int IndexAktuellePosition
        {
            get
            {
                return _indexAktuellePosition;
            }
        }

        public string Fenstername
        {
            get
            {
                return _fensterName;
            }
        }

        public bool AutomatischesSpeichern
        {
            get
            {
                return _automatischesSpeichern;
            }
        }

        /// <summary>
        /// Replaced with a new, empty catalog by ErstelleNeuesProjekt.
        /// </summary>
        public TA2_Calculation.ProjektKatalog ProjektKatalog { get; private set; }

        /// <summary>
        /// Bound collection of all positions. SetzeProjektPositionsListe can replace the whole
        /// instance, so holders of the old reference will not see later changes.
        /// </summary>
        public ObservableCollection<PositionsDaten> ProjektPositionsListe { get; private set; }

        public List<Oeffnung> ÖffnungenProjektListe
        {
            get
            {
                return _öffnungenProjektListe;
            }
        }

        public List<Verstaerkung> VerstärkungenProjektListe
        {
            get
            {
                return _verstärkungenProjektListe;
            }
        }

        public List<Vorsatzschicht> VorsatzschichtProjektListe
        {
            get
            {
                return _vorsatzschichtProjektListe;
            }
        }

        public bool IstSandwichwand
        {
            get
            {
                return _istSandwichwand;
            }
        }

        public bool IstGestützt
        {
            get
            {
                return _istGestützt;
            }
        }

        public int DickeVorsatzschicht
        {
            get
            {
                return _dickeVorsatzschicht;
            }
        }

        public int DickeDämmschicht
        {
            get
            {
                return _dickeDämmschicht;
            }
        }

        public int DickeOrtbetonschicht
        {
            get
            {
                return _dickeOrtbetonschicht;
            }
        }

        public int DickeTragschicht
        {
            get
            {
                return _dickeTragschicht;
            }
        }

        public int EinbindetiefeTragschicht
        {
            get
            {
                return _einbindeTiefeTragschicht;
            }
        }

        public int EinbindetiefeVorsatzschicht
        {
            get
            {
                return _einbindeTiefeVorsatzschicht;
            }
        }

        public int GesamtWandStärke
        {
            get
            {
                return _gesamtWandStärke;
            }
        }

        public bool EinbindeTiefeManuell
        {
            get
            {
                return _einbindeTiefeManuell;
            }
        }

        public Concrete BetonGueteTragschicht
        {
            get
            {
                return _betongueteTragschicht;
            }
        }

        public ConcreteSchichten BetonGueteVorsatzschicht
        {
            get
            {
                return _betongueteVorsatzschicht;
            }
        }

        public ConcreteSchichten BetonGueteOrtbetonschicht
        {
            get
            {
                return _betonGueteOrtbetonschicht;
            }
        }

        public DaemmstoffArt Daemmstoff
        {
            get
            {
                return _daemmStoff;
            }
        }

        public string TaDurchmesser
        {
            get
            {
                return _taDurchmesser;
            }
        }

        public string DiagonalAnkerDurchmesser
        {
            get
            {
                return _diagonalAnkerDurchmesser;
            }
        }

        /// <summary>
        /// EigenschaftenGeändert is raised after a property sync that found a difference and after
        /// every add or delete of sub-items. AktuellePositionGeändert follows a change of position.
        /// BerechnungAktualisiert forwards the current position's calculation event.
        /// LanguageChanged and BemessungsGrundlagenChanged follow ChangeLanguage and
        /// SetzeZulassung.
        /// </summary>
        public event EventHandler ErgebnisGeändert;
        public event EventHandler EigenschaftenGeändert;
        public event EventHandler AktuellePositionGeändert;
        public event EventHandler BerechnungAktualisiert;
        public event EventHandler LanguageChanged;
        public event EventHandler BemessungsGrundlagenChanged;


  
      
        /// <summary>
        ///   Initialisiert eine neue Instanz der <see cref="Model" /> -Klasse.
        /// </summary>
        public Model()
        {
            // The list and catalog must exist before Initialisiere runs, because
            // ErstelleNeuesProjekt and loading later clear and refill this same collection
            // instance.
            _enumsModel = new EnumsModel();
            ProjektPositionsListe = new ObservableCollection<PositionsDaten>();
            ProjektKatalog = new ProjektKatalog();
            // Builds a first TAObject but does not add it to ProjektPositionsListe.
            // ErstelleNeuesProjekt or LadeProjektAusXML has to run before the list holds any
            // position.
            Initialisiere();
            InitialisiereAktivitätsTimer();
            // The supported languages come from the application settings and are passed unchanged
            // to the language model.
            var sprachen = Isolink.Properties.Settings.Default.UnterstuetzteSparachen;
            _LaenderSprachenModel = new Sollavex.Gemeinsam.WPF.Sprache.LänderSprachen(sprachen);
        }
   

        /// <summary>
        /// Only swaps the collection reference. TAObject, _indexAktuellePosition and the event
        /// wiring stay as they were, so callers should select a position afterwards with
        /// SetzeIndexAktuellePosition.
        /// </summary>
        public void SetzeProjektPositionsListe(ObservableCollection<PositionsDaten> projektPosListe)
        {
            ProjektPositionsListe = projektPosListe;
        }
        private void InitialisiereAktivitätsTimer()
        {
            // A DispatcherTimer is bound to the dispatcher of the thread that creates it, so the
            // Model must be built on the UI thread. ApplicationIdle priority means a tick is only
            // handled once the dispatcher has no more urgent work, and IsEnabled starts counting
            // at construction when autosave (read from the settings by Initialisiere) is on.
            _aktivitätsTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle)
            {
                Interval = TimeSpan.FromSeconds(30),
                IsEnabled = _automatischesSpeichern
            };
        }
        private void StarteAktivitätsTimerNeu()
        {
            // When autosave is off, the timer was stopped by SetzeAutomatischesSpeichern and must
            // stay stopped, so a calculation update must not start it again.
            if (_automatischesSpeichern)
            {
                // Stop followed by Start resets the elapsed time, so the full 30 seconds start
                // again from now.
                _aktivitätsTimer.Stop();
                _aktivitätsTimer.Start();
            }
        }
        /// <summary>
        /// Resets the header fields, creates a fresh TAObject and fills every cached field from it.
        /// After this the cache matches TAObject, so a later AktualisiereEigenschaften raises no
        /// event until something actually changes.
        /// </summary>
        private void Initialisiere()
        {
            _projektName = "";
            _projektBemerkung = "";
            _projektNummer = "";
            _projektNutzer = "";
            _projektGUID = Guid.NewGuid().ToString();
            _projektDateiName = "";
            _projektDateiDatumErstellt = "";
            _projektDateiDatumGeändert = "";
            // If the PositionsDaten constructor fails, ErstelleNeueTAPosition returns null and the
            // member accesses below depend on that object.
            TAObject = ErstelleNeueTAPosition();

            _vorsatzschichtProjektListe = TAObject.Vorsatzschichten;
            _öffnungenProjektListe = TAObject.Oeffnungen;
            _verstärkungenProjektListe = TAObject.Verstaerkungen;
            _taVersion = OnlineLibrary.Constants.TAVersion;
            // Default approval basis for a new project. SetzeZulassung compares against this
            // field, so a loaded project whose first position has the same norm does not trigger a
            // propagation.
            _zulassung = TaRegulation.ZONG_15_132_Aerzen;
            TAObject.ItemName = Isolink.Properties.Resources.Position;
            TAObject.ItemRem = "";
            _neuePositionName = TAObject.ItemName;
            _positionKopieren = false;
            _positionLöschen = false;
            _positionsName = TAObject.ItemName;
            _positionsBemerkung = TAObject.ItemRem;
            // Copied here and again on every change of position; SetzePositionsAnzahl writes the
            // count into both this field and TAObject.ItemNum.
            _positionsAnzahl = TAObject.ItemNum;
            _automatischesSpeichern = Isolink.Properties.Settings.Default.AutoSpeichern;
            _istSandwichwand = TAObject.IstSandwich;
            _istGestützt = TAObject.IstGestuetzt;
            // A position without facing layers gets 100 as its cached facing thickness instead of
            // reading index 0 of an empty list. The later sync reads TAObject.DickeVorsatz
            // instead.
            _dickeVorsatzschicht = !TAObject.Vorsatzschichten.Any() ? 100 : TAObject.Vorsatzschichten[0].Dicke;


            _dickeDämmschicht = TAObject.DickeDaemm;
            _dickeOrtbetonschicht = TAObject.DickeOrtbeton;
            _dickeTragschicht = TAObject.Tragschicht.Dicke;
            _einbindeTiefeTragschicht = TAObject.EinbindetiefeTs;
            _einbindeTiefeVorsatzschicht = TAObject.EinbindetiefeVs;
            // Example: facing 100, insulation 80, load-bearing 180 and in-situ 0 give a total of
            // 100 + 80 + 180 + 0 = 360.
            _gesamtWandStärke = _dickeDämmschicht + _dickeVorsatzschicht + _dickeTragschicht + _dickeOrtbetonschicht;
            _einbindeTiefeManuell = TAObject.EinbindeTiefeManuell;
            _betongueteVorsatzschicht = TAObject.BetonVorsatz;
            _betongueteTragschicht = TAObject.BetonTrag;
            _betonGueteOrtbetonschicht = TAObject.BetonOrtbeton;
            _daemmStoff = TAObject.Daemmstoff;
            _taDurchmesser = TA2.Thermisch.TDuebelChoices.d80.ToString();
            _diagonalAnkerDurchmesser = QueryAnkerTypes.d16.ToString();
            _fensterName = "";
        }
        /// <summary>
        /// Resyncs the cached properties first, then lets EnumsModel refresh its language-dependent
        /// entries, and only then notifies listeners, so they read already updated values.
        /// </summary>
        public void ChangeLanguage()
        {
            AktualisiereEigenschaftenUndErgebnis();
            EnumsModel.LanguageChanged();
            SendeLanguageChangedEvent();
        }
        /// <summary>
        /// Order matters: the list is cleared, Initialisiere creates a new TAObject, that object is
        /// added as the only position, and selecting index 0 subscribes its calculation event and
        /// raises AktuellePositionGeändert.
        /// </summary>
        public void ErstelleNeuesProjekt()
        {
            ProjektKatalog = new ProjektKatalog();
            ProjektPositionsListe.Clear();
           
            Initialisiere();
            FügePositionZuProjektHinzu();
            SetzeIndexAktuellePosition(0);
        }
        /// <summary>
        /// Currently only syncs the cached properties. No result event is raised from here.
        /// </summary>
        public void AktualisiereEigenschaftenUndErgebnis()
        {
            AktualisiereEigenschaften();
         
        }
        /// <summary>
        /// Reads the header fields from the shared Isolink.Projekt.Einstellungen.Projekt, which
        /// must already be filled by the loader. Creation and modification dates are formatted in
        /// the current UI culture. If the file does not exist, both dates keep their previous
        /// values.
        /// </summary>
        public void SetzeProjektEigenschaften(string dateiUndPfad)
        {
            _projektName = Projekt.Einstellungen.Projekt.Name;
            _projektBemerkung = Projekt.Einstellungen.Projekt.Beschreibung;
            _projektNummer = Projekt.Einstellungen.Projekt.ID;
            _projektNutzer = Projekt.Einstellungen.Projekt.Nutzer;


            _projektGUID = Isolink.Projekt.Einstellungen.Projekt.ProjektGUID;
            _projektDateiName = dateiUndPfad;
            if (File.Exists(dateiUndPfad))
            {
                var fileInfo = new FileInfo(dateiUndPfad);
                _projektDateiDatumErstellt = fileInfo.CreationTime.ToString(CultureInfo.CurrentCulture);
                _projektDateiDatumGeändert = fileInfo.LastWriteTime.ToString(CultureInfo.CurrentCulture);
            }
        }
        /// <summary>
        /// Returns true only when the norm differs from the stored one. In that case every position
        /// in the list gets the new norm, the cache is resynced and BemessungsGrundlagenChanged is
        /// raised. Setting the same norm again is a no-op that returns false.
        /// </summary>
        public bool SetzeZulassung(TaRegulation zulassung)
        {
            if (!zulassung.Equals(_zulassung) )
            {
                _zulassung = zulassung;
                SetzeInJederPositionDieZulassung(zulassung);
                AktualisiereEigenschaftenUndErgebnis();
                SendeBemessungsGrundlagenChangedEvent();
                return true;
            }
            
            return false;
        }
        private void SetzeInJederPositionDieZulassung(TaRegulation zulassung)
        {
            foreach (PositionsDaten position in ProjektPositionsListe)
            {
                position.ItemNorm = zulassung;
            }
        }

        /// <summary>
        /// Pulls each value from TAObject into its cached field. The non-short-circuit operator |=
        /// evaluates every comparison even after an earlier one reported a change, so all fields
        /// are synced in one pass. The event and the timer restart happen at most once per call.
        /// </summary>
        private  void AktualisiereEigenschaften()
        {
            var eigenschaftGeaendert = false;         
           
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _istSandwichwand, TAObject.IstSandwich);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _istGestützt, TAObject.IstGestuetzt);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _dickeTragschicht, TAObject.Tragschicht.Dicke);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _dickeVorsatzschicht, TAObject.DickeVorsatz);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _dickeOrtbetonschicht, TAObject.DickeOrtbeton);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _dickeDämmschicht, TAObject.DickeDaemm);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _einbindeTiefeTragschicht, TAObject.EinbindetiefeTs);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _einbindeTiefeVorsatzschicht, TAObject.EinbindetiefeVs);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _einbindeTiefeManuell, TAObject.EinbindeTiefeManuell);

            // Recomputed unconditionally, between the thickness and the material comparisons, so
            // it always reflects the four thicknesses just synced. A total set through
            // SetzeGesamtwandstärke is replaced by this sum.
            _gesamtWandStärke = _dickeDämmschicht + _dickeVorsatzschicht + _dickeTragschicht + _dickeOrtbetonschicht;

            eigenschaftGeaendert |= VergleicheEigenschaft(ref _betongueteVorsatzschicht, TAObject.BetonVorsatz);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _betongueteTragschicht, TAObject.BetonTrag);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _betonGueteOrtbetonschicht, TAObject.BetonOrtbeton);
            eigenschaftGeaendert |= VergleicheEigenschaft(ref _daemmStoff, TAObject.Daemmstoff);
      

            // Example: the cache holds insulation 100, and TAObject.DickeDaemm was set to 120. The
            // comparison reports true, the field becomes 120, listeners get EigenschaftenGeändert
            // and the autosave timer starts its 30 seconds anew.
            if (eigenschaftGeaendert)
            {
                SendeEigenschaftenGeändertEvent();
                if (_automatischesSpeichern)
                {
                    _aktivitätsTimer.Stop();
                    _aktivitätsTimer.Start();
                }
            }
        }

        /// <summary>
        /// Copies quelle into ziel and reports true only when they differ by Equals. The struct
        /// constraint limits it to value types, so the concrete grade and insulation types used
        /// with it are value types.
        /// </summary>
        private  bool VergleicheEigenschaft<T>(ref T ziel, T quelle) where T : struct
        {

            if (!ziel.Equals(quelle))
            {
                ziel = quelle;
                return true;
            }
            return false;
           
        }
   
        /// <summary>
        /// Appends TAObject at the end of the list. The same instance then lives in both places.
        /// </summary>
        public void FügePositionZuProjektHinzu()
        {

            ProjektPositionsListe.Add(TAObject);
        }

        /// <summary>
        /// Does nothing on an empty list. Otherwise the index is not range-checked, so a value at
        /// or beyond Count makes the indexer throw ArgumentOutOfRangeException.
        /// </summary>
        private void AktuellePositionBearbeiten()
        {
            if (ProjektPositionsListe.Count != 0)
            {
                // The position left behind no longer forwards its calculation updates.
                TAObject.BerechnungAktualisiert -= SendeBerechnungAktualisiertEvent;
                TAObject = ProjektPositionsListe[_indexAktuellePosition];
                _vorsatzschichtProjektListe = TAObject.Vorsatzschichten;
                _öffnungenProjektListe = TAObject.Oeffnungen;
                _verstärkungenProjektListe = TAObject.Verstaerkungen;
                _positionsName = TAObject.ItemName;
                _positionsBemerkung = TAObject.ItemRem;
                _positionsAnzahl = TAObject.ItemNum;
                // Removing before adding keeps exactly one subscription when the same position is
                // selected again, so calculation updates are not forwarded twice.
                TAObject.BerechnungAktualisiert -= SendeBerechnungAktualisiertEvent;
                TAObject.BerechnungAktualisiert += SendeBerechnungAktualisiertEvent;
                AktualisiereEigenschaftenUndErgebnis();
                SendeAktuellePositionGeändertEvent();
            }
        }

        /// <summary>
        /// Logs the exception and returns null if the PositionsDaten constructor throws. Callers
        /// receive either a new position or null, never a partial object.
        /// </summary>
        public PositionsDaten ErstelleNeueTAPosition()
        {
            PositionsDaten position = null;
            try
            {
                position = new PositionsDaten();
            }
            catch (Exception ex)
            {
                Sollavex.Gemeinsam.Logbuch.Fehler.Info("Fehler beim Erstellen der TAPosition:",ex, true);
            }

            return position;
        }

        /// <summary>
        /// Expects Isolink.Projekt.Einstellungen.Projekt to already hold the parsed file. It
        /// rebuilds ProjektPositionsListe from its PositionsListe and then selects the first
        /// position.
        /// </summary>
        public void LadeProjektAusXML(string dateiUndPfad)
        {
            ProjektPositionsListe.Clear();   
            SetzeProjektEigenschaften(dateiUndPfad);

           
            for (int index = 0; index < Isolink.Projekt.Einstellungen.Projekt.PositionsListe.Count; index++)
            {
                PositionsDaten position = new PositionsDaten();
                // Events of the new position are switched off while WriteInto fills it and
                // switched back on once it is in the list, so the bulk copy raises no per-property
                // notifications.
                position.MeldeEreignisseAb();
                Isolink.Projekt.Einstellungen.Projekt.PositionsListe[index].WriteInto(ref position);
                ProjektPositionsListe.Add(position);
                position.MeldeEreignisseAn();
            }

            // Takes the norm of the first loaded position as the project's norm. An empty
            // PositionsListe makes index 0 throw here. The norm is only pushed to all positions if
            // it differs from the current one.
            SetzeZulassung(ProjektPositionsListe[0].ItemNorm);
            SetzeIndexAktuellePosition(0);
        }

      

        /// <summary>
        /// Does not write a file. It copies the header fields, the running program version and
        /// every position into the shared project object, which stays unchanged when it is null.
        /// The old position list there is cleared first so positions are not duplicated across
        /// saves.
        /// </summary>
        public void SpeichereProjektInXML()
        {
            if (Projekt.Einstellungen.Projekt != null)
            {
                Isolink.Projekt.Einstellungen.Projekt.PositionsListe.Clear();
                Isolink.Projekt.Einstellungen.Projekt.Name = ProjektName;
                Isolink.Projekt.Einstellungen.Projekt.Beschreibung = ProjektBemerkung;
                Isolink.Projekt.Einstellungen.Projekt.ID = ProjektNummer;
                Isolink.Projekt.Einstellungen.Projekt.Nutzer = ProjektNutzer;
                Sollavex.Gemeinsam.Basis.Allgemein.Programm.Info(System.Reflection.Assembly.GetEntryAssembly(), out string _, out string version, out string _);
                Isolink.Projekt.Einstellungen.Projekt.Version = version;

                // Reads through the property, so a missing GUID is generated at this point and
                // stored with the project.
                Isolink.Projekt.Einstellungen.Projekt.ProjektGUID = ProjektGUID;

                for (int index = 0; index < ProjektPositionsListe.Count; index++)
                {
                    var position = new Isolink.Projekt.Position();
                    position.ReadFrom(ProjektPositionsListe[index]);
                    Isolink.Projekt.Einstellungen.Projekt.PositionsListe.Add(position);
                }
            }
        }
        /// <summary>
        /// Returns true only on an actual change. Turning autosave off stops the timer immediately;
        /// turning it on starts a fresh 30-second interval.
        /// </summary>
        public bool SetzeAutomatischesSpeichern(bool automatischesSpeichern)
        {
            if (automatischesSpeichern != _automatischesSpeichern)
            {
                if (automatischesSpeichern == false)
                {
                    _aktivitätsTimer.Stop();

                }
                else
                {
                    _aktivitätsTimer.Start();
                }
                _automatischesSpeichern = automatischesSpeichern;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike the other boolean setters, this one writes the cached field itself before the
        /// sync, so the sync finds no difference for this flag and no event is raised for it alone.
        /// </summary>
        public bool SetzeEinbindeTiefeManuell(bool einbindeTiefeManuell)
        {
            if (einbindeTiefeManuell != _einbindeTiefeManuell)
            {

                TAObject.EinbindeTiefeManuell = einbindeTiefeManuell;
                _einbindeTiefeManuell = einbindeTiefeManuell;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The cached flag is left to AktualisiereEigenschaftenUndErgebnis. It reads the new value
        /// back from TAObject and raises EigenschaftenGeändert.
        /// </summary>
        public bool SetzeIstSandwichwand(bool sandwichwand)
        {
            if (sandwichwand != _istSandwichwand)
            {
                TAObject.IstSandwich = sandwichwand;            
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        public bool SetzeIstGestützt(bool gestützt)
        {
            if (gestützt != _istGestützt)
            {
                TAObject.IstGestuetzt = gestützt;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The same pattern holds for all thickness and embedment setters: an equal or negative
        /// value is rejected with false, and zero is accepted. Example: cache 80, call with 100:
        /// TAObject.DickeVorsatz becomes 100, the sync sees 80 versus 100, updates the cache and
        /// the total, and raises the event.
        /// </summary>
        public bool SetzeDickeVorsatzschicht(int dicke)
        {

            if (!(dicke.Equals(_dickeVorsatzschicht) || dicke < 0))
            {
                TAObject.DickeVorsatz = dicke;
                AktualisiereEigenschaftenUndErgebnis();
                return true;

            }

            return false;
        }
        public bool SetzeDickeTragschicht(int dicke)
        {

            if (!(dicke.Equals(_dickeTragschicht) || dicke < 0))
            {
                // The load-bearing thickness belongs to the Tragschicht sub-object, so Tragschicht
                // must not be null.
                TAObject.Tragschicht.Dicke = dicke;
                AktualisiereEigenschaftenUndErgebnis();
                return true;

            }
            return false;

        }
        public bool SetzeDickeOrtbetonschicht(int dicke)
        {

            if (!(dicke.Equals(_dickeOrtbetonschicht) || dicke < 0))
            {
                TAObject.DickeOrtbeton = dicke;
                AktualisiereEigenschaftenUndErgebnis();
                return true;

            }
            return false;

        }

        public bool SetzeDickeDämmschicht(int dicke)
        {

            if (!(dicke.Equals(_dickeDämmschicht) || dicke < 0))
            {
                TAObject.DickeDaemm = dicke;
                AktualisiereEigenschaftenUndErgebnis();
                return true;

            }
            return false;

        }

        public bool SetzeEinbindeTiefeTragschicht(int einbindetiefe)
        {

            if (!(einbindetiefe.Equals(_einbindeTiefeTragschicht) || einbindetiefe < 0))
            {
                TAObject.EinbindetiefeTs = einbindetiefe;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }
            return false;

        }
        public bool SetzeEinbindeTiefeVorsatzschicht(int einbindetiefe)
        {

            if (!(einbindetiefe.Equals(_einbindeTiefeVorsatzschicht) || einbindetiefe < 0))
            {
                TAObject.EinbindetiefeVs = einbindetiefe;
                AktualisiereEigenschaftenUndErgebnis();
                return true;

            }

            return false;
        }

        /// <summary>
        /// Stores the total directly, but the following sync recomputes _gesamtWandStärke from the
        /// four layer thicknesses.
        /// </summary>
        public bool SetzeGesamtwandstärke(int gesamtwandstärke)
        {

            if (!(gesamtwandstärke.Equals(_gesamtWandStärke) || gesamtwandstärke < 0))
            {
                _gesamtWandStärke = gesamtwandstärke;                                       
                AktualisiereEigenschaftenUndErgebnis();
                return true;

            }

            return false;
        }

        /// <summary>
        /// The grade setters use Equals on the value type. Choosing the grade already cached
        /// returns false without touching TAObject.
        /// </summary>
        public bool SetzeBetongueteVorsatzschicht(ConcreteSchichten betonguete)
        {

            if (!betonguete.Equals(_betongueteVorsatzschicht))
            {
                TAObject.BetonVorsatz = betonguete;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        public bool SetzeBetongueteTragschicht(Concrete betonguete)
        {

            if (!betonguete.Equals(_betongueteTragschicht))
            {
                TAObject.BetonTrag = betonguete;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        public bool SetzeBetongueteOrtbetonschicht(ConcreteSchichten betonguete) 
        {

            if (!betonguete.Equals(_betonGueteOrtbetonschicht))
            {
                TAObject.BetonOrtbeton = betonguete ;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        public bool SetzeDämmstoff(DaemmstoffArt daemmstoff)
        {

            if (!daemmstoff.Equals(_daemmStoff))
            {
                TAObject.Daemmstoff = daemmstoff;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Equals is called on the argument, so bezeichnung must not be null. No sync or event
        /// follows, because the name is not one of the cached properties.
        /// </summary>
        public bool SetzeTragschichtBezeichnung(string bezeichnung)
        {
            if (!bezeichnung.Equals(TAObject.Tragschicht.Bezeichnung))
            {
                TAObject.Tragschicht.Bezeichnung = bezeichnung;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares against _diagonalAnkerDurchmesser, which only Initialisiere sets. A different
        /// value triggers a property sync and returns true.
        /// </summary>
        public bool SetzeDiagonalankerDurchmesser(string durchmesser)
        {
            if (!durchmesser.Equals(_diagonalAnkerDurchmesser))
            {
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
            
         
        }

        /// <summary>
        /// The same rule holds for the header and position text setters: an empty string is
        /// rejected with false. Null is not equal to "" and is stored.
        /// </summary>
        public bool SetzeProjektName(string projektName)
        {
            if (projektName != "" )
            {     
                _projektName = projektName;
                return true;
            }
            return false;
        }

        public bool SetzePositionsname(string positionsName)
        {
            if (positionsName != "")
            {
                _positionsName = positionsName;
                TAObject.ItemName = positionsName;
                return true;
            }
            return false;
        }

        public bool SetzePositionsBemerkung(string positionsBemerkung)
        {
            if (positionsBemerkung != "")
            {
                _positionsBemerkung = positionsBemerkung;
                TAObject.ItemRem = positionsBemerkung;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only counts of at least 1 are accepted. The count goes straight to the current position,
        /// without a sync or event.
        /// </summary>
        public bool SetzePositionsAnzahl(int positionsAnzahl)
        {
            if (positionsAnzahl > 0)
            {
                TAObject.ItemNum = positionsAnzahl;
                _positionsAnzahl = positionsAnzahl;
                return true;
            }
            return false;
        }



        public bool SetzeProjektBemerkung(string projektBemerkung)
        {
            if (projektBemerkung != "")
            {
                _projektBemerkung = projektBemerkung;
                return true;
            }
            return false;
        }

        public bool SetzeProjektNummer(string projektNummer)
        {
            if (projektNummer != "")
            {
                _projektNummer = projektNummer;
                return true;
            }
            return false;
        }

        public bool SetzeProjektNutzer(string projektNutzer)
        {

            if (projektNutzer != "")
            {
                _projektNutzer = projektNutzer;
                return true;
            }
            return false;
        }

       

        public bool SetzeProjektDateiDatumErstellt(string projektDateiDatumErstellt)
        {
            if (projektDateiDatumErstellt != "")
            {
                _projektDateiDatumErstellt = projektDateiDatumErstellt;
                return true;
            }
            return false;
        }

        public bool SetzeProjektDateiDatumGeändert(string projektDateiDatumGeändert)
        {
            if (projektDateiDatumGeändert != "")
            {
                _projektDateiDatumGeändert = projektDateiDatumGeändert;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null name falls back to the localized default. The new position inherits only the
        /// current norm and becomes TAObject. It is appended to the list and selected as the current
        /// position, which subscribes its calculation event.
        /// </summary>
        public bool SetzeNeuePosition(string positionsName)
        {

            if (positionsName == null)
            {
                positionsName = Isolink.Properties.Resources.Position;
            }
            _neuePositionName = positionsName;
            var neuePosition = new PositionsDaten() { ItemName = _neuePositionName, ItemNorm =    TAObject.ItemNorm};
            TAObject.BerechnungAktualisiert -= SendeBerechnungAktualisiertEvent;
            TAObject = neuePosition;

            // For sandwich walls the embedment depth is switched to manual and zero depths are
            // seeded. Example: DickeVorsatz 70 and both depths 0 give EinbindetiefeVs = 70, then
            // EinbindetiefeTs = 70 from the just-set facing depth.
            if (TAObject.IstSandwich)
            {
                TAObject.EinbindeTiefeManuell = true;
                if (TAObject.EinbindetiefeVs == 0 )
                {
                    TAObject.EinbindetiefeVs = TAObject.DickeVorsatz;
                }
                if (TAObject.EinbindetiefeTs == 0 )
                {
                    TAObject.EinbindetiefeTs = TAObject.EinbindetiefeVs;
                }
            }
            

            FügePositionZuProjektHinzu();
            SetzeIndexAktuellePosition(ProjektPositionsListe.Count - 1);
            SendeEigenschaftenGeändertEvent();
            return true;
        }

        /// <summary>
        /// Passing true removes the current position, which is the one selected in the grid, and
        /// makes the entry above it (or the new first one) current. If that empties the list, a
        /// fresh default position is created so the project never stays without positions. The flag
        /// is reset to false at once, so each later call with true deletes again; passing false
        /// does nothing.
        /// </summary>
        public bool SetzePositionLöschen(bool positionLöschen)
        {
            if (positionLöschen != _positionLöschen)
            {
                var index = ProjektPositionsListe.IndexOf(TAObject);
                ProjektPositionsListe.RemoveAt(index);
               

                if (ProjektPositionsListe.Count == 0)
                {
                    SetzeNeuePosition(Isolink.Properties.Resources.Position);
                }
                else
                {
                    SetzeIndexAktuellePosition(Math.Max(index - 1, 0));
                }

                _positionLöschen = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// -1 is mapped to 0, the first position. Any other value is stored unchecked and applied
        /// by AktuellePositionBearbeiten.
        /// </summary>
        public bool SetzeIndexAktuellePosition(int indexAktuellePosition)
        {
            if (indexAktuellePosition == -1)
            {
                indexAktuellePosition = 0;
            }
  
            _indexAktuellePosition = indexAktuellePosition;

            AktuellePositionBearbeiten();

            return true;
        }
        /// <summary>
        /// Only a value that differs from the flag acts, and the flag is reset right after, so
        /// every call with true makes one copy. The copy constructor of PositionsDaten builds the
        /// duplicate, and the new name gets the localized copy suffix made unique against the list.
        /// </summary>
        public bool SetzePositionKopieren(bool positionKopieren)
        {
            if (positionKopieren.Equals(_positionKopieren))
                return false;

            _positionKopieren = positionKopieren;
            var neuePosition = new PositionsDaten(TAObject);
            var neuerName = MacheKopiertenNamenGültig(neuePosition.ItemName + Isolink.Properties.Resources.Kopie);
            neuePosition.ItemName = neuerName;
            TAObject.BerechnungAktualisiert -= SendeBerechnungAktualisiertEvent;
            TAObject = neuePosition;
            FügePositionZuProjektHinzu();
            SetzeIndexAktuellePosition(ProjektPositionsListe.Count - 1);
            _positionKopieren = false;

            return true;
        }

        /// <summary>
        /// Appends "*" until no position carries the name. Example: with "Wand" and "Wand*"
        /// present, the input "Wand" becomes "Wand**". The recursion ends because the list is
        /// finite.
        /// </summary>
        public string MacheKopiertenNamenGültig(string name)
        {
          
            var anzahl = WieOftVorhanden(name);
            if (anzahl == 0)
            {
                return name;
            }
            else
            {
                return MacheKopiertenNamenGültig(name + "*");
            }           
        }

        /// <summary>
        /// Counts exact, case-sensitive matches of ItemName using string equality.
        /// </summary>
        public int WieOftVorhanden(string name)
        {
            var anzahl = 0;
            foreach (var item in ProjektPositionsListe)
            {
                if (item.ItemName == name)
                {
                    anzahl++;
                }
            }
            return anzahl;
        }

        public void SetzeFenstername(string fenstername)
        {
            if(!fenstername.Equals(_fensterName))
             _fensterName = fenstername;
        }
      

        /// <summary>
        /// Moves only the given item to the index it would hold in a list ordered by ItemName; the
        /// other entries keep their order. Example: [B, C, A] with item A: old index 2, new index
        /// 0, Move(2, 0) gives [A, B, C]. An item not in the list yields index -1, the Move throws,
        /// and the exception is caught and logged.
        /// </summary>
        private void Sortiere(ObservableCollection<PositionsDaten> source, PositionsDaten item)
        {
            
            try
            {
                
                var oldIndex = source.IndexOf(item);
                var newList = source.OrderBy(p => p.ItemName).ToList();
                var newIndex = newList.IndexOf(item);

                source.Move(oldIndex, newIndex);
            }
            catch (Exception ex)
            {
                Sollavex.Gemeinsam.Logbuch.Fehler.Info("Fehler beim Sortieren der Positionen" + ex);


            }
         
        }

        /// <summary>
        /// List&lt;T&gt; does not override Equals, so this is a reference comparison: the same list
        /// instance is rejected, and another list with equal contents is accepted. The field is
        /// dereferenced before the null check, so it must be non-null. A null argument returns
        /// false.
        /// </summary>
        public bool SetzeÖffnungenProjektListe(List<Oeffnung> öffnungenProjektListe)
        {
            if (!_öffnungenProjektListe.Equals(öffnungenProjektListe) && öffnungenProjektListe != null)
            {
                // Only the field is replaced here, so TAObject keeps its own opening list. The
                // Verstärkungen setter below follows the same rule.
                _öffnungenProjektListe = öffnungenProjektListe;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        public bool SetzeVerstärkungenProjektListe(List<Verstaerkung> verstärkungenProjektListe)
        {
            if (!_verstärkungenProjektListe.Equals(verstärkungenProjektListe) && verstärkungenProjektListe != null)
            {
                _verstärkungenProjektListe = verstärkungenProjektListe;
                AktualisiereEigenschaftenUndErgebnis();
                return true;
            }

            return false;
        }

        public bool SetzeVorsatzschichtProjektListe(List<Vorsatzschicht> vorsatzschichtProjektListe)
        {
            if (!_vorsatzschichtProjektListe.Equals(vorsatzschichtProjektListe) && vorsatzschichtProjektListe != null)
            {
                // Unlike the two setters above, this one writes the list into TAObject and reads
                // the property back, so the field is whatever instance TAObject now holds.
                TAObject.Vorsatzschichten = vorsatzschichtProjektListe;
                _vorsatzschichtProjektListe = TAObject.Vorsatzschichten;
                AktualisiereEigenschaftenUndErgebnis();
        
                return true;
            }

            return false;
        }

        public void SendeEigenschaftenGeändert()
        {
            SendeEigenschaftenGeändertEvent();
        }

        /// <summary>
        /// Appends the combination to the current position and notifies listeners.
        /// </summary>
        public void FügeEWKHinzu(ref EWK neueEWK)
        {
            TAObject.Einwirkungskombinationen.Add(neueEWK);          
            SendeEigenschaftenGeändertEvent();
        }

        public void FügeAnkerverteilungHinzu(ref Ankerverteilung neueAnkerverteilung)
        {
            // The new distribution takes over the six minimum values of the first facing layer's
            // anchor grid before it is added, so it starts from the same limits. On a position
            // without facing layers it keeps its own values.
            var bezugsRaster = TAObject.Vorsatzschichten.FirstOrDefault()?.AnkerRaster ?? neueAnkerverteilung;

            neueAnkerverteilung.MinXedR = bezugsRaster.MinXedR;
            neueAnkerverteilung.MinXedL = bezugsRaster.MinXedL;
            neueAnkerverteilung.MinYedO = bezugsRaster.MinYedO;
            neueAnkerverteilung.MinYedU = bezugsRaster.MinYedU;
            neueAnkerverteilung.MinAbstTaH = bezugsRaster.MinAbstTaH;
            neueAnkerverteilung.MinAbstTaD = bezugsRaster.MinAbstTaD;

            TAObject.Ankeranordnungen.Add(neueAnkerverteilung);              
            SendeEigenschaftenGeändertEvent();
        }

        /// <summary>
        /// The remove and delete methods pass the call to TAObject and raise EigenschaftenGeändert
        /// only when it reports success. A missing item returns false without an event.
        /// </summary>
        public bool LöscheAnkerverteilung(Ankerverteilung ankerverteilung)
        {
            var result = TAObject.LoescheAnkerraster(ankerverteilung);

            if (result)
            {
                SendeEigenschaftenGeändertEvent();
            }

            return result;
        }

        public bool LöscheEinwirkungskombination(EWK ewk)
        {
            var result = TAObject.LoescheEinwirkungskombination(ewk);

            if (result)
            {
                SendeEigenschaftenGeändertEvent();
            }

            return result;
        }

        public void FügeÖffnungHinzu(ref Oeffnung neueOeffnung)
        {
            TAObject.FügeHinzuÖffnung(ref neueOeffnung);
            SendeEigenschaftenGeändertEvent();
        }

        public bool LöscheÖffnung(Oeffnung öffnung)
        {
            var result = TAObject.LoescheOeffnung(öffnung);

            if (result)
            {
                SendeEigenschaftenGeändertEvent();
            }

            return result;
        }

        public bool LöscheVerstärkung(Verstaerkung verstaerkung)
        {
            var result = TAObject.LoescheVerstaerkung(verstaerkung);

            if (result)
            {
                SendeEigenschaftenGeändertEvent();
            }

            return result;
        }

        public void FügeVorsatzschichtHinzu(ref Vorsatzschicht neueSchicht)
        {
            TAObject.FügeHinzuVorsatzschicht(ref neueSchicht);
            SendeEigenschaftenGeändertEvent();
        }
        public void FügeVerstärkungHinzu(ref Verstaerkung neueVerstaerkung)
        {
            TAObject.FügeHinzuVerstärkung(ref neueVerstaerkung);
            SendeEigenschaftenGeändertEvent();
        }
        /// <summary>
        /// Adds a facing layer with only a name set. Unlike FügeVorsatzschichtHinzu, it raises no
        /// EigenschaftenGeändert.
        /// </summary>
        public void FügeVorsatzschichtDerTragschichtHinzu(string name)
        {
            var neueSchicht = new Vorsatzschicht { Bezeichnung = name };
            TAObject.FügeHinzuVorsatzschicht(ref neueSchicht);
        }


        private void SendeErgebnisGeändertEvent()
        {
            ErgebnisGeändert?.Invoke(this, EventArgs.Empty);
        }

        public void SendeEigenschaftenGeändertEvent()
        {
            EigenschaftenGeändert?.Invoke(this, EventArgs.Empty);
        }

        public void SendeAktuellePositionGeändertEvent()
        {
            AktuellePositionGeändert?.Invoke(this, EventArgs.Empty);
        }
        public void SendeLanguageChangedEvent()
        {
            LanguageChanged?.Invoke(this, EventArgs.Empty);
        }
        public void SendeBemessungsGrundlagenChangedEvent()
        {
            BemessungsGrundlagenChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Subscribed to the current position only. It restarts the autosave timer before
        /// forwarding the event with the original sender, so listeners see the position as the
        /// source.
        /// </summary>
        private void SendeBerechnungAktualisiertEvent(object sender, EventArgs e)
        {
            StarteAktivitätsTimerNeu();
            BerechnungAktualisiert?.Invoke(sender, e);
        }
    }
}
