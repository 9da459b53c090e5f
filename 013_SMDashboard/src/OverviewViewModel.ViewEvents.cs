/*
 * Drives the overview screen: each selection event runs either the first-run flow or the normal
 * flow, and both can start a background startup-programs analysis whose first result is saved as a
 * snapshot in the user database. The threads share one flag: OnAppCloseEvent sets isCloseApp, and
 * the cancel callbacks read it on the analysis thread to cancel or abort the work. Hiding a tool
 * stores an expiry per tool, which CheckHiddenTools reads later. Entitlement and hide-cleared
 * events refresh the status and results. Repair permission comes from the entitlement controller,
 * as a counted limit or from product state, and ParseLastAnalyzed turns a stored date into an
 * elapsed-time message.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Utils;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.Dashboard
{
    /// <summary>
    /// OverviewViewModel
    /// </summary>
    public partial class OverviewViewModel : NotificationObject
    {
        #region Private Fields

        /// <summary>
        /// previous Tool Prblems count (to verify if a new time is reduced)
        /// </summary>
        private int preInternetCleanerProblems;
        /// <summary>
        /// Like the field above, each of these keeps one tool's previous problem count, and the
        /// constructor sets all of them to -1.
        /// </summary>
        private int preWindowsCleanerProblems;
        private int preDiskDefragCleanerProblems;
        private int preRegistryTunerCleanerProblems;
        private int preMemoryDefragCleanerProblems;
        private int preSecurityOptimizerCleanerProblems;
        private int preNetBoosterCleanerProblems;
        private int preStartupOptimizerCleanerProblems;
        private int preRepairBrokenCleanerProblems;
        private int preOptiCoreCleanerProblems;
        private int preRAMJetCleanerProblems;
        private int prePrivacyShieldCleanerProblems;

        /// <summary>
        /// All tool sections start visible and only become hidden when a hide is applied to them.
        /// </summary>
        private bool isInternetCleanerVisible = true;
        private bool isWindowsCleanerVisible = true;
        private bool isDiskDefragVisible = true;
        private bool isRegistryTunerVisible = true;
        private bool isMemoryDefragVisible = true;
        private bool isPrivacyShieldVisible = true;
        private bool isSecurityOptimizerVisible = true;
        private bool isNetBoosterVisible = true;
        private bool isStartupOptimizerVisible = true;
        private bool isRepairBrokenVisible = true;
        private bool isOptiCoreVisible = true;
        private bool isRAMJetVisible = true;
        private bool isPrivacyShieldEnabled = true;
        private bool isStoredPasswordsVisible = true;
        private bool isStartupOptimizerRecommendationEnabled = true;
        private string hideToolMessage = string.Empty;
        /// <summary>
        /// Don't repeat analysising
        /// </summary>
        private bool alreadyAnalyzedResults;
        /// <summary>
        /// Backing field for RepairResult, whose setter raises change notification on every
        /// assignment, even when the same object is assigned again.
        /// </summary>
        private HomePageToolResult repairResult;
        /// <summary>
        /// Kept so that later handlers can publish events, such as HistorySelectedEvent and the
        /// first-time shield install event.
        /// </summary>
        private IEventAggregator eventAggregator;

        public HomePageToolResult RepairResult
        {
            get
            {
                return this.repairResult;
            }
            set
            {
                this.repairResult = value;
                base.RaisePropertyChanged(() => this.RepairResult);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        /// <param name="activeCareVm"></param>
        [ImportingConstructor]
        public OverviewViewModel(IEventAggregator eventAggregator, ActiveCareViewModel activeCareVm)
        {
            // The startup optimizer tool is fetched once here, and the background analysis thread
            // uses this same instance.
            this.startupOptimizer = SDKModel.Tools[ToolEnum.StartupOptimizer];
            // All previous counts start at -1 rather than 0, so they differ from any real count,
            // including zero problems.
            this.preInternetCleanerProblems = this.preWindowsCleanerProblems = this.preDiskDefragCleanerProblems = this.preRegistryTunerCleanerProblems
                = this.preMemoryDefragCleanerProblems = this.preSecurityOptimizerCleanerProblems
                = this.preNetBoosterCleanerProblems = this.preStartupOptimizerCleanerProblems
                = this.preRepairBrokenCleanerProblems = this.preOptiCoreCleanerProblems
                = this.preRAMJetCleanerProblems = this.prePrivacyShieldCleanerProblems = -1;
            this.closedDealsNotificationAvailable = -1;
            this.eventAggregator = eventAggregator;
            this.ActiveCareVM = activeCareVm;
            // Subscriptions are made only when an aggregator is supplied. Without them, none of
            // the close, selection, entitlement, hide-cleared or definition events reach this view
            // model.
            if (null != eventAggregator)
            {
                eventAggregator.GetEvent<AppCloseEvent>().Subscribe(this.OnAppCloseEvent);
                eventAggregator.GetEvent<OverviewSelectedEvent>().Subscribe(this.OnViewLoadedEvent);
                eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(this.OnEntitlementUpdate);
                eventAggregator.GetEvent<HideClearedEvent>().Subscribe(this.OnHideClearned);
                eventAggregator.GetEvent<SSDefsUpdatedEvent>().Subscribe(this.OnAVDefsUpdate);
            }
            this.IsProgressVisible = false;
            this.AnalyzeNowCommand = new DelegateCommand(this.AnalyzeNowClick);
            this.FirstTimeOKCommand = new DelegateCommand(this.FirstTimeOKClick);
            // Repair permission is read once at construction and read again in OnEntitlementUpdate
            // whenever the entitlement changes.
            this.IsRepairAllowed = EntitlementController.Repair;
            // Init runs last, after the commands, the aggregator and the repair flag have been
            // set.
            this.Init();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Analyze Command
        /// </summary>
        public ICommand AnalyzeNowCommand { get; set; }

        /// <summary>
        /// OK Command for first time use
        /// </summary>
        public ICommand FirstTimeOKCommand { get; set; }
        #endregion

        #region Public Properties
        public AppMessanger AppMessangerModel
        {
            get
            {
                return this.appMessangerModel;
            }
            set
            {
                // Notification is raised only when a different reference is assigned, so assigning
                // the same messenger again does nothing.
                if (this.appMessangerModel != value)
                {
                    this.appMessangerModel = value;
                    base.RaisePropertyChanged(() => this.AppMessangerModel);
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Event to be fired when the app is closing
        /// </summary>
        /// <param name="appClose"></param>
        private void OnAppCloseEvent(string appClose)
        {
            // This flag is read on the startup optimizer thread by SOQueryCancelCallback and
            // SOResetCancelCallback, so setting it here is what stops that background work.
            this.isCloseApp = true;
            if (null != this.MultiProgressBarModel)
            {
                this.MultiProgressBarModel.CancelClick();
            }
        }

        /// <summary>
        /// Event to be fired after the performed action
        /// </summary>
        /// <param name="toolId"></param>
        private void OnViewLoadedEvent(int toolId)
        {
            // The first-time branch clears EntitlementController.IsFirstTimeUse through
            // FirstTimeUseResponse or FirstTimeProInstall when the System Shield entitlement
            // applies, so the next selection takes the normal branch.
            bool proInstallShown = false;
            if (EntitlementController.IsFirstTimeUse)
            {
                this.isPreScan = true;
                // The analysis thread starts before any first-run UI is chosen, so the snapshot
                // can be ready by the time results are shown.
                this.StartStartupOptimizerThread(); // Initiate the SO start-up process in advance
                if (EntitlementController.IsSystemShield)
                {
                    if (!this.IsSystemShieldInstalled)
                    {
                        this.FirstTimeProInstall();
                        proInstallShown = true;
                    }
                    else
                    {
                        this.FirstTimeUseResponse();
                    }
                }
                else
                {
                    this.ExecuteFirstAction();
                }
            }
            else
            {
                // In the normal flow the analysis runs only when no snapshot has been saved yet.
                // For example, after the first saved result, later selections skip the thread.
                string snapshot = UserDBController.Instance.SelectValue(ControllerTables.HomePageTable, UserDataTableColumns.SOSnapshot);
                if (string.IsNullOrEmpty(snapshot))
                {
                    this.StartStartupOptimizerThread();
                }
                this.ExecuteFirstAction();

                this.eventAggregator.GetEvent<HistorySelectedEvent>().Publish(0);
            }
            // This check runs after both branches, unless the first-run branch has already shown
            // the install prompt. The user setting decides whether the install prompt is shown again.
            if (!proInstallShown && EntitlementController.IsSystemShield && !this.IsSystemShieldInstalled)
            {
                bool ShowInstallSSDialog = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowInstallSystemShieldDialog);
                if (ShowInstallSSDialog)
                {
                    this.FirstTimeProInstall();
                }
            }
        }

        private void StartStartupOptimizerThread()
        {
            try
            {
                if (null != this.startupOptimizerThread && this.startupOptimizerThread.IsAlive)
                {
                    return;
                }
                // A Thread created this way is a foreground thread by default, so it can keep the
                // process alive. SOResetCancelCallback aborts it when the app is closing.
                this.startupOptimizerThread = new Thread(new ThreadStart(delegate
                {
                    this.StartStartupOptimizer();
                }));
                this.startupOptimizerThread.Start();
            }
            catch (Exception exception)
            {
                // Only failures to create or start the thread are caught here. Exceptions raised
                // inside the thread are handled in StartStartupOptimizer.
                Logging.Log(CommonUtil.GetCurrentMethodName(), exception, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Starts the Startup Optimizer in advance and save the results to DB for later usae (Dashboard->Startup Optimizer Recommendation).
        /// </summary>
        private void StartStartupOptimizer()
        {
            try
            {
                if (null != this.startupOptimizer)
                {
                    // Removing the handlers before adding them again below means each handler
                    // stays subscribed once, even when this method runs more than once on the same
                    // tool.
                    this.startupOptimizer.QueryCancel -= new ToolCancelEventHandler(this.SOQueryCancelCallback);
                    this.startupOptimizer.ResetCancel -= new ToolResetCancelEventHandler(this.SOResetCancelCallback);
                    this.startupOptimizer.QueryCancel += new ToolCancelEventHandler(this.SOQueryCancelCallback);
                    this.startupOptimizer.ResetCancel += new ToolResetCancelEventHandler(this.SOResetCancelCallback);
                }
                // The analysis runs synchronously on the worker thread with the all-entries
                // profile.
                var soResult = (StartupOptimizerToolResult)this.startupOptimizer.PerformAnalysis(ProfileEnum.AllEntries.ToString(), false, string.Empty);
                // The snapshot is checked again after the analysis, because it may have been
                // stored while the analysis ran. Only the first result is written, and a stored
                // snapshot is never overwritten here.
                string snapshot = UserDBController.Instance.SelectValue(ControllerTables.HomePageTable, UserDataTableColumns.SOSnapshot);
                if (string.IsNullOrEmpty(snapshot))        // If no snapshot is stored yet, add to db.
                {
                    // The result is stored as the text returned by its ToString.
                    string soSnapshot = soResult.ToString();
                    UserDBController.Instance.InsertValue(ControllerTables.HomePageTable, UserDataTableColumns.SOSnapshot, soSnapshot, true);
                }
            }
            catch (Exception exception)
            {
                // Any failure, including one in the analysis or the database, is logged and the
                // thread ends without saving a snapshot.
                Logging.Log(CommonUtil.GetCurrentMethodName(), exception, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Tool Cancel Event
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="e"></param>
        public void SOQueryCancelCallback(ToolModelBase tool, ToolCancelEventArg e)
        {
            // The tool asks through this callback whether to stop, and cancellation is requested
            // only once the app is closing.
            if (this.isCloseApp)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Tool reset Cancel event Call back
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="e"></param>
        public void SOResetCancelCallback(ToolModelBase tool, ToolCancelEventArg e)
        {
            // During app close this aborts the whole analysis thread, which is what ends the
            // foreground thread started in StartStartupOptimizerThread.
            if (this.isCloseApp && null != this.startupOptimizerThread)
            {
                this.startupOptimizerThread.Abort();
            }
        }

        /// <summary>
        /// Method to be called when clicked on OK for first time use
        /// </summary>
        private void FirstTimeOKClick()
        {
            // The first-time flag is cleared before the analysis starts, so the first-run view is
            // left before results arrive.
            IsFirstTimeUse = false;
            this.AnalyzeNowClick();
        }

        /// <summary>
        /// Hides Problems section in the first time use flow
        /// </summary>
        private void FirstTimeUseResponse()
        {
            // Used when the System Shield entitlement applies and the shield is already installed.
            // It keeps the first-time view on and does not publish any install event.
            IsFirstTimeUse = true;
            IsProblemsVisible = false;
            IsOverviewVisible = true;
            // Clearing the controller flag makes the next OnViewLoadedEvent take the normal
            // branch.
            EntitlementController.IsFirstTimeUse = false;
        }

        /// <summary>
        /// Displays Problems section in the first time use flow
        /// </summary>
        private void FirstTimeProInstall()
        {
            IsFirstTimeUse = false;
            IsProblemsVisible = false;
            IsOverviewVisible = true;
            // to reset the SS message not to be visibile next time
            EntitlementController.IsFirstTimeUse = false;
            // Other subscribers receive this event to start the shield install prompt. The payload
            // 0 carries no tool id.
            this.eventAggregator.GetEvent<FistTimeSystemShieldInstallEvent>().Publish(0);
        }

        /// <summary>
        /// This gets called when there is any changes to the entitlement. so entitlement status update
        /// </summary>
        /// <param name="toolId"></param>
        private void OnEntitlementUpdate(int toolId)
        {
            // The order matters: the permission and product status are refreshed first, so
            // DisplayResult uses the new entitlement values.
            this.IsRepairAllowed = EntitlementController.Repair;
            this.GetProductStatusInfo();
            this.DisplayResult();
        }

        /// <summary>
        /// OnHideClearned event listener
        /// </summary>
        /// <param name="toolId"></param>
        private void OnHideClearned(int toolId)
        {
            // Rerunning the first action rebuilds the sections, so tools whose hide was cleared
            // can show again.
            this.ExecuteFirstAction();
        }
        #endregion Event Handlers

        #region Private Methods
        /// <summary>
        /// Hides the selected tool for the chosen period and refreshes the results
        /// </summary>
        private void HideOKClick()
        {
            // The dialog is closed before the hide is stored and the results are rebuilt.
            this.IsHideDialogVisible = false;
            int hideDays = 0;
            // The selected index maps to a number of days, which is then converted to hours. For
            // example, index 2 gives 7 days, which is 168 hours. Index 3 gives 1000 days, which is
            // 24000 hours. Any other index leaves hideDays at 0 and passes 0 hours.
            switch (this.HideSelectedIndex)
            {
                case 0:
                    hideDays = 1;
                    break;
                case 1:
                    hideDays = 3;
                    break;
                case 2:
                    hideDays = 7;
                    break;
                case 3:
                    hideDays = 1000;
                    break;
            }
            talnenia.Controller.Utils.HideTool(this.hideDialogToolId, hideDays * 24, false);
            // The selection is reset, so the next hide dialog opens on the first option.
            this.HideSelectedIndex = 0;
            // Refresh failures are logged rather than thrown, so the hide that was already stored
            // stays in effect.
            try
            {
                this.GetProductStatusInfo();
                this.DisplayResult();
            }
            catch (Exception exception)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName() + "", exception, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Increments the number of repairs used
        /// </summary>
        private void IncrementRepairCount()
        {
            // The feature limit is passed along with the repair counter key, the same pair that
            // IsRepairCountAvailable checks.
            EntitlementController.IncrementLimitCount(EntitlementController.GetFeatureInt(EntitlementFeatureType.RepairLimit), ControllerConstants.RepairCount);
        }

        /// <summary>
        /// Checks whether a repair is still permitted: the repair count limit when one is set,
        /// otherwise the scan, serial number and free product state of the product.
        /// </summary>
        private bool IsRepairCountAvailable()
        {
            int repairLimit = EntitlementController.GetFeatureInt(EntitlementFeatureType.RepairLimit);
            // A positive limit alone decides the result. For example, a limit of 3 delegates to
            // the counted check. A limit of 0 or below falls through to the product-state checks.
            if (repairLimit > 0)
            {
                return EntitlementController.IsLimitCountAvailable(repairLimit, ControllerConstants.RepairCount);
            }
            // Scan products never allow repairs when no positive limit is set.
            if (EntitlementController.IsScanProduct)
            {
                return false;
            }
            // Without a positive limit, a product must either pass the serial number check or be a
            // free product before the Repair entitlement is consulted.
            if (!EntitlementController.CheckForSerialNumber && !EntitlementController.IsFreeProduct)
            {
                return false;
            }
            return EntitlementController.Repair;
        }

        /// <summary>
        /// Whether the tool is hidden and its saved result is to be used
        /// </summary>
        /// <param name="toolId"></param>
        private bool UseSavedToolResult(int toolId)
        {
            // A tool counts as hidden when either its credit hide or its regular hide is active,
            // so both expiry columns are checked for the same tool id.
            return this.CheckHiddenTools(toolId, ControllerTables.UserSettingsTable, UserDataTableColumns.CreditHideToolExpiryDate)
                || this.CheckHiddenTools(toolId, ControllerTables.UserSettingsTable, UserDataTableColumns.HideToolExpiryDate);
        }

        /// <summary>
        /// Checks whether the tool is hidden permanently or until a date not yet reached
        /// </summary>
        /// <param name="toolId"></param>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param>
        private bool CheckHiddenTools(int toolId, string tableName, string columnName)
        {
            bool isHidden = false;
            // The key is the column name, an underscore and the tool id, as Utils.HideTool writes
            // it. For example, tool 30 reads that column's name followed by _30.
            string columnKey = string.Concat(columnName, "_", toolId);
            string hideValue = UserDBController.Instance.SelectValue(tableName, columnKey);
            // A missing or empty value means the tool was never hidden.
            if (!string.IsNullOrEmpty(hideValue))
            {
                // A value equal to the resource's don't-show-again text hides the tool with no
                // expiry. Any other value is parsed as an expiry date.
                if (hideValue.Equals(talnenia.Resources.Resources.Resources.DontShowToolAgain))
                {
                    isHidden = true;
                }
                else if ((talnenia.Controller.Utils.ConvertToDate(hideValue) - talnenia.Controller.Utils.DateTimeNow).TotalSeconds > 0)
                {
                    // Only an expiry that is still in the future hides the tool. For example, an
                    // expiry one hour ahead gives 3600 seconds and hides the tool, while an expiry
                    // exactly now gives 0 and shows it.
                    isHidden = true;
                }
            }
            return isHidden;
        }

        /// <summary>
        /// Shows or hides the home page section of the tool
        /// </summary>
        /// <param name="toolId"></param>
        /// <param name="hideTool"></param>
        private void HideHomePageTools(int toolId, bool hideTool)
        {
            // Each known tool id sets its own visibility property to the opposite of hideTool. An
            // id with no case changes nothing.
            switch (toolId)
            {
                case 30:
                    this.IsInternetCleaner = !hideTool;
                    return;
                case 40:
                    this.IsWindowsCleaner = !hideTool;
                    return;
                case 190:
                    this.IsDiskDefrag = !hideTool;
                    return;
                case 140:
                    this.IsMemoryDefrag = !hideTool;
                    return;
                case 60:
                    this.IsRegistryTuner = !hideTool;
                    return;
                case 130:
                    this.IsSecurityOptimizer = !hideTool;
                    return;
                case 400:
                    this.IsNetBooster = !hideTool;
                    return;
                case 290:
                    this.IsPrivacyShield = !hideTool;
                    return;
                case 90:
                    this.IsStartupOptimizer = !hideTool;
                    return;
                case 8050:
                    this.IsStartupOptimizerRecommendation = !hideTool;
                    return;
                case 410:
                    this.IsRepairBrokenInternet = !hideTool;
                    return;
                case 470:
                    this.IsOptiCoreEnabled = !hideTool;
                    return;
                case 480:
                    this.IsRAMJetEnabled = !hideTool;
                    return;
                case 295:
                    this.IsStoredPasswordsVisible = !hideTool;
                    return;
            }
        }

        public bool IsPrivacyShieldAvailable
        {
            get
            {
                // The value is computed on every read, and no change notification is raised for
                // it.
                return CommonUtil.IsWindows10();
            }
        }

        public MultiProgressBarModel MultiProgressBarModel
        {
            get
            {
                return this.multiProgressBarModel;
            }
            set
            {
                // Notification is raised only when a different model is assigned. OnAppCloseEvent
                // cancels whatever model is current at close time.
                if (this.multiProgressBarModel != value)
                {
                    this.multiProgressBarModel = value;
                    base.RaisePropertyChanged(() => this.MultiProgressBarModel);
                }
            }
        }

        /// <summary>
        /// Parses the ticks to make sense out of it
        /// </summary>
        /// <param name="ticks"></param>
        private string ParseLastAnalyzed(string ticks)
        {
            // A missing value yields an empty message rather than an elapsed time.
            if (string.IsNullOrEmpty(ticks))
            {
                return string.Empty;
            }

            DateTime prevDate = talnenia.Controller.Utils.ConvertToDate(ticks);
            DateTime presentDate = talnenia.Controller.Utils.DateTimeNow;

            // Each unit is the whole elapsed span truncated to an int. For example, 90 minutes
            // gives days 0, hours 1 and minutes 90, and the first positive unit in the order days,
            // hours, minutes is used, so the result is the hours text with 1.
            int days = (int)(presentDate - prevDate).TotalDays;
            int hours = (int)(presentDate - prevDate).TotalHours;
            int minutes = (int)(presentDate - prevDate).TotalMinutes;
            int seconds = (int)(presentDate - prevDate).TotalSeconds;

            // An elapsed time under one second truncates to 0, and it is shown as 2 seconds. For
            // example, 0.4 seconds is displayed with the seconds text and 2.
            if (0 == seconds)
            {
                seconds = 2;                         // To display from 2 seconds ago.
            }
            if (days > 0)
            {
                return string.Format(talnenia.Resources.Resources.Resources.Last_analyzed_days_ago, days);
            }
            else if (hours > 0)
            {
                return string.Format(talnenia.Resources.Resources.Resources.Last_analyzed_hours_ago, hours);
            }
            else if (minutes > 0)
            {
                return string.Format(talnenia.Resources.Resources.Resources.Last_analyzed_minutes_ago, minutes);
            }
            else
            {
                // Reached when days, hours and minutes are all 0 or below. For example, 45 seconds
                // gives the seconds text with 45.
                return string.Format(talnenia.Resources.Resources.Resources.Last_analyzed_seconds_ago, seconds);
            }
        }

        /// <summary>
        /// Last analyzed in minutes
        /// </summary>
        public string LastAnalyzedMinutesAgo
        {
            get
            {
                return this.lastAnalyzedMinutesAgo;
            }
            set
            {
                // Unlike ProductExpiry, this setter raises change notification on every
                // assignment, even when the text is unchanged.
                this.lastAnalyzedMinutesAgo = value;
                base.RaisePropertyChanged(() => this.LastAnalyzedMinutesAgo);
            }
        }

        /// <summary>
        /// Product status based on which the Product Details will be set
        /// </summary>
        public string ProductExpiry
        {
            get
            {
                return this.productExpiry;
            }
            set
            {
                // Notification is raised only when the text actually changes.
                if (this.productExpiry != value)
                {
                    this.productExpiry = value;
                    base.RaisePropertyChanged(() => this.ProductExpiry);
                }
            }
        }

        /// <summary>
        /// Total number of problems
        /// </summary>
        public long TotalProblems
        {
            get
            {
                return this.totalProblems;
            }
            private set
            {
                // The inequality is tested before clamping. For example, a current value of 0 and
                // an incoming -5 passes the test, is clamped to 0, and still raises change
                // notification.
                if (this.totalProblems != value)
                {
                    // Negative totals are stored as 0, so the bound value is never below 0.
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.totalProblems = value;
                    this.RaisePropertyChanged(() => this.TotalProblems);
                }
            }
        }
        #endregion
    }
}
