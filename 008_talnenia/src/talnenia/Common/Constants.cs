/*
 * Collects the names, identifiers, registry paths, event and pipe names, scheduled-task settings
 * and updater file paths that the suite's processes share. All values are public static fields
 * rather than constants, so each class sets them once on first use and any code can reassign them
 * for the whole process. Command words such as the check-for-update names and TUDs appear with
 * identical text in both the task and updater classes, so comparisons hold whichever class a
 * caller reads. ApplicationInfo gathers the per-product values into one record.
 */
using System;

namespace talnenia.Common
{
    public static class CommonConstants
    {
        public static string ApplicationName = "System Mechanic";
        public static string SystemMechanic = "System Mechanic";
        public static string PrivacyGuardian = "Privacy Guardian";
        public static string PGInstalledAppName = @"PGInstalledAppName";

        public static string MalwareKiller = "Malware Killer";
        public static string SelsarexUtility = "Selsarex Utilities";
        public static string MKInstalledAppName = "MKInstalled";

        public static string ByePass = "ByePasS";
        public static string P360ActivePanel = "Protection Center";
        public static string ActivePanel = "ActivePanel";
        /// <summary>
        /// Same text as SmartUpdaterConstants.SMAppGuid, so changing one without the other makes
        /// the two identifiers differ.
        /// </summary>
        public static string ApplicationGuid = "{A65A1723-9BBB-44B6-9675-587BE9BA67B0}";
        public static string SSTrayAppGuid = "{0AE2B6EE-C436-4997-B5F3-A908E9286B47}";
        public static string SystemShieldGuid = "{5E2719C3-A791-487B-AFF7-1A468B7C768E}";
        public static string InstallerGuid = "{CA5069C1-58F5-41FB-883B-D948BC8801B8}";

        public static string ActiveBridgeApplicationName = "ActiveBridge";        
        public static string ActiveBridgeApplicationGuid = "{D37008A0-5F7A-4B81-97BF-0973F1EF838B}";
        public static string ActivePanelApplicationGuid = "{C3BC6A71-C60C-4FCF-8E0A-87E308D08777}";
        /// <summary>
        /// The Global\ prefix places these named events in the machine-wide kernel namespace, so
        /// processes in different sessions open the same object rather than separate per-session
        /// copies.
        /// </summary>
        public static string GLOBAL_ActiveBridgeLicensingEvent = @"Global\ActiveBridge_Licensing_Event";
        public static string GLOBAL_UpdateStartedEvent = @"Global\Update_Started";
        public static string GLOBAL_ActivePanelRefreshEvent = @"Global\ActivePanel_Refresh_Event";
        public static string GLOBAL_ActivePanelPGRefreshEvent = @"Global\ActivePanel_PGRefresh_Event";
        public static string GLOBAL_ActivePanelBPRefreshEvent = @"Global\ActivePanel_BPRefresh_Event";

        /// <summary>
        /// These registry paths are relative with no hive, so the caller picks the hive. The
        /// trailing backslash lets a subkey or value name be appended directly.
        /// </summary>
        public static string UninstallRegPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";
        /// <summary>Value of an uninstall entry that holds the product's folder.</summary>
        public static string Reg_Inst_Location = "InstallLocation";
        /// <summary>Uninstall entry of the legacy version 6 product.</summary>
        public static string Talnenia_6_Key = "talnenia 6";
        public static string AutostartRegPath = @"Software\Microsoft\Windows\CurrentVersion\Run\";
        public static string BP_CHROME_LOCATION = @"Software\talnenia\Bypass";

        public static string BP_FF_LOCATION = @"Software\Mozilla\Firefox\Extensions";
        public static string BP_FF_PLUGIN_NAME = @"prctlfox@talnenia.com";

        /// <summary>
        /// Both ends of each named pipe must use exactly this text, or the client will not find the
        /// server.
        /// </summary>
        public static string WebPostingPipe = "WebPostingPipe";

        public static string MessagingNamedPipe = "talnenia.ActiveCare.MessagingNamedPipe";
        
        public static string AVLogFile = "avupdate.log";
        public static string AVEngineMSI = "MSAV.msi";

        public static string AppExecutableName = "ActiveCare";
        public static string IsFree = "SMF";
        /// <summary>Separates the arguments of the bridge and sync command lines (ActiveSync reads them as Args[0..]).</summary>
        public static string AppNameDelimiter = " ";
        public static string VerbRunAsExecutable = "runas";
        /// <summary>Command words of those command lines; the update check is the one ActiveSync shows the result of.</summary>
        public static string NotifyUpdateStatus = SmartUpdaterConstants.ManualCheckForUpdate;
        public static string OpenLogInActivationPurchasePage = "OpenLogInActivationPurchasePage";
        public static string OpenLoginDirectly = "OpenLoginDirectly";

        /// <summary>
        /// These are plain ints rather than an enum, so callers compare raw numbers: 11 for failed
        /// validation, 21 for a mismatch.
        /// </summary>
        public static int EmailValidationFailed = 11;
        public static int EmailMismatchErrorCode = 21;

        public static string BridgeExecutableName = "ActiveBridge.exe";
        /// <summary>Read when used: TalneniaFolderPaths reads this class while it is initialised, so a copy taken here could be null.</summary>
        public static string SyncExecutableName => TalneniaFolderPaths.ActiveSyncExecutableName;
        /// <summary>The engine's profile file and the Linux ISO sit in these folders under the SDK folder.</summary>
        public static string RC2ProfileFolder = "Profiles";
        public static string RC2ProfileName = "RC2Profiles.json";
        public static string SDKLinuxISOFolder = "ISO";
        public static string SDKLinuxISOFileName = "SDKLinux.iso";
        public static string AppLogFile = "ActiveCare.log";
    };


    /// <summary>
    /// Holds the name, user-visible description and repetition interval for each scheduled task.
    /// The intervals are TimeSpan values, the type the Task Scheduler wrapper uses for trigger
    /// repetition.
    /// </summary>
    public static class TaskSchedulerConstants
    {
        public static string SmartUpdaterScheduledTaskDesc = "ActiveCare Updates check for application updates, antivirus definitions and Technology Update Definitions at short, regular intervals to ensure uninterrupted protection against new and emerging threats.";        
        /// <summary>
        /// At 20 hours the task runs more than once in some days: in one 48-hour span it fires at
        /// hours 0, 20 and 40.
        /// </summary>
        public static TimeSpan SmartUpdaterScheduledTaskRepetitionInterval = TimeSpan.FromHours(20);
        public static string SchedulerCheckForUpdate = "SchedulerCheckForUpdate";
        public static string AppCheckForUpdate = "AppCheckForUpdate";
        public static string ManualCheckForUpdate = "ManualCheckForUpdate";

        public static string AVDefsDownloadScheduledTaskName = "ActiveCare AVDefsDownload";
        public static string AVDefsDownloadScheduledTaskDesc = "This trigger program allows ActiveCare to find out whether there is an antivirus definition update available online, download it and deploy it to your PCs.";
        /// <summary>
        /// Three hours gives eight runs in each 24-hour day, at hours 0, 3, 6 and so on up to 21.
        /// </summary>
        public static TimeSpan AVDefsDownloadScheduledTaskRepetitionInterval = TimeSpan.FromHours(3); //Intervale is every 3 hrs
        public static string AVDefs = "AVDefs";

        public static string TUDsDownloadScheduledTaskName = "ActiveCare TUDsDownload";
        public static string TUDsDownloadScheduledTaskDesc = "ActiveCare checks for Technologies Update Definitions (TUDs) online.  If there is an update, ActiveCare prompts you to download the updated TUDs.";
        /// <summary>
        /// At 19 hours the run time drifts five hours earlier each day: 0, 19, then 38, which is 14
        /// on the next day.
        /// </summary>
        public static TimeSpan TUDsDownloadScheduledTaskRepetitionInterval = TimeSpan.FromHours(19);
        public static string TUDs = "TUDs";
        
        public static string ActiveCareScheduledTaskName = "ActiveCare Periodic Trigger";
        public static string ActiveCareScheduledTaskDesc = "The trigger program opens ActiveCare to scan your PC for issues " +
        "that can cause performance problems. It is designed to trigger ActiveCare scans only when your PC activity is inconspicuous.";
        /// <summary>
        /// Command-line argument for the periodic task's action. The target program must match this
        /// exact text, leading slash included.
        /// </summary>
        public static string ActiveCareActionExecArgs = "/AutomaticSmartScan";
        public static TimeSpan ActiveCareScheduledTaskRepetitionInterval = TimeSpan.FromHours(72); // Get every three days
        /// <summary>
        /// A two-hour span kept separate from the 72-hour repetition, so either can change without
        /// touching the other.
        /// </summary>
        public static TimeSpan ActiveCareIdleDuration = TimeSpan.FromHours(2);
                
        public static string ToasterScheduledTaskDesc = "The program displays an onscreen notification telling you that the trigger program has opened ActiveCare.";
        /// <summary>
        /// Only a file name with no folder, so it resolves against whatever directory the caller
        /// joins it with.
        /// </summary>
        public static string ToasterActionExecutableName = "PeriodicTriggerToaster.exe";
        public static TimeSpan ToasterScheduledTaskRepetitionInterval = TimeSpan.FromHours(21);

        public static string SSScheduledTaskName = "ActiveCare Security Scanner";
        public static string SSScheduledTaskDesc = "The ActiveCare Weekly Scheduler triggers ActiveCare to scan your PC to identify issues that may cause security or performance problem.";
        public static string SSActionExecutableName = "SecurityScanTriggerApp.exe";
        public static TimeSpan SSScheduledTaskRepetitionInterval = TimeSpan.FromHours(0x00);

        /// <summary>
        /// This task has only a name here, with no description, executable or interval.
        /// </summary>
        public static string GovernorScheduledTaskName = "ActiveCare Governor";
    }

    /// <summary>
    /// Holds the updater and installer file paths, product uninstall GUIDs, and the command words
    /// passed between updater parts.
    /// </summary>
    public static class SmartUpdaterConstants
    {
        /// <summary>
        /// All paths are relative to an install directory and start without a backslash, so
        /// Path.Combine keeps the base directory. A leading backslash would make it drop the base.
        /// </summary>
        public static string talneniaUpdaterFile = @"Updater\talneniaUpdater.exe";
        public static string talneniaUpdaterAppFile = @"Updater\talneniaUpdaterApp.exe";
        public static string PGInstallerFile = @"Updater\PGInstaller.exe";
        public static string MKInstallerFile = @"Updater\MKInstaller.exe";
        public static string SMInstallerFile = @"Updater\SMInstaller.exe";
        public static string MKUninstallGUID = @"{DAE72F04-ABDA-42BC-8D0A-9201F66959F0}";
        public static string SMUninstallGUID = @"{E74293A7-3A38-46BD-BA68-80D35967539A}";
        public static string NUUninstallGUID = @"{E74293A7-3A38-46BD-BA68-80D35967539A}";
        public static string P360UninstallGUID = @"{055EE013-23FC-49CB-9265-369D7DBCCCA3}";
        /// <summary>
        /// The batch scripts sit one level deeper than the executables, under Updater\BS.
        /// </summary>
        public static string InstallUpdateBatchScript = @"Updater\BS\InstallUpdate.bat";
        public static string ForceInstallUpdateBatchScript = @"Updater\BS\ForceInstallUpdate.bat";
        public static string SchedulerCheckForUpdate = "SchedulerCheckForUpdate";
        public static string AppCheckForUpdate = "AppCheckForUpdate";
        public static string ManualCheckForUpdate = "ManualCheckForUpdate";
        public static string TUDs = "TUDs";
        /// <summary>
        /// Each command word is matched by its text, so its spelling must stay the same everywhere
        /// it is read.
        /// </summary>
        public static string PostUrlRequest = "PostUrlRequest";
        public static string Uninstall = "Uninstall";
        public static string InstallPG = "InstallPG";
        public static string InstallMK = "InstallMK";
        public static string InstallSM = "InstallSM";
        public static string InstallBP = "InstallBP";
        public static string PGInstalled = "PGInstalled";
        public static string MKInstalled = "MKInstalled";
        public static string SMInstalled = "SMInstalled";
        public static string SMAppGuid = "{A65A1723-9BBB-44B6-9675-587BE9BA67B0}";
        public static string SmartUpdaterGuid = "{ABE741FD-A71D-43F4-95B6-EEB7D9CEA0D7}";
        /// <summary>
        /// Declared as double, so code needing an int or a TimeSpan must convert it.
        /// </summary>
        public static double UpdateWaitTime = 600000; //The expire time for the downloader
        /// <summary>Value of the legacy uninstall entry that holds the uninstaller's command line.</summary>
        public static string AltirisUninstaller = "UninstallString";
        /// <summary>The forward slash that begins the arguments in that command line.</summary>
        public static string RBLACK = "/";
    };


    /// <summary>
    /// Mutable record for one installed product, with public fields and no validation. String
    /// fields stay null until assigned, and IsSDKRequired starts false.
    /// </summary>
    public class ApplicationInfo
    {
       public string ExecutableName;
       public string ApplicationDisplayName;
       public Guid ApplicationId;
       public string AppFolderName;
       public string TalneniaRegistryPath;
       /// <summary>
       /// This is a per-record field, distinct from the shared CommonConstants.UninstallRegPath, so
       /// each product can carry its own uninstall key.
       /// </summary>
       public string UninstallRegPath;
       public string Version;
       public string ECommId;
       public string ProductId;
       public bool IsSDKRequired=false;
    }

    /// <summary>Paths of the suite itself that tools are run on.</summary>
    public static class Constants
    {
        /// <summary>The folder the suite is installed in: the one this program runs from.</summary>
        public static string SuiteInstallPath => TalneniaFolderPaths.AppLocation;

        /// <summary>
        /// Views the dashboard opens by name. ActiveCare is the name the dashboard's ActiveCare card
        /// opens too; Live Boost's real-time status page, the main control (which shows the
        /// activation panel), Memory Mechanic and Program Accelerator are named as their views are
        /// exported; the others are views the tree doesn't hold, so each is its own name.
        /// </summary>
        public const string ActiveCareViewName = "ActiveCare";
        public const string LiveBoostHomeViewName = "LiveBoostRTSView";
        public const string AddInviteCodeView = "MainUserControl";
        public const string AntiMalwareProViewName = nameof(AntiMalwareProViewName);
        public const string MemoryMechanicViewName = "MemoryMechanic_Default";
        public const string PerformanceViewName = nameof(PerformanceViewName);
        public const string ProgramAcceleratorViewName = "ProgAccelerator_Default";
    }
}
