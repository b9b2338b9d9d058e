// Stand-in for the maker's log writer Sollavex.Gemeinsam.Logbuch.Fehler: appends dated lines to one file per day,
// "<LogbuchDateiname>_<yyyy-MM-dd>.log" in LogbuchPfad, the files Isolink.Projekt.LogCleaner trims.
using System;
using System.IO;
using System.Linq;
using Sollavex.Gemeinsam.Allgemein;

namespace Sollavex.Gemeinsam.Logbuch
{
    public static class Fehler
    {
        private static readonly object Sperre = new object();
        private static string _logbuchPfad;

        public static bool IstLogbuchSpeichern { get; set; }

        /// <summary>Umgebungsvariablen werden beim Setzen aufgelöst, relative Pfade am Programmordner verankert.</summary>
        public static string LogbuchPfad
        {
            get => _logbuchPfad;
            set => _logbuchPfad = Datei.LöseVerzeichnis(value);
        }

        /// <summary>Anzahl der Zeilen der Aufrufliste, die zu einer Ausnahme geschrieben werden (0 = alle).</summary>
        public static int LogbuchAufruflistenTiefe { get; set; }

        public static string LogbuchDateiname { get; set; }

        public static void Info(string meldung) => Schreibe(meldung);

        public static void Info(string meldung, bool anzeigen, bool speichern)
        {
            if (speichern) Schreibe(meldung);
        }

        public static void Info(string meldung, Exception ausnahme, bool mitAufrufliste) =>
            Schreibe(meldung + Environment.NewLine + Text(ausnahme, mitAufrufliste));

        public static void Info(Exception ausnahme, bool mitAufrufliste) => Schreibe(Text(ausnahme, mitAufrufliste));

        private static string Text(Exception ausnahme, bool mitAufrufliste)
        {
            if (ausnahme == null) return "";
            var text = ausnahme.GetType().FullName + ": " + ausnahme.Message;
            if (!mitAufrufliste || ausnahme.StackTrace == null) return text;
            var zeilen = ausnahme.StackTrace.Split('\n');
            var tiefe = LogbuchAufruflistenTiefe > 0 ? LogbuchAufruflistenTiefe : zeilen.Length;
            return text + Environment.NewLine + string.Join("\n", zeilen.Take(tiefe));
        }

        private static void Schreibe(string meldung)
        {
            if (!IstLogbuchSpeichern || string.IsNullOrEmpty(LogbuchPfad)) return;
            try
            {
                lock (Sperre)
                {
                    Directory.CreateDirectory(LogbuchPfad);
                    var datei = Path.Combine(LogbuchPfad, $"{LogbuchDateiname}_{DateTime.Now:yyyy-MM-dd}.log");
                    File.AppendAllText(datei, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {meldung}{Environment.NewLine}");
                }
            }
            catch (Exception)
            {
                // Das Logbuch darf den Aufrufer nie stören: es wird oft aus catch-Blöcken gerufen.
            }
        }
    }
}
