/*
 * Turns a bound true into a hidden element and anything else into a shown one, the inverse of the
 * usual boolean-to-visibility mapping.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace talnenia.Infrastructure.Utils
{

    /// <summary>
    /// Helper class to convert boolean to visible and vice versa
    /// </summary>
    public class BooleanVisibilityInvertConverter : IValueConverter
    {

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a boxed true collapses; false, null and non-boolean values all give Visible, so
            // an unset binding leaves the element shown. Collapsed also gives up the element's
            // layout space, unlike Hidden.
            if ((value is Boolean) && (Boolean)value)
                return Visibility.Collapsed;
            return Visibility.Visible;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Always returns null, so no boolean is recovered from a Visibility.
            return null;
        }

    }
}
