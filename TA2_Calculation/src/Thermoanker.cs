using System;
using System.Collections.Generic;
using Cadida.CAD.EngineDWG.Elemente;
using TA2;
using TA2.Thermisch;

namespace TA2_Calculation
{
    /// <summary>
    /// Querschnitt eines Ankerstabs.
    /// </summary>
    public class Querschnitt
    {
        /// <summary>Stabdurchmesser in mm.</summary>
        public double Durchmesser { get; internal set; }

        /// <summary>Fläche in mm².</summary>
        internal double Flaeche => Math.PI * Durchmesser * Durchmesser / 4;
    }

    /// <summary>
    /// Ergebnis einer Ankerart einer Vorsatzschicht: Horizontalanker (Tah) oder Diagonalanker (Tad).
    /// Kräfte in kN, Momente in kNm, Längen und Verformungen in mm, Winkel in Grad (zur Wandebene);
    /// Auslastung = Einwirkung / Widerstand, Status = Auslastung ≤ 1.
    /// Die Anker sind Stäbe aus glasfaserverstärktem Kunststoff (GFK).
    /// </summary>
    public class Thermoanker
    {
        /// <summary>Stabdurchmesser (mm) je Horizontalankertyp: d80 = Ø 8,0 mm.</summary>
        internal static readonly Dictionary<TDuebelChoices, double> DurchmesserTah = new Dictionary<TDuebelChoices, double> { [TDuebelChoices.d80] = 8.0 };
        /// <summary>Stabdurchmesser (mm) je Diagonalankertyp: d16 = Ø 16 mm.</summary>
        internal static readonly Dictionary<QueryAnkerTypes, double> DurchmesserTad = new Dictionary<QueryAnkerTypes, double> { [QueryAnkerTypes.d16] = 16.0 };

        /// <summary>Charakteristische Zugfestigkeit GFK in N/mm².</summary>
        internal const double FtkGfk = 1000;
        /// <summary>Charakteristische Druckfestigkeit GFK in N/mm².</summary>
        internal const double FckGfk = 500;
        /// <summary>Charakteristische Schubfestigkeit GFK (quer zur Faser) in N/mm².</summary>
        internal const double TaukGfk = 150;
        /// <summary>Elastizitätsmodul GFK in N/mm².</summary>
        internal const double EGfk = 60000;
        /// <summary>Teilsicherheitsbeiwert des GFK-Stabs (-).</summary>
        internal const double GammaMGfk = 1.3;
        /// <summary>Anteil von FtkGfk, den der Stab unter dauernder Zwangsverformung tragen darf (-).</summary>
        internal const double FaktorDauerstand = 0.3;
        /// <summary>Dichte GFK in kg/mm³ (2000 kg/m³).</summary>
        internal const double DichteGfk = 2.0e-6;

        /// <summary>Ankerpositionen aus dem Raster (CAD-Punkte in mm).</summary>
        public List<Punkt> Positionen { get; } = new List<Punkt>();
        /// <summary>Zusätzliche (konstruktive) Anker.</summary>
        public List<Punkt> PositionenExtra { get; } = new List<Punkt>();
        public string Bezeichnung { get; internal set; } = "";
        public Querschnitt Querschnitt { get; } = new Querschnitt();
        public double VerbundlaengeVs { get; internal set; }
        public double VerbundlaengeTs { get; internal set; }
        public double Laenge { get; internal set; }
        public double Einbauwinkel { get; internal set; }

        /// <summary>Anzahl aller Anker.</summary>
        internal int Anzahl => Positionen.Count + PositionenExtra.Count;
        /// <summary>Gewicht eines Ankers in kg.</summary>
        internal double Gewicht => Querschnitt.Flaeche * Laenge * DichteGfk;
        /// <summary>Zugtragfähigkeit des Stabs in kN.</summary>
        internal double NRdStab => Querschnitt.Flaeche * FtkGfk / GammaMGfk / 1000;

        public bool StatusVerteilung { get; internal set; }

        public double EinwirkungZugEnd { get; internal set; }
        public double WiderstandZug { get; internal set; }
        public double AuslastungEndZug { get; internal set; }
        public bool StatusEndzustand { get; internal set; }

        public double EinwirkungDruckEnd { get; internal set; }
        public double WiderstandDruck { get; internal set; }
        public double AuslastungEndDruck { get; internal set; }

        public double NtaRd { get; internal set; }
        public double VtaRd { get; internal set; }
        public double MtaRd { get; internal set; }
        public double EinwirkungQuerkraft { get; internal set; }
        public double EinwirkungMomentAusGewicht { get; internal set; }
        public double AuslastungQuerschnitt { get; internal set; }
        public bool StatusQuerschnitt { get; internal set; }

        public double EinwirkungZugBauzustand { get; internal set; }
        public double WiderstandZugBauzustand { get; internal set; }
        public double AuslastungBauzustand { get; internal set; }
        public bool StatusBauzustand { get; internal set; }

        public double EinwirkungDauerVerformung { get; internal set; }
        public double WiderstandDauerVerformung { get; internal set; }
        public double MaxEntfernungVerformungsruhepunkt { get; internal set; }
        public bool StatusDauerVerformung { get; internal set; }

        public double EinwirkungDurchbiegGrenze { get; internal set; }
        public double WiderstandDurchbiegGrenze { get; internal set; }
        public bool StatusDurchbiegGrenze { get; internal set; }
    }
}
