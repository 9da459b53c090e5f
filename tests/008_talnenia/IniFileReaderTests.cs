/*
 * Writes a one-section ini to a temporary file and reads it through IniFileReader, expecting the
 * real section, entry and value on Windows and the failure answers anywhere else.
 */
using System;
using System.IO;
using talnenia.Common;
using Xunit;

namespace talnenia.Tests.Common
{
    public class IniFileReaderTests
    {
        /// <summary>GetPrivateProfileString is kernel32's: off Windows each read fails, is logged and gives the empty answer.</summary>
        [Fact]
        public void ReadsFailSoftlyWhereKernel32IsMissing()
        {
            string ini = Path.GetTempFileName();
            File.WriteAllText(ini, "[Section]\nkey=value\n");
            var reader = new IniFileReader(ini);
            // Off Windows, the section and entry lists come back null while a value read gives the
            // empty string.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                Assert.Equal(new[] { "Section" }, reader.GetSectionNames());
                Assert.Equal(new[] { "key" }, reader.GetEntryNames("Section"));
                Assert.Equal("value", reader.GetEntryValue("Section", "key"));
            }
            else
            {
                Assert.Null(reader.GetSectionNames());
                Assert.Null(reader.GetEntryNames("Section"));
                Assert.Equal("", reader.GetEntryValue("Section", "key"));
            }
        }
    }
}
