// Stand-in for the DWG CAD engine: the in-memory drawing behind the static API and the DokumentDwg control,
// with its plain text form (used for opening the template and for every export).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Cadida.CAD.EngineDWG.Elemente;
using Cadida.CAD.EngineDWG.Elemente.Eigenschaften;
using Cadida.CAD.EngineDWG.Ereignis;

namespace Cadida.CAD.EngineDWG
{
    // Ein Objekt der Zeichnung: Polylinie, Polylinie3d, Linie, Kreis, Bemaßung, Schraffur oder Block (Referenz).
    internal class Eintrag
    {
        internal long Id;
        internal string Art;
        internal string Layer;
        internal List<Punkt> Punkte = new List<Punkt>();
        internal Farbe Farbe;
        internal LinienStärke.Linienstärke? Stärke;
        internal bool Geschlossen;
        internal double Wert;       // Radius, Abstand der Bemaßung oder Skalierung der Schraffur
        internal double Winkel;
        internal string Name = "";  // Blockname, Schraffurmuster oder Bemaßungsstil
        internal string Linientyp = "";
        internal double LinientypFaktor = 1;

        internal Eintrag Kopie()
        {
            var kopie = (Eintrag)MemberwiseClone();
            kopie.Punkte = Punkte.Select(p => new Punkt(p.X, p.Y, p.Z)).ToList();
            return kopie;
        }
    }

    internal class Dokument
    {
        // Solange kein DokumentDwg aktiviert ist, zeichnet die API in eine leere Zeichnung.
        internal static Dokument Aktiv = new Dokument();
        internal static readonly List<ObjektEreignisse> Empfänger = new List<ObjektEreignisse>();

        private long _nächsteId = 1;
        internal readonly List<Eintrag> Einträge = new List<Eintrag>();
        internal readonly Dictionary<string, long> Layer = new Dictionary<string, long>();
        internal readonly Dictionary<string, long> Stile = new Dictionary<string, long>();
        internal readonly Dictionary<string, List<Eintrag>> Blöcke = new Dictionary<string, List<Eintrag>>();
        internal List<long> Auswahl = new List<long>();
        internal string AktuellerLayer = "0";
        internal long AktuellerStil;
        internal bool IstLinienStärkeAngezeigt;
        internal Zeichnung.EinheitsTypen Einheit;
        internal int Genauigkeit = 2;

        // Meldet dem Control, dass neu zu zeichnen ist (true: auf alles zoomen).
        internal event Action<bool> Geändert;

        internal Dokument()
        {
            Layer["0"] = NeueId();
        }

        internal long NeueId() => _nächsteId++;

        internal Eintrag Gib(ObjektID id) => Einträge.Find(e => e.Id == id.Wert);

        internal bool Existiert(long id) => Einträge.Exists(e => e.Id == id) || Layer.ContainsValue(id) || Stile.ContainsValue(id);

        internal string LayerName(ObjektID layer) => Layer.FirstOrDefault(l => l.Value == layer.Wert).Key ?? "0";

        internal void MeldeNeuzeichnen(bool zoomAlles) => Geändert?.Invoke(zoomAlles);

        internal ObjektID FügeHinzu(Eintrag eintrag)
        {
            eintrag.Id = NeueId();
            Einträge.Add(eintrag);
            var id = new ObjektID(eintrag.Id);
            foreach (var e in Empfänger.ToList()) e.MeldeHinzugefügt(id);
            MeldeNeuzeichnen(false);
            return id;
        }

        internal void Ändere(Eintrag eintrag)
        {
            var id = new ObjektID(eintrag.Id);
            foreach (var e in Empfänger.ToList()) e.MeldeGeändert(id);
            MeldeNeuzeichnen(false);
        }

        // Verschiebt die Objekte um dx, dy und meldet jedes als geändert.
        internal void Verschiebe(List<long> ids, double dx, double dy)
        {
            foreach (var eintrag in Einträge.Where(e => ids.Contains(e.Id)).ToList())
            {
                eintrag.Punkte.ForEach(p => { p.X += dx; p.Y += dy; });
                Ändere(eintrag);
            }
        }

        internal void Lösche(IEnumerable<long> ids)
        {
            foreach (var id in ids.ToList())
            {
                if (Einträge.RemoveAll(e => e.Id == id) == 0) continue;
                Auswahl.Remove(id);
                foreach (var e in Empfänger.ToList()) e.MeldeGelöscht(new ObjektID(id));
            }
            MeldeNeuzeichnen(false);
        }

        internal void Selektiere(List<long> ids)
        {
            if (ids.SequenceEqual(Auswahl)) return;
            Auswahl = ids;
            var liste = ids.Select(i => new ObjektID(i)).ToList();
            foreach (var e in Empfänger.ToList()) e.MeldeSelektiert(liste);
            MeldeNeuzeichnen(false);
        }

        #region Textform
        private static readonly CultureInfo Kultur = CultureInfo.InvariantCulture;

        internal void Speichere(string datei)
        {
            var zeilen = new List<string> { "# Zeichnung (Textform des CAD-Stand-ins)", "EINHEIT\t" + Einheit + "\t" + Genauigkeit };
            zeilen.AddRange(Layer.Select(l => "LAYER\t" + l.Value + "\t" + l.Key));
            zeilen.AddRange(Stile.Select(s => "STIL\t" + s.Value + "\t" + s.Key));
            foreach (var block in Blöcke)
            {
                zeilen.Add("BLOCK\t" + block.Key);
                zeilen.AddRange(block.Value.Select(Zeile));
                zeilen.Add("ENDBLOCK");
            }
            zeilen.AddRange(Einträge.Select(Zeile));
            File.WriteAllLines(datei, zeilen);
        }

        private static string Zeile(Eintrag e)
        {
            return string.Join("\t", e.Art, e.Id, e.Layer,
                e.Farbe == null || e.Farbe.DurchLayer ? "Layer" : e.Farbe.R + "," + e.Farbe.G + "," + e.Farbe.B,
                e.Stärke?.ToString() ?? "", e.Geschlossen, e.Wert.ToString(Kultur), e.Winkel.ToString(Kultur), e.Name,
                e.Linientyp, e.LinientypFaktor.ToString(Kultur),
                string.Join(";", e.Punkte.Select(p => string.Join(",", p.X.ToString(Kultur), p.Y.ToString(Kultur), p.Z.ToString(Kultur)))));
        }

        internal void Lade(string datei)
        {
            Einträge.Clear(); Layer.Clear(); Stile.Clear(); Blöcke.Clear(); Auswahl.Clear();
            List<Eintrag> ziel = Einträge;
            foreach (var zeile in File.ReadAllLines(datei).Where(z => z.Length > 0 && z[0] != '#'))
            {
                var f = zeile.Split('\t');
                switch (f[0])
                {
                    case "EINHEIT":
                        Einheit = (Zeichnung.EinheitsTypen)Enum.Parse(typeof(Zeichnung.EinheitsTypen), f[1]);
                        Genauigkeit = int.Parse(f[2], Kultur);
                        break;
                    case "LAYER": Layer[f[2]] = long.Parse(f[1], Kultur); break;
                    case "STIL": Stile[f[2]] = long.Parse(f[1], Kultur); break;
                    case "BLOCK": ziel = Blöcke[f[1]] = new List<Eintrag>(); break;
                    case "ENDBLOCK": ziel = Einträge; break;
                    default:
                        var farbe = f[3].Split(',');
                        ziel.Add(new Eintrag
                        {
                            Art = f[0], Id = long.Parse(f[1], Kultur), Layer = f[2],
                            Farbe = farbe.Length == 3 ? new Farbe(int.Parse(farbe[0]), int.Parse(farbe[1]), int.Parse(farbe[2])) : new Farbe(Farbe.Farbtyp.DurchLayerBestimmt),
                            Stärke = f[4].Length > 0 ? (LinienStärke.Linienstärke?)Enum.Parse(typeof(LinienStärke.Linienstärke), f[4]) : null,
                            Geschlossen = bool.Parse(f[5]), Wert = double.Parse(f[6], Kultur), Winkel = double.Parse(f[7], Kultur),
                            Name = f[8], Linientyp = f[9], LinientypFaktor = double.Parse(f[10], Kultur),
                            Punkte = f[11].Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(','))
                                .Select(p => new Punkt(double.Parse(p[0], Kultur), double.Parse(p[1], Kultur), double.Parse(p[2], Kultur))).ToList()
                        });
                        break;
                }
            }
            var ids = Einträge.Select(e => e.Id).Concat(Layer.Values).Concat(Stile.Values);
            _nächsteId = ids.Any() ? ids.Max() + 1 : 1;
            AktuellerLayer = Layer.Keys.FirstOrDefault() ?? "0";
            MeldeNeuzeichnen(true);
        }
        #endregion
    }
}
