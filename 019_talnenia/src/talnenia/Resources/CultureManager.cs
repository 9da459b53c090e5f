/*
 * The culture the suite's user interface shows its strings in; set at start-up and on a change
 * of language, read by every lookup of a resource string.
 */
using System.Globalization;
using System.Threading;

namespace talnenia.Resources
{
    public static class CultureManager
    {
        private static CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;

        public static CultureInfo UICulture
        {
            get { return uiCulture; }
            set
            {
                uiCulture = value ?? CultureInfo.InvariantCulture;
                Resources.Resources.Culture = uiCulture;
            }
        }
    }
}
