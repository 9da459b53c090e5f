using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using SM.Reports.ViewModels;
using SM.Tools.Wizards.ViewModels;
using talnenia.Infrastructure;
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
            status.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(status.Grid_AnalysisInProgressVisibility)) lock (analysing) analysing.Add(status.Grid_AnalysisInProgressVisibility); };

            new MenuControlViewModel(events).ReportsIntelliStatusCommand.Execute(null);
            // However the run ends (here the figures go through WPF's dispatcher, which Mono lacks), the progress grid goes and refresh comes back.
            Assert.True(SpinWait.SpinUntil(() => { lock (analysing) return analysing.Count == 2; }, 30000));
            Assert.Equal(new[] { true, false }, analysing);
            Assert.True(status.BtnRefreshStatsEnabled);

            status.BtnPCCleanUpCommand.Execute(null);
            Assert.Equal(ToolEnum.Cureit, container.GetExportedValue<WizardParentViewModel>().ToolId);
            status.BtnMemOptimizeCommand.Execute(null);
            Assert.Equal(SDKModel.Tools[ToolEnum.MEMORY_DEFRAG].DisplayName, memory.TxtHeaderToolName);

            Assert.Equal(new[] { "MainRegion PCStatusTabView", "WorkspaceRegion UC_ShellItem_CleanupContent", "WorkspaceRegion Tools_MemoryOptimizer" }, journal.Lines);
        }
    }
}
