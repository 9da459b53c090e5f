/*
 * Keeps the local definitions cabinet current and uploads a definitions archive once while posting
 * is enabled. UpdateTUDs downloads an ini file, reads the cab URL, size and hash from it, and
 * calls DownloadTuds only when the existing cab is missing or fails validation. A second,
 * independent step uses a value under an HKLM registry key, built in the constructor, as a
 * once-only marker for UploadTuds. Each step catches and logs its own exceptions, so a failed
 * download never blocks the upload check.
 */
using System;
using System.IO;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.Upgrades;
using talnenia.Controller.SQLite;
using talnenia.Controller.TUDs;
using Newtonsoft.Json;
using Microsoft.Win32;
using talnenia.Resources.Resources;

namespace talnenia.SmartUpdater
{
    public class TUDsDownloader
    {
        /// <summary>
        /// Registry subkey path under HKLM. It is set once in the constructor and shared by the get
        /// and set methods.
        /// </summary>
        private string m_strTUDFolderpath;

        public bool UpdateTUDs()
        {
            string tudIniFile = Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDINI);

            try
            {
                if (!Directory.Exists(TUDConstants.TUDsFolderPath))
                {
                    Directory.CreateDirectory(TUDConstants.TUDsFolderPath);
                }
                UpdaterUtil.DownloadFile(BackendConstants.TUDsIniURL, tudIniFile);

                if (File.Exists(tudIniFile))
                {
                    IniFileReader iniFile = new IniFileReader(tudIniFile);
					string tudCabinetFileURL = iniFile.GetEntryValue(TUDConstants.talnenia_TUDs, TUDConstants.TUD_CabURL_Entry);
					string fileSizeStr = iniFile.GetEntryValue(TUDConstants.talnenia_TUDs, TUDConstants.TUD_CabFileSize_Entry);
					// An empty size entry leaves 0. A non-numeric entry makes long.Parse throw,
					// which skips the rest of the download step and is logged below.
					long fileSize = 0;
					if (!string.IsNullOrEmpty(fileSizeStr))
					{
						fileSize = long.Parse(fileSizeStr);
					}
					string tudSHA = iniFile.GetEntryValue(TUDConstants.talnenia_TUDs, TUDConstants.TUD_CabSha_Entry);
                    bool DownloadCab = true;

                    string tudCabFile = Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDCAB);
                    // If the cab exists and passes UpdaterUtil.ValidateFile against the ini's size
                    // and hash, nothing is fetched. A missing or failing cab is downloaded again.
                    if (File.Exists(tudCabFile))
                    {
						if (UpdaterUtil.ValidateFile(tudCabFile, fileSize, tudSHA))
						{
							DownloadCab = false;
						}
                    }

					if (DownloadCab)
					{
						DownloadTuds(tudCabinetFileURL, tudCabFile, fileSize, tudSHA);
					}
                }                
                //get timestamp and insert into db
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.TUDsDownloadDate, Utils.DateTimeNow.Ticks.ToString(), true);
            }
            catch(Exception ex)
            {
                UpdaterUtil.Log("Exception in updating TUDs", ex);
            }

            try
            {
                // Empty or absent means not yet uploaded. With posting enabled and no marker, the
                // archive is posted and the current ticks are stored. With posting disabled and a
                // marker present, the marker is cleared so a later re-enable uploads again. The
                // marker is written even when UploadTuds returns without posting.
                string tudsUploadDate = GetTudsUploadDateFromReg();
                if (EntitlementController.IsTudsPostEnabled && string.IsNullOrEmpty(tudsUploadDate))
                {
                    UploadTuds();
                    SetTudsUploadDate(Utils.DateTimeNow.Ticks.ToString());
                }
                else if(!EntitlementController.IsTudsPostEnabled && !string.IsNullOrEmpty(tudsUploadDate))
                {
                    SetTudsUploadDate("");//Reset the value when posting is disabled.
                }
            }
            catch(Exception ex)
            {
                UpdaterUtil.Log("Exception while uploading Tuds", ex);
            }
            return true;
        }

		/// <summary>
		/// Deletes any existing cab before fetching. The history row is added only when
		/// DownloadAndValidateFile reports success.
		/// </summary>
		private void DownloadTuds(string tudsCabFileUrl, string tudsCabFile, long size, string tudsSHA)
        {
            try
            {
                if (File.Exists(tudsCabFile))
                {
                    File.Delete(tudsCabFile);
                }
                if (UpdaterUtil.DownloadAndValidateFile(tudsCabFileUrl, tudsCabFile, size, tudsSHA))
                {
                    string ticks = Utils.DateTimeNow.Ticks.ToString();
                    UserDBController.Instance.InsertHistory(ControllerConstants.TUDsDefsToolId,
                                 talnenia.Resources.Resources.Resources.History_Template_TUDs_updated,
                                 ControllerConstants.Generic_DB_Value_System, talnenia.Resources.Resources.Resources.Update,
                                 ticks, talnenia.Resources.Resources.Resources.Update);
                }
            }
            catch(Exception ex)
            {
                UpdaterUtil.Log("DownloadTuds Exception", ex);
            }
        }

        private void UploadTuds()
        {
            try
            {
                string tudsSizeZipPath = Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDSIZip);
                if (!File.Exists(tudsSizeZipPath))
                {
                    return;
                }

                FileInfo info = new FileInfo(tudsSizeZipPath);
                // Archives larger than 3 MiB (3 × 1024 × 1024 = 3,145,728 bytes) are left in place
                // and not posted.
                if (info.Length > 3145728L)
                {
                    return;
                }

                TUDModel t = new TUDModel();
                byte[] bytes = File.ReadAllBytes(tudsSizeZipPath);
                // The whole archive is sent inline as Base64, along with the MAC address read from
                // the user settings table and a fixed SortOrder of 1.
                t.Content = Convert.ToBase64String(bytes);
                t.MACAddress = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.MACAddress);
                t.SortOrder = 1;
                string jsonString = JsonConvert.SerializeObject(t);

                Utils.PostToURL(BackendConstants.TUD_Upload_URL, jsonString, "application/json");
                // The archive is deleted once PostToURL returns without throwing. If anything here
                // throws, the file stays and the error is passed on to the caller, which then
                // leaves the upload marker unset so the archive is posted again next time.
                CommonUtil.DeleteFile(tudsSizeZipPath);
            }
            catch
            {
                throw;
            }
        }

        private string GetTudsUploadDateFromReg()
        {
            string tudsUploadDateFromReg = "";
            try
            {
                // Registry32 selects the 32-bit registry view, which on 64-bit Windows is the
                // WOW6432Node branch.
                using (RegistryKey regKeyAppRoot = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey regKey = regKeyAppRoot.OpenSubKey(m_strTUDFolderpath))
                    {
                        if (regKey != null)
                        {
                            // A missing key leaves the empty string and a missing value gives
                            // null. UpdateTUDs treats both as no marker.
                            tudsUploadDateFromReg = regKey.GetValue(ControllerConstants.TUDsUploadDate)?.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("GetTudsUploadDateFromReg Failed", ex);
            }
            return tudsUploadDateFromReg;
        }

        private void SetTudsUploadDate(string uploadDate)
        {
            try
            {
                using (RegistryKey regKeyAppRoot = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    // Opens the existing subkey for writing without creating it. If the subkey is
                    // absent, OpenSubKey returns null and the resulting exception is logged.
                    using (RegistryKey regKey = regKeyAppRoot.OpenSubKey(m_strTUDFolderpath, true))
                    {
                        regKey.SetValue(ControllerConstants.TUDsUploadDate, uploadDate);
                    }
                }
            }
            catch(Exception ex)
            {
                UpdaterUtil.Log("SetTudsUploadDate Failed", ex);
            }
        }

        public TUDsDownloader()
        {
            m_strTUDFolderpath = RegistryLocation.TUDsFolder + @"\" + TalneniaFolderPaths.CompanyNameFolder;
        }
    }     
}
