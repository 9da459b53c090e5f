/*
 * Drives install, upgrade, uninstall, audit and help output for a Windows desktop utility,
 * reporting progress as text plus a percent through ControlEvent. Upgrade and Uninstall load the
 * Cleanup plugin to audit installed products and take the install folder from the result; Upgrade
 * then strips legacy entries and hands off to Install. Install extracts an embedded zip into the
 * target folder with hash-checked, retried writes, then writes registry branding, the uninstall
 * entry, shortcuts and locale. Uninstall unregisters components, removes data folders, shortcuts,
 * scheduled tasks and registry values, and sets Command.SelfDestruct. Upgrade, Uninstall and
 * Install each set the static InstallTools.InstallMode before their work.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows;
using IWshRuntimeLibrary;
using Microsoft.Win32;

namespace Bootstrap
{
    /// <summary>
    /// Install controller; one instance owns an InstallTools helper whose own messages are routed
    /// back through RaiseControlEvent, so subscribers to ControlEvent see both sources in one
    /// stream.
    /// </summary>
    class Control
    {
        private const string _phoenixFolderName = "Phoenix360";
        /// <summary>
        /// Names the folder that the Governor cleanup helpers remove from ProgramData and from the
        /// user profile.
        /// </summary>
        private const string _talneniaGvrFolderName = "talneniaGovernor";
        /// <summary>
        /// Parent folder under ProgramData for the shared data folders that Install creates and
        /// Uninstall deletes.
        /// </summary>
        private const string _iolotechnologiesFolderName = "Selsarex";

        /// <summary>
        /// Registry subkey paths relative to HKLM; several constants below hold the same text, so
        /// editing one leaves the others unchanged and each method keeps reading whichever constant
        /// it names.
        /// </summary>
        private const string _talneniaBaseKey = @"Software\Selsarex";
        private const string _talneniaEntitlementInfoKey = @"Software\Selsarex\entinf";

        //Software\Selsarex
        private const string _phoenixBaseKey = @"Software\Selsarex";
        private const string _p360EntitlementInfoKey = @"Software\Selsarex\entinf";
        /// <summary>
        /// GetEntitlementInfoFromReg appends its argument straight onto this path with no
        /// separator, so the argument must begin with a backslash or be empty.
        /// </summary>
        private const string _phoenixEntitlementInfoKey = @"Software\Selsarex\entinf\SelsarexUtility";

        //These event delegates are used to throw control events 
        //that are sent to the console or to the gui...
        public class ControlEventArgs : EventArgs
        {
            /// <summary>
            /// Immutable payload for ControlEvent: message text, progress percent and a debug
            /// level, fixed at construction and exposed through read-only properties.
            /// </summary>
            private string _text;
            private int _debugLevel;
            private int _percentDone;

            /// <summary>
            /// Argument order is text, percent, debug level; RaiseControlEvent builds a fresh
            /// instance per handler in this same order.
            /// </summary>
            public ControlEventArgs(string t, int percentDone, int debuglevel)
            {
                _text = t;
                _percentDone = percentDone;
                _debugLevel = debuglevel;
            }

            public String Text
            {
                get { return _text; }
            }

            public int Percent
            {
                get { return _percentDone; }
            }
            public int DebugLevel
            {
                get { return _debugLevel; }
            }
        }

        /// <summary>
        /// Handlers run on thread-pool threads through BeginInvoke in RaiseControlEvent, so
        /// subscribers must marshal to a UI thread themselves and may receive messages out of
        /// order.
        /// </summary>
        public event EventHandler<ControlEventArgs> ControlEvent;
        bool CleanupSSRegistryAndAVEngineRan = false;

        /// <summary>
        /// Shared helper for registry, file, process and shortcut work; created in the constructor
        /// and reused by the install, upgrade and uninstall paths.
        /// </summary>
        public InstallerCommon.InstallTools InstallTools;

        /// <summary>
        /// Hooking the event handler here means messages raised inside InstallTools reach this
        /// instance's ControlEvent from the first call on.
        /// </summary>
        public Control()
        {
            InstallTools = new InstallerCommon.InstallTools();
            InstallTools.InitializeEventHandler(RaiseControlEvent);
        }

        /// <summary>
        /// Runs an upgrade: audits installed products; with none found it does a fresh Install at
        /// the default location and opens the feedback page, otherwise it strips legacy entries of
        /// each matching product and reinstalls over that product's folder. Returns Install's
        /// result, or -1 when the legacy cleanup throws.
        /// </summary>
        public int Upgrade()
        {
            BootstrapPlugin plugin = new BootstrapPlugin("Cleanup");
            // The result is cast to a product list, so the plugin must return
            // List<Cleanup.Product>; a failed cast throws here, before the try block, straight to
            // the caller.
            List<Cleanup.Product> ProductList = (List<Cleanup.Product>)plugin.invoke_Cleanup_auditSystem(true);
            string CurrentSOLLATIAInstallLocation = null;
            InstallerCommon.InstallTools.InstallMode = "Upgrade";
            // An empty audit takes the plain install path; the plugin is unloaded first so it is
            // not resident during extraction.
            if (ProductList.Count == 0)
            {
                //Now go into INSTALL Mode!! Set the status message accordingly
                RaiseControlEvent(string.Format("Preparing To Upgrade Selsarex Utilities Premium To v{0}", Version.SOLLATIA), 0);
                plugin.Unload();

                // A null installationPath makes Install fall back to the default Program Files
                // folder.
                int error = Install(false, null);

                // The browser page opens only on this no-product branch, after Install returns,
                // whatever its result.
                RedirectURLBrowse("WebUpdate");
                return error;
            }

            //when there were products found... let them know and lead us through 
            //the selling process
            try
            {
                //If SOLLATIA is found...
                foreach (Cleanup.Product p in ProductList)
                {
                    //The in-production product removal for Selsarex Utilities Premium
                    if (p.Name.Contains("Selsarex Utilities Premium"))
                    {
                        // When several products match, the last one's InstallLocation is kept,
                        // while the legacy cleanup below runs once per match.
                        CurrentSOLLATIAInstallLocation = p.InstallLocation;
                        RaiseControlEvent("INSTALL Removing Legacy Selsarex Utilities Premium");
                        
                        // Remove any legacy registries
                        InstallTools.RemoveLegacyUninstallEntryProduct("{36896A40-D958-486B-8A43-31A41E129FE2}");
                        InstallTools.DeleteDesktopShortcuts("Selsarex Utilities Premium");
                        InstallTools.DeleteStartMenuShortcuts();
                        RaiseControlEvent("UPGRADE Deleting Legacy System Tasks");
                        // Task deletion loads its own Win32TaskScheduler plugin while the Cleanup
                        // plugin is still loaded.
                        DeleteTasks();
                    }
                }

                // If no product name matched, the location is still null and Install uses its
                // default folder.
                plugin.Unload();
                return Install(true, CurrentSOLLATIAInstallLocation);
            }
            catch (Exception e)
            {
                // Only the stack trace is reported, not the message; the plugin is still unloaded
                // before returning -1.
                RaiseControlEvent(string.Format("UPGRADE Caught Exception: {0}", e.StackTrace), 0);
                plugin.Unload();
                return -1;
            }
        }

        /// <summary>
        /// Deletes a fixed list of registry keys through InstallTools.DeleteRegistries, one key per
        /// call, in the listed order; how an absent key is handled is up to InstallTools.
        /// </summary>
        public void DeleteAVRegistries()
        {
            //Delete AV Engine Registries
            InstallTools.DeleteRegistries(@"SOFTWARE\talnenia\test");
            InstallTools.DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{D5A6E342-907C-4CEF-96CC-FC2F4990DC9C}");
            InstallTools.DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{D4A6E342-907C-4CEF-96CC-FC2F4990DC9C}");
            InstallTools.DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{31DBAD4A-BA6D-4F9D-8AB0-2F6C7B0612A4}");
            InstallTools.DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{1E5E7177-5156-4541-B8D5-B0C7E9064329}");
            InstallTools.DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\InstallShield_{BF979795-8FC8-4FB5-AC26-CC753CA140BE}");
            InstallTools.DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\InstallShield_{DD0DFA41-5139-45D0-986C-3C1A5C648CAA}");
            InstallTools.DeleteRegistries(@"SOFTWARE\Classes\Installer\Products\243E6A5DC709FEC469CCCFF29409CDC9");
            InstallTools.DeleteRegistries(@"SOFTWARE\Classes\Installer\Products\A4DABD13D6ABD9F4A80BF2C6B760214");
            InstallTools.DeleteRegistries(@"SOFTWARE\Commtouch");
            InstallTools.DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\243E6A5DC709FEC469CCCFF29409CDC9");
            InstallTools.DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UserData\S-1-5-18\Products\A4DABD13D6ABD9F4A80BF2C6B760214A");

        }

        /// <summary>
        /// Gets EntitlementInfo from Phoenix 360 registry path depending on 32 or 64 bit OS
        /// </summary>
        /// <param name="registryPath"></param>
        /// <param name="aProdID"></param>
        /// <param name="aEcommID"></param>
        /// <param name="aBrandID"></param>
        private void GetEntitlementInfoFromReg(string registryPath, out string aProdID, out string aEcommID, out string aBrandID)
        {
            // Reads three values from the entitlement key in the 32-bit view and then the default
            // view; a value found in the later view overwrites the earlier one, and a value
            // missing from both stays empty. In a 32-bit process both views are the same key, so
            // it is simply read twice.
            string SearchEntry = _phoenixEntitlementInfoKey + registryPath;
            string prodIdName = "epi";
            string ecommIdName = "eeci";
            string brandIdName = "ebi";
            aProdID = "";
            aEcommID = "";
            aBrandID = "";
            try
            {
                // The catch sits outside the loop, so an exception in either view ends the whole
                // read, keeping whatever was already copied.
                foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default) })
                {
                    using (RegistryKey key = hive.OpenSubKey(SearchEntry))
                    {
                        if (key != null)
                        {
                            // ToString turns non-string values, such as a DWORD, into their text
                            // form before they are returned.
                            if (key.GetValue(ecommIdName) != null)
                                aEcommID = key.GetValue(ecommIdName).ToString();
                            if (key.GetValue(prodIdName) != null)
                                aProdID = key.GetValue(prodIdName).ToString();
                            if (key.GetValue(brandIdName) != null)
                                aBrandID = key.GetValue(brandIdName).ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("GetEntitlementInfoFromReg Read Exception: {0}", ex.ToString()), 0);
            }
        }

        /// <summary>
        /// Sends one HTTP request and returns the response body, or an empty string when writing or
        /// reading fails; an empty result does not tell the caller which step failed.
        /// </summary>
        private string SendRequest(string url, string data, string contentType)
        {
            string responeString = "";
            HttpWebRequest httpWebRequest = null;

            try
            {
                // This is a process-wide ServicePointManager setting, so it also applies to every
                // later request made by this process.
                ServicePointManager.Expect100Continue = false;

                httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.ContentType = contentType;
                // Timeout is in milliseconds: 180000 ms is three minutes to wait for the response.
                httpWebRequest.Timeout = 180000;
                httpWebRequest.KeepAlive = false;
                httpWebRequest.ProtocolVersion = System.Net.HttpVersion.Version11;
                httpWebRequest.AllowAutoRedirect = true;
                // Redirects are followed for at most one hop; a second redirect makes GetResponse
                // throw, which RetrieveFromURL catches and turns into an empty result.
                httpWebRequest.MaximumAutomaticRedirections = 1;
                bool result = false;

                //check for empty string only
                if (!string.IsNullOrEmpty(data))
                {
                    // Non-empty data switches the request to POST and writes the body before the
                    // response is read; the request stream must be closed before GetResponse,
                    // which WriteToURL does in its finally.
                    httpWebRequest.Method = "POST";
                    result = WriteToURL(httpWebRequest, data);
                }
                else
                {
                    result = true;
                    // With no data the method stays at its default of GET and no body is sent.
                    httpWebRequest.ContentLength = 0;
                }

                // A failed body write skips the read entirely, so the empty initial string is
                // returned.
                if (result == true)
                {
                    responeString = RetrieveFromURL(httpWebRequest);
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("SendRequest Web Exception: {0}", ex.ToString()), 0);
                RaiseControlEvent(string.Format("SendRequest Web Exception: {0}", httpWebRequest.RequestUri.AbsoluteUri), 0);
            }
            finally
            {
                // wrap up
                if (httpWebRequest != null)
                    httpWebRequest.Abort();
            }

            // The finally has already aborted the request by now; the body was read in full before
            // that, so the returned text is complete.
            return responeString;
        }

        /// <summary>
        /// Encodes data as ASCII, sets ContentLength to the byte count and writes it to the request
        /// stream; returns true on success and false after reporting any exception. Characters
        /// outside ASCII are sent as '?'.
        /// </summary>
        private bool WriteToURL(WebRequest request, string data)
        {
            Stream requestStream = null;
            try
            {
                byte[] dataBuffer = null;
                // encode the string to be posted to the server
                dataBuffer = Encoding.ASCII.GetBytes(data);

                // Set our content length.
                request.ContentLength = dataBuffer.Length;

                // Get a reference to outgoing stream
                requestStream = request.GetRequestStream();

                // Write our data to the server
                requestStream.Write(dataBuffer, 0, dataBuffer.Length);

                // Returning inside try still runs the finally, so the request stream is closed
                // before the caller asks for the response.
                return true;
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("WriteToURL Web Exception: {0}", ex.ToString()), 0);
                RaiseControlEvent(string.Format("WriteToURL Web Exception: {0}", request.RequestUri.AbsoluteUri), 0);
            }
            finally
            {
                // wrap up
                if (requestStream != null)
                    requestStream.Close();
            }

            // Reached only through the catch path.
            return false;
        }

        /// <summary>
        /// Blocks until the server responds, then reads the whole body as text; any failure,
        /// including a non-success HTTP status that GetResponse raises as a WebException, yields an
        /// empty string.
        /// </summary>
        private string RetrieveFromURL(WebRequest request)
        {
            WebResponse response = null;
            StreamReader readStream = null;

            // Now RetrieveFromURL, the response from the server.
            try
            {
                // Get the response stream
                response = request.GetResponse();

                // StreamReader's default encoding is UTF-8 with byte-order-mark detection, so a
                // body in another encoding without a BOM may decode differently.
                readStream = new StreamReader(response.GetResponseStream());

                return readStream.ReadToEnd();
            }
            //Catch any execptions while communicating.
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("RetrieveFromURL Web Exception: {0}", ex.ToString()), 0);
                RaiseControlEvent(string.Format("RetrieveFromURL Web Exception: {0}", request.RequestUri.AbsoluteUri), 0);
            }
            finally
            {
                // The reader is closed before the response; both close calls run even after
                // ReadToEnd has produced the return value.
                if (readStream != null)
                    readStream.Close();
                if (response != null)
                    response.Close();
            }

            return "";
        }

        /// <summary>
        /// Empty or PRODUCTS lists installed products and returns 0; any other value not starting
        /// with HKEY is treated as a directory path whose XML audit is reported, returning 0 when
        /// it exists. Missing directories, HKEY values and exceptions return -1. The PRODUCTS test
        /// is case-sensitive, so lower-case text is taken as a path.
        /// </summary>
        public int Audit(string WhatToAudit = "")
        {
            //If no value is passed in to audit for... 
            // or we specifically ask for products, default to that...
            BootstrapPlugin plugin = new BootstrapPlugin("Cleanup");
            if (WhatToAudit == "" || WhatToAudit == "PRODUCTS")
            {
                // false is passed to auditSystem here, while Upgrade and Uninstall pass true.
                List<Cleanup.Product> ProductList = (List<Cleanup.Product>)plugin.invoke_Cleanup_auditSystem(false);
     
                if (ProductList.Count == 0)
                {
                    RaiseControlEvent(string.Format("No Supported Products Were Detected On This System", WhatToAudit));
                }
                else
                {
                    foreach (Cleanup.Product p in ProductList)
                    {
                        RaiseControlEvent(string.Format("Detected Installation: {0} v{1}", p.Name, p.Version.ToString()));
                    }
                }

                plugin.Unload();
                return 0;
            }
            else if (!WhatToAudit.StartsWith("HKEY"))
            {
                try
                {
                    // GetFullPath resolves a relative argument against the current working
                    // directory; an invalid path throws into the catch, which unloads the plugin
                    // and returns -1.
                    string DirToAudit = Path.GetFullPath(WhatToAudit);
                    if (Directory.Exists(DirToAudit))
                    {
                        // The plugin returns the audit as an object, cast to string for printing.
                        string xmlAudit = (string)plugin.invoke_Cleanup_auditFilepathToXML(DirToAudit);
                        RaiseControlEvent(string.Format("Directory Audit:\n{0}\n", xmlAudit));
                        plugin.Unload();
                        return 0;
                    }
                    else
                        RaiseControlEvent(string.Format("Directory Does Not Exist: {0}", DirToAudit));
                }
                catch
                {
                    plugin.Unload();
                    return -1;
                }
            }

            //unload the plugin or it will stay loaded the entire session
            plugin.Unload();
            // Reached for HKEY arguments and for directories that do not exist.
            return -1;
        }

        /// <summary>
        /// Removes one entry from the RegisteredApps multi-string value under the base key, in the
        /// 32-bit view and again in the default view; if that leaves the list empty the value
        /// itself is deleted. Only the first matching entry is removed, and the match is
        /// case-sensitive.
        /// </summary>
        public void removeFromRegisteredApps(string key)
        {

            foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default) })
            {

                // Opened writable; a missing key gives null and that view is skipped.
                using (RegistryKey key2 = hive.OpenSubKey(_talneniaBaseKey, true))
                {
                    try
                    {
                        if (key2 != null)
                        {
                            //Pull the starting value from the registry
                            object value = key2.GetValue("RegisteredApps");
                            if (value != null)
                            {
                                // The cast assumes a REG_MULTI_SZ value; any other kind throws,
                                // and the catch moves on to the next view.
                                List<string> s = new List<string>((string[])value);
                                s.Remove(key);
                                // Writing back keeps the remaining order; a list that did not
                                // contain key is rewritten unchanged.
                                if (s.Count > 0)
                                    key2.SetValue("RegisteredApps", s.ToArray());
                                else
                                    key2.DeleteValue("RegisteredApps");
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }
            }

        }

        /// <summary>
        /// Finds the install folder from the audit, falling back to Command.InstallationTarget,
        /// unregisters components with their own switches and regsvr32, queues the default folder
        /// for deletion at reboot, then removes data folders, shortcuts, tasks and registry values
        /// and sets Command.SelfDestruct. Returns 0 when it runs to the end; individual step
        /// failures are only reported.
        /// </summary>
        public int Uninstall()
        {
            int DebugMessages = 0;
            //Store the product install location for removal...
            string CurrentSOLLATIAInstallLocation = null;

            // Static, so it stays Uninstall for any later code in this process that reads it.
            InstallerCommon.InstallTools.InstallMode = "Uninstall";
            //Before even starting the uninstall. Lets see if a supported product is installed
            BootstrapPlugin plugin = new BootstrapPlugin("Cleanup");
            // Unlike Upgrade, the found products get no legacy cleanup here; the list only
            // supplies the install folder.
            List<Cleanup.Product> ProductList = (List<Cleanup.Product>)plugin.invoke_Cleanup_auditSystem(true);

            //If no supported products are discovered, unload the plugin
            if (ProductList.Count == 0)
            {
                plugin.Unload();
            }
            else
            {
                //Find the install location of the installed product
                foreach (Cleanup.Product p in ProductList)
                {
                    // If several product names match, the last one's location is kept.
                    if (p.Name.Contains("Selsarex Utilities Premium"))
                    {
                        CurrentSOLLATIAInstallLocation = p.InstallLocation;
                    }
                }
            }

            //worst case scenario...
            if (CurrentSOLLATIAInstallLocation == null)
                CurrentSOLLATIAInstallLocation = Command.InstallationTarget;

            //Unregister ToolKit.exe (it has topmost on its registered binaries now)
            RaiseControlEvent(string.Format("UNINSTALL Unregistering ToolKit.exe"), 5);
            // ToolKit is unregistered through its own /unregserver switch before the DLLs are
            // unregistered.
            InstallTools.ExecuteProcess(Path.Combine(CurrentSOLLATIAInstallLocation, @"toolkit.exe"), @"/unregserver", true, 8, ProcessWindowStyle.Hidden);

            // regsvr32 gets a quoted path so folders with spaces stay one argument; /u unregisters
            // and /s suppresses its dialogs. The same DLL is tried in the root, x86 and x64
            // folders in turn.
            string dllToUnregister = @"""" + @Path.Combine(CurrentSOLLATIAInstallLocation, "incinerator.dll") + @"""";
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "regsvr32.exe"), dllToUnregister + " /u /s", true, 8, ProcessWindowStyle.Hidden);
            dllToUnregister = @"""" + @Path.Combine(CurrentSOLLATIAInstallLocation, @"x86", "incinerator.dll") + @"""";
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "regsvr32.exe"), dllToUnregister + " /u /s", true, 8, ProcessWindowStyle.Hidden);

            dllToUnregister = @"""" + @Path.Combine(CurrentSOLLATIAInstallLocation, @"x64", "incinerator.dll") + @"""";
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "regsvr32.exe"), dllToUnregister + " /u /s", true, 8, ProcessWindowStyle.Hidden);

            //Unregister SSTray.exe
            InstallTools.ExecuteProcess(Path.Combine(CurrentSOLLATIAInstallLocation, @"sstray.exe"), @"/unregister", true, 8, ProcessWindowStyle.Hidden);

            //Unregsiter FileShredder.dll for both x32 and x64 architectures
            dllToUnregister = @"""" + @Path.Combine(CurrentSOLLATIAInstallLocation, @"x86", "FileShredder.dll") + @"""";
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "regsvr32.exe"), dllToUnregister + " /u /s", true, 8, ProcessWindowStyle.Hidden);
            dllToUnregister = @"""" + @Path.Combine(CurrentSOLLATIAInstallLocation, @"x64", "FileShredder.dll") + @"""";
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "regsvr32.exe"), dllToUnregister + " /u /s", true, 8, ProcessWindowStyle.Hidden);

            RaiseControlEvent(string.Format("UNINSTALL Removing Selsarex Utilities Premium"), 25);
            string CurrentExecutable = System.Reflection.Assembly.GetEntryAssembly().Location;

            //Remove from uninstall registry entry
            InstallTools.RemoveLegacyUninstallEntryProduct("{36896A40-D958-486B-8A43-31A41E129FE2}");

            // Raised percents run 5, 25, 25, 90, 91 and 100 over the uninstall; each
            // DebugMessages++ reports the value before incrementing it.
            DebugMessages = 25;

            //Still need to remove the folder on reboot...
            string RemoveAfterReboot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Selsarex Utilities Premium");
            // MoveFileEx with a null target and DelayUntilReboot records the path for deletion at
            // the next boot; it reports failure by returning false, while the catch covers
            // exceptions from the interop call itself.
            try
            {
                // This is always the default Program Files location, whatever
                // CurrentSOLLATIAInstallLocation holds.
                if (!NativeMethods.MoveFileEx(RemoveAfterReboot, null, MoveFileFlags.DelayUntilReboot))
                {
                    RaiseControlEvent(string.Format("ERROR: Could Not Schedule Delete Of Folder {0} On Reboot", RemoveAfterReboot), 0);
                }
                else
                {
                    RaiseControlEvent(string.Format("NOTE: Scheduled Deletion Of Folder {0} On Next Reboot", RemoveAfterReboot), 0);
                }
            }
            catch (System.Exception ex)
            {
                RaiseControlEvent(string.Format("Exception Scheduling Delete Of Folder {0}\n{1}", RemoveAfterReboot, ex), 0);
            }

            // Remove specific AppData path folders
            DirectoryInfo folderCleanup = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _iolotechnologiesFolderName, @"{349D8671-31EE-49E7-BE01-27EFE784FD90}"));
            // Deletes the product's data folder under ProgramData, the same folder whose Common
            // and Data children Install creates.
            InstallTools.RecursiveDelete(folderCleanup, 0, true, true);

            RaiseControlEvent(string.Format("UNINSTALL Selsarex Utilities Premium Complete!"), DebugMessages);
            DebugMessages = 60;
            
            // Remove Shortcuts
            InstallTools.DeleteDesktopShortcuts("Selsarex Utilities Premium");
            InstallTools.DeleteStartMenuShortcuts();
            DebugMessages = 90;
            RaiseControlEvent(string.Format("UNINSTALL Deleted All Product Desktop Shortcuts"), DebugMessages++);

            //Remove Product Tasks
            RaiseControlEvent(string.Format("UNINSTALL Deleting System Tasks"), DebugMessages++);
            DeleteTasks();

            //Remove product registries
            InstallTools.DeleteRegistries(@"SOFTWARE\Selsarex\entinf");
            // Values are removed one by one so unrelated values under the base key stay;
            // DeleteRegistryIfEmpty then removes the key only when nothing is left in it.
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "ActiveBridgePath");
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "IsRebootReq");
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "Locale");
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "RegisteredApps");
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "TUDsUploadDate");
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "Version");
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "ActiveBridgePath"); 
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "AppLocation"); 
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "eeci"); 
            InstallTools.DeleteRegistryValue(@"SOFTWARE\Selsarex", "epi");
            InstallTools.DeleteRegistryIfEmpty(@"SOFTWARE\Selsarex");

            // Removes the Governor ProgramData folder and then its registry key, after the
            // product's own values are gone.
            RemoveGovernorProgramDataFolderAndFiles();
            RemoveGovernorRegKeyAndValues();
            // Set last, after all cleanup has been attempted, so it is only set on a run that
            // reaches the end.
            Command.SelfDestruct = true;

            RaiseControlEvent(string.Format("UNINSTALL Complete! Finishing Background Tasks..."), 100);
            return 0;
        }

        /// <summary>
        /// Deletes the Governor folder under the current user's profile, so it reaches only the
        /// profile of the account running the process.
        /// </summary>
        private void RemoveGovernorUserDataFolderAndFiles()
        {
            //Remove the Governor folder from the user profile
            string GovernorProgID = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), _talneniaGvrFolderName);
            InstallTools.RecursiveDelete(new DirectoryInfo(GovernorProgID), 0, true, true);
        }
        /// <summary>
        /// Deletes the Governor folder under ProgramData, which is shared by all users.
        /// </summary>
        private void RemoveGovernorProgramDataFolderAndFiles()
        {
            //Remove the Governor folder from ProgramData
            string GovernorProgramData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _talneniaGvrFolderName);
            InstallTools.RecursiveDelete(new DirectoryInfo(GovernorProgramData), 0, true, true);
        }
        private void RemoveGovernorRegKeyAndValues()
        {
            //Remove Governor key
            string RegPath = @"Software\Selsarex\Governor";
            // Deletes the Governor subkey and its children from HKLM in the default view only; a
            // missing key makes DeleteSubKeyTree throw, which is reported at debug level 3.
            try
            {
                foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)})
                {
                    if (hive != null)
                        hive.DeleteSubKeyTree(RegPath);
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("RemoveGovernorRegKeyAndValues Exception: {0}", ex), 0, 3);
            }

        }

        //Remove base Software key
        private void RemoveioloBaseKeyFromReg()
        {
            // Deletes the whole base key tree from the 32-bit view and then the default view, each
            // in its own try so a failure in one view does not stop the other. In a 32-bit process
            // both views are one key, so the second delete finds it gone and throws, which is only
            // reported.
            try
            {
                foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32) })
                {
                    if (hive != null)
                        hive.DeleteSubKeyTree(_talneniaBaseKey);
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("RemoveioloBaseKeyFromReg 32-bit Exception: {0}", ex), 0, 3);
            }
            try
            {
                foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)})
                {
                    if (hive != null)
                        hive.DeleteSubKeyTree(_talneniaBaseKey);
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("RemoveioloBaseKeyFromReg default Exception: {0}", ex), 0, 3);
            }
        }

        private void RemoveEntitlementInfoFromReg()
        {
            // Removes the entitlement subkey tree in the default view and then the 32-bit view,
            // the reverse order of RemoveioloBaseKeyFromReg; each view has its own try so one
            // failure does not skip the other.
            try
            {
                RaiseControlEvent(string.Format("Removing Entitlement Info From Registry"), 0);
                foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default) })
                {
                    if (hive != null)
                        hive.DeleteSubKeyTree(_talneniaEntitlementInfoKey);
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("RemoveEntitlementInfoFromReg default Exception: {0}", ex), 0, 3);
            }
            try
            {
                foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32) })
                {
                    if (hive != null)
                        hive.DeleteSubKeyTree(_talneniaEntitlementInfoKey);
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("RemoveEntitlementInfoFromReg 32-bit Exception: {0}", ex), 0, 3);
            }
        }

        private void RemoveInstallPropsFromReg()
        {

            // Deletes the install-properties key in both views, but only when
            // GetioloInstallInfoKeyPath returns a non-empty path; with an empty path nothing is
            // deleted.
            try
            {
                RaiseControlEvent(string.Format("Removing Install Props Info From Registry"), 0);
                foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default)})
                {
                    if (hive != null)
                    {
                        // The path is recomputed for each view, so both views receive the same
                        // path.
                        string InstallPropsKey = GetioloInstallInfoKeyPath();
                        if (!string.IsNullOrEmpty(InstallPropsKey))
                            hive.DeleteSubKeyTree(InstallPropsKey);
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("RemoveInstallPropsFromReg Exception: {0}", ex), 0);
            }

        }

        private void RemoveApplicationTargetFolderAndFiles()
        {
            //Remove from install target location [This is Last in function]
            try
            {
                // BasePath is read from the install-properties key, so this must run before
                // RemoveInstallPropsFromReg deletes that key.
                string BasePath = GetioloApplicationInstallFolder();
                //Remove the folder
                if (Directory.Exists(BasePath))
                {
                    InstallTools.RecursiveDelete(new DirectoryInfo(BasePath), 0, false, true);
                }
                //Check to see if the parent folder should be removed
                string ParentPath = Path.Combine(BasePath, "..");
                // The parent is removed only when it has no files or subfolders left, so anything
                // else in it is kept; the recursive flag then has nothing to recurse into.
                if (Directory.Exists(ParentPath) && Directory.EnumerateFileSystemEntries(ParentPath).Any() == false)
                {
                    Directory.Delete(ParentPath, true);
                    RaiseControlEvent(string.Format("UNINSTALL Removed Folder: {0}", ParentPath), 0);
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("RemoveApplicationTargetFolderAndFiles Exception: {0}", ex), 0);
            }
        }

        private string GetioloApplicationInstallFolder()
        {
            // Returns the install folder recorded under the install-properties key, checking the
            // 32-bit view and then the default view so a value in the default view wins. A value
            // lacking the systemMechanic name gets it appended as a subfolder, e.g. D:\Tools
            // becomes D:\Tools joined with that name. Returns an empty string when no key path or
            // entry exists.
            string appFolder = "";
            string smx_TargetKey = "SMX_TARGETDIR";
            string systemMechanic = "System Mechanic";
            try
            {
                foreach (RegistryKey hive in new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default) })
                {
                    if (hive != null)
                    {
                        string InstallPropsKey = GetioloInstallInfoKeyPath();
                        if (!string.IsNullOrEmpty(InstallPropsKey))
                        {
                            // GetValue returns null for a missing value and ToString then throws;
                            // the catch reports it and returns whatever appFolder held from an
                            // earlier view.
                            RegistryKey localEntry = hive.OpenSubKey(InstallPropsKey);
                            if (localEntry != null)
                            {
                                //Find the Name of the Application Directory
                                appFolder = localEntry.GetValue(smx_TargetKey).ToString();
                                //Sometimes this value does not include the "System Mechanic"
                                if (!string.IsNullOrEmpty(appFolder) && !appFolder.Contains(systemMechanic))
                                {
                                    //If it's not there add it...
                                    appFolder = Path.Combine(appFolder, systemMechanic);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("GetioloApplicationInstallFolder Exception: {0}", ex), 0);
            }

            return appFolder;
        }
        private string GetioloInstallInfoKeyPath()
        {
            // Formats software\{0}\install with softKey; softKey is an empty local here, so the
            // format step is skipped and the method returns an empty string, which makes both
            // callers skip their registry work.
            string softKey = "";
            string memKey = "software\\{0}" + "\\" + "install";
            string installPropsKey = "";
            try
            {
            if (!string.IsNullOrEmpty(softKey))
                    installPropsKey = string.Format(memKey, softKey);
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("GetioloInstallInfoKeyPath Exception: {0}", ex), 0);
            }
            return installPropsKey;
        }

        /// <summary>
        /// Prints the command-line usage through ControlEvent at percent 0; a non-null ArgList is
        /// echoed first, joined with +, e.g. {"-q", "x"} prints -q+x.
        /// </summary>
        public void PrintHelp(string[] ArgList = null)
        {
            //If given a list of badly formatted args, show that here...
            if (ArgList != null)
            {
                RaiseControlEvent(string.Format("Unrecognized Arguments: {0}", string.Join("+", ArgList)), 0);
            }
            RaiseControlEvent("", 0);
            RaiseControlEvent("usage: cmd /c Bootstrap.exe [option]", 0);
            RaiseControlEvent("  -h  --help                 print this usage and exit", 0);
            RaiseControlEvent("  -g  --gui                  start in gui mode", 0);
            RaiseControlEvent("  -l  --log [logfile]        output a log to [logfile]", 0);
            RaiseControlEvent("  -a  --audit                audit installation details for supported products", 0);
            RaiseControlEvent("  --auditpath [path]         audit [path] for file details", 0);
            RaiseControlEvent("  --language [language-code] initialize the installer in the supported language", 0);
            RaiseControlEvent("  -i  --install              install the application", 0);
            RaiseControlEvent("  -t  --target [path]        set the installation target directory to [path]", 0);
            RaiseControlEvent("  -u  --upgrade              upgrade the application", 0);
            RaiseControlEvent("  -x  --uninstall            uninstall the application", 0);
            RaiseControlEvent("", 0);
        }

        public void PrintCommandHelp(string cmd = "")
        {
            // Matching is on the upper-cased, trimmed text by prefix, so "audit products" also
            // matches AUDIT and "helpme" matches HELP; a null cmd throws here.
            cmd = cmd.ToUpper().Trim();
            if (cmd == "" || cmd.StartsWith("HELP"))
            {
                RaiseControlEvent("usage: help [Command]", 0);
                RaiseControlEvent("  help         print this usage and exit", 0);
                RaiseControlEvent("  audit        audit installation details for supported products", 0);
                RaiseControlEvent("  install      install the application", 0);
                RaiseControlEvent("  upgrade      upgrade the application", 0);
                RaiseControlEvent("  uninstall    auninstall the application", 0);
                RaiseControlEvent("", 0);
                return;
            }
            else if (cmd.StartsWith("AUDIT"))
            {
                RaiseControlEvent("usage: audit [Detail]", 0);
                RaiseControlEvent("  [path]         audit file details of the supplied path and print the results in xml", 0);
                RaiseControlEvent("  products       detect and print a list of currently installed supported products", 0);
                RaiseControlEvent("", 0);
                return;
            }
            //Lets toss not known back at the end of the function
            RaiseControlEvent(string.Format("Unrecognized HELP Command: {0}", cmd), 0);
            // The recursive call passes the empty default, which hits the first branch, so the
            // recursion is one level deep.
            PrintCommandHelp();
        }

        /// <summary>
        /// Opens a fixed feedback page with the shell's default handler; failures such as no
        /// registered browser are swallowed so the calling operation continues.
        /// </summary>
        public void RedirectURLBrowse(string whichUrl)
        {
            try
            {
                //Open the feedback page
                Process.Start("https://feedback.example/v1/comment_card?referer=http%3A%2F%2Funinstall.example/utilities/en");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each task method loads the Win32TaskScheduler plugin, makes one call and unloads it, so
        /// the plugin is not held between calls.
        /// </summary>
        public void CreateSMUDTasks()
        {
            BootstrapPlugin plugin = new BootstrapPlugin("Win32TaskScheduler");
            plugin.invoke_Win32TaskScheduler_CreateSMUDTasks();
            plugin.Unload();
        }
        public void DeleteSCUTasks()
        {
            BootstrapPlugin plugin = new BootstrapPlugin("Win32TaskScheduler");
            plugin.invoke_Win32TaskScheduler_DeleteSCUTasks();
            plugin.Unload();
        }
        public void DeleteTasks()
        {
            BootstrapPlugin plugin = new BootstrapPlugin("Win32TaskScheduler");
            plugin.invoke_Win32TaskScheduler_DeleteSOLLATIATasks();
            plugin.Unload();
        }

        /// <summary>
        /// Disables the same twelve task names in two scheduler folders by running schtasks /change
        /// /DISABLE once per task, 24 runs in all, each waited on in sequence.
        /// </summary>
        public void DisableTasks()
        {
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\talneniaActiveCare"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\talneniaAVDefsDownloader"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\talneniaSystemShield"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\talneniaTUDsDownloader"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\ActiveMessenger-PrivacyGuardian"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\ActiveMessenger-SystemMechanic"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\ActiveReporter-Phoenix360"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\ActiveReporter-PrivacyGuardian"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\ActiveReporter-SystemMechanic"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\ActiveSync-Phoenix360"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\ActiveSync-PrivacyGuardian"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\Phoenix360\ActiveSync-SystemMechanic"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);

            // Second folder, same twelve task names as the block above.
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\talneniaActiveCare"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\talneniaAVDefsDownloader"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\talneniaSystemShield"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\talneniaTUDsDownloader"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveMessenger-PrivacyGuardian"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveMessenger-SystemMechanic"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveReporter-Phoenix360"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveReporter-PrivacyGuardian"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveReporter-SystemMechanic"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveSync-Phoenix360"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveSync-PrivacyGuardian"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveSync-SystemMechanic"" /DISABLE", true, 8, ProcessWindowStyle.Hidden);
        }

        /// <summary>
        /// Re-enables the twelve tasks only in the second folder used by DisableTasks; tasks in the
        /// first folder keep their current state.
        /// </summary>
        public void EnableTasks()
        {
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\talneniaActiveCare"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\talneniaAVDefsDownloader"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\talneniaSystemShield"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\talneniaTUDsDownloader"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveMessenger-PrivacyGuardian"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveMessenger-SystemMechanic"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveReporter-Phoenix360"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveReporter-PrivacyGuardian"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveReporter-SystemMechanic"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveSync-Phoenix360"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveSync-PrivacyGuardian"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
            InstallTools.ExecuteProcess(Path.Combine(Environment.SystemDirectory, "schtasks.exe"), @"/change /tn ""\talnenia technologies\ActiveSync-SystemMechanic"" /ENABLE", true, 8, ProcessWindowStyle.Hidden);
        }

        /// <summary>
        /// Installs into installationPath, defaulting to a Program Files folder: checks for 256 MiB
        /// free, creates the shared data folders, extracts each non-empty zip entry with a
        /// read-back SHA-256 check and retries, copies this executable in, then writes branding,
        /// serial key, registration, the uninstall entry, shortcuts and locale. Returns -1 for low
        /// disk space and 0 when it reaches the end.
        /// </summary>
        public int Install(bool isUpgrade = false, string installationPath = null)
        {
            if (installationPath == null) 
            {
                installationPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Selsarex Utilities Premium");
            }

            string InstallationTarget = installationPath;

            //Verify there if enough space on drive.
            DirectoryInfo parent = new DirectoryInfo(InstallationTarget);
            // The free-space check uses the root of the target path, e.g. C:\ for C:\Program
            // Files\X; the target folder itself need not exist yet.
            DriveInfo drive = new DriveInfo(parent.Root.FullName);

            // TotalFreeSpace counts all free bytes on the volume and ignores per-user quotas,
            // which AvailableFreeSpace would apply.
            if (drive.TotalFreeSpace < 268435456) //1024*1024*256  
            {
                MessageBox.Show(Command.Locale.GetString("Not_Enough_Space", drive.Name));
                Command.RecordTelemetryEvent("FAILUREINSTALL", string.Format("Not Enough Space Available On Installation Drive"), "", false, false);
                
                return -1;
            }

            // Layout under ProgramData: the common folder holds a control-panel folder and a
            // GUID-named app-data folder with Common and Data children; tud.cab files and a second
            // appdb.idb copy are written into these later.
            DirectoryInfo SMuD_CommonFolder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), _iolotechnologiesFolderName));
            DirectoryInfo SCU_Folder = new DirectoryInfo(Path.Combine(SMuD_CommonFolder.FullName, "Super Control Panel.{ED7BA470-8E54-465E-825C-99712043E01C}"));
            DirectoryInfo AppDataFolder = new DirectoryInfo(Path.Combine(SMuD_CommonFolder.FullName, "{349D8671-31EE-49E7-BE01-27EFE784FD90}"));
            DirectoryInfo CommonFolder = new DirectoryInfo(Path.Combine(AppDataFolder.FullName, "Common"));
            DirectoryInfo DataFolder = new DirectoryInfo(Path.Combine(AppDataFolder.FullName, "Data"));

            //Make sure the base folders exist
            if (!SCU_Folder.Exists)
            {
                RaiseControlEvent(string.Format("INSTALL Creating Folder: {0}", SCU_Folder.FullName));
                SCU_Folder.Create();
            }
            // DirectoryInfo.Create also builds missing parents, so creating Common creates the
            // app-data folder as well.
            if (!CommonFolder.Exists)
            {
                RaiseControlEvent(string.Format("INSTALL Creating Folder: {0}", CommonFolder.FullName));
                CommonFolder.Create();
            }
            if (!DataFolder.Exists)
            {
                RaiseControlEvent(string.Format("INSTALL Creating Folder: {0}", DataFolder.FullName));
                DataFolder.Create();
            }

            //Files that are installed into the Modules folder
            var UnorderedFiles = new List<string>
            {
                "dashboard.dll"
                ,"internetsecurity.dll"
                ,"mainmodule.dll"
                ,"reports.dll"
                ,"systemboost.dll"
                ,"systemcare.dll"
                ,"tools.dll"
            };

            // Track Installation Mode
            InstallerCommon.InstallTools.InstallMode = "Install";

            //Global to track the current executable
            string CurrentExecutable = System.Reflection.Assembly.GetEntryAssembly().Location;

            Assembly[] AppStuff = AppDomain.CurrentDomain.GetAssemblies();

            //use debuglevel to track which file we are in...
            int DebugMessages = 0;


            // A new hasher is created for each hash and disposed right after, so none is shared
            // between attempts.
            SHA256Managed sha;

            // The whole zip is held in memory, taken from InstallTools' embedded resource; entries
            // are read from that MemoryStream.
            ZipArchive zipArchive = new ZipArchive(new MemoryStream(InstallerCommon.InstallTools.GetSOLLATIAResource()));
            // FilesWritten counts every entry visited, including zero-length ones, and drives the
            // progress percent.
            int FilesWritten = 0;
            foreach (ZipArchiveEntry e in zipArchive.Entries)
            {
                // ==============  Set Variables ==============

                // ----- General -----
                // incrementers
                FilesWritten++;

                // get file Name
                string writeFileName = e.FullName;
                
                //Just to give us something to update the status bar with...
                long CurFileSize = e.Length;

                // file Path
                string writeFilePath = Path.Combine(InstallationTarget, writeFileName);

                // ----- Routing by File -----
                // files for "Modules" sub folder
                if (UnorderedFiles.Contains(e.Name.ToLower())
                   )
                {
                    // Module DLLs are matched on their lower-cased file name but placed by the
                    // entry's full name, so dashboard.dll lands in Modules\dashboard.dll and an
                    // entry inside a zip folder keeps that folder below Modules.
                    writeFilePath = Path.Combine(InstallationTarget, "Modules", writeFileName);
                }

                // emdb Special - always goes in Data Folder, regardless of specified destination
                else if (e.Name.ToLower().EndsWith("tud.cab"))
                {
                    // Entries ending in tud.cab go under the ProgramData Data folder instead of
                    // the install target, still keeping their zip-relative path.
                    writeFilePath = Path.Combine(DataFolder.FullName, writeFileName);
                }

                // Missing parent folders are created for every entry before its size is checked.
                var fileInfo = new FileInfo(writeFilePath);

                // create directory for current File
                if (!fileInfo.Directory.Exists)
                {
                    RaiseControlEvent(string.Format("INSTALL Creating Folder: {0}", fileInfo.Directory.FullName), DebugMessages);
                    fileInfo.Directory.Create();
                }

                // Zero-length entries, such as zip folder entries or empty files, stop after their
                // folder is created, so an empty file in the zip is not written.
                if (CurFileSize > 0)
                {
                    RaiseControlEvent(string.Format("INSTALL Preparing File: {0}", fileInfo.FullName), DebugMessages);
                    // Pending boot-time rename or delete entries for this path are cleared first,
                    // so a deletion queued earlier, such as by Uninstall, cannot remove the fresh
                    // file at the next reboot.
                    ClearFromPendingRenameOperations(fileInfo);
                    // The entry stream is disposed in the finally below after its bytes are
                    // buffered.
                    Stream writeFileStream = e.Open();

                    // copy file
                    try
                    {
                        // currentAttempt counts lock or access failures and is set to maxRetries
                        // on success; currentFailure counts hash mismatches. The loop ends when
                        // either reaches 3.
                        int currentAttempt = 0;
                        int currentFailure = 0;
                        int maxRetries = 3;

                        // Keep the data in memory so it can be written multiple times if needed
                        MemoryStream tMemStream = new MemoryStream();
                        // Buffering the entry once lets every retry and the hash use the same
                        // bytes, since a zip entry stream cannot be rewound.
                        writeFileStream.CopyTo(tMemStream);
                        byte[] StreamData = tMemStream.ToArray();

                        while ((currentAttempt < maxRetries) && (currentFailure < maxRetries))
                        {

                            RaiseControlEvent(string.Format("INSTALL Preparing File Target: {0}", fileInfo.FullName), DebugMessages);

                            //Custom install procedures to replace in use files
                            if (writeFileName.ToLower().EndsWith("incinerator.dll"))
                            {
                                //Because Incinerator.dll may be in use, we need to remove it
                                //before attempting to replace..., no biggie if this fails
                                try
                                {
                                    // The old DLL is moved or deleted before writing; any failure
                                    // here is only reported and the write is still tried.
                                    if (System.IO.File.Exists(fileInfo.FullName))
                                    {
                                        // Windows 7 reports version 6.1. There the old DLL is
                                        // moved aside and queued for deletion at boot instead of
                                        // being deleted now, so the new DLL keeps its path.
                                        System.Version osVersion = Environment.OSVersion.Version;
                                        //For Windows 7, schedule the file deletion on next boot
                                        if (osVersion.Major == 6 && osVersion.Minor == 1)
                                        {
                                            // Two steps: rename the file to its name plus .old,
                                            // replacing any earlier .old, then queue the .old for
                                            // deletion at boot; if the rename fails, || skips the
                                            // second call, and either failure gives the same
                                            // message.
                                            string oldDllPath = fileInfo.FullName + ".old";
                                            if (!NativeMethods.MoveFileEx(fileInfo.FullName, oldDllPath, MoveFileFlags.ReplaceExisting) || !NativeMethods.MoveFileEx(oldDllPath, null, MoveFileFlags.DelayUntilReboot))
                                            {
                                                RaiseControlEvent("INSTALL ERROR: Could Not Schedule Delete Of Incinerator DLL On Reboot", 0);
                                            }
                                        }
                                        else
                                        {
                                            InstallTools.DeleteFile(fileInfo.FullName, false);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    RaiseControlEvent(string.Format("INSTALL Unknown Exception Replacing Incinerator DLL: {0}", ex.StackTrace), 0);
                                }
                            }
                            //Write the file out...
                            try
                            {
                                //Compute a start hash based on the data directly from memory stream
                                sha = new SHA256Managed();
                                // The expected hash comes from the in-memory bytes and is
                                // formatted as uppercase hex, two characters per byte, so a
                                // 32-byte SHA-256 gives 64 characters.
                                byte[] hash = sha.ComputeHash(StreamData);
                                StringBuilder sb = new StringBuilder(2 * hash.Length);

                                foreach (byte b in hash)
                                {
                                    sb.AppendFormat("{0:X2}", b);
                                }
                                sha.Clear();
                                sha.Dispose();

                                //Now write the file to disk
                                string configProductHash = sb.ToString();
                                string configFilePath = fileInfo.FullName;
                                // OpenOrCreate does not truncate: if a longer file already exists,
                                // its tail bytes remain after the write, the read-back hash then
                                // differs, and the file is deleted and rewritten on the next pass.
                                using (FileStream file = new FileStream(configFilePath, FileMode.OpenOrCreate))
                                {
                                    file.Write(StreamData, 0, StreamData.Length);
                                    file.Flush();

                                    // Progress is 90 percent of the share of entries visited, e.g.
                                    // entry 45 of 100 gives (int)(90 * 0.45) = 40; the final 100
                                    // comes from the completion event. ToArray copies the entry
                                    // list on each call.
                                    DebugMessages = (int)(90 * ((double)FilesWritten / (double)zipArchive.Entries.ToArray().Length));
                                    RaiseControlEvent(string.Format("INSTALL Copied File: {0}", configFilePath), DebugMessages);
                                    // Marks success for the loop condition; a hash mismatch below
                                    // can reset it and reopen the loop.
                                    currentAttempt = maxRetries;
                                }

                                // appdb.idb also gets a second copy in the ProgramData common
                                // folder; only the first copy at configFilePath is hash-checked.
                                if (fileInfo.FullName.ToLower().EndsWith("appdb.idb"))
                                {
                                    writeFilePath = System.IO.Path.Combine(SMuD_CommonFolder.FullName, writeFileName);
                                    fileInfo = new System.IO.FileInfo(writeFilePath);

                                    using (FileStream file = new FileStream(writeFilePath, FileMode.OpenOrCreate))
                                    {
                                        file.Write(StreamData, 0, StreamData.Length);
                                        file.Flush();

                                        DebugMessages = (int)(90 * ((double)FilesWritten / (double)zipArchive.Entries.ToArray().Length));
                                        RaiseControlEvent(string.Format("INSTALL Copied File: {0}", writeFilePath), DebugMessages);
                                        currentAttempt = maxRetries;
                                    }
                                }

                                //Pull the file back off of disk and check the hash again....
                                string freshHash;
                                // FileMode.Open re-reads the file just written through a buffered
                                // stream, so the check compares what is now on disk against the
                                // buffered bytes.
                                using (FileStream stream = new FileStream(configFilePath, FileMode.Open))
                                {
                                    using (BufferedStream bStream = new BufferedStream(stream))
                                    {
                                        sha = new SHA256Managed();
                                        hash = sha.ComputeHash(bStream);
                                        sb = new StringBuilder(2 * hash.Length);

                                        foreach (byte b in hash)
                                        {
                                            sb.AppendFormat("{0:X2}", b);
                                        }
                                        sha.Clear();
                                        sha.Dispose();
                                        //This is the extracted hash's value...
                                        freshHash = sb.ToString();
                                    }
                                }

                                // Ordinal comparison of the two uppercase hex digests.
                                if (freshHash != configProductHash)
                                {
                                    RaiseControlEvent(string.Format("INSTALL File Did Not Match Expected Contents: {0}", configFilePath));
                                    RaiseControlEvent(string.Format("INSTALL Reattempting Copy Of: {0}", configFilePath));
                                    InstallTools.DeleteFile(configFilePath, false);
                                    // Resetting currentAttempt reopens the loop after a success,
                                    // and the delete makes the next pass create the file afresh.
                                    // Telemetry is sent once, when the third mismatch ends the
                                    // loop.
                                    currentAttempt = 0;
                                    if (++currentFailure >= maxRetries)
                                        Command.RecordTelemetryEvent("FAILUREINSTALL", string.Format("Failuring Writing To File: {0}", configFilePath), "", false, false);
                                }
                                else
                                {
                                    RaiseControlEvent(string.Format("INSTALL CRC Verified: {0}", configFilePath));
                                }
                            }
                            catch (IOException eX)
                            {
                                // The trailing 0 is the debug level, lower than the default 10
                                // that most messages use.
                                RaiseControlEvent(string.Format("IO Exception: {0}", eX), 0, 0);

                                // Font files (.ttf) are not retried after an IO error; the loop
                                // ends for that entry.
                                if (!fileInfo.FullName.ToLower().EndsWith("ttf"))
                                {

                                    RaiseControlEvent(string.Format("INSTALL Problem Writing To File: {0}\n{1}", fileInfo.FullName, eX));
                                    List<Process> processRunning = new List<Process>();

                                    //Lets take a balasting shot with lock file...
                                    foreach (Process proc in InstallerCommon.ProcessManager.WhoIsLocking(fileInfo.FullName))
                                    {
                                        // Processes reported as holding the file are killed before
                                        // the retry; one pass counts as one attempt however many
                                        // processes are killed.
                                        InstallerCommon.ProcessManager.localProcessKill(proc);
                                        RaiseControlEvent(string.Format("INSTALL Killed Process: {0}", proc.ProcessName));
                                    }

                                    // Three lock failures end the loop without telemetry, unlike
                                    // hash failures.
                                    currentAttempt++;
                                }
                                else
                                {
                                    currentAttempt = maxRetries;
                                }
                            }
                            catch (UnauthorizedAccessException eU)
                            {
                                // Access-denied failures take the same kill-and-retry path as IO
                                // errors, and here font files are included.
                                RaiseControlEvent(string.Format("UnauthorizedAccess Exception: {0}", eU), 0, 0);
                                RaiseControlEvent(string.Format("INSTALL Problem Writing To File: {0}\n{1}", fileInfo.FullName, eU));
                                List<Process> processRunning = new List<Process>();

                                //Lets take a balasting shot with lock file...
                                foreach (Process proc in InstallerCommon.ProcessManager.WhoIsLocking(fileInfo.FullName))
                                {
                                    InstallerCommon.ProcessManager.localProcessKill(proc);
                                    RaiseControlEvent(string.Format("INSTALL Killed Process: {0}", proc.ProcessName));
                                }

                                currentAttempt++;
                            }
                            catch (Exception eE)
                            {
                                // Other exceptions are reported with the stack trace only.
                                RaiseControlEvent(string.Format("INSTALL Unknown File Exception: {0}", eE.StackTrace), 0);
                            }
                        }
                    }
                    finally
                    {
                        // wrap up
                        if (writeFileStream != null)
                            writeFileStream.Dispose();
                    }
                }
            }

            // Icon path for the uninstall entry, pointing at an icon expected among the extracted
            // files.
            string Icon = Path.Combine(InstallationTarget, @"SOLLATIA.ico");

            //Duplicate this application into the install director again in this
            // new image
            try
            {
                // Relative FileInfo, resolved against the current working directory, so only
                // pending operations for bootstrap.exe in that directory, or on that directory
                // itself, are cleared.
                ClearFromPendingRenameOperations(new FileInfo("bootstrap.exe"));
                string Dest = Path.Combine(InstallationTarget, "bootstrap.exe");
                // The running executable is copied by reading all its bytes and writing them to
                // the target, replacing any existing bootstrap.exe there; this copy is what the
                // uninstall entry's UninstallString launches.
                byte[] fileData = System.IO.File.ReadAllBytes(CurrentExecutable);
                System.IO.File.WriteAllBytes(Dest, fileData);
                RaiseControlEvent(string.Format("INSTALL Copied File: {0}", Dest), DebugMessages++);
            }
            catch (Exception e)
            {
                RaiseControlEvent(string.Format("INSTALL Unknown Exception Writing Bootstrap/Icon: {0}\r\n{1}", e.Message, e.StackTrace), 0);
            }

            //Write the branding ids unless they are already set
            RegistryKey BrandingKey = null;
            try
            {
                // Branding values go to the base key in the default view, while the locale below
                // goes to the 32-bit view, so in a 64-bit process they land in different keys.
                BrandingKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default).OpenSubKey("SOFTWARE\\Selsarex", true);
                if (BrandingKey == null)
                {
                    BrandingKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default).CreateSubKey("SOFTWARE\\Selsarex", RegistryKeyPermissionCheck.ReadWriteSubTree);
                }
                if (BrandingKey != null)
                {
                    // Only eeci is tested: if it exists, epi is left alone even when missing; if
                    // not, both are written in lower case from Command.Brand.
                    if ((string)BrandingKey.GetValue("eeci") == null)
                    {
                        RaiseControlEvent(string.Format("INSTALL Setting EcommID As: {0}", Command.Brand.EcommID.ToLower()), DebugMessages++);
                        BrandingKey.SetValue("eeci", Command.Brand.EcommID.ToLower(), RegistryValueKind.String);
                        RaiseControlEvent(string.Format("INSTALL Setting ProductID As: {0}", Command.Brand.ProductID.ToLower()), DebugMessages++);
                        BrandingKey.SetValue("epi", Command.Brand.ProductID.ToLower(), RegistryValueKind.String);
                    }
                    else
                    {
                        RaiseControlEvent(string.Format("INSTALL EcommID And ProductID Are Already Set, Leaving Them As Is"), 0);
                    }
                }
            }
            catch (Exception eB)
            {
                RaiseControlEvent(string.Format("Exception Setting Branding Registry: {0}\r\n{1}", eB.Message, eB.StackTrace), 0);
            }

            //Initialize the serial key when one was given
            try
            {
                // Double quotes are stripped from the key before it is wrapped in quotes, so the
                // argument stays one quoted token.
                if (Command.InitializationKey != null)
                {
                    InstallTools.ExecuteProcess(Path.Combine(InstallationTarget, "sollatia.exe"), string.Format("-k \"{0}\"", Command.InitializationKey.Replace("\"", "")), true, 25, ProcessWindowStyle.Hidden);
                    RaiseControlEvent(string.Format("INSTALL Initializing Serial Key"), DebugMessages++);
                }
            }
            catch (Exception eK)
            {
                RaiseControlEvent(string.Format("Exception Setting Serial Key: {0}\r\n{1}", eK.Message, eK.StackTrace), 0);
            }

            //Register ToolKit.exe (added topmost to its registered binaries now)
            RaiseControlEvent(string.Format("INSTALL Registering ToolKit.exe"), 0);
            // Registration runs after extraction and the serial key step, since it needs the
            // extracted toolkit.exe.
            InstallTools.ExecuteProcess(Path.Combine(InstallationTarget, @"toolkit.exe"), @"/regserver", true, 8, ProcessWindowStyle.Hidden);

            // Add to "Programs and Features" via registry
            string BaseuninstallsRegPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
            // The current-user uninstall key is opened writable and created if missing, while the
            // product entry itself is written under HKLM below.
            RegistryKey CUhive = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            RegistryKey CUuninstallskey = CUhive.OpenSubKey(BaseuninstallsRegPath, true);

            //Create the HKCU uninstall key if it is missing
            if (CUuninstallskey == null)
            {
                RaiseControlEvent(string.Format("INSTALL Created HKCU Uninstall Registry"), 0);
                CUuninstallskey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
                CUuninstallskey = CUuninstallskey.CreateSubKey(BaseuninstallsRegPath, RegistryKeyPermissionCheck.ReadWriteSubTree);

            }
            
            //Create an uninstaller key
            long DirSize = InstallTools.DirSize(new DirectoryInfo(InstallationTarget)) / 1024;

            RegistryKey BaseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
            RegistryKey uninstallsKey = BaseKey.OpenSubKey(BaseuninstallsRegPath, true);
            RaiseControlEvent(string.Format("INSTALL Creating Uninstall Registry Entry"), 0);
            // CreateSubKey opens the key when it already exists, so reinstalling overwrites the
            // same entry's values; this GUID is the one Upgrade and Uninstall remove.
            RegistryKey SOLLATIAUninstaller = uninstallsKey.CreateSubKey("{36896A40-D958-486B-8A43-31A41E129FE2}");
            SOLLATIAUninstaller.SetValue("DisplayName", "Selsarex Utilities Premium", RegistryValueKind.String);
            SOLLATIAUninstaller.SetValue("Publisher", "CalbeVik", RegistryValueKind.String);
            SOLLATIAUninstaller.SetValue("InstallLocation", InstallationTarget, RegistryValueKind.String);
            // The uninstall list reads EstimatedSize as kilobytes, hence the division by 1024
            // above.
            SOLLATIAUninstaller.SetValue("EstimatedSize", DirSize, RegistryValueKind.DWord);
            if (Command.Locale != null)
            {
                SOLLATIAUninstaller.SetValue("InstallLanguage", Command.Locale.Name, RegistryValueKind.String);
            }
            // Path.Combine appends the switches to the path unquoted, e.g. C:\P\X gives
            // C:\P\X\Bootstrap.exe -g -x; per PrintHelp, -g starts the GUI and -x uninstalls.
            SOLLATIAUninstaller.SetValue("UninstallString", Path.Combine(InstallationTarget, "Bootstrap.exe -g -x"), RegistryValueKind.String);
            SOLLATIAUninstaller.SetValue("DisplayVersion", Version.SOLLATIA, RegistryValueKind.String);
            SOLLATIAUninstaller.SetValue("DisplayIcon", Icon, RegistryValueKind.String);

            string ExecutableFile = Path.Combine(InstallationTarget, "SOLLATIA.exe");
            // Shortcut target and icon point into the install folder, so they need the extracted
            // SOLLATIA.exe and SOLLATIA.ico.
            InstallShortcut("Selsarex Utilities Premium", "Selsarex Utilities Premium", ExecutableFile, null, Path.Combine(InstallationTarget, "SOLLATIA.ico"));


            if (Command.Locale != null)
            {
                try
                {
                    // Runs only when a locale is set; the same key also records the install folder
                    // as ActiveBridgePath.
                    RegistryKey SOLLATIA32VLOCALE = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    RegistryKey AdvancedLocaleKey = SOLLATIA32VLOCALE.OpenSubKey("SOFTWARE\\Selsarex", true);
                    if (AdvancedLocaleKey == null)
                    {
                        AdvancedLocaleKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).CreateSubKey("SOFTWARE\\Selsarex", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    }
                    if (AdvancedLocaleKey != null)
                    {
                        RaiseControlEvent(string.Format("INSTALL Setting Installation Locale To: {0}", Command.Locale.RegistryCode));
                        AdvancedLocaleKey.SetValue("Locale", Command.Locale.RegistryCode, RegistryValueKind.String);
                        AdvancedLocaleKey.SetValue("ActiveBridgePath", InstallationTarget, RegistryValueKind.String);

                    }
                }
                catch (Exception e)
                {
                    RaiseControlEvent(string.Format("Exception Setting Locale Registry: {0}\r\n{1}", e.Message, e.StackTrace), 0);
                }
            }

            // Waits until an explorer process exists, starting explorer.exe and sleeping two
            // seconds per pass; each pass also bumps the progress value.
            while (Process.GetProcessesByName("explorer").Length == 0)
            {
                RaiseControlEvent(string.Format("INSTALL Restarting Explorer"), DebugMessages++);
                Process.Start("explorer.exe");
                Thread.Sleep(2000);
            }

            RaiseControlEvent(string.Format("INSTALL Selsarex Utilities Premium {0} Complete! Finishing Background Tasks...", Version.SOLLATIA), 100);
            return 0;
        }

        public void ClearFromPendingRenameOperations(FileInfo file)
        {
            // Removes pairs from the boot-time PendingFileRenameOperations list whose source
            // contains the file's path or equals its folder, comparing in lower case, and writes
            // the list back only if something was removed.
            try
            {
                int removeCount = 0;
                List<string> alreadyRemovingTarget = new List<string>();

                RegistryKey sessionManagerKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default).OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager", true);
                if (sessionManagerKey != null)
                {

                    // The value is a flat multi-string of source and destination pairs; a missing
                    // value gives null and nothing is done.
                    string[] pendingFileRenameOperations = (string[])sessionManagerKey.GetValue("PendingFileRenameOperations");
                    if (pendingFileRenameOperations != null && pendingFileRenameOperations.Length > 0)
                    {
                        List<string> tempList = new List<string>(pendingFileRenameOperations);
                        // Steps two at a time; with an odd-length list the last destination read
                        // goes out of range, and the catch reports it without writing back.
                        for (int count = 0; count < pendingFileRenameOperations.Length; count++, count++)
                        {
                            //We want to find where the file to be renameed was deleted
                            var sourcePath = pendingFileRenameOperations[count];
                            var destinationPath = pendingFileRenameOperations[count + 1];

                            // Contains rather than equality lets entries with a path prefix such
                            // as \??\ still match. A source already seen in an earlier kept pair
                            // also matches, so later pairs repeating that source are removed.
                            if (sourcePath.ToLower().Contains(file.FullName.ToLower()) || sourcePath.ToLower().Equals(file.Directory.FullName.ToLower()) || alreadyRemovingTarget.Contains(sourcePath.ToLower()))
                            {
                                RaiseControlEvent(string.Format("INSTALL Found Filename In Pending File Operations, Cleaning up {0}", file.FullName));
                                // Indices shift by two for each removed pair, so count -
                                // removeCount maps the original index into tempList; e.g. matches
                                // at original 2 and then 4 both remove at index 2.
                                tempList.RemoveAt(count - removeCount);
                                tempList.RemoveAt(count - removeCount);
                                removeCount += 2;
                            }
                            else
                            {
                                alreadyRemovingTarget.Add(sourcePath.ToLower());
                            }
                        }

                        if (removeCount > 0)
                        {
                            // Written back as MultiString so the boot-time reader sees the same
                            // value kind.
                            sessionManagerKey.SetValue("PendingFileRenameOperations", tempList.ToArray(), RegistryValueKind.MultiString);
                        }
                    }
                }





            }
            catch (Exception e)
            {
                RaiseControlEvent(string.Format("INSTALL Exception clearing file from Pending File Operations: {0}\n{1}", file.FullName, e));
            }
        }

        /// <summary>
        /// Writes a shortcut in the system to the currently detected desktop
        /// </summary>
        public void InstallShortcut(string ShortcutFileName, string ShortcutName, string ShortcutPath, string Args = null, string IconPath = null)
        {

            // Writes the same .lnk to the current user's desktop and to a Programs subfolder of
            // the all-users Start Menu, each in its own try so one failure does not stop the
            // other.
            RaiseControlEvent(string.Format("INSTALL Writing Desktop Shortcut"), 0);
            //Obtain the current desktop path
            string DesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

            try
            {
                // CreateShortcut loads an existing .lnk at that path or starts a new one, and Save
                // overwrites it with the new target.
                IWshShortcut Shortcut = (IWshShortcut)new WshShell().CreateShortcut(DesktopPath + "\\" + ShortcutFileName + ".lnk");
                Shortcut.Description = ShortcutName;
                Shortcut.TargetPath = ShortcutPath;
                Shortcut.Arguments = Args;
                if (IconPath != null)
                    Shortcut.IconLocation = IconPath;
                Shortcut.Save();
            }
            catch (Exception eX)
            {
                RaiseControlEvent(string.Format("ERROR  Writing Desktop Shortcut: {0}\n{1}", eX, eX.StackTrace), 0);
            }


            RaiseControlEvent(string.Format("INSTALL Writing Start Menu Shortcut"), 0);

            try
            {
                // Common Start Menu, so this folder is shared by all users of the machine; it is
                // created when absent.
                var programsFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "Programs", "CalbeVik");

                if (!Directory.Exists(programsFolderPath))
                {
                    Directory.CreateDirectory(programsFolderPath);
                }

                IWshShortcut startMenuShortcut = (IWshShortcut)new WshShell().CreateShortcut(programsFolderPath + "\\" + ShortcutFileName + ".lnk");
                startMenuShortcut.Description = ShortcutName;
                startMenuShortcut.TargetPath = ShortcutPath;
                startMenuShortcut.Arguments = Args;
                if (IconPath != null)
                    startMenuShortcut.IconLocation = IconPath;
                startMenuShortcut.Save();


            }
            catch (Exception eX)
            {
                RaiseControlEvent(string.Format("ERROR  Writing Start Menu Shortcut: {0}\n{1}", eX, eX.StackTrace), 0);
            }
        }

        /// <summary>
        /// Sends a message to each ControlEvent handler asynchronously, giving each its own
        /// ControlEventArgs, then sleeps 1 ms; it returns without waiting for handlers to finish.
        /// DebugLevel defaults to 10, and several exception reports pass 3.
        /// </summary>
        public void RaiseControlEvent(string DisplayString, int PercentDone = 0, int DebugLevel = 10)
        {
            if (ControlEvent != null)
            {
                // The invocation list is walked because BeginInvoke works only on a delegate with
                // a single target.
                Delegate[] delegateList = ControlEvent.GetInvocationList();
                for (int i = 0; i < delegateList.Count(); i++)
                {
                    EventHandler<ControlEventArgs> cee = (EventHandler<ControlEventArgs>)delegateList[i];
                    ControlEventArgs ratt = new ControlEventArgs(DisplayString, PercentDone, DebugLevel);
                    //YIELD TO CONTROL THREAD
                    cee.BeginInvoke(this, ratt, new AsyncCallback(EndAsyncEvent), null);
                }
            }
            //YIELD TO MONITORED THREAD
            Thread.Sleep(1);
        }

        private void EndAsyncEvent(IAsyncResult iar)
        {
            // Callback for each BeginInvoke: recovers the handler from the AsyncResult and calls
            // EndInvoke, which rethrows any exception the handler threw; that exception is then
            // reported as a new event.
            EventHandler<ControlEventArgs> d = (EventHandler<ControlEventArgs>)((AsyncResult)iar).AsyncDelegate;
            try
            {
                d.EndInvoke(iar);
            }
            catch (Exception ex)
            {
                RaiseControlEvent(string.Format("EndAsyncEvent Exception: {0}", ex), 0, 3);
            }
        }

        /// <summary>
        /// Flag values for the MoveFileEx dwFlags parameter; they can be combined with |, though
        /// this code passes ReplaceExisting or DelayUntilReboot alone.
        /// </summary>
        [Flags]
        internal enum MoveFileFlags
        {
            None = 0,
            ReplaceExisting = 1,
            CopyAllowed = 2,
            /// <summary>
            /// With a null new name, DelayUntilReboot queues the path for deletion at the next boot
            /// through the PendingFileRenameOperations value that ClearFromPendingRenameOperations
            /// edits.
            /// </summary>
            DelayUntilReboot = 4,
            WriteThrough = 8,
            CreateHardlink = 16,
            FailIfNotTrackable = 32
        }

        internal static class NativeMethods
        {
            /// <summary>
            /// SetLastError lets a caller read the Win32 error with Marshal.GetLastWin32Error after
            /// a false return; CharSet.Unicode selects the wide-character MoveFileExW entry point.
            /// </summary>
            [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
            public static extern bool MoveFileEx(string lpExistingFileName, string lpNewFileName, MoveFileFlags dwFlags);
        }
    }
}
