/*
 * Process helpers of the installer's InstallerCommon assembly (which the tree lacks; built into
 * Bootstrap): stop processes by name or handle, and find the processes that hold a file open through
 * Windows' Restart Manager (rstrtmgr.dll, supplied by Windows).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace InstallerCommon
{
    /// <summary>
    /// Stops processes and finds which ones hold a file open. Every kill goes through
    /// localProcessKill, which waits up to five seconds for the process to end. The by-name variant
    /// swallows each failure, so one protected or already-ended process does not stop the rest.
    /// WhoIsLocking opens a Restart Manager session under a new GUID and registers the one file. It
    /// asks first for the number of entries needed, then again to fill an array of that size, and
    /// maps each process id back to a Process. The session is ended in every case once it has been
    /// opened.
    /// </summary>
    public static class ProcessManager
    {
        public static void localProcessKill(Process process)
        {
            process.Kill();
            // The result of WaitForExit is ignored, so the method returns after five seconds even
            // if the process is still running.
            process.WaitForExit(5000);
        }

        public static void localProcessKillByName(string processName)
        {
            // The name is given without ".exe". Every running instance with that name is matched.
            foreach (Process process in Process.GetProcessesByName(processName))
            {
                try
                {
                    localProcessKill(process);
                }
                catch
                {
                }
            }
        }

        /// <summary>Stops the ZAM process.</summary>
        public static void KillZAM()
        {
            localProcessKillByName("ZAM");
        }

        /// <summary>
        /// The field order and sizes must match the native RM_UNIQUE_PROCESS, or RmGetList fills
        /// the array wrongly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RM_UNIQUE_PROCESS
        {
            public int dwProcessId;
            public System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RM_PROCESS_INFO
        {
            public RM_UNIQUE_PROCESS Process;
            /// <summary>
            /// The fixed lengths of 256 and 64 characters match the native CCH_RM_MAX_APP_NAME + 1
            /// and CCH_RM_MAX_SVC_NAME + 1 buffers.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string strAppName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strServiceShortName;
            public int ApplicationType;
            public uint AppStatus;
            public uint TSSessionId;
            [MarshalAs(UnmanagedType.Bool)] public bool bRestartable;
        }

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmStartSession(out uint pSessionHandle, int dwSessionFlags, string strSessionKey);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmEndSession(uint pSessionHandle);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern int RmRegisterResources(uint pSessionHandle, uint nFiles, string[] rgsFilenames, uint nApplications, RM_UNIQUE_PROCESS[] rgApplications, uint nServices, string[] rgsServiceNames);

        [DllImport("rstrtmgr.dll")]
        private static extern int RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[] rgAffectedApps, ref uint lpdwRebootReasons);

        /// <summary>
        /// The processes that have the file open; empty when none does or the lookup fails.
        /// </summary>
        public static List<Process> WhoIsLocking(string path)
        {
            List<Process> processes = new List<Process>();
            uint handle;
            // A nonzero result is a Win32 error code. In that case there is no session to end, so
            // the method returns before the try block.
            if (RmStartSession(out handle, 0, Guid.NewGuid().ToString()) != 0)
                return processes;
            try
            {
                uint needed = 0, count = 0, reasons = 0;
                if (RmRegisterResources(handle, 1, new string[] { path }, 0, null, 0, null) != 0)
                    return processes;
                // ERROR_MORE_DATA (234) gives the count to ask for in the second call.
                if (RmGetList(handle, out needed, ref count, null, ref reasons) != 234)
                    return processes;
                // This is reached only when some process holds the file. When none does, the first
                // RmGetList returns 0 rather than 234, and the empty list is returned.
                RM_PROCESS_INFO[] infos = new RM_PROCESS_INFO[needed];
                // count tells RmGetList how many entries the array can take. On return it holds
                // the number actually filled.
                count = needed;
                // If more processes opened the file between the two calls, this returns 234 again
                // and the method gives up with an empty list.
                if (RmGetList(handle, out needed, ref count, infos, ref reasons) != 0)
                    return processes;
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        processes.Add(Process.GetProcessById(infos[i].Process.dwProcessId));
                    }
                    catch (ArgumentException)
                    {
                        // The process has already ended.
                    }
                }
            }
            finally
            {
                // Runs on every path after the session was started, including the early returns
                // inside the try block.
                RmEndSession(handle);
            }
            return processes;
        }
    }
}
