// Stand-in for the maker's general helpers in Sollavex.Gemeinsam.Allgemein: path/file helpers (Datei), keystroke
// checks (Konverter), unique names (Liste) and the relay command (RelayKommando).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace Sollavex.Gemeinsam.Allgemein
{
    public static class Datei
    {
        /// <summary>Löst Umgebungsvariablen auf und verankert einen relativen Pfad am Programmordner.</summary>
        public static string LöseVerzeichnis(string pfad)
        {
            var aufgelöst = Environment.ExpandEnvironmentVariables(pfad);
            return Path.IsPathRooted(aufgelöst) ? aufgelöst : Path.Combine(AppContext.BaseDirectory, aufgelöst);
        }

        public static string GibPfad(string pfadUndName) => Path.GetDirectoryName(pfadUndName);

        public static string GibDateiname(string pfadUndName) => Path.GetFileName(pfadUndName);

        public static bool IstDateiVorhanden(string datei) => File.Exists(datei);

        public static bool IstVerzeichnisVorhanden(string pfad) => Directory.Exists(pfad);
    }

    /// <summary>Prüft getippten Text (PreviewTextInput), nicht den ganzen Inhalt eines Feldes.</summary>
    public static class Konverter
    {
        public static bool IstGültigerDoubleWert(string text) =>
            text.All(z => IstZiffer(z) || z == '.' || z == ',' || z == '-');

        public static bool IstGültigerIntegerWert(string text) => text.All(IstZiffer);

        private static bool IstZiffer(char z) => z >= '0' && z <= '9';
    }

    public static class Liste
    {
        /// <summary>Ein freier Name bleibt, ein belegter bekommt die erste freie Zahl angehängt: "Wand", "Wand1", "Wand2" ...</summary>
        public static string MacheNamenGültig(string name, List<string> vorhandeneNamen)
        {
            var kandidat = name;
            for (var i = 1; vorhandeneNamen.Contains(kandidat); i++)
                kandidat = name + i;
            return kandidat;
        }
    }

    public class RelayKommando : ICommand
    {
        private readonly Action<object> _ausführen;

        public RelayKommando(Action<object> ausführen)
        {
            _ausführen = ausführen;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _ausführen(parameter);
    }
}
