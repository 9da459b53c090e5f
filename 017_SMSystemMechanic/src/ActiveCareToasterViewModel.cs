/*
 * Runs one unattended maintenance pass each time a toaster event arrives. The event handler
 * attaches the shared all-tools model's progress callbacks to a fresh multi-progress bar model,
 * loads the saved care settings and starts the pass on a worker task. The pass selects only the
 * tools the user enabled and analyzes them. It then deselects results that are switched off or
 * still covered by an unexpired saved result, repairs the rest and stores run timestamps in the
 * user settings table. Three boolean view-state properties choose which panel the window shows,
 * and every close detaches the callbacks and ends the process.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using talnenia.SDK.Interop;
using talnenia.Resources;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonUtil = talnenia.Common.CommonUtil;
using SMResources = talnenia.Resources.Resources.Resources;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Utils;
using talnenia.SDKModels;

namespace SM.SystemMechanic
{
    /// <summary>
    /// Shared creation policy makes MEF hand every importer the same instance, so the constructor
    /// subscribes to the toaster event once per container.
    /// </summary>
    [Export(typeof(ActiveCareToasterViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ActiveCareToasterViewModel : NotificationObject, IDisposable
    {
        /// <summary>
        /// Name of the system profile, used as the key for the tool profiles and as the profile
        /// argument for progress building and analysis.
        /// </summary>
        private static readonly string profileSystem = talnenia.Common.ProfileEnum.System.ToString();
        /// <summary>
        /// Holds the analysis result. It stays null when PerformAnalysis throws, and then
        /// deselection and repair are skipped.
        /// </summary>
        private HomePageToolResult _homePageResult;
        private HomePageToolModel _homePage;
        /// <summary>
        /// Holds the loaded settings whose Is* flags decide which tools are selected, analyzed and
        /// repaired.
        /// </summary>
        private ActiveCareViewModel _viewModel;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Becomes true only after the repair phase ends. From then on CloseClick no longer sends a
        /// cancel to the progress model.
        /// </summary>
        private Boolean _changeState = false;
        private System.Timers.Timer _closeTimer;
        /// <summary>
        /// The initial true is overwritten at the start of ActiveCare with whether the settings are
        /// enabled and ready to run. A false value closes at once.
        /// </summary>
        private bool _canClose = true;
        /// <summary>
        /// Created empty here and exposed read-only through CanceledToolId.
        /// </summary>
        private List<ToolEnum> _canceledToolIds;

        [ImportingConstructor]
        public ActiveCareToasterViewModel(IEventAggregator eventAggregator)
        {
            _canceledToolIds = new List<ToolEnum>();
            _eventAggregator = eventAggregator;
            // Every publication of ActiveCareToasterEvent starts a full pass. The handler does not
            // read its tool id argument.
            _eventAggregator.GetEvent<ActiveCareToasterEvent>()
                .Subscribe(OnViewLoadedEvent);
            this.HelpCommand = new DelegateCommand(this.HelpClick);
            this.CloseCommand = new DelegateCommand(this.CloseClick);
            this.CancelCommand = new DelegateCommand(this.CancelClick);
            this.ViewDetailCommand = new DelegateCommand(this.ViewDetailClick);
        }

        private void OnViewLoadedEvent(int toolId)
        {
            // A new progress model is created for each event. The six handlers are attached to
            // this instance, and CloseClick detaches them through the property, so replacing the
            // property in between would leave these handlers attached.
            MultiProgressBarModel = new MultiProgressBarModel(ToolEnum.All);
            // Analysis and repair on this shared model report through the events hooked below,
            // which drive the bars.
            _homePage = (HomePageToolModel)SDKModel.Tools[ToolEnum.All];
            _homePage.ActionProgress += MultiProgressBarModel.ProgressCallback;
            _homePage.ActionBegin += MultiProgressBarModel.ActionBeginCallback;
            _homePage.ActionEnd += MultiProgressBarModel.ActionEndCallback;
            _homePage.PathUpdate += MultiProgressBarModel.PathUpdateCallback;
            _homePage.ResetCancel += MultiProgressBarModel.ResetCancelCallback;
            _homePage.QueryCancel += MultiProgressBarModel.QueryCancelCallback;

            // LoadCurrentSettings fills the flags that PrepareAnalyzeMultiProgressBar and
            // ActiveCare read, so it must run before StartActiveCareThread.
            _viewModel = new ActiveCareViewModel(null);
            _viewModel.LoadCurrentSettings(false);

            // StartActiveCareThread is async void, so control comes back here at its first await
            // while the pass continues on a worker.
            StartActiveCareThread();
        }

        public List<ToolEnum> CanceledToolId
        {
            get { return _canceledToolIds; }
        }

        private async void StartActiveCareThread()
        {
            // Without the entitlement no pass runs and no close timer starts, so the window stays
            // open until closed by a command.
            if (EntitlementController.ActiveCare)
            {
                // Runs on the calling thread before the task starts, so the selection and the
                // progress parent are in place before analysis begins.
                PrepareAnalyzeMultiProgressBar();

                try
                {
                    // Exceptions escaping the pass are caught here and logged. They don't
                    // propagate out of the async void method.
                    await Task.Run(() => ActiveCare());
                }
                catch (Exception ex)
                {
                    Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
                }
            }
        }

        public ICommand CloseCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand HelpCommand { get; set; }
        public ICommand ViewDetailCommand { get; set; }

        private void HelpClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetHelpLink());
        }

        private void ViewDetailClick()
        {
        }

        private void CancelClick()
        {
            // Cancel and close share one path.
            CloseClick();
        }

        private void CloseClick()
        {
            // Cancels the running work only while repair hasn't finished. After completion the
            // cancel is skipped.
            if ((MultiProgressBarModel != null) && !_changeState)
            {
                MultiProgressBarModel.CancelClick();
            }

            // Together with the second pause, every close blocks the calling thread for at least
            // two seconds before the process exits.
            Thread.Sleep(1000);

            if (_homePage != null)
            {
                // The handlers are detached from the current MultiProgressBarModel, which must be
                // the same instance that OnViewLoadedEvent attached them to.
                _homePage.ActionProgress -= MultiProgressBarModel.ProgressCallback;
                _homePage.ActionBegin -= MultiProgressBarModel.ActionBeginCallback;
                _homePage.ActionEnd -= MultiProgressBarModel.ActionEndCallback;
                _homePage.PathUpdate -= MultiProgressBarModel.PathUpdateCallback;
                _homePage.ResetCancel -= MultiProgressBarModel.ResetCancelCallback;
                _homePage.QueryCancel -= MultiProgressBarModel.QueryCancelCallback;
            }

            Thread.Sleep(1000);

            // Ends the whole process with exit code 0, so Dispose and any later cleanup never run
            // after a close.
            Environment.Exit(0);
        }

        private MultiProgressBarModel _multiProgressBarModel;
        public MultiProgressBarModel MultiProgressBarModel
        {
            get { return _multiProgressBarModel; }
            set
            {
                // PropertyChanged is raised only when a different instance is assigned.
                if (_multiProgressBarModel != value)
                {
                    _multiProgressBarModel = value;
                    RaisePropertyChanged(() => MultiProgressBarModel);
                }
            }
        }

        /// <summary>
        /// Builds the system profile's progress tree limited to selected tools. It then keeps only
        /// the sub-entries whose tool is also selected in _homePageResult, which must be non-null.
        /// For example, if registry and internet were analyzed but the internet result was later
        /// deselected, only the registry bar remains.
        /// </summary>
        private void PrepareRepairMultiProgressBar()
        {
            var homePageToolProgress = _homePage.GetToolProgressModel(profileSystem, isWrapper: false, selectedOnly: true);
            var toolProgressList = new List<ToolProgressModel>();

            foreach (var toolProgress in homePageToolProgress.SubToolProgressList)
            {
                if (toolProgress != null)
                {
                    if (_homePageResult.Tools.Any(tr => tr != null && tr.IsSelected && tr.ToolID == toolProgress.ToolModel.ToolID))
                        toolProgressList.Add(toolProgress);
                }
            }

            // Replaces the collection with a new one holding the filtered entries.
            homePageToolProgress.SubToolProgressList = new ObservableCollection<ToolProgressModel>(toolProgressList);
            MultiProgressBarModel.ParentToolProgress = homePageToolProgress;
        }

        private void PrepareAnalyzeMultiProgressBar()
        {
            ToolProgressModel homePageToolProgress;

            foreach (var tool in _homePage.Profiles[profileSystem].Tools)
            {
                if (tool != null)
                {
                    // Every tool is cleared first, so it ends up selected only when its own
                    // settings flag is on. Tools with no branch below, such as HardDriveKeeper,
                    // always stay deselected.
                    tool.IsSelected = false;

                    if (_viewModel.IsPCCleanupRegistry && (tool.ToolID == ToolEnum.PCCleanupRegistry))
                    {
                        tool.IsSelected = true;
                    }

                    if (_viewModel.IsPCCleanupInternet && (tool.ToolID == ToolEnum.PCCleanupInternet))
                    {
                        tool.IsSelected = true;
                        // The Internet and Windows cleanups also restore the per-subtool choices
                        // saved in user data.
                        UpdateUserToolSelection(tool, UserDBController.Instance.UserData.ActiveCareInternetTools);
                    }

                    if (_viewModel.IsPCCleanupWindows && (tool.ToolID == ToolEnum.PCCleanupWindows))
                    {
                        tool.IsSelected = true;
                        UpdateUserToolSelection(tool, UserDBController.Instance.UserData.ActiveCareWindowsTools);
                    }

                    if (_viewModel.IsOptimizeSystemDrive && (tool.ToolID == ToolEnum.OptimizeSystemDrive))
                    {
                        tool.IsSelected = true;
                    }

                    if (_viewModel.IsOptimizeStartup && (tool.ToolID == ToolEnum.OptimizeStartup))
                    {
                        tool.IsSelected = true;
                    }
                }
            }

            // The progress model is built after the selection loop, so limitToSelected includes
            // exactly the tools selected above. Swapping the order would show stale bars.
            homePageToolProgress = _homePage.GetToolProgressModel(profileSystem, isWrapper: false, selectedOnly: true);
            MultiProgressBarModel.ParentToolProgress = homePageToolProgress;
        }

        /// <summary>
        /// Applies saved true/false choices to the subtools of the tool's system profile. It
        /// returns quietly on a null tool, a missing profile or empty saved data.
        /// </summary>
        private void UpdateUserToolSelection(ToolModelBase tool, NameValueColumns[] currentSelection)
        {
            if (tool == null)
                return;

            try
            {
                if (tool.Profiles == null)
                    return;

                ToolProfile toolProfile = null;
                if (tool.Profiles.ContainsKey(talnenia.Common.ProfileEnum.System.ToString()))
                {
                    toolProfile = (ToolProfile)tool.Profiles[talnenia.Common.ProfileEnum.System.ToString()];
                }

                if ((toolProfile != null) && (toolProfile.Tools != null))
                {
                    foreach (var selectedTool in toolProfile.Tools)
                    {
                        NameValueColumns findItem = null;
                        if ((currentSelection != null) && (currentSelection.Length > 0))
                        {
                            // Saved entries are keyed by the subtool's numeric ToolEnum value as
                            // text, so a subtool whose value is 12 matches an entry named "12".
                            // Subtools without an entry keep their current selection.
                            findItem = Array.Find(currentSelection, nv => nv.Name.Equals(((int)selectedTool.ToolID).ToString()));

                            if (findItem != null)
                            {
                                // Boolean.Parse accepts only "True" or "False", ignoring case and
                                // surrounding spaces. Any other value throws, and the catch logs
                                // it and skips the remaining subtools.
                                selectedTool.IsSelected = Boolean.Parse(findItem.Value);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        private void ActiveCare()
        {
            // Reuses _canClose as the readiness result. False means the pass is abandoned before
            // anything runs.
            _canClose = _viewModel.IsActiveCareSettingEnabled() && _viewModel.IsActiveCareReadyToRun();

            // The pass runs on a thread-pool thread, so the UI culture is applied here to make
            // localized text produced during the pass match the window.
            Thread.CurrentThread.CurrentCulture = CultureManager.UICulture;
            Thread.CurrentThread.CurrentUICulture = CultureManager.UICulture;

            if (!_canClose)
            {
                try
                {
                    // The close is marshalled to the UI dispatcher because this code runs on a
                    // worker. Both return paths leave without writing either timestamp.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => CloseClick()));
                    return;
                }
                catch (Exception ex)
                {
                    Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
                }
                return;
            }

            // These two settings decide whether the window is shown during analysis, during
            // repair, during both or during neither.
            var showProgressAnalyze = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowProgressACAnalysis);
            var showProgressRepairs = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowProgressACRepairs);

            SetViewState(ViewState.AnalyzeProgress);

            var performsAnalyze = false;
            try
            {
                MultiProgressBarModel.Initalize();

                if (showProgressAnalyze)
                {
                    _eventAggregator.GetEvent<ActiveCareShowEvent>().Publish(0);
                }

                // Set before PerformAnalysis, so the close timer still starts when analysis
                // throws.
                performsAnalyze = true;
                _homePageResult = (HomePageToolResult)_homePage.PerformAnalysis(profileSystem, false, string.Empty);

            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Medium);
            }

            if (_homePageResult != null)
            {
                var lastRunTime = Utils.DateTimeNow;
                // The time is stored as a tick count in string form. It is written only when
                // analysis produced a result, unlike ACLastTimeRunTicks at the end of the pass.
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.LastAnalyzeRunTime, lastRunTime.Ticks.ToString());

                // Results are looked up by tool id and may be null, hence the null checks below.
                var internetResult = _homePageResult.Tools[ToolEnum.PCCleanupInternet];
                var windowsResult = _homePageResult.Tools[ToolEnum.PCCleanupWindows];
                var registryResult = _homePageResult.Tools[ToolEnum.PCCleanupRegistry];
                var optSysDriveResult = _homePageResult.Tools[ToolEnum.OptimizeSystemDrive];
                var hardDriveKeeperResult = _homePageResult.Tools[ToolEnum.HardDriveKeeper];
                var privacyControlResult = _homePageResult.Tools[ToolEnum.PrivacyControl];
                var secureDeleteResult = _homePageResult.Tools[ToolEnum.SecureDelete];
                // The startup entry must be a StartupOptimizerToolResult. Any other type throws
                // InvalidCastException out of the task, where StartActiveCareThread logs it, and
                // repair, the close timer and ACLastTimeRunTicks are all skipped.
                var optStartupResult = (StartupOptimizerToolResult)_homePageResult.Tools[ToolEnum.OptimizeStartup];
                var scheduleRepairResult = _homePageResult.Tools[ToolEnum.ScheduleRepair];

                // need to test what the user has set in settings

                if (registryResult != null)
                {
                    // A result is dropped from repair when its setting is off or when
                    // UseSavedToolResult finds an unexpired hide date for that tool.
                    if (!_viewModel.IsPCCleanupRegistry || UseSavedToolResult(ToolEnum.PCCleanupRegistry))
                    {
                        registryResult.IsSelected = false;
                    }
                }
                    

                if (internetResult != null)
                {
                    if (!_viewModel.IsPCCleanupInternet || UseSavedToolResult(ToolEnum.PCCleanupInternet))
                    {
                        internetResult.IsSelected = false;
                    }
                }

                if (windowsResult != null)
                {
                    if (!_viewModel.IsPCCleanupWindows || UseSavedToolResult(ToolEnum.PCCleanupWindows))
                    {
                        windowsResult.IsSelected = false;
                    }
                }

                if (optSysDriveResult != null)
                {
                    if (!_viewModel.IsOptimizeSystemDrive || UseSavedToolResult(ToolEnum.OptimizeSystemDrive))
                    {
                        optSysDriveResult.IsSelected = false;
                    }
                }

                if (optStartupResult != null)
                {
                    if (!_viewModel.IsOptimizeStartup || UseSavedToolResult(ToolEnum.OptimizeStartup))
                    {
                        optStartupResult.IsSelected = false;
                    }
                    else
                    {
                        if (optStartupResult != null)
                            optStartupResult.IsSelected = true;

                        // Only the enabled items in the StartupFolderDisablable category are
                        // preselected. Items in other categories, disabled items and items whose
                        // Enabled is null keep their state.
                        foreach (var category in optStartupResult.Categories)
                        {
                            if (category.Category == TUDCategory.StartupFolderDisablable)
                            {
                                if (category.Items.Count > 0)
                                {
                                    foreach (var item in category.Items)
                                    {
                                        if (item.Enabled != null)
                                        {
                                            if (item.Enabled.Value == true)
                                            {
                                                item.IsSelected = true; // set the default of startup.
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // These four results are always deselected, so this pass never repairs them
                // whatever the settings say.
                if (hardDriveKeeperResult != null)
                {
                    hardDriveKeeperResult.IsSelected = false;
                }

                if (privacyControlResult != null)
                {
                    privacyControlResult.IsSelected = false;
                }

                if (secureDeleteResult != null)
                {
                    secureDeleteResult.IsSelected = false;
                }

                if (scheduleRepairResult != null)
                {
                    scheduleRepairResult.IsSelected = false;
                }

                // _canClose is always true here because the false case returned earlier, so
                // IsCancelEnabled alone gates the repair.
                if (_canClose && MultiProgressBarModel.IsCancelEnabled)
                {
                    // The window switches between phases: it is shown for repair if it was hidden
                    // during analysis, and hidden if only analysis progress was wanted. When both
                    // settings match, it stays as it was.
                    if (!showProgressAnalyze && showProgressRepairs)
                    {
                        _eventAggregator.GetEvent<ActiveCareShowEvent>().Publish(0);
                    }

                    if (showProgressAnalyze && !showProgressRepairs)
                    {
                        _eventAggregator.GetEvent<ActiveCareHideEvent>().Publish(0);
                    }

                    PrepareRepairMultiProgressBar();
                    SetViewState(ViewState.RepairProgress);
                    performsAnalyze = true;
                    try
                    {
                        // The analysis result itself is passed in, so the IsSelected flags set
                        // above decide what gets repaired.
                        var result = (HomePageToolResult)_homePage.PerformRepair(_homePageResult, true, SMResources._ActiveCare);
                        if (result != null)
                        {
                            SetProgressState();

                            // Called with an empty tool list.
                            result.UpdateHomePageResult(new List<ToolEnum>());
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Medium);
                    }

                    // The completed state is shown even when PerformRepair threw.
                    SetViewState(ViewState.RepairCompleted);

                    _changeState = true;
                }
            }

            var lastTimeRunTicks = Utils.DateTimeNow;
            // Written on every path that passed the readiness check, including a failed analysis
            // and a skipped repair.
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ACLastTimeRunTicks, lastTimeRunTicks.Ticks.ToString());

            if (Application.Current == null)
                return;

            // performsAnalyze is true whenever analysis was attempted. When Application.Current is
            // null, the method returns before starting the timer.
            if (performsAnalyze)
            {
                StartCloseTimer();
            }
        }

        /// <summary>
        /// Overwrites every bar's text with the same resource string. It does nothing when no
        /// progress model exists.
        /// </summary>
        private void SetProgressState()
        {
            if (MultiProgressBarModel == null) return;
            foreach (var toolProgressModel in MultiProgressBarModel.ToolProgressList)
            {
                toolProgressModel.ProgressText = SMResources.Optmized;
            }
        }

        private void StartCloseTimer()
        {
            // Uses 1000 × 60 = 60,000 ms, one minute. Elapsed fires on a thread-pool thread, so
            // the close it triggers runs off the UI thread.
            _closeTimer = new System.Timers.Timer(1000 * 60);
            _closeTimer.Elapsed += Close_Elapsed;
            _closeTimer.Start();
        }

        private void Close_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The timer is stopped and disposed first because AutoReset is on by default and
                // would otherwise call CloseClick again every minute.
                if (_closeTimer != null)
                {
                    _closeTimer.Stop();
                    _closeTimer.Dispose();
                }

                CloseClick();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        private bool _analyzeProgress;
        public bool AnalyzeProgress
        {
            get { return _analyzeProgress; }
            set { _analyzeProgress = value; RaisePropertyChanged(() => AnalyzeProgress); }
        }

        private bool _repairProgress;
        public bool RepairProgress
        {
            get { return _repairProgress; }
            set { _repairProgress = value; RaisePropertyChanged(() => RepairProgress); }
        }

        private bool _repairCompleted;
        public bool RepairCompleted
        {
            get { return _repairCompleted; }
            set { _repairCompleted = value; RaisePropertyChanged(() => RepairCompleted); }
        }

        enum ViewState
        {
            AnalyzeProgress, RepairProgress, RepairCompleted
        }


        /// <summary>
        /// Clears all three flags before setting one, so afterwards exactly one is true. Bindings
        /// briefly see all three false in between.
        /// </summary>
        private void SetViewState(ViewState state)
        {
            AnalyzeProgress = false;
            RepairProgress = false;
            RepairCompleted = false;

            switch (state)
            {
                case ViewState.AnalyzeProgress:
                    AnalyzeProgress = true;
                    break;
                case ViewState.RepairProgress:
                    RepairProgress = true;
                    break;
                case ViewState.RepairCompleted:
                    RepairCompleted = true;
                    break;

            }
        }

        /// <summary>
        /// The key is the column name, "_" and the tool's int value, as Utils.HideTool writes a
        /// credit hide, for example "..._1058". The method returns true only when a stored date lies in the
        /// future. For example, an expiry ten minutes ahead gives a difference of 600 seconds,
        /// which is greater than 0, so the result is true. A missing, empty or past date gives
        /// false.
        /// </summary>
        private bool UseSavedToolResult(ToolEnum toolId)
        {
            var useSaveResult = false;
            var expiryDateKey = UserDataTableColumns.CreditHideToolExpiryDate + "_" + (int)toolId;
            var value = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, expiryDateKey);

            if (!string.IsNullOrEmpty(value))
            {
                var expiryDate = Utils.ConvertToDate(value);
                var timeDiff = expiryDate - Utils.DateTimeNow;
                if (timeDiff.TotalSeconds > 0)
                {
                    useSaveResult = true;
                }
            }

            return useSaveResult;
        }

        /// <summary>
        /// Releases only the close timer. The progress callbacks and the event subscription stay
        /// attached.
        /// </summary>
        public void Dispose()
        {
            if (_closeTimer != null)
            {
                _closeTimer.Stop();
                _closeTimer.Dispose();
            }
        }
    }
}
