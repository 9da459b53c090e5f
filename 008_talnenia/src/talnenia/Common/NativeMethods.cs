/*
 * The kernel32 call that IniFileReader reads INI files with. The byte[] forms return the
 * NUL-separated lists of section or key names as ANSI bytes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace talnenia.Common
{
    /// <summary>
    /// Declares the Win32 entry points: three ANSI overloads of the INI reader that differ only in
    /// which argument may be a null pointer, and user32 calls for window handles, window bounds,
    /// system metrics and system parameters.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Passing IntPtr.Zero as the section makes Windows list every section name in the file.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetPrivateProfileString(IntPtr section, string key, string defaultValue, byte[] buffer, int size, string filePath);

        /// <summary>
        /// With a named section and IntPtr.Zero as the key, Windows lists that section's key names.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetPrivateProfileString(string section, IntPtr key, string defaultValue, byte[] buffer, int size, string filePath);

        /// <summary>
        /// Reads one value; size is the buffer's length in characters, and the return counts the
        /// characters copied, without the final NUL.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder buffer, int size, string filePath);

        [StructLayout(LayoutKind.Sequential)]
        internal struct RECT
        {
            /// <summary>
            /// The field order must stay Left, Top, Right, Bottom to match the native RECT that
            /// GetWindowRect fills in screen coordinates.
            /// </summary>
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll")]
        internal static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        internal static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        internal static extern IntPtr GetShellWindow();

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        internal static extern int GetSystemMetrics(int index);

        [DllImport("user32.dll")]
        internal static extern bool SystemParametersInfo(int action, int param, ref bool result, int winIni);
    }
}
