using talnenia.Common;
using talnenia.Controller;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;

namespace talnenia.SmartUpdater
{
    /// <summary>
    /// Utilities for smart updater
    /// </summary>
    public static class UpdaterUtil
    {
        /// <summary>
        /// Download the updater file for the update
        /// </summary>
        /// <param name="updateUrl"> The URL from where the update need to be downloaded</param>
        /// <returns> true is downloaded successfully</returns>
        public static bool DownloadUpdate(string updateUrl)
        {
            string updaterFile = Path.Combine(AppProperties.Instance.SmartUpdaterFolder, SmartUpdaterConstants.talneniaUpdaterFile);
            string updaterAppFile = Path.Combine(AppProperties.Instance.SmartUpdaterFolder, SmartUpdaterConstants.talneniaUpdaterAppFile);

            if (!string.IsNullOrEmpty(updateUrl)) {
                string appUrl = updateUrl.Substring(0, updateUrl.LastIndexOf('/') + 1) + SmartUpdaterConstants.talneniaUpdaterAppFile.Substring(SmartUpdaterConstants.talneniaUpdaterAppFile.LastIndexOf('\\') + 1);

                try
                {
                    bool appDownloaded = DownloadFile(appUrl, updaterAppFile);
                    return DownloadFile(updateUrl, updaterFile) && appDownloaded;
                }
                catch
                {
                    // ignore
                }
            }

            return false;
        }
       
        /// <summary>
        /// Attempt to download the given URL file to a given folder
        /// </summary>
        /// <param name="updateUrl"> The URL of the file to be downloaded</param>
        /// <param name="updaterFile"> The file name where the file has to be downloaded with full path</param>
        /// <returns> true if downloaded successfully</returns>
        public static bool DownloadFile(string updateUrl, string updaterFile)
        {
            if (!string.IsNullOrEmpty(updateUrl))
            {
                CommonUtil.DeleteFile(updaterFile);
                Directory.CreateDirectory(Path.GetDirectoryName(updaterFile));
                return DownloadClientFile(updateUrl, updaterFile);
            }
            return false;
        }

        /// <summary>
        /// Try downloading of the file specified for 3 times
        /// </summary>
        /// <param name="updateUrl"> The URL of the file to be downloaded</param>
        /// <param name="updaterFile"> The file name where the file has to be downloaded with full path</param>
        /// <param name="size"> The size of the file to be verified after the download</param>
        /// <param name="iniSHA256"> The SHA256 key to be verified after the download</param>
        /// <returns> true if downloaded successfully</returns>
        public static bool DownloadAndValidateFile(string updateUrl, string updaterFile, Int64 size, string iniSHA256)
        {
            int counter = 0;
            try
            {
                if (!ValidateFile(updaterFile, size, iniSHA256))
                {
                    while (counter < 3)
                    {
                        counter++;
                        if (DownloadFile(updateUrl, updaterFile) && ValidateFile(updaterFile, size, iniSHA256))
                            counter = 10;
                    }
                }
                else
                    counter = 10;
            }
            catch
            {
                //ignore
            }
            return (counter == 10);
        }

        /// <summary>
        /// Validate the file with the given size and SHA key
        /// </summary>
        /// <param name="updaterFile"> The file name where the file has to be downloaded with full path</param>
        /// <param name="size"> The size of the file to be verified after the download</param>
        /// <param name="iniSHA256"> The SHA256 key to be verified after the download</param>
        /// <returns> true if downloaded successfully</returns>
        public static bool ValidateFile(string updaterFile, Int64 size, string iniSHA256)
        {
            bool isDownloaded = false;
            try
            {
                if (File.Exists(updaterFile))
                {
                    FileInfo fileInfo = new FileInfo(updaterFile);
                    if (fileInfo.Length == size)
                    {
                        SHA256 crypt = SHA256.Create();
                        using (FileStream fileStream = new FileStream(updaterFile, FileMode.Open))
                        {
                            fileStream.Position = 0;
                            if (BitConverter.ToString(crypt.ComputeHash(fileStream)).Replace("-", string.Empty).Equals(iniSHA256))
                            {
                                isDownloaded = true;
                            }
                        }
                    }
                    if(!isDownloaded)
                        CommonUtil.DeleteFile(updaterFile);
                }
            }
            catch
            {
                // ignore
            }
            return isDownloaded;
        }

        /// <summary>
        /// Try downloading of the file specified
        /// </summary>
        /// <param name="URL"> The URL of the file to be downloaded</param>
        /// <param name="updaterFile"> The file name where the file has to be downloaded with full path</param>
        /// <returns> true if downloaded successfully</returns>
        private static bool DownloadClientFile(string URL, string updaterFile)
        {
            WebClient client = new WebClient();
            int counter = 0;
            while (counter < 3)
            {
                try
                {
                    client.DownloadFile(URL, updaterFile);
                    counter = 10;
                }
                catch (Exception ex)
                {
                    counter++;
                    Log(Resources.Resources.Updater_EXCEPTION + updaterFile + Resources.Resources.MessageSeperatorWithNewline + ex.ToString());
                }
            }
            client.Dispose();

            return (counter == 10);
        }

        /// <summary>
        /// Copy the specified file from source folder path too destination folder path.
        /// </summary>
        /// <param name="source">Source folder path</param>
        /// <param name="destination">Destination folder path</param>
        /// <param name="fileName">File name</param>
        public static void CopyFile(string source, string destination, string fileName)
        {
            source = Path.Combine(source, fileName);
            destination = Path.Combine(destination, fileName);
            CommonUtil.DeleteFile(destination);

            try
            {
                File.Copy(source, destination);
            }
            catch { }
        }

        /// <summary>
        /// Log a message to the common log file.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="category">The category (default is 0).</param>
        /// <param name="priority">The priority (default is 0).</param>
        public static int Log(string message, int category = 0, int priority = 0)
        {
            talnenia.Common.CommonUtil.Log(message);
            return 0;
        }

        /// <summary>
        /// Log a message together with an exception to the common log file.
        /// </summary>
        /// <param name="message">The message to log.</param>
        /// <param name="ex">The exception to log.</param>
        /// <param name="category">The category (default is 0).</param>
        /// <param name="priority">The priority (default is 0).</param>
        public static int Log(string message, Exception ex, int category = 0, int priority = 0)
        {
            return UpdaterUtil.Log(message + Resources.Resources.MessageSeperatorWithNewline + ex.ToString(), category, priority);
        }

        /// <summary>
        /// Remove the read only attribute
        /// </summary>
        /// <param name="file">File name</param>
        public static void RemoveReadOnlyAttribute(string file)
        {
            try
            {
                FileAttributes attributes = File.GetAttributes(file);

                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    attributes = attributes & ~FileAttributes.ReadOnly;
                    File.SetAttributes(file, attributes);
                }
            }
            catch { }
        }
        /// <summary>
        /// Check if a update has to be performed.
        /// </summary>
        /// <returns>true if a new build is available</returns>
        public static bool IsNewVersionAvailable()
        {
            int buildComparisonResult = 0;
            string fileVersion = "";
            try
            {
                string uninstallDir = talnenia.Common.CommonUtil.GetUninstallRegistryValue(AppProperties.Instance.UninstallRegPath, talnenia.Common.CommonConstants.Reg_Inst_Location);
                if (String.IsNullOrEmpty(uninstallDir))
                    uninstallDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                string fileName = Path.Combine(uninstallDir, AppProperties.Instance.ExecutableName);
                if (File.Exists(fileName))
                {
                    fileVersion = FileVersionInfo.GetVersionInfo(fileName).ProductVersion;
                    if (!String.IsNullOrEmpty(fileVersion) && !string.IsNullOrEmpty(EntitlementController.ProductVersion))
                    {
                        Version newVersion = new Version(fileVersion);
                        Version oldVersion = new Version(EntitlementController.ProductVersion);
                        buildComparisonResult = oldVersion.CompareTo(newVersion);
                    }
                    else
                    {
                        UpdaterUtil.Log(Resources.Resources.Version_Rigistered + fileVersion + Resources.Resources.Version_Backend + EntitlementController.ProductVersion);
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log(Resources.Resources.Compare_Version_File + fileVersion + Resources.Resources.Version_Backend + EntitlementController.ProductVersion, ex);
            }

            return buildComparisonResult > 0;
        }
    }
}
