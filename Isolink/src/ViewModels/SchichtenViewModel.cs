/*
 * Keeps three selection lists for the view in step with the Model: the names of project facing
 * layers, openings and reinforcements, each led by a localized first entry, plus the support layer
 * thickness. The constructor fills them once and then subscribes to the model's
 * EigenschaftenGeändert event, so every model change rebuilds them in place. It also creates the
 * support layer, facing layer and openings child view models, handing them this instance. A
 * layer's outline points can be turned into numbered rows for a grid.
 */
using Cadida.CAD.EngineDWG.Elemente;
using Isolink.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Sollavex.Gemeinsam.WPF.Sprache;
using TA2_Calculation;

namespace Isolink.ViewModels
{
    public class SchichtenViewModel : INotifyPropertyChanged
    {
        private readonly Model _model;
        private int _dickeTragschicht;
        private TragschichtViewModel _tragschichtViewModel;
        private VorsatzschichtViewModel _vorsatzschichtViewModel;
        /// <summary>
        /// The three collection fields are the single instances the view binds to; the Erhalte
        /// methods clear and refill them rather than replacing them.
        /// </summary>
        private ObservableCollection<string> _tragschichtVorlagenListe;
        private ObservableCollection<string> _vorsatzschichtVorlagenListe;
        private ÖffnungenViewModel _öffnungenViewModel;
        private ObservableCollection<string> _öffnungenBezeichnungProjektListe;
        private ObservableCollection<string> _verstärkungenBezeichnungProjektListe;

        public TragschichtViewModel TragschichtViewModel { get => _tragschichtViewModel; set => _tragschichtViewModel = value; }
        public VorsatzschichtViewModel VorsatzschichtViewModel { get => _vorsatzschichtViewModel; set => _vorsatzschichtViewModel = value; }
        public ÖffnungenViewModel ÖffnungenViewModel { get => _öffnungenViewModel; set => _öffnungenViewModel = value; }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the thickness is unchanged, so
        /// each model refresh notifies the view.
        /// </summary>
        public int DickeTragschicht
        {
            get { return _dickeTragschicht; }
            set
            {
                _dickeTragschicht = value;
                OnPropertyChanged(nameof(DickeTragschicht));
            }
        }

        /// <summary>
        /// bietet die Vorsatzschichtvorlagen für die comboboxen der View an
        /// </summary>
        public ObservableCollection<string> VorsatzschichtenVorlageListe
        {
            get => _vorsatzschichtVorlagenListe;
            set
            {
                // The Erhalte methods return this same field instance, and ObservableCollection
                // compares by reference, so a refresh never passes this check; the view learns of
                // new names through the collection's own Clear, Add and Insert notifications
                // instead.
                if (value != null && !value.Equals(_vorsatzschichtVorlagenListe))
                {
                    _vorsatzschichtVorlagenListe = value;
                    // Runs only when a different collection is assigned from outside, and hands
                    // the model its own current facing layer list.
                    _model.SetzeVorsatzschichtProjektListe(_model.VorsatzschichtProjektListe);

                    OnPropertyChanged(nameof(VorsatzschichtenVorlageListe));
                }
            }
        }

        public ObservableCollection<string> ÖffnungenBezeichnungProjektListe
        {
            get => _öffnungenBezeichnungProjektListe;
            set
            {
                if (value != null && !value.Equals(_öffnungenBezeichnungProjektListe))
                {
                    _öffnungenBezeichnungProjektListe = value;
                    OnPropertyChanged(nameof(ÖffnungenBezeichnungProjektListe));
                }
            }
        }

        public ObservableCollection<string> VerstärkungenBezeichnungProjektListe
        {
            get => _verstärkungenBezeichnungProjektListe;
            set
            {
                if (value != null && !value.Equals(_verstärkungenBezeichnungProjektListe))
                {
                    _verstärkungenBezeichnungProjektListe = value;
                    OnPropertyChanged(nameof(VerstärkungenBezeichnungProjektListe));
                }
            }
        }

        public event EventHandler EigenschaftenGeändert;


        public SchichtenViewModel(Model model, HauptViewModel hauptViewModel)
        {
            _model = model;
            // These collections must exist before AktualisiereModelEigenschaften runs, because the
            // Erhalte methods call Clear on the fields and would throw on null.
            _öffnungenBezeichnungProjektListe = new ObservableCollection<string>();
            _verstärkungenBezeichnungProjektListe = new ObservableCollection<string>();
            _vorsatzschichtVorlagenListe = new ObservableCollection<string>();

            AktualisiereModelEigenschaften();
            // The child view models receive this instance after the first refresh, so its lists
            // are already filled when they are constructed.
            TragschichtViewModel = new TragschichtViewModel(model, this, hauptViewModel);
            VorsatzschichtViewModel = new VorsatzschichtViewModel(_model, this, hauptViewModel);
            ÖffnungenViewModel = new ÖffnungenViewModel(_model, this);

            // Subscribing last: the first fill above happens once; each model or position change reruns it.
            _model.EigenschaftenGeändert += ModelEigenschaftenGeändert;
            _model.AktuellePositionGeändert += ModelEigenschaftenGeändert;
        }
        public void FügeVorsatzschichtDerTragschichtHinzu(string name)
        {
            _model.FügeVorsatzschichtDerTragschichtHinzu(name);
        }
        private void ModelEigenschaftenGeändert(object sender, EventArgs e)
        {
            AktualisiereModelEigenschaften();
        }

        private void AktualisiereModelEigenschaften()
        {
            VorsatzschichtenVorlageListe = ErhalteVorsatzschichtenVorlageListe(_model.VorsatzschichtProjektListe);
            ÖffnungenBezeichnungProjektListe = ErhalteÖffnungenBezeichnungsListe(_model.ÖffnungenProjektListe);
            VerstärkungenBezeichnungProjektListe = ErhalteVerstärkungenBezeichnungsListe(_model.VerstärkungenProjektListe);

            // Copied on every refresh, so DickeTragschicht raises PropertyChanged even when only a
            // list changed.
            DickeTragschicht = _model.DickeTragschicht;
        }


        /// <summary>
        /// Liest alle Öffnungsnamen im Projekt aus und hängt am Anfang den String "leer" dran, um im Fenster leer auszuwählen
        /// </summary>
        /// <param name="öffnungenProjektListe">Projektliste</param>
        private ObservableCollection<string> ErhalteÖffnungenBezeichnungsListe(List<Oeffnung> öffnungenProjektListe)
        {
            _öffnungenBezeichnungProjektListe.Clear();
            foreach (Oeffnung oeffnung in öffnungenProjektListe)
            {
                _öffnungenBezeichnungProjektListe.Add(oeffnung.Bezeichnung);
            }

            // Inserting at index 0 after the loop puts the localized no-selection entry first, so
            // project opening i sits at index i+1; openings A and B give [entry, A, B], and an
            // empty project still yields the single entry.
            _öffnungenBezeichnungProjektListe.Insert(0, Lokalisation.GebeLaenderspezifischenText("b:ÖffnungVerstärkung|b:keine"));

            return _öffnungenBezeichnungProjektListe;
        }
        /// <summary>
        /// Liest alle Verstärkungsnamen im Projekt aus und hängt am Anfang den String "leer" dran, um im Fenster leer auszuwählen
        /// </summary>
        /// <param name="verstärkungenProjektListe">Projektliste</param>
        private ObservableCollection<string> ErhalteVerstärkungenBezeichnungsListe(List<Verstaerkung> verstärkungenProjektListe)
        {
            _verstärkungenBezeichnungProjektListe.Clear();
            foreach (Verstaerkung verstaerkung in verstärkungenProjektListe)
            {
                _verstärkungenBezeichnungProjektListe.Add(verstaerkung.Bezeichnung);
            }

            // Same layout and the same localized entry as the openings list, so index 0 never
            // names a real reinforcement.
            _verstärkungenBezeichnungProjektListe.Insert(0, Lokalisation.GebeLaenderspezifischenText("b:ÖffnungVerstärkung|b:keine"));

            return _verstärkungenBezeichnungProjektListe;
        }

        /// <summary>
        /// Erstellt die Liste der Vorsatzschichtvorlagen
        /// </summary>
        private ObservableCollection<string> ErhalteVorsatzschichtenVorlageListe(List<Vorsatzschicht> vorsatzSchichtProjektListe)
        {
            _vorsatzschichtVorlagenListe.Clear();
            foreach (Vorsatzschicht vorsatzschicht in vorsatzSchichtProjektListe)
            {
                _vorsatzschichtVorlagenListe.Add(vorsatzschicht.Bezeichnung);
            }
            // The first entry here uses a different localization key than the opening and
            // reinforcement lists.
            _vorsatzschichtVorlagenListe.Insert(0, Lokalisation.GebeLaenderspezifischenText("b:Vorsatzschicht|b:Vorsatzschicht"));
            return _vorsatzschichtVorlagenListe;
        }

        /// <summary>
        /// Erstellt aus der Schichtdefinition die KoordinatenPunkt für die DataGrid
        /// </summary>
        public ObservableCollection<KoordinatenPunkt> GibKoordinatenPunkteVomSchichtUmriss(Schicht schicht)
        {
            // Unlike the name lists, each call returns a new collection, so grid rows from an
            // earlier call stay untouched.
            ObservableCollection<KoordinatenPunkt> koordinatenPunkte = new ObservableCollection<KoordinatenPunkt>();
            KoordinatenPunkt punkt;
            // Numbers start at 1 and follow the order of Umrisspunkte.PunktenList: three outline
            // points give rows 1, 2 and 3, each keeping its X, Y and Z.
            int nr = 1;
            // A null layer yields an empty collection instead of an exception.
            if (schicht != null)
            {
                foreach (Punkt umrissPunkt in schicht.Umrisspunkte.PunktenList)
                {
                    punkt = new KoordinatenPunkt(nr, umrissPunkt.X, umrissPunkt.Y, umrissPunkt.Z);
                    koordinatenPunkte.Add(punkt);
                    nr++;
                }
            }
            return koordinatenPunkte;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
