/*
 * Keeps a list of reinforcement names for a selector and maps the selected position onto the
 * model's reinforcement list. Position 0 is a localized "none" entry, positions 1 to Count match
 * the model entries, and while a new reinforcement is being created a further name at the end
 * stands for an object that is not yet in the model. Every model property change, calculation
 * update or language change rebuilds the list and reapplies the stored index. A pending rectangle
 * is added to the model once reading SelektierteVerstärkung or a change of the rectangle finds its
 * height, length and thickness all above zero. Renames and deletions go straight to the model and
 * raise its change event, which in turn rebuilds the list.
 */
using Sollavex.Gemeinsam.Allgemein;
using Isolink.Models;
using Isolink.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using TA2_Calculation;
using Liste = Sollavex.Gemeinsam.Allgemein.Liste;

namespace Isolink.ViewModels
{
    public class VerstärkungenViewModel : INotifyPropertyChanged
    {
        // Felder
        private SchichtenViewModel _schichtenViewModel;
        private readonly VorsatzschichtViewModel _vorsatzschichtViewModel;
        private Model _model;
        /// <summary>
        /// Holds the TAObject from the last rebuild; renames are written only while the model still
        /// holds that same object.
        /// </summary>
        private PositionsDaten _position;
        private ObservableCollection<string> _verstärkungenListe;
        private string _selektierteVerstärkungName;
        private Verstaerkung _selektierteVerstärkung;
        /// <summary>
        /// Index into the name list, not the model list; -1 means nothing has been chosen yet.
        /// </summary>
        private int _verstärkungIndex;
        /// <summary>
        /// True while a created reinforcement exists only as the last name in the list and is not
        /// yet in the model.
        /// </summary>
        private bool _newModus;
        private string _name;

        // Eigenschaften
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged();
            }
        }

        public Verstaerkung SelektierteVerstärkung
        {
            get
            {
                // Reading the selection can commit a pending reinforcement to the model as a side
                // effect.
                PruefeVerstärkungsGiltigkeit(_selektierteVerstärkung);
                return _selektierteVerstärkung;
            }
            set
            {
                _selektierteVerstärkung = value;
                OnPropertyChanged();
            }
        }

        public int VerstärkungIndex
        {
            get { return _verstärkungIndex; }
            set
            {
                _verstärkungIndex = value;
                OnPropertyChanged();

                // Only indices 1 to Count select a model entry. For example, with 3 entries plus a
                // pending one the list has 5 names; setting 2 drops the pending name at position 4
                // and selects Verstaerkungen[1]. Setting 0 or 4 keeps the current selection.
                if (value > 0 && value <= _model.TAObject.Verstaerkungen.Count)
                {
                    if (_newModus)
                    {
                        _newModus = false;
                        VerstärkungNamenListe.RemoveAt(VerstärkungNamenListe.Count - 1);
                    }
                    SelektierteVerstärkung = _model.TAObject.Verstaerkungen[value - 1];
                }
            }
        }

        public string SelektierteVerstärkungName
        {
            get { return _selektierteVerstärkungName; }
            set
            {
                _selektierteVerstärkungName = value;
                OnPropertyChanged();

                // Renames apply only to a real model entry (index above 0) of the current
                // TAObject; the model event that follows rebuilds the name list with the new name.
                if (_selektierteVerstärkungName != null && _selektierteVerstärkung != null && _verstärkungIndex > 0 && _position == _model.TAObject)
                {
                    if (_selektierteVerstärkung.Bezeichnung != _selektierteVerstärkungName)
                    {
                        _selektierteVerstärkung.Bezeichnung = _selektierteVerstärkungName;
                        _model.SendeEigenschaftenGeändertEvent();
                    }
                }
            }
        }

        public ObservableCollection<string> VerstärkungNamenListe
        {
            get { return _verstärkungenListe; }
            set
            {
                if (value != null && !value.Equals(_verstärkungenListe))
                {
                    _verstärkungenListe = value;
                    OnPropertyChanged();
                }
            }
        }

        // Konstruktor
        public VerstärkungenViewModel(Model model, SchichtenViewModel schichtenViewModel
                                      , VorsatzschichtViewModel vorsatzschichtViewModel)
        {
            // Starting at -1 lets the first rebuild choose position 1, the first model entry, when
            // one exists.
            _verstärkungIndex = -1;
            _model = model;
            _schichtenViewModel = schichtenViewModel;
            _vorsatzschichtViewModel = vorsatzschichtViewModel;

            AktualisiereModelEigenschaften();

            _model.EigenschaftenGeändert += ModelEigenschaftenGeändert;
            _model.BerechnungAktualisiert += ModelEigenschaftenGeändert;
            _model.AktuellePositionGeändert += ModelEigenschaftenGeändert;
            _model.LanguageChanged += SpracheGeaendert;
        }

        // Methoden
        private void SpracheGeaendert(object sender, EventArgs e)
        {
            AktualisiereModelEigenschaften();
        }

        private void ElementListenAktualisiert(object sender, EventArgs e)
        {
            AktualisiereModelEigenschaften();
        }

        private void ModelEigenschaftenGeändert(object sender, EventArgs e)
        {
            AktualisiereModelEigenschaften();
        }

        private void AktualisiereModelEigenschaften()
        {
            // The list always starts with the placeholder, so it never has fewer than one entry
            // and the -1 fallback below always applies.
            var namenListe = new ObservableCollection<string>();
            var keinEintrag = "--" + Sollavex.Gemeinsam.WPF.Sprache.Lokalisation.GebeLaenderspezifischenText("Logbuch.Pauschallast.Type.Keiner") + "--";
            namenListe.Add(keinEintrag);
            if (_model.TAObject.Verstaerkungen != null)
            {
                foreach (var verstärkung in _model.TAObject.Verstaerkungen)
                {
                    namenListe.Add(verstärkung.Bezeichnung);
                }
            }

            if (_newModus)
            {
                // Appended last so that its position equals Count + 1, which LöscheVerstärkungAt
                // treats as the pending entry.
                namenListe.Add(_selektierteVerstärkung.Bezeichnung);
            }
            // The stored index is read before the list is replaced: a combo box bound to both loses
            // its selection when the selected name is gone from the new list (after a rename).
            var index = _verstärkungIndex;
            VerstärkungNamenListe = namenListe;


            // The stored index is reapplied through the setter. A value from 1 to Count therefore
            // ends new mode, even during a rebuild.
            if (index == -1 && namenListe.Count > 0)
            {
                index = 1;
            }
            // After the last entry was deleted the index lies past the list; it moves to the new
            // last entry, so the deleted object does not stay selected.
            else if (index >= namenListe.Count && namenListe.Count > 1)
            {
                index = namenListe.Count - 1;
            }

            // With only the placeholder left there is no model entry; index 1 is then out of
            // range, so the selection must be cleared here.
            if (namenListe.Count == 1)
            {
                SelektierteVerstärkung = null;
            }
            VerstärkungIndex = index;
            _position = _model.TAObject;
        }

        public void SetzeNeueVerstärkung()
        {
            // Set before the rebuild so that the pending name is appended to the list.
            _newModus = true;
            // The name is derived by Liste.MacheNamenGültig from the base text and the names
            // currently in the list, the placeholder and any pending name included.
            Name = Liste.MacheNamenGültig("Verstärkung", VerstärkungNamenListe.ToList());
            var verstärkung = new VerstaerkungRechteck();
            verstärkung.Bezeichnung = Name;
            // Each change of its size checks the pending reinforcement again, so it enters the
            // position once its height, length and thickness are above 0.
            verstärkung.Geaendert += (sender, e) => PruefeVerstärkungsGiltigkeit(_selektierteVerstärkung);
            SelektierteVerstärkung = verstärkung;
            // The pending name's position is selected, so the rebuild does not reapply a stored
            // entry, which would end new mode.
            _verstärkungIndex = _model.TAObject.Verstaerkungen.Count + 1;

            AktualisiereModelEigenschaften();
        }

        private bool PruefeVerstärkungsGiltigkeit(Verstaerkung neueVerstaerkung)
        {
            bool neueVerstaerkungIstGueltig = false;
            // Checks only in new mode, and only when the runtime type's full name is that of
            // VerstaerkungRechteck; any other type stays invalid.
            if (neueVerstaerkung != null && _newModus)
            {
                var typ = neueVerstaerkung.GetType().ToString();
                if (typ == typeof(VerstaerkungRechteck).ToString())
                {
                    var rechteck = (VerstaerkungRechteck)neueVerstaerkung;
                    // All three dimensions must be above zero; for example, a height of 100, a
                    // length of 50 and a thickness of 0 leave the entry pending.
                    neueVerstaerkungIstGueltig = rechteck.Hoehe > 0;
                    neueVerstaerkungIstGueltig = neueVerstaerkungIstGueltig && rechteck.Laenge > 0;
                    neueVerstaerkungIstGueltig = neueVerstaerkungIstGueltig && rechteck.Dicke > 0;
                }
            }
            if (neueVerstaerkungIstGueltig)
            {
                // New mode is left before adding, so the pending name is not appended again when
                // the list is rebuilt. The index is saved and restored around the add, keeping the
                // same list position. Any replacement the call makes through ref stays in this
                // local parameter only.
                _newModus = false;
                var index = VerstärkungIndex;
                _model.FügeVerstärkungHinzu(ref neueVerstaerkung);
                VerstärkungIndex = index;
            }
            return neueVerstaerkungIstGueltig;
        }

        public bool LöscheVerstärkungAt(int index)
        {
            bool gelungen = false;

            // The argument is a name-list position, so 1 maps to model entry 0. For example, with
            // 3 entries, 2 deletes Verstaerkungen[1] and 4 removes the pending entry; 0, the
            // placeholder, and any higher value return false.
            int position = index - 1;
            if (position >= 0 && position < _model.TAObject.Verstaerkungen.Count)
            {
                var verstärkung = _model.TAObject.Verstaerkungen[position];
                gelungen = _model.LöscheVerstärkung(verstärkung);
            }
            else if (position == _model.TAObject.Verstaerkungen.Count) // das letzte Element ist der Bearbeitungseintrag
            {
                _newModus = false;
                // Nothing is removed from the model; the change event triggers a rebuild that no
                // longer appends the pending name.
                _model.SendeEigenschaftenGeändertEvent();
                gelungen = true;
            }

            return gelungen;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
