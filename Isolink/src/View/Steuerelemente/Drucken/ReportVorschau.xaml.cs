/*
 * Builds a print preview of calculation, plan or parts-list reports and sends it to a printer.
 * Assoziiere must run first, because it stores the print page, whose printer box and frame check
 * box are read later, and the CAD dock window. An Initialisiere method then loads a XAML template,
 * fills a ReportData with translated texts, project values, tables and nested section lists, and
 * renders it to XPS for the DocumentViewer. While the XPS is created, the viewbox handler redraws
 * the CAD window for each drawing slot and embeds it. Drucke or DruckerDialog print that document,
 * and Beende redraws the CAD window that was active before.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Sollavex.Druck.Reports;
using System.Windows.Xps.Packaging;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.Logbuch;
using Sollavex.Gemeinsam.WPF.Sprache;
using Sollavex.Gemeinsam.WPF;
using Isolink.View.Andockfenster;
using Isolink.ViewModels;
using TA2_Calculation;

namespace Isolink.View.Steuerelemente.Drucken
{
    /// <summary>
    /// Interaktionslogik für ReportVorschau.xaml
    /// </summary>
    public partial class ReportVorschau : UserControl
    {
        /// <summary>
        /// Full template paths, resolved in the constructor from the template folder setting plus
        /// the file-name setting for each report type.
        /// </summary>
        public string ReportVorlagenPfad_Statik;
        public string ReportVorlagenPfad_Plaene;
        public string ReportVorlagenPfad_Stueckliste;
        /// <summary>
        /// The template folder itself, passed to the report as the base path for images.
        /// </summary>
        public string ReportBildPfad;

        /// <summary>
        /// Positions of the last calculation or plan report; the viewbox handler reads them by the
        /// index it parses from a viewbox name, so this must be set before the XPS document is
        /// created.
        /// </summary>
        public List<PositionsDaten> _gedrucktePositionen;

        /// <summary>
        /// CAD window name that was active before a report was built, so Beende can draw it again;
        /// it stays null until an Initialisiere method has run.
        /// </summary>
        private string _cadFensternameAktiv = null;

        private ProjektDrucken _projektDrucken;
        private CAD _andockfensterCAD;
        /// <summary>
        /// Rendered report; the preview shows the FixedDocumentSequence taken from it.
        /// </summary>
        private XpsDocument _xpsDokument;

        public ReportVorschau()
        {
            // Each path is the folder setting joined directly to the file setting, then resolved
            // by Datei.LöseVerzeichnis.
            ReportVorlagenPfad_Statik = Datei.LöseVerzeichnis(Properties.Settings.Default.DruckenPfadVorlage + Properties.Settings.Default.DruckenAktuelleVorlageStatik);
            ReportVorlagenPfad_Plaene = Datei.LöseVerzeichnis(Properties.Settings.Default.DruckenPfadVorlage + Properties.Settings.Default.DruckenAktuelleVorlagePlaene);
            ReportVorlagenPfad_Stueckliste = Datei.LöseVerzeichnis(Properties.Settings.Default.DruckenPfadVorlage + Properties.Settings.Default.DruckenAktuelleVorlageStueckliste);
            ReportBildPfad = Datei.LöseVerzeichnis(Properties.Settings.Default.DruckenPfadVorlage);
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before any print or initialise method, since those read _projektDrucken
        /// without a null check and the drawing handlers need _andockfensterCAD.
        /// </summary>
        public void Assoziiere(ref Hauptfenster hauptfenster, ref ProjektDrucken projektDrucken)
        {
            // The cast throws InvalidCastException if the DataContext was set to any type other
            // than ProjektViewModel; a null DataContext passes.
            DataContext = (ProjektViewModel)DataContext;
            _projektDrucken = projektDrucken;
            _andockfensterCAD = hauptfenster.AndockfensterCAD;
        }

        /// <summary>
        /// Prints the current preview to the printer named in the print page's combo box, with no
        /// dialog; nothing is printed until a report has been initialised.
        /// </summary>
        public void Drucke()
        {
            var drucker = "";
            try
            {
                // The combo box text is used as the queue name, either local ("HP") or UNC
                // ("\\server\queue").
                drucker = _projektDrucken.druckerAuswahl.Text;
                if (!string.IsNullOrEmpty(drucker))
                {
                    PrintServer printServer = null;
                    var printQueueName = "";
                    // Names without a leading double backslash are looked up on the local print
                    // server.
                    if (!drucker.StartsWith(@"\\"))
                    {
                        printServer = new PrintServer();
                        printQueueName = drucker;
                    }
                    else
                    {
                        // The search starts at index 2 to skip the leading "\\". Example:
                        // "\\srv\HP" finds '\' at 5, so the server is "\\srv" and the queue is
                        // "HP" (length 8 − 5 − 1 = 2 characters).
                        var positionTrenner = drucker.IndexOf(@"\", 2, StringComparison.Ordinal);
                        if (positionTrenner > 0)
                        {
                            var druckerServer = drucker.Substring(0, positionTrenner);
                            printQueueName = drucker.Substring(positionTrenner + 1, drucker.Length - positionTrenner - 1);

                            printServer = new PrintServer(druckerServer);
                        }
                        else
                        {
                            // A UNC name with no queue part leaves printServer null, so only this
                            // message appears and nothing is printed.
                            Fehler.Info(@"Unerwartetes Format des Druckernamens.");
                        }
                    }

                    if (printServer != null)
                    {
                        using var server = printServer;
                        using var printQueue = new PrintQueue(printServer, printQueueName);
                        var xpsWriter = PrintQueue.CreateXpsDocumentWriter(printQueue);
                        // Uses the viewer's paginator, so exactly what the preview shows is
                        // printed; if no report was built, Document is null and the resulting
                        // exception is reported by the catch below.
                        var paginator = documentViewer.Document.DocumentPaginator;
                        xpsWriter.Write(paginator);
                    }
                }
                else
                {
                    Fehler.Info("GT.KeinDruckerVorhanden");
                }
            }
            catch (Exception einException)
            {
                if (!string.IsNullOrEmpty(drucker))
                {
                    // The printer name is appended to the message key, so the user sees which
                    // printer failed.
                    Fehler.Info("GT.DruckenNichtMöglichBeiFolgendemDrucker" + drucker, einException, true);
                }
                else
                {
                    Fehler.Info(einException, true);
                }
            }
        }

        /// <summary>
        /// Lets the DocumentViewer show its own print dialog and print the current preview.
        /// </summary>
        public void DruckerDialog()
        {
            documentViewer.Print();
        }

        /// <summary>
        /// Builds the preview for a calculation or plan report from the given positions,
        /// translating texts into kulturInfo.
        /// </summary>
        public void InitialisiereReport_Static_Plaene(System.Globalization.CultureInfo kulturInfo, List<PositionsDaten> positionenZumDruck, DruckDokumentArt dokumentArt)
        {
            ProjektViewModel info = (ProjektViewModel)DataContext;
            // Saved so Beende can restore this CAD view after the drawing handlers have redrawn
            // other layers.
            _cadFensternameAktiv = info.CadViewModel.FensternameAktiv;
            // Stored before CreateXpsDocument, because the viewbox handler indexes this list while
            // the XPS is rendered.
            _gedrucktePositionen = positionenZumDruck;
            try
            {
                //Die Reportdaten werden vorbereitet
                var report = new ReportDocument();
                // These handlers run during CreateXpsDocument; the viewbox handler embeds CAD
                // drawings, the error handlers mark their errors as handled.
                report.ViewboxProcessing += ReportDocument_ViewboxProcessing;
                report.ViewboxError += ReportDocument_ViewboxError;
                report.ImageError += reportDocument_ImageError;

                var ReportVorlagenPfad = "";
                // Any other DruckDokumentArt leaves the path empty, so opening the file fails and
                // the general catch reports it.
                if(dokumentArt == DruckDokumentArt.Statik)
                {
                    ReportVorlagenPfad = ReportVorlagenPfad_Statik;
                }
                else if(dokumentArt == DruckDokumentArt.Plaene)
                {
                    ReportVorlagenPfad = ReportVorlagenPfad_Plaene;
                }
                // Only an explicit false (unchecked) switches templates; an indeterminate check
                // box keeps the framed one. Example: "…\Seite\Statik.xaml" becomes
                // "…\Seite_ohne_Rahmen\Statik.xaml"; a path without "\Seite\" is unchanged.
                if(_projektDrucken.druckMitRahmen.IsChecked == false)
                {
                    ReportVorlagenPfad = ReportVorlagenPfad.Replace(@"\Seite\", @"\Seite_ohne_Rahmen\");
                }

                // The whole template is read into XamlData; the reader is closed only after the
                // image path is set.
                var vorlagenLeser = new StreamReader(new FileStream(ReportVorlagenPfad, FileMode.Open, FileAccess.Read));
                report.XamlData = vorlagenLeser.ReadToEnd();
                report.XamlImagePath = Sollavex.Gemeinsam.Allgemein.Datei.LöseVerzeichnis(ReportBildPfad);
                vorlagenLeser.Close();
                //Alle im report-Dokument hinterlegten lokalisierten elemente holen
                List<string> stringKeys = report.GetLocKeysList();

                //und die Lokalistierten elemnte werden jetzt in eine Datatabelle übergeben
                var envelop = new ReportData();
                // An empty table named "dsSection_V0" is registered before any data is filled in.
                var tbl = new DataTable("dsSection_V0");
                envelop.DataTables.Add(tbl);

                foreach (var key in stringKeys)
                {
                    // A key can occur several times in a template, so each key is translated and
                    // added only once.
                    if (!envelop.ReportDocumentLocValues.ContainsKey(key))
                        envelop.ReportDocumentLocValues.Add(key, Lokalisation.ÜbersetzeTextInGegebeneKultur(key, kulturInfo, true));
                }

                //neben der Datei sollen noch einige andere zeit und datumswerte in de report
                envelop.ReportDocumentValues.Add("Date", DateTime.Now);

                // Project values, catalogue tables and the nested position/facing-layer sections
                // are added here, after the translations.
                FülleWerte_Static(ref envelop, positionenZumDruck, kulturInfo);

                //die XPS-Datei wird für die Vorschau erstellt
                _xpsDokument = report.CreateXpsDocument(envelop);
                // CreateXpsDocument raises the viewbox and image events, so all CAD drawing
                // happens inside this call.
                documentViewer.Document = _xpsDokument.GetFixedDocumentSequence();
                documentViewer.UpdateLayout();
            }
            catch (DirectoryNotFoundException einException)
            {
                // A missing template folder gets its own message key; every other failure is
                // reported generically.
                Fehler.Info("GT.VerzeichnisExistiertNicht", einException, true);
            }
            catch (Exception einException)
            {
                Fehler.Info(einException, true);
            }
            // Runs even when building failed, so the viewer is always fitted to page height.
            documentViewer.FitToHeight();
        }

        /// <summary>
        /// Builds the parts-list preview; it follows the same steps as the calculation report but
        /// uses the parts-list template and FülleWerte_Stueckliste.
        /// </summary>
        public void InitialisiereReportStueckliste(System.Globalization.CultureInfo kulturInfo)
        {
            // Saved for Beende, as in the calculation report.
            ProjektViewModel info = (ProjektViewModel)DataContext;
            _cadFensternameAktiv = info.CadViewModel.FensternameAktiv;
            try
            {
                //Die Reportdaten werden vorbereitet
                var report = new ReportDocument();
                report.ViewboxProcessing += ReportDocument_ViewboxProcessing;
                report.ViewboxError += ReportDocument_ViewboxError;
                report.ImageError += reportDocument_ImageError;

                string ReportVorlagenPfad = ReportVorlagenPfad_Stueckliste;
                // Same frame switch as the calculation report: an explicit false swaps "\Seite\"
                // for "\Seite_ohne_Rahmen\".
                if(_projektDrucken.druckMitRahmen.IsChecked == false)
                {
                    ReportVorlagenPfad = ReportVorlagenPfad.Replace(@"\Seite\", @"\Seite_ohne_Rahmen\");
                }

                var vorlagenLeser = new StreamReader(new FileStream(ReportVorlagenPfad, FileMode.Open, FileAccess.Read));
                report.XamlData = vorlagenLeser.ReadToEnd();
                report.XamlImagePath = Sollavex.Gemeinsam.Allgemein.Datei.LöseVerzeichnis(ReportBildPfad);
                vorlagenLeser.Close();
                List<string> stringKeys = report.GetLocKeysList();

                var envelop = new ReportData();
                var tbl = new DataTable("dsSection_V0");
                envelop.DataTables.Add(tbl);

                //die lokalisierten elemente in die datatabelle übertragen
                foreach (var key in stringKeys)
                {
                    if (!envelop.ReportDocumentLocValues.ContainsKey(key))
                        envelop.ReportDocumentLocValues.Add(key, Lokalisation.ÜbersetzeTextInGegebeneKultur(key, kulturInfo, true));
                }
                //neben der Datei sollen noch einige andere zeit und datumswerte in de report
                envelop.ReportDocumentValues.Add("Date", DateTime.Now);

                // Adds the parts-list tables and texts; no position list is set here.
                FülleWerte_Stueckliste(ref envelop, kulturInfo);

                //die XPS-Datei wird für die Vorschau erstellt
                _xpsDokument = report.CreateXpsDocument(envelop);
                documentViewer.Document = _xpsDokument.GetFixedDocumentSequence();
                documentViewer.UpdateLayout();
            }
            catch (DirectoryNotFoundException ex)
            {
                Fehler.Info("GT.VerzeichnisExistiertNicht", ex, true);
            }
            catch (Exception ex)
            {
                Fehler.Info(ex, true);
            }
            // Runs whether or not the build succeeded.
            documentViewer.FitToHeight();
        }

        /// <summary>
        /// Fills the calculation/plan report: project header values, two catalogue tables, and an
        /// "Einbau" section with one item per position, each holding a "Vorsatzschicht" list with
        /// one item per facing layer. Keys and table names must match the template's bindings.
        /// </summary>
        private void FülleWerte_Static(ref ReportData data, List<PositionsDaten> gedrucktePositionen, System.Globalization.CultureInfo kultur)
        {
            ProjektViewModel info = (ProjektViewModel)DataContext;
            //Nach anpassungen des Reports müssen auch hier die Datenbindungen für Werte und Daten angepasst werden
            //damit der Report die Daten bekommt.
            data.ReportDocumentValues.Add("ProjektName", info.ProjektName);
            // Header keys here use German names ("ProjektName"), unlike the parts list's
            // "projectName"; each key goes to its own template.
            data.ReportDocumentValues.Add("ProjektBemerkung", info.ProjektBemerkung);
            data.ReportDocumentValues.Add("ProjektNummer", info.ProjektNummer);
            // Always an empty value.
            data.ReportDocumentValues.Add("ProjektBearbeiter", "");
            data.ReportDocumentValues.Add("footerText2", info.Fußzeile1);
            data.ReportDocumentValues.Add("footerText3", info.Fußzeile2);
            data.ReportDocumentValues.Add("IsolinkVersion", info.ProjektModel.ProjektKatalog.IsolinkVersion);

            // Becomes false as soon as any printed position reports empty results.
            bool alleErgebnisseVorhanden = true;
            foreach(var p in gedrucktePositionen)
            {
                if(p.Ergebnisse.SindLeer())
                {
                    alleErgebnisseVorhanden = false;
                }
            }

            if(!alleErgebnisseVorhanden)
            {
                // Called only when at least one position has empty results; the returned table is
                // not added to the report.
                info.StücklisteSummenTabelle();
            }

            //Die Liste der möglichen Bemessungsgrundlagen muss übertragen werden

            var tbl = new DataTable();
            var column = new DataColumn();
            // Type.GetType("System.String") is typeof(string), giving a single text column.
            column.DataType = Type.GetType("System.String");
            column.ColumnName = "BemessungsgrundlageListe";
            tbl.Columns.Add(column);
            // One row per design basis, each translated into the report culture; an empty
            // catalogue gives an empty table.
            foreach (var grundLage in info.ProjektModel.ProjektKatalog.Bemessungsgrundlagen)
            {
                DataRow row = tbl.NewRow();
                row[0] = grundLage.VersucheÜbersetzungInGegebeneKultur(kultur);
                tbl.Rows.Add(row);
            }
            // The table name is what the template binds to, so it must not change on its own.
            tbl.TableName = "dsBemessungsgrundlage_V0";
            data.DataTables.Add(tbl);

            //Die Liste der allgeimeinen Hinweise muss übertragen werden

            tbl = new DataTable();
            column = new DataColumn();
            column.DataType = Type.GetType("System.String");
            column.ColumnName = "allgemeinerHinweis";
            tbl.Columns.Add(column);
            // Same pattern for the general project notes: one translated string per row.
            foreach (var hinweis in info.ProjektModel.ProjektKatalog.Projekthinweise)
            {
                DataRow row = tbl.NewRow();
                row[0] = hinweis.VersucheÜbersetzungInGegebeneKultur(kultur);
                tbl.Rows.Add(row);
            }
            tbl.TableName = "dsAllgemeineHinweise_V0";
            data.DataTables.Add(tbl);

            //nun müssen die einzelnen Positione bzw deren Daten in den EnvelopReport.
            //Sie werden zunächst lokalisiert und dann in eine Sectionlist hinzugefügt.

            var einbau = new SectionItemsData();
            // Section name the template binds its position list to.
            einbau.Name = "Einbau";

            //Nachdem die Sektionliste befüllt ist, werden, diese als hinzugefügt
            for (var j = 1; j <= gedrucktePositionen.Count; j++)
            {
                //die Einzelelemente werden für den Report hinzugefügt
                var element = gedrucktePositionen[j - 1];
                var pos = new SectionItemData();

                pos.ReportDocumentValues.Add("itemno", j);
                pos.ReportDocumentValues.Add("itemName", element.ItemName);
                // The wall type and its support condition are translated separately and joined
                // with a space.
                var EnsembleBezeichnung = element.Ergebnisse.ArtWand.ToString().VersucheÜbersetzungInGegebeneKultur(kultur);
                EnsembleBezeichnung += " " + element.Ergebnisse.LagerungWand.ToString().VersucheÜbersetzungInGegebeneKultur(kultur);
                pos.ReportDocumentValues.Add("itemInfo", EnsembleBezeichnung);
                pos.ReportDocumentValues.Add("itemNum", element.ItemNum);
                pos.ReportDocumentValues.Add("itemRem", element.ItemRem);

                int anzAnkerVorsatz = 0;
                // Counts all Tad anchors (regular plus extra) over every facing layer of the
                // position; only zero versus non-zero matters below.
                foreach (var sch in element.Vorsatzschichten)
                {
                    anzAnkerVorsatz += sch.Tad.Positionen.Count + sch.Tad.PositionenExtra.Count;
                }

                // Picks the first picture from two flags. Sandwich with no Tad anchors gets
                // "Bild1_Sandwich", sandwich with some gets "Bild1_SandwichVerbund"; otherwise
                // "Bild1_Vorsatzschale" or "Bild1_Vorsatzschale_mit_Anker".
                if (element.IstSandwich)
                {
                    if (anzAnkerVorsatz == 0)
                        pos.ReportDocumentImages.Add("Bild1", "Bild1_Sandwich");
                    else
                        pos.ReportDocumentImages.Add("Bild1", "Bild1_SandwichVerbund");
                }
                else
                {
                    if (anzAnkerVorsatz == 0)
                        pos.ReportDocumentImages.Add("Bild1", "Bild1_Vorsatzschale");
                    else
                        pos.ReportDocumentImages.Add("Bild1", "Bild1_Vorsatzschale_mit_Anker");
                }
                var addListVorsatzschicht = new SectionItemsData();
                addListVorsatzschicht.Name = "Vorsatzschicht";

                var vorsatzschichtenCount = element.Vorsatzschichten.Count;
                // One section item per facing layer, counted from 1 for VsIndex.
                for (var vs = 1; vs <= vorsatzschichtenCount; vs++)
                {
                    var vorsatzschicht = element.Vorsatzschichten[vs - 1];
                    // Layer label is "V" plus the layer's Bezeichnung, e.g. "V2".
                    var vsBezeichnung = "V" + vorsatzschicht.Bezeichnung;

                    var addVorsatzschichtElement = new SectionItemData();
                    //Bezeichnung Vorsatzschicht und anlzahl
                    addVorsatzschichtElement.ReportDocumentValues.Add("VertikalVor", "0");
                    addVorsatzschichtElement.ReportDocumentValues.Add("VertikalVorAny", "VL");
                    addVorsatzschichtElement.ReportDocumentValues.Add("VertikalVorBinding", "G598652a39b724838b7e56c32f3da3205");

                    addVorsatzschichtElement.ReportDocumentValues.Add("Suffix_Vs_Bem", "v0");
                    addVorsatzschichtElement.ReportDocumentValues.Add("Suffix_Vs_Anz", "v0");
                    addVorsatzschichtElement.ReportDocumentValues.Add("Suffix_Vs_Visible", "v1");

                    // VsZaehler carries the position number j, not the layer number; VsIndex
                    // carries the layer number.
                    addVorsatzschichtElement.ReportDocumentValues.Add("VsZaehler", j);
                    addVorsatzschichtElement.ReportDocumentValues.Add("VsIndex", vs);

                    // The layer label is printed only when a position has more than one facing
                    // layer. Example: two layers give "V1" and "V2"; a single layer gives "".
                    addVorsatzschichtElement.ReportDocumentValues.Add("VsBezeichnung2", (vorsatzschichtenCount > 1) ? vsBezeichnung : "");
                    // Anchor counts are the regular plus extra positions of each anchor type, e.g.
                    // 12 + 2 = 14.
                    addVorsatzschichtElement.ReportDocumentValues.Add("VorAnkerAnz", (vorsatzschicht.Tah.Positionen.Count + vorsatzschicht.Tah.PositionenExtra.Count));
                    addVorsatzschichtElement.ReportDocumentValues.Add("AnzAnkerM2", vorsatzschicht.VorhTahAnzM2);
                    addVorsatzschichtElement.ReportDocumentValues.Add("AnkertypAnkerhaken", vorsatzschicht.Tah.Bezeichnung);

                    addVorsatzschichtElement.ReportDocumentValues.Add("VsAnchorTypeNum", (vorsatzschicht.Tad.Positionen.Count + vorsatzschicht.Tad.PositionenExtra.Count));
                    addVorsatzschichtElement.ReportDocumentValues.Add("AnzAnker2M2", vorsatzschicht.VorhTadAnzM2);
                    addVorsatzschichtElement.ReportDocumentValues.Add("Ankertypdaim", vorsatzschicht.Tad.Bezeichnung);
                    addVorsatzschichtElement.ReportDocumentValues.Add("Anker2Winkel", vorsatzschicht.Tad.Einbauwinkel);

                    // Load-bearing layer thickness is repeated in every layer item so each layer's
                    // block is complete on its own.
                    addVorsatzschichtElement.ReportDocumentValues.Add("dickeTrag", element.Tragschicht.Dicke);

                    addVorsatzschichtElement.ReportDocumentValues.Add("dickeOrtbeton", element.DickeOrtbeton);
                    addVorsatzschichtElement.ReportDocumentValues.Add("dickeDaemmung", element.DickeDaemm);
                    addVorsatzschichtElement.ReportDocumentValues.Add("dickeVorsatz", vorsatzschicht.Dicke);

                    addVorsatzschichtElement.ReportDocumentValues.Add("DickeGesamt", element.DickeGesamt);

                    addVorsatzschichtElement.ReportDocumentValues.Add("betonTrag", EnumHelper.GetLocValue(element.BetonTrag, kultur));
                    // A concrete value of 0 for in-situ concrete falls back to the load-bearing
                    // concrete. Example: BetonOrtbeton 0 and BetonTrag C30/37 print C30/37 for
                    // both.
                    if (element.BetonOrtbeton == 0)
                        addVorsatzschichtElement.ReportDocumentValues.Add("betonOrtbeton", EnumHelper.GetLocValue(element.BetonTrag, kultur));
                    else
                        addVorsatzschichtElement.ReportDocumentValues.Add("betonOrtbeton", EnumHelper.GetLocValue(element.BetonOrtbeton, kultur));
                    // Same fallback for the facing-layer concrete.
                    if (element.BetonVorsatz == 0)
                        addVorsatzschichtElement.ReportDocumentValues.Add("betonVsBetonTrag", EnumHelper.GetLocValue(element.BetonTrag, kultur));
                    else
                        addVorsatzschichtElement.ReportDocumentValues.Add("betonVsBetonTrag", EnumHelper.GetLocValue(element.BetonVorsatz, kultur));

                    addVorsatzschichtElement.ReportDocumentValues.Add("daemmstoff", EnumHelper.GetLocValue(element.Daemmstoff, kultur));
                    addVorsatzschichtElement.ReportDocumentValues.Add("vanchorLengths", vorsatzschicht.Tah.VerbundlaengeTs);
                    addVorsatzschichtElement.ReportDocumentValues.Add("hanchorLengths", vorsatzschicht.Tah.VerbundlaengeVs);

                    addVorsatzschichtElement.ReportDocumentValues.Add("lastname", vorsatzschicht.Belastung.Bezeichnung);
                    addVorsatzschichtElement.ReportDocumentValues.Add("rGPermanent", vorsatzschicht.Belastung.GammaG);
                    addVorsatzschichtElement.ReportDocumentValues.Add("rGSelfweight", vorsatzschicht.Belastung.Eigengewicht);
                    addVorsatzschichtElement.ReportDocumentValues.Add("rGClothing", vorsatzschicht.Belastung.GewichtBekleidung);
                    addVorsatzschichtElement.ReportDocumentValues.Add("rGPressureEarth", vorsatzschicht.Belastung.Erddruck);

                    addVorsatzschichtElement.ReportDocumentValues.Add("rGQVariableUse", vorsatzschicht.Belastung.GammaQ);
                    addVorsatzschichtElement.ReportDocumentValues.Add("rGPressureWind", vorsatzschicht.Belastung.Winddruck);
                    addVorsatzschichtElement.ReportDocumentValues.Add("rGSuctionWind", vorsatzschicht.Belastung.Windsog);
                    // Fresh-concrete pressure is reported only for non-sandwich positions;
                    // sandwich positions always show 0.
                    double frischbetondruck = 0;
                    if (!element.IstSandwich)
                    {
                        frischbetondruck = vorsatzschicht.Belastung.Frischbetondruck;
                    }
                    addVorsatzschichtElement.ReportDocumentValues.Add("serviceRDensityFreshConcretePressure", frischbetondruck);

                    addVorsatzschichtElement.ReportDocumentValues.Add("TTemperatureDifferenceL", vorsatzschicht.Belastung.TemperaturdifferenzLinear);
                    addVorsatzschichtElement.ReportDocumentValues.Add("TTemperatureDifference", vorsatzschicht.Belastung.Temperaturdifferenz);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ExtraLoadValue", vorsatzschicht.Belastung.Auflast);

                    addVorsatzschichtElement.ReportDocumentValues.Add("PerformAnkerAcrossM", vorsatzschicht.ErfTahAnzM2);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerRasterx", vorsatzschicht.AnkerRaster.VorhAchsAbstXhoriz);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerRastery", vorsatzschicht.AnkerRaster.VorhAchsAbstYhoriz);
                    addVorsatzschichtElement.ReportDocumentValues.Add("MinPermissableAnkerDist", vorsatzschicht.AnkerRaster.AbsolutMinAchsAbstand);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerEdgeDistx", vorsatzschicht.AnkerRaster.VorhRandAbstXhoriz);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerEdgeDisty", vorsatzschicht.AnkerRaster.VorhRandAbstYhoriz);
                    addVorsatzschichtElement.ReportDocumentValues.Add("MinPermissableAnkerEdgeDistx", vorsatzschicht.AnkerRaster.AbsolutMinRandAbstand);
                    // Status flags are turned into one of two translated labels through
                    // GibStatusBezeichnung.
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerstatusVerteilung", GibStatusBezeichnung(vorsatzschicht.Tah.StatusVerteilung, kultur));

                    addVorsatzschichtElement.ReportDocumentValues.Add("InfEvalpullLoad", vorsatzschicht.Tah.EinwirkungZugEnd);
                    addVorsatzschichtElement.ReportDocumentValues.Add("RisistanceAnkerPullLoad", vorsatzschicht.Tah.WiderstandZug);
                    addVorsatzschichtElement.ReportDocumentValues.Add("UsageFinalAnkerPullLoad", vorsatzschicht.Tah.AuslastungEndZug);

                    addVorsatzschichtElement.ReportDocumentValues.Add("AnkerEvalPushLoad", vorsatzschicht.Tah.EinwirkungDruckEnd);
                    addVorsatzschichtElement.ReportDocumentValues.Add("RisistanceAnkerPushLoad", vorsatzschicht.Tah.WiderstandDruck);
                    addVorsatzschichtElement.ReportDocumentValues.Add("UsageFinalAnkerPushLoad", vorsatzschicht.Tah.AuslastungEndDruck);

                    addVorsatzschichtElement.ReportDocumentValues.Add("AMaxConstLargestAnkerDist", vorsatzschicht.AnkerRaster.MassgebenderAbstandX);
                    addVorsatzschichtElement.ReportDocumentValues.Add("AMaxConstLargestEdgeDist", vorsatzschicht.AnkerRaster.MassgebenderAbstandY);

                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerstatus_end", GibStatusBezeichnung(vorsatzschicht.Tah.StatusEndzustand, kultur));
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerstatustensileforce", vorsatzschicht.Tah.NtaRd);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerstatusshearforce", vorsatzschicht.Tah.VtaRd);
                    addVorsatzschichtElement.ReportDocumentValues.Add("InfEvalStransverseLoad", vorsatzschicht.Tah.EinwirkungQuerkraft);
                    addVorsatzschichtElement.ReportDocumentValues.Add("InfEvalTransWTM", vorsatzschicht.Tah.EinwirkungMomentAusGewicht);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerstatusbendingmoment", vorsatzschicht.Tah.MtaRd);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerstatusInteractionequation", vorsatzschicht.Tah.AuslastungQuerschnitt);
                    addVorsatzschichtElement.ReportDocumentValues.Add("Anchorstatus", GibStatusBezeichnung(vorsatzschicht.Tah.StatusQuerschnitt, kultur));

                    addVorsatzschichtElement.ReportDocumentValues.Add("status_c_loadA", vorsatzschicht.Tah.EinwirkungZugBauzustand);
                    addVorsatzschichtElement.ReportDocumentValues.Add("status_c_loadB", vorsatzschicht.Tah.WiderstandZugBauzustand);
                    addVorsatzschichtElement.ReportDocumentValues.Add("status_c_loadC", vorsatzschicht.Tah.AuslastungBauzustand);
                    addVorsatzschichtElement.ReportDocumentValues.Add("status_c_loadD", GibStatusBezeichnung(vorsatzschicht.Tah.StatusBauzustand, kultur));

                    addVorsatzschichtElement.ReportDocumentValues.Add("status_p_loadA", vorsatzschicht.Tah.EinwirkungDauerVerformung);
                    addVorsatzschichtElement.ReportDocumentValues.Add("status_p_loadB", vorsatzschicht.Tah.WiderstandDauerVerformung);
                    addVorsatzschichtElement.ReportDocumentValues.Add("status_p_loadD", vorsatzschicht.Tah.MaxEntfernungVerformungsruhepunkt);
                    addVorsatzschichtElement.ReportDocumentValues.Add("status_p_loadE", GibStatusBezeichnung(vorsatzschicht.Tah.StatusDauerVerformung, kultur));

                    addVorsatzschichtElement.ReportDocumentValues.Add("status_d_loadA", vorsatzschicht.Tah.EinwirkungDurchbiegGrenze);
                    addVorsatzschichtElement.ReportDocumentValues.Add("status_d_loadB", vorsatzschicht.Tah.WiderstandDurchbiegGrenze);
                    addVorsatzschichtElement.ReportDocumentValues.Add("status_d_result", GibStatusBezeichnung(vorsatzschicht.Tah.StatusDurchbiegGrenze, kultur));

                    // When the Tad distribution status is true, "OK" and the present Tad count are
                    // printed; otherwise "NA" and the required count ErfTadAnz.
                    if (vorsatzschicht.Tad.StatusVerteilung == true)
                    {
                        addVorsatzschichtElement.ReportDocumentValues.Add("result_code", "OK".VersucheÜbersetzungInGegebeneKultur(kultur));
                        addVorsatzschichtElement.ReportDocumentValues.Add("result_number", vorsatzschicht.Tad.Positionen.Count + vorsatzschicht.Tad.PositionenExtra.Count);
                    }
                    else
                    {
                        addVorsatzschichtElement.ReportDocumentValues.Add("result_code", "NA".VersucheÜbersetzungInGegebeneKultur(kultur));
                        addVorsatzschichtElement.ReportDocumentValues.Add("result_number", vorsatzschicht.ErfTadAnz);
                    }

                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerRasterx2", vorsatzschicht.AnkerRaster.VorhAchsAbstXdiag);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerRastery2", vorsatzschicht.AnkerRaster.VorhAchsAbstYdiag);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerEdgeDistx2", vorsatzschicht.AnkerRaster.VorhRandAbstXdiag);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerEdgeDisty2", vorsatzschicht.AnkerRaster.VorhRandAbstYdiag);
                    addVorsatzschichtElement.ReportDocumentValues.Add("diagAnkersystem", GibStatusBezeichnung(vorsatzschicht.Tad.StatusVerteilung, kultur));

                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerstatustensileforce2", vorsatzschicht.Tad.EinwirkungZugEnd);
                    addVorsatzschichtElement.ReportDocumentValues.Add("ISAnkerstatuseqpullload", vorsatzschicht.Tad.WiderstandZug);
                    addVorsatzschichtElement.ReportDocumentValues.Add("diagAnkerstatus_c_loadD", vorsatzschicht.Tad.AuslastungEndZug);
                    addVorsatzschichtElement.ReportDocumentValues.Add("diagAnkerstatus_end", GibStatusBezeichnung(vorsatzschicht.Tad.StatusEndzustand, kultur));

                    // These two keys always get opposite values: without diagonal anchors
                    // diagAnkerresult is "v0" and diagResultLabel is "", with them it is "" and
                    // "v1".
                    if (!element.SindDiagonalankerGebraucht())
                    {
                        addVorsatzschichtElement.ReportDocumentValues.Add("diagAnkerresult", "v0");
                    }
                    else
                    {
                        addVorsatzschichtElement.ReportDocumentValues.Add("diagAnkerresult", "");
                    }
                    if (element.SindDiagonalankerGebraucht())
                    {
                        addVorsatzschichtElement.ReportDocumentValues.Add("diagResultLabel", "v1");
                    }
                    else
                    {
                        addVorsatzschichtElement.ReportDocumentValues.Add("diagResultLabel", "");
                    }

                    var warnung = "";
                    // Joins the translated errors with line breaks between them but not before the
                    // first. Example: ["A","B"] gives "A" + NewLine + "B"; an empty list gives "".
                    foreach(var f in vorsatzschicht.AusgabeFehlerListe)
                    {
                        if(warnung != "")
                        {
                            warnung += Environment.NewLine;
                        }

                        warnung += f.VersucheÜbersetzungInGegebeneKultur(kultur);
                    }
                    addVorsatzschichtElement.ReportDocumentValues.Add("warning", warnung);
                    // Reset so the warning list starts a fresh text for infoTxt.
                    warnung = "";
                    foreach(var f in vorsatzschicht.AusgabeWarnListe)
                    {
                        if(warnung != "")
                        {
                            warnung += Environment.NewLine;
                        }

                        warnung += f.VersucheÜbersetzungInGegebeneKultur(kultur);
                    }
                    addVorsatzschichtElement.ReportDocumentValues.Add("infoTxt", warnung);

                    //wird der vorsatzlist hinzugefügt.
                    addListVorsatzschicht.ItemsList.Add(addVorsatzschichtElement);
                }
                // Nesting order: layer items go into the layer list, the layer list into the
                // position, and the position into "Einbau".
                pos.DataSectionItems.Add(addListVorsatzschicht);

                //wird der einbau liste hinzugefügt.
                einbau.ItemsList.Add(pos);
            }
            // Added once, after every position has been filled in.
            data.DataSectionItems.Add(einbau);
        }

        /// <summary>
        /// Fills the parts-list report with project values, the summary and detail tables from the
        /// view model, and the parts-list notes.
        /// </summary>
        private void FülleWerte_Stueckliste(ref ReportData data, System.Globalization.CultureInfo kultur)
        {
            ProjektViewModel info = (ProjektViewModel)DataContext;
            //Nach anpassungen des Reports müssen auch hier die Datenbindungen für Werte und Daten angepasst werden
            //damit der Report die Daten bekommt.
            data.ReportDocumentValues.Add("projectName", info.ProjektName);
            data.ReportDocumentValues.Add("projectNote", info.ProjektBemerkung);
            data.ReportDocumentValues.Add("ProjektNummer", info.ProjektNummer);
            data.ReportDocumentValues.Add("footerText2", info.Fußzeile1);
            data.ReportDocumentValues.Add("footerText3", info.Fußzeile2);
            data.ReportDocumentValues.Add("IsolinkVersion", info.ProjektModel.ProjektKatalog.IsolinkVersion);

            // Both tables come from the view model; they are renamed to the template's table names
            // before being added.
            var table = info.StücklisteSummenTabelle();
            table.TableName = "dattblSummen_V0";
            data.DataTables.Add(table);

            table = info.StücklisteTabelle();
            table.TableName = "dattbl_V0";
            data.DataTables.Add(table);

            var hinweise = "";
            // Each translated note is followed by a line break, so the text ends with one; no
            // notes gives "".
            foreach (var hinweis in info.ProjektModel.ProjektKatalog.HinweiseFuerStueckliste)
            {
                hinweise = hinweise + hinweis.VersucheÜbersetzungInGegebeneKultur(kultur) + Environment.NewLine;
            }
            data.ReportDocumentValues.Add("hinweisFuerStueckliste", hinweise);
        }

        /// <summary>
        /// Redraws the CAD window that was active before the report, because the drawing handlers
        /// switched it to plan, view or section layers; it does nothing if no report was built or
        /// no CAD document exists.
        /// </summary>
        public void Beende()
        {
            if (_andockfensterCAD != null && _andockfensterCAD.DokumentDwgFenster != null && _cadFensternameAktiv != null)
            {
                ProjektViewModel info = (ProjektViewModel)DataContext;
                info.CadViewModel.ZeichneNeu(_cadFensternameAktiv);
            }
        }

        /// <summary>
        /// Maps a status flag to one of two fixed localization keys, translated into the report
        /// culture.
        /// </summary>
        private string GibStatusBezeichnung(bool statusWert, System.Globalization.CultureInfo kultur)
        {
            if(statusWert)
            {
                return "TAD_1000039".VersucheÜbersetzungInGegebeneKultur(kultur);
            }
            else
            {
                return "TAD_1000040".VersucheÜbersetzungInGegebeneKultur(kultur);
            }
        }

        /// <summary>
        /// Turns the column names of a table into a one-column table with one row per column,
        /// removing the fragments "W0" to "W8". Example: columns "NameW1" and "AnzahlW2" give rows
        /// "Name" and "Anzahl"; the table is named after the source plus "_uberschrift".
        /// </summary>
        private DataTable ErstelleÜberschriftenTabelle(DataTable datenTabelle)
        {
            DataTable tabelleNachUmstzung = new DataTable();
            tabelleNachUmstzung.Columns.Add();
            DataRow zeileNachUmsetzung;
            foreach(DataColumn c in datenTabelle.Columns)
            {
                zeileNachUmsetzung = tabelleNachUmstzung.NewRow();
                var zeichenkette = c.ColumnName;

                for(int i = 0; i < 9; i++)
                {
                    zeichenkette = zeichenkette.Replace("W" + i.ToString(), "");
                }

                zeileNachUmsetzung[0] = zeichenkette;
                tabelleNachUmstzung.Rows.Add(zeileNachUmsetzung);
            }
            tabelleNachUmstzung.TableName = datenTabelle.TableName + "_uberschrift";
            return tabelleNachUmstzung;
        }

        #region Ereignishandler Zeichnungen
        /// <summary>
        /// Marking the error handled keeps image slots without a picture from causing error
        /// reports.
        /// </summary>
        private void reportDocument_ImageError(object sender, ImageErrorEventArgs e)
        {
            // Der "ImageError" wird gesetzt wenn kein Image gesetzt wird. Dafür wollen wir keine Fehlermeldung bekommen da dieser Fehler hingenommen werden kann.
            // durch den Post-Processor bleiben diese unverändert.
            e.Handled = true;
        }

        /// <summary>
        /// Fills named image slots with bitmaps of the CAD window while the control is visible:
        /// Bild7/Bild8 draw the plan at 1000×500, Bild2/Bild9 the view at 1000×800; other names
        /// only produce a message.
        /// </summary>
        private void reportDocument_ImageProcessing(object sender, ImageEventArgs e)
        {
            if (IsVisible)
            {
                var viewModel = (ProjektViewModel)DataContext;
                Bitmap bitmap = null;

                if (!string.IsNullOrEmpty(e.Image.Name))
                {
                    //Man übergibt eien unterschiedliche Maße je nachdem welcher Grundriss
                    //gezeichnet werden soll.
                    if (e.Image.Name == "Bild7_Grundriss" || e.Image.Name == "Bild8_Grundriss")
                    {
                        if (_andockfensterCAD != null && _andockfensterCAD.DokumentDwgFenster != null)
                        {
                            // The layer is redrawn just before capture, so the bitmap shows that
                            // layer and not the window's previous content.
                            viewModel.CadViewModel.ZeichneNeu(GlobaleConstanten.Zeichnung.cadGrundriss);
                            bitmap = _andockfensterCAD.DokumentDwgFenster.GibBitmap(1000, 500);
                        }
                    }
                    else if (e.Image.Name == "Bild2_Ansicht" || e.Image.Name == "Bild9_Ansicht")
                    {
                        if (_andockfensterCAD != null && _andockfensterCAD.DokumentDwgFenster != null)
                        {
                            viewModel.CadViewModel.ZeichneNeu(GlobaleConstanten.Zeichnung.cadAnsicht);
                            bitmap = _andockfensterCAD.DokumentDwgFenster.GibBitmap(1000, 800);
                        }
                    }
                    else
                    {
                        Fehler.Info("unbekanntes Elementname:" + e.Image.Name);
                    }
                }
                else
                {
                    Fehler.Info("Kein Elementname vorhanden");
                }

                // Without a CAD window or with an unknown name the bitmap stays null and the slot
                // is left as it is.
                if (bitmap != null)
                {
                    var stream = new MemoryStream();
                    // Converted through an in-memory BMP; the position is reset to 0 because Save
                    // leaves the stream at its end, and BitmapImage reads from the current
                    // position.
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                    stream.Position = 0;
                    BitmapImage img = new BitmapImage();
                    img.BeginInit();
                    img.StreamSource = stream;
                    img.EndInit();
                    e.Image.Source = img;
                }
            }
        }
        #endregion

        #region Ereignishandler DAS
        /// <summary>
        /// Der Viewboxfehler Handler
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Anzuzeigende Strings</param>
        private void ReportDocument_ViewboxError(object sender, ViewboxErrorEventArgs e)
        {
            // Every viewbox error is marked handled, so a failed drawing slot does not stop the
            // report.
            e.Handled = true;
        }

        /// <summary>
        /// Der Viewboxverarbeiter
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Datenkontext</param>
        private void ReportDocument_ViewboxProcessing(object sender, ViewboxEventArgs e)
        {
           // Replaces drawing placeholders with live CAD drawings: "…Das_1" viewboxes get the
           // position's DAS view, "…Schnitt" viewboxes the section of one facing layer. Each
           // redraw changes the CAD window, which is why Beende restores it.

            var viewModel = (ProjektViewModel)DataContext;
            Grid xamlGrid = null;
            // The drawing is requested at 1.0 × 5.0 = 5.0.
            var gutStreckungsfaktor = 1.0;

            if(e.Viewbox != null)
            {
                //Hier wird die Ansicht für das DAS aktuell gehalten
                if (e.Viewbox.Name.EndsWith("Das_1"))
                {
                    // The position index is parsed from the viewbox name and used directly on
                    // _gedrucktePositionen.
                    var positionsIndex = GetIndexSectionFromElementName(e.Viewbox.Name, "dsSection_V0");

                    var position = _gedrucktePositionen[positionsIndex];
                    var zeichenebene = GlobaleConstanten.Zeichnung.cadDasAnsicht;

                    viewModel.CadViewModel.ZeichneNeu(zeichenebene, position);
                    xamlGrid = (Grid)_andockfensterCAD.DokumentDwgFenster.GibXaml(gutStreckungsfaktor * 5.0);

                    // Templates that contain the element "das_border2" allow a taller DAS drawing
                    // (400 instead of 300).
                    var isSectionLabelOnBottom = e.ReportDocument.XamlData.Contains(@"p:Name=""das_border2");
                    // Size limits scale with the position's real size. Example: width 4000 gives
                    // 4000 × 0.12 = 480, kept between MinWidth and 600; height 3000 gives 360,
                    // capped at 300 or 400 depending on the template.
                    e.Viewbox.MaxWidth = Math.Min(Math.Max(e.Viewbox.MinWidth, position.EigentlicheBreite * 0.12), 600);
                    e.Viewbox.MaxHeight = Math.Min(Math.Max(e.Viewbox.MinHeight, position.EigentlicheHoehe * 0.12), isSectionLabelOnBottom ? 400 : 300);

                    //Sehr unschöne regelung aus dem alten Prog falls das Label verschoben (d.h. Breite größer als 500)
                    //und falls der Höhenwert 400 ist erst ab einer Breite von 590 verschieben
                    //falls der Höhenwert 300 ist erst ab einer Breite von 570 verschieben

                    if (e.Viewbox.MaxWidth <= 500 || (e.Viewbox.MaxHeight == 400 && e.Viewbox.MaxWidth < 590) ||  (e.Viewbox.MaxHeight== 300 && e.Viewbox.MaxWidth < 570))
                    {
                        e.Viewbox.HorizontalAlignment = HorizontalAlignment.Center;
                    }
                    else
                    {
                        e.Viewbox.HorizontalAlignment = HorizontalAlignment.Right;
                    }
                }

                //hier wird die Ansicht für den Schnitt aktuell gehalten
                if (e.Viewbox.Name.EndsWith("Schnitt"))
                {
                    // A section slot carries two indexes in its name: the facing-layer index and
                    // the position index.
                    var indexInVSchichtList = GetIndexSectionFromElementName(e.Viewbox.Name, "dsVSchichtList_V0");
                    var positionsIndex = GetIndexSectionFromElementName(e.Viewbox.Name, "dsSection_V0");

                    //übergibt zwei Zahlen. zum einen den Index aus dem Einbau zum anderen die Ziffer die aus V3 steht.
                    //da dies Voraussetzung für Vsatzschale
                    var position = _gedrucktePositionen[positionsIndex];
                    var zeichenebene = GlobaleConstanten.Zeichnung.cadVorsatzschicht;

                    // Draws only the chosen facing layer of the chosen position before the window
                    // is captured as XAML.
                    viewModel.CadViewModel.ZeichneVorsatzschicht(position, indexInVSchichtList);
                    xamlGrid = (Grid)_andockfensterCAD.DokumentDwgFenster.GibXaml(gutStreckungsfaktor * 5.0);
                }
            }
            else
            {
                Fehler.Info("Viewbox nicht gefunden");
            }

            // The drawing and the Uid are set only when a drawing was produced; unknown names
            // leave the placeholder untouched.
            if (e.Viewbox != null && xamlGrid != null)
            {
                e.Viewbox.Child = xamlGrid;
                e.Viewbox.Uid = "viewboxChild";
            }
        }

        /// <summary>
        /// Ermittelt den Index der aus dem Sectionname
        /// </summary>
        /// <param name="elementName">Der Elementname</param>
        /// <param name="sectionName">Der Name der Section</param>
        private int GetIndexSectionFromElementName(string elementName, string sectionName)
        {
            // Returns the integer that follows sectionName in the name, up to the next underscore
            // (e.g. "dsSection_V01_Das_1" with "dsSection_V0" gives 1); it returns -1 when the name
            // does not contain sectionName, and int.Parse throws if that part is not a number.
            var teile = elementName.Split(sectionName);
            if (teile.Length > 1)
            {
                var index = teile[1].Split('_')[0];
                return int.Parse(index);
            }
            return -1;
        }
        #endregion
    }
}
