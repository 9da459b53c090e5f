using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Controller.TUDs;
using talnenia.SmartUpdater;
using Xunit;
using AppStrings = talnenia.Resources.Resources.Resources;

namespace talnenia.Tests.SmartUpdater
{
    /// <summary>The jobs share the settings store and the global update event with other parts' tests: run them alone.</summary>
    [CollectionDefinition(nameof(UpdaterJobsTests), DisableParallelization = true)]
    public class UpdaterJobsCollection
    {
    }

    /// <summary>The updater's jobs against files served from 127.0.0.1; the URLs the code names are pointed there.</summary>
    [Collection(nameof(UpdaterJobsTests))]
    public class UpdaterJobsTests
    {
        private static byte[] Bytes(string text) => Encoding.ASCII.GetBytes(text);

        /// <summary>
        /// BitConverter writes upper-case hex pairs joined by dashes; removing the dashes leaves 64
        /// characters for any input.
        /// </summary>
        private static string Sha256(byte[] data) => BitConverter.ToString(SHA256.Create().ComputeHash(data)).Replace("-", string.Empty);

        /// <summary>
        /// All fields come from the Malware Killer constants; only the installer URL changes
        /// between tests.
        /// </summary>
        private static ProductParam MalwareKiller(string url) => new ProductParam()
        {
            ProductToolId = ControllerConstants.MalwareKillerToolId,
            InstallerSetup_URL = url,
            InstallerFile = SmartUpdaterConstants.MKInstallerFile,
            Installed = SmartUpdaterConstants.MKInstalled,
            ProductTxt = AppStrings.Downloading_MalwareKiller_Installer,
            HistoryTxt = AppStrings.History_Template_MK_Installed
        };

        private static HistoryColumns[] RowsSince(long ticks)
        {
            long stamp;
            // Keeps rows whose TimeStamp parses as a number no smaller than the ticks given and
            // skips rows whose stamp does not parse. Ticks taken before a job limit the check to
            // the rows that job added.
            return UserDBController.Instance.HistoryTable.Data.Where(row => long.TryParse(row.TimeStamp, out stamp) && stamp >= ticks).ToArray();
        }

        [Fact]
        public void WithoutAnEntitlementNoUpdateIsFoundOrFetched()
        {
            // With no entitlement there is no base update URL, so no new version is reported and
            // InstallUpdates returns false.
            Assert.True(string.IsNullOrEmpty(EntitlementController.BaseUpdateUrl));
            Assert.False(UpdaterUtil.IsNewVersionAvailable());
            Assert.False(new Relocator(false).InstallUpdates());
        }

        [Fact]
        public void AnUpdateFetchesTheUpdaterAndTheAppThatLiesBesideItOnTheServer()
        {
            using (var server = new LoopbackServer())
            {
                server.Files["/updates/talneniaUpdater.exe"] = Bytes("updater");
                server.Files["/updates/talneniaUpdaterApp.exe"] = Bytes("app");

                // The recorded order shows the app file, which sits in the same server folder as
                // the updater, is fetched before the updater itself; both are written to the
                // SmartUpdater folder.
                Assert.True(UpdaterUtil.DownloadUpdate(server.Url + "updates/talneniaUpdater.exe"));

                Assert.Equal(new[] { "/updates/talneniaUpdaterApp.exe", "/updates/talneniaUpdater.exe" }, server.Requests);
                Assert.Equal(Bytes("app"), File.ReadAllBytes(Path.Combine(AppProperties.Instance.SmartUpdaterFolder, SmartUpdaterConstants.talneniaUpdaterAppFile)));
                Assert.Equal(Bytes("updater"), File.ReadAllBytes(Path.Combine(AppProperties.Instance.SmartUpdaterFolder, SmartUpdaterConstants.talneniaUpdaterFile)));

                // Without the app beside it the update is not reported as fetched.
                server.Files.Remove("/updates/talneniaUpdaterApp.exe");
                // The app now gets a 404, so the call returns false even though the updater is
                // still served.
                Assert.False(UpdaterUtil.DownloadUpdate(server.Url + "updates/talneniaUpdater.exe"));
            }
        }

        [Fact]
        public void TUDsUpdateFetchesTheIniFromTheSettingAndRecordsTheDateAfterTheDownload()
        {
            using (var server = new LoopbackServer())
            {
                byte[] cab = Bytes("definitions");
                server.Files["/tuds.cab"] = cab;
                string ini = "[" + TUDConstants.talnenia_TUDs + "]\r\n" + TUDConstants.TUD_CabURL_Entry + "=" + server.Url + "tuds.cab\r\n"
                    + TUDConstants.TUD_CabFileSize_Entry + "=" + cab.Length + "\r\n" + TUDConstants.TUD_CabSha_Entry + "=" + Sha256(cab) + "\r\n";
                server.Files["/tuds.ini"] = Bytes(ini);
                // The ini URL static is pointed at the server, and a download date nine days back
                // is stored so the date check afterwards can only pass if UpdateTUDs rewrites it.
                // The ini names the cab URL, its size and its SHA-256.
                BackendConstants.TUDsIniURL = server.Url + "tuds.ini";
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.TUDsDownloadDate, DateTime.Now.AddDays(-9).Ticks.ToString(), true);

                Assert.True(new TUDsDownloader().UpdateTUDs());

                Assert.Equal(ini, File.ReadAllText(Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDINI)));
                // A 0-day range accepts only the date this download just wrote, not the
                // nine-day-old one.
                Assert.True(Utils.IsDateWithinRange(UserDataTableColumns.TUDsDownloadDate, 0));
                // Only Windows reads the ini (kernel32); there the cab it names is fetched and validated.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    Assert.Equal(cab, File.ReadAllBytes(Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDCAB)));
            }
        }

        [Fact]
        public void ADownloadIsKeptOnlyWhenItsSizeAndHashMatchAndIsTriedThreeTimes()
        {
            using (var server = new LoopbackServer())
            {
                byte[] cab = Bytes("definitions");
                server.Files["/tuds.cab"] = cab;
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cab");

                // The first call downloads and validates. The second finds the file already
                // matching in size and hash and makes no request, so the request count stays at
                // one.
                Assert.True(UpdaterUtil.DownloadAndValidateFile(server.Url + "tuds.cab", file, cab.Length, Sha256(cab)));
                Assert.Equal(cab, File.ReadAllBytes(file));
                // A file that is already valid is not fetched again.
                Assert.True(UpdaterUtil.DownloadAndValidateFile(server.Url + "tuds.cab", file, cab.Length, Sha256(cab)));
                Assert.Single(server.Requests);

                // A hash that never matches: the stale file goes, three downloads are tried and none is kept.
                Assert.False(UpdaterUtil.DownloadAndValidateFile(server.Url + "tuds.cab", file, cab.Length, Sha256(Bytes("other"))));
                // With a hash that never matches, the existing file is deleted and three attempts
                // are made: 1 + 3 = 4 requests in all, with no file kept. A size one byte too
                // large also fails and leaves no file.
                Assert.Equal(4, server.Requests.Count);
                Assert.False(File.Exists(file));
                Assert.False(UpdaterUtil.DownloadAndValidateFile(server.Url + "tuds.cab", file, cab.Length + 1, Sha256(cab)));
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void AddOnInstallDownloadsRunsRecordsItsOwnHistoryRowAndTellsTheMainProgram()
        {
            using (var server = new LoopbackServer())
            using (var pipe = new NamedPipeServerStream(CommonConstants.MessagingNamedPipe, PipeDirection.In))
            {
                // The installer waits until a process of the installer's name runs: name it after this one.
                ProductParam product = MalwareKiller(server.Url + "mk/MKInstaller.exe");
                product.InstallerFile = Process.GetCurrentProcess().ProcessName + ".exe";
                server.Files["/mk/MKInstaller.exe"] = Bytes("installer");
                // The test holds the server end of the messaging pipe and reads everything sent on
                // it in a background task, which is started so it is already waiting when
                // InstallProduct connects.
                var message = Task.Run(() =>
                {
                    pipe.WaitForConnection();
                    return new StreamReader(pipe).ReadToEnd();
                });
                // Ticks taken before the install bound RowsSince to the rows this install adds.
                long start = DateTime.Now.Ticks;

                Assert.True(new ProductInstaller(product, "tool").InstallProduct());

                Assert.Equal(new[] { "/mk/MKInstaller.exe" }, server.Requests);
                Assert.Equal(Bytes("installer"), File.ReadAllBytes(Path.Combine(AppProperties.Instance.SmartUpdaterFolder, product.InstallerFile)));
                // The pipe must carry the Installed constant within five seconds, and history must
                // hold a Malware Killer row with its template text but no Privacy Guardian row.
                Assert.True(message.Wait(5000));
                Assert.Equal(SmartUpdaterConstants.MKInstalled, message.Result);
                var rows = RowsSince(start);
                Assert.Contains(rows, row => row.ToolID == ControllerConstants.MalwareKillerToolId && row.ToolName == AppStrings.History_Template_MK_Installed);
                Assert.DoesNotContain(rows, row => row.ToolID == ControllerConstants.PrivacyGuardianToolId);
            }
        }

        [Fact]
        public void AnAddOnThatCannotBeDownloadedIsTriedThreeTimesAndLeavesNoHistory()
        {
            using (var server = new LoopbackServer())
            {
                long start = DateTime.Now.Ticks;

                // Nothing is served at missing.exe, so each of the three download attempts gets a
                // 404. InstallProduct then returns false and adds no Malware Killer history row.
                Assert.False(new ProductInstaller(MalwareKiller(server.Url + "missing.exe"), "").InstallProduct());

                Assert.Equal(3, server.Requests.Count);
                Assert.DoesNotContain(RowsSince(start), row => row.ToolID == ControllerConstants.MalwareKillerToolId);
            }
        }
    }
}
