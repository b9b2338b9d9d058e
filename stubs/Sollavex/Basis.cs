// Stand-in for the maker's base library Sollavex.Gemeinsam.Basis: program info from assembly attributes, program-file
// check, debug and operating-system probes (Allgemein) and the base class of the XML settings records (Einstellung).
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Sollavex.Gemeinsam.Allgemein;

namespace Sollavex.Gemeinsam.Basis.Allgemein
{
    public static class Programm
    {
        /// <summary>Liest Titel, Version (vierteilig, z. B. "1.0.0.50") und Copyright der Assembly.</summary>
        public static void Info(Assembly assembly, out string titel, out string version, out string copyright)
        {
            titel = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title ?? assembly.GetName().Name;
            version = assembly.GetName().Version.ToString();
            copyright = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright ?? "";
        }

        /// <summary>
        /// Die Liste (Einträge getrennt durch ",|", relativ zum Programmordner) muss vollständig vorhanden sein,
        /// sonst FileNotFoundException für die erste fehlende Datei.
        /// </summary>
        public static bool PrüfeObProgrammDateienVollständig(string programmDateien)
        {
            foreach (var datei in programmDateien.Split(new[] { ",|" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pfad = Datei.LöseVerzeichnis(datei.Trim());
                if (!File.Exists(pfad)) throw new FileNotFoundException("Programmdatei fehlt", pfad);
            }
            return true;
        }
    }

    public static class Debuggen
    {
        public static bool IstDebug => Debugger.IsAttached;
    }

    public static class Betriebssystem
    {
        public static int MajorVersion => Environment.OSVersion.Version.Major;

        public static int MinorVersion => Environment.OSVersion.Version.Minor;
    }
}

namespace Sollavex.Gemeinsam.Basis.Einstellung
{
    /// <summary>Basis der per XmlSerializer gespeicherten Datensätze.</summary>
    public class Basis
    {
        public string Name { get; set; }

        public string ID { get; set; }

        public string Beschreibung { get; set; }

        public string Typ { get; set; }

        public virtual bool Validiere() => true;
    }
}
