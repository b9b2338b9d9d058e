// Stand-in for the maker's report renderer Sollavex.Druck.Reports. The template (XamlData) is a FlowDocument in XAML
// with placeholders $Loc:Schlüssel$ (translated texts) and $Wert:Name$ (report values). A Section whose Tag names a
// data section is repeated once per item (the item's values fill its placeholders, and each named element inside gets
// the section's Name plus the item index (from 0) and "_" in front, e.g. "dsSection_V01_Das_1"); a Section whose Tag
// names a data table gets that table as a plain table. Named Viewboxes raise ViewboxProcessing, Images without a
// source raise ImageError, and the result is rendered into an in-memory XPS document.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;
using System.Xml.Linq;

namespace Sollavex.Druck.Reports
{
    public class ReportDocument
    {
        private static readonly Regex Platzhalter = new Regex(@"\$(Loc|Wert):([^$<>""]+)\$");

        public string XamlData { get; set; }

        public string XamlImagePath { get; set; }

        public event EventHandler<ViewboxEventArgs> ViewboxProcessing;

        public event EventHandler<ViewboxErrorEventArgs> ViewboxError;

        public event EventHandler<ImageErrorEventArgs> ImageError;

        public List<string> GetLocKeysList() =>
            Platzhalter.Matches(XamlData).Where(m => m.Groups[1].Value == "Loc").Select(m => m.Groups[2].Value).Distinct().ToList();

        public XpsDocument CreateXpsDocument(ReportData daten)
        {
            var vorlage = XDocument.Parse(XamlData);
            Wiederhole(vorlage.Root, daten.DataSectionItems);
            Setze(vorlage.Root, m => m.Groups[1].Value == "Loc"
                ? (daten.ReportDocumentLocValues.TryGetValue(m.Groups[2].Value, out var text) ? text : m.Groups[2].Value)
                : (daten.ReportDocumentValues.TryGetValue(m.Groups[2].Value, out var wert) ? Convert.ToString(wert) : ""));
            var kontext = new ParserContext { BaseUri = string.IsNullOrEmpty(XamlImagePath) ? null : new Uri(Path.TrimEndingDirectorySeparator(Path.GetFullPath(XamlImagePath)) + Path.DirectorySeparatorChar) };
            var dokument = (FlowDocument)XamlReader.Parse(vorlage.ToString(), kontext);
            if (double.IsNaN(dokument.ColumnWidth)) dokument.ColumnWidth = double.MaxValue;

            foreach (var tabelle in daten.DataTables.Where(t => t.Rows.Count > 0))
                foreach (var platz in Nachkommen<Section>(dokument).Where(a => Equals(a.Tag, tabelle.TableName)).ToList())
                    platz.Blocks.Add(Tabelle(tabelle));

            foreach (var viewbox in Nachkommen<Viewbox>(dokument).ToList())
            {
                try
                {
                    ViewboxProcessing?.Invoke(this, new ViewboxEventArgs(viewbox, this));
                }
                catch (Exception)
                {
                    var fehler = new ViewboxErrorEventArgs();
                    ViewboxError?.Invoke(this, fehler);
                    if (!fehler.Handled) throw;
                }
            }
            foreach (var bild in Nachkommen<Image>(dokument).Where(b => b.Source == null).ToList())
            {
                var fehler = new ImageErrorEventArgs();
                ImageError?.Invoke(this, fehler);
                if (!fehler.Handled) throw new InvalidOperationException("Bild ohne Quelle: " + bild.Name);
            }

            var adresse = new Uri("pack://report" + Guid.NewGuid().ToString("N") + ".xps");
            var paket = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            PackageStore.AddPackage(adresse, paket);
            var xps = new XpsDocument(paket, CompressionOption.NotCompressed, adresse.AbsoluteUri);
            XpsDocument.CreateXpsDocumentWriter(xps).Write(((IDocumentPaginatorSource)dokument).DocumentPaginator);
            return xps;
        }

        private static Table Tabelle(DataTable daten)
        {
            var tabelle = new Table();
            var gruppe = new TableRowGroup();
            tabelle.RowGroups.Add(gruppe);
            gruppe.Rows.Add(Zeile(daten.Columns.Cast<DataColumn>().Select(s => s.ColumnName)));
            foreach (DataRow zeile in daten.Rows)
                gruppe.Rows.Add(Zeile(zeile.ItemArray.Select(Convert.ToString)));
            return tabelle;
        }

        private static TableRow Zeile(IEnumerable<string> texte)
        {
            var zeile = new TableRow();
            foreach (var text in texte)
                zeile.Cells.Add(new TableCell(new Paragraph(new Run(text))));
            return zeile;
        }

        /// <summary>Ersetzt jede Section mit dem Namen eines Datenabschnitts im Tag durch eine Kopie ihres Inhalts je Eintrag.</summary>
        private static void Wiederhole(XElement bereich, IEnumerable<SectionItemsData> abschnitte)
        {
            foreach (var abschnitt in abschnitte)
            {
                foreach (var vorlage in bereich.Descendants().Where(e => e.Name.LocalName == "Section" && (string)e.Attribute("Tag") == abschnitt.Name).ToList())
                {
                    var präfix = vorlage.Attributes().FirstOrDefault(a => a.Name.LocalName == "Name")?.Value;
                    var kopien = new List<XNode>();
                    var index = 0;
                    foreach (var eintrag in abschnitt.ItemsList)
                    {
                        var kopie = new XElement(vorlage);
                        Wiederhole(kopie, eintrag.DataSectionItems);
                        Setze(kopie, m => m.Groups[1].Value == "Wert" && eintrag.ReportDocumentValues.TryGetValue(m.Groups[2].Value, out var wert) ? Convert.ToString(wert) : m.Value);
                        foreach (var name in kopie.Descendants().Attributes().Where(a => a.Name.LocalName == "Name"))
                            name.Value = präfix + index + "_" + name.Value;
                        kopien.AddRange(kopie.Nodes());
                        index++;
                    }
                    vorlage.ReplaceNodes(kopien);
                }
            }
        }

        private static void Setze(XElement bereich, MatchEvaluator wert)
        {
            foreach (var text in bereich.DescendantNodes().OfType<XText>())
                text.Value = Platzhalter.Replace(text.Value, wert);
            foreach (var attribut in bereich.DescendantsAndSelf().Attributes())
                attribut.Value = Platzhalter.Replace(attribut.Value, wert);
        }

        private static IEnumerable<T> Nachkommen<T>(DependencyObject element) where T : DependencyObject
        {
            foreach (var kind in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                if (kind is T gesucht) yield return gesucht;
                foreach (var tiefer in Nachkommen<T>(kind)) yield return tiefer;
            }
        }
    }

    public class ReportData
    {
        public IDictionary<string, object> ReportDocumentValues { get; } = new Dictionary<string, object>();

        public IDictionary<string, string> ReportDocumentLocValues { get; } = new Dictionary<string, string>();

        public ICollection<DataTable> DataTables { get; } = new List<DataTable>();

        public ICollection<SectionItemsData> DataSectionItems { get; } = new List<SectionItemsData>();
    }

    public class SectionItemsData
    {
        public string Name { get; set; }

        public ICollection<SectionItemData> ItemsList { get; } = new List<SectionItemData>();
    }

    public class SectionItemData
    {
        public IDictionary<string, object> ReportDocumentValues { get; } = new Dictionary<string, object>();

        public IDictionary<string, string> ReportDocumentImages { get; } = new Dictionary<string, string>();

        public ICollection<SectionItemsData> DataSectionItems { get; } = new List<SectionItemsData>();
    }

    public class ViewboxEventArgs : EventArgs
    {
        public ViewboxEventArgs(Viewbox viewbox, ReportDocument reportDocument)
        {
            Viewbox = viewbox;
            ReportDocument = reportDocument;
        }

        public Viewbox Viewbox { get; }

        public ReportDocument ReportDocument { get; }
    }

    public class ViewboxErrorEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class ImageEventArgs : EventArgs
    {
        public Image Image { get; init; }
    }

    public class ImageErrorEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }
}
