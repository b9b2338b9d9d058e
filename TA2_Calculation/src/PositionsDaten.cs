using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TA2;

namespace TA2_Calculation
{
    /// <summary>
    /// Eine Wandposition: Eingaben, Schichten, Einwirkungskombinationen, Ankerverteilungen, Öffnungen,
    /// Verstärkungen und die Ergebnisse. Nach jeder Änderung einer Eingabe, die die Berechnung nutzt,
    /// rechnet die Position neu und meldet BerechnungAktualisiert; zwischen MeldeEreignisseAb und
    /// MeldeEreignisseAn wird nicht gerechnet und nichts gemeldet. Maße in mm.
    /// </summary>
    public class PositionsDaten
    {
        private static PositionsDaten _gezeichnet;
        private CADsteuernTA _cad;
        private bool _cadAktuell;
        private bool _ereignisseAn = true;
        private bool _rechnet;
        private bool _istGeaendert;

        private TaRegulation _itemNorm;
        private bool _istSandwich = true;
        private bool _istGestuetzt;
        private int _dickeVorsatz = 100;
        private int _dickeDaemm = 80;
        private int _dickeOrtbeton;
        private int _einbindetiefeTs;
        private int _einbindetiefeVs;
        private bool _einbindeTiefeManuell;
        private ConcreteSchichten _betonVorsatz;
        private Concrete _betonTrag = Concrete.C3037;
        private ConcreteSchichten _betonOrtbeton;
        private DaemmstoffArt _daemmstoff = DaemmstoffArt.PolystyrolXPS;
        private List<Vorsatzschicht> _vorsatzschichten = new List<Vorsatzschicht>();

        /// <summary>
        /// Eine neue Position hat eine Vorsatzschicht, die auf die erste Einwirkungskombination und die
        /// erste Ankerverteilung verweist, und keine Öffnungen und Verstärkungen.
        /// </summary>
        public PositionsDaten()
        {
            _ereignisseAn = false;
            TaBerechnung = new CalcMain(this);
            Tragschicht = new Tragschicht();
            Einwirkungskombinationen.Add(new EWK());
            Ankeranordnungen.Add(new Ankerverteilung());
            var vorsatzschicht = new Vorsatzschicht();
            FügeHinzuVorsatzschicht(ref vorsatzschicht);
            MeldeEreignisseAn();
        }

        /// <summary>
        /// Tiefe Kopie; die Vorsatzschichten der Kopie verweisen auf die Einwirkungskombinationen und
        /// Ankerverteilungen der Kopie.
        /// </summary>
        public PositionsDaten(PositionsDaten quelle)
        {
            // Alle Werte (auch die der automatischen Eigenschaften) werden übernommen.
            foreach (var feld in typeof(PositionsDaten).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (feld.FieldType.IsValueType || feld.FieldType == typeof(string))
                {
                    feld.SetValue(this, feld.GetValue(quelle));
                }
            }
            _ereignisseAn = false;
            _cadAktuell = false;
            TaBerechnung = new CalcMain(this);
            Tragschicht = quelle.Tragschicht.Kopie();
            Einwirkungskombinationen.AddRange(quelle.Einwirkungskombinationen.Select(ewk => ewk.Kopie()));
            Ankeranordnungen.AddRange(quelle.Ankeranordnungen.Select(av => av.Kopie()));
            foreach (var v in quelle.Vorsatzschichten)
            {
                var ewk = quelle.Einwirkungskombinationen.IndexOf(v.Belastung);
                var av = quelle.Ankeranordnungen.IndexOf(v.AnkerRaster);
                _vorsatzschichten.Add(v.Kopie(Einwirkungskombinationen[Math.Max(ewk, 0)], Ankeranordnungen[Math.Max(av, 0)]));
            }
            Oeffnungen.AddRange(quelle.Oeffnungen.Select(o => o.Kopie()));
            Verstaerkungen.AddRange(quelle.Verstaerkungen.Select(v => v.Kopie()));
            MeldeEreignisseAn();
        }

        public event EventHandler BerechnungAktualisiert;

        #region Eingaben
        public string ItemName { get; set; } = "";
        public string ItemRem { get; set; } = "";
        /// <summary>Anzahl gleicher Elemente.</summary>
        public int ItemNum { get; set; } = 1;
        public TaRegulation ItemNorm { get => _itemNorm; set => Setze(ref _itemNorm, value); }

        public bool IstSandwich { get => _istSandwich; set => Setze(ref _istSandwich, value); }
        public bool IstGestuetzt { get => _istGestuetzt; set => Setze(ref _istGestuetzt, value); }
        /// <summary>Dicke aller Vorsatzschichten.</summary>
        public int DickeVorsatz { get => _dickeVorsatz; set => Setze(ref _dickeVorsatz, value); }
        public int DickeDaemm { get => _dickeDaemm; set => Setze(ref _dickeDaemm, value); }
        public int DickeOrtbeton { get => _dickeOrtbeton; set => Setze(ref _dickeOrtbeton, value); }
        public int DickeGesamt => Tragschicht.Dicke + DickeVorsatz + DickeDaemm + DickeOrtbeton;
        /// <summary>Einbindetiefe der Anker in die Tragschicht; maßgebend bei EinbindeTiefeManuell.</summary>
        public int EinbindetiefeTs { get => _einbindetiefeTs; set => Setze(ref _einbindetiefeTs, value); }
        /// <summary>Einbindetiefe der Anker in die Vorsatzschicht; maßgebend bei EinbindeTiefeManuell.</summary>
        public int EinbindetiefeVs { get => _einbindetiefeVs; set => Setze(ref _einbindetiefeVs, value); }
        public bool EinbindeTiefeManuell { get => _einbindeTiefeManuell; set => Setze(ref _einbindeTiefeManuell, value); }
        public ConcreteSchichten BetonVorsatz { get => _betonVorsatz; set => Setze(ref _betonVorsatz, value); }
        public Concrete BetonTrag { get => _betonTrag; set => Setze(ref _betonTrag, value); }
        public ConcreteSchichten BetonOrtbeton { get => _betonOrtbeton; set => Setze(ref _betonOrtbeton, value); }
        public DaemmstoffArt Daemmstoff { get => _daemmstoff; set => Setze(ref _daemmstoff, value); }

        public Tragschicht Tragschicht { get; private set; }

        public List<Vorsatzschicht> Vorsatzschichten
        {
            get => _vorsatzschichten;
            set
            {
                if (ReferenceEquals(value, _vorsatzschichten))
                {
                    return;
                }
                _vorsatzschichten = value;
                Berechne();
            }
        }

        public List<EWK> Einwirkungskombinationen { get; } = new List<EWK>();
        public List<Ankerverteilung> Ankeranordnungen { get; } = new List<Ankerverteilung>();
        public List<Oeffnung> Oeffnungen { get; } = new List<Oeffnung>();
        public List<Verstaerkung> Verstaerkungen { get; } = new List<Verstaerkung>();
        #endregion

        #region Weitere Schlüssel der Projektdatei
        public string Bezeichnung { get; set; } = "";
        public int Nutzungsklasse { get; set; }
        public string NachweisArt { get; set; } = "";
        public string BrandbeanspruchungTyp { get; set; } = "";
        public string BrandbeanspruchungKonstruktionTyp { get; set; } = "";
        public string BrandbeanspruchungDurch { get; set; } = "";
        public bool NachweisBlechbeulenRechnerisch { get; set; }
        public double AbbrandZahlenwert { get; set; }
        public bool EffektiveDickeDStatus { get; set; }
        public double EffektiveDickeD { get; set; }
        public double KopfbolzenDurchmesser { get; set; }
        /// <summary>Folgt der Liste; ein gesetzter Wert wird nicht gebraucht.</summary>
        public int EWKAnzahl { get => Einwirkungskombinationen.Count; set { } }
        /// <summary>Folgt der Liste; ein gesetzter Wert wird nicht gebraucht.</summary>
        public int VorsatzschichtenAnzahl { get => Vorsatzschichten.Count; set { } }
        public int Ergebnisnummer { get; set; }
        public DateTime InsertTime { get; set; } = DateTime.Now;
        #endregion

        #region Berechnung und Ergebnisse
        public CalcMain TaBerechnung { get; }
        public Ergebnisse Ergebnisse { get; internal set; } = new Ergebnisse();

        /// <summary>
        /// Vom CAD gesetzt, wenn es die Position geändert hat; true rechnet neu.
        /// </summary>
        public bool IstGeaendert
        {
            get => _istGeaendert;
            set
            {
                _istGeaendert = value;
                if (value)
                {
                    Berechne();
                }
            }
        }

        /// <summary>Vorsatzschicht, die gerade im CAD gezeichnet wird; solange null, löscht das CAD neue Polylinien.</summary>
        public Vorsatzschicht VsTemp { get; set; }

        /// <summary>Breite und Höhe der Zeichnung (Tragschicht und Vorsatzschichten) in mm.</summary>
        public double EigentlicheBreite { get; set; }
        public double EigentlicheHoehe { get; set; }

        public bool SindDiagonalankerGebraucht()
        {
            return Vorsatzschichten.Any(v => v.ErfTadAnz > 0 || v.Tad.Positionen.Count + v.Tad.PositionenExtra.Count > 0);
        }

        public void MeldeEreignisseAb()
        {
            _ereignisseAn = false;
        }

        /// <summary>Schaltet die Ereignisse wieder ein und rechnet einmal neu.</summary>
        public void MeldeEreignisseAn()
        {
            _ereignisseAn = true;
            Verteile();
            Berechne();
        }

        private void Setze<T>(ref T feld, T wert)
        {
            if (EqualityComparer<T>.Default.Equals(feld, wert))
            {
                return;
            }
            feld = wert;
            Berechne();
        }

        /// <summary>Eine verschobene Öffnung oder ein geänderter Umriss kann die Schicht wechseln.</summary>
        private void EingabeGeaendert(object sender, EventArgs e)
        {
            Verteile();
            Berechne();
        }

        /// <summary>Führt mehrere Änderungen aus und rechnet danach einmal.</summary>
        private void Aendere(Action aenderung)
        {
            var an = _ereignisseAn;
            _ereignisseAn = false;
            aenderung();
            _ereignisseAn = an;
            Berechne();
        }

        private void Berechne()
        {
            if (!_ereignisseAn || _rechnet)
            {
                return;
            }
            _rechnet = true;
            try
            {
                foreach (var eingabe in new Eingabe[] { Tragschicht }.Concat(Vorsatzschichten).Concat(Einwirkungskombinationen)
                             .Concat(Ankeranordnungen).Concat(Oeffnungen).Concat(Verstaerkungen))
                {
                    eingabe.Geaendert -= EingabeGeaendert;
                    eingabe.Geaendert += EingabeGeaendert;
                }
                foreach (var v in Vorsatzschichten)
                {
                    v.Dicke = DickeVorsatz;
                }
                // Anker, die an ihrem Platz bleiben, behalten ihren Block im CAD: so findet das CAD einen gelöschten
                // oder verschobenen Anker auch nach dem Rechnen, das es selbst auslöst.
                var bisher = Vorsatzschichten.Select(v => (v.Tah, v.Tad)).ToList();
                TaBerechnung.Berechne();
                for (var i = 0; i < bisher.Count; i++)
                {
                    BehalteCadIds(bisher[i].Tah, Vorsatzschichten[i].Tah);
                    BehalteCadIds(bisher[i].Tad, Vorsatzschichten[i].Tad);
                }
            }
            finally
            {
                _rechnet = false;
            }
            _cadAktuell = false;
            BerechnungAktualisiert?.Invoke(this, EventArgs.Empty);
        }

        private static void BehalteCadIds(Thermoanker bisher, Thermoanker neu)
        {
            foreach (var pkt in neu.Positionen)
            {
                pkt.ObjektID = bisher.Positionen.FirstOrDefault(b => b == pkt)?.ObjektID ?? pkt.ObjektID;
            }
        }
        #endregion

        #region Listen
        /// <summary>
        /// Hängt die Vorsatzschicht an; ohne Umriss übernimmt sie den der Tragschicht, ohne gültige
        /// Belastung bzw. AnkerRaster die ersten der Position.
        /// </summary>
        public void FügeHinzuVorsatzschicht(ref Vorsatzschicht vorsatzschicht)
        {
            var vs = vorsatzschicht;
            Aendere(() =>
            {
                if (vs.Umrisspunkte.PunktenList.Count == 0)
                {
                    vs.Umrisspunkte = Tragschicht.Umrisspunkte.Kopie();
                }
                if (!Einwirkungskombinationen.Contains(vs.Belastung))
                {
                    vs.Belastung = Einwirkungskombinationen[0];
                }
                if (!Ankeranordnungen.Contains(vs.AnkerRaster))
                {
                    vs.AnkerRaster = Ankeranordnungen[0];
                }
                vs.Dicke = DickeVorsatz;
                Vorsatzschichten.Add(vs);
                Verteile();
            });
        }

        public void FügeHinzuÖffnung(ref Oeffnung oeffnung)
        {
            var neu = oeffnung;
            Aendere(() =>
            {
                Oeffnungen.Add(neu);
                Verteile();
            });
        }

        public void FügeHinzuVerstärkung(ref Verstaerkung verstaerkung)
        {
            var neu = verstaerkung;
            Aendere(() =>
            {
                Verstaerkungen.Add(neu);
                Verteile();
            });
        }

        /// <summary>Die letzte Ankerverteilung bleibt; Vorsatzschichten mit der gelöschten erhalten die erste.</summary>
        public bool LoescheAnkerraster(Ankerverteilung ankerverteilung)
        {
            if (Ankeranordnungen.Count < 2 || !Ankeranordnungen.Remove(ankerverteilung))
            {
                return false;
            }
            ankerverteilung.Geaendert -= EingabeGeaendert;
            Aendere(() =>
            {
                foreach (var v in Vorsatzschichten.Where(v => v.AnkerRaster == ankerverteilung))
                {
                    v.AnkerRaster = Ankeranordnungen[0];
                }
            });
            return true;
        }

        /// <summary>Die letzte Kombination bleibt; Vorsatzschichten mit der gelöschten erhalten die erste.</summary>
        public bool LoescheEinwirkungskombination(EWK ewk)
        {
            if (Einwirkungskombinationen.Count < 2 || !Einwirkungskombinationen.Remove(ewk))
            {
                return false;
            }
            ewk.Geaendert -= EingabeGeaendert;
            Aendere(() =>
            {
                foreach (var v in Vorsatzschichten.Where(v => v.Belastung == ewk))
                {
                    v.Belastung = Einwirkungskombinationen[0];
                }
            });
            return true;
        }

        public bool LoescheOeffnung(Oeffnung oeffnung)
        {
            if (!Oeffnungen.Remove(oeffnung))
            {
                return false;
            }
            oeffnung.Geaendert -= EingabeGeaendert;
            Aendere(Verteile);
            return true;
        }

        public bool LoescheVerstaerkung(Verstaerkung verstaerkung)
        {
            if (!Verstaerkungen.Remove(verstaerkung))
            {
                return false;
            }
            verstaerkung.Geaendert -= EingabeGeaendert;
            Aendere(Verteile);
            return true;
        }

        /// <summary>
        /// Ordnet Öffnungen und Verstärkungen den Schichten zu: Öffnungen der Tragschicht nach ihrer
        /// Zuweisung, den Vorsatzschichten die, deren Umriss sie enthält.
        /// </summary>
        private void Verteile()
        {
            Tragschicht.Oeffnungen = Oeffnungen.Where(o => o.Zuweisung == SchichtZuweisung.Tragschicht).ToList();
            foreach (var v in Vorsatzschichten)
            {
                v.Oeffnungen = Oeffnungen.Where(o => o.Zuweisung != SchichtZuweisung.Tragschicht && v.Umrisspunkte.Beinhaltet(o.Umrisspunkte)).ToList();
                v.Verstaerkungen = Verstaerkungen.Where(s => v.Umrisspunkte.Beinhaltet(s.Umrisspunkte)).ToList();
                Tragschicht.Oeffnungen.AddRange(v.Oeffnungen.Where(o => o.Zuweisung == SchichtZuweisung.TragUndVorsatzschicht && !Tragschicht.Oeffnungen.Contains(o)));
            }
        }
        #endregion

        #region Geometrie
        public void VorsatzschichtGeometrieVonTragschichtUebernehmen()
        {
            Aendere(() =>
            {
                foreach (var v in Vorsatzschichten)
                {
                    v.Umrisspunkte = Tragschicht.Umrisspunkte.Kopie();
                }
                Verteile();
            });
        }

        /// <summary>Bei einer Vorsatzschicht ihr Umriss, bei mehreren das umschließende Rechteck.</summary>
        public void TragschichtGeometrieVonVorsatzschichtUebernehmen()
        {
            if (Vorsatzschichten.Count == 0)
            {
                return;
            }
            Aendere(() =>
            {
                if (Vorsatzschichten.Count == 1)
                {
                    Tragschicht.Umrisspunkte = Vorsatzschichten[0].Umrisspunkte.Kopie();
                }
                else
                {
                    double minX = Vorsatzschichten.Min(v => v.Minxy.X), minY = Vorsatzschichten.Min(v => v.Minxy.Y);
                    Tragschicht.Umrisspunkte = Umriss.Rechteck(minX, minY, Vorsatzschichten.Max(v => v.Maxxy.X) - minX, Vorsatzschichten.Max(v => v.Maxxy.Y) - minY);
                }
                Verteile();
            });
        }
        #endregion

        #region CAD
        /// <summary>
        /// Zeichnet die Position in das CAD (alle Ansichten, für jedes Fenster gleich). Im CAD
        /// geänderte Umrisse werden vorher übernommen, wenn die Position sich seit dem letzten Zeichnen
        /// nicht geändert hat.
        /// </summary>
        public void ZeichneCAD(string fensterName)
        {
            if (_gezeichnet != this)
            {
                _gezeichnet?._cad?.MeldeEreignisseAb();
                _gezeichnet = this;
            }
            if (_cad == null)
            {
                _cad = new CADsteuernTA(this);
            }
            else
            {
                if (_cadAktuell && _cad.IstAktuellImCad())
                {
                    ElementListenAktualisieren(CadQuelle.Cad);
                }
                _cad.ZeichneNeu();
            }
            _cadAktuell = true;
        }

        /// <summary>Zeichnet nur die Vorsatzschicht für den Ausdruck; rechnet dabei nicht.</summary>
        public void ZeichneSchichtFuerAusdruck(Schicht schicht)
        {
            ZeichneCAD("");
            var an = _ereignisseAn;
            _ereignisseAn = false;
            _cad.ZeichneVorsatzFuerAusdruck(schicht);
            _ereignisseAn = an;
            _cadAktuell = false;
        }

        /// <summary>Gleicht Modell und CAD ab (CAD: Änderungen der Zeichnung übernehmen) und rechnet bei Änderungen neu.</summary>
        internal void ElementListenAktualisieren(CadQuelle quelle)
        {
            if (_cad == null)
            {
                return;
            }
            var an = _ereignisseAn;
            _ereignisseAn = false;
            var geaendert = _cad.ReaktionTragschicht(quelle) | _cad.ReaktionVorsatzschicht(quelle);
            _ereignisseAn = an;
            if (geaendert)
            {
                Berechne();
            }
        }
        #endregion
    }
}
