// Stand-in for the maker's program-update component Sollavex.Programm.Aktualisierung: the version manifest reader
// (Einstellungen) and the file downloader. The downloader fetches only from this machine (file: URIs or the loopback
// host; a setting of the program names the source); any other host fails without a connection being made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Sollavex.Programm.Aktualisierung
{
    /// <summary>
    /// Liest die Versionsbeschreibung aus DateiName:
    /// &lt;Aktualisierung&gt;&lt;InstallationsDateiListe&gt;&lt;InstallationsDatei&gt;&lt;VersionNummer&gt;51&lt;/VersionNummer&gt;…
    /// </summary>
    public static class Einstellungen
    {
        public static string DateiName { get; set; }

        /// <summary>Die Versionsbeschreibung, null wenn die Datei fehlt oder nicht lesbar ist.</summary>
        public static Versionsbeschreibung Aktualisierung
        {
            get
            {
                try
                {
                    using var datei = File.OpenRead(DateiName);
                    return (Versionsbeschreibung)new XmlSerializer(typeof(Versionsbeschreibung)).Deserialize(datei);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
    }

    [XmlRoot("Aktualisierung")]
    public class Versionsbeschreibung
    {
        public InstallationsDateien InstallationsDateiListe { get; set; } = new InstallationsDateien();
    }

    public class InstallationsDateien
    {
        [XmlElement]
        public List<InstallationsDatei> InstallationsDatei { get; set; } = new List<InstallationsDatei>();
    }

    public class InstallationsDatei
    {
        public int VersionNummer { get; set; }
    }
}

namespace Sollavex.Programm.Aktualisierung.DateiDownloader
{
    public enum AbgeschlossenheitsZustand
    {
        AbgeschlossenErfolgreich,
        FehlerBeimDurchführen,
        Abgebrochen
    }

    public class DateiLadenFortschrittsÄnderungArgs : EventArgs
    {
        public long BytesEmpfangen { get; init; }

        public long BytesGesamtZuEmpfangen { get; init; }

        public int ProgressPercentage => BytesGesamtZuEmpfangen > 0 ? (int)(BytesEmpfangen * 100 / BytesGesamtZuEmpfangen) : 0;
    }

    public class DateiLadenAbgeschlossenArgs : EventArgs
    {
        public AbgeschlossenheitsZustand Zustand { get; init; }

        public Exception Fehler { get; init; }
    }

    public interface IDateiDownloader
    {
        int MaximaleAnzahlVersuchen { set; }

        event EventHandler<DateiLadenFortschrittsÄnderungArgs> DateiLadenFortschrittsÄnderung;

        event EventHandler<DateiLadenAbgeschlossenArgs> DateiLadenAbgeschlossen;

        Task LadeDateiAsync(Uri quelle, string zielPfad);

        Task BrecheLadenAbAsync();
    }

    public class DateiDownloader : IDateiDownloader
    {
        private CancellationTokenSource _abbruch;

        public int MaximaleAnzahlVersuchen { get; set; } = 1;

        public event EventHandler<DateiLadenFortschrittsÄnderungArgs> DateiLadenFortschrittsÄnderung;

        public event EventHandler<DateiLadenAbgeschlossenArgs> DateiLadenAbgeschlossen;

        /// <summary>Lädt im Hintergrund; Fortschritt und Abschluss werden im Kontext des Aufrufers gemeldet.</summary>
        public async Task LadeDateiAsync(Uri quelle, string zielPfad)
        {
            _abbruch = new CancellationTokenSource();
            var fortschritt = new Progress<DateiLadenFortschrittsÄnderungArgs>(a => DateiLadenFortschrittsÄnderung?.Invoke(this, a));
            var ergebnis = new DateiLadenAbgeschlossenArgs { Zustand = AbgeschlossenheitsZustand.FehlerBeimDurchführen };
            for (var versuch = 0; versuch < Math.Max(1, MaximaleAnzahlVersuchen); versuch++)
            {
                try
                {
                    await Task.Run(() => Lade(quelle, zielPfad, fortschritt, _abbruch.Token));
                    ergebnis = new DateiLadenAbgeschlossenArgs { Zustand = AbgeschlossenheitsZustand.AbgeschlossenErfolgreich };
                    break;
                }
                catch (OperationCanceledException)
                {
                    ergebnis = new DateiLadenAbgeschlossenArgs { Zustand = AbgeschlossenheitsZustand.Abgebrochen };
                    break;
                }
                catch (Exception ex)
                {
                    ergebnis = new DateiLadenAbgeschlossenArgs { Zustand = AbgeschlossenheitsZustand.FehlerBeimDurchführen, Fehler = ex };
                }
            }
            DateiLadenAbgeschlossen?.Invoke(this, ergebnis);
        }

        public Task BrecheLadenAbAsync()
        {
            _abbruch?.Cancel();
            return Task.CompletedTask;
        }

#pragma warning disable SYSLIB0014 // WebRequest liest file:- und http-Adressen mit einem Aufruf
        private static void Lade(Uri quelle, string zielPfad, IProgress<DateiLadenFortschrittsÄnderungArgs> fortschritt, CancellationToken abbruch)
        {
            if (!quelle.IsFile && !quelle.IsLoopback)
                throw new InvalidOperationException("Aktualisierungen werden nur von diesem Rechner geladen: " + quelle);
            using var antwort = WebRequest.Create(quelle).GetResponse();
            using var lesen = antwort.GetResponseStream();
            using var schreiben = File.Create(zielPfad);
            var puffer = new byte[81920];
            long empfangen = 0;
            for (int anzahl; (anzahl = lesen.Read(puffer, 0, puffer.Length)) > 0;)
            {
                abbruch.ThrowIfCancellationRequested();
                schreiben.Write(puffer, 0, anzahl);
                empfangen += anzahl;
                fortschritt.Report(new DateiLadenFortschrittsÄnderungArgs { BytesEmpfangen = empfangen, BytesGesamtZuEmpfangen = antwort.ContentLength });
            }
        }
#pragma warning restore SYSLIB0014
    }
}
