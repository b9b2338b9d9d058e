// Stand-in for the DWG CAD engine: colours, line weights, dimension styles, draw order, layers and object events
// of the active in-memory drawing (Dokument.Aktiv).
using System;
using System.Collections.Generic;
using System.Linq;
using Cadida.CAD.EngineDWG.Elemente;

namespace Cadida.CAD.EngineDWG.Elemente.Eigenschaften
{
    public class Farbe
    {
        public enum Farbtyp { DurchLayerBestimmt }

        internal readonly int R, G, B;
        internal readonly bool DurchLayer;

        public Farbe(int r, int g, int b)
        {
            R = r; G = g; B = b;
        }

        public Farbe(Farbtyp typ)
        {
            DurchLayer = true;
        }
    }

    public class LinienStärke
    {
        public enum Linienstärke { Linie_0_20_mm, Linie_0_25_mm }

        public Linienstärke Stärke { get; set; }
    }

    public static class BemaßungsStil
    {
        // Die Stile kommen aus der geöffneten Zeichnung (Vorlage).
        public static List<string> GibAlleNamen() => Dokument.Aktiv.Stile.Keys.ToList();

        public static ObjektID GibID(string name) => new ObjektID(Dokument.Aktiv.Stile[name]);

        public static ObjektID AktuellId { set { Dokument.Aktiv.AktuellerStil = value.Wert; } }
    }

    public static class Sortierung
    {
        public enum Reihenfolge { GanzHinten }

        public static void SetzeReihenfolge(ObjektID id, Reihenfolge reihenfolge)
        {
            var eintrag = Dokument.Aktiv.Gib(id);
            Dokument.Aktiv.Einträge.Remove(eintrag);
            Dokument.Aktiv.Einträge.Insert(0, eintrag);
            Dokument.Aktiv.MeldeNeuzeichnen(false);
        }
    }
}

namespace Cadida.CAD.EngineDWG.Layerly
{
    public static class Layer
    {
        public static List<string> GibNamen() => Dokument.Aktiv.Layer.Keys.ToList();

        public static ObjektID Erzeuge(string name)
        {
            if (!Dokument.Aktiv.Layer.ContainsKey(name))
                Dokument.Aktiv.Layer[name] = Dokument.Aktiv.NeueId();
            return GibID(name);
        }

        public static void SetzeAktuellenLayer(ObjektID layer) => Dokument.Aktiv.AktuellerLayer = Dokument.Aktiv.LayerName(layer);

        public static ObjektID GibID(string name) =>
            Dokument.Aktiv.Layer.TryGetValue(name, out var id) ? new ObjektID(id) : new ObjektID();

        public static ObjektID GibAktuellen() => GibID(Dokument.Aktiv.AktuellerLayer);

        public static string GibNameVonObjekt(ObjektID obj) => Dokument.Aktiv.Gib(obj)?.Layer ?? "";

        public static ObjektID GibIDVonObjekt(ObjektID obj) => GibID(Dokument.Aktiv.Gib(obj).Layer);
    }
}

namespace Cadida.CAD.EngineDWG.Ereignis
{
    // Leitet die Änderungen der Zeichnung weiter, solange MeldeEventsAn gilt.
    public class ObjektEreignisse
    {
        public event Action<ObjektID> ObjektGelöschtEreignis;
        public event Action<ObjektID> ObjektHinzugefügtEreignis;
        public event Action<List<ObjektID>> ObjektSelektiertEreignis;
        public event Action<ObjektID> ObjektGeändertEreignis;

        public void MeldeEventsAn()
        {
            if (!Dokument.Empfänger.Contains(this)) Dokument.Empfänger.Add(this);
        }

        public void MeldeEventsAb() => Dokument.Empfänger.Remove(this);

        internal void MeldeGelöscht(ObjektID id) => ObjektGelöschtEreignis?.Invoke(id);
        internal void MeldeHinzugefügt(ObjektID id) => ObjektHinzugefügtEreignis?.Invoke(id);
        internal void MeldeSelektiert(List<ObjektID> ids) => ObjektSelektiertEreignis?.Invoke(ids);
        internal void MeldeGeändert(ObjektID id) => ObjektGeändertEreignis?.Invoke(id);
    }
}
