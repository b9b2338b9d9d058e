/*
 * Turns a bool into its opposite in both directions, so that a control shows and sets the
 * negation of a view model flag (the element-wall radio button against IstSandwichwand).
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Isolink.Gemeinsame.Konverter
{
    /// <summary>
    /// Converter für die Umkehrung eines Wahrheitswertes.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class BoolUmkehrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
