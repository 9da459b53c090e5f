/*
 * Runs the startup-optimizer screen: it scans startup items through the shared tool model, keeps
 * them sorted, turns items on or off, and labels each item's startup impact. OnViewLoadedEvent is
 * the entry point for every step; it picks the model and launches SetupSpecificToolView on a
 * worker thread. That method stores the first scan as a snapshot and hands SetupCategory to the UI
 * dispatcher to fill in labels and hook up selection callbacks. The working result in _toolResult
 * is shared by the sort, setup, repair and revert paths, and ToolResultModel exposes the same
 * instance to bindings. Toggling an item goes through ToolSelected into a background repair.
 * Restoring replays the saved snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel.Composition;
using SM.Tools;

using talnenia.SDKModels;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;


using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// MEF shares a single instance, so state such as _sortDirection and _viewModelLoaded carries
    /// over between visits to the screen; OnViewLoadedEvent resets what each visit needs.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(StartupOptimizerViewModel))]
    public class StartupOptimizerViewModel : NotificationObject
    {
        #region Private Vars
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Working scan result that sorting, category setup, repair and revert all read and change;
        /// it is the same object later assigned to ToolResultModel.
        /// </summary>
        private StartupOptimizerToolResult _toolResult;

        /// <summary>
        /// Direction the next header click in SortHandler or SortBy will use; it flips after each
        /// use, while the fixed Asc and Dsc buttons leave it alone.
        /// </summary>
        private SortDirection _sortDirection = SortDirection.Ascending;
        /// <summary>
        /// Becomes true only when the expert-view dialog is confirmed, which hides the keep-on
        /// button on the next load; Basic view and Exit clear it.
        /// </summary>
        private bool _viewModelLoaded;
        /// <summary>
        /// Decides whether Exit asks for a re-analysis; OnViewLoadedEvent sets it to true only for
        /// the InitializeImpactAsone step.
        /// </summary>
        private bool _showKeepOnButton = true;

        #endregion

        #region Public Commands
        public ICommand ExitButtonCommand { get; set; }
        public ICommand AscNameButtonCommand { get; set; }
        public ICommand AscCommunityChoiceButtonCommand { get; set; }
        public ICommand AscCategoryButtonCommand { get; set; }
        public ICommand AscStatusButtonCommand { get; set; }
        public ICommand DscNameButtonCommand { get; set; }
        public ICommand DscCommunityChoiceButtonCommand { get; set; }
        public ICommand DscCategoryButtonCommand { get; set; }
        public ICommand DscStatusButtonCommand { get; set; }
        public ICommand DelayUnavailableButtonCommand { get; set; }
        public ICommand DelayUnavailableDialogOKButtonCommand { get; set; }
        public ICommand BlockedButtonCommand { get; set; }
        public ICommand AccessDeniedByWindowsDialogOKButtonCommand { get; set; }
        public ICommand SortCommand { get; set; }
        public ICommand CancelExpertViewDlgButtonCommand { get; set; }
        public ICommand OpenExpertViewDlgButtonCommand { get; set; }
        public ICommand RestoreOrigSettingsButtonCommand { get; set; }
        public ICommand ExpertViewButtonCommand { get; set; }
        public ICommand BasicViewButtonCommand { get; set; }
        public ICommand RevertOKCommand { get; set; }
        public ICommand RevertCancelCommand { get; set; }
        #endregion

        #region Commands Click
        private void CancelExpertViewDlgButtonClicked()
        {
            ExpertModeDlgVisible = false;
        }

        /// <summary>
        /// Sets _viewModelLoaded before reloading, so OnViewLoadedEvent computes ShowKeepOnButton
        /// as false for the expert view.
        /// </summary>
        private void OpenExpertViewDlgButtonClicked()
        {
            ExpertModeDlgVisible = false;
            _viewModelLoaded = true;
            OnViewLoadedEvent((int)WizardNavigationStepsId.StartupOptimizerExpertView);
            SelectedTabIndex = 0;
        }
        private void ExpertViewButtonClicked()
        {
            ExpertModeDlgVisible = true;
        }
        private void BasicViewButtonClicked()
        {
            // Clearing the flag first makes the reloaded basic view show the keep-on button again.
            _viewModelLoaded = false;
            OnViewLoadedEvent((int)WizardNavigationStepsId.StartupOptimizerBasicView);
            SelectedTabIndex = 0;
        }
        private void RestoreOrigSettingsButtonClicked()
        {
            RevertDlgVisible = true;
        }
        private void RevertCancelClicked()
        {
            RevertDlgVisible = false;
        }
        /// <summary>
        /// Restores the startup setup saved by the first scan, then rescans so the screen shows the
        /// result; it is public and is also bound through RevertOKCommand.
        /// </summary>
        public async void RevertOKClicked()
        {
            RevertDlgVisible = false;
            try
            {
                // The snapshot is written only once, by SetupSpecificToolView, so this always
                // reads the first scan's setup.
                var toolResultString = UserDBController.Instance.SelectValue(ControllerTables.HomePageTable, UserDataTableColumns.SOSnapshot);
                if (!string.IsNullOrEmpty(toolResultString))
                {
                    var revertModel = (StartupOptimizerToolResult)ToolModel.ConvertToToolResult(toolResultString);
                    // Every item in the snapshot is marked selected before the model is handed to
                    // RevertStartupItems, so none of them is left out by a leftover selection
                    // state.
                    if (revertModel != null && revertModel.Tools != null && revertModel.Tools.Count > 0 && revertModel.Categories.Count > 0)
                    {
                        foreach (var profileItemKVMessage in revertModel.Tools)
                        {
                            foreach (var startupItemBase in profileItemKVMessage.Items)
                            {
                                startupItemBase.IsSelected = true;
                            }
                        }
                    }
                    // Clears the stored keep-on choices before the revert runs.
                    UserDBController.Instance.ClearTable(ControllerTables.StartupOptimizerKeepOnTable);
                    // The revert runs on a worker thread, so the progress grid stays visible only
                    // while RevertStartupItems is working.
                    Grid_AnalysisInProgressVisibility = true;
                    try
                    {
                        await Task.Run(() => ToolModel.RevertStartupItems(revertModel));
                    }
                    finally
                    {
                        Grid_AnalysisInProgressVisibility = false;
                    }
                    // A fresh scan is started without being awaited; its exceptions are logged
                    // inside StartToolActionThread.
                    StartToolActionThread();
                    SelectedTabIndex = 0;
                }
                else
                {
                    // An empty snapshot means no scan has been saved yet, so nothing is reverted
                    // and only an info entry is logged.
                    Logging.Log(CommonUtil.GetCurrentMethodName() + "Failure: SO info not saved so cannot revert to previous state", Category.Info);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }
        private void DelayUnavailableButtonClicked()
        {
            DelayUnavailableDialogVisibility = true;
        }
        private void DelayUnavailableDialogOKButtonClicked()
        {
            DelayUnavailableDialogVisibility = false;
        }
        private void AccessDeniedByWindowsDialogOKButtonClicked()
        {
            AccessDeniedByWindowsDialogVisibility = false;
        }
        private void BlockedButtonClicked()
        {
            AccessDeniedByWindowsDialogVisibility = true;
        }
        /// <summary>
        /// A re-analysis is published only when this visit began at InitializeImpactAsone and at
        /// least one item was toggled, which StartToolRepairThread records through ItemsModified.
        /// </summary>
        private void ExitButtonClicked()
        {
            if (_showKeepOnButton && ViewSettings.ItemsModified)
            {
                _eventAggregator.GetEvent<ReanalyzeSelectedToolEvent>().Publish((int)ToolId);
            }
            _viewModelLoaded = false;
            AppContext.ShowMainControl();
        }

        /// <summary>
        /// Header clicks pass the column caption; SortHandler maps it to a sort order and
        /// alternates the direction.
        /// </summary>
        private void SortCommandClick(string columnName)
        {
            SortHandler(columnName);

        }

        /// <summary>
        /// The fixed-direction buttons below sort directly and leave _sortDirection as it is, so
        /// the next header click keeps its own alternation.
        /// </summary>
        private void AscNameButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Name, SortDirection.Ascending);
        }
        private void AscCommunityChoiceButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Community_Choice, SortDirection.Ascending);
        }
        private void AscCategoryButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Importance, SortDirection.Ascending);
        }
        private void AscStatusButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Status, SortDirection.Ascending);
        }
        private void DscNameButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Name, SortDirection.Descending);
        }
        private void DscCommunityChoiceButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Community_Choice, SortDirection.Descending);
        }
        private void DscCategoryButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Importance, SortDirection.Descending);
        }
        private void DscStatusButtonClicked()
        {
            SortDataView(StartupOptimizerToolResult.SortOrder.Status, SortDirection.Descending);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Maps a localized column caption to a sort order, sorts with the current direction, flips
        /// it, and returns the new value, which is the direction the next click will use. Example:
        /// the direction is Ascending and the caption matches Resources.Status, so the view is
        /// sorted by Status ascending and Descending is returned. An unknown caption falls back to
        /// Name. A null or empty caption sorts nothing, leaves the direction as it is and returns
        /// Ascending.
        /// </summary>
        public SortDirection SortHandler(string sortBy)
        {
            var sortOrder = StartupOptimizerToolResult.SortOrder.Name;
            if (!string.IsNullOrEmpty(sortBy))
            {
                if (sortBy.Equals(Resources.Community_Choice))
                {
                    sortOrder = StartupOptimizerToolResult.SortOrder.Community_Choice;
                }
                else if (sortBy.Equals(Resources.Importance))
                {
                    sortOrder = StartupOptimizerToolResult.SortOrder.Importance;
                }
                else if (sortBy.Equals(Resources.Status))
                {
                    sortOrder = StartupOptimizerToolResult.SortOrder.Status;
                }
                else
                {
                    sortOrder = StartupOptimizerToolResult.SortOrder.Name;
                }
                SortDataView(sortOrder, _sortDirection);
                if (_sortDirection == SortDirection.Ascending)
                {
                    _sortDirection = SortDirection.Descending;
                }
                else
                {
                    _sortDirection = SortDirection.Ascending;
                }
                return _sortDirection;
            }
            return SortDirection.Ascending;
        }
        /// <summary>
        /// Same alternation as SortHandler, but the caller supplies the sort order directly; both
        /// methods share _sortDirection.
        /// </summary>
        public void SortBy(StartupOptimizerToolResult.SortOrder order)
        {
            SortDataView(order, _sortDirection);
            if (_sortDirection == SortDirection.Ascending)
            {
                _sortDirection = SortDirection.Descending;
            }
            else
            {
                _sortDirection = SortDirection.Ascending;
            }
        }

        public ToolEnum ToolId
        {
            get { return _toolId; }
            set
            {
                if (_toolId != value)
                {
                    _toolId = value;
                    RaisePropertyChanged(() => this.ToolId);
                }
            }
        }

        public string TxtHeaderToolName
        {
            get { return _TxtHeaderToolName; }
            set
            {
                if (_TxtHeaderToolName != value)
                {
                    _TxtHeaderToolName = value;
                    RaisePropertyChanged(() => this.TxtHeaderToolName);
                }
            }
        }
        public string TxtHeaderToolDescription
        {
            get { return _TxtHeaderToolDescription; }
            set
            {
                if (_TxtHeaderToolDescription != value)
                {
                    _TxtHeaderToolDescription = value;
                    RaisePropertyChanged(() => this.TxtHeaderToolDescription);
                }
            }
        }

        public bool Grid_AnalysisInProgressVisibility
        {
            get { return _Grid_AnalysisInProgressVisibility; }
            set
            {
                if (_Grid_AnalysisInProgressVisibility != value)
                {
                    _Grid_AnalysisInProgressVisibility = value;
                    RaisePropertyChanged(() => this.Grid_AnalysisInProgressVisibility);
                }
            }
        }

        public bool DelayUnavailableDialogVisibility
        {
            get { return _delayUnavailableDialogVisibility; }
            set
            {
                if (_delayUnavailableDialogVisibility != value)
                {
                    _delayUnavailableDialogVisibility = value;
                    RaisePropertyChanged(() => this.DelayUnavailableDialogVisibility);
                }
            }
        }

        public bool AccessDeniedByWindowsDialogVisibility
        {
            get { return _accessDeniedByWindowsDialogVisibility; }
            set
            {
                if (_accessDeniedByWindowsDialogVisibility != value)
                {
                    _accessDeniedByWindowsDialogVisibility = value;
                    RaisePropertyChanged(() => this.AccessDeniedByWindowsDialogVisibility);
                }
            }
        }
        /// <summary>
        /// OnViewLoadedEvent sets this to null and then back to the shared model, so bindings get a
        /// change notification even when the instance is unchanged.
        /// </summary>
        public StartupOptimizerToolModel ToolModel
        {
            get { return _toolModel; }
            set
            {
                if (_toolModel != value)
                {
                    _toolModel = value;
                    RaisePropertyChanged(() => this.ToolModel);
                }
            }
        }

        /// <summary>
        /// Holds the same instance as _toolResult; the setter raises a change only when the
        /// reference differs, for example after OnViewLoadedEvent has cleared it.
        /// </summary>
        public StartupOptimizerToolResult ToolResultModel
        {
            get { return _toolResultModel; }
            set
            {
                if (_toolResultModel != value)
                {
                    _toolResultModel = value;
                    RaisePropertyChanged(() => this.ToolResultModel);
                }
            }
        }

        public bool ExpertModeDlgVisible
        {
            get { return _expertModeDlgVisible; }
            set
            {
                if (_expertModeDlgVisible != value)
                {
                    _expertModeDlgVisible = value;
                    RaisePropertyChanged(() => this.ExpertModeDlgVisible);
                }
            }
        }

        public int SelectedTabIndex
        {
            get
            {
                return _selectedTabIndex;
            }
            set
            {
                if (_selectedTabIndex != value)
                {
                    _selectedTabIndex = value;
                    RaisePropertyChanged(() => this.SelectedTabIndex);
                }
            }
        }



        public TCategory SelectedTabItem
        {
            get
            {
                return _selectedTabItem;
            }
            set
            {

                if (_selectedTabItem != value)
                {
                    _selectedTabItem = value;
                    RaisePropertyChanged(() => this.SelectedTabItem);
                }
            }
        }

        /// <summary>
        /// Unlike most properties here, this raises a change on every set, even when the value is
        /// unchanged; IsBusy, IsExpertView and IsBasicView do the same.
        /// </summary>
        public bool RevertDlgVisible
        {
            get { return _revertConfigDlgVisible; }
            set
            {
                _revertConfigDlgVisible = value; RaisePropertyChanged(() => RevertDlgVisible);
            }
        }

        /// <summary>
        /// SortDataView sets this to true for the duration of a sort and resets it to false even
        /// when the sort throws, because the exception is caught first.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(() => this.IsBusy);
            }
        }
        private ToolEnum _toolId;
        private string _TxtHeaderToolName;
        private string _TxtHeaderToolDescription;

        private bool _Grid_AnalysisInProgressVisibility = false;
        private bool _delayUnavailableDialogVisibility;
        private bool _accessDeniedByWindowsDialogVisibility;
        private StartupOptimizerToolModel _toolModel;
        private talnenia.SDKModels.StartupOptimizerToolResult _toolResultModel;
        private bool _expertModeDlgVisible;
        private int _selectedTabIndex = 0;
        private TCategory _selectedTabItem;
        private bool _revertConfigDlgVisible;
        private bool _isBusy;
        private bool _isExpertView = false;
        public bool IsExpertView
        {
            get { return _isExpertView; }
            set
            {
                _isExpertView = value; RaisePropertyChanged(() => IsExpertView);
            }
        }

        private bool _isBasicView = false;
        public bool IsBasicView
        {
            get
            {
                return _isBasicView;
            }
            set
            {
                _isBasicView = value; RaisePropertyChanged(() => IsBasicView);
            }
        }

        #endregion

        #region ctor

        /// <summary>
        /// Subscribes to StartupOptimizerSelectedEvent so other parts can open the screen at a
        /// given wizard step; the basic and expert view buttons call the same handler directly.
        /// </summary>
        [ImportingConstructor]
        public StartupOptimizerViewModel(IEventAggregator eventAggregator)
        {
            _showKeepOnButton = true;
            _eventAggregator = eventAggregator;
            _eventAggregator.GetEvent<StartupOptimizerSelectedEvent>().Subscribe(OnViewLoadedEvent);
            ViewSettings.ItemsModified = false;
            ExitButtonCommand = new DelegateCommand(ExitButtonClicked);
            AscNameButtonCommand = new DelegateCommand(AscNameButtonClicked);
            AscCommunityChoiceButtonCommand = new DelegateCommand(AscCommunityChoiceButtonClicked);
            AscCategoryButtonCommand = new DelegateCommand(AscCategoryButtonClicked);
            AscStatusButtonCommand = new DelegateCommand(AscStatusButtonClicked);
            DscNameButtonCommand = new DelegateCommand(DscNameButtonClicked);
            DscCommunityChoiceButtonCommand = new DelegateCommand(DscCommunityChoiceButtonClicked);
            DscCategoryButtonCommand = new DelegateCommand(DscCategoryButtonClicked);
            DscStatusButtonCommand = new DelegateCommand(DscStatusButtonClicked);
            DelayUnavailableButtonCommand = new DelegateCommand(DelayUnavailableButtonClicked);
            DelayUnavailableDialogOKButtonCommand = new DelegateCommand(DelayUnavailableDialogOKButtonClicked);
            BlockedButtonCommand = new DelegateCommand(BlockedButtonClicked);
            AccessDeniedByWindowsDialogOKButtonCommand = new DelegateCommand(AccessDeniedByWindowsDialogOKButtonClicked);
            SortCommand = new DelegateCommand<string>(SortCommandClick);
            CancelExpertViewDlgButtonCommand = new DelegateCommand(CancelExpertViewDlgButtonClicked);
            OpenExpertViewDlgButtonCommand = new DelegateCommand(OpenExpertViewDlgButtonClicked);
            RestoreOrigSettingsButtonCommand = new DelegateCommand(RestoreOrigSettingsButtonClicked);
            ExpertViewButtonCommand = new DelegateCommand(ExpertViewButtonClicked);
            BasicViewButtonCommand = new DelegateCommand(BasicViewButtonClicked);
            RevertOKCommand = new DelegateCommand(RevertOKClicked);
            RevertCancelCommand = new DelegateCommand(RevertCancelClicked);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Runs the scan and view setup on the thread pool; since this is async void, callers carry
        /// on at once, and any failure is logged here.
        /// </summary>
        private async void StartToolActionThread()
        {
            try
            {
                await Task.Run(() => SetupSpecificToolView());
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        /// <summary>
        /// ItemsModified is set before the repair starts, so Exit will publish a re-analysis even
        /// if the repair then fails.
        /// </summary>
        private async void StartToolRepairThread(bool? enabled)
        {
            try
            {
                ViewSettings.ItemsModified = true;
                await Task.Run(() => PerformToolRepairAction(enabled));
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        /// <summary>
        /// Returns null when there is no result or no category, false when the first category has
        /// any enabled item, and true otherwise, including when that category has no items.
        /// </summary>
        private bool? IsPotentiallyUnwantedEmpty()
        {
            if (_toolResult == null || _toolResult.Categories.Count == 0)
            {
                return null;
            }
            if (_toolResult.Categories[0].Items.Any(stUpItem => stUpItem.Enabled != null && stUpItem.Enabled.Value))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Applies the enabled value to the items in _toolResult through the tool model and clears
        /// the result's selection flag. When the first category has no enabled item left, it
        /// publishes SOCleaned to the home page.
        /// </summary>
        public void PerformToolRepairAction(bool? enabled)
        {
            try
            {
                StartupOptimizerToolResult result = (StartupOptimizerToolResult)ToolModel.EnableStartupItems(_toolResult, enabled, true);
                _toolResult.IsSelected = false;
                if (IsPotentiallyUnwantedEmpty() != null)
                {
                    if (IsPotentiallyUnwantedEmpty().Value)
                    {
                        _eventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish((int)HomePageMessages.SOCleaned);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }
        /// <summary>
        /// Entry point for every step, whether called directly or through
        /// StartupOptimizerSelectedEvent; categoryId is a WizardNavigationStepsId value that picks
        /// the view mode.
        /// </summary>
        private void OnViewLoadedEvent(int categoryId)
        {
            try
            {
                // Both are cleared first so that the later assignments always raise change
                // notifications, even when the same instances come back.
                ToolModel = null;
                ToolResultModel = null;
                ToolId = ToolEnum.Get_StarupItems;

                ToolModel = SDKModel.Tools[ToolId] as StartupOptimizerToolModel;
                // Inverted because _viewModelLoaded is true only after the expert-view dialog is
                // confirmed; ItemsModified starts each visit as false.
                ViewSettings.ShowKeepOnButton = !_viewModelLoaded;
                ViewSettings.ItemsModified = false;
                _showKeepOnButton = false;
                if (categoryId == (int)WizardNavigationStepsId.InitializeImpactAsone)
                {
                    _showKeepOnButton = true;
                }
                // Must be set before the scan starts, because SetupSpecificToolView reads
                // CategoryId to decide whether to add placeholder categories.
                ToolModel.CategoryId = categoryId;
                StartToolActionThread();
                // The scan is still running in the background when these view flags are set. The
                // initial and post-optimization steps clear both flags, while the basic and expert
                // steps each set one of them.
                if (categoryId == (int)WizardNavigationStepsId.InitializeImpactAsone ||
                    categoryId == (int)WizardNavigationStepsId.ShowHomePageAfterOptimized)
                {
                    IsExpertView = false;
                    IsBasicView = false;
                }
                if (categoryId == (int)WizardNavigationStepsId.StartupOptimizerBasicView)
                {
                    IsExpertView = false;
                    IsBasicView = true;
                }
                if (categoryId == (int)WizardNavigationStepsId.StartupOptimizerExpertView)
                {
                    IsExpertView = true;
                    IsBasicView = false;
                }

            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        /// <summary>
        /// Runs on a worker thread. It scans all profiles, stores the first scan as the revert
        /// snapshot, sorts by name ascending and publishes the result. It then queues SetupCategory
        /// on the UI dispatcher.
        /// </summary>
        private void SetupSpecificToolView()
        {
            try
            {
                Grid_AnalysisInProgressVisibility = true;
                _toolResult = (StartupOptimizerToolResult)ToolModel.PerformAction(ActionEnum.Get_Items, ProfileEnum.ALL.ToString(), false);
                // A snapshot is inserted only when none exists yet, so later scans never overwrite
                // the setup from the first scan that RevertOKClicked restores.
                if (_toolResult != null && string.IsNullOrEmpty(UserDBController.Instance.SelectValue(ControllerTables.HomePageTable,
                                                                               UserDataTableColumns.SOSnapshot)))
                {
                    var toolResultString = _toolResult.ToString();
                    UserDBController.Instance.InsertValue(ControllerTables.HomePageTable, UserDataTableColumns.SOSnapshot,
                                                          toolResultString);
                }
                // Runs before the null check because SortDataView returns early by itself when
                // there is no result; the progress grid is hidden before that return too.
                SortDataView(StartupOptimizerToolResult.SortOrder.Name, SortDirection.Ascending);
                Grid_AnalysisInProgressVisibility = false;

                if (_toolResult == null)
                {
                    return;
                }

                ToolResultModel = _toolResult;

                // Only the basic view pads the list to two categories, using placeholder
                // categories marked IsNoItemAvailable. Example: a scan that yields only a
                // UserChoice category gets an empty Problem category added after it; a scan with
                // none gets one of each.
                if (ToolResultModel.Categories.Count < 2 && ToolModel.CategoryId == (int)WizardNavigationStepsId.StartupOptimizerBasicView)
                {
                    List<TCategory> tmpTCategoryList = ToolResultModel.Categories;
                    if (ToolResultModel.Categories.Count == 0)
                    {
                        tmpTCategoryList = new List<TCategory>();

                        var tmpEmptyCatUnnecessary = new TCategory(TUDCategory.UDCategoryProblem) { IsNoItemAvailable = true };
                        var tmpEmptyCatUserChoice = new TCategory(TUDCategory.UDCategoryUserChoice) { IsNoItemAvailable = true };
                        tmpTCategoryList.Add(tmpEmptyCatUnnecessary);
                        tmpTCategoryList.Add(tmpEmptyCatUserChoice);
                    }
                    else
                    {
                        // In this branch tmpTCategoryList is the same list object as
                        // ToolResultModel.Categories, so Add changes the live list directly.
                        var userChoiceCategory = ToolResultModel.Categories.Where(scategory => scategory.Category == TUDCategory.UDCategoryUserChoice).FirstOrDefault();
                        if (userChoiceCategory == null)
                        {
                            var tmpEmptyCatUserChoice = new TCategory(TUDCategory.UDCategoryUserChoice) { IsNoItemAvailable = true };
                            tmpTCategoryList.Add(tmpEmptyCatUserChoice);
                        }
                        else
                        {
                            var tmpEmptyCatUnnecessary = new TCategory(TUDCategory.UDCategoryProblem) { IsNoItemAvailable = true };
                            tmpTCategoryList.Add(tmpEmptyCatUnnecessary);
                        }
                    }
                    ToolResultModel.Categories = tmpTCategoryList;
                }
                if (ToolResultModel != null && ToolResultModel.Tools != null && ToolResultModel.Tools.Count > 0 && ToolResultModel.Categories.Count > 0)
                {
                    // SetupCategory changes item display properties, so it is queued on the UI
                    // thread at Background priority; SelectedTabItem is set right away, before
                    // that work runs.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(SetupCategory));
                    SelectedTabItem = ToolResultModel.Categories.First();
                }



            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }


        }
        /// <summary>
        /// Only AllItems and the first category are re-sorted; the other categories keep their
        /// order. Reassigning ToolResultModel notifies bindings only when it held a different
        /// instance.
        /// </summary>
        private void SortDataView(StartupOptimizerToolResult.SortOrder order, SortDirection direction)
        {
            if (_toolResult == null || _toolResult.Categories.Count == 0)
            {
                return;
            }
            IsBusy = true;

            try
            {
                _toolResult.AllItems.Items = _toolResult.SortBy(_toolResult.AllItems.Items, order, direction);
                _toolResult.Categories[0].Items = _toolResult.SortBy(_toolResult.Categories[0].Items, order, direction);
                ToolResultModel = _toolResult;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }

            IsBusy = false;
        }

        /// <summary>
        /// Prepares each item for display. It hooks ToolSelected as the selection callback, maps
        /// ImpactScore to a text label, sets ON or OFF, and names each category.
        /// </summary>
        private void SetupCategory()
        {
            if (ToolResultModel == null || ToolResultModel.Categories == null)
            {
                return;
            }
            try
            {
                foreach (var category in ToolResultModel.Categories)
                {
                    // A category with no item list ends the whole setup, so categories after it
                    // keep their labels and names unset.
                    if (category.Items == null)
                    {
                        return;
                    }
                    foreach (var item in category.Items)
                    {
                        // Only fills an empty callback slot, so running setup again on the same
                        // items never replaces a handler that is already set.
                        if (item.ToolResultSelectionHandle == null)
                        {
                            item.ToolResultSelectionHandle = ToolSelected;
                        }
                        // An Enabled value of null is treated the same as disabled and shown as
                        // OFF with no impact.
                        if (item.Enabled != null && item.Enabled.Value)
                        {
                            item.ShowImpactProgress = true;
                            if (item.ImpactScore != null)
                            {
                                item.NotApplicableOrNoData = string.Empty;
                                // Lower scores mean more impact: 0 to 1 is very high, 2 to 3 high,
                                // 4 to 5 medium, 6 to 7 low, 8 very low. A score of 9 hides the
                                // progress bar and shows the not-applicable text. Any other score
                                // leaves the previous description in place, and a null score keeps
                                // the bar visible without a label.
                                switch (item.ImpactScore.Value)
                                {
                                    case 0:
                                    case 1:
                                        item.ImpactDescription = Resources.ImpactVeryHigh;
                                        break;
                                    case 2:
                                    case 3:
                                        item.ImpactDescription = Resources.ImpactHigh;
                                        break;
                                    case 4:
                                    case 5:
                                        item.ImpactDescription = Resources.ImpactMedium;
                                        break;
                                    case 6:
                                    case 7:
                                        item.ImpactDescription = Resources.ImpactLow;
                                        break;
                                    case 8:
                                        item.ImpactDescription = Resources.ImpactVeryLow;
                                        break;
                                    case 9:
                                        item.NotApplicableOrNoData = Resources.ImpactNotApplicable;
                                        item.ImpactDescription = string.Empty;
                                        item.ShowImpactProgress = false;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            item.Status = Resources.Capital_ON;
                        }
                        else
                        {
                            item.NotApplicableOrNoData = Resources.ImpactNoImpactDisabled;
                            item.ImpactDescription = string.Empty;
                            item.ShowImpactProgress = false;
                            item.Status = Resources.Capital_OFF;
                        }
                    }
                    // Unknown shares the Problem caption, and Reboot and PartnerSuggestions share
                    // the all-items caption; any other category keeps its current DisplayName.
                    switch (category.Category)
                    {
                        case TUDCategory.UDCategoryUnknown:
                        case TUDCategory.UDCategoryProblem:
                            {
                                category.DisplayName = Resources.Cat_UnnecessaryDangerous;
                                break;
                            }

                        case TUDCategory.UDCategoryUserChoice:
                            {
                                category.DisplayName = Resources.Cat_UserChoiceUnknow;
                                break;
                            }


                        case TUDCategory.UDCategoryReboot:
                        case TUDCategory.UDCategoryPartnerSuggestions:
                            {
                                category.DisplayName = Resources.Expert_view_all_items;
                                break;
                            }
                    }
                }
            }
            catch { }


        }
        #endregion

        #region Private Handlers

        /// <summary>
        /// Called by an item when its selection changes; it acts only when the item is now
        /// selected, and passes the item's Enabled value to the background repair.
        /// </summary>
        private void ToolSelected(Object selectedItem, Boolean isSelected)
        {
            if (selectedItem is BaseProblemItem)
            {
                var stUpItem = (StartupItemBase)selectedItem;
                if (!stUpItem.IsSelected)
                {
                    return;
                }
                StartToolRepairThread(stUpItem.Enabled);
            }

        }

        #endregion
    }
}
