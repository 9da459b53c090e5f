/*
 * Combines several bound values into one boolean that is true when any of them is true.
 */
using System;
using System.Windows.Data;

namespace talnenia.Infrastructure.Utils
{
    public class BooleanOrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Stops at the first true; an empty array, null entries or non-boolean values give
            // false.
            foreach (object value in values)
            {
                if (value is bool && (bool)value)
                {
                    return true;
                }
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("BooleanOrConverter is a OneWay converter.");
        }
    }
}
