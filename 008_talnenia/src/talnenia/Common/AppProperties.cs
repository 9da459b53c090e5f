/*
 * Holds the running product's settings as a lazily created singleton, and derives from them the
 * folders, files, command lines and task names the products share. A caller first passes the
 * executable name to SetApplicationInfo, which looks up the product's ApplicationInfo. Most
 * properties then read through that ApplicationInfo and return null while nothing has matched.
 * Paths are built under the common application data folder. ApplicationFolderName ties the
 * per-product names together and falls back to a company-level default.
 */
using System;
using System.IO;
using static talnenia.Common.ApplicationConstants;

namespace talnenia.Common
{
    //SingleTon
    public class AppProperties
    {
        /// <summary>
        /// Lazy built from a factory uses its default thread-safe mode, so the instance is created
        /// only once, on the first read of Instance, even when threads race.
        /// </summary>
        private static readonly Lazy<AppProperties> lazy =
            new Lazy<AppProperties>(CreateInstance);

        public static AppProperties Instance { get { return lazy.Value; } }

        /// <summary>
        /// Null or empty here means no folder name has been chosen yet, and the getter then
        /// substitutes the default.
        /// </summary>
        private string applicationFolderName = null;

        public AppProperties()
        {
            applicationFolderName = "";
        }

        private static AppProperties CreateInstance()
        {
            return new AppProperties();
        }

        /// <summary>
        /// ApplicationIdList ignores case, so "App.EXE" and "app.exe" select the same entry. An
        /// unknown name changes nothing and leaves any earlier match in place.
        /// </summary>
        public void SetApplicationInfo(string executableName)
        {
            // handling multiple instances of antimalware and antivirus based on Application Id
            executableName = executableName.ToLower();
            if (ApplicationIdList.ContainsKey(executableName.ToLower()))
            {
                ApplicationInfo = ApplicationIdList[executableName];
                // A null AppFolderName stores null, which the getter later replaces with the
                // default.
                ApplicationFolderName = ApplicationInfo?.AppFolderName;
            }
        }

        public ApplicationInfo ApplicationInfo { get; set; }
        public string ApplicationFolderName
        {
            get
            {
                // The default is written back into the field, so reads made before a successful
                // SetApplicationInfo keep returning it until the setter replaces it.
                if (string.IsNullOrEmpty(applicationFolderName)) applicationFolderName = TalneniaFolderPaths.CompanyNameProduct;
                return applicationFolderName;
            }
            private set
            {
                applicationFolderName = value;
            }
        }
        public string ApplicationDisplayName => ApplicationInfo?.ApplicationDisplayName;
        public static string ApplicationName => Instance.ApplicationDisplayName;
        public string ExecutableName => ApplicationInfo?.ExecutableName;
        /// <summary>
        /// Unlike the null-propagating members, this and IsSDKRequired need a matched
        /// ApplicationInfo; otherwise reading them throws.
        /// </summary>
        public Guid ApplicationId => ApplicationInfo.ApplicationId;
        public string RegistryPath => ApplicationInfo?.TalneniaRegistryPath;
        public string UninstallRegPath => ApplicationInfo?.UninstallRegPath;
        public string Version => ApplicationInfo?.Version;
        public bool IsSDKRequired => ApplicationInfo.IsSDKRequired;
        /// <summary>
        /// Gives CommonApplicationData\CompanyNameFolder\ApplicationFolderName, while the Logs and
        /// SmartUpdater folders sit beside it and are shared by every product.
        /// </summary>
        public string AppDataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            TalneniaFolderPaths.CompanyNameFolder, ApplicationFolderName);
        public string SDKProfilesFile => Path.Combine(TalneniaFolderPaths.SDKFolderPath, CommonConstants.RC2ProfileFolder, CommonConstants.RC2ProfileName);
        public string DSLinuxISOFile => Path.Combine(TalneniaFolderPaths.SDKFolderPath, CommonConstants.SDKLinuxISOFolder, CommonConstants.SDKLinuxISOFileName);
        public string LogsFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), TalneniaFolderPaths.CompanyNameFolder, "Logs");
        public string AppLogFile => Path.Combine(LogsFolder, CommonConstants.AppLogFile);
        /// <summary>
        /// The shared Logs folder holds every product's updater log, so ApplicationFolderName is
        /// prefixed to keep the names apart.
        /// </summary>
        public string SmartUpdaterLogFile => Path.Combine(LogsFolder, ApplicationFolderName + "SmartUpdater.log");
        public string ActiveCoreFilesFolder
        {
            get
            {
                var _strActiveCoreFilesFolder = TalneniaFolderPaths.ActiveCoreLocation;
                if (string.IsNullOrEmpty(_strActiveCoreFilesFolder)) //service and active files are in same folder
                {
                    _strActiveCoreFilesFolder = TalneniaFolderPaths.AppLocation;
                }
                return _strActiveCoreFilesFolder;
            }
        }
        public string ActiveBridgeExecutable => Path.Combine(ActiveCoreFilesFolder, CommonConstants.BridgeExecutableName);
        public string ActiveSyncExecutable => Path.Combine(ActiveCoreFilesFolder, CommonConstants.SyncExecutableName);
        public string SmartUpdaterFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            TalneniaFolderPaths.CompanyNameFolder, "SmartUpdater");
        public string DefsFolder => Path.Combine(SmartUpdaterFolder, "Step");
        public string AVEngineInstallCommandLine
        {
            get
            {
                // These are Windows Installer arguments: /ql writes a reduced log to the AV log
                // file in LogsFolder, /qn runs without UI, and /i installs the engine package from
                // DefsFolder. Each path is wrapped in quotes so that spaces in it survive. The
                // upper-case NAME=value items are properties handed to the package.
                return @"/ql""" + LogsFolder + @"\" + CommonConstants.AVLogFile + @""" /qn /i """ + DefsFolder + @"\" + CommonConstants.AVEngineMSI + @""" MERGEUSERDB=1 DELETEONINSTALL=1 REBOOT=ReallySuppress INSDISCAPSVC=1 SYSTEM_RESTORE_PERIOD=14";
            }
        }
        public string AVEngineUnInstallCommandLine
        {
            get
            {

                return @"/qn /x """ + DefsFolder + @"\" + CommonConstants.AVEngineMSI + @"""";
            }
        }

        /// <summary>
        /// The ApplicationFolderName suffix keeps each product's task name distinct.
        /// </summary>
        public string ActiveSyncScheduledTaskName => "TaskAutoSyncForceOS_" + ApplicationFolderName;
        public string ActiveMessengerScheduledTaskName => "TaskMessenger" + ApplicationFolderName;
    }
}
