/*
 * Registry keys (relative to HKLM) that the updater keeps its markers under.
 */
namespace talnenia.Controller.Upgrades
{
    public static class RegistryLocation
    {
        /// <summary>Parent of the company key (Software\talnenia) that holds the TUDs upload marker.</summary>
        public static string TUDsFolder = "Software";
    }
}
