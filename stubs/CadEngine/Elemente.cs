// Stand-in for the DWG CAD engine: points, object ids and the static drawing API (Cadida.CAD.EngineDWG.Elemente),
// acting on the active in-memory drawing (Dokument.Aktiv).
using System;
using System.Collections.Generic;
using System.Linq;
using Cadida.CAD.EngineDWG.Elemente.Eigenschaften;
using Ixlavio.Common.Geometrie;

namespace Cadida.CAD.EngineDWG.Elemente
{
    public class Punkt
    {
        public Punkt() { }

        public Punkt(double x, double y, double z)
        {
            X = x; Y = y; Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        // Das Objekt der Zeichnung, das an diesem Punkt hängt (z.B. eine Blockreferenz).
        public ObjektID ObjektID { get; set; }

        public bool IstGelöscht => ObjektID.IstGelöscht;

        // == vergleicht die Koordinaten (auf PunktS.Toleranz); Equals bleibt die Identität (Listen und Datagrids halten veränderliche Punkte).
        public static bool operator ==(Punkt a, Punkt b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return Math.Abs(a.X - b.X) < PunktS.Toleranz && Math.Abs(a.Y - b.Y) < PunktS.Toleranz && Math.Abs(a.Z - b.Z) < PunktS.Toleranz;
        }

        public static bool operator !=(Punkt a, Punkt b) => !(a == b);

        public override bool Equals(object obj) => base.Equals(obj);

        public override int GetHashCode() => base.GetHashCode();
    }

    public struct ObjektID
    {
        internal readonly long Wert;

        internal ObjektID(long wert)
        {
            Wert = wert;
        }

        public bool IstNull => Wert == 0;

        public bool IstGelöscht => Wert != 0 && !Dokument.Aktiv.Existiert(Wert);

        public static bool operator ==(ObjektID a, ObjektID b) => a.Wert == b.Wert;

        public static bool operator !=(ObjektID a, ObjektID b) => a.Wert != b.Wert;

        public override bool Equals(object obj) => obj is ObjektID o && o.Wert == Wert;

        public override int GetHashCode() => Wert.GetHashCode();

        public static explicit operator string(ObjektID id) => id.Wert.ToString("X");
    }

    public static class Zeichnung
    {
        public enum EinheitsTypen { Millimeter }

        public static bool IstLinienStärkeAngezeigt { set { Dokument.Aktiv.IstLinienStärkeAngezeigt = value; Dokument.Aktiv.MeldeNeuzeichnen(false); } }

        public static EinheitsTypen Einheitstyp { set { Dokument.Aktiv.Einheit = value; } }

        public static int Genauigkeit { set { Dokument.Aktiv.Genauigkeit = value; } }

        // Eine Abwahl durch das Programm meldet keine Auswahl des Benutzers.
        public static void SelektiereKeine()
        {
            Dokument.Aktiv.Auswahl = new List<long>();
            Dokument.Aktiv.MeldeNeuzeichnen(false);
        }

        public static void ZoomAlles() => Dokument.Aktiv.MeldeNeuzeichnen(true);
    }

    public static class Objekt
    {
        public static void Lösche(ObjektID id) => Dokument.Aktiv.Lösche(new[] { id.Wert });

        // Löscht alle Objekte auf dem Layer dieses Namens.
        public static void Lösche(string layerName) =>
            Dokument.Aktiv.Lösche(Dokument.Aktiv.Einträge.Where(e => e.Layer == layerName).Select(e => e.Id));

        public static void Lösche(List<ObjektID> ids) => Dokument.Aktiv.Lösche(ids.Select(i => i.Wert));
    }

    public class Polylinie
    {
        private readonly Eintrag _eintrag;

        public Polylinie(ObjektID id)
        {
            _eintrag = Dokument.Aktiv.Gib(id);
        }

        public static ObjektID FügeEin(List<Punkt> punkte, ObjektID layer, Farbe farbe) => FügeEin("Polylinie", punkte, layer, farbe);

        internal static ObjektID FügeEin(string art, List<Punkt> punkte, ObjektID layer, Farbe farbe)
        {
            var eintrag = new Eintrag { Art = art, Layer = Dokument.Aktiv.LayerName(layer), Farbe = farbe };
            eintrag.Punkte = new Eintrag { Punkte = punkte }.Kopie().Punkte;
            return Dokument.Aktiv.FügeHinzu(eintrag);
        }

        public static void Schließe(ObjektID id, bool geschlossen)
        {
            var eintrag = Dokument.Aktiv.Gib(id);
            eintrag.Geschlossen = geschlossen;
            Dokument.Aktiv.Ändere(eintrag);
        }

        public LinienStärke Linienstärke { set { _eintrag.Stärke = value.Stärke; Dokument.Aktiv.Ändere(_eintrag); } }

        public Farbe Farbe { set { _eintrag.Farbe = value; Dokument.Aktiv.Ändere(_eintrag); } }

        public string Linientyp { set { _eintrag.Linientyp = value; Dokument.Aktiv.Ändere(_eintrag); } }

        public double LinientypFaktor { set { _eintrag.LinientypFaktor = value; Dokument.Aktiv.Ändere(_eintrag); } }
    }

    public class Polylinie3d : Polylinie
    {
        public Polylinie3d(ObjektID id) : base(id) { }

        public new static ObjektID FügeEin(List<Punkt> punkte, ObjektID layer, Farbe farbe) => FügeEin("Polylinie3d", punkte, layer, farbe);

        public static List<Punkt> GibPunkte(ObjektID id) => Dokument.Aktiv.Gib(id).Kopie().Punkte;

        public static bool IstPolylinie3d(ObjektID id) => Dokument.Aktiv.Gib(id)?.Art == "Polylinie3d";

        public static bool IstPolylinieGeschlossen(ObjektID id)
        {
            var eintrag = Dokument.Aktiv.Gib(id);
            return eintrag != null && eintrag.Art.StartsWith("Polylinie") && eintrag.Geschlossen;
        }

        // Ersetzt die Eckpunkte.
        public static void Verschiebe(ObjektID id, List<Punkt> neuePunkte)
        {
            var eintrag = Dokument.Aktiv.Gib(id);
            eintrag.Punkte = new Eintrag { Punkte = neuePunkte }.Kopie().Punkte;
            Dokument.Aktiv.Ändere(eintrag);
        }
    }

    public class Linie
    {
        private readonly Eintrag _eintrag;

        public Linie(ObjektID id)
        {
            _eintrag = Dokument.Aktiv.Gib(id);
        }

        public static ObjektID FügeEin(Punkt von, Punkt bis, ObjektID layer, Farbe farbe) =>
            Polylinie.FügeEin("Linie", new List<Punkt> { von, bis }, layer, farbe);

        public LinienStärke Linienstärke { set { _eintrag.Stärke = value.Stärke; Dokument.Aktiv.Ändere(_eintrag); } }
    }

    public static class Kreis
    {
        public static ObjektID FügeEin(Punkt mittelpunkt, double radius, ObjektID layer, Farbe farbe) =>
            Dokument.Aktiv.FügeHinzu(new Eintrag
            {
                Art = "Kreis", Layer = Dokument.Aktiv.LayerName(layer), Farbe = farbe, Wert = radius,
                Punkte = new List<Punkt> { new Punkt(mittelpunkt.X, mittelpunkt.Y, mittelpunkt.Z) }
            });
    }

    public static class Bemaßung
    {
        public static ObjektID FügeEin(Punkt p1, Punkt p2, double abstand, ObjektID layer, Farbe farbe)
        {
            var stil = Dokument.Aktiv.Stile.FirstOrDefault(s => s.Value == Dokument.Aktiv.AktuellerStil).Key ?? "";
            return Dokument.Aktiv.FügeHinzu(new Eintrag
            {
                Art = "Bemaßung", Layer = Dokument.Aktiv.LayerName(layer), Farbe = farbe, Wert = abstand, Name = stil,
                Punkte = new Eintrag { Punkte = new List<Punkt> { p1, p2 } }.Kopie().Punkte
            });
        }
    }

    public static class Schraffur
    {
        public static ObjektID FügeEin(ObjektID umriss, ObjektID layer, Farbe farbe, string muster) =>
            FügeEin(umriss, layer, farbe, muster, 1, 0);

        // Die Schraffur übernimmt die Punkte des Umrisses; sie bleibt, wenn der Umriss gelöscht wird.
        public static ObjektID FügeEin(ObjektID umriss, ObjektID layer, Farbe farbe, string muster, double skalierung, double winkel) =>
            Dokument.Aktiv.FügeHinzu(new Eintrag
            {
                Art = "Schraffur", Layer = Dokument.Aktiv.LayerName(layer), Farbe = farbe, Name = muster, Wert = skalierung,
                Winkel = winkel, Geschlossen = true, Punkte = Dokument.Aktiv.Gib(umriss).Kopie().Punkte
            });
    }

    public class Block
    {
        public Block(ObjektID id)
        {
            ObjektID = id;
        }

        public ObjektID ObjektID { get; private set; }

        // Fügt eine Referenz der Blockdefinition ein; danach ist ObjektID die neue Referenz.
        public void FügeEin(string blockName, Punkt einfügePunkt, ObjektID layer, Farbe farbe)
        {
            ObjektID = Dokument.Aktiv.FügeHinzu(new Eintrag
            {
                Art = "Block", Layer = Dokument.Aktiv.LayerName(layer), Farbe = farbe, Name = blockName,
                Punkte = new List<Punkt> { new Punkt(einfügePunkt.X, einfügePunkt.Y, einfügePunkt.Z) }
            });
        }

        public Punkt EinfügePunkt { set { Verschiebe(ObjektID, value); } }

        // Die Definition hält Kopien der Objekte, die danach gelöscht werden dürfen; schon gelöschte fehlen in ihr.
        public static void ErzeugeBlockEintrag(string name, List<ObjektID> elemente, ObjektID layer)
        {
            Dokument.Aktiv.Blöcke[name] = elemente.Select(Dokument.Aktiv.Gib).Where(e => e != null).Select(e => e.Kopie()).ToList();
        }

        public static IEnumerable<ObjektID> GibAlleBlockReferenzenIDs(string blockName) =>
            Dokument.Aktiv.Einträge.Where(e => e.Art == "Block" && e.Name == blockName).Select(e => new ObjektID(e.Id)).ToList();

        public static void Verschiebe(ObjektID id, Punkt ziel)
        {
            var eintrag = Dokument.Aktiv.Gib(id);
            eintrag.Punkte = new List<Punkt> { new Punkt(ziel.X, ziel.Y, ziel.Z) };
            Dokument.Aktiv.Ändere(eintrag);
        }

        public static Punkt GibEinfügePunkt(ObjektID id)
        {
            var p = Dokument.Aktiv.Gib(id)?.Punkte[0];
            return p == null ? null : new Punkt(p.X, p.Y, p.Z) { ObjektID = id };
        }
    }
}
