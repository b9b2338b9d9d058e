/*
 * Stores a component outline as a list of points in mm and answers geometric questions about it:
 * bounding corners, point-by-point equality within a tolerance, and whether another outline lies
 * inside. Only assigning a different list instance to PunktenList calls MeldeAenderung; editing
 * the current list in place reports nothing. Kopie and Rechteck build new outlines without raising
 * a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cadida.CAD.EngineDWG.Elemente;
using Ixlavio.Common.Geometrie;

namespace TA2_Calculation
{
    /// <summary>
    /// Umriss (Polygon) eines Bauteils in mm. Eine neu gesetzte Punktliste meldet eine Änderung.
    /// </summary>
    public class Umriss : Eingabe
    {
        private List<Punkt> _punktenList;

        public Umriss() : this(new List<Punkt>())
        {
        }

        public Umriss(List<Punkt> punkte)
        {
            _punktenList = punkte;
        }

        public List<Punkt> PunktenList
        {
            get => _punktenList;
            set
            {
                if (ReferenceEquals(value, _punktenList))
                {
                    return;
                }
                _punktenList = value;
                MeldeAenderung();
            }
        }

        /// <summary>Woher die letzte Änderung der Punkte kam.</summary>
        public CadQuelle Quelle { get; set; }

        /// <summary>
        /// An empty list yields a default Punkt; otherwise each axis is minimised on its own, so
        /// the result need not be a vertex.
        /// </summary>
        internal Punkt Minxy => _punktenList.Count == 0 ? new Punkt()
            : new Punkt(_punktenList.Min(p => p.X), _punktenList.Min(p => p.Y), _punktenList.Min(p => p.Z));

        internal Punkt Maxxy => _punktenList.Count == 0 ? new Punkt()
            : new Punkt(_punktenList.Max(p => p.X), _punktenList.Max(p => p.Y), _punktenList.Max(p => p.Z));

        /// <summary>Gleiche Anzahl und (im Rahmen der Toleranz) gleiche Lage aller Punkte.</summary>
        public bool ListIdentisch(List<Punkt> punkte)
        {
            // Points are compared in list order, so the same polygon with a shifted start point
            // counts as different.
            return punkte.Count == _punktenList.Count && _punktenList.Zip(punkte).All(pp =>
                Math.Abs(pp.First.X - pp.Second.X) < PunktS.Toleranz &&
                Math.Abs(pp.First.Y - pp.Second.Y) < PunktS.Toleranz &&
                Math.Abs(pp.First.Z - pp.Second.Z) < PunktS.Toleranz);
        }

        /// <summary>True, wenn alle Punkte des anderen Umrisses innerhalb dieses Umrisses oder auf seinem Rand liegen.</summary>
        public bool Beinhaltet(Umriss innen)
        {
            // An outline with fewer than three points contains nothing; an empty inner outline
            // counts as contained.
            return _punktenList.Count > 2 && innen.PunktenList.All(Beinhaltet);
        }

        /// <summary>
        /// Points on an edge count as inside; all other points are decided by the even-odd rule
        /// along a ray towards +X.
        /// </summary>
        private bool Beinhaltet(Punkt p)
        {
            var drin = false;
            for (int i = 0, j = _punktenList.Count - 1; i < _punktenList.Count; j = i++)
            {
                var a = _punktenList[i];
                var b = _punktenList[j];
                // The cross product equals the distance from p to the line ab times the edge
                // length, so comparing it with Toleranz × laenge needs no division.
                var kreuz = (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
                var laenge = Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
                if (Math.Abs(kreuz) <= PunktS.Toleranz * laenge &&
                    p.X >= Math.Min(a.X, b.X) - PunktS.Toleranz && p.X <= Math.Max(a.X, b.X) + PunktS.Toleranz &&
                    p.Y >= Math.Min(a.Y, b.Y) - PunktS.Toleranz && p.Y <= Math.Max(a.Y, b.Y) + PunktS.Toleranz)
                {
                    return true;
                }
                // The first condition ensures a.Y ≠ b.Y before the division. For the rectangle
                // (0,0)–(6000,3000) and p = (100,100), only the edge at X = 6000 crosses to the
                // right of p, so drin ends as true.
                if ((a.Y > p.Y) != (b.Y > p.Y) && p.X < (b.X - a.X) * (p.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    drin = !drin;
                }
            }
            return drin;
        }

        internal Umriss Kopie()
        {
            // Each point is copied, so moving points in the copy leaves the source unchanged.
            return new Umriss(_punktenList.Select(p => new Punkt(p.X, p.Y, p.Z)).ToList()) { Quelle = Quelle };
        }

        internal static Umriss Rechteck(double x, double y, double breite, double hoehe)
        {
            // Corners start at (x, y) and run counterclockwise, all with Z = 0.
            return new Umriss(new List<Punkt>
            {
                new Punkt(x, y, 0), new Punkt(x + breite, y, 0), new Punkt(x + breite, y + hoehe, 0), new Punkt(x, y + hoehe, 0)
            });
        }
    }
}
