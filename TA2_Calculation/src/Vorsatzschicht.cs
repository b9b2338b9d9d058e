using System.Collections.Generic;
using Cadida.CAD.EngineDWG.Elemente;

namespace TA2_Calculation
{
    /// <summary>
    /// Vorsatzschicht (Vorsatzschale) mit ihrer Einwirkungskombination, ihrer Ankerverteilung und den
    /// Ergebnissen der Berechnung. Alle Vorsatzschichten einer Position haben deren DickeVorsatz.
    /// </summary>
    public class Vorsatzschicht : Stahlbeton
    {
        private EWK _belastung;
        private Ankerverteilung _ankerRaster;

        public Vorsatzschicht()
        {
            Bezeichnung = "Vorsatzschicht";
        }

        /// <summary>Höhe in mm; sie folgt dem Umriss, ein gesetzter Wert (Projektdatei) wird nicht gebraucht.</summary>
        public double Hoehe
        {
            get => Maxxy.Y - Minxy.Y;
            set { }
        }

        public EWK Belastung
        {
            get => _belastung;
            set => Setze(ref _belastung, value);
        }

        public Ankerverteilung AnkerRaster
        {
            get => _ankerRaster;
            set => Setze(ref _ankerRaster, value);
        }

        public List<Verstaerkung> Verstaerkungen { get; set; } = new List<Verstaerkung>();

        #region Ergebnisse der Berechnung
        public Thermoanker Tah { get; internal set; } = new Thermoanker();
        public Thermoanker Tad { get; internal set; } = new Thermoanker();
        /// <summary>Schwerpunkt der Last (Eigengewicht) in mm.</summary>
        public Punkt SchwerPunktLast { get; internal set; } = new Punkt();
        /// <summary>Vorhandene Horizontalanker je m².</summary>
        public double VorhTahAnzM2 { get; internal set; }
        /// <summary>Vorhandene Diagonalanker je m².</summary>
        public double VorhTadAnzM2 { get; internal set; }
        /// <summary>Erforderliche Horizontalanker je m².</summary>
        public double ErfTahAnzM2 { get; internal set; }
        /// <summary>Erforderliche Anzahl Diagonalanker.</summary>
        public int ErfTadAnz { get; internal set; }
        /// <summary>Lokalisierungsschlüssel der Fehler.</summary>
        public List<string> AusgabeFehlerListe { get; internal set; } = new List<string>();
        /// <summary>Lokalisierungsschlüssel der Hinweise.</summary>
        public List<string> AusgabeWarnListe { get; internal set; } = new List<string>();

        internal void SetzeErgebnisseZurueck()
        {
            Tah = new Thermoanker();
            Tad = new Thermoanker();
            SchwerPunktLast = new Punkt();
            VorhTahAnzM2 = 0;
            VorhTadAnzM2 = 0;
            ErfTahAnzM2 = 0;
            ErfTadAnz = 0;
            AusgabeFehlerListe = new List<string>();
            AusgabeWarnListe = new List<string>();
        }
        #endregion

        internal Vorsatzschicht Kopie(EWK belastung, Ankerverteilung ankerRaster)
        {
            var kopie = new Vorsatzschicht();
            kopie.KopiereVon(this);
            kopie.Bewehrungsgrad = Bewehrungsgrad;
            kopie._belastung = belastung;
            kopie._ankerRaster = ankerRaster;
            return kopie;
        }
    }
}
