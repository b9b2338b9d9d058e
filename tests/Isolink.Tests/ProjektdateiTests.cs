/*
 * Round-trips positions through the project file: a PositionsDaten is read into a Position, put
 * into a Projekt, saved by Serialisierung and loaded again, then written back into a fresh
 * PositionsDaten. Werte turns all parts into text through reflection, so any value that is lost or
 * changed shows up as a string difference. Writing back always runs in the order events off,
 * WriteInto, events on, so the position is filled without events first and the switch back on is
 * then followed by one calculation. Temporary files get a GUID name in the temp folder and are
 * deleted after loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cadida.CAD.EngineDWG.Elemente;
using Isolink.Projekt;
using Ixlavio.Common.Geometrie;
using Sollavex.Gemeinsam.Logbuch;
using TA2;
using TA2_Calculation;
using Xunit;

namespace Isolink.Tests
{
    // Teilt die Sammlung mit den anderen Tests, die das statische Logbuch umstellen.
    [Collection("Logbuch")]
    public class ProjektdateiTests
    {
        [Fact]
        public void GespeichertesProjektKommtMitGleichenEingabenUndErgebnissenZurueck()
        {
            // One sandwich wall with a second layer, an opening and a reinforcement, and one
            // element wall that is not a sandwich.
            var quellen = new[] { Sandwichwand(), Elementwand() };
            var projekt = new Isolink.Projekt.Projekt { Version = "1.0.0.50" };
            foreach (var quelle in quellen)
            {
                var position = new Position();
                position.ReadFrom(quelle);
                projekt.PositionsListe.Add(position);
            }
            var datei = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".isolink");
            var serialisierung = new Serialisierung();

            serialisierung.Speichere(datei, projekt);
            var geladen = serialisierung.Lade(datei);
            // The file is deleted only after Lade has read it.
            File.Delete(datei);

            Assert.Equal(2, geladen.PositionsListe.Count);
            for (int i = 0; i < quellen.Length; i++)
            {
                // Wie Model.LadeProjektAusXML: füllen ohne Ereignisse, danach einmal rechnen.
                var position = new PositionsDaten();
                position.MeldeEreignisseAb();
                geladen.PositionsListe[i].WriteInto(ref position);
                position.MeldeEreignisseAn();
                // Inputs and results are compared as joined text, position by position in list
                // order.
                Assert.Equal(Werte(quellen[i]), Werte(position));
            }
        }

        [Fact]
        public void VonHandGesetzteAnkerEinerVerteilungOhneKommenMitDerDateiZurueck()
        {
            // Ohne behält das erzeugte Raster; wie im CAD wird ein Anker gelöscht und einer verschoben.
            var quelle = new PositionsDaten { ItemName = "H1" };
            var raster = quelle.Ankeranordnungen[0];
            // With Ohne the generated anchors stay in TahPositionen and can be edited below.
            raster.PassRaster = RasterTyp.Ohne;
            raster.TahPositionen.RemoveAt(0);
            // The new first anchor is moved 50 mm in x.
            raster.TahPositionen[0] = new PunktS(raster.TahPositionen[0].X + 50, raster.TahPositionen[0].Y, 0);
            quelle.IstGeaendert = true;
            var position = new Position();
            position.ReadFrom(quelle);
            var projekt = new Isolink.Projekt.Projekt { Version = "1.0.0.50" };
            projekt.PositionsListe.Add(position);
            var datei = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".isolink");
            new Serialisierung().Speichere(datei, projekt);

            // Wie Projekt öffnen: die Datei wird das Projekt der Einstellungen (deren Version AnkerItem liest),
            // dann füllt Model.LadeProjektAusXML die Position daraus.
            var einstellungen = typeof(Position).Assembly.GetType("Isolink.Projekt.Einstellungen");
            einstellungen.GetMethod("LadeEigenesProjekt").Invoke(null, new object[] { datei });
            var geladen = (Isolink.Projekt.Projekt)einstellungen.GetProperty("Projekt").GetValue(null);
            File.Delete(datei);
            var ziel = new PositionsDaten();
            ziel.MeldeEreignisseAb();
            geladen.PositionsListe[0].WriteInto(ref ziel);
            ziel.MeldeEreignisseAn();

            Assert.Equal(RasterTyp.Ohne, ziel.Ankeranordnungen[0].PassRaster);
            // Ensures the source really has anchors, so the equality below cannot pass on two
            // empty strings.
            Assert.NotEmpty(quelle.Vorsatzschichten[0].Tah.Positionen);
            Assert.Equal(Anker(quelle), Anker(ziel));
        }

        [Fact]
        public void EintraegeMitFehlendenSchluesselnWerdenTrotzdemZurueckgeschrieben()
        {
            // Leere Namen übergeht ReadFrom; einer älteren Datei fehlt ein Schlüssel der Einwirkungskombination.
            var quelle = new PositionsDaten { ItemName = "W2", ItemRem = null };
            quelle.Vorsatzschichten[0].Bezeichnung = null;
            quelle.Ankeranordnungen[0].Bezeichnung = null;
            quelle.Ankeranordnungen[0].MinXedR = 175;
            quelle.Einwirkungskombinationen[0].Winddruck = 1.3;
            Oeffnung fenster = new OeffnungRechteck { Bezeichnung = null, x = 500, y = 800, Breite = 900, Hoehe = 1100 };
            quelle.FügeHinzuÖffnung(ref fenster);
            quelle.Tragschicht.Bezeichnung = null;
            Verstaerkung sturz = new VerstaerkungRechteck { Bezeichnung = null, x = 400, y = 2000, Breite = 1100, Hoehe = 300, Dicke = 40 };
            quelle.FügeHinzuVerstärkung(ref sturz);
            var position = new Position();
            position.ReadFrom(quelle);
            // Dropping the GammaQ key imitates an older file that lacks it.
            position.EWKListe[0].Eigenschaften.Remove(nameof(EWK.GammaQ));

            var ziel = new PositionsDaten();
            ziel.MeldeEreignisseAb();
            position.WriteInto(ref ziel);

            Assert.Equal(175, ziel.Ankeranordnungen[0].MinXedR);
            Assert.Equal(1.3, ziel.Einwirkungskombinationen[0].Winddruck);
            // The missing key falls back to the default of a new EWK, while the other values still
            // come back.
            Assert.Equal(new EWK().GammaQ, ziel.Einwirkungskombinationen[0].GammaQ);
            Assert.Equal(500, ((OeffnungRechteck)ziel.Oeffnungen[0]).x);
            Assert.Equal(400, ((VerstaerkungRechteck)ziel.Verstaerkungen[0]).x);
        }

        [Fact]
        public void ZurueckschreibenErsetztVorhandeneOeffnungenUndVerstaerkungen()
        {
            var position = new Position();
            position.ReadFrom(Sandwichwand());
            var ziel = new PositionsDaten();
            ziel.MeldeEreignisseAb();

            // Writing twice into the same target must replace the openings and reinforcements, not
            // add them again, so each stays single.
            position.WriteInto(ref ziel);
            position.WriteInto(ref ziel);

            Assert.Single(ziel.Oeffnungen);
            Assert.Single(ziel.Verstaerkungen);
        }

        [Fact]
        public void FehlendeOderKaputteDateiGibtNullUndEinenLogbucheintrag()
        {
            var ordner = Path.Combine(Path.GetTempPath(), "Projektdatei_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ordner);
            var kaputt = Path.Combine(ordner, "kaputt.isolink");
            // Truncated XML that cannot be read as a project.
            File.WriteAllText(kaputt, "<Projekt><PositionsListe>");
            Fehler.IstLogbuchSpeichern = true;
            // The log goes into the test folder, so the folder can be searched for it afterwards.
            Fehler.LogbuchPfad = ordner;
            Fehler.LogbuchDateiname = "Logbuch_Projektdatei";
            var serialisierung = new Serialisierung();

            // Both a missing and a broken file yield null instead of throwing.
            Assert.Null(serialisierung.Lade(Path.Combine(ordner, "fehlt.isolink")));
            Assert.Null(serialisierung.Lade(kaputt));

            // Single expects both failures in one log file, which names both exception types.
            var logbuch = File.ReadAllText(Directory.GetFiles(ordner, "Logbuch_Projektdatei*").Single());
            Assert.Contains(nameof(FileNotFoundException), logbuch);
            Assert.Contains(nameof(InvalidOperationException), logbuch);
            Directory.Delete(ordner, true);
        }

        private static PositionsDaten Sandwichwand()
        {
            // Manual embedment depths, distinct concretes and an insulation type make sure these
            // inputs survive the file too.
            var position = new PositionsDaten
            {
                ItemName = "W1", ItemNum = 3, ItemRem = "Giebel", IstGestuetzt = true, DickeVorsatz = 80, DickeDaemm = 140,
                EinbindeTiefeManuell = true, EinbindetiefeTs = 60, EinbindetiefeVs = 50, BetonVorsatz = ConcreteSchichten.C3545,
                BetonTrag = Concrete.C4050, Daemmstoff = DaemmstoffArt.Steinwolle
            };
            position.Tragschicht.Dicke = 200;
            var ewk = new EWK { Bezeichnung = "Wind", GammaG = 1.2, Winddruck = 1.1, Windsog = 0.9, Temperaturdifferenz = 40, Auflast = 5 };
            var ankerverteilung = new Ankerverteilung { Bezeichnung = "Dicht", PassRaster = RasterTyp.NachReglement, MinXedR = 150, MinYedU = 120, MinAbstTaH = 380, FelderFestgelegtX = 4 };
            position.Einwirkungskombinationen.Add(ewk);
            position.Ankeranordnungen.Add(ankerverteilung);
            // The second layer uses the added ewk and layout, so the index pair 1/1 becomes part
            // of the comparison.
            var sockel = new Vorsatzschicht
            {
                Bezeichnung = "Sockel", Belastung = ewk, AnkerRaster = ankerverteilung,
                Umrisspunkte = new Umriss(new List<Punkt> { new Punkt(0, 0, 0), new Punkt(6000, 0, 0), new Punkt(6000, 1000, 0), new Punkt(0, 1000, 0) })
            };
            position.FügeHinzuVorsatzschicht(ref sockel);
            Oeffnung fenster = new OeffnungRechteck { Bezeichnung = "Fenster", x = 1000, y = 1200, Breite = 1200, Hoehe = 1000 };
            position.FügeHinzuÖffnung(ref fenster);
            Verstaerkung sturz = new VerstaerkungRechteck { Bezeichnung = "Sturz", x = 900, y = 2300, Breite = 1400, Hoehe = 300, Dicke = 40, Bewehrungsgrad = 0.5 };
            position.FügeHinzuVerstärkung(ref sturz);
            return position;
        }

        private static PositionsDaten Elementwand()
        {
            // A non-sandwich wall with in-situ concrete values and its own loads and layout
            // minimums.
            var position = new PositionsDaten
            {
                ItemName = "E1", ItemRem = "Keller", IstSandwich = false, DickeVorsatz = 70, DickeOrtbeton = 120,
                BetonOrtbeton = ConcreteSchichten.C2530, Daemmstoff = DaemmstoffArt.PolystyrolEPS
            };
            position.Vorsatzschichten[0].Bezeichnung = "Innen";
            position.Einwirkungskombinationen[0].Frischbetondruck = 30;
            position.Einwirkungskombinationen[0].Erddruck = 2;
            position.Ankeranordnungen[0].MinYedO = 200;
            position.Ankeranordnungen[0].MinAbstTaD = 500;
            return position;
        }

        /// <summary>Eingaben und Ergebnisse der Position als Text: die Werte aller Bauteile, Umrisse und Zuordnungen.</summary>
        private static string Werte(PositionsDaten position)
        {
            // The cast to object picks the reflection overload; without it, Werte(position) would
            // call itself.
            var teile = new List<string> { Werte((object)position), Werte(position.Tragschicht), Punkte(position.Tragschicht.Umrisspunkte), Werte(position.Ergebnisse),
                string.Join(",", position.Ergebnisse.Zusammenfassung) };
            teile.AddRange(position.Einwirkungskombinationen.Select(Werte));
            teile.AddRange(position.Ankeranordnungen.Select(Werte));
            teile.AddRange(position.Oeffnungen.Select(Werte));
            teile.AddRange(position.Verstaerkungen.Select(Werte));
            foreach (var schicht in position.Vorsatzschichten)
            {
                // The index pair checks that after loading each layer points at the same list
                // entries, not just at equal values.
                teile.AddRange(new[] { Werte(schicht), Werte(schicht.Tah), Werte(schicht.Tad), Punkte(schicht.Umrisspunkte),
                    position.Einwirkungskombinationen.IndexOf(schicht.Belastung) + "/" + position.Ankeranordnungen.IndexOf(schicht.AnkerRaster),
                    schicht.Tah.Positionen.Count + "/" + schicht.Tad.Positionen.Count + "/" + string.Join(",", schicht.AusgabeFehlerListe) });
            }
            return string.Join("\n", teile);
        }

        private static string Werte(object objekt)
        {
            // Only value-type and string properties are taken, so lists and nested objects are
            // compared through their own calls; public fields are all taken.
            return string.Join(";", objekt.GetType().GetProperties().Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string))
                .Select(p => p.Name + "=" + p.GetValue(objekt)).Concat(objekt.GetType().GetFields().Select(f => f.Name + "=" + f.GetValue(objekt))));
        }

        private static string Anker(PositionsDaten position)
        {
            // Coordinates of the first layer's horizontal anchors followed by its diagonal ones,
            // as "X,Y" joined by spaces.
            return string.Join(" ", position.Vorsatzschichten[0].Tah.Positionen.Concat(position.Vorsatzschichten[0].Tad.Positionen).Select(p => p.X + "," + p.Y));
        }

        private static string Punkte(Umriss umriss)
        {
            return string.Join(" ", umriss.PunktenList.Select(p => p.X + "," + p.Y));
        }
    }
}
