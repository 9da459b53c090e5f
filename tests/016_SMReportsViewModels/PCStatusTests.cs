/*
 * Opens the PC status page through the menu's Reports command and follows what it does. The
 * container holds the status page, wizard parent and memory view models. AppContext wraps a
 * journal that, as the final assertion shows, records each region and view shown. The test waits
 * for the analysis progress grid to show and hide, runs the private memory step by reflection, and
 * compares the storage tool's free percentage with the machine's ready drives. It then presses the
 * cleanup and memory buttons and checks which tool each one hands to.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SM.Reports.ViewModels;
using SM.Tools.Wizards.ViewModels;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Tools;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;
using AppContext = talnenia.Infrastructure.AppContext;
using Journal = talnenia.Tests.Tools.ToolsTests.Journal;

namespace talnenia.Tests.Reports
{
    /// <summary>PC status as the menu's Reports entry opens it, and the two tools it hands on to.</summary>
    [Collection("ACController")]
    public class PCStatusTests
    {
        [Fact]
        public void TheMenuOpensThePageWhichRunsItsAnalysisAndHandsOnToCleanupAndMemoryMechanic()
        {
            var events = new EventAggregator();
            var journal = new Journal();
            new AppContext(new LoggerAdapter(), journal);
            var container = new CompositionContainer(new TypeCatalog(typeof(PCStatusTabViewModel), typeof(WizardParentViewModel), typeof(MemoryMechanicViewModel)));
            container.ComposeExportedValue<IEventAggregator>(events);
            container.ComposeExportedValue<ILoggerFacade>(new LoggerAdapter());
            var status = container.GetExportedValue<PCStatusTabViewModel>();
            var memory = container.GetExportedValue<MemoryMechanicViewModel>();
            var analysing = new List<bool>();
            // Changes are recorded under a lock because the test thread reads the list while the
            // analysis raises them, possibly from another thread.
            status.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(status.Grid_AnalysisInProgressVisibility)) lock (analysing) analysing.Add(status.Grid_AnalysisInProgressVisibility); };

            new MenuControlViewModel(events).ReportsIntelliStatusCommand.Execute(null);
            // However the run ends (here the figures go through WPF's dispatcher, which Mono lacks), the progress grid goes and refresh comes back.
            Assert.True(SpinWait.SpinUntil(() => { lock (analysing) return analysing.Count == 2; }, 30000));
            Assert.Equal(new[] { true, false }, analysing);
            Assert.True(status.BtnRefreshStatsEnabled);

            // The memory step as the run takes it, and the storage figures' data (its drives go to WPF's dispatcher): this machine's.
            typeof(PCStatusTabViewModel).GetMethod("MemoryInfoAnalyze", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(status, null);
            // The total is compared with Visual Basic's ComputerInfo figure, formatted the same
            // way. Free memory moves too fast to compare, so it is only checked non-empty.
            Assert.Equal(Utils.FormatBytes((long)new Microsoft.VisualBasic.Devices.ComputerInfo().TotalPhysicalMemory), status.TxtPhysicalTotalMemValue);
            Assert.NotEmpty(status.TxtPhysicalFreeMemValue);
            var drives = ((StorageInfoToolModel)SDKModel.Tools[ToolEnum.StorageInfo]).PerformAction(ActionEnum.Full, LogicModel._STORAGEINFO, false).LDrives;
            var machine = DriveInfo.GetDrives().Where(d => d.IsReady).ToList();
            // Free space over all ready drives combined; for example, 50 GB free of 200 GB gives
            // 25. The cast truncates.
            var freePercent = (int)(100 * machine.Sum(d => d.TotalFreeSpace) / machine.Sum(d => d.TotalSize));
            // The margin of ±1 allows for truncation and for disk use changing between the two
            // readings.
            Assert.InRange(drives.PctFreeSpace, freePercent - 1, freePercent + 1);

            status.BtnPCCleanUpCommand.Execute(null);
            // The cleanup button hands the wizard the Cureit tool.
            Assert.Equal(ToolEnum.Cureit, container.GetExportedValue<WizardParentViewModel>().ToolId);
            status.BtnMemOptimizeCommand.Execute(null);
            Assert.Equal(SDKModel.Tools[ToolEnum.MEMORY_DEFRAG].DisplayName, memory.TxtHeaderToolName);

            // The journal order is the page, then cleanup, then the memory optimizer.
            Assert.Equal(new[] { "MainRegion PCStatusTabView", "WorkspaceRegion UC_ShellItem_CleanupContent", "WorkspaceRegion Tools_MemoryOptimizer" }, journal.Lines);
        }
    }
}
