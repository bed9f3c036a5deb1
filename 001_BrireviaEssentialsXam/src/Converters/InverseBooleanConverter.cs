/*
 * Negates a bound boolean in both directions, so a view can show the opposite of its model value.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Brirevia.Essentials.Xam.Converters
{
    /// <summary>
    /// Converts a boolean to its opposite, both ways.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a true bool, including null, counts as false and converts to
            // true.
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
