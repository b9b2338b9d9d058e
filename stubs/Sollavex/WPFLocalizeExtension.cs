// Stand-in for WPFLocalizeExtension.Engine (not served by NuGet here): the culture holder LocalizeDictionary, and the
// type LocalizationResourceManager that the program only names in an alias.
using System.Globalization;

namespace WPFLocalizeExtension.Engine
{
    public sealed class LocalizeDictionary
    {
        private CultureInfo _culture;

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        /// <summary>Wenn gesetzt, stellt Culture auch die Kultur des aktuellen Threads um.</summary>
        public bool SetCurrentThreadCulture { get; set; }

        public CultureInfo Culture
        {
            get => _culture ?? CultureInfo.CurrentUICulture;
            set
            {
                _culture = value;
                if (SetCurrentThreadCulture)
                {
                    CultureInfo.CurrentCulture = value;
                    CultureInfo.CurrentUICulture = value;
                }
            }
        }
    }

    public class LocalizationResourceManager { }
}
