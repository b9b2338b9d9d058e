// Stand-in for the maker's WPF helpers in Sollavex.Gemeinsam.WPF: enum value lists with localised texts (EnumHelper),
// opening links (Hyperlink), theme colouring (WpfFarbe, a no-op: there is no theme engine to tint here) and the
// support control (shows the support addresses as a mail link).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;
using Sollavex.Gemeinsam.WPF.Sprache;
using WPFLocalizeExtension.Engine;

namespace Sollavex.Gemeinsam.WPF
{
    public static class EnumHelper
    {
        /// <summary>
        /// Alle Werte des Enums mit ihrem Text als KeyValuePair-Liste; mitEnumName sucht den Text unter
        /// "Enumtyp_Wert" statt unter "Wert".
        /// </summary>
        public static IList GetEnumDefinitions<T>(bool mitEnumName = false) where T : struct, Enum =>
            Enum.GetValues<T>()
                .Select(w => new KeyValuePair<T, string>(w, mitEnumName ? GetLocValueFromKeyWithEnumName(w) : GetLocValue(w)))
                .ToList();

        public static string GetLocValueFromKeyWithEnumName(Enum wert) =>
            Lokalisation.GibText(wert.GetType().Name + "_" + wert, LocalizeDictionary.Instance.Culture) ?? wert.ToString();

        public static string GetLocValue(Enum wert) => GetLocValue(wert, LocalizeDictionary.Instance.Culture);

        public static string GetLocValue(Enum wert, CultureInfo kultur) => wert.ToString().VersucheÜbersetzungInGegebeneKultur(kultur);
    }

    public static class Hyperlink
    {
        /// <summary>Öffnet die Adresse (http, mailto) mit dem zuständigen Programm des Systems.</summary>
        public static void HyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }
    }

    public static class WpfFarbe
    {
        public static void Färbe(string themenName, Color farbe1, Color farbe2, Color farbe3) { }

        public static void FärbeWindowFrame(Application applikation, Color farbe) { }
    }

    /// <summary>Zeigt die Support-Adresse als mailto-Verweis (mit Kopie an CC).</summary>
    public class SupportControl : UserControl
    {
        private readonly System.Windows.Documents.Hyperlink _verweis = new System.Windows.Documents.Hyperlink();
        private string _email;
        private string _cc;

        public SupportControl()
        {
            _verweis.RequestNavigate += Hyperlink.HyperlinkRequestNavigate;
            Content = new TextBlock(_verweis);
        }

        public string Email { get => _email; set { _email = value; Aktualisiere(); } }

        public string CC { get => _cc; set { _cc = value; Aktualisiere(); } }

        private void Aktualisiere()
        {
            _verweis.Inlines.Clear();
            _verweis.Inlines.Add(new Run(Email));
            _verweis.NavigateUri = new Uri("mailto:" + Email + (string.IsNullOrEmpty(CC) ? "" : "?cc=" + CC));
        }
    }
}

namespace Sollavex.Gemeinsam.WPF.Applikation
{
    public interface IEinzelApplikation
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    public interface IProgrammEinstellungen { }
}

namespace Sollavex.Gemeinsam.WPF.Programm
{
    internal static class NamensraumMarke { }
}

namespace Sollavex.Gemeinsam.WPF.Steuerelemente.MCN.Aktivierungsrahmen
{
    internal static class NamensraumMarke { }
}

namespace Sollavex.Gemeinsam.WPF.Steuerelemente.MCN.Bedienelemente
{
    internal static class NamensraumMarke { }
}

namespace Sollavex.Textformat.WPF
{
    internal static class NamensraumMarke { }
}
