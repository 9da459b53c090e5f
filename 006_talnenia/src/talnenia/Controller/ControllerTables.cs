/*
 * Holds table names and one registry key path as public static strings, which any code can read or
 * reassign at run time.
 */
namespace talnenia.Controller {

  public static class ControllerTables {
    public static string TableId = "Id";
    public static string UserSettingsTable = "UserSettings";
    public static string TempEntitlementTable = "TempEntitlement";
    public static string HomePageTable = "HomePage";
    public static string UserDataTable = "UserData";
    public static string HistoryTable = "History";
    public static string ExclusionTable = "ExclusionData";
    public static string InternetExclusionTable = "InternetExclusionData";
    public static string JunkFilePatternsTable = "JunkFilePatterns";

    public static string WizardToolSelection = "WizardToolSelection";
    public static string ActiveCareInternetTools = "ActiveCareInternetTools";
    public static string ActiveCareWindowsTools = "ActiveCareWindowsTools";

    /// <summary>
    /// A key path with no hive, so the code that opens it chooses the root key; the verbatim string
    /// keeps each backslash literal.
    /// </summary>
    public static string RegistrySafetyNet = @"SOFTWARE\Talnenia\MobyScan\3.0\SafetyNet";

    /// <summary>
    /// These three values are all upper case, unlike the other table names.
    /// </summary>
    public static string SSExclusionFolderPath = "SSEXCLUSIONSFOLDERPATH";
    public static string SSExclusionFilePath = "SSEXCLUSIONSFILEPATH";
    public static string SSExclusionExtensionTable = "SSEXCLUSIONSETTABLE";
	public static string StartupOptimizerKeepOnTable = "StartupOptimizerKeepOnTable";
  }
}
