/*
 * Holds the addresses the suite posts to or downloads from, covering email, bug reports, ISO
 * downloads, install and uninstall records, web updates and definition files. They are mutable
 * public static strings, so any code in the process can repoint them at runtime.
 */
namespace talnenia.Common
{
    public static class BackendConstants
    {
        public static string Email_URL = "http://svc-a.example/backendWrapper.php";
        public static string BugReport_URL = "http://svc-a-staging.example/backendWrapper.php";
        public static string DS_LinuxISO_URL = "http://svc-b.example/backendWrapper.php";
      
        public static string TUD_Upload_URL = "http://repo.example:81/secure/pick_sug.php";
        /// <summary>
        /// Five of these fields hold the same wrapper address, so changing one leaves the others
        /// unchanged and still pointing at the old endpoint.
        /// </summary>
        public static string Install_Record_URL = "http://svc-c.example/backendWrapper.php";
        public static string Uninstall_Record_URL = "http://svc-c.example/backendWrapper.php";
        public static string WebUpdate_Request_URL = "http://svc-c.example/backendWrapper.php";
        public static string WebUpdate_Redirect_URL = "http://svc-c.example/backendWrapper.php";
        public static string TUDFile_URL = "http://svc-c.example/backendWrapper.php";
        /// <summary>
        /// The three .ini addresses are separate fields for TUDs, antivirus definitions and the
        /// antivirus engine, so each can move on its own.
        /// </summary>
        public static string TUDsIniURL = "http://intranet.example/updates/tuds.ini";
        public static string AVDefsURL = "http://intranet.example/updates/avdefs.ini";
        public static string AVEngineURL = "http://intranet.example/updates/engine.ini";

        public static string PGInstallerSetup_URL = "";
    };
}
