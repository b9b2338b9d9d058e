// Stand-in for the maker's localisation helpers in Sollavex.Gemeinsam.WPF.Sprache: texts by key from the program's
// own resources (the first loaded assembly holding "*.Properties.Resources.resources", the entry assembly first),
// the supported-language list and the language switch through LocalizeDictionary.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using WPFLocalizeExtension.Engine;

namespace Sollavex.Gemeinsam.WPF.Sprache
{
    public static class Lokalisation
    {
        private const string RessourcenEndung = ".Properties.Resources.resources";
        private static ResourceManager _ressourcen;

        /// <summary>Index → Sprachkürzel, z. B. 0 → "de-DE", 1 → "en-US".</summary>
        public static Dictionary<int, string> SprachenUnterstützt { get; set; }

        public static class TranslationKeys
        {
            /// <summary>Vorgabename einer neuen Öffnung, in der aktuellen Sprache.</summary>
            public static string Schicht_Newname => GebeLaenderspezifischenText("Neu");
        }

        /// <summary>Text zum Schlüssel in der aktuellen Sprache; ein fehlender Schlüssel kommt unverändert zurück.</summary>
        public static string GebeLaenderspezifischenText(string schlüssel) =>
            ÜbersetzeTextInGegebeneKultur(schlüssel, LocalizeDictionary.Instance.Culture, true);

        public static string GebeLaenderspezifischenText(string schlüssel, bool schlüsselWennFehlend) =>
            ÜbersetzeTextInGegebeneKultur(schlüssel, LocalizeDictionary.Instance.Culture, schlüsselWennFehlend);

        public static string ÜbersetzeTextInGegebeneKultur(string schlüssel, CultureInfo kultur, bool schlüsselWennFehlend) =>
            GibText(schlüssel, kultur) ?? (schlüsselWennFehlend ? schlüssel : "");

        public static string VersucheÜbersetzungInGegebeneKultur(this string schlüssel, CultureInfo kultur) =>
            GibText(schlüssel, kultur) ?? schlüssel;

        public static void SetzeSprache(string kürzel)
        {
            LocalizeDictionary.Instance.SetCurrentThreadCulture = true;
            LocalizeDictionary.Instance.Culture = new CultureInfo(kürzel);
        }

        /// <summary>Nimmt die unterstützte Sprache mit der Sprache des Betriebssystems, sonst die erste unterstützte.</summary>
        public static void SetzeSpracheVomBetriebssystem()
        {
            var sprache = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;
            SetzeSprache(SprachenUnterstützt.Values.FirstOrDefault(k => new CultureInfo(k).TwoLetterISOLanguageName == sprache)
                         ?? SprachenUnterstützt.Values.First());
        }

        public static string GibSprachkürzel() => LocalizeDictionary.Instance.Culture.Name;

        public static bool IstSpracheUnterstützt(string kürzel) => GibIndexDerUnterstütztenSprache(kürzel) >= 0;

        public static int GibIndexDerUnterstütztenSprache(string kürzel) =>
            SprachenUnterstützt.Where(p => p.Value == kürzel).Select(p => p.Key).DefaultIfEmpty(-1).First();

        /// <summary>Text zum Schlüssel in der Kultur, null wenn es ihn nicht gibt.</summary>
        internal static string GibText(string schlüssel, CultureInfo kultur) => Ressourcen?.GetString(schlüssel, kultur);

        private static ResourceManager Ressourcen => _ressourcen ??= FindeRessourcen();

        private static ResourceManager FindeRessourcen()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Prepend(Assembly.GetEntryAssembly()))
            {
                var name = assembly == null || assembly.IsDynamic ? null
                    : assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(RessourcenEndung));
                if (name != null)
                    return new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly);
            }
            return null;
        }
    }

    public class LänderSprachen
    {
        /// <summary>unterstützteSprachen wie in der Einstellung, getrennt durch ",|": "de-DE,|en-US".</summary>
        public LänderSprachen(string unterstützteSprachen)
        {
            KulturenListe = unterstützteSprachen.Split(new[] { ",|" }, StringSplitOptions.None)
                .Select(k => new KulturInfo(k)).ToList();
        }

        public List<KulturInfo> KulturenListe { get; }
    }

    public class KulturInfo
    {
        public KulturInfo(string kulturName)
        {
            CultureInfo = new CultureInfo(kulturName);
        }

        public CultureInfo CultureInfo { get; }

        public override string ToString() => CultureInfo.NativeName;
    }
}

namespace Sollavex.Gemeinsam.WPF.Spracheinstellungen
{
    internal static class NamensraumMarke { }
}
