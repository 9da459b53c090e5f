/*
 * Stand-in for the Windows Script Host object model's IWshRuntimeLibrary interop (a COM type
 * library that can't be imported here): WshShell.CreateShortcut and the IWshShortcut members the
 * installer sets. Own code: each call is passed late-bound to Windows' own "WScript.Shell" COM
 * object, which writes the .lnk file; where that object doesn't exist CreateShortcut throws.
 */
using System;
using System.Reflection;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string Description { set; }
        string TargetPath { set; }
        string Arguments { set; }
        string IconLocation { set; }
        void Save();
    }

    public class WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            Type shellType = Type.GetTypeFromProgID("WScript.Shell");
            if (shellType == null)
                throw new PlatformNotSupportedException("WScript.Shell is not available");
            object shell = Activator.CreateInstance(shellType);
            return new WshShortcut(shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { PathLink }));
        }

        private class WshShortcut : IWshShortcut
        {
            private readonly object _link;

            public WshShortcut(object link)
            {
                _link = link;
            }

            private void Set(string name, string value)
            {
                _link.GetType().InvokeMember(name, BindingFlags.SetProperty, null, _link, new object[] { value ?? "" });
            }

            public string Description { set { Set("Description", value); } }
            public string TargetPath { set { Set("TargetPath", value); } }
            public string Arguments { set { Set("Arguments", value); } }
            public string IconLocation { set { Set("IconLocation", value); } }

            public void Save()
            {
                _link.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, _link, null);
            }
        }
    }
}
