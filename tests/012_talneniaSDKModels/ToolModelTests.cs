/*
 * Runs the catalogue models from SDKModel.Tools through analysis, repair, rollback, cancellation,
 * selection and result parsing. The catalogue is shared, so handlers, selections and profile names
 * set on its models outlive a test; finally blocks undo them. Results pass through
 * UserDBController, and tests that read results back clear or write records there first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json.Linq;
using talnenia.Common;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace talnenia.Tests.SDKModels
{
    /// <summary>
    /// The tool models run through SDKModel.Tools and the engine stand-in, as the program uses them.
    /// </summary>
    public class ToolModelTests
    {
        /// <summary>
        /// Profiles are looked up by string, so the enum names are converted once.
        /// </summary>
        static readonly string Home = ProfileEnum.Home.ToString();
        static readonly string Default = ProfileEnum.Default.ToString();

        [Fact]
        public void CatalogueBuildsEveryEngineToolAsItsModelKind()
        {
            var tools = SDKModel.Tools;

            // Distinct counts each enum value once, in case two names share a value; the catalogue
            // holds one model per value.
            Assert.Equal(Enum.GetValues(typeof(ToolEnum)).Cast<ToolEnum>().Distinct().Count(), tools.Count);
            Assert.IsType<NetBoosterToolModel>(tools[ToolEnum.NetBooster]);
            Assert.IsType<StartupOptimizerToolModel>(tools[ToolEnum.Get_StarupItems]);
            // Tools can also be indexed by int; a tool with no special kind is a plain
            // ToolModelBase.
            Assert.IsType<ToolModelBase>(tools[(int)ToolEnum.CMD]);
            Assert.Equal("CMD", tools[ToolEnum.CMD].Name);
            // The profiles of the home tools hold every other tool, as copies of the catalogue's models.
            var home = tools[ToolEnum.All].Profiles[Home];
            // The Home profile of All holds every catalogue entry except five.
            Assert.Equal(tools.Count - 5, home.Tools.Count);
            // Profile tools are separate objects from the catalogue's, so changing one does not
            // change the other.
            Assert.NotSame(tools[ToolEnum.CMD], home.Tools.Single(t => t.ToolID == ToolEnum.CMD));
            // An unknown profile gives null rather than an exception.
            Assert.Null(tools[ToolEnum.All].Profiles["NoSuchProfile"]);
        }

        [Fact]
        public void AnalysisTellsListenersAndPendingStateAndReturnsTheResult()
        {
            var tool = SDKModel.Tools[ToolEnum.CMD];
            var seen = new List<string>();
            ToolActionEventHandler begin = (t, e) => seen.Add("begin " + (ToolEnum)e.ToolID);
            ToolProgressEventHandler progress = (t, e) => seen.Add("progress " + e.Completed + "/" + e.Total);
            ToolActionEventHandler end = (t, e) => seen.Add("end");
            // PendingActionEvent is global, so it is removed in finally.
            PendingActionHandler pending = (id, action, isPending) => seen.Add("pending " + isPending);
            tool.ActionBegin += begin;
            tool.ActionProgress += progress;
            tool.ActionEnd += end;
            GlobalSDKEvents.PendingActionEvent += pending;
            try
            {
                var result = Assert.IsAssignableFrom<ToolResultModelBase>(tool.PerformAnalysis(Default, false));

                // Order traced: pending on, begin, one progress step of 1 out of 1, end, pending
                // off.
                Assert.Equal(new[] { "pending True", "begin CMD", "progress 1/1", "end", "pending False" }, seen);
                Assert.Equal(ToolEnum.CMD, result.ToolID);
                Assert.Equal(Default, result.ProfileName);
                Assert.Equal(ActionEnum.ToolActionAnalyze, result.Action);
                Assert.Equal(ErrorEnum.ToolErrorNone, result.ErrorCode);
            }
            finally
            {
                tool.ActionBegin -= begin;
                tool.ActionProgress -= progress;
                tool.ActionEnd -= end;
                GlobalSDKEvents.PendingActionEvent -= pending;
            }
        }

        [Fact]
        public void AListenerThatCancelsStopsTheRun()
        {
            var tool = SDKModel.Tools[ToolEnum.DRAW];
            bool reset = false;
            // Cancelling in QueryCancel makes the run end as Failed, and ResetCancel is then
            // raised.
            ToolCancelEventHandler cancel = (t, e) => e.Cancel = true;
            ToolResetCancelEventHandler onReset = (t, e) => reset = true;
            tool.QueryCancel += cancel;
            tool.ResetCancel += onReset;
            try
            {
                var result = (ToolResultModelBase)tool.PerformAnalysis(Default, false);

                Assert.Equal(ErrorEnum.Failed, result.ErrorCode);
                Assert.True(reset);
            }
            finally
            {
                tool.QueryCancel -= cancel;
                tool.ResetCancel -= onReset;
            }
        }

        [Fact]
        public void RepairRunsFromTheStoredAnalysisAndRollbackUndoesIt()
        {
            var tool = SDKModel.Tools[ToolEnum.IBU];
            // Run with true; the stored analysis is read back next.
            var analysis = (ToolResultModelBase)tool.PerformAnalysis(Default, true);

            var stored = tool.ReadToolResult(ActionEnum.ToolActionAnalyze, Default);
            Assert.Equal(ToolEnum.IBU, stored.ToolID);
            Assert.Equal(ActionEnum.ToolActionAnalyze, stored.Action);

            // Repair without a result works from the stored analysis, and it returns UndoData for
            // Rollback.
            var repair = Assert.IsAssignableFrom<ToolResultModelBase>(tool.PerformRepair(Default, false));
            Assert.Equal(ActionEnum.ToolActionRepair, repair.Action);
            Assert.NotNull(repair.UndoData);

            var undo = (ToolResultModelBase)tool.Rollback(repair);
            Assert.Equal(ActionEnum.ToolActionUndo, undo.Action);
            // Rolling back anything but a repair throws, and so does giving one tool's repair
            // result to another tool.
            Assert.Throws<ArgumentException>(() => tool.Rollback(analysis));
            Assert.Throws<ArgumentException>(() => SDKModel.Tools[ToolEnum.CMD].PerformRepair(repair, false));
        }

        [Fact]
        public void HomeResultIsRebuiltFromEachSubToolsStoredResultAfterAPartialRun()
        {
            var all = (HomePageToolModel)SDKModel.Tools[ToolEnum.All];
            var subTools = all.Profiles[Home].Tools;
            // Only two tools are ticked; the others (AcceleWrite, connection repair...) have an empty record.
            foreach (var tool in subTools)
                UserDBController.Instance.InsertOrReplace(tool.DBTable, tool.ToolID + "_" + tool.ActiveProfileName, "");
            all.SelectTools(Home, new[] { ToolEnum.CMD, ToolEnum.DRAW });
            try
            {
                all.PerformAnalysis(Home, true);

                var home = all.ReadToolResult(ActionEnum.ToolActionAnalyze, Home);

                // The rebuilt Home result lists every sub tool, but only the two run carry the
                // Analyze action.
                Assert.Equal(subTools.Count, home.Tools.Count);
                Assert.Equal(new[] { ToolEnum.CMD, ToolEnum.DRAW }, home.Tools.Where(t => t.Action == ActionEnum.ToolActionAnalyze).Select(t => t.ToolID).OrderBy(t => t).ToArray());
                Assert.Equal(0, home.ItemsFound);
            }
            finally
            {
                // Every tool is selected again so later tests find the profile as it was.
                all.SelectTools(Home, subTools.Select(t => t.ToolID).ToArray());
            }
        }

        [Fact]
        public void SelectingAToolFromTheUiCascadesToItsSubTools()
        {
            var all = SDKModel.Tools[ToolEnum.All];
            var changed = new List<string>();
            var events = new List<bool>();
            all.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            all.ToolSelectionEvent = (id, selected) => events.Add(selected);
            all.ActiveProfileName = Home;
            // IsFromUI must be true for the selection to cascade.
            all.IsFromUI = true;
            try
            {
                // One deselection clears every sub tool, raises IsSelected once and calls
                // ToolSelectionEvent once with false.
                all.IsSelected = false;

                Assert.All(all.Tools, t => Assert.False(t.IsSelected));
                Assert.Equal(new[] { "IsSelected" }, changed);
                Assert.Equal(new[] { false }, events);

                all.SelectTools(Home, new[] { ToolEnum.CMD, ToolEnum.DRAW });
                Assert.Equal(new[] { ToolEnum.CMD, ToolEnum.DRAW }, all.Tools.Where(t => t.IsSelected).Select(t => t.ToolID).OrderBy(t => t).ToArray());
                // Sub tool ids follow the order of Tools; an unknown profile gives null.
                Assert.Equal(all.Tools.Select(t => (int)t.ToolID).ToArray(), all.GetSubToolIds(Home).Select(t => (int)t).ToArray());
                Assert.Null(all.GetSubToolIds("NoSuchProfile"));
            }
            finally
            {
                all.IsSelected = true;
                all.IsFromUI = false;
                all.ActiveProfileName = null;
                all.ToolSelectionEvent = null;
            }
        }

        [Fact]
        public void ResultsAndItemsReadTheFieldsTheEngineSends()
        {
            var duplicates = new DuplicateFilesToolResult(JObject.Parse(@"{ ToolID: " + (int)ToolEnum.CMD + @", ErrorCode: 0, Action: 0, ElapsedTime: 0, TimeStamp: '2026-01-01T00:00:00',
                FilesScanned: 40, DuplicatesFound: 2, WastedSpace: 2048,
                Items: [ { FileName: 'a.txt', Folder: 'C:\\x', Size: 1024, TimeStamp: '2026-01-01T00:00:00' }, { FileName: 'a.txt', Folder: 'C:\\y', Size: 1024, TimeStamp: '2026-01-01T00:00:00' } ] }"));

            Assert.Equal(40, duplicates.FilesScanned);
            Assert.Equal(2, duplicates.DuplicatesFound);
            Assert.Equal(2048, duplicates.WastedSpace);
            Assert.Equal(new[] { "C:\\x", "C:\\y" }, duplicates.Items.Cast<DuplicateFilesItem>().Select(i => i.Folder).ToArray());

            // A driver whose size is not known yet still reads the fields after the size.
            var driver = new DriverUpdaterItem(JObject.Parse("{ Title: 'Audio', DownloadSize: null, Eula: 'terms' }"));
            Assert.Equal("", driver.DownloadSize);
            Assert.Equal("terms", driver.Eula);
        }

        [Fact]
        public void AStartupItemIsKeptOnOnlyWhileItsKeepOnButtonIsChosen()
        {
            // The no-op selection handle lets the radio setters run; KeptOn checks the keep-on
            // table by display name.
            var item = new StartupItemBase(new JObject()) { DisplayName = "Keep-on test item", ToolResultSelectionHandle = (i, selected) => { } };
            bool KeptOn() => UserDBController.Instance.UserData.StartupOptimizerKeepOnTable.Any(r => r.Name == item.DisplayName);
            item.OFFRadioButton = true;

            // From OFF to keep-on: the OFF button is cleared after keep-on is chosen.
            item.KeepONRadioButton = true;
            item.OFFRadioButton = false;
            Assert.True(KeptOn());

            // From keep-on to ON.
            item.ONRadioButton = true;
            item.KeepONRadioButton = false;
            Assert.False(KeptOn());
        }
    }
}
