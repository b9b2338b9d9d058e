using System;
using System.Collections.Generic;
using Cadida.CAD.EngineDWG.Elemente;
using TA2_Calculation.contracts;

namespace TA2_Calculation
{
    /// <summary>
    /// Öffnung einer Position; sie gehört nach ihrer Zuweisung zur Tragschicht und/oder zu den
    /// Vorsatzschichten, deren Umriss sie enthält.
    /// </summary>
    public abstract class Oeffnung : Eingabe, ICadidaCad, IBenennbar
    {
        private SchichtZuweisung _zuweisung = SchichtZuweisung.TragUndVorsatzschicht;

        public string Bezeichnung { get; set; } = "Öffnung";

        public SchichtZuweisung Zuweisung { get => _zuweisung; set => Setze(ref _zuweisung, value); }

        public ObjektID ElemId { get; set; } = new ObjektID();

        public List<ObjektID> ParentIds { get; set; } = new List<ObjektID>();

        public Umriss Umrisspunkte { get; } = new Umriss();

        public Punkt Minxy => Umrisspunkte.Minxy;

        public Punkt Maxxy => Umrisspunkte.Maxxy;

        /// <summary>Übernimmt die Lage aus den (im CAD verschobenen) Umrisspunkten.</summary>
        public abstract void Aktualisiere();

        internal abstract Oeffnung Kopie();
    }

    /// <summary>
    /// Rechteckige Öffnung: linke untere Ecke (x, y), Breite (= Laenge, in x) und Hoehe (in y), in mm.
    /// </summary>
    public class OeffnungRechteck : Oeffnung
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

        /// <summary>Die Zuweisung als Text, so trägt die Projektdatei sie.</summary>
        public string Schichten
        {
            get => Zuweisung.ToString();
            set => Zuweisung = Enum.Parse<SchichtZuweisung>(value);
        }

        private void SetzeMass(ref double feld, double wert)
        {
            if (feld == wert)
            {
                return;
            }
            feld = wert;
            Umrisspunkte.PunktenList = Umriss.Rechteck(_x, _y, _breite, _hoehe).PunktenList;
            MeldeAenderung();
        }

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

        internal override Oeffnung Kopie()
        {
            return new OeffnungRechteck { Bezeichnung = Bezeichnung, Zuweisung = Zuweisung, x = x, y = y, Breite = Breite, Hoehe = Hoehe };
        }
    }
}
