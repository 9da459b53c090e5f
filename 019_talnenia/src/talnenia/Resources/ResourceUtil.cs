/*
 * Looks up the suite's strings in the current UI culture and keeps the formats that dates and
 * byte sizes are shown with.
 */
namespace talnenia.Resources
{
    public static class ResourceUtil
    {
        public static string DateTimeFormatStr => CultureManager.UICulture.DateTimeFormat.ShortDatePattern;
        public static string DateAndTimeFormatStr => CultureManager.UICulture.DateTimeFormat.ShortDatePattern + " " + CultureManager.UICulture.DateTimeFormat.ShortTimePattern;

        /// <summary>Units from the largest down, one for each size that Utils.FormatBytes tries (PB ... KB, bytes, byte).</summary>
        public static string[] ByteStringFormats = ByteUnits();

        /// <summary>Strings that the code asks for by number; the number is the key.</summary>
        public static readonly StringTable IDStringTable = new StringTable();

        public static void UpdateBytesStringResource()
        {
            ByteStringFormats = ByteUnits();
        }

        private static string[] ByteUnits() => new[] { "PB", "TB", "GB", "MB", "KB", "Bytes", "Byte" };

        /// <summary>The string stored under the key, or the key itself when there is none.</summary>
        public static string GetString(string key)
        {
            return Resources.Resources.ResourceManager.GetString(key, CultureManager.UICulture) ?? key;
        }

        public sealed class StringTable
        {
            public string this[int id] => GetString(id.ToString());
        }
    }
}
