/*
 * The kernel32 call that IniFileReader reads INI files with. The byte[] forms return the
 * NUL-separated lists of section or key names as ANSI bytes.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace talnenia.Common
{
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetPrivateProfileString(IntPtr section, string key, string defaultValue, byte[] buffer, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetPrivateProfileString(string section, IntPtr key, string defaultValue, byte[] buffer, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        internal static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder buffer, int size, string filePath);
    }
}
