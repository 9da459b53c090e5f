/*
 * Downloads an application update from the entitlement's base update URL and runs the downloaded
 * updater executable, logging each step with Prefix and recording the update in the history
 * database. InstallUpdates signals a global named event, prepares the updater folder, downloads,
 * and then calls InstallUpdateFiles. Every failure is swallowed or logged, and the caller sees it
 * only as false.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Resources.Resources;

namespace talnenia.SmartUpdater
{
    public partial class Relocator
    {
        private const string Prefix = "Relocator: ";
        private bool _isForceInstall;

        public Relocator(bool isForceInstall)
        {
            this._isForceInstall = isForceInstall;
        }

        /// <summary>
        /// Returns true only when UpdaterUtil.DownloadUpdate succeeds and no exception escapes. An
        /// exception from the event, folder or download calls yields false.
        /// </summary>
        public bool InstallUpdates()
        {
            try
            {
                // Sets a manual-reset event with a global name so other processes waiting on that
                // name see that an update has begun. It stays signalled until something resets it.
                new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_UpdateStartedEvent).Set();
                if (!Directory.Exists(AppProperties.Instance.SmartUpdaterFolder))
                {
                    Directory.CreateDirectory(AppProperties.Instance.SmartUpdaterFolder);
                }

                DirectoryInfo updaterFolder = new DirectoryInfo(AppProperties.Instance.SmartUpdaterFolder);
                // Clears only the read-only bit and leaves the folder's other attributes as they
                // were.
                updaterFolder.Attributes = updaterFolder.Attributes & ~FileAttributes.ReadOnly;

                UpdateStatusInfo("Start Update-URL: " + EntitlementController.BaseUpdateUrl);

                if (UpdaterUtil.DownloadUpdate(EntitlementController.BaseUpdateUrl))
                {
                    Thread.Sleep(2000);
                    if (InstallUpdateFiles())
                    {
                        UpdateStatusInfo("Updated finished.");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                UpdateStatusInfo("Update failed!!", ex);
            }

            return false;
        }

        /// <summary>
        /// Returns false when the updater file is missing or an exception occurs, so
        /// InstallUpdates reports success only when the updater was launched.
        /// </summary>
        private bool InstallUpdateFiles()
        {
            try
            {
                string executingFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				string talneniaUpdaterPath = Path.Combine(AppProperties.Instance.SmartUpdaterFolder, SmartUpdaterConstants.talneniaUpdaterFile);

                if (File.Exists(talneniaUpdaterPath))
                {
                    CommonUtil.ExecuteProcess(talneniaUpdaterPath, "", false, 5);

                    // The history entry is stamped with the current time in ticks and is written
                    // once ExecuteProcess returns, whatever the updater's outcome.
                    string ticks = Utils.DateTimeNow.Ticks.ToString();
                    UserDBController.Instance.InsertHistory(ControllerConstants.AppUpdateToolId,
                                talnenia.Resources.Resources.Resources.History_Template_App_updated,
                                ControllerConstants.Generic_DB_Value_System, talnenia.Resources.Resources.Resources.Update,
                                ticks, talnenia.Resources.Resources.Resources.Update);

                    UpdateStatusInfo("Installing update.");
                }
                else
                {
                    UpdateStatusInfo("Update files not found.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                UpdateStatusInfo("Installing Update failed!!", ex);
                return false;
            }

            return true;
        }        

        private void UpdateStatusInfo(String info, Exception ex = null)
        {
            if (ex != null)
            {
                UpdaterUtil.Log(Prefix + info, ex);
            }
            else
            {
                UpdaterUtil.Log(Prefix + info);
            }
        }
    }
}
