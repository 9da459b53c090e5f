/*
 * Exercises the controller layer against real files in the app data folder and local HTTP
 * listeners. It covers the user settings and history store, the entitlement cache, the licence
 * client, HTTP posting, tool hiding and date checks, byte formatting, the machine id, the
 * compressed JSON files and logging. Most tests work through the shared singletons
 * UserDBController.Instance and AppDBController.Instance, so their changes are seen by other
 * tests; several put the shared state back in finally blocks. Licence tests start a LicenceServer
 * on a free port, and TestSupport.WithLicenceHost points the client at it only while its callback
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions;
using talnenia.EntitlementDefinitions.Entitlements;
using Xunit;

namespace talnenia.Tests.Controller
{
    /// <summary>ACController's jobs: the settings store, the entitlement cache, the licence client against the stand-in, HTTP, logging.</summary>
    public class ControllerTests
    {
        /// <summary>
        /// Expression-bodied shorthands for the shared store and the settings table name, read
        /// afresh on each use.
        /// </summary>
        private static UserDBController Store => UserDBController.Instance;
        private static string Settings => ControllerTables.UserSettingsTable;

        [Fact]
        public void SettingsAndHistorySurviveAReloadFromTheAppDataFolder()
        {
            // A Guid in "N" format (32 hex digits, no dashes) makes the setting name unique per
            // run, so a value left by an earlier run cannot make the assertions pass.
            string name = "Test_" + Guid.NewGuid().ToString("N");
            // A default applies only to a setting the file lacks: drop the one another run may have set.
            Store.UserData.UserSettingsTable = Store.UserData.UserSettingsTable.Where(nv => nv.Name != UserDataTableColumns.PromptBeforeRepair).ToArray();
            // Saving here writes a file without PromptBeforeRepair, so the reload below has to
            // supply that setting as a default.
            Store.SaveUserData();
            Store.InsertValue(Settings, name, true);
            Store.InsertValue(ControllerTables.JunkFilePatternsTable, name, "*.tmp");
            // The time stamp is the current tick count as text; the assertion below expects the
            // row's Type to come back as the Manual resource string.
            Store.InsertHistory("1", name, "3", null, DateTime.Now.Ticks.ToString(), "");

            // A new instance rather than Store: PrepareUserData and PrepareHistory load from the
            // app data folder, so the assertions can only pass if the values above reached the
            // files.
            var reloaded = new UserDBController();
            reloaded.PrepareUserData();
            reloaded.PrepareHistory();

            Assert.True(File.Exists(Path.Combine(AppProperties.Instance.AppDataFolder, "UserDb")));
            Assert.True(File.Exists(Path.Combine(AppProperties.Instance.AppDataFolder, "UserHistory")));
            Assert.True(reloaded.SelectBoolValue(Settings, name));
            Assert.Equal("*.tmp", reloaded.SelectValue(ControllerTables.JunkFilePatternsTable, name));
            Assert.Contains(reloaded.HistoryTable.Data, row => row.ToolName == name && row.Type == talnenia.Resources.Resources.Resources.Manual);
            // Defaults are stored under the settings' own names.
            Assert.True(reloaded.SelectBoolValue(Settings, UserDataTableColumns.PromptBeforeRepair));
            // SaveUndo is kept per tool by appending the tool id to the setting name, and its
            // default is stored as the text bool.TrueString ("True").
            Assert.Equal(bool.TrueString, reloaded.SelectValue(Settings, UserDataTableColumns.SaveUndo + ControllerToolEnum.RegCleanerToolID));

            // After DeleteValue a missing name reads as the empty string, not null; a fresh value
            // is inserted before ClearTable so the emptied table is proven to have held something.
            Store.DeleteValue(ControllerTables.JunkFilePatternsTable, name);
            Assert.Equal("", Store.SelectValue(ControllerTables.JunkFilePatternsTable, name));
            Store.InsertValue(ControllerTables.JunkFilePatternsTable, name, "*.log");
            Store.ClearTable(ControllerTables.JunkFilePatternsTable);
            Assert.Empty(Store.UserData.JunkFilePatternsTable);
        }

        /// <summary>
        /// A private instance whose history is emptied keeps the shared rows out of the count.
        /// </summary>
        [Fact]
        public void HistoryKeepsAtMostItsLimitDroppingTheOldestTenAtATime()
        {
            var store = new UserDBController();
            store.PrepareHistory();
            store.HistoryTable.Data = new HistoryColumns[0];
            // The loop inserts HistoryLimit + 1 rows, crossing the limit once; the oldest ten are
            // expected to go. With a limit of 100, for example, 101 rows go in, entry0 to entry9
            // are dropped, 91 remain and the first is entry10.
            for (int i = 0; i <= ControllerConstants.HistoryLimit; i++)
                store.InsertHistory("1", "entry" + i, "0", "t", "0", "");

            Assert.Equal(ControllerConstants.HistoryLimit - 9, store.HistoryTable.Data.Length);
            Assert.Equal("entry10", store.HistoryTable.Data[0].ToolName);
            // Saving the shared instance's history afterwards leaves the history file holding the
            // singleton's rows again.
            Store.SaveHistory();
        }

        [Fact]
        public void AFileWithoutTheInternetTableHasItsInternetExclusionsMovedAndBothTablesRenumbered()
        {
            // An old-format file: the internet exclusion sits in ExclusionTable, named by the
            // ExclusionType.Internet number, between rows named "3" and "7".
            string file = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.UserDatabaseName);
            string internet = ((int)ExclusionType.Internet).ToString();
            var old = new UserData
            {
                ExclusionTable = new[] { new NameValueColumns { Name = "3", Value = "a" }, new NameValueColumns { Name = internet, Value = "web" }, new NameValueColumns { Name = "7", Value = "b" } },
                UserSettingsTable = new NameValueColumns[0]
            };
            // The finally saves the shared instance's user data and home page, so the files this
            // test overwrites and deletes end up holding the singleton's state again.
            try
            {
                Utils.SaveJSONToFile(file, old);
                var store = new UserDBController();
                store.PrepareUserData();

                // Loading moves the internet row into InternetExclusionTable and renumbers each
                // table from 1 in order: "3:a" and "7:b" become "1:a" and "2:b", and the web row
                // becomes "1:web".
                Assert.Equal(new[] { "1:web" }, Array.ConvertAll(store.UserData.InternetExclusionTable, nv => nv.Name + ":" + nv.Value));
                Assert.Equal(new[] { "1:a", "2:b" }, Array.ConvertAll(store.UserData.ExclusionTable, nv => nv.Name + ":" + nv.Value));

                // Without a user file, the safety net rows the home page still holds are moved out too.
                File.Delete(file);
                store = new UserDBController();
                // HomePage.Data is replaced after the controller is built and before
                // PrepareUserData runs, so loading sees these rows. With no user file, the row
                // named with SafetyNetPrefix moves to RegistrySafetyNet and is numbered from 1,
                // while "Home" stays on the home page.
                store.HomePage.Data = new[] { new NameValueColumns { Name = ControllerConstants.SafetyNetPrefix + "7", Value = "backup" }, new NameValueColumns { Name = "Home", Value = "kept" } };
                store.PrepareUserData();

                Assert.Equal(new[] { "1:backup" }, Array.ConvertAll(store.UserData.RegistrySafetyNet, nv => nv.Name + ":" + nv.Value));
                Assert.Equal(new[] { "Home:kept" }, Array.ConvertAll(store.HomePage.Data, nv => nv.Name + ":" + nv.Value));
            }
            finally
            {
                Store.SaveUserData();
                Store.SaveHomePage();
            }
        }

        [Fact]
        public void TheEntitlementCacheIsSeededFromTheCoreFilesThenSavedAndReloaded()
        {
            // The seed lives in the active core files folder and the cache in the app data folder;
            // RecreateDB is expected to load the seed and write the cache file.
            string seed = Path.Combine(AppProperties.Instance.ActiveCoreFilesFolder, ControllerConstants.AppDatabaseName);
            string cache = Path.Combine(TalneniaFolderPaths.AppDataFolder, "Database");
            // The previous entitlement object is kept so the finally can put it back once both
            // files are deleted.
            EntitlementData before = AppDBController.Instance.EntitlementData;
            try
            {
                Utils.SaveJSONToFile(seed, new EntitlementData { HostUrl = "seeded" });
                AppDBController.Instance.RecreateDB();
                Assert.Equal("seeded", AppDBController.Instance.EntitlementData.HostUrl);
                Assert.True(File.Exists(cache));

                AppDBController.Instance.EntitlementData.HostUrl = "saved";
                AppDBController.Instance.SaveEntitlementData(cache);
                // Nulling the loaded data before ReloadEntitlement means "saved" can only come
                // back from the cache file written just above.
                AppDBController.Instance.EntitlementData = null;
                AppDBController.Instance.ReloadEntitlement();
                Assert.Equal("saved", AppDBController.Instance.EntitlementData.HostUrl);
            }
            finally
            {
                File.Delete(seed);
                File.Delete(cache);
                AppDBController.Instance.EntitlementData = before;
            }
        }

        [Fact]
        public void TheLicenceServerStandInRefusesAKeyAndNoFeatureIsGranted()
        {
            // The local licence server refuses the key. CheckSerialNumber therefore returns the
            // numeric EC_SERVER_REJECTED code as text, and IsSNValid stays false.
            int port = TestSupport.FreePort();
            using (new LicenceServer.LicenceServer(port))
            {
                TestSupport.WithLicenceHost(port, () =>
                {
                    var errors = new List<Dictionary<string, string>>();
                    // The handler is kept in a variable so the finally can detach it from the
                    // singleton's event; left attached, it would go on collecting errors raised in
                    // later tests.
                    EventHandler<EventArgs<Dictionary<string, string>>> onError = (o, e) => errors.Add(e.Item);
                    EntitlementController.Instance.EntitlementErrorEvent += onError;
                    try
                    {
                        string result = EntitlementController.Instance.CheckSerialNumber("ABCD-1234-EFGH-5678", "user@example.com").Result;

                        // The refusal's code, which the activation screen shows as "not validated".
                        Assert.Equal(((int)EntitlementErrorCode.EC_SERVER_REJECTED).ToString(), result);
                        Assert.False(EntitlementController.IsSNValid);

                        // Initialize(true) raises EntitlementErrorEvent carrying the same code
                        // under "ErrorCode", and every feature reads as off: Unregistered, no
                        // repair or system shield, a RepairLimit of 0 and an empty add-time link.
                        EntitlementController.Instance.Initialize(true);
                        Assert.Contains(errors, error => error["ErrorCode"] == result);
                        Assert.Equal(LicenseState.Unregistered, EntitlementController.LicenseState);
                        Assert.False(EntitlementController.Repair);
                        Assert.False(EntitlementController.IsSystemShield);
                        Assert.Equal(0, EntitlementController.GetFeatureInt(EntitlementFeatureType.RepairLimit));
                        Assert.Equal("", EntitlementController.GetAddTimeLink(""));
                    }
                    finally
                    {
                        EntitlementController.Instance.EntitlementErrorEvent -= onError;
                    }
                });
            }
        }

        [Fact]
        public void WithNoServerAtTheHostTheKeyCheckGivesNothing()
        {
            // Nothing listens on a fresh free port, so the connection fails and CheckSerialNumber
            // gives the empty string instead of an error code.
            TestSupport.WithLicenceHost(TestSupport.FreePort(), () =>
                Assert.Equal("", EntitlementController.Instance.CheckSerialNumber("ABCD-1234-EFGH-5678", "").Result));
        }

        [Fact]
        public void TheRenewalPostReachesTheLicenceHostAndIsAnsweredUnpaid()
        {
            int port = TestSupport.FreePort();
            using (new LicenceServer.LicenceServer(port))
            {
                TestSupport.WithLicenceHost(port, () =>
                {
                    // The controller is initialised before posting. The renewal request goes to
                    // the licence host, whose JSON answer has status "unpaid" and echoes the psn
                    // sent in the body.
                    EntitlementController.Instance.Initialize(false);
                    string answer = CommLayer.PostSOLLATIARequest("prodVerifyRenewal", "{\"ecomAction\":\"REN\",\"psn\":\"PSN1\"}", "NVC PSN1.x.y");

                    Assert.Equal("unpaid", (string)JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(answer)["status"]);
                    Assert.Equal("PSN1", (string)JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(answer)["psn"]);
                });
            }
        }

        [Fact]
        public void PostRequestSendsTheBodyAndReturnsTheAnswerOrEmptyOnFailure()
        {
            int port = TestSupport.FreePort();
            string url = "http://127.0.0.1:" + port + "/api/process/transaction";
            // The body is a Payload serialised to JSON and encoded by LockBoxFactoryV3. The answer
            // is decoded the same way and must hold a single message carrying the error response
            // key.
            var payload = new Payload();
            payload.Messages.Add(new Message { Key = "K", Data = "d" });
            using (new LicenceServer.LicenceServer(port))
            {
                string answer = CommLayer.PostRequest(url, LockBoxFactoryV3.EncodeString(JsonConvert.SerializeObject(payload)), "application/octet-stream");

                Payload reply = JsonConvert.DeserializeObject<Payload>(LockBoxFactoryV3.DecodeString(answer));
                Assert.Equal(talnenia.EntitlementDefinitions.Constants.MessageKey.ERROR_RESPONSE_KEY, Assert.Single(reply.Messages).Key);
            }
            // The using block has disposed the server, so the same URL now refuses connections and
            // PostRequest returns the empty string.
            Assert.Equal("", CommLayer.PostRequest(url, "x", "text/plain"));
        }

        [Fact]
        public void HidingAToolStoresItsExpiryApartFromACreditHide()
        {
            // Ticks are taken before hiding, so each expiry minus now is at least the hours asked
            // for; the 0.1-hour margin covers the time the calls take. Two hours is 2 ×
            // 36,000,000,000 = 72,000,000,000 ticks.
            long now = DateTime.Now.Ticks;
            // A normal hide and a credit hide of the same tool are stored under different setting
            // names with the "_9071" suffix, so the second call does not overwrite the first.
            Utils.HideTool(9071, 2, false);
            Utils.HideTool(9071, 5, true);
            // This 2000-hour hide is stored as the DontShowToolAgain text rather than a tick
            // count, as the last assertion checks.
            Utils.HideTool(9072, 2000, false);

            long hidden = long.Parse(Store.SelectValue(Settings, UserDataTableColumns.HideToolExpiryDate + "_9071"));
            long credit = long.Parse(Store.SelectValue(Settings, UserDataTableColumns.CreditHideToolExpiryDate + "_9071"));
            Assert.InRange(hidden - now, TimeSpan.FromHours(2).Ticks, TimeSpan.FromHours(2.1).Ticks);
            Assert.InRange(credit - now, TimeSpan.FromHours(5).Ticks, TimeSpan.FromHours(5.1).Ticks);
            Assert.Equal(talnenia.Resources.Resources.Resources.DontShowToolAgain, Store.SelectValue(Settings, UserDataTableColumns.HideToolExpiryDate + "_9072"));
        }

        [Fact]
        public void ADateIsWithinRangeOnlyWhenStoredAndNotOlderThanTheRange()
        {
            string name = "Test_" + Guid.NewGuid().ToString("N");

            // The first call on a name with no stored date returns false, and the second call's
            // true shows that the first call stored a date. A date five days back then falls
            // outside a 3-day range and inside a 6-day one.
            Assert.False(Utils.IsDateWithinRange(name, 3));
            Assert.True(Utils.IsDateWithinRange(name, 3));
            Store.InsertValue(Settings, name, DateTime.Now.AddDays(-5).Ticks.ToString());
            Assert.False(Utils.IsDateWithinRange(name, 3));
            Assert.True(Utils.IsDateWithinRange(name, 6));
        }

        [Fact]
        public void BytesAreShownInTheLargestUnitThatFits()
        {
            // A null input gives the empty string, and 1 takes the singular "Byte". 1536 / 1024 =
            // 1.5 KB, and the comma replace accepts cultures that write "1,5". 3L << 30 is 3 ×
            // 1024³ bytes, exactly 3 GB.
            Assert.Equal("", Utils.FormatBytes(null));
            Assert.Equal("1 Byte", Utils.FormatBytes(1));
            Assert.Equal("512 Bytes", Utils.FormatBytes(512));
            Assert.Equal("1.5 KB", Utils.FormatBytes(1536).Replace(',', '.'));
            Assert.Equal("3 GB", Utils.FormatBytes(3L << 30));
        }

        [Fact]
        public void TheMachineIdIsAStableSha256OfTheMacAddress()
        {
            string id = Utils.GetMACAddress();

            // The id is the base64 form of 32 bytes, the length of a SHA-256 digest. A second call
            // returns the same text, so the id holds no random or time-based part.
            Assert.Equal(32, Convert.FromBase64String(id).Length);
            Assert.Equal(id, Utils.GetMACAddress());
        }

        [Fact]
        public void StoredFilesRoundTripThroughTheCompressedJson()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                Utils.SaveJSONToFile(file, new NameValueColumns { Name = "n", Value = "é" });
                // ReadJSONFromFile returns the JSON text, which matches the serialised object
                // including the non-ASCII "é". The raw file text differs from it, showing the file
                // is not stored as plain JSON.
                Assert.Equal("{\"Name\":\"n\",\"Value\":\"é\"}", Utils.ReadJSONFromFile(file));
                Assert.NotEqual(Utils.ReadJSONFromFile(file), File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LoggingAHighPriorityMessageWithoutAnExceptionDoesNotThrowAndAnExternalLoggerGetsEveryPart()
        {
            // A fresh ControllerLogging is installed so Log has a logger, and a High-priority
            // Exception entry with a null exception must not throw.
            talnenia.Controller.Controller.Logger = new ControllerLogging();
            talnenia.Controller.Controller.Log("no exception", null, LogCategory.Exception, LogPriority.High);

            Exception thrown;
            try
            {
                // Throwing and catching gives the exception a non-null StackTrace, which the last
                // assertion needs; a newly constructed exception has none.
                throw new InvalidOperationException("boom " + Guid.NewGuid());
            }
            catch (Exception ex)
            {
                thrown = ex;
            }
            string message = "failed " + Guid.NewGuid();
            var lines = new List<string>();
            // This external logger collects every text it is handed, under a lock. The Critical
            // call must pass the message, the exception's message and its stack trace as separate
            // texts.
            talnenia.Controller.Controller.ExternalLogger = (text, category, priority) => { lock (lines) lines.Add(text); return 0; };
            try
            {
                talnenia.Controller.Controller.Log(message, thrown, LogCategory.Exception, LogPriority.Critical);
            }
            finally
            {
                // Both statics are cleared so later tests do not log into this list or through
                // this logger.
                talnenia.Controller.Controller.ExternalLogger = null;
                talnenia.Controller.Controller.Logger = null;
            }
            Assert.Contains(message, lines);
            Assert.Contains(thrown.Message, lines);
            Assert.Contains(thrown.StackTrace, lines);
        }
    }
}
