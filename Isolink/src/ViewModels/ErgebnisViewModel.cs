/*
 * Turns the model's calculation results into a grouped table and a summary text for the results
 * view, and rebuilds both whenever the model reports a language change, a new calculation or a
 * change of position. The
 * constructor builds once and then subscribes to the model's events. Each rebuild replaces
 * ErgebnisTA with a fresh CollectionViewSource over a new DataTable and replaces Zusammenfassung,
 * raising PropertyChanged so bound views pick up the new objects. The table rows come from
 * parallel key arrays indexed by row: localized section headers, values read by reflection from
 * fields of the calculation's Ergebnisse, and a status text driven by boolean fields. The summary
 * localizes each summary key, with a two-step fallback lookup.
 */
using Sollavex.Gemeinsam.WPF;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.Models;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using TA2;
using TA2_Calculation;
using WPFLocalizeExtension.Engine;

namespace Isolink.ViewModels
{
    internal class ErgebnisViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared model: every rebuild reads TAObject.Ergebnisse and IstSandwich from it, and its
        /// three events trigger the rebuilds.
        /// </summary>
        private readonly Models.Model _model;

        private System.Collections.ObjectModel.ObservableCollection<Ergebniselement> _ergebnis;

        public System.Collections.ObjectModel.ObservableCollection<Ergebniselement> Ergebnis
        {
            get { return _ergebnis; }
            set
            {
                _ergebnis = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaced wholesale on every rebuild rather than refreshed in place, so views must bind
        /// to the property and not keep the previous instance.
        /// </summary>
        private CollectionViewSource _ergebnisTA;

        public CollectionViewSource ErgebnisTA
        {
            get { return _ergebnisTA; }
            private set
            {
                _ergebnisTA = value;
                OnPropertyChanged();
            }
        }

        private string _zusammenfassung;

        public string Zusammenfassung
        {
            get { return _zusammenfassung; }
            private set
            {
                _zusammenfassung = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Builds once before subscribing, so both properties are filled even if no event ever
        /// fires.
        /// </summary>
        public ErgebnisViewModel(Models.Model model)
        {
            _model = model;

            ErzeugeErgebnise();

            // The events share one handler because each one leaves the localized texts or the
            // values stale; each firing rebuilds the table and the summary completely.
            _model.LanguageChanged += OnModelErgebnisGeändert;
            _model.BerechnungAktualisiert += OnModelErgebnisGeändert;
            _model.AktuellePositionGeändert += OnModelErgebnisGeändert;
        }

        private void ErzeugeErgebnise()
        {
            this.ErgebnisTA = CreateErgebnisViewSource();
            this.Zusammenfassung = CreateZusammenfassung();
        }

        private void OnModelErgebnisGeändert(object sender, EventArgs eventArgs)
        {
            ErzeugeErgebnise();
        }

        /// <summary>
        /// Groups rows by the Bereich column, whose text is already localized, so group headers
        /// appear in the current language; in the sandwich case only the Kräfte group remains
        /// because the Daten rows are not added.
        /// </summary>
        private CollectionViewSource CreateErgebnisViewSource()
        {
            System.Data.DataTable dtErgebnis = this.CreateTAErgebnissDataTable();
            CollectionViewSource ergebnisViewSource = new System.Windows.Data.CollectionViewSource();
            ergebnisViewSource.Source = dtErgebnis;
            ergebnisViewSource.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("Bereich"));

            return ergebnisViewSource;

        }

        /// <summary>
        /// Concatenates one localized line per summary key, each followed by Environment.NewLine,
        /// so the text ends with a line break and an empty list yields an empty string.
        /// </summary>
        private string CreateZusammenfassung()
        {
            string zusammenfassung = "";


            var zusammenfassungList = _model.TAObject.Ergebnisse.Zusammenfassung;
            foreach (var schlüssel in zusammenfassungList)
            {
                string text = Lokalisation.GebeLaenderspezifischenText(schlüssel, true);
                // When the looked-up text starts with "System", the key's "System" is rewritten to
                // "_etabs_1" and looked up again; if that text starts with "_etabs_", the
                // rewritten key has "_etabs_" turned into "ETABS" for a third lookup. Example: key
                // "SystemLast" tries "_etabs_1Last" and then "ETABS1Last". Replace acts on every
                // occurrence within the key.
                if (text.StartsWith("System"))
                {
                    string ersatzSchlüssel = schlüssel.Replace("System", "_etabs_1");
                    text = Lokalisation.GebeLaenderspezifischenText(ersatzSchlüssel, true);
                    if (text.StartsWith("_etabs_"))
                    {
                        ersatzSchlüssel = ersatzSchlüssel.Replace("_etabs_", "ETABS");
                        text = Lokalisation.GebeLaenderspezifischenText(ersatzSchlüssel, true);
                    }
                }
                zusammenfassung = zusammenfassung + text + Environment.NewLine;
            }

            return zusammenfassung;
        }

        /// <summary>
        /// All five columns hold strings, so numbers and enums are turned into text here before the
        /// grid shows them.
        /// </summary>
        public System.Data.DataTable CreateTAErgebnissDataTable()
        {
            System.Data.DataTable dtErgebnis = new System.Data.DataTable();
            System.Data.DataColumn dataColumn;
            dataColumn = new System.Data.DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "Bereich";//0
            dtErgebnis.Columns.Add(dataColumn);
            dataColumn = new System.Data.DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "Name";//1
            dtErgebnis.Columns.Add(dataColumn);
            dataColumn = new System.Data.DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "Ergebnis";//2
            dtErgebnis.Columns.Add(dataColumn);
            dataColumn = new System.Data.DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "Einheit";//3
            dtErgebnis.Columns.Add(dataColumn);
            dataColumn = new System.Data.DataColumn();
            dataColumn.DataType = System.Type.GetType("System.String");
            dataColumn.ColumnName = "Kommentar";//4
            dtErgebnis.Columns.Add(dataColumn);

            // The following arrays are parallel: entry i of each one describes row i, so an edit
            // to one array needs a matching edit at the same index in the others. The first 12
            // rows belong to Daten, the last 11 to Kräfte.
            string[] bereichKey ={
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgDaten",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte",
                    "ErgKräfte"
                };
            string[] nameKey ={
                    "ErgWL",
                    "ErgWA",
                    "ErgbNetto",
                    "EÜberkalangen",
                    "ErgGEskf",
                    "ErgWA",
                    "ErgWA",
                    "ErgGEsi_ok",
                    "ErgGEsk",
                    "ErgGEsk_ok",
                    "ErgAa",
                    "ErgAa_ok",
                    "ErgV",
                    "ErgV_verhalten",
                    "ErgN",
                    "ErgN_Verhalten",
                    "ErgMx",
                    "ErgMx_Verhalten",
                    "ErgMy",
                    "ErgMy_Verhalten",
                    "ErgT",
                    "ErgT_Verhalten",
                    "ErgFeq"
                };
            // Non-empty entries name public fields on Ergebnisse whose values fill the Ergebnis
            // column; an empty entry leaves that cell empty.
            string[] einheitKey = {
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitl",
                    "ErgEinheitFl",
                    "",
                    "ErgEinheitF",
                    "ErgEinheitF",
                    "ErgEinheitM",
                    "ErgEinheitM",
                    "ErgEinheitM",
                    "ErgEinheitM",
                    "ErgEinheitT",
                    "",
                    "ErgEinheitT"
                };
            // Each entry is translated into the Einheit column of its row, unless the zeige entry
            // at the same index overwrites that cell.
            string[] kommentarKey = {
                    "",
                    "",
                    "Ergbeta",
                    "Ergbeta",
                    "Ergbeta",
                    "Ergbeta",
                    "Ergbeta",
                    "Ergbeta",
                    "",
                    "",
                    "Ergbeta",
                    "Ergbeta",
                    "Ergbeta",
                    "",
                    "",
                    "",
                    "",
                    "",
                    "Ergbeta",
                    "Ergbeta",
                    "Ergbeta",
                    "",
                    ""
                };
            // Only its length (23) is used: it sets how many rows the loop walks, so every other
            // array needs at least that many entries.
            string[] konvexKey = {
                    "ErgGEskf_ok",
                    "ErgGEskf_ok",
                    "ErgGEskf_ok",
                    "ErgGEskf_ok",
                    "ErgGEskf_ok",
                    "ErgGEskf_ok",
                    "ErgGEskf_ok",
                    "ErgGEsi_ok",
                    "ErgGEsi_ok",
                    "ErgGEsk_ok",
                    "ErgGEsk_ok",
                    "ErgAa_ok",
                    "ErgV",
                    "ErgV_Verhalten",
                    "ErgN",
                    "ErgN_Verhalten",
                    "ErgMx",
                    "ErgMx_Verhalten",
                    "ErgMy",
                    "ErgMy_Verhalten",
                    "ErgT",
                    "ErgT_Verhalten",
                    "ErgT_Verhalten"
                };
            // Non-empty entries name boolean fields on Ergebnisse. There are 13 empty entries,
            // then indices 13 to 16, four empty entries, then 21 and 22, for 23 in total.
            string[] zeige ={"","","","","","","","","","","","","",
                        "bistBemessungAnhandKF",
                        "bistBemessungAnhandKF",
                        "bistBemessungAnhandKF",
                        "bistBemessungAnhandKF",
                        "","","","",
                        "bistBemessungAnhandKF",
                        "bistBemessungAnhandKF"
                };

            TA2_Calculation.Ergebnisse ergebnisse = _model.TAObject.Ergebnisse;
            for (int i = 0; i < konvexKey.Length; i++)
            {
                System.Data.DataRow dtRow = dtErgebnis.NewRow();
                // Strips "Erg" from the section key before the lookup, e.g. "ErgKräfte" is looked
                // up as "Kräfte".
                dtRow["Bereich"] = Lokalisation.GebeLaenderspezifischenText(bereichKey[i].Replace("Erg", ""), true);
                // Stored as the raw key; this method does not translate it.
                dtRow["Name"] = nameKey[i];
                object wert = null;
                if (einheitKey[i] != "")
                {
                    // GetField finds only a public instance field with exactly this name; when
                    // none exists it returns null and the GetValue call throws, so every non-empty
                    // key must match a field on Ergebnisse.
                    wert = ergebnisse.GetType().GetField(einheitKey[i]).GetValue(ergebnisse);

                }
                if (wert != null)
                {
                    string wertText = wert.ToString();
                    // Only Wandlagerung, Wandart and Concrete get localized enum text; any other
                    // enum, and any non-enum value, keeps its ToString() text, which for numbers
                    // follows the current thread culture.
                    if (wert.GetType().IsEnum)
                    {
                        if (wert.GetType() == typeof(TA2_Calculation.Wandlagerung))
                        {
                            wertText = EnumHelper.GetLocValue((TA2_Calculation.Wandlagerung)wert);
                        }
                        else if (wert.GetType() == typeof(TA2_Calculation.Wandart))
                        {
                            wertText = EnumHelper.GetLocValue((TA2_Calculation.Wandart)wert);
                        }
                        else if (wert.GetType() == typeof(TA2.Concrete))
                        {
                            wertText = EnumHelper.GetLocValue((TA2.Concrete)wert);
                        }
                    }
                    dtRow["Ergebnis"] = wertText;
                }
                dtRow["Einheit"] = Lokalisation.VersucheÜbersetzungInGegebeneKultur(kommentarKey[i],LocalizeDictionary.Instance.Culture);
                // Rows with a zeige entry have Einheit overwritten by an availability text taken
                // from the boolean field, and when it is false Kommentar becomes "-". Example:
                // index 13 reads bistBemessungAnhandKF, and false gives the pV_nicht_vorhanden
                // text.
                if (zeige[i] != "")
                {
                    wert = ergebnisse.GetType().GetField(zeige[i]).GetValue(ergebnisse);

                    // The unboxing cast needs the field to hold exactly a bool; any other type
                    // throws InvalidCastException.
                    bool vorhanden = (Boolean)wert;
                    if (!vorhanden)
                    {
                        dtRow["Einheit"] = Lokalisation.GebeLaenderspezifischenText("pV_nicht_vorhanden", true);
                        dtRow["Kommentar"] = "-";
                    }
                    else
                    {
                        dtRow["Einheit"] = Lokalisation.GebeLaenderspezifischenText("pV_vorhanden", true);
                    }
                }
                // In the sandwich case the 12 Daten rows are still built but not added, leaving
                // the 11 Kräfte rows; & evaluates both sides, which has no side effect here.
                if (_model.TAObject.IstSandwich & bereichKey[i] == "ErgDaten")
                {
                    continue;
                }
                else
                {
                    dtErgebnis.Rows.Add(dtRow);
                }
            }
            return dtErgebnis;
        }

        /// <summary>
        /// Walks up the visual tree from d until it finds an element of type T; returns d itself if
        /// it already is T, and null once the root is passed without a match.
        /// </summary>
        public static T GetParent<T>(DependencyObject d) where T : class
        {
            while (d != null && !(d is T))
                d = VisualTreeHelper.GetParent(d);
            return d as T;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter above raises the
        /// event for its own property.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
