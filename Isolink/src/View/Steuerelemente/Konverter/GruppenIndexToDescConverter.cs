/*
 * Turns a group number given as text into a display label. The codes -1, -2 and -3 map to
 * localized texts, and any other value gets a group prefix.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Sollavex.Gemeinsam.WPF.Sprache;

namespace Isolink.Gemeinsame.Konverter
{
    /// <summary>
    /// Converter für eine Umwandung einer nummerischen Textanzeige in Klartext.
    /// </summary>
    [ValueConversion(typeof(string), typeof(string))]
    public class GruppenIndexToDescConverter : IValueConverter
    {
        /// <summary>
        /// The value is cast to string, so input that is not a string throws. Null falls through to
        /// "Gruppe: ", and "3" becomes "Gruppe: 3".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((string)value == "-1")
                return Lokalisation.GebeLaenderspezifischenText("Ack");
            if ((string)value == "-2")
                return Lokalisation.GebeLaenderspezifischenText("Index"); // Index
            if ((string)value == "-3")
                return Lokalisation.GebeLaenderspezifischenText("TextKeine");
            return "Gruppe: " + value;
        }

        /// <summary>
        /// Conversion works one way only, so bindings using this converter must not write back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
