/*
 * Reads an INI file through the Win32 GetPrivateProfileString call: the list of section names, the
 * key names of one section, or a single value. Each method starts from a guessed buffer size and
 * doubles it while the result may be truncated. On an exception it logs the error and returns null
 * or an empty string.
 */
using System;
using System.Text;

namespace talnenia.Common
{
    public class IniFileReader
    {

        /// <summary>
        /// The file is opened afresh on every call; nothing is cached.
        /// </summary>
        public string path;

        public IniFileReader(string INIPath)
        {
            path = INIPath;
        }

        public string[] GetSectionNames()
        {
            try
            {
                int maxsize = 500;
                while (true)
                {
                    byte[] bytes = new byte[maxsize];
                    // A null section asks for all section names as a NUL-separated list ending in
                    // two NULs. A truncated list returns maxsize - 2, so any smaller size is
                    // complete; otherwise the buffer grows 500, 1000, 2000 and so on.
                    int size = NativeMethods.GetPrivateProfileString((IntPtr)0, "", "", bytes, maxsize, path);
                    if (size < maxsize - 2)
                    {
                        // Dropping the last character removes the trailing separator, so "a\0b\0"
                        // splits to ["a","b"]. An empty file gives size 0 and a one-element array
                        // holding "".
                        string sections = System.Text.Encoding.ASCII.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                        return sections.Split(new char[] { '\0' });
                    }
                    maxsize *= 2;
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log("GetSectionNames failed.", ex);
            }

            return null;
        }


        public string[] GetEntryNames(string section)
        {
            try
            {
                int maxsize = 500;
                while (true)
                {
                    byte[] bytes = new byte[maxsize];
                    // A null key lists the section's key names; a missing section looks the same
                    // as an empty one.
                    int size = NativeMethods.GetPrivateProfileString(section, (IntPtr)0, "", bytes, maxsize, path);
                    if (size < maxsize - 2)
                    {
                        string entries = System.Text.Encoding.ASCII.GetString(bytes, 0, size - (size > 0 ? 1 : 0));
                        return entries.Split(new char[] { '\0' });
                    }
                    maxsize *= 2;
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log("GetEntryNames failed.", ex);
            }

            return null;

        }

        public string GetEntryValue(string section, string entry)
        {
            try
            {
                int maxsize = 250;
                while (true)
                {
                    StringBuilder sb = new StringBuilder(maxsize);
                    int size = NativeMethods.GetPrivateProfileString(section, entry, "", sb, maxsize, path);

                    // A truncated single value returns maxsize - 1, so that size triggers a retry
                    // at double the size, for example 250 then 500.
                    if (size < maxsize - 1)
                    {
                        return sb.ToString();
                    }
                    maxsize *= 2;
                }
            }
            catch (Exception ex)
            {
                CommonUtil.Log("GetEntryValue failed.", ex);
            }
            // A missing key also yields "" because that is the default passed in, so callers
            // cannot tell a missing key from a failed read.
            return "";
        }
    }
}
