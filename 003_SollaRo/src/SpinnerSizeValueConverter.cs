/*
 * One-way WPF converter that divides a width by 240, so 480 becomes 2.0. The value must be a boxed
 * double or the cast throws; ConvertBack is not supported.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace SollaRo
{
    /// <summary>
    /// Utility: Convertor from view width to spinner width.
    /// </summary>
    public class SpinnerSizeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Double)value / 240;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
