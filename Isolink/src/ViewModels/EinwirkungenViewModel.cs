/*
 * Keeps the dropdown of load combinations (EWK) of the current position in step with the model and
 * lets the user pick, rename, add and delete them. The name list begins with a localized
 * placeholder and then lists each Bezeichnung in order, so index i (counting from 1) stands for
 * Einwirkungskombinationen[i - 1]. A rename is written into the selected combination and announced
 * through the model. Model events rebuild the list, and a position change selects the first
 * combination again. It also decides whether the fresh concrete pressure input is shown.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Isolink.Models;
using Isolink.Properties;
using TA2;
using TA2_Calculation;
using Cadida.Gemeinsam.Allgemein;
using Cadida.Gemeinsam.WPF.Sprache;

namespace Isolink.ViewModels
{
    public class EinwirkungenViewModel : INotifyPropertyChanged
    {
        private readonly Model _model;

        private EWK _selektierteEinwirkungen;
        /// <summary>
        /// Position last switched to; it is set only in AktuellePositionGeändert and compared with
        /// TAObject before a rename is written back.
        /// </summary>
        private PositionsDaten _position;
        
        #region Einwirkungen Tab

        /// <summary>
        /// Collapsed for sandwich walls and visible otherwise; it is re-raised only after a
        /// calculation update.
        /// </summary>
        public Visibility ZeigeFrischbetondruck => _model.TAObject.IstSandwich ? Visibility.Collapsed : Visibility.Visible;

        private ObservableCollection<string> _einwirkungenNamenListe;

        private string _selektierteEinwirkungenName;
        public string SelektierteEinwirkungenName
        {
            get => _selektierteEinwirkungenName;
            set
            {
                _selektierteEinwirkungenName = value;
                OnPropertyChanged(nameof(SelektierteEinwirkungenName));

                // Damit der Wechsel der Position in BedieneinheitFensterTrennelementeViewModel korrekt funktioniert,
                // muessen im Modell die Bezeichnungen in den Drop-down-Listen zu denen innerhalb von TAObject werden.
                // Das ist durch PropertyChanged durch das Modell vorzubereiten. Selbst wenn hier in ViewModel der neue Name
                // noch nicht direkt ins TAObject gesetzt wird, wird das Name in der Datenquelle am Ende des Event-Aufrufs
                // aus dem ViewModel gesetzt sein.
                // WorkaroundBreadcrumbNotUpdatedAfterNameChange (#36904):
                // Den Namen innerhalb von TAObject diesmal hier setzen (dann ist die Breadcrumb-Ansicht korrekt)!
                if (_selektierteEinwirkungen != null && _einwirkungenIndex > 0 && _position == _model.TAObject)
                {
                    // The placeholder at index 0, a _position that is not the current TAObject, or
                    // an unchanged name never touches the model, so a repeated name does not raise
                    // the model event again.
                    if (_selektierteEinwirkungen.Bezeichnung != _selektierteEinwirkungenName)
                    {
                        _selektierteEinwirkungen.Bezeichnung = _selektierteEinwirkungenName;
                        _model.SendeEigenschaftenGeändertEvent();
                    }
                }
            }
        }

        public ObservableCollection<string> EinwirkungenNamenListe
        {
            get => _einwirkungenNamenListe;
            set
            {
                // Null and the same instance are ignored; every rebuild yields a new collection
                // and is therefore announced.
                if (value != null && !value.Equals(_einwirkungenNamenListe))
                {
                    _einwirkungenNamenListe = value;
                    OnPropertyChanged(nameof(EinwirkungenNamenListe));
                }
            }
        }

        public EWK SelektierteEWK
        {
            get => _selektierteEinwirkungen;
            set
            {
                _selektierteEinwirkungen = value;
                OnPropertyChanged(nameof(SelektierteEWK));
            }
        }

        private int _einwirkungenIndex;
        public int EinwirkungenIndex
        {
            get => _einwirkungenIndex;
            set
            {
                _einwirkungenIndex = value;
                OnPropertyChanged(nameof(EinwirkungenIndex));

                // Index 0 and -1 keep the previous selection; for example, index 1 selects
                // Einwirkungskombinationen[0].
                if (value > 0 && value <= _model.TAObject.Einwirkungskombinationen.Count)
                {
                    SelektierteEWK = _model.TAObject.Einwirkungskombinationen[value - 1];
                }
            }
        }
        
        private double _tempDifferenz;

        private double _lineareTempDifferenz;
        #endregion

        private void ModelEigenschaftenGeändert(object sender, System.EventArgs eventArgs)
        {
            AktualisiereModelEigenschaften();
        }

        private void AktualisiereModelEigenschaften()
        {
            EinwirkungenNamenListe = GibNamenListeMitNeu();
        }

        public EinwirkungenViewModel(Model model)
        {
            // Starts at -1 so that nothing counts as selected while the list is first built; the
            // constructor then picks index 1 after subscribing.
            _einwirkungenIndex = -1;
            _model = model;
            AktualisiereModelEigenschaften();

            _model.AktuellePositionGeändert += AktuellePositionGeändert;
            _model.EigenschaftenGeändert += ModelEigenschaftenGeändert;
            _model.BerechnungAktualisiert += EigenschaftenGeändert;
            _model.LanguageChanged += SpracheGeaendert;
            EinwirkungenIndex = 1;
        }

        private void SpracheGeaendert(object sender, System.EventArgs e)
        {
            // The list is rebuilt because the placeholder text is localized.
            EinwirkungenNamenListe = GibNamenListeMitNeu();
        }

        private void AktuellePositionGeändert(object sender, System.EventArgs e)
        {
            EinwirkungenNamenListe = GibNamenListeMitNeu();
            // Cleared first, so that a position without combinations keeps none of the previous one.
            SelektierteEWK = null;
            EinwirkungenIndex = 1;

            // Assigned last, so that during the list and index switch _position still holds the
            // previous position and the rename guard blocks writes into the new one.
            _position = _model.TAObject;
        }

        private void EigenschaftenGeändert(object sender, System.EventArgs eventArgs)
        {
            AktualisiereEigenschaften();
        }

        private void AktualisiereEigenschaften()
        {

            // WorkaroundBreadcrumbNotUpdatedAfterNameChange (#36904)
            // The index is read before the list is replaced and set again after it: a combo box
            // bound to both loses its selection when the selected name is gone (after a rename).
            // Entry 0 is not set again, as selecting it creates a new entry.
            var index = _einwirkungenIndex;
            EinwirkungenNamenListe = GibNamenListeMitNeu();
            if (index > 0)
                EinwirkungenIndex = index;

            OnPropertyChanged(nameof(ZeigeFrischbetondruck));
        }

        /// <summary>
        /// Returns a new list on each call; if Einwirkungskombinationen is null, only the
        /// placeholder is returned.
        /// </summary>
        private ObservableCollection<string> GibNamenListeMitNeu()
        {
            var namenListe = new ObservableCollection<string>();
            var neu = @"*  " + Lokalisation.GebeLaenderspezifischenText(@"Viewmodels_SetzeDefaultEinwirkung") + @"  *";
            namenListe.Add(neu);

            if (_model.TAObject.Einwirkungskombinationen != null)
            {
                foreach (var ewk in _model.TAObject.Einwirkungskombinationen)
                {
                    namenListe.Add(ewk.Bezeichnung);
                }
            }

            return namenListe;
        }

        public void SetzeNeueEinwirkungen()
        {
            // The default name of a new EWK is made unique against the current dropdown entries,
            // placeholder included, and is then handed to the model by reference and shown.
            var coreEinwirkung = new EWK();
            var neueBezeichnung = coreEinwirkung.Bezeichnung;
            // Alle Namen muessen eindeutig sein. Dadurch wird ggf. die neue Default-Bezeichnung veraendert
            //  (wenn es einen namensgleichen Eintrag in der Liste gibt = Duplikat)
            neueBezeichnung = Liste.MacheNamenGültig(neueBezeichnung, EinwirkungenNamenListe.ToList());
            // Die neue (ggf. veraenderte) Bezeichnung setzen.
            coreEinwirkung.Bezeichnung = neueBezeichnung;

            _model.FügeEWKHinzu(ref coreEinwirkung);
            // The new combination is selected before its name is set, so the name does not rename
            // the combination selected until now.
            EinwirkungenIndex = _model.TAObject.Einwirkungskombinationen.IndexOf(coreEinwirkung) + 1;
            SelektierteEinwirkungenName = neueBezeichnung;
        }

        public bool LoescheEinwirkungAt(int index)
        {
            // The index is the dropdown index and must lie between 1 and Count; for example, index
            // 2 deletes Einwirkungskombinationen[1].
            var coreEinwirkungskombination = _model.TAObject.Einwirkungskombinationen[index-1];
            return _model.LöscheEinwirkungskombination(coreEinwirkungskombination);
        }


        #region INotifyPropertyChangedImpl

        public event PropertyChangedEventHandler PropertyChanged;


        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
