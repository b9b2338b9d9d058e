/*
 * Binds the concrete grades of the facing, load-bearing and in-situ layers, and the insulation
 * type, directly to the PositionsDaten of the current position, so every set changes the model
 * object at once. The held object is fetched again from TAObject on every property, calculation or
 * position change event, after which all bound properties are raised. A language change only
 * re-raises the values so that they are shown again.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Isolink.Models;
using Isolink.Properties;
using TA2;
using TA2_Calculation;

namespace Isolink.ViewModels
{
    public class MaterialViewModel : INotifyPropertyChanged
    {
        private readonly Model _model;

        /// <summary>
        /// Reference to the model's TAObject; setters write into it directly, and it is replaced in
        /// MaterialEigenschaftenGeändert.
        /// </summary>
        private PositionsDaten _material;

        #region Bindable Betoneigenschaften

        /// <summary>
        /// Enum values in declaration order; the ConcreteSchichten variant matches the facing and
        /// in-situ layer properties, which use that type.
        /// </summary>
        public IEnumerable<Concrete> BetonTypen => System.Enum.GetValues(typeof(Concrete)).Cast<Concrete>();

        public IEnumerable<ConcreteSchichten> BetonTypenMitWieTS => System.Enum.GetValues(typeof(ConcreteSchichten)).Cast<ConcreteSchichten>();
        
        /// <summary>
        /// Built anew on each read: first the entry "wie Tragschicht", then one entry per Concrete
        /// value named by its enum identifier, so n grades give n + 1 items.
        /// </summary>
        public List<BetonListItem> BetonTypenMitWieTragschicht
        {
            get
            {
                var basisTypen = System.Enum.GetValues(typeof(Concrete)).Cast<Concrete>();
                var result = new List<BetonListItem>();
                // This entry leaves Beton at its default value, so only Bezeichnung tells it apart
                // from a real grade.
                var item = new BetonListItem { Bezeichnung = "wie Tragschicht" };
                result.Add(item);
                foreach (var basisTyp in basisTypen)
                {
                    item = new BetonListItem { Bezeichnung = System.Enum.GetName(typeof(Concrete), basisTyp), Beton = basisTyp };
                    result.Add(item);
                }

                return result;
            }

        }

        public EnumsModel EnumsListe => _model.EnumsModel;

        public ConcreteSchichten BetonGueteVorsatzschicht
        {
            get => _material.BetonVorsatz;
            set
            {
                _material.BetonVorsatz = value;
                OnPropertyChanged(nameof(BetonGueteVorsatzschicht));
            }
        }

        public Concrete BetonGueteTragschicht
        {
            get => _material.BetonTrag;
            set
            {
                _material.BetonTrag = value;
                OnPropertyChanged(nameof(BetonGueteTragschicht));
            }
        }

        public ConcreteSchichten BetonGueteOrtbetonschicht
        {
            get => _material.BetonOrtbeton;
            set
            {
                _material.BetonOrtbeton = value;
                OnPropertyChanged(nameof(BetonGueteOrtbetonschicht));
            }
        }

        public DaemmstoffArt Dämmstoff
        {
            get => _material.Daemmstoff;
            set
            {
                _material.Daemmstoff = value;
                OnPropertyChanged(nameof(Dämmstoff));
            }
        }

        public bool IstSandwichwand
        {
            get => _material.IstSandwich;
            set
            {
                OnPropertyChanged(nameof(IstSandwichwand));
            }
        }

        #endregion

        public MaterialViewModel(Model model)
        {
            _model = model;
            _material = _model.TAObject;
            _model.EigenschaftenGeändert += MaterialEigenschaftenGeändert;
            _model.BerechnungAktualisiert += MaterialEigenschaftenGeändert;
            _model.AktuellePositionGeändert += MaterialEigenschaftenGeändert;
            _model.LanguageChanged += SpracheGeaendert;
        }

        private void SpracheGeaendert(object sender, System.EventArgs e)
        {
            OnPropertyChanged(nameof(BetonGueteTragschicht));
            OnPropertyChanged(nameof(BetonGueteVorsatzschicht));
            OnPropertyChanged(nameof(BetonGueteOrtbetonschicht));
            OnPropertyChanged(nameof(Dämmstoff));
        }

        private void MaterialEigenschaftenGeändert(object sender, System.EventArgs eventArgs)
        {
            // The reference is refreshed before raising, so bindings read from whichever position
            // TAObject holds now.
            _material = _model.TAObject;
            AktualisiereMaterialEigenschaften();
        }

        private void AktualisiereMaterialEigenschaften()
        {
            OnPropertyChanged(nameof(IstSandwichwand));

            OnPropertyChanged(nameof(BetonGueteTragschicht));
            OnPropertyChanged(nameof(BetonGueteVorsatzschicht));
            OnPropertyChanged(nameof(BetonGueteOrtbetonschicht));

            OnPropertyChanged(nameof(Dämmstoff));
        }

        #region INotifyPropertyChangedImpl

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        /// <summary>
        /// Pairs a display text with a Concrete value for the list built in
        /// BetonTypenMitWieTragschicht.
        /// </summary>
        public class BetonListItem
        {
            public string Bezeichnung { get; set; }
            public Concrete Beton { get; set; }
        }
    }
}
