/*
 * Tests how PositionsDaten keeps its parts consistent: facing layers pointing at load combinations
 * and anchor layouts, openings and reinforcements assigned to the layers that contain them,
 * independent copies, and when BerechnungAktualisiert is raised. Each test starts from a new
 * position, which by the assertions already holds one facing layer, one load combination and one
 * anchor layout.
 */
using System.Collections.Generic;
using Cadida.CAD.EngineDWG.Elemente;
using TA2;
using TA2_Calculation;
using Xunit;

namespace Isolink.Tests
{
    public class PositionsDatenTests
    {
        [Fact]
        public void GeloeschteEwkUndAnkerverteilungWerdenInDenSchichtenErsetzt()
        {
            var position = new PositionsDaten();
            var ewk = new EWK();
            var ankerverteilung = new Ankerverteilung();
            position.Einwirkungskombinationen.Add(ewk);
            position.Ankeranordnungen.Add(ankerverteilung);
            var schicht = new Vorsatzschicht();
            // The added layer is expected to take the first combination and layout and as many
            // outline points as the bearing layer, not the ewk and layout just added.
            position.FügeHinzuVorsatzschicht(ref schicht);

            // The default layer plus the added one.
            Assert.Equal(2, position.Vorsatzschichten.Count);
            Assert.Same(position.Einwirkungskombinationen[0], schicht.Belastung);
            Assert.Same(position.Ankeranordnungen[0], schicht.AnkerRaster);
            Assert.Equal(position.Tragschicht.Umrisspunkte.PunktenList.Count, schicht.Umrisspunkte.PunktenList.Count);

            schicht.Belastung = ewk;
            schicht.AnkerRaster = ankerverteilung;
            // Once the entry a layer uses is deleted, the layer is expected to fall back to the
            // first entry of the list.
            Assert.True(position.LoescheEinwirkungskombination(ewk));
            Assert.True(position.LoescheAnkerraster(ankerverteilung));
            Assert.Same(position.Einwirkungskombinationen[0], schicht.Belastung);
            Assert.Same(position.Ankeranordnungen[0], schicht.AnkerRaster);

            // Die letzte Kombination und Ankerverteilung bleiben, Unbekanntes wird nicht gelöscht.
            Assert.False(position.LoescheEinwirkungskombination(position.Einwirkungskombinationen[0]));
            // This layout was already deleted above, so a second delete returns false.
            Assert.False(position.LoescheAnkerraster(ankerverteilung));
        }

        [Fact]
        public void OeffnungenUndVerstaerkungenGehoerenDenSchichtenDieSieEnthalten()
        {
            var position = new PositionsDaten();
            var vorsatzschicht = position.Vorsatzschichten[0];
            Oeffnung innen = new OeffnungRechteck { x = 1000, y = 500, Breite = 1000, Hoehe = 1200 };
            // This opening reaches x 6500, and the test expects it in no layer list.
            Oeffnung aussen = new OeffnungRechteck { x = 5500, y = 500, Breite = 1000, Hoehe = 1200 };
            Oeffnung nurTragschicht = new OeffnungRechteck { x = 3000, y = 500, Breite = 500, Hoehe = 500, Zuweisung = SchichtZuweisung.Tragschicht };
            Verstaerkung verstaerkung = new VerstaerkungRechteck { x = 0, y = 2500, Breite = 6000, Hoehe = 500, Dicke = 50 };
            position.FügeHinzuÖffnung(ref innen);
            position.FügeHinzuÖffnung(ref aussen);
            position.FügeHinzuÖffnung(ref nurTragschicht);
            position.FügeHinzuVerstärkung(ref verstaerkung);

            Assert.Equal(new[] { innen }, vorsatzschicht.Oeffnungen);
            // Assert.Equal checks order, so the bearing-layer-only opening is expected first even
            // though it was added last.
            Assert.Equal(new[] { nurTragschicht, innen }, position.Tragschicht.Oeffnungen);
            Assert.Equal(new[] { verstaerkung }, vorsatzschicht.Verstaerkungen);

            // Deleting an opening or reinforcement removes it from every layer; deleting the same
            // opening again returns false.
            Assert.True(position.LoescheOeffnung(innen));
            Assert.True(position.LoescheVerstaerkung(verstaerkung));
            Assert.False(position.LoescheOeffnung(innen));
            Assert.Empty(vorsatzschicht.Oeffnungen);
            Assert.Empty(vorsatzschicht.Verstaerkungen);
            Assert.Equal(new[] { nurTragschicht }, position.Tragschicht.Oeffnungen);
        }

        [Fact]
        public void VerschobeneOeffnungGehoertDerSchichtInDerSieNunLiegt()
        {
            // Wand 3,0 × 2,5 m aus zwei Vorsatzschichten von je 1,5 m Breite, Fenster 0,6 × 0,8 m.
            var position = new PositionsDaten();
            var links = position.Vorsatzschichten[0];
            links.Umrisspunkte = new Umriss(new List<Punkt> { new Punkt(0, 0, 0), new Punkt(1500, 0, 0), new Punkt(1500, 2500, 0), new Punkt(0, 2500, 0) });
            var rechts = new Vorsatzschicht { Umrisspunkte = new Umriss(new List<Punkt> { new Punkt(1500, 0, 0), new Punkt(3000, 0, 0), new Punkt(3000, 2500, 0), new Punkt(1500, 2500, 0) }) };
            position.FügeHinzuVorsatzschicht(ref rechts);
            Oeffnung fenster = new OeffnungRechteck { x = 450, y = 850, Breite = 600, Hoehe = 800 };
            position.FügeHinzuÖffnung(ref fenster);

            ((OeffnungRechteck)fenster).x = 1950;   // links 3,75 m² statt 3,75 − 0,48 = 3,27 m²
            // No re-add call: changing x on the shared opening object is expected to move it to
            // the layer that now contains it.
            Assert.Empty(links.Oeffnungen);
            Assert.Equal(new[] { fenster }, rechts.Oeffnungen);
            // The left layer is 1.5 × 2.5 = 3.75 m² with nothing deducted.
            Assert.Equal(links.Tah.Positionen.Count / 3.75, links.VorhTahAnzM2, 6);
        }

        [Fact]
        public void KopieIstUnabhaengigUndVerweistAufEigeneListen()
        {
            var quelle = new PositionsDaten { DickeDaemm = 120 };
            var ewk = new EWK();
            quelle.Einwirkungskombinationen.Add(ewk);
            quelle.Vorsatzschichten[0].Belastung = ewk;
            Oeffnung oeffnung = new OeffnungRechteck { x = 1000, y = 500, Breite = 1000, Hoehe = 1200 };
            quelle.FügeHinzuÖffnung(ref oeffnung);
            var ereignisse = 0;
            quelle.BerechnungAktualisiert += (s, e) => ereignisse++;

            var kopie = new PositionsDaten(quelle);
            var schicht = kopie.Vorsatzschichten[0];

            Assert.Equal(120, kopie.DickeDaemm);
            Assert.NotSame(quelle.Vorsatzschichten[0], schicht);
            // The added ewk sits at index 1, after the default one; the copied layer must point at
            // the copy's own entry, not at the source object.
            Assert.Same(kopie.Einwirkungskombinationen[1], schicht.Belastung);
            Assert.Same(kopie.Ankeranordnungen[0], schicht.AnkerRaster);
            // Openings are copied as new objects, and the copied layer holds those copies.
            Assert.NotSame(oeffnung, kopie.Oeffnungen[0]);
            Assert.Same(kopie.Oeffnungen[0], schicht.Oeffnungen[0]);

            kopie.DickeDaemm = 100;
            kopie.Einwirkungskombinationen[1].Winddruck = 2;
            kopie.Tragschicht.Umrisspunkte.PunktenList[1].X = 5000;
            // Changes to the copy raise no event on the source, and the checks below show that the
            // source values and the shared default outline stay unchanged.
            Assert.Equal(0, ereignisse);
            Assert.Equal(120, quelle.DickeDaemm);
            Assert.Equal(0.65, ewk.Winddruck);
            Assert.Equal(6000, quelle.Tragschicht.Umrisspunkte.PunktenList[1].X);
        }

        [Fact]
        public void BerechnungAktualisiertNurBeiEchterAenderungUndNichtWennAbgemeldet()
        {
            var position = new PositionsDaten();
            var ereignisse = 0;
            position.BerechnungAktualisiert += (s, e) => ereignisse++;

            // Assigning a value a property already holds is expected to raise no event.
            position.DickeDaemm = position.DickeDaemm;
            position.Vorsatzschichten[0].Belastung = position.Einwirkungskombinationen[0];
            position.Ankeranordnungen[0].PassRaster = position.Ankeranordnungen[0].PassRaster;
            Assert.Equal(0, ereignisse);

            // Five real changes on the position, a layer, a combination, a layout and an outline
            // raise exactly one event each.
            position.DickeDaemm += 10;
            position.Tragschicht.Dicke = 200;
            position.Einwirkungskombinationen[0].Winddruck = 1;
            position.Ankeranordnungen[0].PassRaster = RasterTyp.Ohne;
            position.Vorsatzschichten[0].Umrisspunkte.PunktenList = new List<Punkt> { new Punkt(0, 0, 0), new Punkt(3000, 0, 0), new Punkt(3000, 3000, 0) };
            Assert.Equal(5, ereignisse);

            // While events are off, changes raise nothing; switching them back on raises one event
            // for all of them.
            position.MeldeEreignisseAb();
            position.DickeVorsatz = 120;
            position.IstSandwich = false;
            Assert.Equal(5, ereignisse);
            position.MeldeEreignisseAn();
            Assert.Equal(6, ereignisse);
            // The facing thickness set on the position also reaches the layer's Dicke.
            Assert.Equal(120, position.Vorsatzschichten[0].Dicke);
        }
    }
}
