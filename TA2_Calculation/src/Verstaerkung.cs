/*
 * Describes a reinforcement that owns a single Umriss instance and keeps it in step with its
 * dimensions. The rectangular form stores x, y, Breite and Hoehe and rebuilds the polygon whenever
 * one of them changes. Aktualisiere works in the other direction and reads the dimensions back
 * from the bounds of the points.
 */
using System.Collections.Generic;
using Cadida.CAD.EngineDWG.Elemente;
using TA2_Calculation.contracts;

namespace TA2_Calculation
{
    /// <summary>
    /// Verstärkung (Aufdickung) einer Vorsatzschicht; sie gehört zu den Vorsatzschichten, deren Umriss
    /// sie enthält.
    /// </summary>
    public abstract class Verstaerkung : Eingabe, ICadidaCad, IBenennbar
    {
        public string Bezeichnung { get; set; } = "Verstärkung";

        public ObjektID ElemId { get; set; } = new ObjektID();

        public List<ObjektID> ParentIds { get; set; } = new List<ObjektID>();

        public Umriss Umrisspunkte { get; } = new Umriss();

        public Punkt Minxy => Umrisspunkte.Minxy;

        public Punkt Maxxy => Umrisspunkte.Maxxy;

        private double _dicke;

        /// <summary>Dicke in mm.</summary>
        public double Dicke { get => _dicke; set => Setze(ref _dicke, value); }

        /// <summary>Übernimmt die Lage aus den (im CAD verschobenen) Umrisspunkten.</summary>
        public abstract void Aktualisiere();

        internal abstract Verstaerkung Kopie();
    }

    /// <summary>
    /// Rechteckige Verstärkung: linke untere Ecke (x, y), Breite (= Laenge, in x), Hoehe (in y) und
    /// Dicke, in mm.
    /// </summary>
    public class VerstaerkungRechteck : Verstaerkung
    {
        private double _x;
        private double _y;
        private double _breite;
        private double _hoehe;

        public double x { get => _x; set => SetzeMass(ref _x, value); }
        public double y { get => _y; set => SetzeMass(ref _y, value); }
        public double Breite { get => _breite; set => SetzeMass(ref _breite, value); }
        public double Hoehe { get => _hoehe; set => SetzeMass(ref _hoehe, value); }
        public double Laenge => Breite;

        /// <summary>Bewehrungsgrad in %.</summary>
        public double Bewehrungsgrad { get; set; }

        public string Schichten { get; set; } = "";

        private void SetzeMass(ref double feld, double wert)
        {
            // An exact equality check skips redundant updates.
            if (feld == wert)
            {
                return;
            }
            feld = wert;
            // Assigning a new list instance makes the Umriss report its own change. Until both
            // Breite and Hoehe are set, the rectangle stays degenerate.
            Umrisspunkte.PunktenList = Umriss.Rechteck(_x, _y, _breite, _hoehe).PunktenList;
            MeldeAenderung();
        }

        /// <summary>
        /// The fields are written directly, bypassing SetzeMass, so the points are not rebuilt. For
        /// points spanning (100,200)–(600,900), the result is x = 100, y = 200, Breite = 500 and
        /// Hoehe = 700.
        /// </summary>
        public override void Aktualisiere()
        {
            var min = Minxy;
            var max = Maxxy;
            _x = min.X;
            _y = min.Y;
            _breite = max.X - min.X;
            _hoehe = max.Y - min.Y;
            MeldeAenderung();
        }

        internal override Verstaerkung Kopie()
        {
            // Each setter rebuilds the copy's own point list. ElemId and ParentIds are not copied,
            // so the copy starts with fresh values.
            return new VerstaerkungRechteck { Bezeichnung = Bezeichnung, x = x, y = y, Breite = Breite, Hoehe = Hoehe, Dicke = Dicke, Bewehrungsgrad = Bewehrungsgrad, Schichten = Schichten };
        }
    }
}
