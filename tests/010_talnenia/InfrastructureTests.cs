/*
 * Exercises navigation, the menu, ActiveCare scheduling, serial activation, licence renewal,
 * per-tool progress and the security-product scan without any WPF window. Tests build their own
 * Prism RegionManager over a MEF CompositionContainer, or an EventAggregator, and construct an
 * AppContext over it. Views therefore arrive in the lambdas given to RegisterRegion rather than on
 * screen. Settings go through the one shared UserDBController instance, and xUnit runs tests of
 * the "ACController" collection one after another, so they don't overlap on that store. Licence
 * tests open a local HTTP endpoint on a free port and point the entitlement code at it through
 * WithLicenceHost.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json.Linq;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Utils;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;
using AppContext = talnenia.Infrastructure.AppContext;

namespace talnenia.Tests.Infrastructure
{
    /// <summary>talnenia.Infrastructure's jobs that run without WPF: navigation, ActiveCare's rules, activation, renewal, progress.</summary>
    [Collection("ACController")]
    public class InfrastructureTests
    {
        /// <summary>
        /// Resolved by its contract name when DisplayFullView("TestFullView") is called, and lands
        /// in AppWindowContent.
        /// </summary>
        [Export("TestFullView")]
        public class FullView { }

        /// <summary>
        /// Only this class also carries ViewExport for AppContent, so GetViews finds exactly one
        /// view for that region.
        /// </summary>
        [Export("TestPartialView"), ViewExport(RegionName = RegionNames.AppContent)]
        public class PartialView { }

        /// <summary>
        /// Never shown directly by the test; the second ShowPreviousView still brings it up, so
        /// navigating back past the first shown view ends on this contract.
        /// </summary>
        [Export("/Views/Home/Dashboard.xaml")]
        public class MainView { }

        /// <summary>
        /// All tests in the collection read and write this one instance, so values stored by one
        /// test are still there for the next.
        /// </summary>
        private static UserDBController Store => UserDBController.Instance;
        private static string Settings => ControllerTables.UserSettingsTable;

        /// <summary>
        /// Re-initialises EntitlementController with false inside the scope
        /// TestSupport.WithLicenceHost opens for the port, then runs the test body in that same
        /// scope.
        /// </summary>
        private static void WithLicenceHost(int port, Action test)
        {
            TestSupport.WithLicenceHost(port, () =>
            {
                EntitlementController.Instance.Initialize(false);
                test();
            });
        }

        [Fact]
        public void NavigationShowsTheExportedViewInItsRegionAndGoesBackThroughTheHistory()
        {
            // The catalogue holds only these three views, so "NoSuchView" below has no export to
            // resolve.
            var container = new CompositionContainer(new TypeCatalog(typeof(FullView), typeof(PartialView), typeof(MainView)));
            var regions = new RegionManager(container);
            object partial = null, full = null;
            // Each callback keeps the last view placed in its region: partial for AppContent, full
            // for AppWindowContent.
            regions.RegisterRegion(RegionNames.AppContent, view => partial = view);
            regions.RegisterRegion(RegionNames.AppWindowContent, view => full = view);
            // The static AppContext calls below put their views into this RegionManager's regions,
            // so this instance must be built before them.
            new AppContext(new LoggerAdapter(), regions);

            // What a region shows when it is registered: the views exported for it.
            Assert.IsType<PartialView>(Assert.Single(ViewExportAttribute.GetViews(container, RegionNames.AppContent)));

            AppContext.DisplayFullView("TestFullView");
            AppContext.DisplayView("TestPartialView");
            Assert.IsType<FullView>(full);
            Assert.IsType<PartialView>(partial);

            // Cleared so the next assertion can only pass if going back really placed FullView
            // again.
            full = null;
            // History trace: FullView then PartialView were shown, so the first step back shows
            // FullView and the second shows MainView.
            AppContext.ShowPreviousView();
            Assert.IsType<FullView>(full);
            AppContext.ShowPreviousView();
            Assert.IsType<MainView>(full);

            // A view nobody exports is only logged, and so is a result without an outcome.
            AppContext.DisplayView("NoSuchView");
            // Both the context and the result are null here, and the call must not throw.
            AppContext.NavigationCallback(new NavigationResult(null, null));
        }

        /// <summary>
        /// The contract the menu's firewall command navigates to.
        /// </summary>
        [Export("FirewallView")]
        public class FirewallPage { }

        [Fact]
        public void TheMenusFirewallItemAnnouncesTheReportAndOpensItsPage()
        {
            var regions = new RegionManager(new CompositionContainer(new TypeCatalog(typeof(FirewallPage))));
            object partial = null;
            regions.RegisterRegion(RegionNames.AppContent, view => partial = view);
            new AppContext(new LoggerAdapter(), regions);
            var events = new EventAggregator();
            // Starts at -1 so that asserting 0 proves the event was published with id 0 rather
            // than left at a default.
            int published = -1;
            // Prism's Subscribe keeps only a weak reference to the delegate by default, so it is
            // held in a local and kept alive until the end with GC.KeepAlive.
            Action<int> onSelected = id => published = id;
            events.GetEvent<FirewallReportSelectedEvent>().Subscribe(onSelected);

            new MenuControlViewModel(events).InternetSecurityFirewallCommand.Execute(null);

            Assert.Equal(0, published);
            Assert.IsType<FirewallPage>(partial);
            // Opening the firewall page also marks the dashboard as not displayed.
            Assert.False(talnenia.Controller.Controller.IsDashBoardDisplayed);
            GC.KeepAlive(onSelected);
        }

        [Fact]
        public void ActiveCareSettingsAreStoredAndItRunsOnlyOutsideTheQuietHoursOnceItsIntervalHasPassed()
        {
            var events = new EventAggregator();
            var activeCare = new ActiveCareViewModel(events);
            // Publishing the selection event with id 0 fills the two cleaner tool lists checked
            // next.
            events.GetEvent<ActiveCareSelectedEvent>().Publish(0);
            Assert.NotNull(activeCare.InternetCleanerTools);
            Assert.NotNull(activeCare.WindowsCleanerTools);
            activeCare.ActiveCareDisableAllSettingCommand.Execute(null);
            Assert.False(activeCare.IsActiveCareSettingEnabled());
            activeCare.ActiveCareDefaultSettingCommand.Execute(null);
            // A fresh view model with no aggregator reads the stored settings, which shows the
            // defaults were written to the store and not just held by the first instance.
            Assert.True(new ActiveCareViewModel(null).IsActiveCareSettingEnabled());
            Assert.True(Store.SelectBoolValue(Settings, UserDataTableColumns.IsOptimizeStartup));

            // Read once, so every quiet-hour window below is built around the same hour.
            int hour = DateTime.Now.Hour;
            // Quiet hours off, weekly interval, last run 8 days ago: the interval has passed, so
            // ActiveCare is ready.
            Store.InsertValue(Settings, UserDataTableColumns.DontRunBetweenCheckbox, false);
            Store.InsertValue(Settings, UserDataTableColumns.TimeFrameFrequencyIndex, (int)TimeFrameFrequency.Week);
            Store.InsertValue(Settings, UserDataTableColumns.ACLastTimeRunTicks, DateTime.Now.AddDays(-8).Ticks);
            Assert.True(activeCare.IsActiveCareReadyToRun());

            // Quiet hours around now, within one day and across midnight.
            Store.InsertValue(Settings, UserDataTableColumns.DontRunBetweenCheckbox, true);
            // Window from hour to hour+1, e.g. 14 to 15 at 14:20; now lies inside it, so it must
            // not run.
            Store.InsertValue(Settings, UserDataTableColumns.DontRunStartIdx, hour);
            Store.InsertValue(Settings, UserDataTableColumns.DontRunEndIdx, hour + 1);
            Assert.False(activeCare.IsActiveCareReadyToRun());
            // Window across midnight: from the current hour to 0, e.g. 14 to 0 at 14:20, or 23 to
            // 1 when it is between 0:00 and 1:00; now is inside either way.
            Store.InsertValue(Settings, UserDataTableColumns.DontRunStartIdx, hour == 0 ? 23 : hour);
            Store.InsertValue(Settings, UserDataTableColumns.DontRunEndIdx, hour == 0 ? 1 : 0);
            Assert.False(activeCare.IsActiveCareReadyToRun());
            // Quiet hours off again, so the last two checks depend only on the interval.
            Store.InsertValue(Settings, UserDataTableColumns.DontRunBetweenCheckbox, false);

            // A week has not passed since the last run, and "Never" never runs.
            Store.InsertValue(Settings, UserDataTableColumns.ACLastTimeRunTicks, DateTime.Now.AddHours(-1).Ticks);
            // An hour is less than the weekly interval, so not ready.
            Assert.False(activeCare.IsActiveCareReadyToRun());
            // The run is again 8 days old, yet Never still returns false, so Never wins over
            // elapsed time.
            Store.InsertValue(Settings, UserDataTableColumns.ACLastTimeRunTicks, DateTime.Now.AddDays(-8).Ticks);
            Store.InsertValue(Settings, UserDataTableColumns.TimeFrameFrequencyIndex, (int)TimeFrameFrequency.Never);
            Assert.False(activeCare.IsActiveCareReadyToRun());
        }

        [Fact]
        public void ActiveCaresSettingsButtonOpensOptionsOnItsSection()
        {
            // The journal replaces the region manager and records each navigation as a line.
            var journal = new Tools.ToolsTests.Journal();
            new AppContext(new LoggerAdapter(), journal);
            var events = new EventAggregator();
            // Writing the event into the same journal lets the assertion check the order: event
            // first, then navigation.
            events.GetEvent<OptionsSelectedEvent>().Subscribe(id => journal.Add("options " + id));

            new ActiveCareViewModel(events).ButtonSettingsCommand.Execute(null);

            // The button publishes OptionsSelectedEvent with id 1, then shows SMOptionsControl in
            // WorkspaceRegion.
            Assert.Equal(new[] { "options 1", "WorkspaceRegion SMOptionsControl" }, journal.Lines.Select(TestSupport.ShownView));
        }

        [Fact]
        public void TheStandInsRefusalShowsNotValidatedAndInputErrorsShowTheirOwnMessage()
        {
            // LicenceServer answers on a free port, and WithLicenceHost points the entitlement
            // code at it.
            int port = TestSupport.FreePort();
            using (new LicenceServer.LicenceServer(port))
            {
                WithLicenceHost(port, () =>
                {
                    var activation = new SerialNumberValidationViewModel(new EventAggregator());
                    // Stored as true first, so seeing false afterwards proves the refusal cleared
                    // it.
                    Store.InsertValue(Settings, ControllerConstants.IsSNValid, true);
                    // Spaces and dashes are stripped before use: " ABCDE-12345-FGHIJ " becomes
                    // "ABCDE12345FGHIJ", as asserted below.
                    activation.SerialNumber = " ABCDE-12345-FGHIJ ";
                    // Called directly on the test thread, so its results can be asserted straight
                    // after it returns.
                    activation.SerialNumberActivationThread();

                    // EC_SERVER_REJECTED is shown as "not validated" (code 1).
                    Assert.False(EntitlementController.IsSNValid);
                    Assert.True(activation.ErrorOneState);
                    Assert.False(activation.SuccessDisplayState || activation.SearchingDisplayState);
                    // After a refusal, activation is enabled again so the user can retry.
                    Assert.True(activation.IsActivationEnabled);
                    Assert.Equal("ABCDE12345FGHIJ", activation.SerialNumber);

                    // An empty key, and two different e-mail addresses, are refused before the service.
                    activation.SerialNumber = "";
                    activation.SerialNumberActivationClick();
                    // Polled for up to 5 seconds instead of asserted at once, because the click
                    // path's state change is waited for.
                    Assert.True(SpinWait.SpinUntil(() => activation.ErrorTwoState, 5000));
                    // The empty key is refused before any request, so the searching state was
                    // never set.
                    Assert.False(activation.SearchingDisplayState);
                    activation.EmailAddress = "one@example.com";
                    activation.EmailAddress2 = "two@example.com";
                    activation.EmailActivationClick();
                    Assert.True(SpinWait.SpinUntil(() => activation.MismatchEmailErrorState, 5000));
                });
            }
        }

        [Fact]
        public void TheRenewalPostsItsRequestToTheLicenceHostSignedWithTheActivationCode()
        {
            int port = TestSupport.FreePort();
            // A bare HttpListener captures the raw renewal request so its path, body and header
            // can be checked.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                WithLicenceHost(port, () =>
                {
                    var activation = new SerialNumberValidationViewModel(new EventAggregator()) { SerialNumber = "ABCDE12345" };
                    // Waiting for the request begins before the renewal starts, so the request can
                    // be read as soon as it arrives.
                    Task<HttpListenerContext> received = listener.GetContextAsync();
                    // The program renews only after the service has accepted a key, which the stand-in never does.
                    Task renewal = Task.Run(() => typeof(SerialNumberValidationViewModel)
                        .GetMethod("SOLLATIARenevalCall", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(activation, null));
                    Assert.True(received.Wait(10000));
                    HttpListenerRequest request = received.Result.Request;
                    string body = new StreamReader(request.InputStream).ReadToEnd();
                    string authorization = request.Headers[EncodedStrings.Get(9834)];
                    // The 404 reply ends the exchange so the renewal call can return; only the
                    // request is checked.
                    received.Result.Response.StatusCode = 404;
                    received.Result.Response.Close();
                    Assert.True(renewal.Wait(10000));

                    Assert.Equal("/prodVerifyRenewal", request.Url.AbsolutePath);
                    JObject json = JObject.Parse(body);
                    Assert.Equal("REN", (string)json["ecomAction"]);
                    Assert.Equal("EN_US", (string)json["language"]);
                    // "NVC psn.signature.salt": the signature is the HMAC of the hashed activation code and salt.
                    Match parts = Regex.Match(authorization, @"^NVC (.*)\.([0-9a-f]{64})\.(.{8})$");
                    Assert.True(parts.Success, authorization);
                    // First step: SHA-256 over the UTF-16 bytes of the activation code followed by
                    // the salt from group 3, written as lowercase hex.
                    string hash = Hex(new SHA256Managed().ComputeHash(Encoding.Unicode.GetBytes("ABCDE12345" + parts.Groups[3].Value)));
                    // Second step: HMAC-SHA256 keyed with that secret over the Base64 of the hex
                    // string's ASCII bytes; its hex must equal group 2.
                    byte[] signed = new HMACSHA256(Encoding.Default.GetBytes("YOUR_SHARED_SECRET"))
                        .ComputeHash(Encoding.Default.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes(hash))));
                    Assert.Equal(Hex(signed), parts.Groups[2].Value);
                });
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void AToolsProgressAndItsCancelReachItsOwnRowAndTheCancelIsAnsweredOnce()
        {
            string profile = ProfileEnum.System.ToString();
            ToolModelBase home = SDKModel.Tools[ToolEnum.All];
            // The parent progress comes from the All tool's System profile. Initalize fills
            // ToolProgressList, and the test uses its first two rows.
            var progress = new MultiProgressBarModel(ToolEnum.All) { ParentToolProgress = home.GetToolProgressModel(profile, false, false) };
            progress.Initalize();
            ToolProgressModel row = progress.ToolProgressList[0], other = progress.ToolProgressList[1];
            ToolModelBase tool = row.ToolModel;
            // The tool is the shared catalogue instance, so these handlers are removed in finally
            // to keep later tests from reaching this progress model.
            tool.ActionProgress += progress.ProgressCallback;
            tool.QueryCancel += progress.QueryCancelCallback;
            tool.ResetCancel += progress.ResetCancelCallback;
            try
            {
                // One analysis reports 1 to its own row, shown as "1%", and leaves the other row
                // at 0.
                tool.PerformAnalysis(profile, false);
                Assert.Equal(1, row.CurrentProgress);
                Assert.Equal("1%", row.ProgressText);
                Assert.Equal(0, other.CurrentProgress);

                // The row's cancel button stops the tool's next action, and only that one.
                row.ToolCancelCommand.Execute(null);
                tool.PerformAnalysis(profile, false);
                Assert.False(row.IsToolRunning);
                Assert.Equal("CanceledText", row.ProgressText);
                Assert.True(other.IsToolRunning);
                // A third run reports "1%" again, so the cancel was reset after being answered
                // once.
                tool.PerformAnalysis(profile, false);
                Assert.Equal("1%", row.ProgressText);
            }
            finally
            {
                tool.ActionProgress -= progress.ProgressCallback;
                tool.QueryCancel -= progress.QueryCancelCallback;
                tool.ResetCancel -= progress.ResetCancelCallback;
            }
        }

        [Fact]
        public void EnabledOutsideSecurityProductsConflictButDefenderAndTheSuitesOwnDoNot()
        {
            // Through the engine, which reports no products: the flags left from an earlier run are cleared.
            InfrastructureUtils.MultipleAVsFound = true;
            Assert.Equal("", InfrastructureUtils.AntivirusInfoAnalyze().Result);
            Assert.False(InfrastructureUtils.MultipleAVsFound);

            // A and B are enabled outsiders. 'Off' has State 1, and the suite's own entry and
            // Windows Defender are exempt, so only A and B conflict.
            var av = new AntivirusItemList(JArray.Parse("[{DisplayName:'A',State:0},{DisplayName:'Off',State:1},{DisplayName:'talnenia AV',State:0},{DisplayName:'Windows Defender',State:0},{DisplayName:'B',State:0}]"));
            var spyware = new AntiSpywareItemList(JArray.Parse("[{DisplayName:'Off',State:0,Enabled:false},{DisplayName:'C',State:0,Enabled:true},{DisplayName:'D',State:0,Enabled:true}]"));
            // Invokes a private static InfrastructureUtils method by name with the list as its
            // only argument.
            Func<string, object, object> call = (name, list) => typeof(InfrastructureUtils).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { list });
            InfrastructureUtils.ListOfConflictingAVs = (string)call("GetConflictingAntiViruses", av);
            Assert.Equal("A;B", InfrastructureUtils.ListOfConflictingAVs);
            Assert.True(InfrastructureUtils.MultipleAVsFound && InfrastructureUtils.IsAntiVirusFound);
            // The spyware pass appends the first enabled product and stops there.
            Assert.Equal(true, call("IsAnySpywareEnabled", spyware));
            Assert.Equal("A;B;C", InfrastructureUtils.ListOfConflictingAVs);
            // The flag is static, so it is reset here to avoid leaking into other tests.
            InfrastructureUtils.MultipleAVsFound = false;
        }

        /// <summary>
        /// Lowercase hex with the dashes removed, e.g. { 0xAB, 0x01 } gives "ab01".
        /// </summary>
        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }
    }
}
