/*
 * Composes the tools module's view models in a MEF container and drives them through commands and
 * Prism events. A Journal is given to AppContext as its region manager, so each navigation becomes
 * a text line. Event subscriptions made in a test write to the same journal, so the order of lines
 * in one list shows whether a screen was navigated to before or after its event was published.
 * Background results are awaited with SpinWait. Tests that attach handlers to the shared
 * NetBooster tool detach them in finally. The wizard tests save their tool selection on exit, and
 * one of them reselects every tool first. Walk flattens a tool's nested easy-profile sub-tools for
 * those selection checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Newtonsoft.Json.Linq;
using SM.Tools;
using SM.Tools.Wizards.ViewModels;
using talnenia.Common;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;
using AppContext = talnenia.Infrastructure.AppContext;

namespace talnenia.Tests.Tools
{
    /// <summary>
    /// The tools module's jobs that run without WPF: its view models composed as the program composes
    /// them, on the engine stand-in, with navigation recorded instead of shown. (Mono has no WPF, so
    /// whatever a job queues on the WPF dispatcher does not run here.)
    /// </summary>
    [Collection("ACController")]
    public class ToolsTests
    {
        /// <summary>Records where AppContext navigates, in the order asked, with what the events carried.</summary>
        internal class Journal : IRegionManager
        {
            /// <summary>
            /// Both writers lock the list because navigation and event handlers may append from
            /// worker threads.
            /// </summary>
            public readonly List<string> Lines = new List<string>();

            public void RequestNavigate(string regionName, Uri source, Action<NavigationResult> navigationCallback)
            {
                // OriginalString keeps a relative contract name such as "MemoryMechanic_Default"
                // exactly as it was passed.
                lock (Lines) Lines.Add(regionName + " " + source.OriginalString);
                // Reports success immediately and on the caller's thread, so any code in the
                // callback runs before RequestNavigate returns.
                navigationCallback(new NavigationResult(true, null));
            }

            public void Add(string line)
            {
                lock (Lines) Lines.Add(line);
            }
        }

        private static CompositionContainer Compose(IEventAggregator events, Journal journal)
        {
            // The new AppContext is not kept. The tests rely on constructing it with the journal
            // to make the journal the target of the view models' navigation.
            new AppContext(new LoggerAdapter(), journal);
            // Only these ten types, plus the two values exported below, are in the container, so
            // every import the view models need must be satisfied from this set.
            var container = new CompositionContainer(new TypeCatalog(typeof(ToolsViewModel), typeof(WizardParentViewModel), typeof(AdvancedUninstallerViewModel),
                typeof(WindowsDialogs), typeof(NetBoosterOptimizeViewModel), typeof(NetBoosterRestoreViewModel), typeof(NetTunerViewModel), typeof(StartupOptimizerViewModel),
                typeof(MemoryMechanicViewModel), typeof(ProgramAcceleratorViewModel)));
            // Each test exports its own aggregator, so subscriptions from one test do not hear
            // another test's events.
            container.ComposeExportedValue(events);
            container.ComposeExportedValue<ILoggerFacade>(new LoggerAdapter());
            return container;
        }

        private static void WaitFor(Func<bool> condition)
        {
            // A 30-second limit turns a result that never arrives into a failed assertion instead
            // of a hung run.
            Assert.True(SpinWait.SpinUntil(condition, 30000));
        }

        [Fact]
        public void EachToolTileOpensItsScreenAndTellsItWhatToLoad()
        {
            var events = new EventAggregator();
            var journal = new Journal();
            var tools = Compose(events, journal).GetExportedValue<ToolsViewModel>();
            events.GetEvent<MemoryMechanicSelectedEvent>().Subscribe(i => journal.Add("memory " + i));
            events.GetEvent<ProgramAcceleratorSelectedEvent>().Subscribe(i => journal.Add("accelerator " + i));
            events.GetEvent<NetBoosterOptimizeSelectedEvent>().Subscribe(i => journal.Add("netbooster " + i));
            events.GetEvent<StartupOptimizerSelectedEvent>().Subscribe(i => journal.Add("startup " + i));

            // The five commands run in this order. Each one adds a navigation line followed by an
            // event line, which shows that navigation comes before the publish.
            tools.MemoryMechanicCommand.Execute(null);
            // Disk Defrag opens the Program Accelerator screen with 0, while the accelerator
            // command below sends 1. That is why two "accelerator" lines differ only in their
            // number.
            tools.DiskDefragCommand.Execute(null);
            tools.ProgramAcceleratorCommand.Execute(null);
            // The generic tile command takes the tool as its parameter; here, NetBooster gives the
            // BoardNetBoosterNew screen.
            tools.ToolActionCommand.Execute(ToolEnum.NetBooster);
            tools.StartupOptimizerToolActionCommand.Execute(null);

            Assert.Equal(new[]
            {
                "WorkspaceRegion MemoryMechanic_Default", "memory 0",
                "WorkspaceRegion ProgAccelerator_Default", "accelerator 0",
                "WorkspaceRegion ProgAccelerator_Default", "accelerator 1",
                "WorkspaceRegion BoardNetBoosterNew_Default", "netbooster 0",
                "WorkspaceRegion StartupOptimizer_Default", "startup 0"
            }, journal.Lines);
        }

        [Fact]
        public void ACleanupToolOpensTheWizardOnItsSelectionAndTheMenuOnlyRefreshesThePage()
        {
            var events = new EventAggregator();
            var journal = new Journal();
            var container = Compose(events, journal);
            var tools = container.GetExportedValue<ToolsViewModel>();
            var wizard = container.GetExportedValue<WizardParentViewModel>();

            // The menu's Clean entry publishes 0: the incinerator buttons are read back, nothing opens.
            events.GetEvent<WizardSelectedEvent>().Publish(0);
            Assert.Empty(journal.Lines);
            Assert.True(tools.Btn_InstallIncineratorVisibility);
            Assert.False(tools.Btn_UnInstallIncineratorVisibility);

            // The dashboard publishes a tool id; the tile passes one as its command parameter.
            events.GetEvent<WizardSelectedEvent>().Publish((int)ToolEnum.GuardMode);
            // The wizard takes the published id and starts in the analyze state as soon as Publish
            // returns.
            Assert.Equal(ToolEnum.GuardMode, wizard.ToolId);
            Assert.True(wizard.IsAnalyzeState);
            Assert.False(wizard.IsResultState);
            Assert.Equal(wizard.ToolModel.DisplayName, wizard.TxtHeaderToolName);

            tools.ListToolActionCommand.Execute(ToolEnum.SoftwareInventory);
            // There are two Wizard_Default lines: one from the GuardMode publish and one from this
            // list action. The menu's 0 added none.
            Assert.Equal(new[] { "WorkspaceRegion Wizard_Default", "WorkspaceRegion Wizard_Default" }, journal.Lines);
            var uninstaller = container.GetExportedValue<AdvancedUninstallerViewModel>();
            // The uninstaller's result is filled in later, so the test waits for it before
            // checking which tool it was given.
            WaitFor(() => uninstaller.ToolResultModel != null);
            Assert.Equal(ToolEnum.SoftwareInventory, uninstaller.ToolId);
        }

        [Fact]
        public void SystemShieldTasksOpenTheirScreensAndOptionsHearsFirst()
        {
            var events = new EventAggregator();
            var journal = new Journal();
            var tools = Compose(events, journal).GetExportedValue<ToolsViewModel>();
            events.GetEvent<OptionsSelectedEvent>().Subscribe(i => journal.Add("options " + i));
            events.GetEvent<SSWizardScanSelectedEvent>().Subscribe(path => journal.Add("scan '" + path + "'"));
            events.GetEvent<SSQuarantineSelectedEvent>().Subscribe(i => journal.Add("quarantine " + i));
            events.GetEvent<SSHistorySelectedEvent>().Subscribe(i => journal.Add("history " + i));

            // Five task numbers give four groups of lines, so one of them records nothing in the
            // journal. The options task publishes 540 before navigating, while the others navigate
            // first, and the scan event carries an empty path.
            foreach (int task in new[] { 0, 3, 4, 5, 6 })
                tools.StartSystemShieldButtonCommand.Execute(task);

            Assert.Equal(new[]
            {
                "WorkspaceRegion SystemShieldScanner_XLarge", "scan ''",
                "options 540", "WorkspaceRegion SystemShieldOpts_Large",
                "WorkspaceRegion SystemShieldQuarantine_XLarge", "quarantine 0",
                "WorkspaceRegion SystemShieldHistory_XLarge", "history 0"
            }, journal.Lines);
        }

        [Fact]
        public void IncineratorButtonsFollowTheEngineAndViewingFilesWithoutAShellIsOnlyLogged()
        {
            var tools = Compose(new EventAggregator(), new Journal()).GetExportedValue<ToolsViewModel>();

            // The engine stand-in reports no incinerator: enabling it registers it and reads the state back.
            tools.Install_IncineratorCommand.Execute(null);

            // The install command leaves the engine still reporting no incinerator, and the three
            // button states below follow that report.
            Assert.False(ToolIncinerator.IsIncinInstalled());
            Assert.True(tools.Btn_InstallIncineratorVisibility);
            Assert.False(tools.Btn_UnInstallIncineratorVisibility);
            Assert.False(tools.BtnViewFilesIncineratorEnabled);
            // Shell32 is not here: the desktop refresh fails inside the handler's guard.
            tools.BtnViewFilesIncineratorCommand.Execute(null);
        }

        /// <summary>The sub-tools the wizard offers, as deep as they go: those of each tool's easy profile.</summary>
        private static IEnumerable<ToolModelBase> Walk(ToolModelBase tool)
        {
            // A tool with no Profiles, or with a null easy entry, has no sub-tools, which ends the
            // recursion.
            var subTools = tool.Profiles?[ProfileEnum.easy.ToString()]?.Tools ?? Enumerable.Empty<ToolModelBase>();
            // Depth-first and pre-order. Sub-tools A (holding A1) and B give A, A1, B.
            return subTools.SelectMany(t => new[] { t }.Concat(Walk(t)));
        }

        [Fact]
        public void TheWizardRestoresTheSelectionSavedOnExitAndAnalyzeNeedsACountedTool()
        {
            var events = new EventAggregator();
            var container = Compose(events, new Journal());
            var wizard = container.GetExportedValue<WizardParentViewModel>();
            wizard.Init(ToolEnum.SystemAV);
            // These six ids are left out. The first remaining entry and the rest are what the
            // assertions below treat as counted.
            var counted = Walk(wizard.ToolModel)
                .Where(t => t.ToolID != ToolEnum.newsandweather && t.ToolID != ToolEnum.youtubevideos && t.ToolID != ToolEnum.recoveryFolder
                            && t.ToolID != ToolEnum.registry && t.ToolID != ToolEnum.clearNewsandWeather && t.ToolID != ToolEnum.ToolsCommonInit).ToList();
            try
            {
                // Only the first counted tool stays selected, and that one is enough to enable
                // Analyze.
                foreach (var tool in counted.Skip(1))
                    tool.IsSelected = false;
                Assert.True(wizard.IsAnalyzeEnabled);
                // The tool itself counts as well.
                counted[0].IsSelected = false;
                // Analyze turns off only when both the first counted tool and the wizard's own
                // tool are cleared.
                wizard.ToolModel.IsSelected = false;
                Assert.False(wizard.IsAnalyzeEnabled);
                counted[0].IsSelected = true;
                wizard.ToolModel.IsSelected = true;
                Assert.True(wizard.IsAnalyzeEnabled);

                wizard.ExitButtonCommand.Execute(null);
                // Saved rows are keyed by the tool id's integer written as a string, with values
                // "True" or "False".
                var saved = UserDBController.Instance.UserData.WizardToolSelection.ToDictionary(r => r.Name, r => r.Value);
                Assert.Equal("True", saved[((int)counted[0].ToolID).ToString()]);
                Assert.All(counted.Skip(1), t => Assert.Equal("False", saved[((int)t.ToolID).ToString()]));
                // Start over reloads the rows that were just saved, and the assertions check that
                // the selection matches them and the wizard is back in the analyze state.
                wizard.StartOverCommand.Execute(null);

                Assert.True(counted[0].IsSelected);
                Assert.All(counted.Skip(1), t => Assert.False(t.IsSelected));
                Assert.True(wizard.IsAnalyzeEnabled);
                Assert.True(wizard.IsAnalyzeState);
            }
            finally
            {
                // All counted tools are reselected and saved again, so later tests find a full
                // selection.
                foreach (var tool in counted)
                    tool.IsSelected = true;
                wizard.ExitButtonCommand.Execute(null);
            }
        }

        [Fact]
        public void AToolOpenedForTheFirstTimeKeepsItsDefaultSelectionBesideAnotherToolsSavedRows()
        {
            var wizard = Compose(new EventAggregator(), new Journal()).GetExportedValue<WizardParentViewModel>();
            // Only another tool's row is saved.
            UserDBController.Instance.UserData.WizardToolSelection = new[] { new talnenia.Controller.NameValueColumns { Name = ((int)ToolEnum.CMD).ToString(), Value = "True" } };

            // junkCleanup has no saved row of its own, so the CMD row must not change its default
            // selection.
            wizard.Init(ToolEnum.junkCleanup);

            Assert.All(Walk(wizard.ToolModel), t => Assert.True(t.IsSelected));
            Assert.True(wizard.IsAnalyzeEnabled);
            // Exit saves this tool's selection alongside the CMD row.
            wizard.ExitButtonCommand.Execute(null);
        }

        [Fact]
        public void MemoryMechanicAndTheDiskToolsOpenOnTheirToolAndMode()
        {
            var events = new EventAggregator();
            var container = Compose(events, new Journal());
            var memory = container.GetExportedValue<MemoryMechanicViewModel>();
            var disk = container.GetExportedValue<ProgramAcceleratorViewModel>();

            events.GetEvent<MemoryMechanicSelectedEvent>().Publish(0);
            Assert.True(memory.IsAnalyzeState);
            // Memory Mechanic opens in the analyze state, with its header taken from the
            // MEMORY_DEFRAG tool.
            Assert.Equal(SDKModel.Tools[ToolEnum.MEMORY_DEFRAG].DisplayName, memory.TxtHeaderToolName);

            // 0 is Disk Defrag, any other id Program Accelerator; both start on the drive choice.
            events.GetEvent<ProgramAcceleratorSelectedEvent>().Publish(0);
            Assert.True(disk.DiskDefrag && !disk.ProgramAccelerator && disk.IsSelectDriveState);
            events.GetEvent<ProgramAcceleratorSelectedEvent>().Publish(1);
            Assert.True(disk.ProgramAccelerator && !disk.DiskDefrag);
            // With id 1, the header becomes the ActionAccelerator tool's display name.
            Assert.Equal(SDKModel.Tools[ToolEnum.ActionAccelerator].DisplayName, disk.TxtHeaderToolName);

            // The drive list's query (its drives reach the list through WPF's dispatcher, which Mono lacks): this machine's drives.
            StorageInfoToolResult storage = ((dynamic)SDKModel.Tools[ToolEnum.StorageInfo]).PerformAction(ActionEnum.Analyze, talnenia.Infrastructure.Tools.LogicModel._STORAGEINFO, false);
            // Drives that are not ready are skipped, because DriveInfo.TotalSize throws for them.
            // Each drive becomes "name size fixed ntfs", such as "C:\ 500107862016 True True", on
            // both sides.
            Assert.Equal(DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => d.Name + " " + d.TotalSize + " " + (d.DriveType == DriveType.Fixed) + " " + d.DriveFormat.Equals("NTFS")),
                storage.LDrives.Select(d => d.Drive + " " + d.TotalSpace + " " + d.Fixed + " " + d.IsNTFS));
        }

        [Fact]
        public void TheToolScreensOptionsButtonsOpenOptionsAndStartOverReturnsToTheDriveChoice()
        {
            var events = new EventAggregator();
            var journal = new Journal();
            var container = Compose(events, journal);
            events.GetEvent<OptionsSelectedEvent>().Subscribe(i => journal.Add("options " + i));
            events.GetEvent<ProgramAcceleratorSelectedEvent>().Subscribe(i => journal.Add("accelerator " + i));

            container.GetExportedValue<WizardParentViewModel>().OptionsButtonCommand.Execute(null);
            container.GetExportedValue<AdvancedUninstallerViewModel>().OptionsButtonCommand.Execute(null);
            container.GetExportedValue<MemoryMechanicViewModel>().OptionsButtonCommand.Execute(null);
            var disk = container.GetExportedValue<ProgramAcceleratorViewModel>();
            // The disk screen's Options and Start over commands are both run on the same instance.
            disk.OptionsButtonCommand.Execute(null);
            disk.StartoverButtonCommand.Execute(null);

            // Each line goes through TestSupport.ShownView, which swaps the contract for the type
            // exported under it. Each of the four Options buttons publishes 0 and then navigates.
            // Start over navigates twice before publishing accelerator 0.
            Assert.Equal(new[]
            {
                "options 0", "WorkspaceRegion SMOptionsControl", "options 0", "WorkspaceRegion SMOptionsControl",
                "options 0", "WorkspaceRegion SMOptionsControl", "options 0", "WorkspaceRegion SMOptionsControl",
                "WorkspaceRegion MainUserControl", "WorkspaceRegion ProgramAcceleratorView", "accelerator 0"
            }, journal.Lines.Select(TestSupport.ShownView));
        }

        [Fact]
        public void NetBoosterOptimisesOnceConfirmedAndReportsTheRepairOnceAfterAReload()
        {
            var events = new EventAggregator();
            var netBooster = Compose(events, new Journal()).GetExportedValue<NetBoosterOptimizeViewModel>();
            int repaired = 0;
            // Interlocked is used because the repair event may be raised on the optimising thread.
            events.GetEvent<HomePageToolRepairedEvent>().Subscribe(id => { if (id == (int)ToolEnum.NetBooster) Interlocked.Increment(ref repaired); });
            events.GetEvent<NetBoosterOptimizeSelectedEvent>().Publish(0);
            // The screen is opened twice, as after a reload. The count of 1 below shows that the
            // second load adds no second repair report.
            events.GetEvent<NetBoosterOptimizeSelectedEvent>().Publish(0);
            Assert.True(netBooster.InitialState);

            // Optimize only asks for confirmation; the work starts with the OK command.
            netBooster.OptimizeButtonCommand.Execute(null);
            Assert.True(netBooster.NetBoosterConfirm);
            netBooster.OptimizeOKButtonCommand.Execute(null);

            WaitFor(() => netBooster.OptimizeResultsState && repaired > 0);
            // This pause gives a duplicate report time to arrive before the count is checked.
            Thread.Sleep(200);
            Assert.Equal(1, repaired);
            Assert.False(netBooster.InitialState);
        }

        [Fact]
        public void NetBoosterRestoresTheSettingsTheRadioNamesOnceConfirmed()
        {
            var events = new EventAggregator();
            var restore = Compose(events, new Journal()).GetExportedValue<NetBoosterRestoreViewModel>();
            // The tool object is shared with other tests, so the handler is removed in finally.
            var tool = SDKModel.Tools[ToolEnum.NetBooster];
            var ended = new List<string>();
            ToolActionEventHandler end = (t, e) => { lock (ended) ended.Add(e.Text); };
            tool.ActionEnd += end;
            try
            {
                events.GetEvent<NetBoosterRestoreSelectedEvent>().Publish(0);
                // The screen opens on the original settings radio.
                Assert.True(restore.InitialState && restore.RadioRestoreOriginal);
                restore.RestoreButtonCommand.Execute(null);
                Assert.True(restore.NetBoosterConfirm);
                restore.OptimizeOKButtonCommand.Execute(null);
                WaitFor(() => restore.RestoreResultsState);

                restore.RadioRestoreOriginal = false;
                restore.RadioRestoreWindows = true;
                restore.RestoreButtonCommand.Execute(null);
                restore.OptimizeOKButtonCommand.Execute(null);
                WaitFor(() => restore.RestoreResultsWindowsState);

                // One ActionEnd per restore, in order. Each text names the radio that was chosen.
                Assert.Equal(new[] { "Original", "WindowsDefault" }, ended);
            }
            finally
            {
                tool.ActionEnd -= end;
            }
        }

        [Fact]
        public void ApplyingTheTunerWritesTheTcpSettingsThroughTheTunerProfile()
        {
            var events = new EventAggregator();
            var tuner = Compose(events, new Journal()).GetExportedValue<NetTunerViewModel>();
            var tool = SDKModel.Tools[ToolEnum.NetBooster];
            var ended = new List<string>();
            // Each entry is the action's enum name, then the event text.
            ToolActionEventHandler end = (t, e) => { lock (ended) ended.Add((ActionEnum)e.Action + " " + e.Text); };
            tool.ActionEnd += end;
            try
            {
                events.GetEvent<NetTunerSelectedEvent>().Publish(0);
                // Opening the tuner causes one ActionEnd on its own. Waiting for it keeps that
                // entry ahead of anything the apply adds.
                WaitFor(() => { lock (ended) return ended.Count == 1; });
                tuner.TCP_MTU_Value = "1400";

                // Apply asks for confirmation first, and only OK writes the settings.
                tuner.ApplyButtonCommand.Execute(null);
                Assert.True(tuner.NetBoosterConfirm);
                tuner.OptimizeOKButtonCommand.Execute(null);

                // The write is followed by a read of what was written. (Other tests' screens still
                // listening to the shared tool may add reads of their own.)
                const string write = "Stop PROFILE_WINOPTIMIZEDDEFAULTS", read = "Start Optimized";
                WaitFor(() => { lock (ended) return ended.Contains(write) && ended.Skip(ended.IndexOf(write)).Contains(read); });
                lock (ended)
                {
                    // The first entry is the read made when the tuner opened.
                    Assert.Equal(read, ended[0]);
                    // Exactly one write, even if other screens add more reads.
                    Assert.Single(ended, write);
                    Assert.All(ended, action => Assert.Contains(action, new[] { read, write }));
                }
            }
            finally
            {
                tool.ActionEnd -= end;
            }
        }

        [Fact]
        public void TheStartupOptimizerOpensInTheViewItsStepNames()
        {
            var events = new EventAggregator();
            var startup = Compose(events, new Journal()).GetExportedValue<StartupOptimizerViewModel>();

            // The published step id alone chooses the view.
            events.GetEvent<StartupOptimizerSelectedEvent>().Publish((int)WizardNavigationStepsId.StartupOptimizerBasicView);
            Assert.True(startup.IsBasicView);
            Assert.False(startup.IsExpertView);
            Assert.IsType<StartupOptimizerToolModel>(startup.ToolModel);

            events.GetEvent<StartupOptimizerSelectedEvent>().Publish((int)WizardNavigationStepsId.StartupOptimizerExpertView);
            Assert.True(startup.IsExpertView);
            Assert.False(startup.IsBasicView);

            // A step id that names neither view clears both flags.
            events.GetEvent<StartupOptimizerSelectedEvent>().Publish((int)WizardNavigationStepsId.InitializeImpactAsone);
            Assert.False(startup.IsExpertView || startup.IsBasicView);
        }

        [Fact]
        public void TheUninstallerListSortsByTheColumnAskedInEitherDirection()
        {
            var raw = JObject.Parse(@"{ ""ToolID"": 1087, ""ErrorCode"": 0, ""Action"": 0, ""ElapsedTime"": 0, ""TimeStamp"": ""2022-01-01"", ""Items"": [
                { ""DisplayName"": ""Beta"", ""publisher"": ""Zed"", ""size"": 5, ""version"": ""2.0"", ""installDate"": ""2020-01-02"" },
                { ""DisplayName"": ""Alpha"", ""publisher"": ""Acme"", ""size"": 9, ""version"": ""10.0"", ""installDate"": ""2019-05-06"" },
                { ""DisplayName"": ""Gamma"", ""publisher"": ""Mid"", ""size"": 1, ""version"": ""1.5"", ""installDate"": ""2021-03-04"" } ] }");
            // Three items, each with a publisher, size and install date. The assertions read back
            // only the publishers.
            var result = new SoftwareInventoryToolResult(raw);
            Func<SoftwareInventoryToolResult.SortOrder, SortDirection, string> order = (by, direction) =>
                string.Join(",", result.SortBy(result.InventoryItems, by, direction).Select(i => i.Publisher));

            // Publisher ascending: Acme, Mid, Zed.
            Assert.Equal("Acme,Mid,Zed", order(SoftwareInventoryToolResult.SortOrder.SortByPublisher, SortDirection.Ascending));
            // Size descending, 9, 5, 1, gives Alpha, Beta, Gamma, whose publishers are Acme, Zed,
            // Mid.
            Assert.Equal("Acme,Zed,Mid", order(SoftwareInventoryToolResult.SortOrder.SortBySize, SortDirection.Descending));
            // Install date ascending, 2019-05-06, 2020-01-02, 2021-03-04, gives the same items in
            // the same order as size descending.
            Assert.Equal("Acme,Zed,Mid", order(SoftwareInventoryToolResult.SortOrder.SortByInstallDate, SortDirection.Ascending));
        }
    }
}
