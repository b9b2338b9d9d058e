// Stand-in for the DWG CAD engine: the WPF CAD control (DokumentDwg) with its commands, the export of the drawing
// in plain text form, and the engine's developer demo.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Cadida.CAD.EngineDWG;
using Cadida.CAD.EngineDWG.Elemente;
using Cadida.CAD.EngineDWG.Elemente.Eigenschaften;
using Cadida.CAD.EngineDWG.Layerly;
using Sollavex.CAD.EngineDWG.Ausgabe;
using Sollavex.CAD.EngineDWG.Helfer;

namespace Sollavex.CAD.EngineDWG
{
    public interface IVisual { }
}

namespace Sollavex.CAD.EngineDWG.Ausgabe
{
    internal static class Export
    {
        // PDF, DWG und DXF: die Objekte der aktiven Zeichnung in Textform in die Datei, die der Benutzer im
        // Speichern-Dialog wählt (Start: Ordner pfad, Name dateiName); pfad wird ihr Ordner. Abbrechen speichert nichts.
        internal static void Speichere(ref string pfad, string dateiName, string endung)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                InitialDirectory = pfad, FileName = dateiName + endung, DefaultExt = endung,
                Filter = endung.Substring(1).ToUpperInvariant() + "|*" + endung
            };
            if (dialog.ShowDialog() != true) return;
            Dokument.Aktiv.Speichere(dialog.FileName);
            pfad = System.IO.Path.GetDirectoryName(dialog.FileName);
        }
    }
}

namespace Sollavex.CAD.EngineDWG.WPF
{
    public class DokumentDwg : FrameworkElement, IDisposable
    {
        internal enum Modus { Auswahl, Verschieben, Polylinie, ZoomFenster }

        internal readonly Dokument Dokument = new Dokument();
        internal Modus AktuellerModus;
        internal bool ZoomAllesAktiv = true;
        internal double Maßstab = 1;      // Bildpunkte je Zeichnungseinheit
        internal Point Mitte;             // Zeichnungspunkt in der Mitte des Controls
        private Point? _ziehStart;
        private readonly List<Punkt> _neuePolylinie = new List<Punkt>();

        public DokumentDwg()
        {
            Befehle = new DokumentDwgBefehle(this);
            Dokument.Geändert += Neuzeichnen;
        }

        public DokumentDwgBefehle Befehle { get; }

        public void Initialisiere()
        {
            Focusable = true;
            ClipToBounds = true;
        }

        public void ÖffneDatei(string pfad) => Dokument.Lade(pfad);

        // Die statische API zeichnet ab jetzt in dieses Dokument.
        public void Aktiviere() => Dokument.Aktiv = Dokument;

        public void Dispose() => Dokument.Geändert -= Neuzeichnen;

        public static void SchliesseService() => Dokument.Empfänger.Clear();

        public static void SpeichereAlsPdf(ref string pfad, string dateiName) => Export.Speichere(ref pfad, dateiName, ".pdf");

        public static void SpeichereAlsDwg(ref string pfad, string dateiName) => Export.Speichere(ref pfad, dateiName, ".dwg");

        public static void SpeichereAlsDxf(ref string pfad, string dateiName) => Export.Speichere(ref pfad, dateiName, ".dxf");

        internal void Neuzeichnen(bool zoomAlles)
        {
            ZoomAllesAktiv |= zoomAlles;
            InvalidateVisual();
        }

        private static Point Abbilden(Point p, Point mitte, double maßstab, double breite, double hoehe) =>
            new Point(breite / 2 + (p.X - mitte.X) * maßstab, hoehe / 2 - (p.Y - mitte.Y) * maßstab);

        private static double Einpassen(Rect grenzen, double breite, double hoehe) =>
            Math.Min(breite / (grenzen.Width * 1.1), hoehe / (grenzen.Height * 1.1));

        private static Geometry GibGeometrie(Strich s, Func<Point, Point> abbildung)
        {
            var geometrie = new StreamGeometry();
            using (var ctx = geometrie.Open())
            {
                ctx.BeginFigure(abbildung(s.Punkte[0]), s.Deckkraft > 0, s.Geschlossen);
                ctx.PolyLineTo(s.Punkte.Skip(1).Select(abbildung).ToList(), true, false);
            }
            return geometrie;
        }

        private Point ZuBild(Point p) => Abbilden(p, Mitte, Maßstab, ActualWidth, ActualHeight);

        private Point ZuZeichnung(Point b) => new Point(Mitte.X + (b.X - ActualWidth / 2) / Maßstab, Mitte.Y - (b.Y - ActualHeight / 2) / Maßstab);

        protected override void OnRender(DrawingContext dc)
        {
            dc.DrawRectangle(Brushes.White, null, new Rect(RenderSize));
            var striche = Darstellung.GibStriche(Dokument);
            if (ActualWidth <= 0 || ActualHeight <= 0) return;
            if (ZoomAllesAktiv)
            {
                var grenzen = Darstellung.GibGrenzen(striche);
                Maßstab = Einpassen(grenzen, ActualWidth, ActualHeight);
                Mitte = new Point(grenzen.X + grenzen.Width / 2, grenzen.Y + grenzen.Height / 2);
            }
            if (_neuePolylinie.Count > 0)
                striche.Add(new Strich { Punkte = _neuePolylinie.Select(p => new Point(p.X, p.Y)).ToList(), B = 255, Breite = 0.25 });
            foreach (var s in striche)
            {
                var farbe = Dokument.Auswahl.Contains(s.Id) ? Colors.OrangeRed : Color.FromRgb(s.R, s.G, s.B);
                var stift = new Pen(new SolidColorBrush(farbe), Dokument.IstLinienStärkeAngezeigt ? Math.Max(1, s.Breite * 4) : 1);
                var füllung = s.Deckkraft > 0 ? new SolidColorBrush(Color.FromArgb(s.Deckkraft, farbe.R, farbe.G, farbe.B)) : null;
                dc.DrawGeometry(füllung, stift, GibGeometrie(s, ZuBild));
                if (s.Text != null)
                    dc.DrawText(new FormattedText(s.Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 11,
                        Brushes.Black, 1.0), ZuBild(s.Punkte[1] + (s.Punkte[2] - s.Punkte[1]) / 2));
            }
        }

        // Bild der Zeichnung für den Ausdruck, auf die Größe eingepasst.
        public System.Drawing.Bitmap GibBitmap(int breite, int hoehe)
        {
            var striche = Darstellung.GibStriche(Dokument);
            var grenzen = Darstellung.GibGrenzen(striche);
            var mitte = new Point(grenzen.X + grenzen.Width / 2, grenzen.Y + grenzen.Height / 2);
            var maßstab = Einpassen(grenzen, breite, hoehe);
            var bitmap = new System.Drawing.Bitmap(breite, hoehe);
            using (var grafik = System.Drawing.Graphics.FromImage(bitmap))
            {
                grafik.Clear(System.Drawing.Color.White);
                foreach (var s in striche)
                {
                    var punkte = s.Punkte.Select(p => Abbilden(p, mitte, maßstab, breite, hoehe)).Select(p => new System.Drawing.PointF((float)p.X, (float)p.Y)).ToArray();
                    var farbe = System.Drawing.Color.FromArgb(s.R, s.G, s.B);
                    using (var stift = new System.Drawing.Pen(farbe))
                    using (var pinsel = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(s.Deckkraft, farbe)))
                    {
                        if (s.Deckkraft > 0 && punkte.Length > 2) grafik.FillPolygon(pinsel, punkte);
                        if (s.Geschlossen && punkte.Length > 2) grafik.DrawPolygon(stift, punkte);
                        else if (punkte.Length > 1) grafik.DrawLines(stift, punkte);
                    }
                    if (s.Text != null)
                        grafik.DrawString(s.Text, System.Drawing.SystemFonts.DefaultFont, System.Drawing.Brushes.Black, punkte[1]);
                }
            }
            return bitmap;
        }

        // Die Zeichnung als WPF-Elemente in Zeichnungseinheiten; faktor skaliert die Linienbreite.
        public Grid GibXaml(double faktor)
        {
            var striche = Darstellung.GibStriche(Dokument);
            var grenzen = Darstellung.GibGrenzen(striche);
            var canvas = new Canvas { Width = grenzen.Width, Height = grenzen.Height };
            Func<Point, Point> abbildung = p => new Point(p.X - grenzen.X, grenzen.Bottom - p.Y);
            foreach (var s in striche)
            {
                var farbe = Color.FromRgb(s.R, s.G, s.B);
                canvas.Children.Add(new Path
                {
                    Data = GibGeometrie(s, abbildung), Stroke = new SolidColorBrush(farbe), StrokeThickness = s.Breite * faktor,
                    Fill = s.Deckkraft > 0 ? new SolidColorBrush(Color.FromArgb(s.Deckkraft, farbe.R, farbe.G, farbe.B)) : null
                });
                if (s.Text == null) continue;
                var text = new TextBlock { Text = s.Text, FontSize = Math.Max(grenzen.Width, grenzen.Height) / 60 };
                var ort = abbildung(s.Punkte[1] + (s.Punkte[2] - s.Punkte[1]) / 2);
                Canvas.SetLeft(text, ort.X);
                Canvas.SetTop(text, ort.Y);
                canvas.Children.Add(text);
            }
            var grid = new Grid();
            grid.Children.Add(canvas);
            return grid;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Focus();
            var p = e.GetPosition(this);
            switch (AktuellerModus)
            {
                case Modus.Auswahl:
                    Dokument.Selektiere(Treffer(p));
                    _ziehStart = p;
                    CaptureMouse();
                    break;
                case Modus.Polylinie:
                    _neuePolylinie.Add(Fange(ZuZeichnung(p)));
                    InvalidateVisual();
                    break;
                default:
                    _ziehStart = p;
                    CaptureMouse();
                    break;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_ziehStart == null || AktuellerModus != Modus.Verschieben) return;
            var p = e.GetPosition(this);
            Mitte = new Point(Mitte.X - (p.X - _ziehStart.Value.X) / Maßstab, Mitte.Y + (p.Y - _ziehStart.Value.Y) / Maßstab);
            _ziehStart = p;
            ZoomAllesAktiv = false;
            InvalidateVisual();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (_ziehStart == null) return;
            ReleaseMouseCapture();
            // Auswahl: die gewählten Objekte an die Stelle ziehen, an der die Taste losgelassen wird.
            var zug = e.GetPosition(this) - _ziehStart.Value;
            if (AktuellerModus == Modus.Auswahl && zug.Length > 5)
                Dokument.Verschiebe(Dokument.Auswahl, zug.X / Maßstab, -zug.Y / Maßstab);
            var fenster = new Rect(ZuZeichnung(_ziehStart.Value), ZuZeichnung(e.GetPosition(this)));
            if (AktuellerModus == Modus.ZoomFenster && fenster.Width > 0 && fenster.Height > 0)
            {
                ZoomAllesAktiv = false;
                Mitte = new Point(fenster.X + fenster.Width / 2, fenster.Y + fenster.Height / 2);
                Maßstab = Math.Min(ActualWidth / fenster.Width, ActualHeight / fenster.Height);
                AktuellerModus = Modus.Auswahl;
            }
            _ziehStart = null;
            InvalidateVisual();
        }

        // Rechtsklick beendet die Polylinie; ab drei Punkten ist sie geschlossen. Eine Polylinie, die die
        // Anwendung nicht gleich wieder löscht, ist danach ausgewählt.
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            if (AktuellerModus != Modus.Polylinie || _neuePolylinie.Count < 2) return;
            var id = Dokument.FügeHinzu(new Eintrag
            {
                Art = "Polylinie3d", Layer = Dokument.AktuellerLayer, Farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt),
                Geschlossen = _neuePolylinie.Count > 2, Punkte = _neuePolylinie.ToList()
            });
            _neuePolylinie.Clear();
            AktuellerModus = Modus.Auswahl;
            if (Dokument.Gib(id) != null) Dokument.Selektiere(new List<long> { id.Wert });
        }

        private Punkt Fange(Point w)
        {
            const double raster = 10;
            if (Befehle.IstZeichnenMitGitter)
                w = new Point(Math.Round(w.X / raster) * raster, Math.Round(w.Y / raster) * raster);
            if (Befehle.IstZeichnenOrthogonal && _neuePolylinie.Count > 0)
            {
                var letzter = _neuePolylinie[_neuePolylinie.Count - 1];
                if (Math.Abs(w.X - letzter.X) > Math.Abs(w.Y - letzter.Y)) w.Y = letzter.Y;
                else w.X = letzter.X;
            }
            return new Punkt(w.X, w.Y, 0);
        }

        // Das oberste Objekt, dessen Linien höchstens 5 Bildpunkte vom Klick entfernt sind.
        private List<long> Treffer(Point b)
        {
            foreach (var s in Enumerable.Reverse(Darstellung.GibStriche(Dokument)))
            {
                var punkte = s.Punkte.Select(ZuBild).ToList();
                if (s.Geschlossen) punkte.Add(punkte[0]);
                for (int i = 0; i + 1 < punkte.Count; i++)
                {
                    var strecke = punkte[i + 1] - punkte[i];
                    var t = strecke.LengthSquared > 0 ? Math.Max(0, Math.Min(1, Vector.Multiply(b - punkte[i], strecke) / strecke.LengthSquared)) : 0;
                    if ((b - (punkte[i] + t * strecke)).Length <= 5) return new List<long> { s.Id };
                }
            }
            return new List<long>();
        }
    }

    public class DokumentDwgBefehle
    {
        private readonly DokumentDwg _dwg;
        private List<Eintrag> _ablage = new List<Eintrag>();

        internal DokumentDwgBefehle(DokumentDwg dwg)
        {
            _dwg = dwg;
        }

        public bool IstZeichnenMitGitter { get; set; }

        public bool IstZeichnenOrthogonal { get; set; }

        public void Auswählen_Normal() => _dwg.AktuellerModus = DokumentDwg.Modus.Auswahl;

        public void Auswählen_Keine() => _dwg.Dokument.Selektiere(new List<long>());

        public void VerschiebenModus() => _dwg.AktuellerModus = DokumentDwg.Modus.Verschieben;

        public void ZeichnenPolylinie() => _dwg.AktuellerModus = DokumentDwg.Modus.Polylinie;

        public void Kopieren() =>
            _ablage = _dwg.Dokument.Einträge.Where(e => _dwg.Dokument.Auswahl.Contains(e.Id)).Select(e => e.Kopie()).ToList();

        public void Ausschneiden()
        {
            Kopieren();
            Löschen();
        }

        public void Einfügen() => _ablage.ForEach(e => _dwg.Dokument.FügeHinzu(e.Kopie()));

        public void Löschen() => _dwg.Dokument.Lösche(_dwg.Dokument.Auswahl);

        public void ZoomAlles() => _dwg.Neuzeichnen(true);

        public void ZoomFenster() => _dwg.AktuellerModus = DokumentDwg.Modus.ZoomFenster;

        public void ZoomVergrößern() => Zoome(1.25);

        public void ZoomVerkleinern() => Zoome(1 / 1.25);

        private void Zoome(double faktor)
        {
            _dwg.ZoomAllesAktiv = false;
            _dwg.Maßstab *= faktor;
            _dwg.InvalidateVisual();
        }
    }
}

namespace Sollavex.Test.CAD.EngineDWG.InAndockfensterViaAPIsteuern
{
    // Beispiel: zeichnet über die API ein Rechteck mit Kreis in die aktive Zeichnung.
    public class CADsteuernBeispiel
    {
        public void Start()
        {
            var layer = Layer.GibAktuellen();
            var farbe = new Farbe(Farbe.Farbtyp.DurchLayerBestimmt);
            var id = Polylinie.FügeEin(new List<Punkt> { new Punkt(0, 0, 0), new Punkt(1000, 0, 0), new Punkt(1000, 500, 0), new Punkt(0, 500, 0) }, layer, farbe);
            Polylinie.Schließe(id, true);
            Kreis.FügeEin(new Punkt(500, 250, 0), 100, layer, farbe);
            Zeichnung.ZoomAlles();
        }
    }
}
