/*
 * Presents the wall geometry of the model's current TAObject for WPF binding. Each layer property
 * reads from and writes to that object directly, so an edit changes the model's data at once,
 * while only this view model raises PropertyChanged. When the model raises BerechnungAktualisiert
 * or AktuellePositionGeändert, the object is fetched again and every property is announced again, so the view shows
 * recalculated values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using Isolink.Models;
using TA2_Calculation;

namespace Isolink.ViewModels
{
    public class WandViewModel : INotifyPropertyChanged
    {
        private Model _model;
        private PositionsDaten _wand;

        /// <summary>
        /// The only value held locally; the setter compares against it to hold back repeated model
        /// updates.
        /// </summary>
        private bool _einbindeTiefeManuell;

        private bool _istSandwichwand;
        private bool _istGestützt;
        private int _dickeTragschicht;
        private int _dickeVorsatzschicht;
        private int _dickeOrtbetonschicht;
        private int _dickeDämmschicht;
        private int _einbindeTiefeTragschicht;
        private int _gesamtWandStärke;
        private int _einbindeTiefeVorsatzschicht;

        public bool EinbindeTiefeManuell
        {
            get
            {
                return _einbindeTiefeManuell;
            }
            set
            {
                // Equal values are ignored, so assigning the model's own value again during a
                // refresh neither calls the model nor raises PropertyChanged.
                if (_einbindeTiefeManuell != value)
                {
                    _einbindeTiefeManuell = value;
                    _model.SetzeEinbindeTiefeManuell(value);
                    OnPropertyChanged(nameof(EinbindeTiefeManuell));
                }
            }
        }

        #region Properties

        public bool IstSandwichwand
        {
            get { return _wand.IstSandwich; }
            set
            {
                _wand.IstSandwich = value;
                OnPropertyChanged(nameof(IstSandwichwand));
            }
        }

        public bool IstGestützt
        {
            get { return _wand.IstGestuetzt; }
            set
            {
                _wand.IstGestuetzt = value;
                OnPropertyChanged(nameof(IstGestützt));
            }
        }

        public int DickeTragschicht
        {
            get { return _wand.Tragschicht.Dicke; }
            set
            {
                _wand.Tragschicht.Dicke = value;
                OnPropertyChanged(nameof(DickeTragschicht));
            }
        }

        public int DickeVorsatzschicht
        {
            get { return _wand.DickeVorsatz; }
            set
            {
                _wand.DickeVorsatz = value;
                OnPropertyChanged(nameof(DickeVorsatzschicht));
            }
        }

        public int DickeOrtbetonschicht
        {
            get { return _wand.DickeOrtbeton; }
            set
            {
                _wand.DickeOrtbeton = value;
                OnPropertyChanged(nameof(DickeOrtbetonschicht));
            }
        }

        public int DickeDämmschicht
        {
            get { return _wand.DickeDaemm; }
            set
            {
                _wand.DickeDaemm = value;
                OnPropertyChanged(nameof(DickeDämmschicht));
            }
        }

        public int EinbindeTiefeTragschicht
        {
            get { return _wand.EinbindetiefeTs; }
            set
            {
                _wand.EinbindetiefeTs = value;
                OnPropertyChanged(nameof(EinbindeTiefeTragschicht));
            }
        }

        public int EinbindeTiefeVorsatzschicht
        {
            get => _wand.EinbindetiefeVs;
            set
            {
                _wand.EinbindetiefeVs = value;
                OnPropertyChanged(nameof(EinbindeTiefeVorsatzschicht));
            }
        }

        public int GesamtWandStärke
        {
            // Derived and not stored: the sum of the four layer thicknesses, e.g. 180 + 70 + 0 +
            // 100 = 350. The setter ignores its value and only announces the sum again.
            get => _wand.Tragschicht.Dicke + _wand.DickeVorsatz + _wand.DickeOrtbeton + _wand.DickeDaemm;
            set => OnPropertyChanged(nameof(GesamtWandStärke));
        }

        #endregion

        #region Konstruktor

        public WandViewModel(Model model)
        {
            _model = model;
            // Holds the model's current object; this reference is replaced whenever a
            // recalculation or a change of position is reported.
            _wand = _model.TAObject;

            // Goes through the setter: with the field still false, a true model value is written
            // back to the model once, and a false one changes nothing.
            EinbindeTiefeManuell = _model.EinbindeTiefeManuell;

            // From here on, every recalculation and every change of position refreshes this view
            // model.
            _model.BerechnungAktualisiert += WandEigenschaftenGeändert;
            _model.AktuellePositionGeändert += WandEigenschaftenGeändert;
        }

        #endregion

        #region Methoden

        private void WandEigenschaftenGeändert(object sender, EventArgs eventArgs)
        {
            // Read again so the properties follow whatever object the model holds after the
            // recalculation or the change of position.
            _wand = _model.TAObject;
            AktualisiereWandEigenschaften();
        }

        private void AktualisiereWandEigenschaften()
        {
            OnPropertyChanged(nameof(IstSandwichwand));
            OnPropertyChanged(nameof(IstGestützt));
            OnPropertyChanged(nameof(DickeTragschicht));
            OnPropertyChanged(nameof(DickeVorsatzschicht));
            OnPropertyChanged(nameof(DickeOrtbetonschicht));
            OnPropertyChanged(nameof(DickeDämmschicht));
            // The total is announced together with the thicknesses because it is computed from
            // them.
            OnPropertyChanged(nameof(GesamtWandStärke));
            OnPropertyChanged(nameof(EinbindeTiefeTragschicht));
            OnPropertyChanged(nameof(EinbindeTiefeVorsatzschicht));

            // Syncs the manual-depth flag last; because of the equality check it only notifies
            // when the model's value differs.
            EinbindeTiefeManuell = _model.EinbindeTiefeManuell;
        }

        // INotifyPropertyChanged implementieren.
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
