/*
 * Tests the installer's command-line parsing, its audit helpers and how its embedded plug-ins are
 * resolved. Command keeps Mode, LoggingEnabled, InitializationKey, InstallationTarget and
 * AutoLaunchOverride in statics that every new Command(args) overwrites, while values such as EIPI
 * and Arg are read from the instance. Because that state is shared, the constructor resets it
 * before each test. The collection attribute makes these tests run one after another with any
 * other class in the same collection.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace talnenia.Tests.Installer
{
    using BootstrapPlugin = global::Bootstrap.BootstrapPlugin;
    using Command = global::Bootstrap.Command;
    using Control = global::Bootstrap.Control;

    /// <summary>
    /// The installer's command line, audit and plug-in loading. Command.Process, the wizard and the
    /// Cleanup/Locale plug-in controls (WPF Control subclasses) need WPF and can't be loaded under
    /// Mono; the parsing that decides what Process does, the audit's version rule and the
    /// resolution of the embedded plug-ins are tested here.
    /// </summary>
    [Collection("Installer statics")]
    public class InstallerTests
    {
        /// <summary>
        /// This is read once, when the class is first used and before any test changes
        /// InstallationTarget, so the constructor can restore Command's starting value.
        /// </summary>
        private static readonly string DefaultTarget = Command.InstallationTarget;

        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test and clears
        /// what the previous one left in Command's statics. "NONE" is the mode that
        /// ASwitchMissingItsValueLeavesNoMode expects when nothing is parsed.
        /// </summary>
        public InstallerTests()
        {
            Command.Mode = "NONE";
            Command.LoggingEnabled = false;
            Command.InitializationKey = null;
            Command.InstallationTarget = DefaultTarget;
            Command.AutoLaunchOverride = false;
        }

        [Fact]
        public void SilentInstallTakesTargetKeyAndLaunch()
        {
            string target = Path.Combine(Path.GetTempPath(), "Selsarex Utilities Premium Test");
            // A full temp path is accepted as the target here, while the next test shows that
            // C:\Short leaves the default in place.
            new Command(new[] { "-i", "-t", target, "-k", "ABC-123", "-r" });

            Assert.Equal("INSTALL", Command.Mode);
            Assert.Equal(target, Command.InstallationTarget);
            Assert.Equal("ABC-123", Command.InitializationKey);
            Assert.True(Command.AutoLaunchOverride);
        }

        [Fact]
        public void DoubleDashTargetPicksInstallButIgnoresAShortPath()
        {
            new Command(new[] { "--target", @"C:\Short" });

            Assert.Equal("INSTALL", Command.Mode);
            // --target on its own still selects INSTALL, but its value is parsed and not stored,
            // so InstallationTarget stays at the default.
            Assert.Equal(DefaultTarget, Command.InstallationTarget);
        }

        [Fact]
        public void AValueTakenByADoubleDashSwitchIsNotReadAsASwitch()
        {
            // "1x" follows --key and becomes the key, and the mode stays INSTALL, so the parser
            // never read that value as a switch of its own.
            new Command(new[] { "-i", "--key", "1x" });

            Assert.Equal("INSTALL", Command.Mode);
            Assert.Equal("1x", Command.InitializationKey);
        }

        [Fact]
        public void SlashArgumentsSetTheIdsAndOpenTheWindow()
        {
            // Slash values are upper-cased ("ab12" becomes "AB12"), the switch name is matched in
            // any case (/eieci sets EIECI), and GUI is set along with INSTALL.
            Command eipi = new Command(new[] { "/EIPI=ab12", "/eieci=x1" });
            Assert.Equal("AB12", eipi.EIPI);
            Assert.Equal("X1", eipi.EIECI);
            Assert.True(eipi.GUI);
            Assert.Equal("INSTALL", Command.Mode);

            Command p360 = new Command(new[] { "/EIPI_P360=p3" });
            Assert.Equal("P3", p360.EIPI_P360);
            // /EIPI_P360 sets only its own property, and EIPI is left as the empty string, not
            // null.
            Assert.Equal("", p360.EIPI);

            new Command(new[] { "/anything" });
            // An unrecognised slash argument still sets a mode, here UPGRADE.
            Assert.Equal("UPGRADE", Command.Mode);
        }

        [Fact]
        public void AuditSwitchesSetTheModeAndTheUppercasedArgument()
        {
            new Command(new[] { "-a" });
            Assert.Equal("AUDIT", Command.Mode);

            Command path = new Command(new[] { "--auditpath", @"c:\some dir" });
            Assert.Equal("AUDITPATH", Command.Mode);
            // The value after --auditpath is kept in the instance's Arg in upper case, so "c:\some
            // dir" becomes "C:\SOME DIR".
            Assert.Equal(@"C:\SOME DIR", path.Arg);

            Command reg = new Command(new[] { "--auditreg", @"hkey_local_machine\software" });
            Assert.Equal("AUDITREG", Command.Mode);
            Assert.Equal(@"HKEY_LOCAL_MACHINE\SOFTWARE", reg.Arg);
        }

        [Fact]
        public void ASwitchMissingItsValueLeavesNoMode()
        {
            // -u comes first, but with --log last and nothing after it, Mode stays at the NONE
            // that the constructor set.
            new Command(new[] { "-u", "--log" });

            Assert.Equal("NONE", Command.Mode);
        }

        [Fact]
        public void TestHashingHashesTheFolderWithEachAlgorithmAndLogsIt()
        {
            // A GUID in "N" form gives each run its own folder, and the folder holds one file so
            // that the log reports "1 Files".
            string folder = Path.Combine(Path.GetTempPath(), "bootstrap-hash-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "a.txt"), "abc");
            string oldLog = Command.LogFile;
            // The log sits inside the temp folder, so deleting that folder also deletes the log;
            // the shared static LogFile is restored in finally.
            Command.LogFile = Path.Combine(folder, "logs", "bootstrap.log");
            Command.LoggingEnabled = true;
            try
            {
                new Command(new[] { "--testhashing", folder });

                // --testhashing does its work inside the constructor: by the time the constructor
                // returns, the log already holds one line each for SHA1, SHA256 and MD5, plus the
                // timing line.
                Assert.Equal("HANDLED", Command.Mode);
                string log = File.ReadAllText(Command.LogFile);
                foreach (string type in new[] { "SHA1", "SHA256", "MD5" })
                    Assert.Contains(string.Format("Preparing {0} Hash Test Of Folder {1}, 1 Files", type, folder), log);
                Assert.Contains("Total Execution Time", log);
            }
            finally
            {
                Command.LogFile = oldLog;
                Command.LoggingEnabled = false;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AuditVersionsParseOnlyFourPartStrings()
        {
            // A four-part version comes back unchanged, and a non-numeric part becomes -1
            // ("1.2.x.4" gives "1.2.-1.4"). Three parts or null give 0.0.0.0.
            Assert.Equal(global::Bootstrap.Version.SOLLATIA, new Cleanup.ProductVersion(global::Bootstrap.Version.SOLLATIA).ToString());
            Assert.Equal("1.2.-1.4", new Cleanup.ProductVersion("1.2.x.4").ToString());
            Assert.Equal("0.0.0.0", new Cleanup.ProductVersion("1.2.3").ToString());
            Assert.Equal("0.0.0.0", new Cleanup.ProductVersion(null).ToString());
        }

        [Fact]
        public void AuditOfAMissingFolderFailsAndSaysSo()
        {
            string missing = Path.Combine(Path.GetTempPath(), "bootstrap-missing-" + Guid.NewGuid().ToString("N"));
            Control control = new Control();
            string reported = null;
            ManualResetEvent done = new ManualResetEvent(false);
            control.ControlEvent += (s, e) => { reported = e.Text; done.Set(); };

            // Audit returns -1 for a missing folder and reports it through ControlEvent. The wait
            // lets the test pass whether the event is raised during Audit or later, and fails if
            // it doesn't arrive within 5 seconds.
            Assert.Equal(-1, control.Audit(missing));
            Assert.True(done.WaitOne(5000));
            Assert.Equal("Directory Does Not Exist: " + missing, reported);
        }

        [Fact]
        public void EmbeddedPluginsResolveByName()
        {
            // The handler is called directly with a null sender and finds Cleanup by its simple
            // name; the version and key token in the full name don't stop the match.
            Assembly cleanup = BootstrapPlugin.PluginResolveHandler(null, new ResolveEventArgs("Cleanup, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"));
            Assert.Equal("Cleanup", cleanup.GetName().Name);
            Assert.NotNull(cleanup.GetType("Cleanup.ProductVersion"));

            // Both a culture resource name and a name that isn't embedded give null, which tells
            // the runtime that the handler did not resolve the assembly.
            Assert.Null(BootstrapPlugin.PluginResolveHandler(null, new ResolveEventArgs("Cleanup.resources, Version=0.0.0.0, Culture=de")));
            Assert.Null(BootstrapPlugin.PluginResolveHandler(null, new ResolveEventArgs("NotEmbedded, Version=0.0.0.0")));
        }
    }
}
