/*
 * Declares Win32 calls for releasing GDI handles and for driving a tray notification icon through
 * the shell, which takes a sequential Unicode structure.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Management;
using System.Security;
using System.ServiceProcess;

namespace talnenia.Resources
{
    public static class NativeMethods
    {
        /// <summary>
        /// Returns true when the handle was released; the handle must not be used afterwards.
        /// </summary>
        [DllImport("gdi32.dll")]
        internal static extern bool DeleteObject(IntPtr hObject);

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NotifyIconData
        {
            public int cbSize;

            public IntPtr hWnd;

            public int uID;

            public int uFlags;

            public int uCallbackMessage;

            public IntPtr hIcon;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szTip;

            public int dwState;

            public int dwStateMask;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string szInfo;

            public int uTimeoutOrVersion;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string szInfoTitle;

            public int dwInfoFlags;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public NotifyIconData()
            {
                // Every instance fills in its own marshaled size, so callers never set cbSize
                // themselves.
                cbSize = Marshal.SizeOf(typeof(NotifyIconData));
            }
        }
        
        /// <summary>
        /// The message argument selects the shell operation; a nonzero result means success.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int Shell_NotifyIcon(int message, NativeMethods.NotifyIconData pnid);

        /// <summary>
        /// Sets how the service starts (Automatic, Manual, Disabled, ...) through its WMI object.
        /// </summary>
        public static void ChangeStartMode(ServiceController service, ServiceStartMode mode)
        {
            using (var wmiService = new ManagementObject("Win32_Service.Name='" + service.ServiceName + "'"))
            {
                wmiService.InvokeMethod("ChangeStartMode", new object[] { mode.ToString() });
            }
        }
    }
}
