/*
 * Mirrors the main load-bearing layer of the model's TAObject into bindable properties: its name,
 * its openings and its outline points. A full refresh runs once at construction and again whenever
 * the calculation is updated or the layers view model reports any property change. A point-change
 * event of the layer replaces only the outline points. Edits to the point table are not written
 * back one by one. The table marks itself changed, and on focus loss the whole collection is
 * copied into the layer's outline at once.
 */
using Sollavex.Gemeinsam.Allgemein;
using Isolink.Models;
using Isolink.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using TA2_Calculation;
using Liste = Sollavex.Gemeinsam.Allgemein.Liste;

namespace Isolink.ViewModels
{
    public class TragschichtViewModel : INotifyPropertyChanged
    {
        // Felder
        private bool _cadPunkteChanged;
        /// <summary>
        /// Name changes made through the setter are written into the model as well as raised to the
        /// view.
        /// </summary>
        private string _tragschichtBezeichnung;
        private ObservableCollection<string> _vorsatzschichtListe;
        private ObservableCollection<Oeffnung> _öffnungenListe;
        private readonly Model _model;
        private SchichtenViewModel _schichtenViewModel;
        private HauptViewModel _hauptViewModel;
        private ObservableCollection<Cadida.CAD.EngineDWG.Elemente.Punkt> _CADkoordinatenPunkte;

        // Eigenschaften
        public string TragschichtBezeichnung
        {
            get { return _tragschichtBezeichnung; }
            set
            {
                // Null and unchanged names are ignored, so a refresh that writes back the model's
                // own name neither calls the model nor raises a notification.
                if (value != null && !value.Equals(_tragschichtBezeichnung))
                {
                    _tragschichtBezeichnung = value;
                    _model.SetzeTragschichtBezeichnung(value);
                    OnPropertyChanged();
                }
            }
        }

        public ICommand NeueÖffnungKommando { get; private set; }
        public ICommand NeueVorsatzschichtKommando { get; private set; }

        public ObservableCollection<string> VorsatzschichtListe
        {
            get { return _vorsatzschichtListe; }
            set
            {
                if (value != null && !value.Equals(_vorsatzschichtListe))
                {
                    _vorsatzschichtListe = value;
                }
            }
        }

        /// <summary>
        /// Read-only and taken live from the layer each time, so it has no backing field.
        /// </summary>
        public int DickeTragschicht
        {
            get { return _model.TAObject.Tragschicht.Dicke; }
        }

        public bool NurEineVorsatzschicht
        {
            get
            {
                var anzahlVorsatzschichten = _model.TAObject.Vorsatzschichten.Count;
                return anzahlVorsatzschichten == 1;
            }
        }

        public ObservableCollection<Oeffnung> ÖffnungenListe
        {
            get { return _öffnungenListe; }
            set
            {
                if (value != null && !value.Equals(_öffnungenListe))
                {
                    _öffnungenListe = value;
                    OnPropertyChanged();
                }
            }
        }

        public ObservableCollection<Cadida.CAD.EngineDWG.Elemente.Punkt> CADKoordinatenPunkte
        {
            get { return _CADkoordinatenPunkte; }
            set
            {
                // Equals is reference equality here, so every freshly built collection passes,
                // even when its points are identical.
                if (value != null && !value.Equals(_CADkoordinatenPunkte))
                {
                    _CADkoordinatenPunkte = value;
                    OnPropertyChanged();
                    // Replacing the collection drops any pending table edit: a later focus loss no
                    // longer writes the stale rows back over the new model points.
                    _cadPunkteChanged = false;
                }
            }
        }

        // Konstruktor
        public TragschichtViewModel(Model model, SchichtenViewModel schichtenViewModel, HauptViewModel hauptViewModel)
        {
            _model = model;
            _schichtenViewModel = schichtenViewModel;
            _hauptViewModel = hauptViewModel;

            // Both commands are the main view model's own instances, so this view and the main
            // view run the same actions.
            NeueÖffnungKommando = _hauptViewModel.NeueÖffnungKommando;
            NeueVorsatzschichtKommando = _hauptViewModel.NeueVorsatzschichtKommando;

            // Fills the properties before subscribing, so the first refresh is not triggered by an
            // event.
            AktualisiereModelEigenschaften();

            model.BerechnungAktualisiert += ModelEigenschaftenGeändert;
            _schichtenViewModel.PropertyChanged += SchichtenEigenschaftGäendert;

            // The handler is bound to the layer instance present now, not to whatever TAObject
            // later holds.
            model.TAObject.Tragschicht.PunktAenderung += UmrissPunktChanged;
        }

        // Methoden
        private void ElementListenAktualisiert(object sender, EventArgs e)
        {
            ÖffnungenListe = new ObservableCollection<Oeffnung>(_model.TAObject.Tragschicht.Oeffnungen);
        }

        private void SchichtenEigenschaftGäendert(object sender, PropertyChangedEventArgs e)
        {
            AktualisiereModelEigenschaften();
        }

        private void UmrissPunktChanged(object sender, EventArgs e)
        {
            // Builds a fresh copy of the model's point list, so the setter always accepts it and
            // the grid rebinds.
            CADKoordinatenPunkte = new ObservableCollection<Cadida.CAD.EngineDWG.Elemente.Punkt>(_model.TAObject.Tragschicht.Umrisspunkte.PunktenList);
        }

        private void ModelEigenschaftenGeändert(object sender, EventArgs e)
        {
            AktualisiereModelEigenschaften();
        }

        public void FügeÖffnungDerTragschichtHinzu(string name)
        {
        }

        public void FügeVorsatzschichtDerTragschichtHinzu(string name)
        {
            _schichtenViewModel.FügeVorsatzschichtDerTragschichtHinzu(name);
        }

        private void AktualisiereModelEigenschaften()
        {
            TragschichtBezeichnung = _model.TAObject.Tragschicht.Bezeichnung;
            OnPropertyChanged(nameof(DickeTragschicht));
            VorsatzschichtListe = _schichtenViewModel.VorsatzschichtenVorlageListe;
            // A new collection is built on every refresh, so the view always receives a list
            // change, even when the openings are the same.
            ÖffnungenListe = new ObservableCollection<Oeffnung>(_model.TAObject.Tragschicht.Oeffnungen);
            OnPropertyChanged(nameof(NurEineVorsatzschicht));
            CADKoordinatenPunkte = new ObservableCollection<Cadida.CAD.EngineDWG.Elemente.Punkt>(_model.TAObject.Tragschicht.Umrisspunkte.PunktenList);
        }

        public void CADPunkteTabelleIstGeändert()
        {
            // Only marks the table as edited; the model is not touched until
            // CADPunkteTabelleLostFocus.
            _cadPunkteChanged = true;
        }
        public void CADPunkteTabelleLostFocus()
        {
            // The flag is not cleared here, so each later focus loss writes the table again until
            // the collection is replaced from the model.
            if (_cadPunkteChanged)
            {
                _model.TAObject.Tragschicht.Umrisspunkte.PunktenList = CADKoordinatenPunkte.ToList();
            }
        }

        public void VorsatzschichtGeometrieÜbernehmen()
        {
            _model.TAObject.TragschichtGeometrieVonVorsatzschichtUebernehmen();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
