using System.Collections.Generic;

namespace TA2_Calculation
{
    /// <summary>
    /// Zusammengefasste Ergebnisse einer Position für Ergebnisfenster, Zusammenfassung, Stückliste und Ausdruck.
    /// Die Erg…-Werte sind öffentliche Felder, weil das Ergebnisfenster sie mit GetField liest.
    /// </summary>
    public class Ergebnisse
    {
        /// <summary>Lagerung der Wand (Wandlagerung).</summary>
        public object ErgEinheitl;
        /// <summary>Maßgebende Flächenlast senkrecht zur Vorsatzschicht in kN/m².</summary>
        public object ErgEinheitFl;
        /// <summary>Maßgebende Zugkraft eines Horizontalankers in kN.</summary>
        public object ErgEinheitF;
        /// <summary>Maßgebendes Moment eines Horizontalankers aus Gewicht in kNm.</summary>
        public object ErgEinheitM;
        /// <summary>Maßgebende Temperaturdifferenz in K.</summary>
        public object ErgEinheitT;
        /// <summary>True, wenn die Bemessung anhand der berechneten Kräfte vorliegt.</summary>
        public bool bistBemessungAnhandKF;

        /// <summary>Lokalisierungsschlüssel des Gesamturteils.</summary>
        public List<string> Zusammenfassung { get; } = new List<string>();
        public Wandart ArtWand { get; internal set; }
        public Wandlagerung LagerungWand { get; internal set; }
        public string HorizAnkBezeichnung { get; internal set; } = "";
        /// <summary>Gewicht aller Horizontalanker der Position in kg.</summary>
        public double HorizAnkGew { get; internal set; }
        /// <summary>"" ohne Diagonalanker.</summary>
        public string DiagAnkBezeichnung { get; internal set; } = "";
        /// <summary>Gewicht aller Diagonalanker der Position in kg.</summary>
        public double DiagAnkGew { get; internal set; }

        /// <summary>True, solange keine Berechnung Ergebnisse eingetragen hat.</summary>
        public bool SindLeer()
        {
            return !bistBemessungAnhandKF;
        }
    }
}
