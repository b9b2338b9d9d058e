// Stand-in for the DWG CAD engine: turns the objects of the in-memory drawing into plain strokes for the control,
// the bitmap and the XAML copy of the drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Cadida.CAD.EngineDWG;
using Cadida.CAD.EngineDWG.Elemente.Eigenschaften;

namespace Sollavex.CAD.EngineDWG.Helfer
{
    internal class Strich
    {
        internal long Id;                // das Objekt der obersten Ebene (Auswahl)
        internal List<Point> Punkte = new List<Point>();
        internal bool Geschlossen;
        internal byte Deckkraft;         // > 0: Fläche füllen
        internal byte R, G, B;
        internal double Breite;          // in mm
        internal string Text;
    }

    internal static class Darstellung
    {
        internal static List<Strich> GibStriche(Dokument dokument)
        {
            var striche = new List<Strich>();
            foreach (var e in dokument.Einträge)
                FügeHinzu(dokument, e, e.Id, new Vector(), null, striche, 0);
            return striche;
        }

        private static void FügeHinzu(Dokument d, Eintrag e, long id, Vector versatz, Farbe blockFarbe, List<Strich> striche, int tiefe)
        {
            var farbe = e.Farbe == null || e.Farbe.DurchLayer ? blockFarbe : e.Farbe;
            var s = new Strich { Id = id, R = (byte)(farbe?.R ?? 0), G = (byte)(farbe?.G ?? 0), B = (byte)(farbe?.B ?? 0),
                Breite = e.Stärke == LinienStärke.Linienstärke.Linie_0_20_mm ? 0.20 : 0.25, Geschlossen = e.Geschlossen };
            var punkte = e.Punkte.Select(p => new Point(p.X, p.Y) + versatz).ToList();
            switch (e.Art)
            {
                case "Block":
                    if (tiefe < 10 && d.Blöcke.TryGetValue(e.Name, out var inhalt))
                        foreach (var kind in inhalt)
                            FügeHinzu(d, kind, id, punkte[0] - new Point(), farbe, striche, tiefe + 1);
                    return;
                case "Kreis":
                    for (int i = 0; i < 48; i++)
                        s.Punkte.Add(punkte[0] + new Vector(Math.Cos(i * Math.PI / 24), Math.Sin(i * Math.PI / 24)) * e.Wert);
                    s.Geschlossen = true;
                    break;
                case "Schraffur":
                    s.Punkte = punkte;
                    s.Deckkraft = (byte)(e.Name == "SOLID" ? 255 : 70);
                    break;
                case "Bemaßung":
                    var richtung = punkte[1] - punkte[0];
                    var normale = richtung.Length > 0 ? new Vector(-richtung.Y, richtung.X) / richtung.Length * e.Wert : new Vector();
                    s.Punkte = new List<Point> { punkte[0], punkte[0] + normale, punkte[1] + normale, punkte[1] };
                    s.Text = richtung.Length.ToString("F" + d.Genauigkeit, CultureInfo.CurrentCulture);
                    break;
                default:
                    s.Punkte = punkte;
                    break;
            }
            if (s.Punkte.Count > 0) striche.Add(s);
        }

        internal static Rect GibGrenzen(List<Strich> striche)
        {
            var alle = striche.SelectMany(s => s.Punkte).ToList();
            if (alle.Count == 0) return new Rect(0, 0, 1000, 1000);
            var grenzen = new Rect(alle[0], alle[0]);
            alle.ForEach(p => grenzen.Union(p));
            if (grenzen.Width <= 0) grenzen.Width = 1;
            if (grenzen.Height <= 0) grenzen.Height = 1;
            return grenzen;
        }
    }
}
