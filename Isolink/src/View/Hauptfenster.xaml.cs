/*
 * Builds the main window, creates one shared Model and hands it to every view model, then binds
 * each docked tool window to its view model. Startup runs in a fixed order: the constructor wires
 * events and language, OnLoaded binds data, restores window bounds and the dock layout, and
 * OnContentRendered starts the CAD view, shows the info page, opens any project files named on the
 * command line and selects the first position. Ribbon buttons activate tool windows by name and
 * forward save, print and help commands. On closing, the user is asked to save, the dock layout is
 * stored in the settings and a pending installer may be launched.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using ActiproSoftware.Products.Ribbon;
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Sollavex.Gemeinsam.WPF.Sprache;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Shapes;
using Ixlavio.Common.Geometrie;
using Isolink.ViewModels;
using Isolink.Models;
using ActiproSoftware.Windows.Controls.Ribbon;
using Sollavex.Gemeinsam.Logbuch;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Textformat.WPF;
using Sollavex.CAD.EngineDWG.Ausgabe;
using Isolink.View.Dialoge;
using Sollavex.Programm.Aktualisierung;

using Sollavex.Einstellung.Dateien.Medium;

using Sollavex.Einstellung.Datentypen;

namespace Isolink.View
{
    /// <summary>
    /// Interaction logic for Hauptfenster.xaml
    /// </summary>
    public partial class Hauptfenster : RibbonWindow
    {
        double _ribBreiteStart;
        double _ribBreiteAnsicht;
        double _ribBreiteHilfe;

        Model _model;

        HauptViewModel _hauptViewModel;

        ApplikationViewModel _appViewModel;
        WandViewModel _wandViewModel;
        MaterialViewModel _materialViewModel;
        EinwirkungenViewModel _einwirkungenViewModel;
        AnkerViewModel _ankerViewModel;
        SchichtenViewModel _schichtenViewModel;
        ErgebnisViewModel _ergebnisViewModel;
        CADViewModel _cadViewModel;
        ProjektViewModel _projektViewModel;
        PositionViewModel _positionsViewModel;
        ProgrammOptionenViewModel _programmOptionenViewModel;
        /// <summary>
        /// Dock layout XML of the user profile, cached for this session; once filled,
        /// LoadLayout(false) uses it instead of rereading the settings.
        /// </summary>
        string _benutzerProfilAktuell = String.Empty;
        /// <summary>
        /// Dock layout XML captured in OnLoaded before any user layout is applied, so it holds the
        /// layout defined in the markup; used for resetting to the factory layout.
        /// </summary>
        string _werkeinstellungProfil = String.Empty;


        private bool CanExecute(object parameter)
        {
            return true;
        }


        public Hauptfenster()
        {

            Fehler.Info("App startet", false, true);

            InitializeComponent();

            // All view models below share this one Model instance, so a change made through one is
            // seen by the others.
            _model = new Model();

            _hauptViewModel = new HauptViewModel(_model);

            _positionsViewModel = new PositionViewModel(_model);

            _wandViewModel = new WandViewModel(_model);

            _materialViewModel = new MaterialViewModel(_model);

            _einwirkungenViewModel = new EinwirkungenViewModel(_model);

            _ankerViewModel = new AnkerViewModel(_model);

            // The layer view model also gets the main view model, and the project view model gets
            // the CAD view model, so they can reach those directly.
            _schichtenViewModel = new SchichtenViewModel(_model, _hauptViewModel);

            _ergebnisViewModel = new ErgebnisViewModel(_model);

            _cadViewModel = new CADViewModel(_model);

            _projektViewModel = new ProjektViewModel(_model, _cadViewModel);

            _programmOptionenViewModel = new ProgrammOptionenViewModel(_model);

            // Requests raised by the main view model to open a window are routed to the matching
            // tool window's Activate.
            _hauptViewModel.ÖffneÖffnungenFensterGeklickt += new EventHandler(ÖffneÖffnungenFenster);
            _hauptViewModel.ÖffneVerstärkungenFensterGeklickt += new EventHandler(ÖffneVerstärkungenFenster);
            _hauptViewModel.ÖffneAnkerFensterGeklickt += new EventHandler(ÖffneAnkerFenster);
            _hauptViewModel.ÖffneVorsatzschichtFensterGeklickt += new EventHandler(ÖffneVorsatzschichtFenster);


            // Must run before the setting is read on the next line, because it writes that
            // setting.
            SetzeEntwicklerVersion();
            if (Isolink.Properties.Settings.Default.AnzeigenEntwicklerversion)
            {
                Entwicklerversion.Visibility = Visibility.Visible;
            }




            // Each tick of the model's activity timer writes a backup copy of the project through
            // OnInaktivität.
            _model._aktivitätsTimer.Tick += OnInaktivität;

            _programmOptionenViewModel.WerkeinstellungenZurücksetzenButtonClick += WerkeinstellungenZurücksetzenButtonClick;
            _programmOptionenViewModel.BenutzerProfilZurücksetzenButtonClick += BenutzerProfilZurücksetzenButtonClick;

            String sprachkürzel = Isolink.Properties.Settings.Default.Sprachkürzel;
            Fehler.Info("Einstellung im Hauptfenster: " + sprachkürzel, false, true);
            // An unsupported language code from the settings is ignored and the current language
            // stays in effect.
            if (Lokalisation.IstSpracheUnterstützt(sprachkürzel))
            {
                Lokalisation.SetzeSprache(sprachkürzel);
                Isolink.Properties.Settings.Default.Sprachkürzel = sprachkürzel;
            }
            _programmOptionenViewModel.SpracheGeändert += new EventHandler(SpracheGeändert);

        }

        private void SpracheGeändert(object sender, EventArgs eventArgs)
        {
            // Resets the WPF language from the current culture so bindings format numbers and text
            // with the new language, then redraws the CAD view so its labels follow too.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            _cadViewModel.ZeichneNeu();
        }

        private void WerkeinstellungenZurücksetzenButtonClick(object sender, EventArgs eventArgs)
        {
            // Restores the factory layout snapshot; it does nothing if no snapshot was captured.
            LoadLayout(true);

            MRibbon.IsApplicationMenuOpen = false;
        }

        private void BenutzerProfilZurücksetzenButtonClick(object sender, EventArgs eventArgs)
        {
            // Reloads the cached user layout, so the window arrangement returns to the last saved
            // user profile.
            LoadLayout(false);

            MRibbon.IsApplicationMenuOpen = false;
        }

        public void ÖffneÖffnungenFenster(object sender, EventArgs e)
        {
            Öffnungen.Activate();
        }

        public void ÖffneVerstärkungenFenster(object sender, EventArgs e)
        {
            Verstärkungen.Activate();
        }
        public void ÖffneAnkerFenster(object sender, EventArgs e)
        {
            Anker.Activate();
        }
        private void ÖffneVorsatzschichtFenster(object sender, EventArgs e)
        {
            Vorsatzschichten.Activate();
        }

        private void OnInaktivität(object sender, EventArgs e)
        {
            // Called on each activity timer tick; writes a backup copy of the current project.
            this.Projekt.SpeichereSicherheitskopie();
        }

        /// <summary>
        /// Sets the DataContext of the window and of every tool window; must run before any binding
        /// is expected to work, which is why OnLoaded calls it first.
        /// </summary>
        public void Assoziiere()
        {
            this.DataContext = _hauptViewModel;

            Wand.DataContext = _wandViewModel;

            Material.DataContext = _materialViewModel;

            Einwirkungen.DataContext = _einwirkungenViewModel;

            Tragschicht.DataContext = _schichtenViewModel.TragschichtViewModel;

            Vorsatzschichten.DataContext = _schichtenViewModel.VorsatzschichtViewModel;

            Öffnungen.DataContext = _schichtenViewModel.ÖffnungenViewModel;

            // The reinforcements window is bound to a view model nested inside the facade-layer
            // view model, not to a top-level one.
            Verstärkungen.DataContext = _schichtenViewModel.VorsatzschichtViewModel.VerstärkungenViewModel;

            Anker.DataContext = _ankerViewModel;

            Ergebnis.DataContext = _ergebnisViewModel;

            // The result window and the summary window share the same view model.
            ErgebnisZusammenfassung.DataContext = _ergebnisViewModel;

            Cad.DataContext = _cadViewModel;


            // Both the CAD tool window and the CAD control inside it get the CAD view model.
            AndockfensterCAD.DataContext = _cadViewModel;

            Position.DataContext = _positionsViewModel;

            Projekt.DataContext = _projektViewModel;
            // Cleared here so that wiring up bindings does not leave the project marked as
            // changed.
            _projektViewModel.ProjektWurdeGeaendert = false;
            Projekt.ProgrammOptionenBackstageTab.DataContext = _programmOptionenViewModel;

            // Called last, after the project control already has its DataContext.
            this.Projekt.Assoziiere(this);
        }

        private void LadeFensterPosition()
        {
            Applikation appli = (Application.Current as Applikation);
            // When started as setup, the window is placed at the origin with zero size instead of
            // restoring stored bounds.
            if (appli != null && appli.IstSetupStart)
            {
                Left = 0;
                Top = 0;
                Height = 0;
                Width = 0;
                return;
            }

            // Stored position is clamped: a negative or off-screen value falls back to 0, e.g. X =
            // 5000 on a 3840-wide virtual screen becomes 0.
            int x = Isolink.Properties.Settings.Default.ProgrammPositionX >= 0 ? Isolink.Properties.Settings.Default.ProgrammPositionX : 0;
            int y = Isolink.Properties.Settings.Default.ProgrammPositionY >= 0 ? Isolink.Properties.Settings.Default.ProgrammPositionY : 0;
            if (x > SystemParameters.VirtualScreenWidth || x < 0)
            {
                x = 0;
            }
            if (y > SystemParameters.VirtualScreenHeight || y < 0)
            {
                y = 0;
            }

            // Stored size below the minimum or larger than the virtual screen falls back to
            // defaults, e.g. height 150 becomes 800 and width 4000 on a 3840-wide screen becomes
            // 1000.
            int H = Isolink.Properties.Settings.Default.ProgrammGrößeY >= 200 ? Isolink.Properties.Settings.Default.ProgrammGrößeY : 800;
            int B = Isolink.Properties.Settings.Default.ProgrammGrößeX >= 300 ? Isolink.Properties.Settings.Default.ProgrammGrößeX : 1000;
            if( H > SystemParameters.VirtualScreenHeight || H < 0)
            {
                H = 800;
            }
            if (B > SystemParameters.VirtualScreenWidth || B < 0)
            {
                B = 1000;
            }

            Left = x;
            Top = y;
            Height = H;
            Width = B;
            // The window state is stored as an int and cast back to WindowState here.
            WindowState = (WindowState)(Isolink.Properties.Settings.Default.ProgrammFensterStatus);
        }
        /// <summary>
        /// Runs on every move and resize; negative positions and zero sizes are not written, so a
        /// value such as Left = -8 keeps the previous stored X. Values are truncated to whole
        /// pixels.
        /// </summary>
        private void SpeichereFensterPosition(object sender, EventArgs e)
        {
            if (this.Left >= 0)
                Isolink.Properties.Settings.Default.ProgrammPositionX = (int)this.Left;

            if (this.Top >= 0)
                Isolink.Properties.Settings.Default.ProgrammPositionY = (int)this.Top;

            if (this.Height > 0)
                Isolink.Properties.Settings.Default.ProgrammGrößeY = (int)this.Height;

            if (this.Width > 0)
                Isolink.Properties.Settings.Default.ProgrammGrößeX = (int)this.Width;

            Isolink.Properties.Settings.Default.ProgrammFensterStatus = (int)WindowState;
        }

        /// <summary>
        /// Derives the developer-version setting from whether a .pdb file with the executable's
        /// name exists beside it; the setting stays untouched if the executable's directory does
        /// not exist.
        /// </summary>
        private void SetzeEntwicklerVersion()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();

            if (Directory.Exists(Datei.GibPfad(assembly.Location)))
            {
                String DateiName = System.IO.Path.ChangeExtension(assembly.Location, ".pdb");
                Isolink.Properties.Settings.Default.AnzeigenEntwicklerversion = Datei.IstDateiVorhanden(DateiName);
            }
        }

        public void WerteDosEingabeAus()
        {
            // The first element returned is the executable path, which is skipped below because it
            // does not end with the project file extension.
            string[] args = Environment.GetCommandLineArgs();
            WerteDosEingabeAus(args);
        }
        /// <summary>
        /// Opens every argument ending in the project file extension, compared case-insensitively,
        /// one after another in argument order; other arguments are only logged. A null array opens
        /// nothing.
        /// </summary>
        public void WerteDosEingabeAus(string[] args)
        {
            Fehler.Info("WerteDasDosEingabeArray aus, mit", false, true);

            if (args != null)
            {
                foreach (var argument in args)
                {
                    Fehler.Info(argument, false, true);
                    if (argument.EndsWith(Isolink.Projekt.Einstellungen.DateiEndung, StringComparison.OrdinalIgnoreCase))
                    {
                        string datei = argument;
                        if (!string.IsNullOrEmpty(datei))
                        {
                            Fehler.Info("Datei ist: " + datei, false, true);
                            this.Projekt.ProjektÖffnen.ÖffneDatei(datei);
                        }
                    }
                }
            }
            Fehler.Info("Ende WerteDasDosEingabeArray aus", false, true);
        }

        /// <summary>
        /// With true, loads the factory layout snapshot; with false, loads the user layout, reading
        /// it from the settings only when the session cache is empty. An empty layout string leaves
        /// the current layout unchanged.
        /// </summary>
        private void LoadLayout(bool loadDefaultLayout)
        {
            if (loadDefaultLayout)
            {
                if (!string.IsNullOrEmpty(_werkeinstellungProfil))
                    DockPage.LoadLayoutFromXmlString(_werkeinstellungProfil);
            }
            else
            {
                if (string.IsNullOrEmpty(_benutzerProfilAktuell))
                {
                    _benutzerProfilAktuell = Isolink.Properties.Settings.Default.BenutzerProfilAktuell;
                }

                if (!string.IsNullOrEmpty(_benutzerProfilAktuell))
                {
                    DockPage.LoadLayoutFromXmlString(_benutzerProfilAktuell);
                    // Forces a layout pass right after loading so the restored docking arrangement
                    // takes effect immediately.
                    DockPage.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// With true, captures the current layout as the factory snapshot and seeds the user
        /// profile setting with it when that setting is still empty; with false, stores the current
        /// layout as the user profile in cache and settings.
        /// </summary>
        private void SaveLayout(bool saveDefaultLayout)
        {
            if (saveDefaultLayout)
            {
                _werkeinstellungProfil = DockPage.SaveLayoutToXmlString();

                // Setze Fensterpositionen der Werkeinstellung in die Benutzerprofil, wenn noch kein Benutzerprofil vorhanden?
                if (Isolink.Properties.Settings.Default.BenutzerProfilAktuell == "")
                {
                    Isolink.Properties.Settings.Default.BenutzerProfilAktuell = _werkeinstellungProfil;
                }
            }
            else
            {
                _benutzerProfilAktuell = DockPage.SaveLayoutToXmlString();

                Isolink.Properties.Settings.Default.BenutzerProfilAktuell = _benutzerProfilAktuell;
            }

        }

        private void AutoSaveLayout()
        {
            // Called only when closing goes ahead, so the user layout in the settings reflects the
            // arrangement at exit.
            SaveLayout(false);
        }


        private void Hauptfenster_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Kept hidden while bindings, bounds and layout are applied.
            this.Visibility = Visibility.Hidden;

            this.Assoziiere();

            LadeFensterPosition();

            // Attached after the bounds are restored, so restoring them does not write back to the
            // settings.
            this.LocationChanged += (SpeichereFensterPosition);
            this.SizeChanged += (SpeichereFensterPosition);

            // Order matters: the factory snapshot must be taken before the user layout is loaded,
            // otherwise the snapshot would hold the user's layout. On a first run the seeded user
            // profile equals this snapshot.
            SaveLayout(true);

            LoadLayout(false);

            // Recomputes the slot sizes of all split containers after the new layout is applied.
            DockPage.RefreshSlotsSizesAllSplitContainer();

            // Bindings, bounds and layout are applied: the window is shown again.
            this.Visibility = Visibility.Visible;

            if (Isolink.Properties.Settings.Default.SettingsGUID == "")
            {
                // An identifier is generated once and kept in the settings for later runs.
                Isolink.Properties.Settings.Default.SettingsGUID = Guid.NewGuid().ToString();
            }

            // Das analyseprogrammm auf ein internes Blob prüfen
            Applikation appli = Application.Current as Applikation;
            // The fixed ticket passed on depends only on whether the application was started as
            // setup.
            String ticket = appli.IstSetupStart ? "637116338087620215:" : "637172655530160097:";// Masterblob für die Statistik Veröffentlichung : hier ist dann die DLL aktuell
            this.Projekt.Blob(true, ticket);
        }


        private void Hauptfenster_OnContentRendered(object sender, EventArgs e)
        {
            // A CAD start-up failure is logged and does not stop the remaining start-up steps.
            try
            {
                AndockfensterCAD.InitialisiereCAD();
            }
            catch (Exception ex)
            {
                Fehler.Info(ex, true);
            }

            Applikation appli = Application.Current as Applikation;
            appli?.ProgrammaufbauFertig();

            ShowInfoWindow();

            // Cleared before and again after opening command-line files and redrawing, so these
            // start-up steps do not leave the project counted as changed.
            _projektViewModel.ProjektWurdeGeaendert = false;

            Fehler.Info("OnContentRendered fertig", false, true);

            WerteDosEingabeAus();

            _cadViewModel.ZeichneNeu();

            _projektViewModel.ProjektWurdeGeaendert = false;

            // Selects the first position once everything is loaded.
            _model.SetzeIndexAktuellePosition(0);
        }
        private void Hauptfenster_OnClosed(object sender, EventArgs e)
        {
            // Closes the CAD window of this instance and then the shared CAD control reached
            // through the static class.
            AndockfensterCAD.SchliesseFenster();
            Andockfenster.CAD.SchliesseCADcontrol();
        }

        // This is fired when IsApplicationmenuOpen property has changed.

        private void OnIsApplicationmenuOpenChanged(object sender, BooleanPropertyChangedRoutedEventArgs e)
        {
            // Opening the backstage always switches it to the project properties page, hides the
            // CAD view, and either hides the help browser when the help window sits in the main
            // dock host or points help at the main page. Closing it shows both again.
            if (MRibbon.IsApplicationMenuOpen)
            {
                Projekt.Projektseite.SelectedItem = Projekt.ProjektEigenschaftenBackstageTab;

                AndockfensterCAD.Verstecke();

                if (Hilfe.DockHost == Hilfe.DockSite.PrimaryDockHost)
                {
                    AndockfensterHilfe.VersteckeBrowser();
                }
                else
                {
                    AndockfensterHilfe.GeheZu("Hauptfenster");
                }
            }
            else
            {
                AndockfensterCAD.Zeige();
                AndockfensterHilfe.ZeigeBrowser();
                // Nudges the window size after the CAD view and help browser reappear so a new
                // layout pass runs.
                UpdateDasLayout();
            }
        }

        /// <summary>
        /// Assigns Width twice in a row to trigger a resize and with it a new layout pass.
        /// </summary>
        private void UpdateDasLayout()
        {
            Width = ActualWidth + 1;
            Width = ActualWidth - 1;
        }

        private void Info_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            Info info = new Info();
            info.ShowDialog();
        }

        /// <summary>
        /// The button's Tag holds the x:Name of a tool window, which FindName resolves; a Tag with
        /// no matching tool window does nothing.
        /// </summary>
        private void ToggleButton_Click(object sender, ExecuteRoutedEventArgs e)
        {
            ActiproSoftware.Windows.Controls.Ribbon.Controls.Button knopf = sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;

            string ControlName = knopf.Tag as string;
            if (ControlName != null)
            {
                if (ControlName == "ErgebnisZusammenfassung")
                {
                    // The summary window is forced open before the activation below.
                    ErgebnisZusammenfassung.IsOpen = true;
                }

                ToolWindow dockWindow = this.FindName(ControlName) as ToolWindow;
                if (dockWindow != null)
                {
                    dockWindow.Activate();
                }
            }
        }

        private void Internet_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            // Hier muss eine länderspezifische URL aufgerufen werden
            String kulturName = CultureInfo.CurrentCulture.ToString();

            // Produktspezifische URL aufrufen
            Uri SpezifURL = kulturName.Equals("de-DE") ? new Uri(Isolink.Properties.Settings.Default.IsolinkURLDE) : new Uri(Isolink.Properties.Settings.Default.IsolinkURLDE);

            try
            {
                // Passing the URL to Process.Start lets the shell open it in the default browser;
                // any failure is logged and reported with the URL in a message box.
                Process.Start(new ProcessStartInfo(SpezifURL.AbsoluteUri) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Fehler.Info(ex, true);

                MessageBox.Show(SpezifURL.AbsoluteUri + " " + Lokalisation.GebeLaenderspezifischenText("URLKonnteNichtGeoeffnetWerden"), Lokalisation.GebeLaenderspezifischenText("Hinweis"), MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }
        }

        private void Kontakt_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            string Email = Isolink.Properties.Settings.Default.SupportEmailAdresse;
            string Copy = Isolink.Properties.Settings.Default.SupportCCEmailAdresse;
            string Body = "";
            // Builds a mailto URI with recipient, copy recipient, subject "Kontakt" and an empty
            // body, which the shell passes to the default mail program.
            string GesamtEmail = "mailto:" + Email + "?cc=" + Copy + "&subject=Kontakt&body=" + Body;

            try
            {
                Process.Start(new ProcessStartInfo(GesamtEmail) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                Fehler.Info(ex, true);

                MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("EMailAnwendungNichtGefunden"), Lokalisation.GebeLaenderspezifischenText("Hinweis"), MessageBoxButton.OK, MessageBoxImage.Error);

                return;
            }
        }

        private void Zulassung_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            string ZulassungsPDF = "Z-15,7-356.pdf";// Default in Deutsch
            // The PDF is looked up in the "DBänder" folder beside the executable; its existence is
            // checked first so a missing file gets its own message.
            string BasisPfad = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "DBänder");

            string FilePath = System.IO.Path.Combine(BasisPfad, ZulassungsPDF);

            if (Sollavex.Gemeinsam.Allgemein.Datei.IstDateiVorhanden(FilePath))
            {
                try
                {
                    // Opened with the shell's default program for PDF files; a start failure is
                    // logged and reported as a missing PDF reader.
                    Process.Start(new ProcessStartInfo(FilePath) { UseShellExecute = true });
                }
                catch (Exception ex)
                {

                    Sollavex.Gemeinsam.Logbuch.Fehler.Info(ex, true);

                    MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("AcrobatNichtInstalliert"), Lokalisation.GebeLaenderspezifischenText("Hinweis"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                Sollavex.Gemeinsam.Logbuch.Fehler.Info("Datei nicht gefunden:" + FilePath);
                MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("DateiNichtGefunden"), Lokalisation.GebeLaenderspezifischenText("Hinweis"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void TechnischeInformationen_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            string TechnischeInformationsPDF = "Ergebnislisten_Isolink.pdf";// Default in Deutsch
            // Same lookup as for the approval PDF, but in the "Hilfe" folder beside the
            // executable.
            string BasisPfad = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "Hilfe");

            string FilePath = System.IO.Path.Combine(BasisPfad, TechnischeInformationsPDF);

            if (Sollavex.Gemeinsam.Allgemein.Datei.IstDateiVorhanden(FilePath))
            {
                try
                {
                    Process.Start(new ProcessStartInfo(FilePath) { UseShellExecute = true });
                }
                catch (Exception ex)
                {

                    Sollavex.Gemeinsam.Logbuch.Fehler.Info(ex, true);

                    MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("AcrobatNichtInstalliert"), Lokalisation.GebeLaenderspezifischenText("Hinweis"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                Sollavex.Gemeinsam.Logbuch.Fehler.Info("Datei nicht gefunden:" + FilePath);
                MessageBox.Show(Lokalisation.GebeLaenderspezifischenText("DateiNichtGefunden"), Lokalisation.GebeLaenderspezifischenText("Hinweis"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void DockSite_OnWindowActivated(object sender, DockingWindowEventArgs e)
        {
            // Activating one of the input windows redraws the CAD view for that window's name and
            // gives it focus.
            if (e.Window.Name == "Hauptfenster" ||
                e.Window.Name == "Position" ||
                e.Window.Name == "Wand" ||
                e.Window.Name == "Material" ||
                e.Window.Name == "Anker" ||
                e.Window.Name == "Einwirkungen" ||
                e.Window.Name == "Tragschicht" ||
                e.Window.Name == "Vorsatzschichten" ||
                e.Window.Name == "Öffnungen" ||
                e.Window.Name == "Verstärkungen")
            {
                _cadViewModel.ZeichneNeu(e.Window.Name);
                e.Window.Focus();
            }

            // Every window except the CAD window points the help view at its own name, so help
            // follows the active window.
            if (e.Window.Name != "Cad")
            {
                AndockfensterHilfe.GeheZu(e.Window.Name);
            }
        }

        private void ProjektAlsCADSpeichern(object sender, ExecuteRoutedEventArgs e)
        {
            // Exports through the static CAD class, using the current project file name.
            Andockfenster.CAD.SpeichereAlsDwg(_projektViewModel.ProjektDateiName);
        }

        private void ProjektAlsPDFSpeichern(object sender, ExecuteRoutedEventArgs e)
        {
            Andockfenster.CAD.SpeichereAlsPdf(_projektViewModel.ProjektDateiName);
        }

        private void ProjektSpeichernUnter(object sender, ExecuteRoutedEventArgs e)
        {
            this.Projekt.OnProjektSpeichernUnterButtonClick(sender, e);
        }

        private void ProjektSpeichern(object sender, ExecuteRoutedEventArgs e)
        {
            this.Projekt.OnProjektSpeichernButtonClick(sender, e);
        }

        private void NeuesProjektAnlegen(object sender, ExecuteRoutedEventArgs e)
        {
            this.Projekt.ProjektNeu.OnProjektNeuButtonClick(sender, e);
        }

        private void Drucken(object sender, ExecuteRoutedEventArgs e)
        {
            // Opening the backstage first switches it to the properties page through
            // OnIsApplicationmenuOpenChanged; selecting the print tab afterwards overrides that,
            // so this order is required.
            MRibbon.IsApplicationMenuOpen = true;
            Projekt.ProjektDruckenBackstageTab.IsSelected = true;
        }

        private void BenutzerprofilÄndern(object sender, ExecuteRoutedEventArgs e)
        {
            // The user profile's buttons (restore user or factory layout) are on the program-options
            // tab; the backstage is opened first, as in Drucken.
            MRibbon.IsApplicationMenuOpen = true;
            Projekt.ProgrammOptionenBackstageTab.IsSelected = true;
        }

        private void CADStartenBeispiel_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            AndockfensterCAD.StarteCADsteuernBeispiel();
        }

        private void CADStartenThermoanker_OnClick(object sender, ExecuteRoutedEventArgs e)
        {
            AndockfensterCAD.StarteCADsteuernThermoanker();
        }

        private void MRibbon_OnSelectedTabChanged(object sender, TabPropertyChangedRoutedEventArgs e)
        {
            // Runs on every tab change, so the toolbar string overrides are set again with the
            // current language.
            LokalisiereDieSchnellzugriffsLeiste();
        }

        private void DockSite_OnMenuOpening(object sender, DockingMenuEventArgs e)
        {
            // Every docking context menu except the one for the window tab channel is marked
            // handled and emptied, so it shows no commands.
            if (e.Kind != DockingMenuKind.WindowTabChannel)
            {
                e.Handled = true;
                e.Menu.Items.Clear();
            }
        }

        private void RibbonLogo_OnClick(object sender, MouseButtonEventArgs e)
        {
            // Clicking the logo points the help view at the main page.
            AndockfensterHilfe.GeheZu("Hauptfenster");
        }

        private void LokalisiereDieSchnellzugriffsLeiste()
        {
            try
            {
                // Each call overrides one built-in ribbon resource string with the localized text
                // for its key; if one call throws, the overrides already set stay and the
                // exception is logged.
                SR.SetCustomString(SRName.RibbonContextMenu_DropDownMaxCountExceeded.ToString(), Lokalisation.GebeLaenderspezifischenText("DropDownMaxCountExceeded")); //"First {0} items are listed".Schnellzugriffsleiste-
                SR.SetCustomString(SRName.QuickAccessToolBar_CustomizeThisList.ToString(), Lokalisation.GebeLaenderspezifischenText("CustomizeThisList")); // "Customize this list");
                SR.SetCustomString(SRName.QuickAccessToolBar_AddItemsToThisToolbar.ToString(), Lokalisation.GebeLaenderspezifischenText("AddItemsToThisToolbar")); //"Add items to this toolbar");
                SR.SetCustomString(SRName.QuickAccessToolBar_CollapsedButton.ToString(), Lokalisation.GebeLaenderspezifischenText("CollapsedButton")); //"Expand the Quick Access Toolbar");
                SR.SetCustomString(SRName.QuickAccessToolBar_RemoveFromQuickAccessToolBar.ToString(), Lokalisation.GebeLaenderspezifischenText("RemoveFromQuickAccessToolBar")); //"Remove from Quick Access Tool bar");
                SR.SetCustomString(SRName.QuickAccessToolBar_AddToQuickAccessToolBar.ToString(), Lokalisation.GebeLaenderspezifischenText("AddToQuickAccessToolBar")); //"Add to Quick Access Tool bar");
                SR.SetCustomString(SRName.QuickAccessToolBar_ShowAboveTheRibbon.ToString(), Lokalisation.GebeLaenderspezifischenText("ShowAboveTheRibbon")); //"Show above the Ribbon");
                SR.SetCustomString(SRName.QuickAccessToolBar_ShowBelowTheRibbon.ToString(), Lokalisation.GebeLaenderspezifischenText("ShowBelowTheRibbon")); //"Show below the Ribbon");
            }
            catch (Exception e)
            {
                Fehler.Info(e, true);
            }

        }

        /// <summary>
        /// Starts msiexec with the package in passive mode, prompting for restart and writing a
        /// verbose log to ".\log" relative to the working directory. Returns true once the process
        /// starts, without waiting for the installation or checking its outcome.
        /// </summary>
        public bool InstalliereMSI(string MSIPfad)
        {
            try
            {
                Process.Start("msiexec.exe", string.Format("/package \"{0}\" /passive /promptrestart /L* \".\\log\"", MSIPfad));
            }
            catch (Exception ex)
            {
                Fehler.Info("MSI konnte nicht gestartet werden", ex, true);
                return false;
            }
            return true;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The save prompt is skipped when started as setup; the installer check at the end
            // runs in both cases.
            base.OnClosing(e);

            // App-Instanz holen
            var appli = Application.Current as Applikation;

            // Hauptfenster wird in Installationsdialog-Anwendung nicht benötigt
            if (appli == null || !appli.IstSetupStart)
            {
                // Prüfe, ob Porjekt geändert. Wird diese Information am Ende wieder gebraucht und darf nicht in Speichere()
                // verändert werden
                var geaendert = _projektViewModel.ProjektWurdeGeaendert;

                // Hierbei wird es evtl. bereits gespeichert
                var result = Projekt.Speichere(true);

                // The changed flag is captured before Speichere, which may reset it. Cancel in the
                // save prompt aborts closing; otherwise, if the project was changed, Blob is told
                // whether the user chose to save.
                if (result != System.Windows.Forms.DialogResult.Cancel)
                {
                    if (geaendert)
                    {
                        Projekt.Blob(result == System.Windows.Forms.DialogResult.Yes, "637172655687892867:");    // Masterblob für die Statistik
                    }
                }

                // Gebe an, ob das Shutdown fortgesetzt werden soll
                e.Cancel = result == System.Windows.Forms.DialogResult.Cancel;

                // Nur speichern wenn noch nicht in Programmsetup geschrieben wurde
                if (!e.Cancel)
                {
                    // The layout is stored only when closing goes ahead, so a cancelled close
                    // writes nothing.
                    AutoSaveLayout();
                }
            }
            // Nach dem Schließen ggf. noch ein MSI installieren
            if (!e.Cancel)
            {
                // The installer is launched while the application is still closing, only when a
                // source path was set and closing was not cancelled.
                if (!string.IsNullOrEmpty(_projektViewModel.QuellPfadFürMSI))
                {
                    InstalliereMSI(_projektViewModel.QuellPfadFürMSI);
                }
            }
        }

        private void FocusÜbernehmen(object sender, MouseButtonEventArgs e)
        {
            // wenn man im weissen Bereich klickt, den Focus übernehmen

            (sender as Ribbon)?.Focus();

        }

        private void ShowInfoWindow()
        {
            // Takes the language code, upper-cased, up to the first underscore, e.g. "de_DE" gives
            // "DE" and the resource "DE_Info.html".
            string sprachkuerzel = Lokalisation.GibSprachkürzel().ToUpper().Split('_')[0];

            string ressourcenpfad = "pack://application:,,,/" + "Isolink;component/Ressourcen/LatestInfo/" + sprachkuerzel + "_Info.html";

            if (!LatestInfo.UrlExists(ressourcenpfad))
            {
                // Falls back to the German page when no page exists for the current language.
                ressourcenpfad = "pack://application:,,,/" + "Isolink;component/Ressourcen/LatestInfo/" + "Info_DE.html";
            }

            if (!LatestInfo.UrlExists(ressourcenpfad))
            {
                // If neither page exists, the closing handler is called instead of showing a
                // dialog.
                LatestInfo.OnWindowClosing();
            }
            else
            {
                LatestInfo latestInfoDialog = new LatestInfo(ressourcenpfad);

                // Shown modelessly, so start-up continues while the page is open.
                latestInfoDialog.Show();
            }
        }


    }

}
