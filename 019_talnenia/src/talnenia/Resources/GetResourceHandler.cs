/*
 * A handler gets the sender, a string e and a culture, and returns the resource as an object.
 */
using System.Globalization;
namespace talnenia.Resources
{
    public delegate object GetResourceHandler(object sender, string e, CultureInfo culture);
}
