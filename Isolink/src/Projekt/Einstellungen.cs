/*
 * Holds the project state shared by the whole application and moves it between the calculation
 * model, XML files and a JSON upload. VorsatzschichtItem copies facing-layer data out of and back
 * into a TA2_Calculation.Vorsatzschicht. It stores the chosen load combination and anchor layout
 * as positions in the PositionsDaten lists rather than as object references, so ReadFrom and
 * WriteInto must be given lists in the same order. Serialisierung reads and writes a Projekt as
 * XML, reports every failure through Fehler.Info, and returns null when loading fails. The static
 * Einstellungen class creates the shared Projekt on first access, replaces it on load, and
 * remembers the path last saved to. Blob builds a JSON snapshot of the project, settings and
 * positions and uploads it under a new random name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.Logbuch;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Ixlavio.Global.BlobSASClient;
using TA2;
using TA2_Calculation;
using Datei = Sollavex.Gemeinsam.Allgemein.Datei;

#region DefaultDatei

/// <summary>
/// Der Namensraum der Datei <code>Einstellungen.cs</code> für die Anwendung <i>Isolink</i>
/// </summary>
namespace Isolink.Projekt
{
    /// <summary>
    /// Die Struktur der zu einem Projekt gehörenden Vorsatzschicht(en)
    /// </summary>
    [XmlRoot("Projekt", Namespace = "Isolink.Projekt", IsNullable = false)]
    public class VorsatzschichtItem : EigenschaftenBasic
    {
        /// <summary>
        /// Die  Liste der die Vorsatzschicht(en) beschreibenden Punkte
        /// </summary>
        public List<PunktItem> UmrissListe { get; set; }
        /// <summary>
        /// Ein neues <see cref="VorsatzschichtItem"/> erzeugen
        /// </summary>
        public VorsatzschichtItem()
        {
            // Each key must be the exact name of a public property of Vorsatzschicht, because
            // ReadFrom and WriteInto look it up with GetProperty, which returns null for an
            // unknown name.
            EigenschaftenKeysArray = new[]{
                nameof(TA2_Calculation.Vorsatzschicht.Hoehe),
                nameof(TA2_Calculation.Vorsatzschicht.Bezeichnung)
            };
            // ReadFrom and WriteInto only append to lists, never clear them, so both expect a
            // fresh, empty target.
            UmrissListe = new List<PunktItem>();
        }
        /// <summary>
        /// Liest die Einwirkungsdefinitionen aus dem TA-Daten-Modul ein.
        /// </summary>
        /// <param name="vorsatzschicht">Die Vorsatzschichtdefinition</param>
        /// <param name="pData">Die Positionsdaten</param>
        public void ReadFrom(TA2_Calculation.Vorsatzschicht vorsatzschicht, TA2_Calculation.PositionsDaten pData)
        {
            Name = vorsatzschicht.Bezeichnung;
            // A null property value is skipped, so an entry already in Eigenschaften keeps its
            // earlier value.
            foreach (var key in EigenschaftenKeysArray)
            {
                var property = vorsatzschicht.GetType().GetProperty(key);
                var value = property.GetValue(vorsatzschicht, null);
                if (value != null)
                { Eigenschaften[key] = value;}
            }
            // Die Indizes ermitteln
            Eigenschaften[nameof(TA2_Calculation.Stahlbeton.BelastungIndex)] = GetEWKListenIndex(vorsatzschicht.Belastung, pData.Einwirkungskombinationen);
            Eigenschaften[nameof(TA2_Calculation.Stahlbeton.AnkerverteilungIndex)] = GetAnkerVerteilungListenIndex(vorsatzschicht.AnkerRaster, pData.Ankeranordnungen);

            // Each outline point is copied into its own PunktItem, keeping the order of
            // PunktenList.
            for (int i = 0; i < vorsatzschicht.Umrisspunkte.PunktenList.Count; i++)
            {
                var uP = new PunktItem();
                uP.ReadFrom(vorsatzschicht.Umrisspunkte.PunktenList[i]);
                UmrissListe.Add(uP);
            }
        }
        /// <summary>
        /// Linear search by reference identity, so a distinct object with equal values does not
        /// match. The first match wins, and an empty list gives -1. A null selEWK matches the first
        /// null entry, because ReferenceEquals(null, null) is true.
        /// </summary>
        private int GetEWKListenIndex(TA2_Calculation.EWK selEWK, List<TA2_Calculation.EWK> listeEWK)
        {
            for (int i = 0; i < listeEWK.Count; i++)
            {
                if(ReferenceEquals(selEWK, listeEWK[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same reference-identity search as GetEWKListenIndex, applied to the anchor layouts.
        /// </summary>
        private int GetAnkerVerteilungListenIndex(TA2_Calculation.Ankerverteilung selAV, List<TA2_Calculation.Ankerverteilung> listeAV)
        {
            for (int i = 0; i < listeAV.Count; i++)
            {
                if (ReferenceEquals(selAV, listeAV[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Ändert die mit dieser Einstellung korrespondierenden Parameter im TA-Berechnungsobjekt.
        /// </summary>
        public void WriteInto(ref TA2_Calculation.Vorsatzschicht vorsatzschicht, TA2_Calculation.PositionsDaten pData)
        {
            // Only non-null values are written. SetValue needs a value assignable to the
            // property's type, so what ReadFrom stored is what fits.
            foreach (var key in EigenschaftenKeysArray)
            {
                Eigenschaften.TryGetValue(key, out var value);
                if (value != null)
                {
                    var property = vorsatzschicht.GetType().GetProperty(key);
                    property.SetValue(vorsatzschicht, value, null);
                }
            }
            // Indizes holen
            var ewkIndex = (int)Eigenschaften[nameof(TA2_Calculation.Stahlbeton.BelastungIndex)];
            vorsatzschicht.Belastung = pData.Einwirkungskombinationen[ewkIndex];
            var ankerVerteilungIndex = (int)Eigenschaften[nameof(TA2_Calculation.Stahlbeton.AnkerverteilungIndex)];
            vorsatzschicht.AnkerRaster = pData.Ankeranordnungen[ankerVerteilungIndex];

            //Umrissliste   ggf. wichtig für Vorsatzschichten, die von der Wand abweichende Höhe haben
            for (var i = 0; i < UmrissListe.Count; i++)
            {
                var uP = new Cadida.CAD.EngineDWG.Elemente.Punkt();
                UmrissListe[i].WriteInto(ref uP);
                vorsatzschicht.Umrisspunkte.PunktenList.Add(uP);
            }
        }
    }
}

/// <summary>
/// Der Namensraum der Datei <code>Einstellungen.cs</code> für die Anwendung <i>Isolink</i>
/// </summary>
namespace Isolink.Projekt
{
    /// <summary>
    /// Die im Bauprojekt verwendeten Einstellungen
    /// </summary>
    public class Serialisierung
    {
        /// <summary>
        /// Einstellungen aus einer Datei im XML-Format ins aktuelle Projekt laden
        /// </summary>
        /// <param name="dateiName">
        /// Der absolute Name der zu ladenden XML-Datei
        /// </param>
        /// <remarks>
        /// Schlägt das Laden der Datei fehl, so wird null zurückgegeben.
        /// </remarks>
        public Projekt Lade(string dateiName)
        {
            // Stays null when any exception is caught below, so callers get null for a failed
            // load.
            Projekt result = null;
            try
            {
                var x = new System.Xml.Serialization.XmlSerializer(typeof(Projekt));

                // Unknown elements and attributes do not stop deserialization; each one is only
                // reported through the handlers.
                x.UnknownNode += UnbekannterKnoten;
                x.UnknownAttribute += UnbekanntesAttribute;

                // The using block closes the file even when Deserialize throws.
                using (var f = new FileStream(dateiName, FileMode.Open, FileAccess.Read))
                {
                    result = (Projekt)x.Deserialize(f);
                }
            }
            catch (IOException xmlEx)
            {
                Fehler.Info(Properties.Resources.Projekt_Lade_Ausnahme,
                       xmlEx, true);
            }
            catch (Exception ex)
            {
                Fehler.Info(Properties.Resources.Projekt_Lade_Fehler, ex, true);
            }

            return result;
        }


        /// <summary>
        /// Einstellungen in der aktuellen Datei speichern.
        /// </summary>
        /// <param name="dateiName">
        /// Der absolute Name der XML-Datei
        /// </param>
        public void Speichere(string dateiName, Projekt projekt)
        {
            try
            {
                // XmlSerializer signals serialization problems with InvalidOperationException,
                // which the first catch separates from all other failures. StreamWriter overwrites
                // an existing file.
                var x = new System.Xml.Serialization.XmlSerializer(typeof(Projekt));
                using TextWriter w = new StreamWriter(dateiName);

                x.Serialize(w, projekt);
                w.Close();
            }
            catch (InvalidOperationException xmlEx)
            {
                Fehler.Info(Properties.Resources.Projekt_Speichere_Ausnahme, xmlEx, true);
            }
            catch (Exception ex)
            {
                Fehler.Info(Properties.Resources.Projekt_Speichere_Fehler, ex, true);
            }
        }

        #region Helfer

        /// <summary>
        /// Unbekannter XML-Element Behandler
        /// </summary>
        /// <param name="sender">Der Auslöser des Ereignisses</param>
        /// <param name="e">Informationen über das Ereignis</param>
        protected void UnbekannterKnoten(object sender, System.Xml.Serialization.XmlNodeEventArgs e)
        {
            // The node's name and text are appended to the resource message, separated by three
            // spaces.
            Fehler.Info(Properties.Resources.Projekt_XMLKnotenFehler + e.Name + "   " + e.Text);
        }

        /// <summary>
        /// Unbekannter XML-Attributbehandler
        /// </summary>
        /// <param name="sender">Der Auslöser des Ereignisses</param>
        /// <param name="e">Informationen über das Ereignis</param>
        protected void UnbekanntesAttribute(object sender, System.Xml.Serialization.XmlAttributeEventArgs e)
        {
            // The attribute's name and value are appended to the resource message as name=value.
            var attr = e.Attr;
            Fehler.Info(Properties.Resources.Projekt_XMLAttributFehler + attr.Name +
                        "=" + attr.Value + "'");
        }

        #endregion
    }

    #region Statische Funktionen
    /// <summary>
    /// Einstellungen der Applikationen verwalten 
    /// </summary>
    /// <remarks>
    /// Die im statischen Einstellungen gelten immer für das gesamte aktuell genutzte Projekt. 
    /// Ihre Persistenz wird über den projekteigenen XmlSerializer sichergestellt.
    /// </remarks>
    internal static class Einstellungen
    {

        #region Felder
        #region DateiEndung
        /// <summary>
        /// Dateiendung des Isolink-Projekts  
        /// </summary>
        public static string DateiEndung = "isolink";
        #endregion

        #region DateiName
        /// <summary>
        /// Der Dateiname der aktuellen Projektdatei
        /// </summary>
        public static string DateiName = "";
        #endregion

        #region Projekt
        /// <summary>
        /// Null until the Projekt getter runs, and null again after a load that failed. The getter
        /// then hands out a new, blank Projekt.
        /// </summary>
        private static Projekt _projekt;
        /// <summary>
        /// <see cref="Projekt"/>
        /// dient als Container aller für das Projekt definierten Eigenschaften.
        /// </summary>
        public static Projekt Projekt
        {
            get
            {
                if (_projekt == null)
                {
                    _projekt = new Projekt();
                }
                return _projekt;
            }
        }
        #endregion
        #region DateiPfadOhneEndung
        /// <summary>
        /// Der Dateipfad ohne die Endung .Isolink
        /// </summary> 
        public static string DateiPfadOhneEndung
            {
            get
            {  string dateiPfadOhneEndung = DateiName.Replace(Properties.Settings.Default.SicherheitsDateiSubstring + "_" + DateiEndung, "");
               dateiPfadOhneEndung = dateiPfadOhneEndung.Replace("." +DateiEndung, "");
               return dateiPfadOhneEndung;
            }
        }
        #endregion
        #endregion
        #region Methoden

        #region Lade
        /// <summary>
        /// Lädt die Projektvorlage
        /// </summary>
        private static void Lade()
        {
            var s = new Serialisierung();

            // The template path from the settings is resolved by Datei.LöseVerzeichnis, and the
            // loaded project replaces the current one; a failed load leaves _projekt null.
            var path = Datei.LöseVerzeichnis(Properties.Settings.Default.ProjektVorlageDatei);

            _projekt = s.Lade(path);
        }
        #endregion

        #region Speichere
        /// <summary>
        /// Speichert die Einstellungen in der angegebenen Datei
        /// </summary>
        public static void SpeichereUnter(string dateiName)
        {
            // The backing field is used directly, so the getter's lazy creation does not run here.
            var s = new Serialisierung();

            s.Speichere(dateiName, _projekt);
            // Speichere handles its own exceptions, so DateiName takes the new path whether or not
            // writing succeeded.
            DateiName = dateiName;
        }
        #endregion

        #region Blob
        //Blob 
        static public void Blob(ObservableCollection<PositionsDaten> Positions, bool dataSaved, string BlobEvent)
        {
            // "D" plus a new GUID plus ".json" gives a different blob name on every call.
            Guid guid = Guid.NewGuid();
            var guidORG = "D" + guid.ToString() + ".json";
            byte[] data;
            try
            {
                var client = new SASClient("<storage-account>", "<sas-token>", "<container-name>");
                
                var proj = Projekt;
                // An empty project is replaced by a new one holding one default Position, so the
                // uploaded JSON always has one position entry.
                if (Projekt.PositionsListe.Count <= 0)
                {
                    proj = new Projekt();
                    proj.PositionsListe.Add(new Position());
                }
                var json = JsonConvert.SerializeObject(proj, new JsonConverter[] { new StringEnumConverter() });
                JObject jsonSerialized = JObject.Parse(json);
                Dictionary<string, string> properties = new Dictionary<string, string>();
                // Every application setting is copied as a string into a nested "Settings" object.
                foreach (System.Configuration.SettingsProperty item in Properties.Settings.Default.Properties)
                {
                    properties[item.Name] = Properties.Settings.Default[item.Name].ToString();
                }
                json = JsonConvert.SerializeObject(properties);
                jsonSerialized["Settings"] = JObject.Parse(json);

                // The serialized project's "PositionsListe" array is indexed by the position of each
                // entry in Positions, so both lists are expected to line up. Several per-position
                // fields are blanked, and TaBerechnung is replaced with the serialized CalcMain of
                // the matching PositionsDaten.
                for (int i = 0; i < Positions.Count; i++)
                {
                    PositionsDaten posDaten = Positions[i];
                    CalcMain posCalcMain = posDaten.TaBerechnung;
                    var jsonPosition = JsonConvert.SerializeObject(posCalcMain, new JsonConverter[] { new StringEnumConverter() });
                    JObject jsonPositionSerialized = JObject.Parse(jsonPosition);
                    jsonSerialized["PositionsListe"][i]["Speicherpfad"] = "";
                    jsonSerialized["PositionsListe"][i]["narrowDownTemp"] = "";
                    jsonSerialized["PositionsListe"][i]["MauerTempDaten"] = "";
                    jsonSerialized["PositionsListe"][i]["selectedOED"] = "";
                    jsonSerialized["PositionsListe"][i]["AlternativeNachweiseTempDaten"] = "";
                    jsonSerialized["PositionsListe"][i]["alternativeNachweisTemp"] = "";
                    jsonSerialized["PositionsListe"][i]["TaBerechnung"] = jsonPositionSerialized;
                }

                jsonSerialized["Time"] = DateTime.Now.ToString();
                jsonSerialized["guid"] = Environment.UserDomainName;
                // "Version" holds whether the upper-cased domain name contains a fixed marker, not
                // an assembly version.
                jsonSerialized["Version"] = Environment.UserDomainName.ToUpper().Contains("SOLLAVEX");
                jsonSerialized["OSVersion"] = Environment.OSVersion.VersionString;
                jsonSerialized["AssemblyVersion"] = typeof(Einstellungen).Assembly.GetName().Version.ToString();
                jsonSerialized["PC_64bit"] = Environment.Is64BitOperatingSystem.ToString();
                jsonSerialized["DataSaved"] = dataSaved;
                jsonSerialized["Blobevent"] = BlobEvent;
                jsonSerialized["SettingsGUID"] = Properties.Settings.Default.SettingsGUID;
           

                json = JsonConvert.SerializeObject(jsonSerialized, Formatting.None);
                data = Encoding.UTF8.GetBytes(json);
                // These ServicePointManager settings are process-wide and stay in force for every
                // later connection made through it.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
           

                client.UploadData(guidORG, data);
         

            }
            catch (Exception)
            {
               
            }
        }

        #endregion
        /// <summary>
        /// Lädt ein vorhandenes .isolink-Projekt
        /// </summary>
        public static void LadeEigenesProjekt(string pfad)
        {
            var s = new Serialisierung();

            // Replaces the current project; a failed load leaves _projekt null, and the getter
            // then creates a blank one. DateiName is not changed here.
            _projekt = s.Lade(pfad);
        }
        #endregion
    }
    #endregion // Statische Funktionen
}
#endregion
