using System;
using System.Collections.Generic;
using Cadida.CAD.EngineDWG.Elemente;
using TA2_Calculation.contracts;

namespace TA2_Calculation
{
    /// <summary>
    /// Eine Betonschicht der Wand mit Umriss, Dicke (mm) und Öffnungen.
    /// </summary>
    public abstract class Schicht : Eingabe, ICadidaCad, IBenennbar
    {
        private int _dicke;
        private Umriss _umrisspunkte;

        /// <summary>Wird nach jeder Änderung des Umrisses gemeldet.</summary>
        public event EventHandler PunktAenderung;

        protected Schicht()
        {
            Umrisspunkte = new Umriss();
        }

        public string Bezeichnung { get; set; } = "";

        public int Dicke
        {
            get => _dicke;
            set => Setze(ref _dicke, value);
        }

        public Umriss Umrisspunkte
        {
            get => _umrisspunkte;
            set
            {
                if (ReferenceEquals(value, _umrisspunkte))
                {
                    return;
                }
                if (_umrisspunkte != null)
                {
                    _umrisspunkte.Geaendert -= UmrissGeaendert;
                }
                _umrisspunkte = value;
                _umrisspunkte.Geaendert += UmrissGeaendert;
                UmrissGeaendert(this, EventArgs.Empty);
            }
        }

        public List<Oeffnung> Oeffnungen { get; set; } = new List<Oeffnung>();

        public ObjektID ElemId { get; set; } = new ObjektID();

        public Punkt Minxy => Umrisspunkte.Minxy;

        public Punkt Maxxy => Umrisspunkte.Maxxy;

        // Der Umriss meldet seine Änderungen selbst.
        void ICadidaCad.Aktualisiere()
        {
        }

        private void UmrissGeaendert(object sender, EventArgs e)
        {
            PunktAenderung?.Invoke(this, EventArgs.Empty);
            MeldeAenderung();
        }

        protected void KopiereVon(Schicht quelle)
        {
            Bezeichnung = quelle.Bezeichnung;
            _dicke = quelle._dicke;
            Umrisspunkte = quelle.Umrisspunkte.Kopie();
        }
    }

    /// <summary>
    /// Stahlbetonschicht. BelastungIndex und AnkerverteilungIndex sind die Schlüssel, unter denen die
    /// Projektdatei Belastung und AnkerRaster einer Vorsatzschicht als Index der Listen der Position ablegt.
    /// </summary>
    public abstract class Stahlbeton : Schicht
    {
        /// <summary>Bewehrungsgrad in %.</summary>
        public double Bewehrungsgrad { get; set; }

        public int BelastungIndex { get; set; }

        public int AnkerverteilungIndex { get; set; }
    }

    /// <summary>
    /// Tragschicht (Fertigteil) der Wand.
    /// </summary>
    public class Tragschicht : Stahlbeton
    {
        public Tragschicht()
        {
            Bezeichnung = "Tragschicht";
            Dicke = 180;
            Umrisspunkte = Umriss.Rechteck(0, 0, 6000, 3000);
        }

        /// <summary>Dicke des Fertigteils in mm.</summary>
        public double DickeFt => Dicke;

        internal Tragschicht Kopie()
        {
            var kopie = new Tragschicht();
            kopie.KopiereVon(this);
            kopie.Bewehrungsgrad = Bewehrungsgrad;
            return kopie;
        }
    }
}
