/*
 * Composes the dashboard view model through MEF the way the program does and checks its behaviour.
 * Compose builds a container from the module, overview and active-care types, supplies the test's
 * event aggregator, and records every dashboard it returns. Each test drives the view model
 * through its commands and selected-index properties. Results are observed through Prism events
 * subscribed on the same aggregator and through the shared user settings store. Dispose detaches
 * the recorded dashboards from the entitlement singleton, so it reaches only dashboards made
 * through Compose. Tests that change stored settings or hidden tools put them back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using SM.Dashboard;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using Xunit;
using AppContext = talnenia.Infrastructure.AppContext;

namespace talnenia.Tests.Dashboard
{
    /// <summary>
    /// The dashboard's jobs that run without WPF: its module and view model composed as the program
    /// composes them, analysis, hiding a card, opening a tool from a card, activation and the repair
    /// behind the licence. (Mono has no WPF: a method that touches the WPF dispatcher does not run.)
    /// </summary>
    [Collection("ACController")]
    public class DashboardTests : IDisposable
    {
        /// <summary>
        /// The user database is a process-wide singleton, so settings written here outlive the
        /// test; this is why the tests restore what they change.
        /// </summary>
        private static UserDBController Store => UserDBController.Instance;
        private static string Settings => ControllerTables.UserSettingsTable;
        /// <summary>
        /// Every dashboard Compose hands out, kept so Dispose can unhook it.
        /// </summary>
        private readonly List<OverviewViewModel> composed = new List<OverviewViewModel>();

        private OverviewViewModel Compose(IEventAggregator events)
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(DashboardModule), typeof(OverviewViewModel), typeof(ActiveCareViewModel)));
            // The generic argument is inferred from the parameter's static type, IEventAggregator,
            // so the aggregator is exported under that contract for the view models' imports.
            container.ComposeExportedValue(events);
            // Assert.Single fails on zero or several IModule exports, so this also checks that the
            // catalog yields exactly one module.
            Assert.IsType<DashboardModule>(Assert.Single(container.GetExportedValues<IModule>()));
            var dashboard = container.GetExportedValue<OverviewViewModel>();
            composed.Add(dashboard);
            return dashboard;
        }

        /// <summary>
        /// The dashboards leave the entitlement singleton's events, whose handlers queue work on the
        /// WPF dispatcher, which other parts' tests would otherwise reach under Mono.
        /// </summary>
        public void Dispose()
        {
            foreach (var dashboard in composed)
            {
                // Removing a freshly built delegate works because removal matches on target and
                // method, not on delegate identity. Removing a handler that is not attached
                // changes nothing.
                EntitlementController.Instance.ProductChangedEvent -= Handler(dashboard, "ProductChangedHandler");
                EntitlementController.Instance.EntitlementUpdateFinishedEvent -= Handler(dashboard, "EntitlementUpdateFinishedHandler");
            }
        }

        private static EventHandler Handler(OverviewViewModel dashboard, string name)
        {
            // GetMethod returns null when no private instance method has that name, and
            // CreateDelegate then throws. A missing handler therefore fails Dispose instead of
            // being skipped.
            return (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), dashboard,
                typeof(OverviewViewModel).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic));
        }

        private static DateTime HiddenUntil(int toolId)
        {
            // The expiry key is the HideToolExpiryDate column name, an underscore and the tool id;
            // for example, tool 540 is stored under that name followed by "_540". The stored text
            // is converted back to a date.
            return Utils.ConvertToDate(Store.SelectValue(Settings, UserDataTableColumns.HideToolExpiryDate + "_" + toolId));
        }

        [Fact]
        public void AnalyzeLocksTheMenusRecordsTheRunAndCountsARepairOnlyForAListedTool()
        {
            var events = new EventAggregator();
            var dashboard = Compose(events);
            var unlocked = new ManualResetEvent(false);
            bool locked = false;
            // A true publish sets the flag and a false one releases the wait handle, so the test
            // learns both that the menus locked and that they unlocked.
            events.GetEvent<MenuLockUnlockEvent>().Subscribe(isLocked => { if (isLocked) locked = true; else unlocked.Set(); });
            // Taken before the run, so the stored last-run time can be checked as not earlier than
            // this.
            DateTime before = Utils.DateTimeNow;

            dashboard.AnalyzeNowCommand.Execute(null);

            // WaitOne returns false after 30000 ms with no unlock, which fails the test instead of
            // hanging it.
            Assert.True(unlocked.WaitOne(30000));
            Assert.True(locked);
            Assert.False(dashboard.IsProgressVisible);
            Assert.True(Utils.ConvertToDate(Store.SelectValue(Settings, UserDataTableColumns.LastAnalyzeRunTime)) >= before);

            // A repair that a tool screen reports counts only for a tool the analysis listed, and
            // takes that tool's card off (018's NetBooster screen reports its own name for it).
            int history = 0;
            // Counts HistorySelectedEvent publishes, the visible sign that a reported repair was
            // accepted.
            events.GetEvent<HistorySelectedEvent>().Subscribe(id => history++);
            events.GetEvent<HomePageToolRepairedEvent>().Publish((int)ToolEnum.GuardMode);
            Assert.Equal(0, history);
            // Setting IsNetBooster marks NetBooster as listed. The next report then raises one
            // history event and clears the flag.
            dashboard.IsNetBooster = true;
            events.GetEvent<HomePageToolRepairedEvent>().Publish((int)ToolEnum.NetBooster);
            Assert.Equal(1, history);
            Assert.False(dashboard.IsNetBooster);
        }

        [Fact]
        public void AHiddenCardStaysHiddenForTheChosenDays()
        {
            var dashboard = Compose(new EventAggregator());
            // The internet cleaner's card is hidden under the id Options lists it with.
            int card = (int)ToolEnum.mk_Toolbox_InternetCleaner_30;
            try
            {
                // Index 1 on a card's selector is the hide choice. It opens the hide dialog and
                // resets the selector to -1 so the same entry can be picked again.
                dashboard.InternetCleanerSelectedIndex = 1;
                Assert.True(dashboard.IsHideDialogVisible);
                Assert.Equal(-1, dashboard.InternetCleanerSelectedIndex);
                // Hide choice 2 is expected to give seven days. OK closes the dialog, resets the
                // choice to 0 and stores the expiry.
                dashboard.HideSelectedIndex = 2;
                dashboard.HideOKCommand.Execute(null);
                Assert.False(dashboard.IsHideDialogVisible);
                Assert.Equal(0, dashboard.HideSelectedIndex);
                // The window is 167 to 168 hours rather than exactly 168 because time passes
                // between storing the expiry and reading the clock here.
                Assert.InRange((HiddenUntil(card) - Utils.DateTimeNow).TotalHours, 167, 168);

                // A tool hidden so counts as settled: the shield (540) then reads as installed.
                Utils.HideTool(540, 24, false);
                // The setter is given false, yet the getter reads true while tool 540 is hidden.
                // The value is therefore derived from the hidden state, not only from the last
                // assignment.
                dashboard.IsSystemShieldInstalled = false;
                Assert.True(dashboard.IsSystemShieldInstalled);
                // A period of 0 clears the hide, after which the same false assignment sticks.
                Utils.HideTool(540, 0, false);
                dashboard.IsSystemShieldInstalled = false;
                Assert.False(dashboard.IsSystemShieldInstalled);
            }
            finally
            {
                // Both hides are cleared even when an assertion fails, since later tests share the
                // store.
                Utils.HideTool(card, 0, false);
                Utils.HideTool(540, 0, false);
            }
        }

        [Fact]
        public void ACardOpensItsToolOrTheHideDialogAndIsReadyToBePickedAgain()
        {
            var events = new EventAggregator();
            var dashboard = Compose(events);
            int wizard = -1;
            // Holds the last tool id carried by WizardSelectedEvent; -1 means none has arrived.
            events.GetEvent<WizardSelectedEvent>().Subscribe(tool => wizard = tool);
            // Every card selector starts at -1, meaning nothing is selected, which is also the
            // state each selection returns to.
            Assert.All(new[] { dashboard.InternetCleanerSelectedIndex, dashboard.WindowsCleanerSelectedIndex,
                dashboard.RegistryCleanerSelectedIndex, dashboard.MemoryDefragSelectedIndex, dashboard.SecurityOptimizerSelectedIndex,
                dashboard.PrivacyShieldSelectedIndex, dashboard.NetBoosterSelectedIndex, dashboard.RepairBrokenInternetIndex,
                dashboard.StartupOptimizerSelectedIndex, dashboard.DiskDefragSelectedIndex }, index => Assert.Equal(-1, index));

            // Index 0 opens the tool. It publishes the NET_BOOSTER wizard event, leaves the hide
            // dialog shut and resets the selector.
            dashboard.NetBoosterSelectedIndex = 0;
            Assert.Equal((int)ToolEnum.NET_BOOSTER, wizard);
            Assert.False(dashboard.IsHideDialogVisible);
            Assert.Equal(-1, dashboard.NetBoosterSelectedIndex);

            // Index 1 opens the hide dialog instead, and cancel closes it.
            dashboard.NetBoosterSelectedIndex = 1;
            Assert.True(dashboard.IsHideDialogVisible);
            dashboard.HideCancelCommand.Execute(null);
            Assert.False(dashboard.IsHideDialogVisible);
        }

        [Fact]
        public void ARepairAsksFirstAndStaysBlockedWithoutALicence()
        {
            // Read first so the finally block can restore the setting, or delete it if it had no
            // value.
            string prompt = Store.SelectValue(Settings, UserDataTableColumns.PromptBeforeRepair);
            try
            {
                var events = new EventAggregator();
                var dashboard = Compose(events);
                bool ran = false;
                // Any menu lock or unlock publish sets the flag, so it detects a repair starting
                // at all.
                events.GetEvent<MenuLockUnlockEvent>().Subscribe(locked => ran = true);
                // With the prompt setting on, RepairCommand raises the warning instead of
                // repairing.
                Store.InsertValue(Settings, UserDataTableColumns.PromptBeforeRepair, bool.TrueString);

                dashboard.RepairCommand.Execute(null);
                Assert.True(dashboard.PromptRepairWarning);
                Assert.Equal((int)ToolEnum.UnifiedRepair, dashboard.RepairToolId);

                // Confirmed with "don't ask again"; the licence stand-in refuses, so no repair starts.
                dashboard.DontPromptAgain = true;
                // Confirming with DontPromptAgain set writes false to the stored prompt setting
                // and closes the warning.
                dashboard.RepairToolCommand.Execute(null);
                Assert.False(dashboard.PromptRepairWarning);
                Assert.False(Store.SelectBoolValue(Settings, UserDataTableColumns.PromptBeforeRepair));
                // Half a second gives a background repair time to publish a menu lock before the
                // check.
                Thread.Sleep(500);
                Assert.False(ran);
                Assert.False(dashboard.IsProgressVisible);
            }
            finally
            {
                // Null or empty means the key had no value before, so it is deleted rather than
                // stored empty.
                if (string.IsNullOrEmpty(prompt))
                    Store.DeleteValue(Settings, UserDataTableColumns.PromptBeforeRepair);
                else
                    Store.InsertValue(Settings, UserDataTableColumns.PromptBeforeRepair, prompt);
            }
        }

        [Fact]
        public void TheCardsAndActivationOpenTheViewsWhoseEventsTheyPublish()
        {
            var events = new EventAggregator();
            var dashboard = Compose(events);
            var journal = new Tools.ToolsTests.Journal();
            // AppContext is created around the journal. The expected list shows navigation lines
            // landing in it alongside the event lines below.
            new AppContext(new LoggerAdapter(), journal);
            // Each subscription writes its own prefix and the id the event carries, so the
            // expected list records order, payload and view together.
            events.GetEvent<ActivateNowSelectedEvent>().Subscribe(id => journal.Add("activate " + id));
            events.GetEvent<ActiveCareSelectedEvent>().Subscribe(id => journal.Add("activecare " + id));
            events.GetEvent<LBRealTimeSelectedEvent>().Subscribe(id => journal.Add("liveboost " + id));
            events.GetEvent<StartupOptimizerSelectedEvent>().Subscribe(id => journal.Add("startup " + id));

            // Fix now takes the activation path too: the licence stand-in leaves no e-mail address.
            dashboard.ActivateNowCommand.Execute(null);
            dashboard.FixNowCommand.Execute(null);
            dashboard.ActiveCareViewCommand.Execute(null);
            // The ActiveCare card's index 0 repeats the view command: it publishes 4 and navigates
            // to the same view.
            dashboard.ActiveCareSelectedIndex = 0;
            dashboard.LiveBoostViewCommand.Execute(null);
            // The OptiCore and RAM Jet selections give the same view-then-11 pair as the Live
            // Boost command, which accounts for the three identical pairs.
            dashboard.OptiCoreSelectedIndex = 0;
            dashboard.RAMJetSelectedIndex = 0;
            // The two startup entries differ only in payload: 2 for the optimizer and 1 for its
            // recommendation.
            dashboard.StartupOptimizerSelectedIndex = 0;
            dashboard.StartupOptimizerRecommendationSelectedIndex = 0;

            // Assert.Equal compares the sequences element by element, so order and duplicates both
            // count.
            Assert.Equal(new[]
            {
                "activate 0", "WorkspaceRegion MainUserControl", "activate 0", "WorkspaceRegion MainUserControl",
                "activecare 4", "MainRegion ActiveCareView", "activecare 4", "MainRegion ActiveCareView",
                "MainRegion RealTimeStatusView", "liveboost 11", "MainRegion RealTimeStatusView", "liveboost 11", "MainRegion RealTimeStatusView", "liveboost 11",
                "startup 2", "WorkspaceRegion StartupOptimizerView", "startup 1", "WorkspaceRegion StartupOptimizerView"
            }, journal.Lines.Select(TestSupport.ShownView));
        }
    }
}
