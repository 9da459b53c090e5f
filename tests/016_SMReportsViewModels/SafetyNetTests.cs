using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Microsoft.Practices.Prism.Events;
using SM.Reports.ViewModels;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Xunit;

namespace talnenia.Tests.Reports
{
    /// <summary>Safety Net as the shell opens it: SafetyNetSelectedEvent lists the stored registry backups, undo rolls one back.</summary>
    [Collection("ACController")]
    public class SafetyNetTests
    {
        private static UserDBController Store => UserDBController.Instance;
        private static string Settings => ControllerTables.UserSettingsTable;

        /// <summary>A registry repair run through the engine stand-in, stored in the safety net as a repair keeps it.</summary>
        private static void StoreBackup(ProfileEnum profile)
        {
            var tool = SDKModel.Tools[ToolEnum.RegistrySafetyNetTool];
            var analysis = (ToolResultModelBase)tool.PerformAnalysis(profile.ToString(), false);
            var repair = (ToolResultModelBase)tool.PerformRepair(analysis, false);
            repair.StoreToolResult(ControllerTables.RegistrySafetyNet, ControllerConstants.SafetyNetPrefix);
        }

        [Fact]
        public void TheSelectedSafetyNetListsTheStoredBackupsAndUndoRollsTheSelectedOneBack()
        {
            var before = Store.UserData.RegistrySafetyNet;
            var runs = new List<string>();
            PendingActionHandler pending = (id, action, isPending) => { if (isPending) runs.Add((ToolEnum)id + " " + action); };
            try
            {
                Store.UserData.RegistrySafetyNet = new[] { new NameValueColumns { Name = "SafetyNet::empty" } };
                StoreBackup(ProfileEnum.Default);
                StoreBackup(ProfileEnum.Quick);
                var events = new EventAggregator();
                var container = new CompositionContainer(new TypeCatalog(typeof(SafetyNetViewModel)));
                container.ComposeExportedValue<IEventAggregator>(events);
                var safetyNet = container.GetExportedValue<SafetyNetViewModel>();

                events.GetEvent<SafetyNetSelectedEvent>().Publish(0);

                Assert.Equal(2, safetyNet.SafetyNetItems.Count);
                Assert.Same(safetyNet.SafetyNetItems[0], safetyNet.SelectedResultModel);
                Assert.Equal(ProfileEnum.Default.ToString(), safetyNet.SelectedResultModel.ProfileName);
                Assert.Equal(ActionEnum.ToolActionRepair, safetyNet.SelectedResultModel.Action);

                // The removal from the list after the rollback goes through WPF's dispatcher, which Mono lacks.
                GlobalSDKEvents.PendingActionEvent += pending;
                safetyNet.PerformUndoRepair();

                Assert.Equal(new[] { ToolEnum.RegistrySafetyNetTool + " " + ActionEnum.ToolActionUndo }, runs);
            }
            finally
            {
                GlobalSDKEvents.PendingActionEvent -= pending;
                Store.UserData.RegistrySafetyNet = before;
            }
        }
    }
}
