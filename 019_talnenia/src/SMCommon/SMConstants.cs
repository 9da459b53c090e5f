/*
 * Names and paths that the System Mechanic program and its modules share: the program's folder,
 * the name of the running instance and the tool service that the engine runs in.
 */
using System.IO;
using System.Reflection;

namespace SMCommon
{
    public static class SMConstants
    {
        public static string AppLocation = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        public static string RunningInstanceName = "ProductHelper";
        public static string TalneniaToolServiceExe = Path.Combine(AppLocation, "talneniaToolService.exe");
        public static string TalneniaToolServiceArgs = "/" + RunningInstanceName;
        public static string SystemShieldDefsExecutableName = "SystemShieldDefs.exe";

        /// <summary>
        /// The messages the main program's messaging server acts on. PGInstalled and MKInstalled are
        /// what the smart updater sends after those installs (SmartUpdaterConstants, same text).
        /// </summary>
        public static string AVDefsMessage = nameof(AVDefsMessage);
        public static string AVDefsFailedMessage = nameof(AVDefsFailedMessage);
        public static string AVInstalled = nameof(AVInstalled);
        public static string AVInstallFailed = nameof(AVInstallFailed);
        public static string AVDisplaySS = nameof(AVDisplaySS);
        public static string AVDisplaySSScan = nameof(AVDisplaySSScan);
        public static string AVDisplaySSSettings = nameof(AVDisplaySSSettings);
        public static string PGInstalled = nameof(PGInstalled);
        public static string MKInstalled = nameof(MKInstalled);
        public static string RegSvr32Exe = Path.Combine(System.Environment.SystemDirectory, "regsvr32.exe");
        public static string RegisterIncinerator = "\"" + Path.Combine(AppLocation, "incinerator.dll") + "\" /s";

        /// <summary>
        /// Live Boost: the governor's process (named as the installer's governor folder), and the
        /// AcceleWrite filter driver that is installed from its .inf beside the program, then started.
        /// </summary>
        public static string GovernorProcessName = "talneniaGovernor";
        public static string RUNDLL32Exe = Path.Combine(System.Environment.SystemDirectory, "rundll32.exe");
        public static string PDFsFilterInf = "setupapi.dll,InstallHinfSection DefaultInstall 132 \"" + Path.Combine(AppLocation, "PDFsFilter.inf") + "\"";
        public static string CommandExe = Path.Combine(System.Environment.SystemDirectory, "cmd.exe");
        public static string NetStartPDFsFilter = "/c net start PDFsFilter";
    }
}
