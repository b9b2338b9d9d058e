/*
 * Keeps the anchor layout dropdown of the current position in step with the model and lets the
 * user pick, rename, add and delete layouts. The name list always starts with a localized
 * placeholder entry, followed by the Bezeichnung of each layout in order, so dropdown index i
 * (counting from 1) stands for Ankeranordnungen[i - 1]. Choosing an index selects that layout and
 * refreshes the properties that depend on its raster type. A rename is written into the selected
 * layout and announced through the model. The model's position, property, calculation and language
 * events rebuild the list, and a position change also selects the first layout again.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Cadida.Gemeinsam.WPF.Sprache;
using Isolink.Models;
using TA2;
using TA2_Calculation;


namespace Isolink.ViewModels
{
    public class AnkerViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared model whose TAObject is the current position; its layouts are listed here, and
        /// its events drive every refresh in this class.
        /// </summary>
        private readonly Model _model;

        private Ankerverteilung _selektierteAnkerverteilung;
        /// <summary>
        /// Position this view model last switched to; it is set only in AktuellePositionGeändert
        /// and compared with TAObject before a rename is written back.
        /// </summary>
        private PositionsDaten _position;

        #region Ankeranordnung Tab

        public EnumsModel EnumsListe => _model.EnumsModel;

        private ObservableCollection<string> _ankerverteilungNamenListe;

        private string _selektierteAnkerverteilungName;

        /// <summary>
        /// Dropdown index: 0 is the placeholder entry and 1 to Count are layouts; it holds -1 only
        /// until the constructor selects index 1.
        /// </summary>
        private int _ankerverteilungIndex;

        public TA2.RasterTyp Verteilung
        {
            get => _selektierteAnkerverteilung.PassRaster;
            // The three visibility properties are derived from PassRaster, so they are raised
            // together with this one whenever the raster type changes.
            set
            {
                _selektierteAnkerverteilung.PassRaster = value;
                OnPropertyChanged(nameof(Verteilung));
                OnPropertyChanged(nameof(ZeigeAnkerabstand));
                OnPropertyChanged(nameof(ZeigeVorgabeAbstand));
                OnPropertyChanged(nameof(ZeigeVorgabeFelder));
            }
        }

        /// <summary>
        /// True for both Karo and NachReglement, while the two properties below split these cases:
        /// Karo shows the spacing input and NachReglement the field input. For example,
        /// NachReglement gives true, Collapsed, Visible.
        /// </summary>
        public bool ZeigeAnkerabstand => _selektierteAnkerverteilung != null &&
                                         (_selektierteAnkerverteilung.PassRaster == TA2.RasterTyp.Karo || _selektierteAnkerverteilung.PassRaster == RasterTyp.NachReglement);

        public System.Windows.Visibility ZeigeVorgabeAbstand => _selektierteAnkerverteilung != null && _selektierteAnkerverteilung.PassRaster == TA2.RasterTyp.Karo 
            ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        public System.Windows.Visibility ZeigeVorgabeFelder => _selektierteAnkerverteilung != null && _selektierteAnkerverteilung.PassRaster == TA2.RasterTyp.NachReglement
            ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

        public string SelektierteAnkerverteilungName
        {
            get => _selektierteAnkerverteilungName;
            set
            {
                _selektierteAnkerverteilungName = value;
                OnPropertyChanged(nameof(SelektierteAnkerverteilungName));

                // PropertyChanged durch Modell triggern --> WorkaroundKeineDuplikateInDropdown (bzw NamenAreNotUniqueException) (#38438)
                if (_selektierteAnkerverteilung != null && _ankerverteilungIndex > 0 && _position == _model.TAObject)
                {
                    // The name is written only when it really differs, so a repeated name does not
                    // raise the model event again. The placeholder at index 0, or a _position that
                    // is not the current TAObject, never renames a layout.
                    if (_selektierteAnkerverteilung.Bezeichnung != _selektierteAnkerverteilungName)
                    {
                        _selektierteAnkerverteilung.Bezeichnung = _selektierteAnkerverteilungName;
                        _model.SendeEigenschaftenGeändertEvent();
                    }
                }
            }
        }

        public ObservableCollection<string> AnkerverteilungNamenListe
        {
            get => _ankerverteilungNamenListe;
            set
            {
                // A null list is ignored and the same instance is not announced twice; since
                // GibNamenListeMitNeu always builds a new collection, every rebuild reaches the
                // bindings.
                if (value != null && !value.Equals(_ankerverteilungNamenListe))
                {
                    _ankerverteilungNamenListe = value;
                    OnPropertyChanged(nameof(AnkerverteilungNamenListe));
                }
            }
        }

        public Ankerverteilung SelektierteAnkerverteilung
        {
            get => _selektierteAnkerverteilung;
            set
            {
                _selektierteAnkerverteilung = value;
                OnPropertyChanged(nameof(SelektierteAnkerverteilung));
            }
        }

        public int AnkerverteilungIndex
        {
            get => _ankerverteilungIndex;
            set
            {
                _ankerverteilungIndex = value;
                OnPropertyChanged(nameof(AnkerverteilungIndex));

                // Index 0 and -1 fall outside this range and leave the previous layout selected.
                // For example, index 2 selects Ankeranordnungen[1] and refreshes the
                // raster-dependent properties.
                if (value > 0 && value <= _model.TAObject.Ankeranordnungen.Count)
                {
                    SelektierteAnkerverteilung = _model.TAObject.Ankeranordnungen[value - 1];
                    OnPropertyChanged(nameof(Verteilung));
                    OnPropertyChanged(nameof(ZeigeAnkerabstand));
                    OnPropertyChanged(nameof(ZeigeVorgabeAbstand));
                    OnPropertyChanged(nameof(ZeigeVorgabeFelder));
                    OnPropertyChanged(nameof(MinAbstTaH));
                    OnPropertyChanged(nameof(MinAbstTaD));
                    OnPropertyChanged(nameof(FelderFestgelegtX));
                    OnPropertyChanged(nameof(FelderFestgelegtY));
                    OnPropertyChanged(nameof(MinXedR));
                    OnPropertyChanged(nameof(MinXedL));
                    OnPropertyChanged(nameof(MinYedO));
                    OnPropertyChanged(nameof(MinYedU));
                    OnPropertyChanged(nameof(EntwurfsNeigung));
                }
            }
        }

        private bool _istGestützt;

        public bool IstGestützt
        {
            get => _istGestützt;
            set
            {
                _istGestützt = value;
                // The field only backs the getter; every assignment is also handed to the model.
                _model.SetzeIstGestützt(value);
                OnPropertyChanged(nameof(IstGestützt));
            }
        }

        private string _nameAktuelleAnkerverteilung;

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        private string _taDurchmesser;
        public string TaDurchmesser
        {
            get => _taDurchmesser;
            set
            {
                _taDurchmesser = value;
                OnPropertyChanged(nameof(TaDurchmesser));
            }
        }


        private double _taMindestrandabstandRechts;
        private double _taMindestrandabstandLinks;
        private double _taMindestrandabstandOben;
        private double _taMindestrandabstandUnten;
        private double _taAnkerabstandHorizontal;
        private double _taAnkerabstandVertikal;

        // The spacings, edge distances and the inclination are those of the selected layout; the
        // layout reports each change to its position, which recalculates.
        public double MinAbstTaH
        {
            get => _selektierteAnkerverteilung.MinAbstTaH;
            set { _selektierteAnkerverteilung.MinAbstTaH = value; OnPropertyChanged(nameof(MinAbstTaH)); }
        }
        public double MinAbstTaD
        {
            get => _selektierteAnkerverteilung.MinAbstTaD;
            set { _selektierteAnkerverteilung.MinAbstTaD = value; OnPropertyChanged(nameof(MinAbstTaD)); }
        }
        public int FelderFestgelegtX
        {
            get => _selektierteAnkerverteilung.FelderFestgelegtX;
            set { _selektierteAnkerverteilung.FelderFestgelegtX = value; OnPropertyChanged(nameof(FelderFestgelegtX)); }
        }
        public int FelderFestgelegtY
        {
            get => _selektierteAnkerverteilung.FelderFestgelegtY;
            set { _selektierteAnkerverteilung.FelderFestgelegtY = value; OnPropertyChanged(nameof(FelderFestgelegtY)); }
        }
        public double MinXedR
        {
            get => _selektierteAnkerverteilung.MinXedR;
            set { _selektierteAnkerverteilung.MinXedR = value; OnPropertyChanged(nameof(MinXedR)); }
        }
        public double MinXedL
        {
            get => _selektierteAnkerverteilung.MinXedL;
            set { _selektierteAnkerverteilung.MinXedL = value; OnPropertyChanged(nameof(MinXedL)); }
        }
        public double MinYedO
        {
            get => _selektierteAnkerverteilung.MinYedO;
            set { _selektierteAnkerverteilung.MinYedO = value; OnPropertyChanged(nameof(MinYedO)); }
        }
        public double MinYedU
        {
            get => _selektierteAnkerverteilung.MinYedU;
            set { _selektierteAnkerverteilung.MinYedU = value; OnPropertyChanged(nameof(MinYedU)); }
        }
        public double EntwurfsNeigung
        {
            get => _selektierteAnkerverteilung.EntwurfsNeigung;
            set { _selektierteAnkerverteilung.EntwurfsNeigung = value; OnPropertyChanged(nameof(EntwurfsNeigung)); }
        }

        // What the library offers: the anchor types it knows and its standard inclination.
        public string[] TaDurchmesserListe { get; } = System.Enum.GetNames(typeof(TA2.Thermisch.TDuebelChoices));
        public string[] DiagonalAnkerDurchmesserListe { get; } = System.Enum.GetNames(typeof(QueryAnkerTypes));
        public double[] NeigungListe { get; } = { CalcMain.StandardNeigungTad };

        private string _diagonalAnkerDurchmesser;
        public string DiagonalAnkerDurchmesser
        {
            get => _diagonalAnkerDurchmesser;
            set
            {
                _diagonalAnkerDurchmesser = value;
                // Every assignment is passed to the model, including the refresh in
                // AktualisiereModelEigenschaften, so that refresh calls
                // SetzeDiagonalankerDurchmesser with the value it has just read.
                _model.SetzeDiagonalankerDurchmesser(value);
                OnPropertyChanged(nameof(DiagonalAnkerDurchmesser));
            }
        }

        private double _diagonalAnkerabstand;

        /// <summary>
        /// Builds a fresh list on each call: entry 0 is the localized placeholder wrapped in
        /// asterisks, then one name per layout. With no layouts, or a null collection, only the
        /// placeholder remains.
        /// </summary>
        private ObservableCollection<string> GibNamenListeMitNeu()
        {
            var namenListe = new ObservableCollection<string>();

            // Neu (#38429): Nur eine Ankerverteilung, aber mehrere selektierbare Ankerverteilungen/Positionen.
            var neu = @"*  " + Lokalisation.GebeLaenderspezifischenText(@"Viewmodels_SetzeDefaultAnkerverteilung") + @"  *";
            namenListe.Add(neu);

            if (_model.TAObject.Ankeranordnungen != null)
            {
                foreach (var ankerverteilung in _model.TAObject.Ankeranordnungen)
                {
                    namenListe.Add(ankerverteilung.Bezeichnung);
                }
            }

            return namenListe;
        }

        #endregion

        #region raise PropertyChange events




        private void ModelEigenschaftenGeändert(object sender, System.EventArgs eventArgs)
        {
            AktualisiereModelEigenschaften();
        }

        private void AktualisiereModelEigenschaften()
        {
            // The index is read before the list is replaced and set again after it: a combo box
            // bound to both loses its selection when the selected name is gone (after a rename).
            // Entry 0 is not set again, as selecting it creates a new entry.
            var index = _ankerverteilungIndex;
            AnkerverteilungNamenListe = GibNamenListeMitNeu();
            if (index > 0)
                AnkerverteilungIndex = index;

            TaDurchmesser = _model.TaDurchmesser;

            DiagonalAnkerDurchmesser = _model.DiagonalAnkerDurchmesser;
        }

        #endregion

        public AnkerViewModel(Model model)
        {
            // Starts at -1 so that no layout counts as selected while the list is first built; the
            // name setter writes back only for an index above 0.
            _ankerverteilungIndex = -1;
            _model = model;
            AktualisiereModelEigenschaften();

            _model.AktuellePositionGeändert += AktuellePositionGeändert;
            _model.EigenschaftenGeändert += ModelEigenschaftenGeändert;
            _model.BerechnungAktualisiert += EigenschaftenGeändert;
            _model.LanguageChanged += SpracheGeaendert;
            // Selects the first layout if the position has one. _position is still null here, so
            // renames are written back only after the first position change event.
            AnkerverteilungIndex = 1;
        }

        private void SpracheGeaendert(object sender, System.EventArgs e)
        {
            // Verteilung is re-raised so the raster type is shown again in the new language, and
            // the list is rebuilt because the placeholder text is localized.
            OnPropertyChanged(nameof(Verteilung));
            AnkerverteilungNamenListe = GibNamenListeMitNeu();
        }

        private void AktuellePositionGeändert(object sender, System.EventArgs e)
        {
            AnkerverteilungNamenListe = GibNamenListeMitNeu();
            // _position is updated only after the list and the index have switched. Until then it
            // still holds the previous position, so the guard in SelektierteAnkerverteilungName
            // blocks any name pushed back during the switch. The selection is cleared first, so
            // that a position without layouts keeps none of the previous one.
            SelektierteAnkerverteilung = null;
            AnkerverteilungIndex = 1;

            _position = _model.TAObject;
        }

        /// <summary>
        /// Handler for BerechnungAktualisiert: it rebuilds the names and re-raises the raster type
        /// and the selection so that bindings read them again from the current layout.
        /// </summary>
        private void EigenschaftenGeändert(object sender, System.EventArgs eventArgs)
        {
            AktualisiereEigenschaften();
            OnPropertyChanged(nameof(Verteilung));
            OnPropertyChanged(nameof(SelektierteAnkerverteilung));
        }
        private void AktualisiereEigenschaften()
        {
            AnkerverteilungNamenListe = GibNamenListeMitNeu();
        }

        // Neu (#38438). Die Bezeichnung der selektierten neuen Ankerverteilung ist noch nicht bekannt.
        public void SetzeNeueAnkerverteilung()
        {
            // The default name of a new layout is made unique against every entry currently in the
            // dropdown, placeholder included, before it is shown and added to the model.
            var coreAnkerverteilung = new Ankerverteilung();
            var neueBezeichnung = coreAnkerverteilung.Bezeichnung;
            // Alle Namen muessen eindeutig sein. Dadurch wird ggf. die neue Default-Bezeichnung veraendert (wenn es einen namensgleichen Eintrag in der Liste gibt)
            neueBezeichnung = Cadida.Gemeinsam.Allgemein.Liste.MacheNamenGültig(neueBezeichnung, AnkerverteilungNamenListe.ToList());
            // Die neue (ggf. veraenderte) Bezeichnung setzen.
            coreAnkerverteilung.Bezeichnung = neueBezeichnung;

            _model.FügeAnkerverteilungHinzu(ref coreAnkerverteilung);
            // The new layout is selected before its name is set, so the name does not rename the
            // layout selected until now.
            AnkerverteilungIndex = _model.TAObject.Ankeranordnungen.IndexOf(coreAnkerverteilung) + 1;
            SelektierteAnkerverteilungName = neueBezeichnung;
        }


        public bool LoescheAnkerverteilungAt(int index)
        {
            // The index is the dropdown index, so it must lie between 1 and Count; for example,
            // index 3 deletes Ankeranordnungen[2]. The model's result is returned unchanged.
            var coreAnkerverteilung = _model.TAObject.Ankeranordnungen[index - 1];
            return _model.LöscheAnkerverteilung(coreAnkerverteilung);
        }

        #region INotifyPropertyChangedImpl

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
