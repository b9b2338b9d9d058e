/*
 * Checks the anchor calculation against values worked out by hand for one small supported wall,
 * then against changed inputs, a free-hanging layer, overload and the catalogue totals. Every test
 * starts from KleineWand, which builds a fresh position, so the tests share no state. The
 * assertions read results off the layer and its Tah and Tad objects right after setting inputs,
 * with no calculation call in between, so the tests expect every result to follow each input
 * change at once.
 */
using System.Collections.Generic;
using System.Linq;
using Cadida.CAD.EngineDWG.Elemente;
using Newtonsoft.Json;
using TA2;
using TA2_Calculation;
using Xunit;

namespace Isolink.Tests
{
    /// <summary>
    /// Wand von Hand: Vorsatzschicht 1200 × 1000 mm, 100 mm dick (C30/37), 80 mm Dämmung, Tragschicht 180 mm,
    /// gestützt, Karo mit 500 mm Achsabstand und 100 mm Rand → x = 100/600/1100, y = 250/750: 6 Anker auf 1,2 m².
    /// Anker GFK Ø 8: Einbindung 100 − 20 = 80 mm, fbd = 2,25·0,7·0,3·30^(2/3)/1,5 = 3,041 N/mm²,
    /// NRd = π·8·80·3,041 = 6,115 kN; Windsog 1,5·0,65 = 0,975 kN/m² × 0,2 m² = 0,195 kN.
    /// </summary>
    public class BerechnungTests
    {
        /// <summary>
        /// Returns the position and its first facing layer as one object, so changes made through
        /// either reference reach the same layer.
        /// </summary>
        private static (PositionsDaten Position, Vorsatzschicht Schicht) KleineWand()
        {
            var position = new PositionsDaten { IstGestuetzt = true };
            var schicht = position.Vorsatzschichten[0];
            // With a 1200 mm width and 100 mm edges, a 500 mm spacing gives columns at 100, 600
            // and 1100.
            schicht.AnkerRaster.MinAbstTaH = 500;
            schicht.Umrisspunkte = new Umriss(new List<Punkt> { new Punkt(0, 0, 0), new Punkt(1200, 0, 0), new Punkt(1200, 1000, 0), new Punkt(0, 1000, 0) });
            return (position, schicht);
        }

        [Fact]
        public void KleineWandGibtDieVonHandGerechnetenWerte()
        {
            var (position, schicht) = KleineWand();
            var tah = schicht.Tah;

            // Assert.Equal compares the sequences in order, so positions are expected row by row,
            // bottom row first, with x rising within each row.
            Assert.Equal(new[] { (100.0, 250.0), (600.0, 250.0), (1100.0, 250.0), (100.0, 750.0), (600.0, 750.0), (1100.0, 750.0) },
                tah.Positionen.Select(p => (p.X, p.Y)));
            Assert.Equal(500, schicht.AnkerRaster.VorhAchsAbstXhoriz, 6);
            Assert.Equal(250, schicht.AnkerRaster.VorhRandAbstYhoriz, 6);
            // 6 anchors on 1.2 m² gives 6 / 1.2 = 5 anchors per m².
            Assert.Equal(5.0, schicht.VorhTahAnzM2, 6);
            Assert.Equal(1.0, schicht.ErfTahAnzM2, 6);
            // A supported layer needs no diagonal anchors, so the count is zero and the position
            // list is empty.
            Assert.Equal(0, schicht.ErfTadAnz);
            Assert.Empty(schicht.Tad.Positionen);

            Assert.Equal(0.195, tah.EinwirkungZugEnd, 6);
            Assert.Equal(6.115, tah.WiderstandZug, 3);
            // Utilisation is action over resistance: 0.195 / 6.115 ≈ 0.032.
            Assert.Equal(0.195 / 6.115, tah.AuslastungEndZug, 3);
            Assert.True(tah.StatusEndzustand);
            // Bauzustand: 1,35·25·0,1 kN/m² × 0,2 m² gegen Verbund mit fck/2 = 15: π·8·80·1,916 = 3,852 kN.
            Assert.Equal(0.675, tah.EinwirkungZugBauzustand, 6);
            Assert.Equal(3.852, tah.WiderstandZugBauzustand, 3);
            // Dauerverformung: Ecke (100|250) zum Schwerpunkt (600|500) = 559,0 mm; 1e-5·30·559,0 gegen 0,3·1000·80²/(3·60000·8).
            Assert.Equal(559.017, tah.MaxEntfernungVerformungsruhepunkt, 3);
            Assert.Equal(0.1677, tah.EinwirkungDauerVerformung, 4);
            Assert.Equal(1.3333, tah.WiderstandDauerVerformung, 4);
            Assert.Empty(schicht.AusgabeFehlerListe);
            // The summary is a flat list of check key and status pairs; without diagonal anchors
            // only the horizontal pair appears.
            Assert.Equal(new[] { "Nachweis_Horizontalanker", "erfüllt" }, position.Ergebnisse.Zusammenfassung);
            Assert.False(position.Ergebnisse.SindLeer());
            // Serialising TaBerechnung must keep the summary under its property name
            // Zusammenfassung.
            Assert.Contains("\"Zusammenfassung\":[\"Nachweis_Horizontalanker\",\"erfüllt\"]", JsonConvert.SerializeObject(position.TaBerechnung));
        }

        [Fact]
        public void EingabenAendernDieErgebnisse()
        {
            var (position, schicht) = KleineWand();

            position.DickeVorsatz = 150;   // Einbindung 130 mm
            // Resistance grows with bond length: 6.115 · 130 / 80 ≈ 9.937 kN.
            Assert.Equal(6.115 * 130 / 80, schicht.Tah.WiderstandZug, 3);
            schicht.Belastung.Windsog = 1.3;
            // 1.5 · 1.3 = 1.95 kN/m² on the unchanged 0.2 m² per anchor gives 0.39 kN.
            Assert.Equal(0.39, schicht.Tah.EinwirkungZugEnd, 6);

            schicht.AnkerRaster.MinAbstTaH = 300;   // x = 150…1050 (4), y = 200/500/800 (3)
            Assert.Equal(12, schicht.Tah.Positionen.Count);
            // Three gaps of 300 mm leave 1200 − 900 = 300 mm, split as 150 mm on each side.
            Assert.Equal(150.0, schicht.AnkerRaster.VorhRandAbstXhoriz, 6);

            schicht.AnkerRaster.FelderFestgelegtX = 4;
            schicht.AnkerRaster.FelderFestgelegtY = 1;
            schicht.AnkerRaster.PassRaster = RasterTyp.NachReglement;   // x = 100…1100 (5), y = 100/900
            // Four fields across 1000 mm between the 100 mm edges give five columns 250 mm apart;
            // one field in y gives two rows, at 100 and 900, 800 mm apart. That is 5 × 2 = 10
            // anchors.
            Assert.Equal(10, schicht.Tah.Positionen.Count);
            Assert.Equal(250, schicht.AnkerRaster.VorhAchsAbstXhoriz, 6);
            Assert.Equal(800, schicht.AnkerRaster.VorhAchsAbstYhoriz, 6);

            position.DickeVorsatz = 0;   // Einbindung 0 − 20 mm gilt als 0: kein Widerstand
            // A bond length of 0 leaves no resistance, so the final-state check fails and the
            // summary status at index 1 turns to nicht_erfüllt.
            Assert.Equal(0, schicht.Tah.VerbundlaengeVs);
            Assert.False(schicht.Tah.StatusEndzustand);
            Assert.Equal("nicht_erfüllt", position.Ergebnisse.Zusammenfassung[1]);
        }

        [Fact]
        public void FreiHaengendeSchichtBrauchtDiagonalanker()
        {
            var (position, schicht) = KleineWand();
            position.IstGestuetzt = false;

            // Gd = 1,35·2,5·1,2 = 4,05 kN, zwei Tad (Mindestanzahl) unter 45° in Höhe des Schwerpunkts.
            Assert.Equal(2, schicht.ErfTadAnz);
            // Both places sit at the centroid height y = 500, 250 mm either side of the centre x =
            // 600.
            Assert.Equal(new[] { (350.0, 500.0), (850.0, 500.0) }, schicht.Tad.Positionen.Select(p => (p.X, p.Y)));
            // The load is shared by the two anchors and divided by cos 45° for their slope: 4.05 /
            // 1.4142 ≈ 2.864 kN each.
            Assert.Equal(4.05 / (2 * System.Math.Cos(System.Math.PI / 4)), schicht.Tad.EinwirkungZugEnd, 6);
            Assert.True(position.SindDiagonalankerGebraucht());
            Assert.NotEqual("", position.Ergebnisse.DiagAnkBezeichnung);

            // Verstärkung 1200 × 100 × 60 mm: + 25·1,2·0,1·0,06 = 0,18 kN, Gd = 1,35·3,18 = 4,293 kN.
            Verstaerkung verstaerkung = new VerstaerkungRechteck { x = 0, y = 0, Breite = 1200, Hoehe = 100, Dicke = 60 };
            position.FügeHinzuVerstärkung(ref verstaerkung);
            // 4.293 / 1.4142 ≈ 3.036 kN each.
            Assert.Equal(4.293 / (2 * System.Math.Cos(System.Math.PI / 4)), schicht.Tad.EinwirkungZugEnd, 6);

            // Fenster 600 × 800 über die halbe Höhe: beide Plätze liegen darin und rücken 100 mm neben das Fenster.
            Oeffnung fenster = new OeffnungRechteck { x = 300, y = 100, Breite = 600, Hoehe = 800 };
            // The window spans x 300 to 900 and y 100 to 900, so both places at y = 500 fall
            // inside it; they move to 200 and 1000, 100 mm outside its edges.
            position.FügeHinzuÖffnung(ref fenster);
            Assert.Equal(new[] { (200.0, 500.0), (1000.0, 500.0) }, schicht.Tad.Positionen.Select(p => (p.X, p.Y)));
            // The diagonal-anchor pair follows the horizontal pair, so its status is at index 3.
            Assert.Equal(new[] { "Nachweis_Horizontalanker", "erfüllt", "Nachweis_Diagonalanker", "erfüllt" }, position.Ergebnisse.Zusammenfassung);

            // 850 mm breit: Platz ist nur links; ein zweiter Anker am selben Platz zählt nicht.
            ((OeffnungRechteck)fenster).Breite = 850;
            // The right edge is now at 1150, and 100 mm beyond it is 1250, past the 1200 mm
            // outline; only the left place at 200 is left.
            Assert.Equal(new[] { (200.0, 500.0) }, schicht.Tad.Positionen.Select(p => (p.X, p.Y)));
            Assert.Equal("nicht_erfüllt", position.Ergebnisse.Zusammenfassung[3]);
        }

        [Fact]
        public void UeberlasteteAnkerMeldenStatusFalschUndWarnung()
        {
            var (position, schicht) = KleineWand();
            schicht.Belastung.Windsog = 40;   // 60 kN/m² × 0,2 m² = 12 kN > 6,115 kN

            // An action of 12 kN against a resistance of 6.115 kN fails both the final-state check
            // and the distribution check.
            Assert.False(schicht.Tah.StatusEndzustand);
            Assert.False(schicht.Tah.StatusVerteilung);
            Assert.Contains("NachweisGZTendzustand", schicht.AusgabeFehlerListe);
            Assert.Contains("minAnzahlJem2Wandfläche", schicht.AusgabeWarnListe);
            Assert.Contains("nicht_erfüllt", position.Ergebnisse.Zusammenfassung);
        }

        [Fact]
        public void KatalogSummiertGewichteMalElementanzahl()
        {
            var (position, schicht) = KleineWand();
            position.ItemNum = 3;
            var katalog = new ProjektKatalog();

            // The copy made by the PositionsDaten constructor keeps ItemNum 3, so the totals count
            // 6 anchors × 3 elements × 2 positions = 36.
            katalog.SummiereProdukteNachBezeichnung(new List<PositionsDaten> { position, new PositionsDaten(position) });

            // Ø 8, Länge 80 + 80 + 160 = 320 mm, 2000 kg/m³: 0,03217 kg je Anker; 6 Anker × 3 Elemente × 2 Positionen.
            Assert.Equal("Tah d80/320", schicht.Tah.Bezeichnung);
            // 50.265482 mm² is π · 4², the cross-section of Ø 8. Multiplied by 320 mm this gives
            // 16085 mm³, and at 2e-6 kg per mm³ that is 0.03217 kg; × 36 ≈ 1.158 kg, stored under
            // the anchor's designation.
            Assert.Equal(System.Math.Round(36 * 50.265482 * 320 * 2e-6, 3), katalog.GesamtlisteHorizontalanker["Tah d80/320"], 3);
            Assert.Empty(katalog.GesamtlisteDiagonalanker);
        }
    }
}
