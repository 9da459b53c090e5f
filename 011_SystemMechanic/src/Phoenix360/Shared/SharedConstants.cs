/*
 * The shell's defaults: the default language (a culture name that the lower-cased language setting
 * starts with), the contract names of the full-window views the SafetyNet and Options menu items
 * open, and the process ended before a language-change restart.
 */
namespace Phoenix360.Shared
{
    public static class SharedConstants
    {
        public static string DefaultLang = "en";
        public static string DefaultSafetynetcatID = "SafetyNetView";
        public static string DefaultOptionscatID = "SMOptionsControl";
        public static string PhoenixRestart = nameof(PhoenixRestart);
    }
}
