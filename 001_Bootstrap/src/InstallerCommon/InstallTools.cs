/*
 * The installer's file, registry, shortcut and process helpers (the installer's InstallerCommon
 * assembly, which the tree lacks; built into Bootstrap). Registry paths are under HKEY_LOCAL_MACHINE
 * and are handled in both the 32-bit and the default view, as Control's own registry code does.
 * Each step reports through the handler that Control hands in.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace InstallerCommon
{
    /// <summary>
    /// Cleanup and launch steps for the installer: it deletes registry keys and values, files,
    /// shortcuts and folder trees, sums folder sizes, and starts processes or brings them to the
    /// front. Each registry helper works on the two LocalMachine views from Views, one after the
    /// other, with its own try block per view, so a failure in the 32-bit view is reported and the
    /// default view is still tried. Most failures are caught and reported at debug level 3, and
    /// routine steps at level 10. Call InitializeEventHandler before the other methods, or their
    /// messages go nowhere.
    /// </summary>
    public class InstallTools
    {
        /// <summary>
        /// Raise is the only caller and always passes 0 for PercentDone, so progress is never
        /// reported through this handler.
        /// </summary>
        public delegate void ControlEventHandler(string DisplayString, int PercentDone, int DebugLevel);

        /// <summary>Install, Upgrade or Uninstall, set by Control before each run.</summary>
        public static string InstallMode = "Install";

        /// <summary>
        /// Stays null until InitializeEventHandler runs, and Raise drops every message while it is
        /// null.
        /// </summary>
        private ControlEventHandler _raise;

        public void InitializeEventHandler(ControlEventHandler handler)
        {
            _raise = handler;
        }

        private void Raise(string text, int debugLevel = 10)
        {
            _raise?.Invoke(text, 0, debugLevel);
        }

        /// <summary>
        /// The product package (a zip of the files to install) embedded in Bootstrap's resources.
        /// </summary>
        public static byte[] GetSOLLATIAResource()
        {
            // Returns null when no such entry exists, and throws InvalidCastException if the entry
            // is not a byte array.
            return (byte[])Bootstrap.Properties.Resources.ResourceManager.GetObject("SOLLATIA");
        }

        private static RegistryKey[] Views()
        {
            // The 32-bit view comes first. When the process's default view is already the 32-bit
            // one, both entries open the same hive, so each step runs twice on the same key. The
            // delete calls pass false for "throw on missing", so that second pass does nothing.
            return new RegistryKey[] { RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32), RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default) };
        }

        public void RemoveLegacyUninstallEntryProduct(string productKey)
        {
            // For example, productKey "K" removes the whole key Uninstall\K, with its subkeys,
            // from both views.
            DeleteRegistries(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\" + productKey);
        }

        public void DeleteRegistries(string path)
        {
            foreach (RegistryKey hive in Views())
            {
                try
                {
                    // With false, a key that is already absent is not an error. Access-denied and
                    // similar errors land in the catch, and the loop goes on to the next view.
                    hive.DeleteSubKeyTree(path, false);
                }
                catch (Exception e)
                {
                    Raise(string.Format("{0} Exception Deleting Registry {1}: {2}", InstallMode, path, e.Message), 3);
                }
            }
        }

        public void DeleteRegistryValue(string path, string name)
        {
            foreach (RegistryKey hive in Views())
            {
                try
                {
                    // The key is opened writable so a value can be deleted. It is null when the
                    // key does not exist in this view, and the null-conditional call then skips
                    // the delete.
                    using (RegistryKey key = hive.OpenSubKey(path, true))
                    {
                        // With false, a value that is already absent raises no exception.
                        key?.DeleteValue(name, false);
                    }
                }
                catch (Exception e)
                {
                    Raise(string.Format("{0} Exception Deleting Registry Value {1}\\{2}: {3}", InstallMode, path, name, e.Message), 3);
                }
            }
        }

        public void DeleteRegistryIfEmpty(string path)
        {
            foreach (RegistryKey hive in Views())
            {
                try
                {
                    bool empty;
                    using (RegistryKey key = hive.OpenSubKey(path))
                    {
                        // A missing key counts as not empty, so nothing is deleted for it.
                        empty = key != null && key.ValueCount == 0 && key.SubKeyCount == 0;
                    }
                    // The key is closed before the delete. DeleteSubKey, unlike DeleteSubKeyTree,
                    // refuses a key that still has subkeys, so only a key that was really empty
                    // can go.
                    if (empty)
                        hive.DeleteSubKey(path, false);
                }
                catch (Exception e)
                {
                    Raise(string.Format("{0} Exception Deleting Registry {1}: {2}", InstallMode, path, e.Message), 3);
                }
            }
        }

        public void DeleteDesktopShortcuts(string shortcutName)
        {
            // Covers both the current user's desktop and the all-users desktop. A missing link in
            // either place is silently skipped.
            DeleteFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), shortcutName + ".lnk"), false);
            DeleteFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), shortcutName + ".lnk"), false);
        }

        /// <summary>
        /// Removes the product's shortcut from the Start Menu folder that Control.InstallShortcut
        /// writes into, and that folder once it is empty.
        /// </summary>
        public void DeleteStartMenuShortcuts()
        {
            DirectoryInfo programsFolder = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), "Programs", "CalbeVik"));
            DeleteFile(Path.Combine(programsFolder.FullName, "Selsarex Utilities Premium.lnk"), false);
            // The folder goes only when nothing else is left in it. With depth 0 and deleteRoot
            // true, RecursiveDelete removes just this folder.
            if (programsFolder.Exists && programsFolder.GetFileSystemInfos().Length == 0)
                RecursiveDelete(programsFolder, 0, true, false);
        }

        public void DeleteFile(string path, bool throwOnError)
        {
            try
            {
                if (File.Exists(path))
                {
                    // Clearing the attributes first keeps File.Delete from failing on read-only,
                    // hidden or system files.
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.Delete(path);
                    // Nothing is reported when the file did not exist, and that case counts as
                    // success.
                    Raise(string.Format("{0} Deleted File: {1}", InstallMode, path));
                }
            }
            catch (Exception e)
            {
                Raise(string.Format("{0} Could Not Delete File {1}: {2}", InstallMode, path, e.Message), 3);
                // The bare throw rethrows the original exception with its stack trace, after the
                // failure has already been reported.
                if (throwOnError)
                    throw;
            }
        }

        /// <summary>
        /// Deletes the folder's files and subfolders; the folder itself goes when deleteRoot is set
        /// (subfolders always go). force clears read-only attributes first.
        /// </summary>
        public void RecursiveDelete(DirectoryInfo folder, int depth, bool deleteRoot, bool force)
        {
            if (!folder.Exists)
                return;
            // Subfolders are handled first, with deleteRoot true and depth + 1. Each one is
            // emptied before its own non-recursive Delete, which would fail on a folder that still
            // holds anything.
            foreach (DirectoryInfo sub in folder.GetDirectories())
                RecursiveDelete(sub, depth + 1, true, force);
            foreach (FileInfo file in folder.GetFiles())
            {
                if (force)
                    file.Attributes = FileAttributes.Normal;
                DeleteFile(file.FullName, false);
            }
            // Example: a call with depth 0 and deleteRoot false empties the folder but keeps it.
            // At depth 1 and below, the folder is always removed.
            if (depth > 0 || deleteRoot)
            {
                try
                {
                    // If any file or subfolder could not be removed, this call fails and is
                    // reported. Each parent folder above it then fails the same way.
                    folder.Delete(false);
                    Raise(string.Format("{0} Removed Folder: {1}", InstallMode, folder.FullName));
                }
                catch (Exception e)
                {
                    Raise(string.Format("{0} Could Not Remove Folder {1}: {2}", InstallMode, folder.FullName, e.Message), 3);
                }
            }
        }

        public long DirSize(DirectoryInfo folder)
        {
            long size = 0;
            // A missing folder counts as 0 bytes. An unreadable subfolder throws out of the whole
            // call, because nothing here catches exceptions.
            if (!folder.Exists)
                return 0;
            foreach (FileInfo file in folder.GetFiles())
                size += file.Length;
            foreach (DirectoryInfo sub in folder.GetDirectories())
                size += DirSize(sub);
            return size;
        }

        /// <summary>
        /// Starts the program; with wait set, waits up to timeoutSeconds for it to end. Returns the
        /// process, or null when it could not be started.
        /// </summary>
        public Process ExecuteProcess(string fileName, string arguments, bool wait, int timeoutSeconds, ProcessWindowStyle windowStyle)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(fileName, arguments);
                info.WindowStyle = windowStyle;
                // A hidden window style also sets CreateNoWindow, so console programs open no
                // console window.
                info.CreateNoWindow = windowStyle == ProcessWindowStyle.Hidden;
                // With shell execute off, fileName must name an executable. A document or URL
                // fails here, is reported, and comes back as null.
                info.UseShellExecute = false;
                Raise(string.Format("{0} Executing: {1} {2}", InstallMode, fileName, arguments));
                Process p = Process.Start(info);
                // The timeout is given in milliseconds, so 30 seconds becomes 30000. A timeout is
                // only reported: the process keeps running and is still returned to the caller.
                if (wait && p != null && !p.WaitForExit(timeoutSeconds * 1000))
                    Raise(string.Format("{0} Timed Out Waiting For: {1}", InstallMode, fileName), 3);
                return p;
            }
            catch (Exception e)
            {
                Raise(string.Format("{0} Could Not Execute {1}: {2}", InstallMode, fileName, e.Message), 3);
                return null;
            }
        }

        /// <summary>
        /// The native call that the public SetForegroundWindow(Process) overload below uses.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public void SetForegroundWindow(Process p)
        {
            try
            {
                // A process that has exited is skipped. A process with no main window has a zero
                // handle, and the call's false result is ignored.
                if (p != null && !p.HasExited)
                    SetForegroundWindow(p.MainWindowHandle);
            }
            catch (Exception e)
            {
                Raise(string.Format("{0} Could Not Bring Window To Front: {1}", InstallMode, e.Message), 3);
            }
        }
    }
}
