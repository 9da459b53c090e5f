/*
 * Drives the overview screen's analyze and repair flow on a view model whose fields and helpers
 * are shared across the partial class. ReadAnalyzeData either shows stored tool results or starts
 * a fresh analysis through RunAnalyze. Repair requests enter through StartRepair, which may stop
 * at a confirmation prompt; RepairToolClick later resumes from the stored RepairToolId, so that id
 * must be set before either prompt handler runs. PerformToolRepair runs the repair, collects the
 * tools needing further action and then picks a follow-up: the summary, the help item or the
 * markups handler. Each operation publishes MenuLockUnlockEvent(true) before its work and false
 * afterwards.
 */
namespace SM.Dashboard
{
    using talnenia.Infrastructure;
    using talnenia.SDK.Interop;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;
    using talnenia.Infrastructure.Utils;
    using talnenia.SDKModels;
    using talnenia.Common;
    using talnenia.Controller;
    using System.Threading;
    using System.Windows;
    using System.Reflection;
    using talnenia.Controller.SQLite;

    public partial class OverviewViewModel : NotificationObject
    {
        #region Public members

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadAnalyzeData()
        {
            // The branch below depends only on what ReadToolResult loaded into
            // ModelResult.
            ReadToolResult();
            // Loaded results with a tool list are shown directly. A display failure is logged at
            // low priority and not rethrown, and no new analysis is started in that case.
            if (this.ModelResult != null && this.ModelResult.Tools != null)
            {
                try
                {
                    this.DisplayResult();
                }
                catch (Exception e)
                {
                    Logging.Log(CommonUtil.GetCurrentMethodName() + "Display Analysis Result", e, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low);
                }
            }
            else if (EntitlementController.RunOnStart || this.ModelResult == null || ModelResult.ToolID != ToolEnum.Privacy)
            {
                // A new analysis runs when run-on-start is enabled, when nothing was loaded, or
                // when the loaded result is not for Privacy. Only a loaded Privacy result with a
                // null tool list and run-on-start off reaches the trackings handler.
                this.AnalyzeNowClick();
            }
            else
            {
                // Run only periodic/24hrs privacy and run on start is false
                Application.Current.Dispatcher.BeginInvoke(new Action(() => TrackingsButtonHandler(null)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunAnalyze()
        {
            try
            {
                // Menus stay locked for the whole analysis, and both the success and failure paths
                // publish false to unlock them.
                eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(true);
                this.MultiProgressBarModel.Initalize();
                homePageToolModel.PerformAnalysis(profileName, true);
                // PerformAnalysis returns before this call, so ReadToolResult picks up the fresh
                // results.
                ReadToolResult();
                if (this.ModelResult != null)
                {
                    // The run time is saved as its tick count converted to a string. It is written
                    // only when results were read back.
                    DateTime analyzeRunTime = Utils.DateTimeNow;
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                                UserDataTableColumns.LastAnalyzeRunTime, analyzeRunTime.Ticks.ToString());
                    this.DisplayResult();
                    Utils.HideTool(10, profileIndex, false);
                }
                IsProgressVisible = false;
                eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(false);
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Medium);
                // On failure the method still tries to show whatever results are present and
                // swallows any second error. It then hides progress and unlocks menus so the
                // screen is not left busy.
                try
                {
                    this.DisplayResult();
                }
                catch { }
                IsProgressVisible = false;
                eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(false);
            }
            // Reached on both paths, so progress is always hidden when the method returns.
            IsProgressVisible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartRepair(ToolEnum toolId)
        {
            // A visible progress bar means an analyze or repair is already running, so this
            // request is dropped, not queued.
            if (this.IsProgressVisible)
            {
                // none overview views run analyze/repair and user switch to overview view
                return;
            }
            // The id is kept in RepairToolId because a prompted repair resumes later from
            // RepairToolClick. The next two fields are reset so values from an earlier repair do
            // not carry over.
            RepairToolId = (int)toolId;
            isThreatRepair = false;
            toolIdsToSelect = null;

            // With PromptBeforeRepair set, only the warning is raised here and the repair waits
            // for the user's choice.
            if (UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.PromptBeforeRepair))
            {
                this.PromptRepairWarning = true;
                return;
          }

            RepairTool((ToolEnum)RepairToolId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RepairToolClick()
        {
            this.PromptRepairWarning = false;
            // The setting stores the inverse of the checkbox. Ticking DontPromptAgain writes
            // (!true).ToString(), which is "False", so later StartRepair calls skip the prompt.
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                   UserDataTableColumns.PromptBeforeRepair, (!DontPromptAgain).ToString());
            RepairTool((ToolEnum)RepairToolId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DontRepairToolClick()
        {
            // Declining still saves the checkbox choice, so the setting takes effect even when
            // this repair is cancelled.
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                   UserDataTableColumns.PromptBeforeRepair, (!DontPromptAgain).ToString());
            this.PromptRepairWarning = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartRepairThread(ToolEnum toolId)
        {
                    await System.Threading.Tasks.Task.Run(() => PerformToolRepair(toolId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PerformToolRepair(ToolEnum toolId)
        {
            // Cleared at the start and set below when the repair involves tools needing further
            // action. At the end it decides between the help item and the markups handler.
            isFurtherActionNeeded =false;
            try
            {
                eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(true);
                // Privacy repairs skip selection; any other tool is selected on its own before
                // repairing.
                if (toolId != ToolEnum.Privacy)
                {
                    SelectOneTool(toolId);
                }
                eventAggregator.GetEvent<RepairSelectedEvent>().Publish(false);
                PrepareRepairMultiProgressBar();
                this.MultiProgressBarModel.Initalize();
                // Reset here because the list is rebuilt from this repair's results.
                toolIdsToSelect = null;

                // A null result skips all result handling, and the startup page view is closed
                // instead.
                HomePageToolResult result = (HomePageToolResult)homePageToolModel.PerformRepair(ModelResult, true);
                if (result != null)
                {
                    if (toolId == ToolEnum.HotFix)
                    {
                        // After a HotFix repair the thread blocks for 10 seconds before the
                        // results are processed.
                        Thread.Sleep(10000);
                    }
                    // This checks the stored RepairToolId, not toolId. A requested Threat repair
                    // sets both flags even if the results list no tools.
                    if (RepairToolId == (int)ToolEnum.Threat)
                    {
                        isThreatRepair = true;
                      isFurtherActionNeeded = true;
                    }
                    if (result.Tools != null && result.Tools.Count > 0)
                    {
                        // Example: results for Threat and Privacy. Threat sets both flags and is
                        // the only tool collected, so the array holds just Threat.
                        System.Collections.Generic.List<ToolEnum> tempcanceledToolId = new System.Collections.Generic.List<ToolEnum>();
                        foreach (ToolResultModelBase res in result.Tools)
                        {
                            if (res.ToolID == ToolEnum.Threat)
                            {
                                isThreatRepair = true;
                            }
                            if (res.ToolID == ToolEnum.Threat || res.ToolID == ToolEnum.Cleaner
                                || res.ToolID == ToolEnum.Update || res.ToolID == ToolEnum.Security
                                || (int)res.ToolID == 8050)
                            {
                                isFurtherActionNeeded = true;
                                tempcanceledToolId.Add(res.ToolID);
                            }
                        }
                            // With no matching tool the field is left null, not an empty array.
                            if (tempcanceledToolId.Count > 0)
                        {
                            toolIdsToSelect = tempcanceledToolId.ToArray();
                        }
                        else
                        {
                            toolIdsToSelect = null;
                        }
                    }

                    eventAggregator.GetEvent<RepairSelectedEvent>().Publish(true);
                    this.RepairResult = result;
                    if (result.Tools != null && result.Tools.Count > 0)
                    {
                        // DisplayRepairSummary is reassigned only when the result lists tools;
                        // otherwise it keeps its earlier value.
                        this.DisplayRepairSummary = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                                    UserDataTableColumns.DisplaySummaryAfterRepair);
                    }
                    // Passes in the tools the progress bar recorded as cancelled.
                    this.RepairResult.UpdateHomePageResult(this.MultiProgressBarModel.CanceledToolId);
                    IncrementRepairCount();
                    // With no tool needing further action, the help repair item is added and the
                    // results are reread. The overview page is selected unless a summary will be
                    // shown.
                    if (isFurtherActionNeeded == false)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(()
                                    => AddBrowserItem(talnenia.Resources.Resources.Resources.HelpLabelRepair)));
                        ReadToolResult();
                        if (!DisplayRepairSummary)
                        {
                            eventAggregator.GetEvent<OverviewSelectedEvent>().Publish((int)talnenia.SDK.Interop.ToolEnum.HomePage);
                        }
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(()
                                => CloseStartupPageView()));
                }
                this.eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(false);
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low);
                this.eventAggregator.GetEvent<MenuLockUnlockEvent>().Publish(false);
            }
            // Progress is hidden whether the repair succeeded, returned null or threw.
            IsProgressVisible = false;

            // When a tool needs further action and no summary is due, the markups handler is
            // queued on the dispatcher and the overview page is selected.
            if (isFurtherActionNeeded && this.DisplayRepairSummary == false)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(()
                            => MarkupsButtonHandler(null)));
                eventAggregator.GetEvent<OverviewSelectedEvent>().Publish((int)talnenia.SDK.Interop.ToolEnum.HomePage);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddBrowserItem(string itemName)
        {
            // Background priority lets pending UI work run first. Because the caller already posts
            // this through the dispatcher, the event is queued a second time behind that work.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(()
                    => eventAggregator.GetEvent<BrowserItemAddedEvent>()
                                                .Publish(itemName)));
        }
        #endregion
    }
}
