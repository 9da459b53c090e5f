/*
 * The embedded web browser (the Internet Explorer control) that the suite's pages run in: its
 * emulation version and the per-program setting that makes the control use it.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace talnenia.Common
{
    public static class BrowserHelper
    {
        private const string EmulationKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";

        /// <summary>Whether a process of each browser runs now (its cleanup can't touch files in use).</summary>
        public static bool IsChromeRunning => Process.GetProcessesByName("chrome").Length > 0;
        public static bool IsFireFoxRunning => Process.GetProcessesByName("firefox").Length > 0;
        public static bool IsIERunning => Process.GetProcessesByName("iexplore").Length > 0;
        public static bool IsSafariRunning => Process.GetProcessesByName("Safari").Length > 0;
        public static bool IsOperaRunning => Process.GetProcessesByName("opera").Length > 0;

        /// <summary>The emulation value of the installed Internet Explorer (major version x 1000, e.g. 11000); 0 when unknown.</summary>
        public static int GetEmbVersion()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
                {
                    string version = (key?.GetValue("svcVersion") ?? key?.GetValue("Version")) as string;
                    int major;
                    if (!string.IsNullOrEmpty(version) && int.TryParse(version.Split('.')[0], out major))
                        return major * 1000;
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log("GetEmbVersion failed.", ex);
            }
            return 0;
        }

        /// <summary>Makes the browser control in this program emulate the installed Internet Explorer.</summary>
        public static void FixBrowserVersion()
        {
            int version = GetEmbVersion();
            if (version <= 0)
                return;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(EmulationKey))
                    key?.SetValue(Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName), version, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                CommonUtil.Log("FixBrowserVersion failed.", ex);
            }
        }
    }
}
