/*
 * Runs the application's startup sequence: OnStartup configures the log, parses command-line
 * arguments, derives the setup language and the interface language, colours the theme, and may
 * start a splash screen on its own STA thread before enforcing a single running instance. Static
 * start and end times measure how long startup took. The measured duration is stored in settings
 * and decides whether the next start shows the splash, which ProgrammaufbauFertig closes once the
 * main window is built. The first activation checks the operating system version and the expiry
 * date, and shuts down on failure or for a setup run. Class-wide handlers make Enter move focus
 * inside EingabeControl and select all text in text boxes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Controls;
using ActiproSoftware.Windows.Themes;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.WPF;
using Sollavex.Gemeinsam.WPF.Applikation;
using Sollavex.Gemeinsam.WPF.Sprache;
using Isolink.View.Steuerelemente;
using Sollavex.Gemeinsam.Logbuch;
using Sollavex.Gemeinsam.Basis.Allgemein;

namespace Isolink.View
{
    /// <summary>
    /// Interaktionslogik für Applikation.xaml
    /// </summary>
    public partial class Applikation : IEinzelApplikation, IProgrammEinstellungen
    {
        /// <summary>
        /// Set at the very start of OnStartup; together with _programmEndZeit it gives the startup
        /// duration measured in ProgrammaufbauFertig.
        /// </summary>
        private static DateTime _programmStartZeit;
        /// <summary>
        /// Stays default(DateTime), whose Millisecond is 0, until ProgrammaufbauFertig records the
        /// end of startup.
        /// </summary>
        private static DateTime _programmEndZeit;
        /// <summary>
        /// Created and shown on a separate thread; stays null when no splash is started.
        /// </summary>
        private static Begrüßungsbildschirm _begrüßungsBildschirm;
        private readonly DateTime _ablaufDatum = Isolink.Properties.Settings.Default.Ablaufdatum;
        /// <summary>
        /// The splash is started only when the previous startup took longer than this, so 1250 ms
        /// shows it and 400 ms does not.
        /// </summary>
        private static double _begrüßungsbildschirmMindestDauer = 500; // In Millisekunden ;
        /// <summary>
        /// Holds the duration measured on the previous run until ProgrammaufbauFertig replaces it
        /// with the current one.
        /// </summary>
        private static double _programmStartDauer = Isolink.Properties.Settings.Default.ProgrammStartDauer;
        /// <summary>
        /// Makes Application_Activated run its checks only on the first activation.
        /// </summary>
        private bool _istErsteAktivierung = true;

        /// <summary>
        /// Always ends with a backslash, so file names can be appended directly.
        /// </summary>
        public string ProgrammEinstellungenPfad => Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\Talvenex\Isolink\";

        /// <summary>
        /// Set to true by WerteDosEingabeAus when a /Setup argument is given.
        /// </summary>
        public bool IstSetupStart { get; set; }

        /// <summary>
        /// Collects the arguments that follow /Args, joined by single spaces.
        /// </summary>
        public string SetupArgumente { get; set; }

        /// <summary>
        /// First token of SetupArgumente; when null or empty, SetzeSprache falls back to the
        /// operating system language.
        /// </summary>
        private string _setupSprache { get; set; }

        #region Programmstart

        public Applikation()
        {
            IstSetupStart = false;
        }

        /// <summary>
        /// Diese Methode wird, wenn das Hauptfenster seinen InitializeComponent und seine Konstruktoren aufgerufen hat, von diesem aufgerufen.
        /// </summary>
        public void ProgrammaufbauFertig()
        {
            try
            {
                // The first call measures the startup: a start at 10:00:00.200 and an end at
                // 10:00:01.450 give 1250 ms, which is kept in settings and, being above 500, makes
                // the next start show the splash.
                if (_programmEndZeit.Millisecond == 0)
                {
                    _programmEndZeit = DateTime.Now;
                    _programmStartDauer = (_programmEndZeit - _programmStartZeit).TotalMilliseconds;
                    // Written to settings here; it is persisted when the program exits with code
                    // 0.
                    Isolink.Properties.Settings.Default.ProgrammStartDauer = _programmStartDauer;

                    if (MainWindow.IsLoaded)
                    {
                        // The null check covers runs where no splash thread was started; Schliesse
                        // checks and closes the splash on its own thread and dispatcher.
                        if (_begrüßungsBildschirm != null)
                        {
                            _begrüßungsBildschirm.Schliesse();
                        }
                    }
                }

                MainWindow.Topmost = false;
                MainWindow.Focus();
            }
            catch (Exception fehler)
            {
                Fehler.Info(fehler, true);
            }
        }

        /// <summary>
        /// Forwards arguments handed over by another started copy to the main window and reports
        /// them as handled.
        /// </summary>
        bool IEinzelApplikation.SignalExternalCommandLineArgs(IList<string> args)
        {
            WerteExternalDosEingabeAus(args);
            return true;
        }


        /// <summary>
        /// Es werden die Dateien zu einem vereinfachten Datenaustauch nach External ausgewertet.
        /// Die Dateinamen enthalten Metaangaben und dient somit als Parameter.
        /// </summary>
        /// <param name="args"></param>
        public void WerteExternalDosEingabeAus(IList<string> args)
        {
            // Arguments are evaluated only when the main window is a Hauptfenster; otherwise the
            // mismatch is logged.
            if (MainWindow is Hauptfenster fenster)
            {
                fenster.WerteDosEingabeAus(args.ToArray());
            }
            else
            {
                Fehler.Info("WerteExternalDosEingabeAus: MainWindow ungeeignet");
            }
        }

        private void SetzeEntwicklerVersion()
        {
            Assembly programm = Assembly.GetEntryAssembly();
            if (Directory.Exists(Datei.GibPfad(programm.Location)))
            {
                // Replace is case-sensitive: for ...\bin\debug\Isolink.exe it checks
                // ...\bin\settings\Isolink.exe, and a path without \debug\ stays unchanged, so the
                // check then targets the running assembly itself.
                string entwicklerSettingsPfad = programm.Location.Replace(@"\debug\", @"\settings\");

                // The flag is the negated result of Datei.IstDateiVorhanden for the derived path.
                Isolink.Properties.Settings.Default.AnzeigenEntwicklerversion = !Datei.IstDateiVorhanden(entwicklerSettingsPfad);
            }
        }
        /// <summary>
        /// The order of steps matters: logging is configured first so later steps can log,
        /// arguments are parsed before BehandleErstenStart and SetzeSprache read IstSetupStart and
        /// SetupArgumente, and the splash decision uses the duration stored by the previous run.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            _programmStartZeit = DateTime.Now;

            try
            {
                Fehler.IstLogbuchSpeichern = Isolink.Properties.Settings.Default.LogbuchSpeichern;
                Fehler.LogbuchPfad = Isolink.Properties.Settings.Default.LogbuchPfad;
                Fehler.LogbuchAufruflistenTiefe = Isolink.Properties.Settings.Default.LogbuchAufruflistenTiefe;
                Fehler.LogbuchDateiname = "Logbuch_Isolink";
                Projekt.LogCleaner.ClearLog(Fehler.LogbuchPfad, Fehler.LogbuchDateiname, Isolink.Properties.Settings.Default.LogbuchDateienMax);
                Programm.PrüfeObProgrammDateienVollständig(Isolink.Properties.Settings.Default.ProgrammDateien);
                WerteDosEingabeAus(e.Args);
                BehandleErstenStart();
                SetzeSprache();
                Fehler.Info("OnStartUp Ende der Sprachwahl", false, true);
                WpfFarbe.Färbe(ThemeName.Office2010Silver.ToString(), Color.FromRgb(100, 100, 100), Colors.Silver, Colors.Gray);
                SetzeEntwicklerVersion();
                Fehler.Info(nameof(IstSetupStart) + ": " + IstSetupStart, false, true);
                Fehler.Info(nameof(Debuggen.IstDebug) + ": " + Debuggen.IstDebug, false, true);
                Fehler.Info(nameof(_programmStartDauer) + ": " + _programmStartDauer, false, true);
                Fehler.Info(nameof(_begrüßungsbildschirmMindestDauer) + ": " + _begrüßungsbildschirmMindestDauer, false, true);
                Fehler.Info(nameof(Isolink.Properties.Settings.Default.AnzeigenEntwicklerversion) + ": " + Isolink.Properties.Settings.Default.AnzeigenEntwicklerversion, false, true);
                // The splash is started only for a normal start, not for the developer version,
                // and only when the previous startup exceeded the minimum duration.
                if (IstSetupStart == false)
                {
                    if (Isolink.Properties.Settings.Default.AnzeigenEntwicklerversion == false)
                    {
                        if (_programmStartDauer > _begrüßungsbildschirmMindestDauer)
                        {
                            // Thread mit Begrüßungsbildschirmstart erstellen

                            Fehler.Info("OnStartup / Begrüßungsbildschirmaufruf", false, true);
                            // The splash gets its own STA thread with its own dispatcher loop, so
                            // it keeps painting while the UI thread builds the main window.
                            // Closing it shuts that dispatcher down and ends the thread, and
                            // IsBackground keeps the thread from holding the process open.
                            var thread = new Thread(delegate ()
                               {
                                   SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(Dispatcher.CurrentDispatcher));
                                   _begrüßungsBildschirm = new Begrüßungsbildschirm(_programmStartDauer);
                                   _begrüßungsBildschirm.Closed += (s, ee) => Dispatcher.CurrentDispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                                   _begrüßungsBildschirm.Show();
                                   // ProgrammaufbauFertig may have run before the field was set and
                                   // found no splash to close; the splash is then closed here.
                                   if (_programmEndZeit != default(DateTime))
                                   {
                                       _begrüßungsBildschirm.Schliesse();
                                   }
                                   Dispatcher.Run();
                               });
                            thread.SetApartmentState(ApartmentState.STA);
                            thread.IsBackground = true;
                            thread.Start();
                        }
                    }
                }

                // The fixed identifier is the single-instance key shared by every copy; a copy
                // that is not the first calls Shutdown.
                if (SingleInstance<Applikation>.InitializeAsFirstInstance("B013B112-43C8-435C-BB20-874B30FED5B6") == false)
                {
                    Shutdown();
                }

                // Sorgt dafür, dass beim Drücken der Return-Taste die Eingabe bestätigt wird
                EventManager.RegisterClassHandler(typeof(EingabeControl), UIElement.PreviewKeyDownEvent, new KeyEventHandler(InputControl_PreviewKeyDown));

                // Class handlers apply to every TextBox in the application, so focusing or
                // double-clicking one selects all of its text.
                EventManager.RegisterClassHandler(typeof(TextBox), UIElement.GotFocusEvent, new RoutedEventHandler(SelectAllText));
                EventManager.RegisterClassHandler(typeof(TextBox), Control.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText));
                
                // base.OnStartup raises the Startup event and with it Application_Startup; an
                // exception earlier in the try block skips this call.
                base.OnStartup(e);
            }
            catch (FileNotFoundException fehler)
            {
                // File and type load failures are logged with the method name as context, and the
                // remaining startup steps are skipped.
                Fehler.Info($"{nameof(Applikation)}-OnStartup", fehler, true);
            }
            catch (TypeLoadException fehler)
            {
                Fehler.Info($"{nameof(Applikation)}-OnStartup", fehler, true);
            }
            catch (Exception fehler)
            {
                Fehler.Info(fehler, true);

                // Logs the outer exception, then walks the chain of inner exceptions, logging each
                // one's exception, stack trace and message until one has no inner exception.
                int zählErweiteren = 0;
                while (fehler.InnerException != null || zählErweiteren > 10)
                {
                    Fehler.Info(fehler.InnerException, true);
                    Fehler.Info(fehler.InnerException.StackTrace);
                    Fehler.Info(fehler.InnerException.Message);
                    fehler = fehler.InnerException;
                }
            }

        }

        private void Application_Activated(object sender, EventArgs e)
        {
            Fehler.Info("Programm wurde aktiviert.", false, true);
            try
            {
                // The checks run once, on the first activation, in this order: a setup run always
                // shuts down, then the Windows version is checked, then the expiry date.
                if (_istErsteAktivierung == true)
                {
                    // Only major/minor versions 6.1, 6.2 and 10.0 are accepted; any other pair
                    // shows the operating-system message and shuts down.
                    bool istWindows7 = Betriebssystem.MajorVersion == 6 && Betriebssystem.MinorVersion == 1;
                    bool istWindows8 = Betriebssystem.MajorVersion == 6 && Betriebssystem.MinorVersion == 2;
                    bool istWindows10 = Betriebssystem.MajorVersion == 10 && Betriebssystem.MinorVersion == 0;

                    bool istWindowsGültig = istWindows7 || istWindows8 || istWindows10;

                    var datumJetzt = DateTime.Now;
                    var datumDifferenz = (_ablaufDatum - datumJetzt);
                    // Days truncates toward zero: 1 day 5 hours left gives 1 and passes, while 20
                    // hours left gives 0 and is treated as expired.
                    int tageDatumDifferenz = datumDifferenz.Days;

                    if (IstSetupStart)
                    {
                        Current.Shutdown();
                    }
                    else if (istWindowsGültig == false)
                    {
                        MessageBox.Show(Lokalisation.GebeLaenderspezifischenText(nameof(Isolink.Properties.Resources.Betriebssystem)), Lokalisation.GebeLaenderspezifischenText(nameof(Isolink.Properties.Resources.Information)), MessageBoxButton.OK, MessageBoxImage.Error);
                        Current.Shutdown();
                    }
                    else if (tageDatumDifferenz <= 0)
                    {
                        MessageBox.Show(Lokalisation.GebeLaenderspezifischenText(nameof(Isolink.Properties.Resources.DatumAbgelaufen)), Lokalisation.GebeLaenderspezifischenText(nameof(Isolink.Properties.Resources.Ablaufdatum)), MessageBoxButton.OK, MessageBoxImage.Error);
                        Current.Shutdown();
                    }

                    // Set even after a shutdown request, so the checks never repeat.
                    _istErsteAktivierung = false;
                }
            }
            catch (Exception fehler)
            {
                Fehler.Info(fehler, true);
            }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Fehler.Info("OnStartup abgeschlossen", false, true);
            // Raised from base.OnStartup; saving here keeps the language code and developer flag
            // written during OnStartup, even if the program later exits without saving.
            Isolink.Properties.Settings.Default.Save();

            WpfFarbe.FärbeWindowFrame(this, Colors.DarkGray);

            // Makes every FrameworkElement default its Language to the current culture, so
            // bindings format numbers and dates by that culture instead of the WPF default en-US.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.Name)));
        }

        private void ApplicationExit(object sender, ExitEventArgs e)
        {
            // Exit code 0 saves the settings, including the measured startup duration; code 1 ends
            // without saving; any other code is only logged.
            switch (e.ApplicationExitCode)
            {
                case 0:
                    Fehler.Info("ApplicationExit / Habe alle Einstellungen gespeichert", false, true);
                    Isolink.Properties.Settings.Default.Save();
                    break;
                case 1:
                    Fehler.Info("ApplicationExit / Aufruf ohne Einstellungen speichern ", false, true);
                    break;
                default:
                    Fehler.Info($"{nameof(ApplicationExit)} / ExitCode Programm beendet mit {e.ApplicationExitCode}", false, true);
                    break;
            }

            Fehler.Info("ApplicationExit / Aufruf von ApplicationExit Ende", false, true);
        }

        private void ApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Only logs the exception; e.Handled is left false, so WPF's default handling still
            // applies.
            Fehler.Info(e.Exception, true);
        }

        #endregion

        #region Steuerungsereignisse

        void InputControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // When the Enter key is pressed, move the focus to the next control.
            UIElement originalSource = e.OriginalSource as UIElement;
            if (e.Key == Key.Return)
            {
                // Marking the key as handled stops Enter from reaching the child control; focus
                // then moves to the next element in tab order, starting from the element that
                // received the key.
                e.Handled = true;
                originalSource?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        void SelectAllText(object sender, RoutedEventArgs e)
        {
            // OriginalSource is checked because the handler also receives routed events raised by
            // elements inside the TextBox.
            if (e.OriginalSource is TextBox eingabefenster)
            {
                eingabefenster.SelectAll();
            }
        }

        #endregion

        private void BehandleErstenStart()
        {
            if (IstSetupStart)
            {
                if (!string.IsNullOrEmpty(SetupArgumente))
                {
                    // Split without separators splits on whitespace: "de x" gives the language
                    // "de", while a leading space makes the first token empty, which SetzeSprache
                    // treats as no language.
                    string[] setupArgumente = SetupArgumente.Split();
                    if (setupArgumente.Length > 0)
                    {
                        _setupSprache = setupArgumente[0];
                    }
                }
            }
        }

        private void SetzeSprache()
        {
            // The list of supported languages is set before any language is chosen or checked.
            Lokalisation.SprachenUnterstützt = LadeSprachenDictionary(Isolink.Properties.Settings.Default.UnterstuetzteSparachen);
            if (IstSetupStart)
            {
                // Programm wird zur Zeit ausgeführt mit dem Argument /Setup
                if (!string.IsNullOrEmpty(_setupSprache))
                {
                    // The setup language is only stored in settings and is not applied here.
                    Isolink.Properties.Settings.Default.Sprachkürzel = _setupSprache;
                }
                else
                {
                    // Without a setup language, the operating system language is applied and its
                    // code is stored.
                    Lokalisation.SetzeSpracheVomBetriebssystem();
                    Isolink.Properties.Settings.Default.Sprachkürzel = Lokalisation.GibSprachkürzel();
                    Fehler.Info("OnStartup / Sprachwechsel durchgeführt");
                }
            }
            else
            {
                //Eingestellte Sprache verwenden
                string sprachkürzel = Isolink.Properties.Settings.Default.Sprachkürzel;

                // An unsupported stored code leaves both the current language and the setting
                // unchanged.
                if (Lokalisation.IstSpracheUnterstützt(sprachkürzel))
                {
                    // Eingestellte Sprache ist gültig
                    Lokalisation.SetzeSprache(sprachkürzel);
                    Isolink.Properties.Settings.Default.Sprachkürzel = sprachkürzel;
                }
            }
        }

        private static Dictionary<int, string> LadeSprachenDictionary(string unterstuetzteSparachen)
        {
            var index = 0;
            var dictionary = new Dictionary<int, string>();

            // Splits only on the two-character separator ",|" and numbers the entries from 0 in
            // order: "de,|en,|fr" gives 0→de, 1→en, 2→fr, and an empty string gives one empty
            // entry.
            var sparachen = unterstuetzteSparachen.Split(new[] { ",|" }, StringSplitOptions.None);
            foreach (var sparache in sparachen)
            {
                dictionary.Add(index, sparache);
                index++;
            }

            return dictionary;
        }

        private void WerteDosEingabeAus(IEnumerable<string> dosArgumente)
        {
            //Dos Argumente von Übergabe-Path ableiten
            Fehler.Info(nameof(WerteDosEingabeAus) + " / StartUpParameter:", false, true);
            string dosEingabe = "";

            // A null argument list leaves all setup values unchanged.
            if (dosArgumente != null)
            {
                foreach (string argument in dosArgumente)
                {
                    Fehler.Info(argument, false, true);

                    // Language arguments are matched by a case-sensitive prefix; they reset the
                    // state and skip the switch.
                    if (argument.StartsWith(@"/Language="))
                    {
                        dosEingabe = "";
                        continue;
                    }

                    // Only the argument directly after /Args is collected, because the switch
                    // below resets the state for any other argument: "/Setup /Args de" sets
                    // IstSetupStart and gives SetupArgumente "de", and "/Args a /Args b" gives "a
                    // b".
                    if (dosEingabe == "/Args")
                    {
                        // Übergebene Infos müssen unterschiedlich verteilt werden, da sie eventuell ein Leerzeichen enthalten.
                        if (!string.IsNullOrEmpty(SetupArgumente))
                        {
                            SetupArgumente += @" ";
                            SetupArgumente += argument;
                        }
                        else
                        {
                            SetupArgumente += argument;
                        }
                    }


                    // Matching is case-insensitive through ToUpper, so /setup and /SETUP both
                    // start a setup run.
                    switch (argument.ToUpper())
                    {
                        case "/SETUP":
                            dosEingabe = "/Setup";
                            IstSetupStart = true;
                            break;
                        case "/ARGS":
                            dosEingabe = "/Args";
                            break;
                        default:
                            dosEingabe = "";
                            break;
                    }
                }
            }


            Fehler.Info(nameof(WerteDosEingabeAus) + " / bearbeitete StartUpParameter: ", false, true);
        }
    }
}
