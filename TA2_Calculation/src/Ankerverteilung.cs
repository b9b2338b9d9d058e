/*
 * Holds the input values of an anchor grid for Vorsatzschichten, the manually set or stored anchor
 * positions, further values kept in the project file, and the results the calculation writes back.
 * The grid inputs and EntwurfsNeigung store their values through the inherited Setze, while the
 * other project-file keys are plain auto-properties. AnkerRaster reads PassRaster, the four edge
 * distances, MinAbstTaH, MinAbstTaD and the FelderFestgelegt counts to place anchors. Kopie yields
 * an instance whose lists can be edited independently.
 */
using System.Collections.Generic;
using System.Linq;
using Ixlavio.Common.Geometrie;
using TA2;

namespace TA2_Calculation
{
    /// <summary>
    /// Ankerverteilung (Ankerraster), die Vorsatzschichten zugewiesen wird. Abstände in mm.
    /// </summary>
    public class Ankerverteilung : Eingabe
    {
        /// <summary>
        /// Karo places anchors at MinAbstTaH in both directions, while NachReglement divides each
        /// span into FelderFestgelegtX/Y equal fields instead.
        /// </summary>
        private RasterTyp _passRaster = RasterTyp.Karo;
        /// <summary>
        /// Each edge distance defaults to 100 mm; AnkerRaster insets the grid by each side's own
        /// value, but keeps every anchor at least the smallest of the four away from the outline
        /// and from openings.
        /// </summary>
        private double _minXedR = 100;
        private double _minXedL = 100;
        private double _minYedO = 100;
        private double _minYedU = 100;
        /// <summary>
        /// Example for Karo along x: a 1000 mm span between the edge distances gives floor(1000 /
        /// 420) = 2 fields, so three anchors 420 mm apart, with 160 mm of rest split as 80 mm on
        /// each side.
        /// </summary>
        private double _minAbstTaH = 420;
        private double _minAbstTaD = 420;
        /// <summary>
        /// The default of 0 makes NachReglement fall back to as many fields as MinAbstTaH allows.
        /// </summary>
        private int _felderFestgelegtX;
        private int _felderFestgelegtY;
        private double _entwurfsNeigung;

        public string Bezeichnung { get; set; } = "Ankerverteilung";

        public RasterTyp PassRaster { get => _passRaster; set => Setze(ref _passRaster, value); }
        /// <summary>Mindestrandabstand rechts.</summary>
        public double MinXedR { get => _minXedR; set => Setze(ref _minXedR, value); }
        /// <summary>Mindestrandabstand links.</summary>
        public double MinXedL { get => _minXedL; set => Setze(ref _minXedL, value); }
        /// <summary>Mindestrandabstand oben.</summary>
        public double MinYedO { get => _minYedO; set => Setze(ref _minYedO, value); }
        /// <summary>Mindestrandabstand unten.</summary>
        public double MinYedU { get => _minYedU; set => Setze(ref _minYedU, value); }
        /// <summary>Mindestachsabstand der Horizontalanker.</summary>
        public double MinAbstTaH { get => _minAbstTaH; set => Setze(ref _minAbstTaH, value); }
        /// <summary>Mindestachsabstand der Diagonalanker.</summary>
        public double MinAbstTaD { get => _minAbstTaD; set => Setze(ref _minAbstTaD, value); }
        /// <summary>Anzahl der Felder in x bei NachReglement (0 = nicht festgelegt).</summary>
        public int FelderFestgelegtX { get => _felderFestgelegtX; set => Setze(ref _felderFestgelegtX, value); }
        /// <summary>Anzahl der Felder in y bei NachReglement (0 = nicht festgelegt).</summary>
        public int FelderFestgelegtY { get => _felderFestgelegtY; set => Setze(ref _felderFestgelegtY, value); }

        /// <summary>Ankerpositionen von Hand (Ohne) bzw. gespeichert (Neutral).</summary>
        public List<PunktS> TahPositionen { get; private set; } = new List<PunktS>();
        /// <summary>
        /// The setter is private, so only Kopie replaces these lists; other code changes their
        /// contents.
        /// </summary>
        public List<PunktS> TadPositionen { get; private set; } = new List<PunktS>();
        public List<PunktS> TahPositionenKonstruktiv { get; private set; } = new List<PunktS>();

        #region Weitere Schlüssel der Projektdatei
        public double NeigungsbereichVon { get; set; }
        public double NeigungsbereichBis { get; set; }
        public double ZugKraftTreppen { get; set; }
        public double KmSchubdrehSchrauben { get; set; }
        public double QkD { get; set; }
        public double StandardQku { get; set; }
        public double zugkraefte { get; set; }
        public double EntwurfsNeigung { get => _entwurfsNeigung; set => Setze(ref _entwurfsNeigung, value); }
        public bool Bemessung { get; set; }
        #endregion

        #region Ergebnisse der Berechnung
        /// <summary>
        /// Only code in this assembly writes these results; everything else can only read them.
        /// </summary>
        public double VorhAchsAbstXhoriz { get; internal set; }
        public double VorhAchsAbstYhoriz { get; internal set; }
        public double VorhRandAbstXhoriz { get; internal set; }
        public double VorhRandAbstYhoriz { get; internal set; }
        public double VorhAchsAbstXdiag { get; internal set; }
        public double VorhAchsAbstYdiag { get; internal set; }
        public double VorhRandAbstXdiag { get; internal set; }
        public double VorhRandAbstYdiag { get; internal set; }
        public double AbsolutMinAchsAbstand { get; internal set; }
        public double AbsolutMinRandAbstand { get; internal set; }
        public double MassgebenderAbstandX { get; internal set; }
        public double MassgebenderAbstandY { get; internal set; }
        #endregion

        /// <summary>
        /// Returns a copy whose position lists can be edited without touching this instance.
        /// </summary>
        internal Ankerverteilung Kopie()
        {
            // MemberwiseClone copies field by field, so the three lists would stay shared until
            // they are replaced below.
            var kopie = (Ankerverteilung)MemberwiseClone();
            kopie.LoeseEreignisse();
            // Each point is rebuilt as a new PunktS, so moving a point in the copy leaves the
            // original's point where it was.
            kopie.TahPositionen = TahPositionen.Select(p => new PunktS(p.X, p.Y, p.Z)).ToList();
            kopie.TadPositionen = TadPositionen.Select(p => new PunktS(p.X, p.Y, p.Z)).ToList();
            kopie.TahPositionenKonstruktiv = TahPositionenKonstruktiv.Select(p => new PunktS(p.X, p.Y, p.Z)).ToList();
            return kopie;
        }
    }
}
