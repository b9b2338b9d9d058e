// Stand-in for the Actipro docking layout serializer (DockSiteLayoutSerializer) of ActiproSoftware.Ribbon.Wpf.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Linq;

namespace ActiproSoftware.Windows.Controls.Docking.Serialization
{
    /// <summary>
    /// Writes a dock site's layout (split sizes, selected tab per container, open windows) to an
    /// XML string and applies such a string again; a string it cannot read changes nothing.
    /// </summary>
    public class DockSiteLayoutSerializer
    {
        /// <summary>
        /// Only the split sizes, each container's selected tab and each window's open state are
        /// written here, whereas Actipro's serializer also records where every window is docked, so
        /// loading one of its layouts can move windows between containers, which this stub never
        /// does.
        /// </summary>
        public string SaveToString(DockSite dockSite)
        {
            var layout = new XElement("DockSiteLayout");
            foreach (var teil in Teile(dockSite))
            {
                if (teil is SplitContainer teilung)
                    layout.Add(new XElement("SplitContainer", new XAttribute("Sizes",
                        string.Join(";", Größen(teilung).Select(d => Lies(d).Value.ToString(CultureInfo.InvariantCulture))))));
                else if (teil is ToolWindowContainer behälter)
                    layout.Add(new XElement("ToolWindowContainer", new XAttribute("Selected", (behälter.SelectedItem as ToolWindow)?.Name ?? "")));
                else if (teil is ToolWindow fenster)
                    layout.Add(new XElement("ToolWindow", new XAttribute("Name", fenster.Name), new XAttribute("IsOpen", fenster.IsOpen)));
            }
            return layout.ToString(SaveOptions.DisableFormatting);
        }

        public void LoadFromString(string layout, DockSite dockSite)
        {
            if (string.IsNullOrEmpty(layout))
                return;
            XElement wurzel;
            try
            {
                wurzel = XElement.Parse(layout);
            }
            catch (XmlException)
            {
                return;
            }
            if (wurzel.Name != "DockSiteLayout")
                return;

            var teile = Teile(dockSite).ToList();
            var fenster = teile.OfType<ToolWindow>().ToList();
            foreach (var eintrag in wurzel.Elements("ToolWindow"))
            {
                var passend = fenster.FirstOrDefault(f => f.Name == (string)eintrag.Attribute("Name"));
                if (passend != null && bool.TryParse((string)eintrag.Attribute("IsOpen"), out var offen))
                    passend.IsOpen = offen;
            }
            foreach (var (behälter, eintrag) in teile.OfType<ToolWindowContainer>().Zip(wurzel.Elements("ToolWindowContainer")))
            {
                var gewählt = behälter.Items.OfType<ToolWindow>().FirstOrDefault(f => f.Name == (string)eintrag.Attribute("Selected"));
                if (gewählt != null && gewählt.IsOpen)
                    behälter.SelectedItem = gewählt;
            }
            foreach (var (teilung, eintrag) in teile.OfType<SplitContainer>().Zip(wurzel.Elements("SplitContainer")))
            {
                var werte = ((string)eintrag.Attribute("Sizes") ?? "").Split(';');
                var definitionen = Größen(teilung);
                if (werte.Length != definitionen.Count)
                    continue;
                for (int i = 0; i < werte.Length; i++)
                {
                    if (double.TryParse(werte[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var wert) && wert > 0)
                        Setze(definitionen[i], new GridLength(wert, GridUnitType.Star));
                }
            }
        }

        /// <summary>Split containers, tool window containers and their windows, in tree order; nested windows are not descended into.</summary>
        static IEnumerable<DependencyObject> Teile(DependencyObject element)
        {
            foreach (var kind in LogicalTreeHelper.GetChildren(element).OfType<DependencyObject>())
            {
                if (kind is SplitContainer || kind is ToolWindowContainer || kind is ToolWindow)
                    yield return kind;
                if (kind is ToolWindow)
                    continue;
                foreach (var tiefer in Teile(kind))
                    yield return tiefer;
            }
        }

        /// <summary>The star-sized column (or row) definitions, i.e. the parts without the splitters.</summary>
        static List<DefinitionBase> Größen(SplitContainer teilung)
        {
            if (teilung.Orientation == Orientation.Horizontal)
                return teilung.ColumnDefinitions.Where(d => d.Width.IsStar).Cast<DefinitionBase>().ToList();
            return teilung.RowDefinitions.Where(d => d.Height.IsStar).Cast<DefinitionBase>().ToList();
        }

        static GridLength Lies(DefinitionBase definition)
        {
            return definition is ColumnDefinition spalte ? spalte.Width : ((RowDefinition)definition).Height;
        }

        static void Setze(DefinitionBase definition, GridLength größe)
        {
            if (definition is ColumnDefinition spalte)
                spalte.Width = größe;
            else
                ((RowDefinition)definition).Height = größe;
        }
    }
}
