/*
 * Presents the facing layers of the model's current position to the UI. It keeps a names list
 * whose entry 0 is a localized title and whose entries 1..n are the layers, plus the shared
 * anchor-layout and load-combination catalogues and the selected layer's openings, reinforcements
 * and outline points. Model events rebuild everything through AktualisiereModelEigenschaften,
 * which refills the catalogues, maps each layer onto catalogue entries, then selects the first
 * layer via VorsatzschichtIndex. Selecting a layer runs
 * AktualisiereModelEigenschaftenSelektierterVorsatzschicht, which copies that layer's collections
 * into fresh ObservableCollections and keeps the outline-change handler on that layer only. Edited
 * outline points reach the layer only when CADPunkteTabelleIstGeändert is called and then
 * CADPunkteTabelleLostFocus.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Cadida.CAD.EngineDWG.Elemente;
using Sollavex.CAD.EngineDWG.Helfer;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.Models;
using Isolink.Properties;
using TA2_Calculation;
using Schicht = TA2_Calculation.Schicht;

namespace Isolink.ViewModels
{
    public class VorsatzschichtViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set by CADPunkteTabelleIstGeändert and cleared whenever a new point collection is
        /// assigned; CADPunkteTabelleLostFocus writes the table back only while it is true.
        /// </summary>
        private bool _cadPunkteChanged = false;
        private readonly Model _model;
        private readonly SchichtenViewModel _schichtenViewModel;
        private int _dickeVorsatzschicht;
        private double _winddruck;
        private double _windsog;
        private double _erddruck;
        private double _auflast;
        private HauptViewModel _hauptViewModel;
        private ObservableCollection<string> _vorsatzschichtNamenListe;
        private ObservableCollection<Oeffnung> _öffnungenListe;
        private ObservableCollection<Verstaerkung> _verstärkungenListe;
        private VerstärkungenViewModel _VerstärkungenViewModel;
        private ObservableCollection<Ankerverteilung> _ankerListe;
        private ObservableCollection<EWK> _einwirkungenListe;
        private ObservableCollection<Punkt> _CADkoordinatenPunkte;
        private string _selektierteVorsatzschichtName;
        private Vorsatzschicht _selektierteVorsatzschicht;
        /// <summary>
        /// Position in VorsatzschichtNamenListe: 0 is the title entry, 1..Count select
        /// Vorsatzschichten[index - 1], and -1 means no selection.
        /// </summary>
        private int _vorsatzschichtIndex = -1;
        private string _name;



        public VerstärkungenViewModel VerstärkungenViewModel { get => _VerstärkungenViewModel; set => _VerstärkungenViewModel = value; }
        public ICommand NeueÖffnungKommando { get; private set; }
        public ICommand NeueVerstärkungKommando { get; private set; }
        public ICommand NeueAnkerverteilungKommando { get; private set; }

        /// <summary>
        /// Returns the first layer whose Bezeichnung equals name, or null when none matches.
        /// </summary>
        private Vorsatzschicht FindeInModelSchichtMitNamen(string name)
        {
            int index = _model.TAObject.Vorsatzschichten.FindIndex(x => x.Bezeichnung == name);
            if (index > -1)
            {
                return _model.TAObject.Vorsatzschichten[index];
            }
            return null;
        }

        public ObservableCollection<Oeffnung> ÖffnungenListe
        {
            get { return _öffnungenListe; }
            set
            {
                // A null value or the instance already held is ignored and raises nothing, so the
                // previous collection stays bound; the other list setters follow the same rule.
                if (value != null && !value.Equals(_öffnungenListe))
                {
                    _öffnungenListe = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(ÖffnungenListe));
                }
            }
        }

        public string SelektierteVorsatzschichtName
        {
            get { return _selektierteVorsatzschichtName; }
            set
            {
                _selektierteVorsatzschichtName = value;
                // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                OnPropertyChanged(nameof(SelektierteVorsatzschichtName));
                // The rename reaches the layer only when one is selected and the index points past
                // the title entry; the notification is raised even when no layer takes the new
                // text.
                if (_selektierteVorsatzschicht != null && _vorsatzschichtIndex > 0)
                {
                    _selektierteVorsatzschicht.Bezeichnung = _selektierteVorsatzschichtName;
                }
            }
        }

        public ObservableCollection<string> VorsatzschichtNamenListe
        {
            get { return _vorsatzschichtNamenListe; }
            set
            {
                if (value != null && !value.Equals(_vorsatzschichtNamenListe))
                {
                    _vorsatzschichtNamenListe = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(VorsatzschichtNamenListe));
                }
            }
        }

        public ObservableCollection<Ankerverteilung> AnkerListe
        {
            get
            {
                return _ankerListe;
            }
            set
            {
                if (value != null && !value.Equals(_ankerListe))
                {
                    _ankerListe = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(AnkerListe));
                }
            }
        }

        public ObservableCollection<EWK> EinwirkungenListe
        {
            get
            {
                return _einwirkungenListe;
            }
            set
            {
                if (value != null && !value.Equals(_einwirkungenListe))
                {
                    _einwirkungenListe = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(EinwirkungenListe));
                }
            }
        }

        public Ankerverteilung SelektierteAnkerverteilung
        {
            get
            {
                if (_selektierteVorsatzschicht != null)
                    return _selektierteVorsatzschicht.AnkerRaster;
                else return null;
            }
            set
            {
                // Requires a selected layer; a null value is ignored and raises nothing.
                if (value != null)
                {
                    _selektierteVorsatzschicht.AnkerRaster = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(SelektierteAnkerverteilung));
                }
            }
        }

        public EWK SelektierteEWK
        {
            get
            {
                if (_selektierteVorsatzschicht != null)
                    return _selektierteVorsatzschicht.Belastung;
                else return null;
            }
            set
            {
                if (value != null)
                {
                    _selektierteVorsatzschicht.Belastung = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(SelektierteEWK));
                }
            }
        }

        public ObservableCollection<Verstaerkung> VerstärkungenListe
        {
            get { return _verstärkungenListe; }
            set
            {
                if (value != null && !value.Equals(_verstärkungenListe))
                {
                    _verstärkungenListe = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(VerstärkungenListe));
                }
            }
        }
        public ObservableCollection<Punkt> CADKoordinatenPunkte
        {
            get { return _CADkoordinatenPunkte; }
            set
            {
                if (value != null && !value.Equals(_CADkoordinatenPunkte))
                {
                    _CADkoordinatenPunkte = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(CADKoordinatenPunkte));
                    // A freshly assigned point collection carries no unsaved table edits, so the
                    // pending flag is dropped here.
                    _cadPunkteChanged = false;
                }
            }
        }


        public int DickeVorsatzschicht
        {
            get
            {
                // Reads and writes go straight to the model's TAObject, so every facing layer
                // shares this one thickness.
                return _model.TAObject.DickeVorsatz;
            }

            set
            {
                _model.TAObject.DickeVorsatz = value;
                // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                OnPropertyChanged(nameof(DickeVorsatzschicht));
            }
        }

        public bool TragschichtNichtNull
        {
            get
            {
                return _model.TAObject.Tragschicht != null;
            }
        }

        public VorsatzschichtViewModel(Model model, SchichtenViewModel schichtenViewModel, HauptViewModel hauptViewModel)
        {
            _model = model;
            _schichtenViewModel = schichtenViewModel;
            _hauptViewModel = hauptViewModel;
            // The child view model gets this instance as its parent.
            VerstärkungenViewModel = new VerstärkungenViewModel(_model, _schichtenViewModel, this);
            // The commands are taken from HauptViewModel, so both view models trigger the same
            // command objects.
            NeueÖffnungKommando = _hauptViewModel.NeueÖffnungKommando;
            NeueVerstärkungKommando = _hauptViewModel.NeueVerstärkungKommando;
            NeueAnkerverteilungKommando = _hauptViewModel.NeueAnkerverteilungKommando;
            // The initial fill runs before this instance subscribes to the model events below.
            AktualisiereModelEigenschaften();

            _model.AktuellePositionGeändert += AktuellePositionGeändert;
            _model.EigenschaftenGeändert += ModelEigenschaftenGeändert;
            _model.BerechnungAktualisiert += BerechnungAktualisiert;
            _model.LanguageChanged += SpracheGeaendert;
        }


        /// <summary>
        /// With no selection the null assignments are ignored by the setters, so the previous lists
        /// stay bound.
        /// </summary>
        private void ElementListenAktualisiert(object sender, EventArgs e)
        {
            if (_selektierteVorsatzschicht != null)
            {
                ÖffnungenListe = new ObservableCollection<Oeffnung>(_selektierteVorsatzschicht.Oeffnungen);
                VerstärkungenListe = new ObservableCollection<Verstaerkung>(_selektierteVorsatzschicht.Verstaerkungen);
            }
            else
            {
                ÖffnungenListe = null;
                VerstärkungenListe = null;
            }
        }

        /// <summary>
        /// Only the selected layer carries this handler, see
        /// AktualisiereModelEigenschaftenSelektierterVorsatzschicht.
        /// </summary>
        private void UmrissPunktChanged(object sender, EventArgs e)
        {
            CADKoordinatenPunkte = new ObservableCollection<Punkt>(_selektierteVorsatzschicht.Umrisspunkte.PunktenList);
        }

        /// <summary>
        /// Only the names list is rebuilt, because its title entry is the localized text this view
        /// model holds.
        /// </summary>
        private void SpracheGeaendert(object sender, EventArgs e)
        {
            VorsatzschichtNamenListe = GibNamenListeMitNeu();
        }

        private void AktuellePositionGeändert(object sender, EventArgs e)
        {
            AktualisiereModelEigenschaften();
        }

        private void BerechnungAktualisiert(object sender, EventArgs e)
        {
            // The names list carries a title entry, so equal counts mean the model holds one more
            // layer than is listed. Example: 2 layers against the title plus 1 name triggers a
            // full rebuild, while 2 layers against 3 entries only refreshes the selected layer.
            if (_model.TAObject.Vorsatzschichten.Count == VorsatzschichtNamenListe.Count)
                AktualisiereModelEigenschaften();
            else
                AktualisiereModelEigenschaftenSelektierterVorsatzschicht();
        }

        private void ModelEigenschaftenGeändert(object sender, EventArgs e)
        {
            AktualisiereModelEigenschaften();
        }

        public void SetzeNeueVorsatzschicht()
        {
            Vorsatzschicht neueVorsatzschicht = new Vorsatzschicht();
            string name = neueVorsatzschicht.Bezeichnung;
            // The default name is passed through Liste.MacheNamenGültig together with the current
            // names list, title entry included.
            name = Liste.MacheNamenGültig(name, VorsatzschichtNamenListe.ToList());
            neueVorsatzschicht.Bezeichnung = name;
            // Passed by ref, so the catalogue lookups below apply to whatever reference the call
            // leaves in neueVorsatzschicht.
            _model.FügeVorsatzschichtHinzu(ref neueVorsatzschicht);
            // The new layer is selected before its name is set, so the name does not rename the
            // layer selected until now.
            VorsatzschichtIndex = _model.TAObject.Vorsatzschichten.IndexOf(neueVorsatzschicht) + 1;
            SelektierteVorsatzschichtName = name;
            // The anchor layout and load combination are replaced by catalogue entries, falling
            // back to the first entry of each catalogue.
            neueVorsatzschicht.AnkerRaster = FindeKatalogAnker(neueVorsatzschicht.AnkerRaster);
            neueVorsatzschicht.Belastung = FindeKatalogEWK(neueVorsatzschicht.Belastung);
        }
        public void FügeÖffnungDerVorsatzschichtHinzu(string nameÖffnung, string nameSchicht)
        {
        }
        public void FügeVerstärkungDerVorsatzschichtHinzu(string nameVerstärkung, string nameSchicht)
        {
        }

        private void AktualisiereModelEigenschaften()
        {
            // The catalogues are rebuilt first because FindeKatalogAnker and FindeKatalogEWK read
            // them.
            VorsatzschichtNamenListe = GibNamenListeMitNeu();
            AnkerListe = new ObservableCollection<Ankerverteilung>(_model.TAObject.Ankeranordnungen);
            EinwirkungenListe = new ObservableCollection<EWK>(_model.TAObject.Einwirkungskombinationen);
            // Afterwards every layer refers to an item contained in AnkerListe and
            // EinwirkungenListe.
            foreach (Vorsatzschicht vorsatzschicht in _model.TAObject.Vorsatzschichten)
            {
                vorsatzschicht.AnkerRaster = FindeKatalogAnker(vorsatzschicht.AnkerRaster);
                vorsatzschicht.Belastung = FindeKatalogEWK(vorsatzschicht.Belastung);
            }
            // Setting -1 first clears the selection, so setting 1 afterwards always raises a
            // change and selects the first layer. With no layers, 1 is out of range and the
            // selection stays null.
            VorsatzschichtIndex = -1;
            if (VorsatzschichtIndex == -1)
            {
                VorsatzschichtIndex = 1;
            }
            // Runs once more after the selection steps, so the dependent lists are refreshed even
            // when no layer was selected.
            AktualisiereModelEigenschaftenSelektierterVorsatzschicht();
        }

        private void AktualisiereModelEigenschaftenSelektierterVorsatzschicht()
        {
            foreach (Vorsatzschicht vorsatzschicht in _model.TAObject.Vorsatzschichten)
            {
                // Detaching from every layer first stops repeated calls from stacking handlers and
                // leaves only the selected layer attached.
                vorsatzschicht.PunktAenderung -= UmrissPunktChanged;
            }
            if (_selektierteVorsatzschicht != null)
            {
                _selektierteVorsatzschicht.PunktAenderung += UmrissPunktChanged;
                // Fresh copies give the setters a new instance, so they raise change
                // notifications.
                ÖffnungenListe = new ObservableCollection<Oeffnung>(_selektierteVorsatzschicht.Oeffnungen);
                VerstärkungenListe = new ObservableCollection<Verstaerkung>(_selektierteVorsatzschicht.Verstaerkungen);
                CADKoordinatenPunkte = new ObservableCollection<Punkt>(_selektierteVorsatzschicht.Umrisspunkte.PunktenList);
                SelektierteAnkerverteilung = _selektierteVorsatzschicht.AnkerRaster;
                SelektierteEWK = _selektierteVorsatzschicht.Belastung;
            }
            else
            {
                // The setters ignore null, so the fields are cleared here and the bindings are told
                // to re-read the lists, the points, the anchor layout and the load combination.
                _öffnungenListe = null;
                _verstärkungenListe = null;
                _CADkoordinatenPunkte = null;
                _cadPunkteChanged = false;
                OnPropertyChanged(nameof(ÖffnungenListe));
                OnPropertyChanged(nameof(VerstärkungenListe));
                OnPropertyChanged(nameof(CADKoordinatenPunkte));
                OnPropertyChanged(nameof(SelektierteAnkerverteilung));
                OnPropertyChanged(nameof(SelektierteEWK));
            }
            OnPropertyChanged(nameof(SelektierteVorsatzschicht));
        }

        private Ankerverteilung FindeKatalogAnker(Ankerverteilung anker)
        {
            // Contains uses the items' default equality. When the value is not found, the first
            // catalogue entry is returned, so the catalogue must not be empty in that case.
            if (AnkerListe.Contains(anker))
                return anker;
            else
                return AnkerListe[0];
        }

        private EWK FindeKatalogEWK(EWK ewk)
        {
            // Same rule as FindeKatalogAnker, applied to the load combinations.
            if (EinwirkungenListe.Contains(ewk))
                return ewk;
            else
                return EinwirkungenListe[0];
        }
        private ObservableCollection<string> GibNamenListeMitNeu()
        {
            ObservableCollection<string> ergebnisListe = new ObservableCollection<string>();
            // The localization key is built from the class and method names, and the text is
            // wrapped in two underscores on each side.
            string listenTitel = "__" +
                 Lokalisation.GebeLaenderspezifischenText(nameof(VorsatzschichtViewModel) + "." + nameof(GibNamenListeMitNeu)) + "__";
            // The title at index 0 shifts every layer by one, which VorsatzschichtIndex undoes
            // with value - 1.
            ergebnisListe.Add(listenTitel);
            if (_model.TAObject.Vorsatzschichten != null)
            {
                foreach (Vorsatzschicht schicht in _model.TAObject.Vorsatzschichten)
                {
                    ergebnisListe.Add(schicht.Bezeichnung);
                }
            }
            return ergebnisListe;
        }
        public Vorsatzschicht SelektierteVorsatzschicht
        {
            get { return _selektierteVorsatzschicht; }
            set
            {
                _selektierteVorsatzschicht = value;
                // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                OnPropertyChanged(nameof(SelektierteVorsatzschicht));
                // The refresh raises SelektierteVorsatzschicht a second time once the dependent
                // lists are filled.
                AktualisiereModelEigenschaftenSelektierterVorsatzschicht();
            }
        }

        public int VorsatzschichtIndex
        {
            get { return _vorsatzschichtIndex; }
            set
            {
                _vorsatzschichtIndex = value;
                // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                OnPropertyChanged(nameof(VorsatzschichtIndex));
                // Example: with 3 layers, value 2 selects Vorsatzschichten[1]. Value 0 (the title)
                // or 4 leaves the selection unchanged, and only -1 clears it. The stored index and
                // its notification change in every case.
                if (value > 0 && value <= _model.TAObject.Vorsatzschichten.Count)
                {
                    SelektierteVorsatzschicht = _model.TAObject.Vorsatzschichten[value - 1];
                }
                else if (value == -1)
                {
                    SelektierteVorsatzschicht = null;
                }
            }
        }
        public void AktualisiereVorsatzschichtNamenListe()
        {
            VorsatzschichtNamenListe = GibNamenListeMitNeu();
        }

        public void CADPunkteTabelleIstGeändert()
        {
            _cadPunkteChanged = true;
        }

        public void CADPunkteTabelleLostFocus()
        {
            if (_cadPunkteChanged)
            {
                // Requires a selected layer; the table's points are copied into a new list. The
                // flag stays set, so later focus losses write again until a new collection is
                // assigned.
                _selektierteVorsatzschicht.Umrisspunkte.PunktenList = this.CADKoordinatenPunkte.ToList();
            }
        }

        public void TragschichtGeometrieÜbernehmen()
        {
            _model.TAObject.VorsatzschichtGeometrieVonTragschichtUebernehmen();
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // CallerMemberName supplies the calling member's name when no name is passed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
