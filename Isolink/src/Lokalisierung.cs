/*
 * Number-format text of the current culture, used by the input checks of the views.
 */
using System.Globalization;

namespace Isolink
{
    public static class Lokalisierung
    {
        /// <summary>
        /// Decimal separator of the current culture, e.g. "," for de-DE and "." for en-US.
        /// </summary>
        public static string Dezimaltrennzeichen => CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
    }
}
