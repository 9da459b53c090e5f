/*
 * Negates a bound boolean.
 */
using System;
using System.Windows.Data;

namespace talnenia.Infrastructure.Utils
{
    public class BooleanReverseConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed true yields false; false, null and any non-boolean value yield true.
            if ((value is bool) && (bool)value)
                return false;

            return true;
        }

        public object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Always null; no value is recovered.
            return null;
        }

    }
}
