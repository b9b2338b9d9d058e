using System;
using System.Collections.Generic;
using System.Linq;
using Cadida.CAD.EngineDWG.Elemente;
using Ixlavio.Common.Geometrie;
using TA2;

namespace TA2_Calculation
{
    /// <summary>
    /// Ankerpositionen einer Vorsatzschicht nach dem RasterTyp ihrer Ankerverteilung (mm):
    /// Karo = Raster mit dem Achsabstand MinAbstTaH in x und y, mittig im Feld zwischen den Mindestrandabständen;
    /// NachReglement = FelderFestgelegtX/Y gleiche Felder zwischen den Mindestrandabständen (0 = so viele
    /// Felder, wie MinAbstTaH zulässt); Neutral/Ohne = die von Hand gesetzten bzw. gespeicherten Positionen.
    /// Anker liegen im Umriss, außerhalb der Öffnungen und mindestens den kleinsten Mindestrandabstand von
    /// Umriss und Öffnungen entfernt.
    /// </summary>
    internal static class AnkerRaster
    {
        /// <summary>Koordinaten, die näher als diese Toleranz (mm) liegen, gelten als eine Reihe.</summary>
        private const double ReihenToleranz = 1.0;

        internal static bool IstErzeugt(RasterTyp typ) => typ == RasterTyp.Karo || typ == RasterTyp.NachReglement;

        internal static List<Punkt> ErzeugeTah(Vorsatzschicht v, Ankerverteilung r)
        {
            var nachReglement = r.PassRaster == RasterTyp.NachReglement;
            var xs = Achse(v.Minxy.X + r.MinXedL, v.Maxxy.X - r.MinXedR, r.MinAbstTaH, nachReglement, r.FelderFestgelegtX);
            var ys = Achse(v.Minxy.Y + r.MinYedU, v.Maxxy.Y - r.MinYedO, r.MinAbstTaH, nachReglement, r.FelderFestgelegtY);
            return (from y in ys from x in xs select new Punkt(x, y, 0)).Where(p => IstZulaessig(v, r, p)).ToList();
        }

        /// <summary>
        /// Eine Reihe Diagonalanker in der Höhe zeile, gleichmäßig über die Breite verteilt (Feldmitten), so
        /// viele wie verlangt, solange ihr Abstand MinAbstTaD nicht unterschreitet. Ein Platz in einer Öffnung
        /// oder zu nah an ihr rückt an den nächsten zulässigen Punkt links, rechts, unter oder über ihr, der von den
        /// schon gesetzten Diagonalankern mindestens MinAbstTaD entfernt ist.
        /// </summary>
        internal static List<Punkt> ErzeugeTad(Vorsatzschicht v, Ankerverteilung r, int anzahl, double zeile)
        {
            double von = v.Minxy.X + r.MinXedL, laenge = v.Maxxy.X - r.MinXedR - von;
            if (anzahl == 0 || laenge < 0)
            {
                return new List<Punkt>();
            }
            var n = laenge / anzahl >= r.MinAbstTaD ? anzahl : Math.Max(1, (int)Math.Floor(laenge / r.MinAbstTaD));
            var rand = new[] { r.MinXedL, r.MinXedR, r.MinYedO, r.MinYedU }.Min();
            var gesetzt = new List<Punkt>();
            foreach (var p in Enumerable.Range(0, n).Select(i => new Punkt(von + (i + 0.5) * laenge / n, zeile, 0)))
            {
                var q = new[] { p }.Concat(v.Oeffnungen.SelectMany(o => new[] { new Punkt(o.Minxy.X - rand, p.Y, 0), new Punkt(o.Maxxy.X + rand, p.Y, 0), new Punkt(p.X, o.Minxy.Y - rand, 0), new Punkt(p.X, o.Maxxy.Y + rand, 0) }))
                    .Where(k => IstZulaessig(v, r, k) && gesetzt.All(g => Math.Abs(g.X - k.X) >= r.MinAbstTaD - PunktS.Toleranz))
                    .OrderBy(k => Math.Abs(k.X - p.X) + Math.Abs(k.Y - p.Y)).FirstOrDefault();
                if (q != null)
                {
                    gesetzt.Add(q);
                }
            }
            return gesetzt;
        }

        /// <summary>Gesetzte Positionen, die in der Vorsatzschicht liegen.</summary>
        internal static List<Punkt> Uebernimm(Vorsatzschicht v, List<PunktS> positionen)
        {
            return positionen.Select(p => new Punkt(p.X, p.Y, 0)).Where(p => v.Umrisspunkte.Beinhaltet(EinPunkt(p))).ToList();
        }

        /// <summary>
        /// Karo: feste Abstände, der Rest geht zu gleichen Teilen an beide Ränder; NachReglement: gleiche Felder.
        /// Passt kein Feld hinein, liegt ein Anker in der Mitte.
        /// </summary>
        private static List<double> Achse(double von, double bis, double abstand, bool nachReglement, int felder)
        {
            var laenge = bis - von;
            if (laenge < 0)
            {
                return new List<double>();
            }
            var n = nachReglement && felder > 0 ? felder : (int)Math.Floor(laenge / abstand);
            if (n == 0)
            {
                return new List<double> { von + laenge / 2 };
            }
            var schritt = nachReglement ? laenge / n : abstand;
            var rest = laenge - n * schritt;
            return Enumerable.Range(0, n + 1).Select(i => von + rest / 2 + i * schritt).ToList();
        }

        private static bool IstZulaessig(Vorsatzschicht v, Ankerverteilung r, Punkt p)
        {
            var randabstand = new[] { r.MinXedL, r.MinXedR, r.MinYedO, r.MinYedU }.Min();
            return v.Umrisspunkte.Beinhaltet(EinPunkt(p)) && AbstandZumRand(v.Umrisspunkte.PunktenList, p) >= randabstand - PunktS.Toleranz &&
                   v.Oeffnungen.All(o => !o.Umrisspunkte.Beinhaltet(EinPunkt(p)) && AbstandZumRand(o.Umrisspunkte.PunktenList, p) >= randabstand - PunktS.Toleranz);
        }

        private static Umriss EinPunkt(Punkt p) => new Umriss(new List<Punkt> { p });

        /// <summary>Kleinster Abstand des Punkts zu den Kanten des geschlossenen Polygons.</summary>
        internal static double AbstandZumRand(List<Punkt> polygon, Punkt p)
        {
            var abstand = double.MaxValue;
            for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            {
                Punkt a = polygon[j], b = polygon[i];
                double dx = b.X - a.X, dy = b.Y - a.Y, l2 = dx * dx + dy * dy;
                var t = l2 == 0 ? 0 : Math.Clamp(((p.X - a.X) * dx + (p.Y - a.Y) * dy) / l2, 0, 1);
                abstand = Math.Min(abstand, Math.Sqrt(Math.Pow(p.X - a.X - t * dx, 2) + Math.Pow(p.Y - a.Y - t * dy, 2)));
            }
            return abstand;
        }

        /// <summary>Kleinster und größter Abstand benachbarter Reihen (0 bei weniger als zwei Reihen).</summary>
        internal static (double Min, double Max) Achsabstaende(IEnumerable<double> koordinaten)
        {
            var reihen = new List<double>();
            foreach (var k in koordinaten.OrderBy(k => k))
            {
                if (reihen.Count == 0 || k - reihen[^1] > ReihenToleranz)
                {
                    reihen.Add(k);
                }
            }
            var abstaende = reihen.Zip(reihen.Skip(1), (a, b) => b - a).ToList();
            return abstaende.Count == 0 ? (0, 0) : (abstaende.Min(), abstaende.Max());
        }
    }
}
