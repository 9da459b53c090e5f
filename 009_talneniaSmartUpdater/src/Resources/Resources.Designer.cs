//------------------------------------------------------------------------------
// The updater's own strings (Resources.resx). Each property reads its own key in the current culture.
//------------------------------------------------------------------------------
namespace talnenia.SmartUpdater.Resources
{
    using System.Globalization;
    using System.Resources;

    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("talnenia.SmartUpdater.Resources.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        private static string Get(string key) => ResourceManager.GetString(key, Culture);
        public static string FullScreenDetected => Get("FullScreenDetected");
        public static string Error_Unknown => Get("Error_Unknown");
        public static string Updater_NO_ARGUMENTS => Get("Updater_NO_ARGUMENTS");
        public static string MessageSeperator => Get("MessageSeperator");
        public static string ExecutableName => Get("ExecutableName");
        public static string Updater_TOOL_NAME => Get("Updater_TOOL_NAME");
        public static string Language_Setting_Exception => Get("Language_Setting_Exception");
        public static string Unregister_Response => Get("Unregister_Response");
        public static string Returned_Altiris_Uninstaller => Get("Returned_Altiris_Uninstaller");
        public static string Executing_Altiris_Uninstaller => Get("Executing_Altiris_Uninstaller");
        public static string Executing_Altiris_Uninstaller_Path => Get("Executing_Altiris_Uninstaller_Path");
        public static string Executing_Altiris_Uninstaller_Args => Get("Executing_Altiris_Uninstaller_Args");
        public static string Updater_UNINSTALL => Get("Updater_UNINSTALL");
        public static string UninstallExceptionMessage => Get("UninstallExceptionMessage");
        public static string Updater_EXCEPTION => Get("Updater_EXCEPTION");
        public static string MessageSeperatorWithNewline => Get("MessageSeperatorWithNewline");
        public static string Version_Rigistered => Get("Version_Rigistered");
        public static string Version_Backend => Get("Version_Backend");
        public static string Compare_Version_File => Get("Compare_Version_File");
    }
}
