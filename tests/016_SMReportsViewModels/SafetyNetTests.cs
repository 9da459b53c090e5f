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

        private static ToolModelBase Registry => SDKModel.Tools[ToolEnum.REGISTRY_CLEANER];

        /// <summary>A registry repair as 018's wizard runs it, saved; the registry undo option is on by default, so it adds a safety net row.</summary>
        private static void StoreBackup(ProfileEnum profile)
        {
            var analysis = (ToolResultModelBase)Registry.PerformAnalysis(profile.ToString(), false);
            Registry.PerformRepair(analysis, true);
        }

        [Fact]
        public void TheSelectedSafetyNetListsTheStoredBackupsAndUndoRollsTheSelectedOneBack()
        {
            var before = Store.UserData.RegistrySafetyNet;
            var runs = new List<string>();
            ToolActionEventHandler end = (t, e) => runs.Add((ToolEnum)e.ToolID + " " + (ActionEnum)e.Action);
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
                Registry.ActionEnd += end;
                safetyNet.PerformUndoRepair();

                Assert.Equal(new[] { ToolEnum.REGISTRY_CLEANER + " " + ActionEnum.ToolActionUndo }, runs);
            }
            finally
            {
                Registry.ActionEnd -= end;
                Store.UserData.RegistrySafetyNet = before;
            }
        }
    }
}
