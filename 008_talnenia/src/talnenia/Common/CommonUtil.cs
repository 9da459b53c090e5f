/*
 * Helpers that every part of the suite shares: the application log and the name of the method
 * that logs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace talnenia.Common
{
    public static class CommonUtil
    {
        private static readonly object logLock = new object();

        /// <summary>The name of the method that calls this one.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentMethodName()
        {
            var method = new StackFrame(1).GetMethod();
            return method == null ? string.Empty : method.DeclaringType?.Name + "." + method.Name;
        }

        public static void Log(string message)
        {
            Log(message, string.Empty, string.Empty);
        }

        public static void Log(string message, Exception ex)
        {
            Log(message, ex?.ToString(), string.Empty);
        }

        /// <summary>Appends one line to the application log; a log that can't be written is skipped.</summary>
        public static void Log(string message, string detail, string source)
        {
            try
            {
                lock (logLock)
                {
                    string file = AppProperties.Instance.AppLogFile;
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.AppendAllText(file, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2} {3}{4}", DateTime.Now, source, message, detail, Environment.NewLine));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Has the form of Controller.ExternalLogger.</summary>
        public static int ExternalLog(string message, int category, int priority)
        {
            Log(message);
            return 0;
        }

        /// <summary>Has the form of Controller.ExternalExceptionLogger.</summary>
        public static int ExternalExceptionLog(string message, Exception ex, int category, int priority, bool isSilent = true)
        {
            Log(message, ex);
            return 0;
        }

        /// <summary>Opens url in Internet Explorer when asked for it, else in the browser the shell picks; a failure is logged.</summary>
        public static void StartBrowserProcess(string url, WebBrowsers browser = WebBrowsers.Default)
        {
            try
            {
                if (browser == WebBrowsers.IExplore)
                    Process.Start("iexplore.exe", url);
                else
                    Process.Start(url);
            }
            catch (Exception ex)
            {
                Log("StartBrowserProcess failed: " + url, ex);
            }
        }

        /// <summary>Deletes the file when it exists; a file that can't be deleted is logged.</summary>
        public static void DeleteFile(string file)
        {
            try
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch (Exception ex)
            {
                Log("DeleteFile failed: " + file, ex);
            }
        }

        /// <summary>Starts a program. With wait set it runs hidden and is awaited for at most timeoutMinutes; a program that can't start is logged.</summary>
        public static void ExecuteProcess(string fileName, string arguments, bool wait, int timeoutMinutes)
        {
            try
            {
                var startInfo = new ProcessStartInfo(fileName, arguments) { UseShellExecute = !wait, CreateNoWindow = wait };
                using (Process process = Process.Start(startInfo))
                {
                    if (wait && process != null)
                        process.WaitForExit(timeoutMinutes * 60000);
                }
            }
            catch (Exception ex)
            {
                Log("ExecuteProcess failed: " + fileName, ex);
            }
        }

        /// <summary>A value of the product's uninstall entry (HKLM, 32- then 64-bit view); "" when there is none.</summary>
        public static string GetUninstallRegistryValue(string uninstallKey, string valueName)
        {
            try
            {
                foreach (RegistryView view in new[] { RegistryView.Registry32, RegistryView.Registry64 })
                {
                    using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (RegistryKey key = root.OpenSubKey(CommonConstants.UninstallRegPath + uninstallKey))
                    {
                        string value = key?.GetValue(valueName)?.ToString();
                        if (!string.IsNullOrEmpty(value))
                            return value;
                    }
                }
            }
            catch (Exception ex)
            {
                Log("GetUninstallRegistryValue failed: " + uninstallKey, ex);
            }
            return "";
        }

        /// <summary>True when an uninstall entry is named product or guid, or shows product as its DisplayName.</summary>
        public static bool IsProductInstalled(string product, string guid)
        {
            try
            {
                foreach (RegistryView view in new[] { RegistryView.Registry32, RegistryView.Registry64 })
                {
                    using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (RegistryKey uninstall = root.OpenSubKey(CommonConstants.UninstallRegPath))
                    {
                        if (uninstall == null)
                            continue;
                        foreach (string name in uninstall.GetSubKeyNames())
                        {
                            if (name.Equals(product, StringComparison.OrdinalIgnoreCase) || name.Equals(guid, StringComparison.OrdinalIgnoreCase))
                                return true;
                            using (RegistryKey entry = uninstall.OpenSubKey(name))
                                if (product.Equals(entry?.GetValue("DisplayName") as string, StringComparison.OrdinalIgnoreCase))
                                    return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("IsProductInstalled failed: " + product, ex);
            }
            return false;
        }

        /// <summary>True when ByePass is installed; its uninstall entry is the same whichever browser asks.</summary>
        public static bool IsByePassInstalled(WebBrowsers browser)
        {
            return IsProductInstalled(CommonConstants.ByePass, "");
        }

        /// <summary>The antivirus products Windows Security Center lists; null when it can't be asked.</summary>
        public static ProductStatusInfo GetProductStatusInfo()
        {
            try
            {
                using (var searcher = new System.Management.ManagementObjectSearcher(@"root\SecurityCenter2", "SELECT displayName FROM AntiVirusProduct"))
                using (var products = searcher.Get())
                    return new ProductStatusInfo { AntiVirusQuantity = products.Count };
            }
            catch (Exception ex)
            {
                Log("GetProductStatusInfo failed.", ex);
                return null;
            }
        }

        /// <summary>True when the foreground window, other than the desktop or shell, covers the whole primary screen.</summary>
        public static bool IsFullScreen()
        {
            try
            {
                IntPtr window = NativeMethods.GetForegroundWindow();
                if (window == IntPtr.Zero || window == NativeMethods.GetDesktopWindow() || window == NativeMethods.GetShellWindow())
                    return false;
                NativeMethods.RECT rect;
                return NativeMethods.GetWindowRect(window, out rect) && rect.Left <= 0 && rect.Top <= 0
                    && rect.Right >= NativeMethods.GetSystemMetrics(0) && rect.Bottom >= NativeMethods.GetSystemMetrics(1);
            }
            catch (Exception ex)
            {
                Log("IsFullScreen failed.", ex);
            }
            return false;
        }

        /// <summary>Sends message to the main program's messaging server over the named pipe on this machine.</summary>
        public static void ResponseToPipeRequest(string message)
        {
            using (var pipe = new NamedPipeClientStream(".", CommonConstants.MessagingNamedPipe, PipeDirection.Out))
            {
                pipe.Connect(5000);
                using (var writer = new StreamWriter(pipe))
                    writer.Write(message);
            }
        }

        /// <summary>True when a network connection other than loopback is up.</summary>
        public static bool IsInternetAvailable()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        /// <summary>0 for two equal, well-formed addresses; EmailMismatchErrorCode when they differ, EmailValidationFailed when malformed.</summary>
        public static int IsEmailAddressValid(string email, string confirmation)
        {
            if (!string.Equals(email, confirmation, StringComparison.OrdinalIgnoreCase))
                return CommonConstants.EmailMismatchErrorCode;
            return System.Text.RegularExpressions.Regex.IsMatch(email ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? 0 : CommonConstants.EmailValidationFailed;
        }

        public static bool IsWindows7()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1;
        }

        public static bool IsWindows10()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major == 10;
        }

        /// <summary>True while the Windows Modules Installer worker (TiWorker) installs updates.</summary>
        public static bool IsWindowsUpdating()
        {
            return System.Diagnostics.Process.GetProcessesByName("TiWorker").Length > 0;
        }

        /// <summary>True while a screen saver runs (SPI_GETSCREENSAVERRUNNING).</summary>
        public static bool IsScreenSaverRunning()
        {
            bool running = false;
            NativeMethods.SystemParametersInfo(0x0072, 0, ref running, 0);
            return running;
        }

        /// <summary>Starts the program after the given number of seconds, from a hidden command shell.</summary>
        public static void ExecuteDelayed(string fileName, int seconds)
        {
            Process.Start(new ProcessStartInfo("cmd.exe", $"/c timeout /t {seconds} /nobreak >nul & start \"\" \"{fileName}\"") { CreateNoWindow = true, UseShellExecute = false });
        }

        /// <summary>Runs a shutdown command line, the program and then its arguments (e.g. "shutdown.exe /r /t 00").</summary>
        public static void StartShutDown(string commandLine)
        {
            string[] parts = commandLine.Split(new[] { ' ' }, 2);
            ExecuteProcess(parts[0], parts.Length > 1 ? parts[1] : "", true, 1);
        }

        /// <summary>Ends every process of that name; one that can't be ended is logged.</summary>
        public static void KillProcess(string processName)
        {
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try { process.Kill(); }
                catch (Exception ex) { Log("KillProcess failed: " + processName, ex); }
            }
        }
    }
}
