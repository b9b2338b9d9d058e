/*
 * Exposes a project's position list and the new-position form fields to WPF bindings, and forwards
 * every edit to the shared Model through its Setze methods. The constructor reads each value from
 * the model and assigns it through the property setters, so the model receives its own values back
 * once at startup. Selecting an item turns it into its index in the list for the model. New names
 * are made unique by scanning that same list.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Isolink.Models;
using TA2_Calculation;

namespace Isolink.ViewModels
{
    public class PositionViewModel : INotifyPropertyChanged
    {
        private readonly Model _model;

        private ObservableCollection<PositionsDaten> _positionsListeTa;
        private PositionsDaten _neuePosition;

        private string _neuePositionName;

        private string _positionsNamen;

        private string _positionsBemerkung;
        private int _positionsAnzahl;

        private bool _positionLöschen;
        private bool _positionKopieren;

        public ObservableCollection<PositionsDaten> PositionsListeTA
        {
            get => _positionsListeTa;
            // Stores the collection and hands it to the model before notifying bindings, so the
            // model has the list by the time the view redraws.
            set
            {
                _positionsListeTa = value;
                _model.SetzeProjektPositionsListe(_positionsListeTa);
                OnPropertyChanged(nameof(PositionsListeTA));
            }
        }

        public string Positionsnamen
        {
            get { return _positionsNamen; }

            // Only forwards the value to the model and raises no PropertyChanged; the other form
            // setters down to PositionKopieren work the same way.
            set
            {
                _positionsNamen = value;
                _model.SetzePositionsname(value);
            }
        }

        public int PositionsAnzahl
        {
            get { return _positionsAnzahl; }

            set
            {
                _positionsAnzahl = value;
                _model.SetzePositionsAnzahl(value);
            }
        }

        public string PositionsBemerkung
        {
            get { return _positionsBemerkung; }

            set
            {
                _positionsBemerkung = value;
                _model.SetzePositionsBemerkung(value);
            }
        }

        public string NeuePositionName
        {
            get => _neuePositionName;
            set
            {
                _neuePositionName = value;
                _model.SetzeNeuePosition(value);
            }
        }

        public bool PositionLöschen
        {
            get => _positionLöschen;
            set
            {
                _positionLöschen = value;
                _model.SetzePositionLöschen(value);
            }
        }

        public bool PositionKopieren
        {
            get => _positionKopieren;
            set
            {
                _positionKopieren = value;
                _model.SetzePositionKopieren(value);
            }
        }

        private PositionsDaten _itemAktuellePosition;

        public PositionsDaten ItemAktuellePosition
        {
            get => _itemAktuellePosition;
            set
            {
                // A null selection is ignored, so clearing the selection in the view leaves both
                // the stored item and the model's index unchanged.
                if (value == null) return;

                _itemAktuellePosition = value;

                // IndexOf searches the current list with Equals; an item not in the list gives -1,
                // which is passed to the model as is.
                int position = _positionsListeTa.IndexOf(value);
                _model.SetzeIndexAktuellePosition(position);

                OnPropertyChanged(nameof(ItemAktuellePosition));
            }
        }

        public PositionViewModel(Model model)
        {
            _model = model;

            // The list must be assigned before ItemAktuellePosition, because that setter looks the
            // item up in _positionsListeTa; in the reverse order a non-null item would meet a null
            // list.
            PositionsListeTA = _model.ProjektPositionsListe;
            Positionsnamen = _model.Positionsname;
            PositionsBemerkung = _model.PositionsBemerkung;
            PositionsAnzahl = _model.PositionsAnzahl;
            NeuePositionName = _model.NeuePositionName;
            PositionLöschen = _model.PositionLöschen;
            PositionKopieren = _model.PositionKopieren;
            ItemAktuellePosition = _model.TAObject;
        }

        public bool IstVorhanden(string name)
        {
            bool vorhanden = false;

            // Linear scan with exact, case-sensitive comparison against each item's ItemName;
            // stops at the first match.
            foreach (PositionsDaten position in PositionsListeTA)
            {
                if (position.ItemName == name)
                {
                    vorhanden = true;
                    break;
                }
            }

            return vorhanden;
        }

        public string ErstelleNamenDerNeuenPosition(string neuePosition)
        {
            string neuerName = neuePosition;
            // Only the text before the first space is kept as the base, so a numbered name starts
            // again from its stem.
            string[] namensTeile = neuerName.Split(' ');
            neuerName = namensTeile[0];

            int i = 0;
            string basisName = neuerName;

            // Appends 1, 2, ... to the base until no item has that name. Example: for "Wand 3"
            // with "Wand" and "Wand 1" taken, the base "Wand" is taken, then "Wand 1" is taken, so
            // "Wand 2" is returned. An unused base is returned unchanged.
            while (IstVorhanden(neuerName))
            {
                i++;
                neuerName = $"{basisName} {i}";
            }

            return neuerName;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Lets the view report an edit of the current position; the model then raises its matching
        /// event.
        /// </summary>
        public void PositionGeändert()
        {
            _model.SendeAktuellePositionGeändertEvent();
        }
    }
}
