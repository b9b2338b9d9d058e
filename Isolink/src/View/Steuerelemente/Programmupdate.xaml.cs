/*
 * A WPF ribbon control that checks for a newer MSI installer and downloads it. On construction a
 * single shared downloader fetches a version manifest into the temp folder. Its completion handler
 * picks the highest version in the manifest and, if that beats the running build, builds the
 * installer URL; the flag IstVersionsAbfrage tells it whether a result belongs to the manifest or
 * the installer. On load the installer URL is probed with a GET to enable the button. Clicking the
 * button or choosing automatic update downloads the installer, shows progress and finally offers
 * restart.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using Sollavex.Gemeinsam.Allgemein;
using Sollavex.Gemeinsam.Logbuch;
using Sollavex.Gemeinsam.WPF.Sprache;
using Sollavex.Programm.Aktualisierung;
using Sollavex.Programm.Aktualisierung.DateiDownloader;
using Isolink.ViewModels;
using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
using ComboBox = ActiproSoftware.Windows.Controls.Ribbon.Controls.ComboBox;
using MessageBox = System.Windows.MessageBox;

namespace Isolink.View.Steuerelemente;

/// <summary>
/// Interaction logic for Programmupdate.xaml
/// </summary>
public partial class ProgrammUpdate
{
    /// <summary>
    /// Local target of the installer download, fixed in the constructor.
    /// </summary>
    private readonly string ZielPfad;

    /// <summary>
    /// Local target of the manifest download, read later through Einstellungen.DateiName.
    /// </summary>
    private readonly string ZielPfadVersionsVorlage;

    private Projekt _projekt;

    /// <summary>
    /// One downloader serves both the manifest and the installer download; its completion event is
    /// subscribed once, in the constructor.
    /// </summary>
    private readonly IDateiDownloader _dateiDownloader;

    private int BuildNummerAktuell
    {
        get
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            return version.Revision;
        }
    }

    /// <summary>
    /// Quellpfad von dem heruntergeladen werden soll
    /// </summary>
    private string QuellPfad { get; set; }

    /// <summary>
    /// Standardpfad für das Checken der Aktualität
    /// </summary>
    private string QuellPfadAktuellInstalliert =>
        Isolink.Properties.Settings.Default.AktualisierungsQuelle + @"currentv{buildNummer}.msi"
            .Replace(@"{buildNummer}", BuildNummerAktuell.ToString());

    /// <summary>
    /// Speichert ob ein Update erfolgreich gefunden wurde
    /// Wenn ja kann der Download gestartet werden, wenn nein gibt es keinen Download
    /// </summary>
    public bool IstErfolgreich { get; set; }

    /// <summary>
    /// Speichert ob eine neue Version vorhanden ist
    /// </summary>
    public bool VersionIstErfolgreich { get; set; }

    /// <summary>
    /// Die neueste Versionsnummer aus dem Manifest
    /// </summary>
    private int VersionsNummerVerfügbar { get; set; }

    /// <summary>
    /// Speichert ob eine Versionsabfrage getätigt wird
    /// </summary>
    public bool IstVersionsAbfrage { get; set; }

    /// <summary>
    /// Ist ein neuer Download verfügbar?
    /// </summary>
    public bool IstNeuerDownloadVorhanden
    {
        get
        {
            // No request is made when QuellPfad is empty, which is the case when no newer version
            // was found, or when it equals the installed build's URL.
            var istVorhanden = false;
            if (!string.IsNullOrEmpty(QuellPfad) && QuellPfad != QuellPfadAktuellInstalliert)
            {
                // Pfad prüfen - get anfragen sieht zwar nach worst practice für Überprüfung aus aber
                // leider ist die einzige Möglichkeit.
                var webRequest = WebRequest.Create(new Uri(QuellPfad));
                // The GET runs synchronously on every read of this property. Any response counts
                // as available; any exception is logged and yields false.
                webRequest.Method = "GET";

                try
                {
                    // The response is disposed at once; its body is never read.
                    using (webRequest.GetResponse())
                    {
                        istVorhanden = true;
                    }
                }
                catch (Exception ex)
                {
                    Fehler.Info(@"Folgende Update-Provider URL ist ungültig: " + QuellPfad, ex, true);
                    istVorhanden = false;
                }
            }


            return istVorhanden;
        }
    }

    private int ProzentHeruntergeladen { get; set; }

    /// <summary>
    /// Konstruktor
    /// </summary>
    public ProgrammUpdate()
    {
        // Paths are joined by plain concatenation. If the temp variable is unset, null
        // concatenates as empty and the path becomes "\Update.msi".
        ZielPfad = Environment.GetEnvironmentVariable(@"temp") + @"\Update.msi";
        ZielPfadVersionsVorlage = Environment.GetEnvironmentVariable(@"temp") + @"\Versionen.aktualisieren";

        InitializeComponent();

        IstErfolgreich = false;
        VersionIstErfolgreich = false;
        _dateiDownloader = new DateiDownloader();
        // The handler is attached before SucheNeuenDownload so the manifest result is not missed.
        _dateiDownloader.DateiLadenAbgeschlossen += DownloadDateiCompleted;
        // The manifest check starts at construction. If it has not completed by the time OnLoaded
        // runs, VersionIstErfolgreich is still false there.
        SucheNeuenDownload();
    }

    /// <summary>
    /// Projekt für diesen User Control setzen
    /// </summary>
    /// <param name="projekt"></param>
    public void Assoziiere(ref Projekt projekt)
    {
        _projekt = projekt;
    }

    /// <summary>
    /// Holt den Status Automatischaktualisieren aus den Settings
    /// und lässt die anzeige in der Combobox sichtbar werden.
    /// MUSS im OnLoaded aufgerufen werden!!!!!
    /// </summary>
    private void SetzeAutomatischSpeichernAusSettingsInComboBox()
    {
        // A DataContext of another type makes this cast throw; a null DataContext leaves the combo
        // box untouched.
        var ctx = (ProjektViewModel)DataContext;

        if (ctx != null)
        {
            if (ctx.AutomatischAktualisieren)
            {
                // Index 0 means automatic and 1 means manual, matching the switch in
                // UpdateAutomatisch_OnSelectionChanged. Changing SelectedIndex can raise that
                // handler, which for index 0 may start the download.
                UpdateAutomatisch.SelectedIndex = 0;
            }
            else
            {
                UpdateAutomatisch.SelectedIndex = 1;
            }
        }
    }

    /// <summary>
    /// Sucht vorhandene Datei
    /// </summary>
    private void SucheNeuenDownload()
    {
        // Set before the request so the completion handler treats the result as the manifest.
        IstVersionsAbfrage = true;
        try
        {
            // This retry limit is set on the shared downloader and so also applies to the later
            // installer download.
            _dateiDownloader.MaximaleAnzahlVersuchen = 15;
            // The settings base URL is concatenated directly, so it must end with a path
            // separator.
            _dateiDownloader.LadeDateiAsync(new Uri(Isolink.Properties.Settings.Default.AktualisierungsQuelle + @"Versionen.aktualisieren.aktuell"), ZielPfadVersionsVorlage);
        }
        catch (Exception ex)
        {
            // Only exceptions thrown while starting, such as an invalid URI, land here; failed
            // transfers arrive in DownloadDateiCompleted as FehlerBeimDurchführen.
            Fehler.Info(@"Updaten fehlgeschlagen", ex, true);
        }
    }

    /// <summary>
    /// Startet den Download vom Updatepfad
    /// </summary>
    private void StarteDownload()
    {
        // Removing before adding keeps exactly one subscription even if the download is started
        // more than once.
        _dateiDownloader.DateiLadenFortschrittsÄnderung -= OnDownloadProgressChanged;
        _dateiDownloader.DateiLadenFortschrittsÄnderung += OnDownloadProgressChanged;

        // QuellPfad is non-empty here because both callers require VersionIstErfolgreich, which is
        // only set together with QuellPfad.
        _dateiDownloader.LadeDateiAsync(new Uri(QuellPfad), ZielPfad);
    }

    /// <summary>
    /// Startet den download bzw. den Download
    /// wird fortgesetzt.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Aktualisiere_OnClick(object sender, ExecuteRoutedEventArgs e)
    {
        StarteDownload();

        FortschrittsanzeigePanel.Visibility = Visibility.Visible;
        AktualisierenDockPanel.Visibility = Visibility.Hidden;
        AbbrechenDockPanel.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Zeigt den Fortschritt des Downloads an.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void OnDownloadProgressChanged(object sender, DateiLadenFortschrittsÄnderungArgs args)
    {
        // Updates with zero bytes received are ignored, so the displayed percentage is not reset
        // to zero.
        if (args.BytesEmpfangen > 0)
        {
            ProzentHeruntergeladen = args.ProgressPercentage;

            Prozent.Text = ProzentHeruntergeladen + Lokalisation.GebeLaenderspezifischenText(@" %");
            // The bar's range is in bytes, while the text shows the downloader's percentage.
            Fortschrittsanzeige.Value = args.BytesEmpfangen;

            Fortschrittsanzeige.Maximum = args.BytesGesamtZuEmpfangen;
        }
    }

    /// <summary>
    /// Konnte der Download ausreichend einwandfrei geladen werden?
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="eventArgs"></param>
    private void DownloadDateiCompleted(object sender, DateiLadenAbgeschlossenArgs eventArgs)
    {
        try
        {
            // Starting at 0 means an empty manifest yields 0, which offers no update unless the
            // build number is negative.
            var versionsNummer = 0;

            if (eventArgs.Zustand == AbgeschlossenheitsZustand.AbgeschlossenErfolgreich)
            {
                if (IstVersionsAbfrage)
                {
                    // The settings reader is pointed at the downloaded manifest before
                    // Aktualisierung is read from it.
                    Einstellungen.DateiName = ZielPfadVersionsVorlage;

                    var aktualisierung = Einstellungen.Aktualisierung;
                    if (aktualisierung is not null)
                    {
                        foreach (var installationsDatei in aktualisierung.InstallationsDateiListe
                                     .InstallationsDatei)
                        {
                            // Keeps the maximum, e.g. entries 120, 135, 128 give 135.
                            if (versionsNummer < installationsDatei.VersionNummer)
                            {
                                versionsNummer = installationsDatei.VersionNummer;
                            }
                        }

                        // E.g. 135 against build 130 sets QuellPfad to the base URL plus
                        // "IsolinkSetupv135.msi"; 130 or less leaves QuellPfad empty.
                        if (versionsNummer > BuildNummerAktuell)
                        {
                            QuellPfad = Isolink.Properties.Settings.Default.AktualisierungsQuelle + @"IsolinkSetupv{versionsNummer}.msi"
                                .Replace(@"{versionsNummer}", versionsNummer.ToString());
                            VersionsNummerVerfügbar = versionsNummer;
                            VersionIstErfolgreich = true;
                        }

                        // Reached only when the manifest was parsed. If Aktualisierung is null,
                        // IstVersionsAbfrage stays true.
                        IstVersionsAbfrage = false;
                    }
                }
                else
                {
                    // Installer phase: marks the download done, which also disables cancelling in
                    // Abbrechen_Click.
                    IstErfolgreich = true;

          AktualisierungStatus.Text = Lokalisation
            .GebeLaenderspezifischenText(@"Download der Software erfolgreich! Mit Neustarten und installieren die Update Installation starten.");

                    AktualisierungStatus.Visibility = Visibility.Visible;
                    AktualisierenDockPanel.Visibility = Visibility.Hidden;
                    AbbrechenDockPanel.Visibility = Visibility.Hidden;
                    NeustartenDockPanel.Visibility = Visibility.Visible;


                    // The view model receives the remote installer URL, not the local ZielPfad.
                    if (!string.IsNullOrEmpty(QuellPfad))
                    {
                        var model = (ProjektViewModel)DataContext;
                        if (model != null)
                        {
                            model.QuellPfadFürMSI = QuellPfad;
                        }
                    }
                }
            }
            else if (eventArgs.Zustand == AbgeschlossenheitsZustand.FehlerBeimDurchführen)
            {
                // Only the flag of the phase that failed is cleared. Any other completion state
                // leaves every flag unchanged.
                Fehler.Info(@"Download beim laden der Datei fehlgeschlagen",eventArgs.Fehler, true);
                if (IstVersionsAbfrage)
                {
                    IstVersionsAbfrage = false;
                    VersionIstErfolgreich = false;
                }
                else
                {
                    IstErfolgreich = false;
                }
            }
        }
        catch (Exception ex)
        {
            Fehler.Info(ex, true);
        }
    }

    /// <summary>
    /// Abbrechen Button
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Abbrechen_Click(object sender, ExecuteRoutedEventArgs e)
    {
        // Cancelling is ignored once the installer has been downloaded.
        if (!IstErfolgreich)
        {
            AktualisierungStatus.Text = Lokalisation.GebeLaenderspezifischenText(@"Download laden soll abgebrochen werden.");
            AktualisierungStatus.Visibility = Visibility.Visible;

            // The asynchronous cancel is not awaited; the outcome is reported by the downloader
            // through its completion event.
            _dateiDownloader.BrecheLadenAbAsync();
        }
    }

    /// <summary>
    /// Benutzer möchte automatisch aktualisieren oder nicht?
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UpdateAutomatisch_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        var model = (ProjektViewModel)DataContext;
        var comboBox = (ComboBox)sender;

        // Any other index, such as -1 when the selection is cleared, is treated like automatic but
        // does not start a download.
        switch (comboBox.SelectedIndex)
        {
            case 0: //Automatischsoll gestartet werden
                if (model != null)
                {
                    model.AutomatischAktualisieren = true;
                }

                // Starts only when a newer version is known and the installer is not yet
                // downloaded, mirroring Aktualisiere_OnClick.
                if (VersionIstErfolgreich && !IstErfolgreich)
                {
                    StarteDownload();

                    FortschrittsanzeigePanel.Visibility = Visibility.Visible;
                    AktualisierenDockPanel.Visibility = Visibility.Hidden;
                    AbbrechenDockPanel.Visibility = Visibility.Visible;
                }

                break;
            case 1: // Automatisch soll nicht gestartet werden
                if (model != null)
                {
                    model.AutomatischAktualisieren = false;
                }

                break;
            default:
            {
                if (model != null)
                {
                    model.AutomatischAktualisieren = true;
                }

                break;
            }
        }
    }

    private void ProgrammUpdate_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Called first so the combo box reflects the view model before the status texts are set.
        SetzeAutomatischSpeichernAusSettingsInComboBox();

        // Nothing else is updated while the control is hidden.
        if (IsVisible)
        {
            Prozent.Text = ProzentHeruntergeladen + Lokalisation.GebeLaenderspezifischenText(@" %");

            if (!IstErfolgreich)
            {
                AktualisierungStatus.Text = Lokalisation.GebeLaenderspezifischenText(@"StartProgrammupdate");
            }
            else
            {
                AktualisierungStatus.Text = Lokalisation.GebeLaenderspezifischenText(@"DownloadWurdeAbgeschlossen");
            }

            // Reading this property issues a blocking GET from the UI handler.
            if (IstNeuerDownloadVorhanden)
            {
                if (VersionIstErfolgreich)
                {
                    Aktualisieren.IsEnabled = true;
                    VersionVerfügungTextBox.Text =
                        Lokalisation.GebeLaenderspezifischenText(
                            @"Aktualisierung auf Version $versionsNummer$ möglich.")
                            .Replace(@"$versionsNummer$", VersionsNummerVerfügbar.ToString());
                }
                else
                {
                    // Shown when the probe succeeded but no newer version was recorded by the
                    // manifest check.
                    Aktualisieren.IsEnabled = false;
                    VersionVerfügungTextBox.Text =
                        Lokalisation.GebeLaenderspezifischenText(
                            @"Updateprovider nicht erreichbar.");

                    Fehler.Info(@"Updateprovider nicht erreichbar" + QuellPfad);
                }
            }
            else
            {
                // Covers both "no newer version" and a failed probe of the installer URL.
                Aktualisieren.IsEnabled = false;
                VersionVerfügungTextBox.Text = Lokalisation.GebeLaenderspezifischenText(
                    @"Kein Update für diese Installation vorhanden.");
            }
        }
    }

    /// <summary>
    /// Beendet die aktuelle Anwendung und installiert die MSI
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BeendenUndInstallieren_Click(object sender, ExecuteRoutedEventArgs e)
    {
        //Beendet das Programm zum updaten
        Application.Current.MainWindow.Close();
    }
}
