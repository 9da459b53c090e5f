/*
 * The System Shield antivirus engine, a separate product beside the program. It counts as
 * installed while its uninstall entry (CommonConstants.SystemShieldGuid) is present. Installing,
 * upgrading, updating and removing it are handed to the smart installer with a command word, the
 * way the Privacy Guardian and Malware Killer installs are (InfrastructureUtils); the installer's
 * outcome comes back to the main window as a message (AVInstalled, AVInstallFailed).
 */
using System.IO;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;

namespace talnenia.Infrastructure
{
    public static class SystemShieldUtil
    {
        private const string InstallAV = "InstallAV";
        private const string UninstallAV = "UninstallAV";
        private const string UpdateAVToPro = "UpdateAVToPro";
        private const string UpdateAV = "UpdateAV";

        public static bool IsAVInstalled()
        {
            return CommonUtil.IsProductInstalled(CommonConstants.SystemShieldGuid, CommonConstants.SystemShieldGuid);
        }

        /// <summary>
        /// With other antivirus products active, the engine's real-time protection starts off.
        /// </summary>
        public static void InstallAVEngine(bool multipleAVsFound)
        {
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                UserDataTableColumns.SSEnableRealTimeProtectionIsChecked, (!multipleAVsFound).ToString(), true);
            Controller.Controller.Instance.StartSmartInstaller(InstallAV);
        }

        public static void UnInstallAVEngine()
        {
            Controller.Controller.Instance.StartSmartInstaller(UninstallAV);
        }

        public static void UpdateToPro()
        {
            Controller.Controller.Instance.StartSmartInstaller(UpdateAVToPro);
        }

        public static void UpdateProduct()
        {
            Controller.Controller.Instance.StartSmartInstaller(UpdateAV);
        }

        /// <summary>
        /// Starts the real-time protection tray (the program the System Shield task runs), unless
        /// another antivirus product is active.
        /// </summary>
        public static void StartSystemShieldTray(bool multipleAVsFound)
        {
            if (!multipleAVsFound)
            {
                Controller.Controller.Instance.StartAnApp(Path.Combine(SMCommon.SMConstants.AppLocation, TaskSchedulerConstants.SSActionExecutableName), "");
            }
        }
    }
}
