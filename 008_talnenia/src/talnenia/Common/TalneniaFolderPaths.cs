/*
 * Builds the company-specific folder, file and executable names that the suite shares, deriving
 * its data and temp paths from the company folder name when the type initializes. Field
 * initializers run in textual order before the static constructor. The constructor then publishes
 * the folder name as a process environment variable unless one already exists.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Permissions;

namespace talnenia.Common
{
    public static class TalneniaFolderPaths
    {
        #region Public Constants

        /// <summary>
        /// CompanyName Folder Name
        /// </summary>
        public static string CompanyNameFolder = "talnenia";

        /// <summary>
        /// Set from another class's constant during this type's initialization, so it holds
        /// whatever value that constant has at that time.
        /// </summary>
        public static string CompanyNameProduct = CommonConstants.SelsarexUtility;

        /// <summary>
        /// talnenia application data folder
        /// </summary>
        public static string AppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyNameFolder);

        /// <summary>
        /// Folder for browsing installed scanner application path
        /// </summary>
        public static string SDKFolderPath = Path.Combine(AppDataFolder, "1804CA15-D229-42BB-B43B-6EC0A7739364");

        /// <summary>
        /// Current entered application directory.
        /// </summary>
        public static string AppLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Current mode could be inside MCU. App location passed by MCU. 
        /// </summary>
        public static string ActiveCoreLocation = "";

        /// <summary>
        /// Three entries share ProductHelper.exe. A dictionary keyed by executable name, such as
        /// ApplicationIdList, can therefore hold only one of them, and adding a second would throw
        /// during static initialization.
        /// </summary>
        public static string SystemMechanicExecutableName = "ProductHelper.exe";
        public static string PrivacyGuardianExecutableName = "ProductHelper.exe";
        public static string MalwareKillerExecutableName = "SmartFixer.exe";
        public static string SelsarexUtilityExecutableName = "ProductHelper.exe";

        /// <summary>
        /// Current mode could be inside MTR. 
        /// Available executables.
        /// </summary>
        public static string ActiveSyncExecutableName = "ActiveSync.exe";
        public static string Phoenix360ExecutableName = "SetupUP.exe";

        /// <summary>
        /// Sits under the current user's temp path, and the backup folder, legacy settings file and
        /// install log below are all nested inside it. Each depends on the field declared just
        /// before it.
        /// </summary>
        public static string TempLogFolderPath = Path.Combine(Path.GetTempPath(), CompanyNameFolder);
        public static string BackupFolderPath = Path.Combine(TempLogFolderPath, "BackupFolderPath");
        public static string LegacySettingsFile = Path.Combine(BackupFolderPath, "UpdateSettings.xml");
        public static string InstallLogFile = Path.Combine(TempLogFolderPath, "Modules_MSI_Log.log");

        public static string FileWatcherFileName = "AppInvoker.tmp";
        /// <summary>
        /// Relies on FileWatcherFileName being declared first. Swapping the two lines would pass
        /// null to Path.Combine, which throws.
        /// </summary>
        public static string FileWatcherFile = Path.Combine(TempLogFolderPath , FileWatcherFileName);

        #endregion Public Constants

        static TalneniaFolderPaths()
        {
            // An existing value, including one inherited from a parent process, is kept rather
            // than overwritten.
            if (Environment.GetEnvironmentVariable("CompanyNameFolder") == null)
            {
                Environment.SetEnvironmentVariable("CompanyNameFolder", CompanyNameFolder);
            }
        }
    }
}
