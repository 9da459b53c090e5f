/*
 * The external tools that the tools page starts: Windows' own System Restore, Reset this PC and
 * System Configuration, and the suite's PC troubleshooter beside the program.
 */
using System;
using System.IO;

namespace talnenia.Common
{
    public static class TalneniaToolPaths
    {
        public static string PCCToolPath = Path.Combine(TalneniaFolderPaths.AppLocation, "PCC.exe");
        public static string SystemRestoreToolPath = Path.Combine(Environment.SystemDirectory, "rstrui.exe");
        public static string ResetPCToolPath = Path.Combine(Environment.SystemDirectory, "systemreset.exe");
        public static string SysConfigToolPath = Path.Combine(Environment.SystemDirectory, "msconfig.exe");
    }
}
