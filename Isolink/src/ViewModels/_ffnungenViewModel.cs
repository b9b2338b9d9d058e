/*
 * Keeps the names list of the model's openings for selection, with entry 0 being a localized
 * title, and maps OeffnungIndex onto Oeffnungen[index - 1]. SetzeNeueÖffnung starts a new mode in
 * which an unsaved rectangular opening is selected and its name is appended as the last list
 * entry. Reading SelektierteOeffnung or changing the pending opening checks it and, once its
 * height and length are positive, adds it to the model and leaves new mode. Model, calculation and
 * language events rebuild the list through AktualisiereModelEigenschaften. LoescheÖffnungAt
 * deletes a stored opening or discards the pending one by list index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Sollavex.Gemeinsam.Logbuch;
using Sollavex.Gemeinsam.WPF.Programm;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.WPF.Sprache;

using Isolink.Models;
using Isolink.Properties;
using TA2_Calculation;

namespace Isolink.ViewModels
{
    public class ÖffnungenViewModel : INotifyPropertyChanged
    {
        private readonly SchichtenViewModel _schichtenViewModel;
        private Model _model;
        /// <summary>
        /// The TAObject seen at the last rebuild; renames apply only while the model still holds
        /// this same object.
        /// </summary>
        private PositionsDaten _position;
        private ObservableCollection<string> _öffnungenNamenListe;
        private string _selektierteOeffnungName;
        private Oeffnung _selektierteOeffnung;
        private int _oeffnungIndex = -1;
        /// <summary>
        /// True while an opening from SetzeNeueÖffnung has not been added to the model yet; its
        /// name is then the last list entry.
        /// </summary>
        private bool _newModus = false;
        private List<SchichtZuweisung> _schichtzugehörigkeitListe;

        public EnumsModel EnumsListe
        {
            get { return _model.EnumsModel; }
        }
        public List<SchichtZuweisung> SchichtzugehörigkeitListe
        {
            get { return _schichtzugehörigkeitListe; }
            // The assigned value is ignored: any assignment rebuilds the three fixed entries,
            // which is how the constructor fills the list.
            private set
            {
                _schichtzugehörigkeitListe = new List<SchichtZuweisung>();
                _schichtzugehörigkeitListe.Add(SchichtZuweisung.Tragschicht);
                _schichtzugehörigkeitListe.Add(SchichtZuweisung.Vorsatzschicht);
                _schichtzugehörigkeitListe.Add(SchichtZuweisung.TragUndVorsatzschicht);
            }
        }
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public Oeffnung SelektierteOeffnung
        {
            get
            {
                // Reading has a side effect: in new mode, a valid pending opening is added to the
                // model here.
                PruefeOeffnungsGiltigkeit(_selektierteOeffnung);
                return _selektierteOeffnung;
            }

            set
            {
                _selektierteOeffnung = value;
                OnPropertyChanged(nameof(SelektierteOeffnung));
            }
        }

        public int OeffnungIndex
        {
            get { return _oeffnungIndex; }
            set
            {
                _oeffnungIndex = value;
                OnPropertyChanged(nameof(OeffnungIndex));
                if (value > 0 && value <= _model.TAObject.Oeffnungen.Count)
                {
                    // Choosing a stored opening abandons the pending one and drops its name, which
                    // is the last list entry.
                    if (_newModus)
                    {
                        _newModus = false;
                        ÖffnungenNamenListe.RemoveAt(ÖffnungenNamenListe.Count - 1);
                    }
                    SelektierteOeffnung = _model.TAObject.Oeffnungen[value - 1];
                }
            }
        }
        public string SelektierteOeffnungName
        {
            get { return _selektierteOeffnungName; }
            set
            {
                _selektierteOeffnungName = value;
                // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                OnPropertyChanged(nameof(SelektierteOeffnungName));
                // Renames only a selected stored opening past the title entry, and only while the
                // model still holds the TAObject of the last rebuild.
                if (_selektierteOeffnung != null && _oeffnungIndex > 0
                    && _position == _model.TAObject)
                {
                    // Comparing first avoids an event when the name is unchanged; the event
                    // reaches ModelEigenschaftenGeändert, which rebuilds this list.
                    if (_selektierteOeffnung.Bezeichnung != _selektierteOeffnungName)
                    {
                        _selektierteOeffnung.Bezeichnung = _selektierteOeffnungName;
                        _model.SendeEigenschaftenGeändertEvent();
                    }
                }
            }
        }

        public ObservableCollection<string> ÖffnungenNamenListe
        {
            get { return _öffnungenNamenListe; }
            set
            {
                if (value != null && !value.Equals(_öffnungenNamenListe))
                {
                    _öffnungenNamenListe = value;
                    // Mitteilung an PropertyChanged. Muss am Schluss des Setters stehen.
                    OnPropertyChanged(nameof(ÖffnungenNamenListe));
                }
            }
        }

        public ÖffnungenViewModel(Model model, SchichtenViewModel schichtenViewModel)
        {
            _model = model;
            SchichtzugehörigkeitListe = null;
            _schichtenViewModel = schichtenViewModel;
            AktualisiereModelEigenschaften();
            _model.EigenschaftenGeändert += ModelEigenschaftenGeändert;
            _model.BerechnungAktualisiert += ModelEigenschaftenGeändert;
            _model.AktuellePositionGeändert += ModelEigenschaftenGeändert;
            _model.LanguageChanged += SpracheGeaendert;
        }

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
            ObservableCollection<string> cbContent = new ObservableCollection<string>();
            string listenTitel = "__" +
                Lokalisation.GebeLaenderspezifischenText(nameof(ÖffnungenViewModel) + "." + nameof(AktualisiereModelEigenschaften)) + "__";
            cbContent.Add(listenTitel);
            if (_model.TAObject.Oeffnungen != null)
            {
                foreach (Oeffnung oeffnung in _model.TAObject.Oeffnungen)
                {
                    cbContent.Add(oeffnung.Bezeichnung);
                }
            }
            // In new mode, the pending opening's name is appended after the stored ones.
            if (_newModus)
            {
                cbContent.Add(_selektierteOeffnung.Bezeichnung);
            }
            // The index is read before the list is replaced: a combo box bound to both loses its
            // selection when the selected name is gone from the new list (after a rename).
            int index = _oeffnungIndex;
            ÖffnungenNamenListe = cbContent;
            // The title entry keeps cbContent non-empty, so an unset index of -1 always becomes 1.
            if (index == -1 && cbContent.Count > 0)
            {
                index = 1;
            }
            // After the last entry was deleted the index lies past the list; it moves to the new
            // last entry, so the deleted opening does not stay selected.
            else if (index >= cbContent.Count && cbContent.Count > 1)
            {
                index = cbContent.Count - 1;
            }
            // A list holding only the title means there are no openings, so the selection is
            // cleared.
            if (cbContent.Count == 1)
            {
                SelektierteOeffnung = null;
            }
            // Re-applies the index; in new mode, an index within the stored openings ends new mode
            // and selects that stored opening.
            OeffnungIndex = index;
            _position = _model.TAObject;
        }

        public void SetzeNeueÖffnung()
        {
            _newModus = true;
            // The name starts from the localized default text and is made valid against the
            // current list, title entry included.
            Name = Liste.MacheNamenGültig(Lokalisation.TranslationKeys.Schicht_Newname, ÖffnungenNamenListe.ToList());
            var neueÖffnung = new OeffnungRechteck();
            neueÖffnung.Bezeichnung = Name;
            // Each change of its size or assignment checks the pending opening again, so it enters
            // the position once its length and height are above 0.
            neueÖffnung.Geaendert += (sender, e) => PruefeOeffnungsGiltigkeit(_selektierteOeffnung);
            SelektierteOeffnung = neueÖffnung;
            // The pending name's position is selected, so the rebuild does not reapply a stored
            // opening, which would end new mode.
            _oeffnungIndex = _model.TAObject.Oeffnungen.Count + 1;
            AktualisiereModelEigenschaften();
        }

        private bool PruefeOeffnungsGiltigkeit(Oeffnung neueOeffnung)
        {
            bool ergebnis = false;
            if (neueOeffnung != null&&_newModus)
            {
                string neueOeffnungTyp = neueOeffnung.GetType().ToString();
                // The runtime type's full name is compared with that of OeffnungRechteck; any other
                // type stays invalid. Example: Hoehe 1.2 with Laenge 0 gives false, and the opening
                // stays pending.
                if( neueOeffnungTyp == typeof(OeffnungRechteck).ToString())
                {
                    OeffnungRechteck neueOeffnungRechteck = (OeffnungRechteck)neueOeffnung;
                    ergebnis=(neueOeffnungRechteck.Hoehe > 0.0);
                    ergebnis = ergebnis && (neueOeffnungRechteck.Laenge > 0.0);
                }
            }
            if (ergebnis)
            {
                // New mode ends before the add, so any later rebuild no longer appends the pending
                // name. The index is read before the add and set again after it, so the selection
                // is re-applied to the updated list.
                _newModus = false;
                int oldIndex = OeffnungIndex;
                _model.FügeÖffnungHinzu(ref neueOeffnung);
                OeffnungIndex = oldIndex;
            }
            return ergebnis;
        }

        public bool LoescheÖffnungAt(int index)
        {
            bool ergebnis=false;
            // The index counts the title entry, so list index 1 is Oeffnungen[0]. Example: with 3
            // openings, index 2 deletes Oeffnungen[1], index 4 discards the pending opening and
            // index 0, the title, and index 5 return false.
            int i = index - 1;
            if(i>=0&&i<_model.TAObject.Oeffnungen.Count)
            {
                Oeffnung loeschOeffnung = _model.TAObject.Oeffnungen[i];
                ergebnis=_model.LöscheÖffnung(loeschOeffnung); 
            }
            else if(i==_model.TAObject.Oeffnungen.Count)
            {
                // The pending opening was never in the model, so leaving new mode and raising the
                // event rebuilds the list without its name.
                _newModus = false;
                _model.SendeEigenschaftenGeändertEvent();
                ergebnis = true;
            }
            return ergebnis;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
