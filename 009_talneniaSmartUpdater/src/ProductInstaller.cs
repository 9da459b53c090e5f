/*
 * Downloads and runs a product installer described by a ProductParam. The public InstallProduct
 * signals a global named event, makes sure the updater folder exists and is not read-only,
 * downloads the installer into it, waits two seconds, then hands off to the private overload. That
 * overload launches the installer with "-CloseAllProducts" plus the extra argument, polls for the
 * installer process, then records history and answers a pipe request with ProductParam.Installed.
 * Each step logs and swallows its own exceptions, so callers see only true or false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using static talnenia.Controller.Utils;
using System.Runtime.CompilerServices;

namespace talnenia.SmartUpdater
{
    public class ProductInstaller
    {
        ProductParam productParameters;
        string installerParameter;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProductInstaller(ProductParam productParam, string installerParam)
        {
            installerParameter = installerParam;
            productParameters = productParam;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool InstallProduct()
        {
            try
            {
                if (productParameters is null)
                {
                    return false;
                }

                // The event name comes from CommonConstants, so any process opening the same name
                // sees it; ManualReset keeps it signaled for every waiter until someone resets it.
                new EventWaitHandle(initialState: false, EventResetMode.ManualReset, CommonConstants.GLOBAL_UpdateStartedEvent).Set();

                if (!Directory.Exists(AppProperties.Instance.SmartUpdaterFolder))
                {
                    _ = Directory.CreateDirectory(AppProperties.Instance.SmartUpdaterFolder);
                }

                DirectoryInfo directoryInfo = new DirectoryInfo(AppProperties.Instance.SmartUpdaterFolder);
                // Clears only the ReadOnly bit and keeps the rest; for example, ReadOnly|Directory
                // becomes Directory.
                directoryInfo.Attributes = (directoryInfo.Attributes & ~FileAttributes.ReadOnly);

                UpdaterUtil.Log("Installer_SetUp_URL: " + productParameters.InstallerSetup_URL, 0, 0);

                string InstallerExeFile = Path.Combine(AppProperties.Instance.SmartUpdaterFolder, productParameters.InstallerFile);
                if (DownloadProduct(productParameters.InstallerSetup_URL, InstallerExeFile))
                {
                    // A fixed two-second pause separates the finished download from launching the
                    // file.
                    Thread.Sleep(2000);

                    if (InstallProduct(InstallerExeFile))
                    {
                        return true;
                    }

                    // Reached only when the download succeeded but launching failed; a download
                    // that returns false falls through to return false without this log.
                    UpdaterUtil.Log("Failed to install new tool version", 0, 0);
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("Failed to install.", ex, 0, 0);
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool InstallProduct(string InstallerExeFile)
        {
            try
            {
                if (File.Exists(InstallerExeFile))
                {
                    // With an empty installerParameter the argument string is "-CloseAllProducts "
                    // with a trailing space.
                    var param = "-CloseAllProducts " + installerParameter;
                    // A non-empty extra argument selects ExecuteProcess with true and 10;
                    // otherwise it uses false and 5.
                    if (!string.IsNullOrEmpty(installerParameter)) 
                    {
                        CommonUtil.ExecuteProcess(InstallerExeFile, param, true, 10);
                    }
                    else 
                    {  
                        CommonUtil.ExecuteProcess(InstallerExeFile, param, false, 5);
                    }
                    // Success is reported after this wait even if the installer process never
                    // appeared; only a missing file or an exception yields false.
                    WaitProductInstallerToStart();

                    UpdateInstallStatus(productParameters.Installed);
                    UpdaterUtil.Log("Product Installed.", 0, 0);
                    return true;
                }
                else
                {
                    UpdaterUtil.Log("Installer exe not existed.", 0, 0);
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("Failed to install new tool version.", ex, 0, 0);
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WaitProductInstallerToStart()
        {
            int num = 0;
            try
            {
                // GetProcessesByName matches names without the extension, so an installer file
                // "Setup.exe" is looked up as "Setup".
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(productParameters.InstallerFile);

                // Polls at most 10 times, 6 seconds apart. Found on the first poll, the total wait
                // is about 6 seconds from the final sleep; never found, it is 10 sleeps plus the
                // final one, about 66 seconds.
                do
                {
                    num++;
                    Process[] processesByName = Process.GetProcessesByName(fileNameWithoutExtension);
                    if (processesByName != null && processesByName.Length != 0)
                    {
                        break;
                    }
                    Thread.Sleep(6000);
                } while (num < 10);

                Thread.Sleep(6000);
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("Failed to wait for new tool version installer to start", ex, 0, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DownloadProduct(string aInstallerUrl, string aInstallerFile)
        {
            bool result = false;
            try
            {
                // Any earlier file at this path is deleted first, so it is not reused.
                if (File.Exists(aInstallerFile))
                {
                    File.Delete(aInstallerFile);
                }

                if (UpdaterUtil.DownloadFile(aInstallerUrl, aInstallerFile))
                {
                    result = true;

                    // The timestamp is stored as the tick count of DateTimeNow rendered as a
                    // string.
                    string modificationTime = DateTimeNow.Ticks.ToString();
                    // This history row is written right after the download; UpdateInstallStatus
                    // inserts another with the same arguments and a later time, so a successful
                    // run adds two rows.
                    UserDBController.Instance.InsertHistory(productParameters.ProductToolId, productParameters.HistoryTxt, "0", talnenia.Resources.Resources.Resources.Update, modificationTime, talnenia.Resources.Resources.Resources.Update);
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("Failed in ProductInstaller Downloadproduct", ex, 0, 0);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateInstallStatus(string message)
        {
            try
            {
                string modificationTime = DateTimeNow.Ticks.ToString();
                UserDBController.Instance.InsertHistory(productParameters.ProductToolId, productParameters.HistoryTxt, "0", talnenia.Resources.Resources.Resources.Update, modificationTime, talnenia.Resources.Resources.Resources.Update);
                // The message is ProductParam.Installed, passed in by the private InstallProduct
                // after launch.
                CommonUtil.ResponseToPipeRequest(message);
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("Failed to update install status", ex, 0, 0);
            }
        }
    }
}
