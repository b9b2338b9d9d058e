using System;
using System.Collections.Generic;
using System.Linq;
using Cadida.CAD.EngineDWG.Elemente;
using Ixlavio.Common.Geometrie;
using TA2;
using TA2.Thermisch;

namespace TA2_Calculation
{
    /// <summary>
    /// Berechnung einer Position: Ankerraster und Nachweise jeder Vorsatzschicht mit ihrer
    /// Einwirkungskombination, danach die zusammengefassten Ergebnisse. Hält die Position nur in einem
    /// privaten Feld, damit die JSON-Ausgabe keine Schleife bildet; die Ergebnisse gibt sie öffentlich weiter.
    /// Einheiten: Maße mm, Flächen m², Flächenlasten kN/m², Kräfte kN, Momente kNm, Spannungen N/mm².
    /// </summary>
    public class CalcMain
    {
        /// <summary>Betondeckung der Ankerenden in mm (automatische Einbindetiefe = Schichtdicke − Deckung).</summary>
        private const double BetondeckungAnker = 20;
        /// <summary>Verbundbeiwert für gute Verbundbedingungen (EC2 8.4.2) (-).</summary>
        private const double VerbundbeiwertEta = 2.25;
        /// <summary>Teilsicherheitsbeiwert Beton (-).</summary>
        private const double GammaC = 1.5;
        /// <summary>Betonfestigkeit im Bauzustand bezogen auf die 28-Tage-Festigkeit (-).</summary>
        private const double FaktorBetonBauzustand = 0.5;
        /// <summary>Wärmedehnzahl Beton in 1/K.</summary>
        private const double AlphaT = 1.0e-5;
        /// <summary>Mindestanzahl Horizontalanker je m² Wandfläche.</summary>
        private const double MinAnzahlTahJeM2 = 1.0;
        /// <summary>Mindestanzahl Diagonalanker einer frei hängenden Vorsatzschicht (Stück).</summary>
        private const int MinAnzahlTad = 2;
        /// <summary>Einbauwinkel der Diagonalanker zur Wandebene in Grad, wenn keine Entwurfsneigung gegeben ist.</summary>
        public const double StandardNeigungTad = 45;
        /// <summary>Kleinster Achsabstand der Anker als Vielfaches der Einbindetiefe in der Vorsatzschicht (Ausbruchkegel überschneiden sich nicht) (-).</summary>
        private const double FaktorMinAchsabstand = 2.0;
        /// <summary>Kleinster Randabstand der Anker als Vielfaches der Einbindetiefe in der Vorsatzschicht (-).</summary>
        private const double FaktorMinRandabstand = 1.0;
        /// <summary>Zulässige Absenkung eines Horizontalankers unter Gewicht: freie Länge / Verhältnis (-).</summary>
        private const double DurchbiegungsVerhaeltnis = 100;

        private readonly PositionsDaten _position;

        public CalcMain(PositionsDaten position)
        {
            _position = position;
        }

        public Ergebnisse Ergebnisse => _position.Ergebnisse;
        public List<Vorsatzschicht> Vorsatzschichten => _position.Vorsatzschichten;

        public void Berechne()
        {
            var p = _position;
            // Erzeugte Raster tragen die Positionen aller ihrer Vorsatzschichten; so bleiben sie beim
            // Wechsel auf Neutral/Ohne erhalten und lassen sich von Hand verschieben.
            foreach (var r in p.Vorsatzschichten.Select(v => v.AnkerRaster).Distinct().Where(r => AnkerRaster.IstErzeugt(r.PassRaster)))
            {
                r.TahPositionen.Clear();
                r.TadPositionen.Clear();
                r.TahPositionenKonstruktiv.Clear();
            }
            foreach (var v in p.Vorsatzschichten)
            {
                BerechneSchicht(v);
            }
            FasseZusammen();
        }

        private void BerechneSchicht(Vorsatzschicht v)
        {
            var p = _position;
            var ewk = v.Belastung;
            var r = v.AnkerRaster;
            var tah = new Thermoanker();
            var tad = new Thermoanker();
            v.Tah = tah;
            v.Tad = tad;
            v.AusgabeFehlerListe = new List<string>();
            v.AusgabeWarnListe = new List<string>();

            // Geometrie und Lasten
            var flaeche = (Flaeche(v.Umrisspunkte.PunktenList) - v.Oeffnungen.Sum(o => Flaeche(o.Umrisspunkte.PunktenList))) / 1e6;
            var breite = (v.Maxxy.X - v.Minxy.X) / 1000;
            v.SchwerPunktLast = Schwerpunkt(v);
            var gk = ewk.Eigengewicht * v.Dicke / 1000 + ewk.GewichtBekleidung;
            var gewichtK = gk * flaeche + ewk.Auflast * breite + ewk.Eigengewicht * v.Verstaerkungen.Sum(s => Flaeche(s.Umrisspunkte.PunktenList) / 1e6 * s.Dicke / 1000);
            var gewichtD = ewk.GammaG * gewichtK;
            var qZug = ewk.GammaQ * ewk.Windsog;
            var qDruck = ewk.GammaQ * ewk.Winddruck + ewk.GammaG * ewk.Erddruck;
            var frei = (double)p.DickeDaemm;

            // Anker, Einbindung und Widerstände
            var fbdVs = Verbundspannung(Fck(p.BetonVorsatz));
            var fbdTs = Verbundspannung(Fck(p.BetonTrag));
            var neigung = r.EntwurfsNeigung > 0 ? r.EntwurfsNeigung : StandardNeigungTad;
            foreach (var a in new[] { tah, tad })
            {
                a.Querschnitt.Durchmesser = a == tah ? Thermoanker.DurchmesserTah[default(TDuebelChoices)] : Thermoanker.DurchmesserTad[default(QueryAnkerTypes)];
                a.VerbundlaengeVs = Math.Max(0, p.EinbindeTiefeManuell ? p.EinbindetiefeVs : v.Dicke - BetondeckungAnker);
                a.VerbundlaengeTs = Math.Max(0, p.EinbindeTiefeManuell ? p.EinbindetiefeTs : p.Tragschicht.Dicke - BetondeckungAnker);
                a.Einbauwinkel = a == tah ? 90 : neigung;
                a.Laenge = a.VerbundlaengeVs + (frei + p.DickeOrtbeton) / Math.Sin(a.Einbauwinkel * Math.PI / 180) + a.VerbundlaengeTs;
                a.Bezeichnung = (a == tah ? "Tah " + default(TDuebelChoices) : "Tad " + default(QueryAnkerTypes)) + "/" + Math.Round(a.Laenge);
                var verbund = Math.Min(Verbund(a, a.VerbundlaengeVs, fbdVs), Verbund(a, a.VerbundlaengeTs, fbdTs));
                a.NtaRd = a.NRdStab;
                a.WiderstandZug = Math.Min(a.NtaRd, verbund);
                a.WiderstandDruck = Math.Min(a.Querschnitt.Flaeche * Thermoanker.FckGfk / Thermoanker.GammaMGfk / 1000, verbund);
            }
            var d = tah.Querschnitt.Durchmesser;
            tah.VtaRd = tah.Querschnitt.Flaeche * Thermoanker.TaukGfk / Thermoanker.GammaMGfk / 1000;
            tah.MtaRd = Math.PI * Math.Pow(d, 3) / 32 * Thermoanker.FtkGfk / Thermoanker.GammaMGfk / 1e6;
            r.AbsolutMinAchsAbstand = FaktorMinAchsabstand * tah.VerbundlaengeVs;
            r.AbsolutMinRandAbstand = FaktorMinRandabstand * tah.VerbundlaengeVs;

            // Erforderliche Anker
            v.ErfTahAnzM2 = Math.Max(MinAnzahlTahJeM2, Math.Max(qZug / tah.WiderstandZug, qDruck / tah.WiderstandDruck));
            var cosTad = Math.Cos(neigung * Math.PI / 180);
            v.ErfTadAnz = p.IstGestuetzt ? 0 : Math.Max(MinAnzahlTad, (int)Math.Ceiling(gewichtD / (tad.WiderstandZug * cosTad)));

            // Ankerraster
            if (AnkerRaster.IstErzeugt(r.PassRaster))
            {
                tad.Positionen.AddRange(AnkerRaster.ErzeugeTad(v, r, v.ErfTadAnz, v.SchwerPunktLast.Y));
                tah.Positionen.AddRange(AnkerRaster.ErzeugeTah(v, r).Where(h => tad.Positionen.All(t => Abstand(h, t) >= r.AbsolutMinAchsAbstand)));
                r.TahPositionen.AddRange(tah.Positionen.Select(h => new PunktS(h.X, h.Y, 0)));
                r.TadPositionen.AddRange(tad.Positionen.Select(t => new PunktS(t.X, t.Y, 0)));
            }
            else
            {
                tah.Positionen.AddRange(AnkerRaster.Uebernimm(v, r.TahPositionen));
                tah.PositionenExtra.AddRange(AnkerRaster.Uebernimm(v, r.TahPositionenKonstruktiv));
                tad.Positionen.AddRange(AnkerRaster.Uebernimm(v, r.TadPositionen));
            }
            var alleTah = tah.Positionen.Concat(tah.PositionenExtra).ToList();
            var (tahMinX, tahMaxX) = AnkerRaster.Achsabstaende(alleTah.Select(h => h.X));
            var (tahMinY, tahMaxY) = AnkerRaster.Achsabstaende(alleTah.Select(h => h.Y));
            r.VorhAchsAbstXhoriz = tahMinX;
            r.VorhAchsAbstYhoriz = tahMinY;
            r.VorhRandAbstXhoriz = Randabstand(alleTah, v, true);
            r.VorhRandAbstYhoriz = Randabstand(alleTah, v, false);
            r.MassgebenderAbstandX = Math.Max(tahMaxX, tahMaxY);
            r.MassgebenderAbstandY = alleTah.Count == 0 ? 0 : new[] { alleTah.Min(h => h.X) - v.Minxy.X, v.Maxxy.X - alleTah.Max(h => h.X), alleTah.Min(h => h.Y) - v.Minxy.Y, v.Maxxy.Y - alleTah.Max(h => h.Y) }.Max();
            r.VorhAchsAbstXdiag = AnkerRaster.Achsabstaende(tad.Positionen.Select(t => t.X)).Min;
            r.VorhAchsAbstYdiag = AnkerRaster.Achsabstaende(tad.Positionen.Select(t => t.Y)).Min;
            r.VorhRandAbstXdiag = Randabstand(tad.Positionen, v, true);
            r.VorhRandAbstYdiag = Randabstand(tad.Positionen, v, false);

            var nTah = tah.Anzahl;
            var nTad = tad.Anzahl;
            v.VorhTahAnzM2 = nTah / flaeche;
            v.VorhTadAnzM2 = nTad / flaeche;
            var abstandOk = (tahMinX == 0 || tahMinX >= r.AbsolutMinAchsAbstand - PunktS.Toleranz) && (tahMinY == 0 || tahMinY >= r.AbsolutMinAchsAbstand - PunktS.Toleranz)
                            && (nTah == 0 || Math.Min(r.VorhRandAbstXhoriz, r.VorhRandAbstYhoriz) >= r.AbsolutMinRandAbstand - PunktS.Toleranz);
            tah.StatusVerteilung = nTah > 0 && v.VorhTahAnzM2 >= v.ErfTahAnzM2 && abstandOk;
            tad.StatusVerteilung = nTad >= v.ErfTadAnz && (r.VorhAchsAbstXdiag == 0 || r.VorhAchsAbstXdiag >= r.MinAbstTaD - PunktS.Toleranz);

            // Horizontalanker: Einflussfläche eines Ankers; am Rand kommt das vom linearen Temperaturunterschied
            // freigesetzte Plattenmoment mT = E·d²·αT·ΔT/12 hinzu, als Kräftepaar der Randreihe mit der nächsten Reihe.
            var einfluss = nTah == 0 ? 0 : flaeche / nTah;
            var mT = Ecm(Fck(p.BetonVorsatz)) * v.Dicke * v.Dicke * AlphaT * ewk.TemperaturdifferenzLinear / 12 / 1000;
            var randkraftT = tahMinX > 0 && tahMinY > 0 ? mT * Math.Max(tahMinX / tahMinY, tahMinY / tahMinX) : mT;
            tah.EinwirkungZugEnd = qZug * einfluss + ewk.GammaQ * randkraftT;
            tah.EinwirkungDruckEnd = qDruck * einfluss + ewk.GammaQ * randkraftT;
            tah.AuslastungEndZug = tah.EinwirkungZugEnd / tah.WiderstandZug;
            tah.AuslastungEndDruck = tah.EinwirkungDruckEnd / tah.WiderstandDruck;
            tah.StatusEndzustand = nTah > 0 && tah.AuslastungEndZug <= 1 && tah.AuslastungEndDruck <= 1;

            // Querschnitt: ohne Auflager und ohne Diagonalanker tragen die Horizontalanker das Gewicht als
            // beidseits eingespannte Stäbe über die Dämmung (M = V·l/2).
            var traegtGewicht = !p.IstGestuetzt && nTad == 0 && nTah > 0;
            tah.EinwirkungQuerkraft = traegtGewicht ? gewichtD / nTah : 0;
            tah.EinwirkungMomentAusGewicht = tah.EinwirkungQuerkraft * frei / 2 / 1000;
            tah.AuslastungQuerschnitt = Math.Max(tah.EinwirkungZugEnd / tah.NtaRd + tah.EinwirkungMomentAusGewicht / tah.MtaRd, tah.EinwirkungQuerkraft / tah.VtaRd);
            tah.StatusQuerschnitt = tah.AuslastungQuerschnitt <= 1;

            // Bauzustand: Sandwichwand hängt beim Heben an den Ankern, Elementwand erhält den Frischbetondruck.
            var qBau = p.IstSandwich ? ewk.GammaG * gk : ewk.GammaQ * ewk.Frischbetondruck;
            tah.EinwirkungZugBauzustand = qBau * einfluss;
            tah.WiderstandZugBauzustand = Math.Min(tah.NtaRd, Verbund(tah, tah.VerbundlaengeVs, Verbundspannung(FaktorBetonBauzustand * Fck(p.BetonVorsatz))));
            tah.AuslastungBauzustand = tah.EinwirkungZugBauzustand / tah.WiderstandZugBauzustand;
            tah.StatusBauzustand = tah.AuslastungBauzustand <= 1;

            // Dauerverformung: Verschiebung αT·ΔT·e am entferntesten Anker gegen die zulässige Kopfverschiebung
            // des eingespannten Stabs u = σzul·l²/(3·E·d). Ruhepunkt: Mitte der Diagonalanker, sonst Lastschwerpunkt.
            var ruhepunkt = nTad > 0 ? new Punkt(tad.Positionen.Average(t => t.X), tad.Positionen.Average(t => t.Y), 0) : v.SchwerPunktLast;
            tah.MaxEntfernungVerformungsruhepunkt = alleTah.Count == 0 ? 0 : alleTah.Max(h => Abstand(h, ruhepunkt));
            tah.EinwirkungDauerVerformung = AlphaT * ewk.Temperaturdifferenz * tah.MaxEntfernungVerformungsruhepunkt;
            tah.WiderstandDauerVerformung = Thermoanker.FaktorDauerstand * Thermoanker.FtkGfk * frei * frei / (3 * Thermoanker.EGfk * d);
            tah.StatusDauerVerformung = tah.EinwirkungDauerVerformung <= tah.WiderstandDauerVerformung;

            // Durchbiegungsgrenze: Absenkung des Stabs unter dem charakteristischen Gewicht δ = V·l³/(12·E·I).
            var traegheitsmoment = Math.PI * Math.Pow(d, 4) / 64;
            tah.EinwirkungDurchbiegGrenze = traegtGewicht ? gewichtK / nTah * 1000 * Math.Pow(frei, 3) / (12 * Thermoanker.EGfk * traegheitsmoment) : 0;
            tah.WiderstandDurchbiegGrenze = frei / DurchbiegungsVerhaeltnis;
            tah.StatusDurchbiegGrenze = tah.EinwirkungDurchbiegGrenze <= tah.WiderstandDurchbiegGrenze;

            // Diagonalanker tragen das Gewicht einer nicht gestützten Schicht über ihre Neigung.
            tad.EinwirkungZugEnd = nTad > 0 && !p.IstGestuetzt ? gewichtD / (nTad * cosTad) : 0;
            // Ohne Last ist der Diagonalanker nicht ausgelastet, auch wenn er (0 mm Verbundlänge) nichts trägt.
            tad.AuslastungEndZug = tad.EinwirkungZugEnd == 0 ? 0 : tad.EinwirkungZugEnd / tad.WiderstandZug;
            tad.StatusEndzustand = tad.AuslastungEndZug <= 1 && nTad >= v.ErfTadAnz;

            // Meldungen
            var fehler = new (bool Ok, string Schluessel)[]
            {
                (tah.StatusEndzustand, "NachweisGZTendzustand"), (tah.StatusQuerschnitt, "Querschnittsversagen_Thermoanker"),
                (tah.StatusBauzustand, "NachweisGZTbauzustand"), (tah.StatusDauerVerformung, "NachweisGZGverformung"),
                (tah.StatusDurchbiegGrenze, "statische_Durchbiegungsgrenze"), (tad.StatusEndzustand, "NachweisGZTendzustand_Diagonalanker")
            };
            v.AusgabeFehlerListe.AddRange(fehler.Where(f => !f.Ok).Select(f => f.Schluessel));
            if (v.VorhTahAnzM2 < v.ErfTahAnzM2)
            {
                v.AusgabeWarnListe.Add("minAnzahlJem2Wandfläche");
            }
            if (!abstandOk || !tad.StatusVerteilung)
            {
                v.AusgabeWarnListe.Add("RandUndAnkerKontrolle");
            }
        }

        private void FasseZusammen()
        {
            var p = _position;
            var e = p.Ergebnisse;
            var schichten = p.Vorsatzschichten;
            e.ArtWand = p.IstSandwich ? Wandart.Sandwichwand : Wandart.Elementwand;
            e.LagerungWand = p.IstGestuetzt ? Wandlagerung.Gestuetzt : Wandlagerung.Freihängend;
            e.ErgEinheitl = e.LagerungWand;
            e.ErgEinheitFl = Math.Round(schichten.Select(v => Math.Max(v.Belastung.GammaQ * v.Belastung.Windsog, v.Belastung.GammaQ * v.Belastung.Winddruck + v.Belastung.GammaG * v.Belastung.Erddruck)).DefaultIfEmpty().Max(), 3);
            e.ErgEinheitF = Math.Round(schichten.Select(v => v.Tah.EinwirkungZugEnd).DefaultIfEmpty().Max(), 3);
            e.ErgEinheitM = Math.Round(schichten.Select(v => v.Tah.EinwirkungMomentAusGewicht).DefaultIfEmpty().Max(), 4);
            e.ErgEinheitT = schichten.Select(v => v.Belastung.Temperaturdifferenz).DefaultIfEmpty().Max();
            e.bistBemessungAnhandKF = schichten.Count > 0;

            var mitTah = schichten.Where(v => v.Tah.Anzahl > 0).ToList();
            var mitTad = schichten.Where(v => v.Tad.Anzahl > 0).ToList();
            e.HorizAnkBezeichnung = mitTah.Select(v => v.Tah.Bezeichnung).FirstOrDefault() ?? "";
            e.HorizAnkGew = Math.Round(mitTah.Sum(v => v.Tah.Anzahl * v.Tah.Gewicht), 3);
            e.DiagAnkBezeichnung = mitTad.Select(v => v.Tad.Bezeichnung).FirstOrDefault() ?? "";
            e.DiagAnkGew = Math.Round(mitTad.Sum(v => v.Tad.Anzahl * v.Tad.Gewicht), 3);

            e.Zusammenfassung.Clear();
            e.Zusammenfassung.Add("Nachweis_Horizontalanker");
            e.Zusammenfassung.Add(schichten.All(v => v.Tah.StatusVerteilung && v.Tah.StatusEndzustand && v.Tah.StatusQuerschnitt && v.Tah.StatusBauzustand
                                                     && v.Tah.StatusDauerVerformung && v.Tah.StatusDurchbiegGrenze) ? "erfüllt" : "nicht_erfüllt");
            if (p.SindDiagonalankerGebraucht())
            {
                e.Zusammenfassung.Add("Nachweis_Diagonalanker");
                e.Zusammenfassung.Add(schichten.All(v => v.Tad.StatusEndzustand && v.Tad.StatusVerteilung) ? "erfüllt" : "nicht_erfüllt");
            }
            e.Zusammenfassung.AddRange(schichten.SelectMany(v => v.AusgabeFehlerListe.Concat(v.AusgabeWarnListe)).Distinct());
        }

        /// <summary>Verbundtragfähigkeit eines Stabs mit der Einbindelänge l (mm) und Verbundspannung fbd (N/mm²) in kN.</summary>
        private static double Verbund(Thermoanker a, double l, double fbd) => Math.PI * a.Querschnitt.Durchmesser * l * fbd / 1000;

        /// <summary>Bemessungswert der Verbundspannung fbd = η·0,7·fctm/γc mit fctm = 0,3·fck^(2/3) in N/mm².</summary>
        private static double Verbundspannung(double fck) => VerbundbeiwertEta * 0.7 * 0.3 * Math.Pow(fck, 2.0 / 3.0) / GammaC;

        /// <summary>Elastizitätsmodul Ecm = 22000·((fck + 8)/10)^0,3 in N/mm².</summary>
        private static double Ecm(double fck) => 22000 * Math.Pow((fck + 8) / 10, 0.3);

        /// <summary>Zylinderdruckfestigkeit in N/mm²: C20/25 = 20 … C50/60 = 50.</summary>
        private static double Fck(Concrete beton) => 20 + 5 * (int)beton;

        /// <summary>"Wie Tragschicht" (0) nimmt die Güte der Tragschicht.</summary>
        private double Fck(ConcreteSchichten beton) => beton == ConcreteSchichten.WieTragschicht ? Fck(_position.BetonTrag) : Fck((Concrete)((int)beton - 1));

        private static double Abstand(Punkt a, Punkt b) => Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));

        /// <summary>Kleinster Abstand der Anker zum Rand der Schicht in x (links/rechts) bzw. y (unten/oben).</summary>
        private static double Randabstand(List<Punkt> anker, Vorsatzschicht v, bool inX)
        {
            return anker.Count == 0 ? 0 : anker.Min(a => inX ? Math.Min(a.X - v.Minxy.X, v.Maxxy.X - a.X) : Math.Min(a.Y - v.Minxy.Y, v.Maxxy.Y - a.Y));
        }

        /// <summary>Fläche des Polygons in mm² (Gaußsche Trapezformel).</summary>
        private static double Flaeche(List<Punkt> polygon) => Math.Abs(Umlauf(polygon, (a, b) => 1)) / 2;

        /// <summary>Σ (xa·yb − xb·ya)·f(a, b) über die Kanten des Polygons.</summary>
        private static double Umlauf(List<Punkt> polygon, Func<Punkt, Punkt, double> f)
        {
            double summe = 0;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                summe += (polygon[j].X * polygon[i].Y - polygon[i].X * polygon[j].Y) * f(polygon[j], polygon[i]);
            }
            return summe;
        }

        /// <summary>Flächenschwerpunkt der Schicht ohne ihre Öffnungen (mm).</summary>
        private static Punkt Schwerpunkt(Vorsatzschicht v)
        {
            double a = 0, sx = 0, sy = 0;
            foreach (var (polygon, vorzeichen) in new[] { (v.Umrisspunkte.PunktenList, 1.0) }.Concat(v.Oeffnungen.Select(o => (o.Umrisspunkte.PunktenList, -1.0))))
            {
                var richtung = Math.Sign(Umlauf(polygon, (p, q) => 1)) * vorzeichen;
                a += richtung * Umlauf(polygon, (p, q) => 1) / 2;
                sx += richtung * Umlauf(polygon, (p, q) => (p.X + q.X) / 6);
                sy += richtung * Umlauf(polygon, (p, q) => (p.Y + q.Y) / 6);
            }
            return a == 0 ? new Punkt() : new Punkt(sx / a, sy / a, 0);
        }
    }
}
