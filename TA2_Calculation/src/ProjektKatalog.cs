using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TA2_Calculation
{
    /// <summary>
    /// Projektweite Listen für Ausdruck und Stückliste; Texte sind Lokalisierungsschlüssel.
    /// </summary>
    public class ProjektKatalog
    {
        /// <summary>Ankerbezeichnung → Gesamtgewicht aller Elemente (× ItemNum) in kg.</summary>
        public Dictionary<string, double> GesamtlisteHorizontalanker { get; } = new Dictionary<string, double>();
        public Dictionary<string, double> GesamtlisteDiagonalanker { get; } = new Dictionary<string, double>();
        public string IsolinkVersion => Assembly.GetEntryAssembly().GetName().Version.ToString();
        /// <summary>Die Grenzzustände, die die Berechnung nachweist, und die Zulassungen der Positionen.</summary>
        public List<string> Bemessungsgrundlagen { get; } = new List<string> { "Grenzzustand_der_Tragfähigkeit", "Grenzzustand_der_Gebrauchstauglichkeit" };
        /// <summary>Die Hinweise aller Vorsatzschichten des Projekts.</summary>
        public List<string> Projekthinweise { get; } = new List<string>();
        /// <summary>Die Fehler aller Vorsatzschichten: ihre Anker sind nicht nachgewiesen.</summary>
        public List<string> HinweiseFuerStueckliste { get; } = new List<string>();

        /// <summary>
        /// Summiert die Ankergewichte nach Bezeichnung, getrennt nach Horizontal- und Diagonalankern; Positionen
        /// ohne Ergebnisse werden vorher berechnet.
        /// </summary>
        public void SummiereProdukteNachBezeichnung(List<PositionsDaten> positionen)
        {
            GesamtlisteHorizontalanker.Clear();
            GesamtlisteDiagonalanker.Clear();
            Bemessungsgrundlagen.RemoveRange(2, Bemessungsgrundlagen.Count - 2);
            Projekthinweise.Clear();
            HinweiseFuerStueckliste.Clear();
            foreach (var p in positionen)
            {
                if (p.Ergebnisse.SindLeer())
                {
                    p.TaBerechnung.Berechne();
                }
                foreach (var v in p.Vorsatzschichten)
                {
                    Addiere(GesamtlisteHorizontalanker, v.Tah, p.ItemNum);
                    Addiere(GesamtlisteDiagonalanker, v.Tad, p.ItemNum);
                }
            }
            Bemessungsgrundlagen.AddRange(positionen.Select(p => "TaRegulation_" + p.ItemNorm).Distinct());
            Projekthinweise.AddRange(positionen.SelectMany(p => p.Vorsatzschichten).SelectMany(v => v.AusgabeWarnListe).Distinct());
            HinweiseFuerStueckliste.AddRange(positionen.SelectMany(p => p.Vorsatzschichten).SelectMany(v => v.AusgabeFehlerListe).Distinct());
        }

        private static void Addiere(Dictionary<string, double> liste, Thermoanker anker, int elemente)
        {
            if (anker.Anzahl == 0)
            {
                return;
            }
            liste.TryGetValue(anker.Bezeichnung, out var gewicht);
            liste[anker.Bezeichnung] = System.Math.Round(gewicht + anker.Anzahl * anker.Gewicht * elemente, 3);
        }
    }
}
