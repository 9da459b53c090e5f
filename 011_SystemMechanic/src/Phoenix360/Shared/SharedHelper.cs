/*
 * Locates an installed core program and provides helpers around it. The static constructor reads
 * the program's executable path from the 32-bit view of the local-machine registry, and falls back
 * to a Program Files path when the value is missing or shorter than four characters. The
 * assembly-resolve handler loads referenced assemblies by simple name from that path's directory.
 * The locale helper reads from the same registry key, and IsAppRunning uses a named mutex as a
 * single-instance check.
 */
using Microsoft.Win32;
using System;
using System.Reflection;
using System.Threading;

namespace Phoenix360.Shared
{
    public static class SharedHelper
    {
        /// <summary>
        /// Keeps the mutex created by IsAppRunning referenced for the rest of the process.
        /// </summary>
        static Mutex _mx;
        public static string ActiveCorePath;
        public static string ActiveCoreRegPath;
        static SharedHelper()
        {
            ActiveCorePath = "";
            ActiveCoreRegPath = @"SOFTWARE\Melterio Ltd\aszMarkup";
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey subKey = baseKey.OpenSubKey(ActiveCoreRegPath))
                    {
                        if (subKey != null)
                        {
                            ActiveCorePath = (string)subKey?.GetValue("CoreLocation");
                        }
                    }
                }
            }
            catch { }
            // A value under four characters is treated as unusable, so "C:" also falls back to the
            // default path.
            if (string.IsNullOrEmpty(ActiveCorePath) || ActiveCorePath.Length < 4)
            {
                if (Environment.Is64BitProcess)
                {
                    ActiveCorePath = Environment.ExpandEnvironmentVariables(@"%programfiles(x86)%\Stellarsoft\aszMarkup\aszMarkup.exe");
                }
                else
                {
                    ActiveCorePath = Environment.ExpandEnvironmentVariables(@"%programfiles%\Stellarsoft\aszMarkup\aszMarkup.exe");
                }
            }
        }

        /// <summary>
        /// Returns true when a mutex named appGuid already exists; if opening it fails for any
        /// reason, creates and owns one under that name and returns false.
        /// </summary>
        public static bool IsAppRunning(string appGuid)
        {
            try
            {
                Mutex.OpenExisting(appGuid);                
            }
            catch
            {
                _mx = new Mutex(true, appGuid);
                return false;
            }
            return true;
        }

        public static Assembly AppResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly result = null;
            string execPath = ActiveCorePath;
            Assembly thisAssembly = Assembly.GetExecutingAssembly();
            AssemblyName[] refAssemblies = thisAssembly.GetReferencedAssemblies();
            foreach (AssemblyName assemblyName in refAssemblies)
            {
                if (assemblyName.FullName.Split(',')[0] == args.Name.Split(',')[0])
                {
                    // On a match the path becomes the core's directory plus the simple name and
                    // ".dll"; with no match, the load is attempted on the core executable path
                    // itself.
                    execPath = System.IO.Path.GetDirectoryName(execPath);
                    if (!execPath.EndsWith("\\")) execPath += "\\";
                    execPath += args.Name.Split(',')[0] + ".dll";
                    break;
                }
            }
            try
            {
                result = Assembly.LoadFrom(execPath);
            }
            catch
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Returns the "locale" value, or an empty string when the key is absent or reading fails.
        /// </summary>
        public static string GeInstalledLocale()
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey subKey = baseKey.OpenSubKey(ActiveCoreRegPath, false))
                    {
                        if (subKey != null)
                            return (string)subKey.GetValue("locale");
                    }
                }
            }
            catch
            { }
            return "";
        }
    }    
}
