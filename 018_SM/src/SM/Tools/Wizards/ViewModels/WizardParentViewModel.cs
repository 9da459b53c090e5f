/*
 * Drives a cleanup wizard for one tool through four screens: tool selection before analysis,
 * progress, results, and clean-completed. Init binds the view model to one SDK tool, restores the
 * saved sub-tool selection and hooks the tool's progress events into a MultiProgressBarModel. It
 * then either jumps to results reused from the home page analysis or shows the selection screen.
 * The Analyze and clean commands both end in PerformToolAction, which runs on a worker thread and
 * passes its result to ShowResultPage. The _canCleanUp flag picks the action that runs next, and
 * the Set...State methods set all screen flags together so exactly one screen is active.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using talnenia.Common;
using talnenia.Resources.Resources;
using talnenia.Infrastructure;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure.Utils;
using LanguageResources = talnenia.Resources.Resources.Resources;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// MEF exports this view model as a shared part, so every import gets the same instance. Fields
    /// such as the selection dictionary and the counters therefore carry over between Init calls,
    /// and each Init or ShowResultPage call resets only the values it needs.
    /// </summary>
    [Export(typeof (WizardParentViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class WizardParentViewModel : NotificationObject
    {
        #region Private User and System Data

        /// <summary>
        /// Stored for publishing events later; OptionsButtonClicked and SetCleanCompletedState use
        /// it without a null check.
        /// </summary>
        private IEventAggregator _eventAggregator;
        private ILoggerFacade _loggerFacade;

        /// <summary>
        /// Profile used for analysis. It starts as advanced, and Init replaces it with the first
        /// entry of _profileIdPriority that the current tool defines.
        /// </summary>
        private string _profileId = ProfileEnum.advanced.ToString();
        /// <summary>
        /// Search order for Init: easy is tried first, then typical, then advanced. For example, a
        /// tool that defines only typical and advanced ends up on typical.
        /// </summary>
        private string[] _profileIdPriority = {ProfileEnum.easy.ToString(), ProfileEnum.typical.ToString(), ProfileEnum.advanced.ToString()};

        /// <summary>
        /// True while PerformToolAction is running, for analysis as well as repair.
        /// CancelClickEvent forwards a cancel only when this is set.
        /// </summary>
        private bool _isCleanUpProcess;
        /// <summary>
        /// Chooses the next action. True means PerformToolAction analyses and ShowResultPage shows
        /// the results screen. False means PerformToolAction repairs the current results and
        /// ShowResultPage shows the completed screen.
        /// </summary>
        private bool _canCleanUp = true;

        /// <summary>
        /// Set by StartOverClick so the next Init skips reusing the home page analysis and goes to
        /// the selection screen. Init clears it again before leaving.
        /// </summary>
        private bool _isStartOver;
        /// <summary>
        /// Set by ShowResultPage. It is true when at least one top-level result tool has child
        /// tools. When it is false, ToolResultModel holds a wrapper, and PerformToolAction unwraps
        /// it with Tools.First() before repairing.
        /// </summary>
        private bool _ifToolMoreThanOne = true;
        /// <summary>
        /// Saved selection state per tool ID. Init loads it from WizardToolSelection, and
        /// UpdateUserDB rebuilds it from the live tool tree before writing it back.
        /// </summary>
        private Dictionary<ToolEnum, bool> _originallySelectedToolIds = new Dictionary<ToolEnum, bool>();

        /// <summary>
        /// Number of selected sub-tools that count toward enabling Analyze.
        /// SelectOriginallySelectedTools sets it and ToolModelSelectionHandler keeps it up to date;
        /// a value of zero disables Analyze.
        /// </summary>
        private int _toolsSelectedInitial;
        /// <summary>
        /// Running count of result nodes. RegisterToolResultModelSelection increments it for each
        /// node it hooks, and ToolResultModelSelectionHandler moves it up or down as the user
        /// toggles items. The clean button is enabled only while it is above zero.
        /// </summary>
        private int _itemsSelected;
        /// <summary>
        /// Value of _itemsSelected right after ShowResultPage hooks a result.
        /// ToolResultModelSelectionHandler never counts above this ceiling.
        /// </summary>
        private int _toolResultsSelectedInitial;

        #endregion


        #region Commands

        /// <summary>
        /// The view binds all commands. CleanSelectedCommand and CleanAllCommand share the
        /// CleanupClick handler, so what gets cleaned depends only on the current item selection.
        /// </summary>
        public ICommand ExitButtonCommand { get; set; }
        public ICommand CleanSelectedCommand { get; set; }
        public ICommand CleanAllCommand { get; set; }
        public ICommand StartOverCommand { get; set; }
        public ICommand OptionsButtonCommand { get; set; }
        public ICommand ExcludeItemCommand { get; set; }
        public ICommand InternetJunkCannotCleanOverlayOKButtonCommand { get; set; }

        #endregion

        /// <summary>
        /// MEF calls this constructor with the shared event aggregator and logger. App close and
        /// options close are subscribed here only when an aggregator was given.
        /// </summary>
        [ImportingConstructor]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WizardParentViewModel(IEventAggregator eventAggregator, ILoggerFacade logger)
        {
            _eventAggregator = eventAggregator;  // cache it
            _loggerFacade = logger;  // cache it
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<AppCloseEvent>().Subscribe(OnAppCloseEvent);
                eventAggregator.GetEvent<OptionsClosedEvent>().Subscribe(OnOptionsCloseEvent);
            }

            // Commands	
            ExitButtonCommand = new DelegateCommand(ExitButtonClick);
            // AnalyzeCommand is declared further down with the other analysis members; it is wired
            // here with the other commands.
            AnalyzeCommand = new DelegateCommand(AnalyzeClick);
            CleanSelectedCommand = new DelegateCommand(CleanupClick);
            CleanAllCommand = new DelegateCommand(CleanupClick);
            StartOverCommand = new DelegateCommand(StartOverClick);
            OptionsButtonCommand = new DelegateCommand(OptionsButtonClicked);
            // The command parameter is the ListViewItem that was clicked, so ExcludeItemClick can
            // reach the problem item through its Content.
            ExcludeItemCommand = new DelegateCommand<object>(ExcludeItemClick);

            InternetJunkCannotCleanOverlayOKButtonCommand = new DelegateCommand(InternetJunkCannotCleanOverlayOKButtonClick);

            // Starts with the loading overlay hidden. The setter raises a change only if the value
            // actually changes.
            IsLoadingOverlay = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternetJunkCannotCleanOverlayOKButtonClick()
        {
            // Hiding the overlay also ends the polling loop in AnalyzeClick, which then continues
            // with the analysis.
            InternetJunkCannotCleanOverlayVisibility = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAppCloseEvent(string appClose)
        {
            // Closing the app cancels a running analysis or repair through the progress model.
            // When nothing is running, nothing happens.
            CancelClickEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOptionsCloseEvent(int isJunkUpdated)
        {
            // The Options view reports a positive value when it changed the junk settings. In that
            // case the tool tree is rebuilt through ShowPreAnalyze; any other value leaves the
            // current screen alone.
            if (isJunkUpdated > 0)
            {
                ShowPreAnalyze(ToolId);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExcludeItemClick(object obj)
        {
            // Uses the tool of the selected tab. When a later tab index is selected and in range,
            // the tool at that index in ToolResultModel is used instead. Only
            // ToolEnum.youtubevideos and ToolEnum.registry lead to an exclusion; any other tool
            // does nothing. The item is removed from that same tool.
            ToolResultModelBase selectedTool = SelectedTabItem;
            if (SelectedTabIndex > 0 && ToolResultModel.Tools.Count > SelectedTabIndex)
                selectedTool = ToolResultModel.Tools[SelectedTabIndex];
            ToolEnum toolEnumTemp = selectedTool.ToolID;

            // The parameter must be a ListViewItem whose Content is a BaseProblemItem; any other
            // argument throws an invalid cast.
            BaseProblemItem item = (BaseProblemItem) ((System.Windows.Controls.ListViewItem) obj).Content;
            var itemText = item.DisplayName;

            if (toolEnumTemp == ToolEnum.youtubevideos)
            {
                // The new exclusion key is the Name of the last row parsed as an integer, plus
                // one. For example, a last row named "7" gives "8". An empty table, or a name that
                // does not parse, leaves the value at 0 and gives "1".
                int iLastExclusion = 0;
                if (UserDBController.Instance.UserData.InternetExclusionTable != null &&
                    UserDBController.Instance.UserData.InternetExclusionTable.Length > 0)
                    int.TryParse(
                        UserDBController.Instance.UserData.InternetExclusionTable[
                            UserDBController.Instance.UserData.InternetExclusionTable.Length - 1].Name, out iLastExclusion);
                iLastExclusion++;
                // Removes the item from the shown results first, then stores its display name as
                // an exclusion.
                DeleteToolItem(selectedTool,item);
                UserDBController.Instance.InsertValue(ControllerTables.InternetExclusionTable,
                    iLastExclusion.ToString(), itemText, true);
            }
            else if (toolEnumTemp == ToolEnum.registry)
            {
                // Same key rule as above, applied to the registry exclusion table: for example, a
                // last row named "12" gives the key "13".
                int iLastExclusion = 0;
                if (UserDBController.Instance.UserData.ExclusionTable != null &&
                    UserDBController.Instance.UserData.ExclusionTable.Length > 0)
                    int.TryParse(
                        UserDBController.Instance.UserData.ExclusionTable[
                            UserDBController.Instance.UserData.ExclusionTable.Length - 1].Name, out iLastExclusion);
                iLastExclusion++;
                DeleteToolItem(selectedTool,item);
                UserDBController.Instance.InsertValue(ControllerTables.ExclusionTable, iLastExclusion.ToString(),
                    itemText, true);
            }
        }


        /// <summary>
        /// Removes one problem item from a result tree two levels deep. Top-level tools that have
        /// child tools are searched only through their children; top-level tools without children
        /// are searched through their own items. A container left empty by the removal is itself
        /// removed from its parent list. Any exception is logged at low priority and the tree is
        /// left as it was at that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteToolItem(ToolResultModelBase toolResult, BaseProblemItem problem)
        {
            try
            {
                ToolResultModelBase deletedTool1 = null;
                ToolResultModelBase deletedTool2 = null;
                foreach (ToolResultModelBase tool in toolResult.Tools)
                {
                    if (tool.Tools != null && tool.Tools.Count > 0)
                    {
                        foreach (ToolResultModelBase tool1 in tool.Tools)
                        {
                            // Only the first child that holds the item loses it. The inner break
                            // stops the search within this top-level tool.
                            if (tool1.Items != null && tool1.Items.Count > 0 && tool1.Items.Contains(problem))
                            {
                                tool1.Items.Remove(problem);
                                deletedTool2 = tool1;
                                break;
                            }
                        }
                        // An emptied child tool is removed from its parent and the outer loop
                        // stops. A child that still has items lets the loop move on to the next
                        // top-level tool.
                        if (deletedTool2 != null && deletedTool2.Items != null && deletedTool2.Items.Count == 0)
                        {
                            if (deletedTool2.Items != null && deletedTool2.Items.Count == 0)
                            {
                                tool.Tools.Remove(deletedTool2);
                                break;
                            }
                        }
                        continue;
                    }
                    if (tool.Items != null && tool.Items.Count > 0 && tool.Items.Contains(problem))
                    {
                        tool.Items.Remove(problem);
                        deletedTool1 = tool;
                        break;
                    }
                }
                // Removal of a top-level tool happens after the loop, so toolResult.Tools is not
                // changed while it is being enumerated.
                if (deletedTool1 != null && deletedTool1.Items != null && deletedTool1.Items.Count == 0)
                    toolResult.Tools.Remove(deletedTool1);
            }
            catch (Exception Ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), Ex, Category.Exception, Priority.Low, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OptionsButtonClicked()
        {
            // Publishes the tool ID as an int before switching to the Options view. When Options
            // closes, OptionsClosedEvent brings control back to OnOptionsCloseEvent.
            _eventAggregator.GetEvent<OptionsSelectedEvent>().Publish((int) ToolId);
            AppContext.DisplayFullView(LanguageResources.OptionsView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelClickEvent()
        {
            // Requires both a progress model and a running action. The guard makes the call
            // harmless before Init or when the screen is idle.
            if (MultiProgressBarModel != null && _isCleanUpProcess)
            {
                MultiProgressBarModel.CancelClick();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExitButtonClick()
        {
            // Saves the tool selection only on the selection screen, where the user can change it.
            // On other screens the saved selection stays as it was.
            if (IsAnalyzeState)
            {
                UpdateUserDB();
            }

            CancelClickEvent();

            if (ToolModel != null)
            {
                // Detaches the six handlers that Init attached. Removal matches on delegate
                // target, so it works only while MultiProgressBarModel is still the instance Init
                // subscribed.
                ToolModel.ActionProgress -= MultiProgressBarModel.ProgressCallback;
                ToolModel.ActionBegin -= MultiProgressBarModel.ActionBeginCallback;
                ToolModel.ActionEnd -= MultiProgressBarModel.ActionEndCallback;
                ToolModel.PathUpdate -= MultiProgressBarModel.PathUpdateCallback;
                ToolModel.ResetCancel -= MultiProgressBarModel.ResetCancelCallback;
                ToolModel.QueryCancel -= MultiProgressBarModel.QueryCancelCallback;
            }

            AppContext.ShowMainControl();
        }

        public ICommand AnalyzeCommand { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void AnalyzeClick()
        {
            UpdateUserDB();
            // Marks the next PerformToolAction as an analysis rather than a repair.
            _canCleanUp = true;

            bool isYouTubeAnalysis = false;
            if (ToolId == ToolEnum.youtubevideos)
                isYouTubeAnalysis = true;
            if (ToolId == ToolEnum.youtubevideos)
                ProcessInternetJunkCannotCleanDialog();

            if (ToolId == ToolEnum.newsandweather)
            {
                // For the newsandweather tool, the browser check runs only when its youtubevideos
                // child tool is selected.
                ToolModelBase browserHistoryTool = ToolModel?.Tools[ToolEnum.youtubevideos];
                if (browserHistoryTool != null && browserHistoryTool.IsSelected)
                {
                    ProcessInternetJunkCannotCleanDialog();
                }
            }

            // Polls every 20 ms until InternetJunkCannotCleanOverlayOKButtonClick hides the
            // overlay. If the overlay was never shown, the loop does not run at all.
            while (InternetJunkCannotCleanOverlayVisibility)
            {
                await Task.Delay(TimeSpan.FromMilliseconds((20)));
            }

            // The last argument is true here and false in ShowPreAnalyze; the same progress tree
            // is built in both places, so the progress screen matches the analysis about to run.
            ParentToolProgress = ToolModel.GetToolProgressModel(_profileId, isYouTubeAnalysis, true);
            SetAnalyzeProgress();

            StartToolActionClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CleanupClick()
        {
            // Marks the next PerformToolAction as a repair of the current ToolResultModel.
            _canCleanUp = false;

            // The progress tree is built from the current results before the worker starts, so the
            // tabs match what is being repaired.
            SetRepairProgress();
            StartToolActionClick();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartOverClick()
        {
            // Runs Init again for the same tool. _isStartOver makes Init go to the selection
            // screen instead of reloading the home page results.
            _canCleanUp = true;
            _isStartOver = true;
            Init(ToolId);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartToolActionClick()
        {
            // The progress model must receive the tree before SetProgressState shows the progress
            // screen and the worker starts reporting into it.
            MultiProgressBarModel.ParentToolProgress = ParentToolProgress;
            SetProgressState();
            StartToolActionThread();
        }

        /// <summary>
        /// Builds the progress tabs from ParentToolProgress. When the first sub-tool has no
        /// sub-tools of its own, the tree is flat, and the tab list gets a single entry:
        /// ParentToolProgress itself. Otherwise each sub-tool becomes a tab. Doing nothing on null
        /// keeps the previous tabs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAnalyzeProgress()
        {
            if (ParentToolProgress == null)
                return;

            try
            {
                if (ParentToolProgress.SubToolProgressList.Count > 0 && ParentToolProgress.SubToolProgressList[0].SubToolProgressList.Count == 0)
                {
                    // toolTab only serves to build a one-element list. The tab list receives its
                    // sub-list, which contains ParentToolProgress, not toolTab.
                    ToolProgressModel toolTab = new ToolProgressModel();
                    toolTab.ToolModel = ParentToolProgress.ToolModel;
                    toolTab.SubToolProgressList = new ObservableCollection<ToolProgressModel>();
                    toolTab.IsSelected = true;
                    toolTab.SubToolProgressList.Add(ParentToolProgress);
                    ToolTabList = new ObservableCollection<ToolProgressModel>(toolTab.SubToolProgressList);
                }
                else
                {
                    // This handles newsandweather tabs
                    ToolTabList = new ObservableCollection<ToolProgressModel>(ParentToolProgress.SubToolProgressList);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.None, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetRepairProgress()
        {
            try
            {
                if (ToolResultModel != null)
                {
                    ParentToolProgress = ToolResultModel.GetToolProgressModel(false);
                    if (ParentToolProgress != null && ParentToolProgress.SubToolProgressList != null)
                    {
                        ToolTabList =
                            new ObservableCollection<ToolProgressModel>(
                                ParentToolProgress.SubToolProgressList.Where(t => t?.SubToolProgressList.Count > 0));
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.None, true);
            }
        }

        #region Properties

        /// <summary>
        /// Resets the wizard for one tool. The order matters: the progress model must exist before
        /// the callbacks are hooked, and the selection must be restored before the Analyze button
        /// state is worked out. If any step throws, the error is logged and the remaining steps are
        /// skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init(ToolEnum toolId)
        {
            try
            {
                ToolId = toolId;

                MultiProgressBarModel = new MultiProgressBarModel(ToolId);
                // Looks up the SDK tool by its ID; a tool that is not in the collection fails
                // here, and the outer catch ends Init.
                ToolModel = SDKModel.Tools[ToolId];

                // javaCookies has no selection screen. It skips restoring and saving the sub-tool
                // selection and goes straight into an analysis further down.
                if (toolId != ToolEnum.javaCookies)
                {
                    // With no saved row for this tool, UpdateUserDB records the tool tree's current
                    // selection as the default and saves it.
                    if (UserDBController.Instance.UserData.WizardToolSelection == null || !UserDBController.Instance.UserData.WizardToolSelection.Any(row => row.Name == ((int) toolId).ToString()))
                    {
                        // Sets Default Selected and unselected tools and saves to UserDB
                        UpdateUserDB();
                    }
                    else
                    {
                        _originallySelectedToolIds = new Dictionary<ToolEnum, bool>();
                        //  Sets up tool selection model from userDB
                        foreach (var tool in UserDBController.Instance.UserData.WizardToolSelection)
                        {
                            // Each row name is an integer tool ID and each value is "True" or
                            // "False", as UpdateUserDB writes them. A row that does not parse, or
                            // a repeated ID, throws, and the outer catch ends Init.
                            _originallySelectedToolIds.Add((ToolEnum)int.Parse(tool.Name), bool.Parse(tool.Value));
                        }
                    }

                    // The counter must be zeroed before the recursive walk, because
                    // SelectOriginallySelectedTools only increments it.
                    _toolsSelectedInitial = 0;
                    SelectOriginallySelectedTools(ToolModel);

                    // For example, a restored tree with two counted sub-tools selected gives 2,
                    // which enables Analyze. A count of 0 disables it.
                    if (_toolsSelectedInitial > 0)
                    {
                        IsAnalyzeEnabled = true;
                        IsPreClean = true;
                    }
                    else
                    {
                        IsAnalyzeEnabled = false;
                        IsPreClean = false;
                    }
                }

                // These handlers route the tool's progress, path, begin, end and cancel callbacks
                // into the progress model. ExitButtonClick removes them again.
                ToolModel.ActionProgress += MultiProgressBarModel.ProgressCallback;
                ToolModel.ActionBegin += MultiProgressBarModel.ActionBeginCallback;
                ToolModel.ActionEnd += MultiProgressBarModel.ActionEndCallback;
                ToolModel.PathUpdate += MultiProgressBarModel.PathUpdateCallback;
                ToolModel.ResetCancel += MultiProgressBarModel.ResetCancelCallback;
                ToolModel.QueryCancel += MultiProgressBarModel.QueryCancelCallback;

                // Hooks the selection change event for the whole tool tree, so later checkbox
                // changes update the Analyze button state.
                RegisterToolModelSelection(ToolModel);

                TxtHeaderToolName = ToolModel.DisplayName;
                TxtHeaderToolDescription = ToolModel.Description;

                // Picks the first profile in priority order that the tool defines and makes it the
                // tool's active profile.
                foreach (string profile in _profileIdPriority)
                {
                    if (ToolModel.Profiles.ContainsKey(profile))
                    {
                        _profileId = profile;
                        ToolModel.ActiveProfileName = _profileId;
                        break;
                    }
                }

                if (!_isStartOver && toolId != ToolEnum.javaCookies)
                {
                    try
                    {
                        // Reads the stored analysis result of the junkCleanup tool under the
                        // typical profile. If that result has a non-empty entry for this tool, the
                        // wizard opens directly on its results and returns. Any failure here is
                        // logged and Init falls back to the selection screen.
                        var homePageTool = (HomePageToolModel) SDKModel.Tools[ToolEnum.junkCleanup];
                        string analysisProfileId = ProfileEnum.typical.ToString();
                        var homePageToolResult =
                            (HomePageToolResult) homePageTool.ReadToolResult(ActionEnum.Analyze, analysisProfileId);
                        if (homePageToolResult != null && homePageToolResult.Tools[toolId] != null)
                        {
                            ToolResultModelBase resultModel = homePageToolResult.Tools[toolId];
                            // The result counts as non-empty when it has child tools or items.
                            // Otherwise Init continues to the selection screen.
                            if (resultModel.Tools != null && resultModel.Tools.Count > 0 ||
                                (resultModel.Items != null && resultModel.Items.Count > 0))
                            {
                                // Marks the next action as repair-ready results, so ShowResultPage
                                // shows the results screen rather than the completed screen.
                                _canCleanUp = true;
                                ShowResultPage(resultModel);
                                bool isYouTubeAnalysis = false;
                                if (ToolId == ToolEnum.youtubevideos)
                                {
                                    isYouTubeAnalysis = true;
                                }
                                ParentToolProgress = resultModel.GetToolProgressModel(isYouTubeAnalysis);
                                SetAnalyzeProgress();
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
                    }
                }

                // if no results from home page result, start from the analysis page
                _isStartOver = false;
                // javaCookies starts its analysis straight away. Every other tool shows the
                // selection screen.
                if (toolId == ToolEnum.javaCookies)
                {
                    AnalyzeClick();
                }
                else
                {
                    ShowPreAnalyze(toolId);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        #endregion

        #region Tool Selection

        /// <summary>
        /// Records the selection of a tool and all of its descendants into
        /// _originallySelectedToolIds. A tool ID seen first keeps its value; later duplicates are
        /// ignored. It returns false only for null, which LoopTools treats as a reason to stop
        /// visiting that tool's remaining siblings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool RecordToolSelection(ToolModelBase tool)
        {
            if (tool == null)
                return false;
            try
            {
                if (!_originallySelectedToolIds.ContainsKey(tool.ToolID))
                {
                    _originallySelectedToolIds.Add(tool.ToolID, tool.IsSelected);
                }

                LoopTools(tool, RecordToolSelection);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            return true;
        }

        /// <summary>
        /// Applies the saved selection to a tool and all of its descendants. Tools with no saved
        /// entry are deselected. Each selected tool outside the six excluded IDs adds one to
        /// _toolsSelectedInitial.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SelectOriginallySelectedTools(ToolModelBase tool)
        {
            if (tool == null)
                return false;
            try
            {
                if (_originallySelectedToolIds.ContainsKey(tool.ToolID))
                {
                    tool.IsSelected = _originallySelectedToolIds[tool.ToolID];
                    // Selected tools with these six IDs do not count, so they alone cannot enable
                    // Analyze.
                    if (tool.IsSelected && tool.ToolID != ToolEnum.newsandweather && tool.ToolID != ToolEnum.youtubevideos && tool.ToolID != ToolEnum.recoveryFolder  && tool.ToolID != ToolEnum.registry && tool.ToolID != ToolEnum.clearNewsandWeather && tool.ToolID != ToolEnum.ToolsCommonInit)
                    {
                        _toolsSelectedInitial++;
                    }
                }
                else
                {
                    tool.IsSelected = false;
                }

                LoopTools(tool, SelectOriginallySelectedTools);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            return true;
        }

        /// <summary>
        /// Calls action on each child tool listed in the easy profile of the given tool; other
        /// profiles are never walked. A tool without profiles returns false. Because of the
        /// short-circuit &amp;&amp;, once any action returns false the remaining children are not
        /// visited, and the result is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoopTools(ToolModelBase tool, Func<ToolModelBase, bool> action)
        {
            bool isProcessed = true;
            if (tool.Profiles == null)
                return !isProcessed;

            ToolProfile profile = null;
            if (tool.Profiles.ContainsKey(ProfileEnum.easy.ToString()))
                profile = tool.Profiles[ProfileEnum.easy.ToString()];

            if (profile != null && profile.Tools != null)
            {
                foreach (ToolModelBase toolModelBase in profile.Tools)
                {
                    isProcessed = isProcessed && action(toolModelBase);
                }
            }
            return isProcessed;
        }

        /// <summary>
        /// Subscribes ToolModelSelectionHandler on a tool and all of its descendants. A tool that
        /// already has a handler is left alone, so repeated Init calls do not stack handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RegisterToolModelSelection(ToolModelBase tool)
        {
            if (tool == null)
                return false;
            try
            {
                if (tool.ToolSelectionEvent == null)
                {
                    tool.ToolSelectionEvent += ToolModelSelectionHandler;
                }

                LoopTools(tool, RegisterToolModelSelection);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            return true;
        }

        /// <summary>
        /// Keeps _toolsSelectedInitial in step with checkbox changes and sets the Analyze and
        /// pre-clean flags from it. For example, with a count of 2, deselecting one leaves 1 and
        /// Analyze stays enabled; deselecting the other drops it to 0 and disables Analyze.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModelSelectionHandler(ToolEnum toolEnum, bool isSelected)
        {
            // These six IDs never change the count, matching the exclusions in
            // SelectOriginallySelectedTools, which also leaves out ToolsCommonInit.
            if (toolEnum == ToolEnum.newsandweather || toolEnum == ToolEnum.youtubevideos || toolEnum == ToolEnum.recoveryFolder || toolEnum == ToolEnum.registry || toolEnum == ToolEnum.ToolsCommonInit || toolEnum == ToolEnum.clearNewsandWeather) return;
            if (isSelected)
                _toolsSelectedInitial++;
            else
                _toolsSelectedInitial--;

            if (_toolsSelectedInitial > 0)
            {
                IsAnalyzeEnabled = true;
                IsPreClean = true;
            }
            else
            {
                IsAnalyzeEnabled = false;
                IsPreClean = false;
            }
        }

        #region ResultModelSelctionHandling

        /// <summary>
        /// Hooks ToolResultModelSelectionHandler on a result node and, when the node is a
        /// ToolResultModelBase, on all of its child tools and items. Each node hooked for the first
        /// time adds one to _itemsSelected, whether or not it is selected. Nodes that already have
        /// a handler are neither hooked nor counted again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool RegisterToolResultModelSelection(object toolObj)
        {
            if (toolObj == null)
                return false;
            BaseProblemItem item = (BaseProblemItem) toolObj;
            try
            {
                if (item != null && item.ToolResultSelectionHandle == null)
                {
                    item.ToolResultSelectionHandle += ToolResultModelSelectionHandler;
                    _itemsSelected++;
                }
                if (toolObj is ToolResultModelBase)
                {
                    LoopToolResults(toolObj, RegisterToolResultModelSelection);
                }

            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }

            return true;
        }

        /// <summary>
        /// Moves _itemsSelected up on selection, but never above the _toolResultsSelectedInitial
        /// ceiling. Any other change moves it down, but never below zero. For example, with a
        /// ceiling of 5: deselect gives 4, select gives 5, and another select stays at 5. The clean
        /// button is enabled only while the count is above zero.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolResultModelSelectionHandler(object toolObj, bool isSelected)
        {
            BaseProblemItem item = (BaseProblemItem) toolObj;
            if (isSelected && _toolResultsSelectedInitial > _itemsSelected)
                _itemsSelected++;
            else if (_itemsSelected > 0)
                _itemsSelected--;
            if (_itemsSelected > 0)
            {
                IsCleanButtonEnabled = true;
            }
            else
            {
                IsCleanButtonEnabled = false;
            }
        }

        /// <summary>
        /// Applies action to the direct child tools and then the items of a result node, or to the
        /// node itself when it is a plain problem item. Recursion happens in the action, not here.
        /// As in LoopTools, a false result stops the remaining calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool LoopToolResults(object toolObj, Func<BaseProblemItem, bool> action)
        {
            bool isProcessed = true;
            if (toolObj != null)
            {
                if (toolObj is ToolResultModelBase)
                {
                    ToolResultModelBase resultModel = (ToolResultModelBase) toolObj;
                    foreach (ToolResultModelBase toolModelBase in resultModel.Tools)
                    {
                        isProcessed = isProcessed && action(toolModelBase);
                    }
                    foreach (BaseProblemItem item in resultModel.Items)
                    {
                        isProcessed = isProcessed && action(item);
                    }
                }
                else
                {
                    isProcessed = isProcessed && action((BaseProblemItem) toolObj);
                }
            }
            return isProcessed;
        }

        /// <summary>
        /// Rebuilds the saved selection from the live tool tree and writes one row per tool ID,
        /// keyed by the ID's integer value. Then it saves the user data. javaCookies is skipped
        /// because it has no selection screen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateUserDB()
        {
            if (ToolId == ToolEnum.javaCookies)
                return;

            // The dictionary is recreated so that RecordToolSelection, which keeps the first value
            // it sees, records current state rather than old entries.
            _originallySelectedToolIds = new Dictionary<ToolEnum, bool>();
            RecordToolSelection(ToolModel);
            foreach (ToolEnum toolId in _originallySelectedToolIds.Keys)
            {
                UserDBController.Instance.InsertValue(ControllerTables.WizardToolSelection, ((int) toolId).ToString(),
                    _originallySelectedToolIds[toolId], false);
            }
            UserDBController.Instance.SaveUserData();
        }
        #endregion

        #endregion

        /// <summary>
        /// Shows the selection screen for the current tool. It switches to the analyze state,
        /// selects the root tool, and builds the progress tree that the selection tabs display. The
        /// toolId parameter is not read; the ToolId property decides the behaviour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowPreAnalyze(ToolEnum toolId)
        {
            try
            {
                SetAnalyzeState();
                // The root tool is always selected, so only its sub-tools remain for the user to
                // choose.
                ToolModel.IsSelected = true;

                bool isYouTubeAnalysis = false;
                if (ToolId == ToolEnum.youtubevideos)
                {
                    isYouTubeAnalysis = true;
                }
                ParentToolProgress = ToolModel.GetToolProgressModel(_profileId, isYouTubeAnalysis, false);

                SetAnalyzeProgress();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        #region ViewStates

        /// <summary>
        /// Each Set...State method writes all the state flags together, so exactly one of the
        /// analyze, progress and result screens is active.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetAnalyzeState()
        {
            IsAnalyzeState = true;
            IsProgressState = false;
            IsResultState = false;
            // IsPreClean goes back to false here; ToolModelSelectionHandler sets it again once a
            // counted sub-tool is selected.
            IsPreClean = false;
            IsCleanCompleted = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetProgressState()
        {
            IsAnalyzeState = false;
            IsProgressState = true;
            IsResultState = false;
            IsPreClean = false;
            IsCleanCompleted = false;

            // The analysing text is shown first even for a repair. PerformToolAction replaces it
            // through SetCleanProgressState once a repair actually starts.
            ProgressActionText = Resources.Analyzing_now_with_elipses;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetResultState()
        {
            IsAnalyzeState = false;
            IsProgressState = false;
            IsResultState = true;
            // The results screen offers cleaning again. IsCleanAll is set here and is never
            // cleared by the other states.
            IsPreClean = true;
            IsCleanAll = true;
            IsCleanCompleted = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCleanProgressState()
        {
            IsAnalyzeState = false;
            IsProgressState = true;
            IsResultState = false;
            IsPreClean = false;
            IsCleanCompleted = false;

            ProgressActionText = Resources.RepairingNow;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCleanCompletedState()
        {
            IsAnalyzeState = false;
            IsProgressState = false;
            IsResultState = true;
            IsPreClean = false;
            IsCleanCompleted = true;
            // Tells listeners which tool finished repairing, as an int ID.
            _eventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish((int) ToolId);
        }

        /// <summary>
        /// Starts PerformToolAction on a thread-pool thread so the UI stays responsive. The
        /// progress model is reset first, on the calling thread. PerformToolAction logs its own
        /// errors, so the catch here mainly sees failures from Initalize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void StartToolActionThread()
        {
            try
            {
                MultiProgressBarModel.Initalize();
                await Task.Run(() => PerformToolAction());
            }
            catch (Exception Ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), Ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Runs on a worker thread. When _canCleanUp is true it analyses with the active profile;
        /// otherwise it repairs the selected parts of ToolResultModel. A non-null result goes to
        /// ShowResultPage. A null result, a repair with nothing selected, or a failure only switches
        /// to the results screen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PerformToolAction()
        {
            try
            {
                _isCleanUpProcess = true;
                ToolResultModelBase toolResultModel = null;
                if (_canCleanUp)
                {
                    toolResultModel = (ToolResultModelBase) ToolModel.PerformAnalysis(_profileId, false);
                    //need to unselect windows internet cache items if involved
                    if (toolResultModel != null && ToolId == ToolEnum.javaCookies)
                    {
                        UnselectToolItems(toolResultModel);
                    }
                }
                else
                {
                    ToolResultModelBase toolResultParentTemp = ToolResultModel;
                    // A wrapped result, or a youtubevideos result, is unwrapped to its first
                    // child, because that is the model the repair expects.
                    if (!(_ifToolMoreThanOne) || toolResultParentTemp.ToolID == ToolEnum.youtubevideos)
                    {
                        toolResultParentTemp = ToolResultModel.Tools.First();
                    }

                    // The repair runs only when at least one result tool or item is selected. With
                    // nothing selected, toolResultModel stays null and the screen goes back to the
                    // results.
                    if (CheckIfToolsSelected(toolResultParentTemp.Tools))
                    {
                        SetCleanProgressState();
                        toolResultModel = (ToolResultModelBase) ToolModel.PerformRepair(toolResultParentTemp, true);
                    }
                }
                if (toolResultModel != null)
                {
                    ShowResultPage(toolResultModel);
                }
                else
                {
                    SetResultState();
                }
                _isCleanUpProcess = false;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
                // A failed action leaves the progress screen as a null result does.
                SetResultState();
                _isCleanUpProcess = false;
            }
        }

        /// <summary>
        /// Deselects the windowsInternetCache result tool and each of its items, so they are left
        /// out of a later repair unless the user selects them again. Results without that child are
        /// not changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UnselectToolItems(ToolResultModelBase resultModel)
        {
            if (resultModel.Tools != null && resultModel.Tools.Count > 0)
            {
                ToolResultModelBase internetCacheResultModel = resultModel.Tools[ToolEnum.windowsInternetCache];
                if (internetCacheResultModel == null)
                    return;
                internetCacheResultModel.IsSelected = false;
                if (internetCacheResultModel.Items != null && internetCacheResultModel.Items.Count > 0)
                {
                    foreach (BaseProblemItem item in internetCacheResultModel.Items)
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns true as soon as it finds a selected result tool, a
        /// selected descendant, or a selected item. A null entry ends the scan and returns what has
        /// been found so far, which is false at that point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIfToolsSelected(ToolResultList toolResultList)
        {
            bool isSelected = false;
            foreach (ToolResultModelBase resultModel in toolResultList)
            {
                if (isSelected)
                    break;
                if (resultModel == null) return isSelected;
                if (resultModel.IsSelected)
                {
                    return resultModel.IsSelected;
                }
                isSelected = CheckIfToolsSelected(resultModel.Tools);
                if (isSelected)
                    break;
                if (resultModel.Items != null && resultModel.Items.Count > 0)
                {
                    foreach (BaseProblemItem item in resultModel.Items)
                    {
                        if (item != null && item.IsSelected)
                        {
                            isSelected = item.IsSelected;
                            break;
                        }
                    }
                }
            }
            return isSelected;
        }

        /// <summary>
        /// Fills BrowsersItems with one entry for each of the four browsers that BrowserHelper
        /// reports as running, and shows the blocking overlay if any are running. The overlay stays
        /// hidden when the user has ticked "don't prompt again", but the list is still refreshed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessInternetJunkCannotCleanDialog()
        {
            try
            {
                bool showDialog = false;

                // The existing collection is cleared rather than replaced, so the view keeps the
                // same bound instance.
                if (BrowsersItems == null)
                    BrowsersItems = new ObservableCollection<BrowserItem>();
                else
                    BrowsersItems.Clear();

                if (BrowserHelper.IsChromeRunning)
                {
                    showDialog = true;
                    BrowsersItems.Add(new BrowserItem(LanguageResources.Google_Chrome));
                }
                if (BrowserHelper.IsFireFoxRunning)
                {
                    showDialog = true;
                    BrowsersItems.Add(new BrowserItem(LanguageResources.Mozilla_Firefox));
                }
                if (BrowserHelper.IsIERunning)
                {
                    showDialog = true;
                    BrowsersItems.Add(new BrowserItem(LanguageResources.Internet_Explorer));
                }
                if (BrowserHelper.IsSafariRunning)
                {
                    showDialog = true;
                    BrowsersItems.Add(new BrowserItem(LanguageResources.Apple_Safari));
                }

                // Reading the "don't prompt again" property queries the user database each time,
                // so a value saved by the overlay's checkbox takes effect at once.
                if (!InternetJunkCannotCleanOverlayDontPromptAgainChecked && BrowsersItems.Count > 0 && showDialog)
                {
                    InternetJunkCannotCleanOverlayVisibility = true;
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Shows an analysis or repair result. It sets the summary text on the UI thread, prunes
        /// empty tools and items, hooks and counts item selection to set the clean button, decides
        /// whether to wrap the result, picks the first tab with findings, and switches to the
        /// results or completed screen. It is called from the worker thread as well as from Init.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowResultPage(ToolResultModelBase resultModel)
        {
            // The clean button starts disabled and is enabled again below only if the hooked
            // result has nodes to count.
            IsCleanButtonEnabled = false;
            if (resultModel == null)
            {
                return;
            }
            try
            {
                // Text bound to the UI is set through the dispatcher at background priority,
                // because this method can run on the worker thread.
                Application.Current.Dispatcher.BeginInvoke(
                    System.Windows.Threading.DispatcherPriority.Background,
                    new Action(() =>
                    {
                        string spaceText = string.Empty;
                        if (resultModel.Action == ActionEnum.Analyze)
                        {
                            if (!string.IsNullOrEmpty(resultModel.SpaceOccupiedString))
                            {
                                // For example, an analysis that found 12 items with a space string
                                // of "1.2 MB" passes 12 and "( 1.2 MB ) " into the resource
                                // format. Without a space string, the second argument is empty.
                                spaceText = "( " + resultModel.SpaceOccupiedString + " ) ";
                            }
                            ResultsOutputText = string.Format(Resources.ResultsOutputText_PCCleanup, resultModel.ItemsFound, spaceText);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(resultModel.SpaceFreedFmt))
                            {
                                spaceText = "( " + resultModel.SpaceFreedFmt + " ) ";
                            }

                            ResultsOutputText = string.Format(Resources.ResultsOutputText_PCCleanupRepaired, resultModel.ItemsRemoved, spaceText);
                        }
                    }));

                FilterToolsAndItems(resultModel);

                // Counting starts from zero for this result. The resulting count becomes the
                // ceiling that ToolResultModelSelectionHandler respects.
                _itemsSelected = 0;
                
                RegisterToolResultModelSelection(resultModel);
                if (_itemsSelected > 0)
                {
                    _toolResultsSelectedInitial = _itemsSelected;
                    IsCleanButtonEnabled = true;
                }

                // When no top-level tool has child tools, or the tool is youtubevideos, the view
                // gets the wrapper from GetToolResultWrapper. PerformToolAction undoes that
                // wrapping with Tools.First() before repairing.
                _ifToolMoreThanOne = resultModel.Tools.Where(t => t != null && t.Tools.Count > 0).Count() > 0;

                if (!_ifToolMoreThanOne || ToolId == ToolEnum.youtubevideos)
                {
                    ToolResultModel = resultModel.GetToolResultWrapper(ToolId);
                }
                else
                {
                    ToolResultModel = resultModel;
                }
                if (ToolResultModel != null && ToolResultModel.Tools != null && ToolResultModel.Tools.Count > 0)
                {
                    // Opens on the first tab with anything found or removed. If no tab has
                    // findings, the first tab is used.
                    SelectedTabItem = null;
                    foreach (ToolResultModelBase tool in ToolResultModel.Tools)
                    {
                        if (tool.ItemsFound > 0 || tool.ItemsRemoved > 0)
                        {
                            SelectedTabItem = tool;
                            break;
                        }
                    }
                    if (SelectedTabItem == null)
                    {
                        SelectedTabItem = ToolResultModel.Tools.First();
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            // The screen is chosen even when the steps above failed. _canCleanUp decides between
            // the results screen and the completed screen.
            if (_canCleanUp)
            {
                SetResultState();
            }
            else
            {
                //show completed 
                SetCleanCompletedState();
            }
        }

        /// <summary>
        /// Sets a summary text on each tool that has findings, and recursively prunes empty result
        /// items and child tools. The loops walk ToArray snapshots, and the actual removals are
        /// queued to the UI thread's dispatcher because the bound collections belong to it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FilterToolsAndItems(ToolResultModelBase filterTool)
        {
            try
            {
                if (filterTool?.Tools?.Count > 0)
                {
                    foreach (ToolResultModelBase tool in filterTool.Tools.ToArray())
                    {
                        // Remove items where count is 0
                        if (tool?.ItemsFound > 0)
                        {
                            try
                            {
                                tool.ResultsOutputText =
                                    string.Format(Resources.ResultsOutputText_PCCleanup, tool.ItemsFound,
                                        string.IsNullOrEmpty(tool.SpaceOccupiedString) ? string.Empty : "( " + tool.SpaceOccupiedString + " ) ");
                            }
                            catch
                            {
                                // ignored
                            }
                            // Queues removal of items whose ItemsCount is empty or "0". Each
                            // lambda captures its own tool and childItem, because foreach
                            // variables are fresh on each pass.
                            foreach (BaseProblemItem childItem in tool.Items.ToArray().Where(i => 
                                (i != null && string.IsNullOrEmpty(i.ItemsCount)) || i.ItemsCount.Equals("0")))
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // remove items with no items found or no amounts in future thread
                                    tool.Items.Remove(childItem);
                                }));
                            }
                        }
                        // Recursion visits every child, including children without findings, so
                        // deeper empty nodes are pruned too.
                        FilterToolsAndItems(tool);
                    }
                    // Remove children tools where count is 0
                    foreach (ToolResultModelBase childTool in
                        filterTool.Tools.ToArray().Where(t => (t != null && string.IsNullOrEmpty(t.ItemsCount)) ||
                                                              t.ItemsCount.Equals("0")))
                    {
                        if (childTool != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                filterTool.Tools.Remove(childTool);
                            }));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        #endregion

        #region Bindable Properties

        //The ToolId of the current Tool now selected
        public ToolEnum ToolId
        {
            // Only a real change raises PropertyChanged, so setting the same tool again does not
            // refresh the view.
            get { return _toolId; }
            set
            {
                if (_toolId != value)
                {
                    _toolId = value;
                    RaisePropertyChanged(() => ToolId);
                }
            }
        }

        private ToolEnum _toolId;


        //InternetJunkCannotCleanOverlay
        public bool InternetJunkCannotCleanOverlayVisibility
        {
            // This setter always raises PropertyChanged, even when the value is unchanged.
            // AnalyzeClick polls this flag to know when the user has dismissed the overlay.
            get { return _internetJunkCannotCleanOverlayVisibility; }

            set
            {
                _internetJunkCannotCleanOverlayVisibility = value;
                RaisePropertyChanged(() => InternetJunkCannotCleanOverlayVisibility);
            }
        }

        private bool _internetJunkCannotCleanOverlayVisibility;

        public ObservableCollection<BrowserItem> BrowsersItems
        {
            get { return _browsersItems; }

            set
            {
                if (_browsersItems != value)
                {
                    _browsersItems = value;
                    RaisePropertyChanged(() => BrowsersItems);
                }
            }
        }

        private ObservableCollection<BrowserItem> _browsersItems;

        
        //InternetJunkCannotCleanOverlayDontPromptAgainChecked
        public bool InternetJunkCannotCleanOverlayDontPromptAgainChecked
        {
            // Every read fetches the stored setting, so the value always matches the user database
            // rather than the cached field.
            get
            {
                _internetJunkCannotCleanOverlayDontPromptAgainChecked =
                    UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable,
                        UserDataTableColumns.InternetJunkCannotCleanOverlayDontPromptAgain);
                return _internetJunkCannotCleanOverlayDontPromptAgainChecked;
            }
            set
            {
                // The choice is written to the user settings table as soon as it is set.
                _internetJunkCannotCleanOverlayDontPromptAgainChecked = value;
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                    UserDataTableColumns.InternetJunkCannotCleanOverlayDontPromptAgain, value, true);
                RaisePropertyChanged(() => InternetJunkCannotCleanOverlayDontPromptAgainChecked);
            }
        }

        private bool _internetJunkCannotCleanOverlayDontPromptAgainChecked;

        #region ProgressModel Binding

        /// <summary>
        /// Init replaces this with a new instance per tool, and Init and ExitButtonClick attach and
        /// detach the tool's callbacks to that instance.
        /// </summary>
        public MultiProgressBarModel MultiProgressBarModel
        {
            get { return _multiProgressBarModel; }

            set
            {
                if (_multiProgressBarModel != value)
                {
                    _multiProgressBarModel = value;
                    RaisePropertyChanged(() => MultiProgressBarModel);
                }
            }
        }

        private MultiProgressBarModel _multiProgressBarModel;

        public ObservableCollection<ToolProgressModel> ToolTabList
        {
            get { return _toolTabList; }

            set
            {
                // This setter always raises PropertyChanged. Each progress method assigns a new
                // collection instead of changing this one.
                _toolTabList = value;
                RaisePropertyChanged(() => ToolTabList);
            }
        }

        private ObservableCollection<ToolProgressModel> _toolTabList = new ObservableCollection<ToolProgressModel>();

        /// <summary>
        /// Result tree shown in the results tabs, possibly wrapped; see _ifToolMoreThanOne.
        /// ExcludeItemClick reads its Tools by tab index, and PerformToolAction repairs from it.
        /// </summary>
        public ToolResultModelBase ToolResultModel
        {
            get { return _toolResult; }

            set
            {
                if (_toolResult != value)
                {
                    _toolResult = value;
                    RaisePropertyChanged(() => ToolResultModel);
                }
            }
        }

        private ToolResultModelBase _toolResult;


        public string ResultsOutputText
        {
            get { return _resultsOutputText; }
            set
            {
                if (_resultsOutputText != value)
                {
                    _resultsOutputText = value;
                    RaisePropertyChanged(() => ResultsOutputText);
                }
            }
        }

        private string _resultsOutputText = string.Empty;

        public bool IsAnalyzeState
        {
            get { return _isAnalyzeState; }
            set
            {
                if (_isAnalyzeState != value)
                {
                    _isAnalyzeState = value;
                    RaisePropertyChanged(() => IsAnalyzeState);
                }
            }
        }

        public string TxtHeaderToolName
        {
            get { return _txtHeaderToolName; }
            set
            {
                if (_txtHeaderToolName != value)
                {
                    _txtHeaderToolName = value;
                    RaisePropertyChanged(() => TxtHeaderToolName);
                }
            }
        }

        private string _txtHeaderToolName;

        public string TxtHeaderToolDescription
        {
            get { return _txtHeaderToolDescription; }
            set
            {
                if (_txtHeaderToolDescription != value)
                {
                    _txtHeaderToolDescription = value;
                    RaisePropertyChanged(() => TxtHeaderToolDescription);
                }
            }
        }

        private string _txtHeaderToolDescription;


        private bool _isAnalyzeState;


        public bool IsProgressState
        {
            get { return _isProgressState; }
            set
            {
                if (_isProgressState != value)
                {
                    _isProgressState = value;
                    RaisePropertyChanged(() => IsProgressState);
                }
            }
        }

        private bool _isProgressState;

        public bool IsResultState
        {
            get { return _isResultState; }
            set
            {
                if (_isResultState != value)
                {
                    _isResultState = value;
                    RaisePropertyChanged(() => IsResultState);
                }
            }
        }

        private bool _isResultState;


        public bool IsCleanAll
        {
            get { return _isCleanAll; }
            set
            {
                if (_isCleanAll != value)
                {
                    _isCleanAll = value;
                    RaisePropertyChanged(() => IsCleanAll);
                }
            }
        }

        private bool _isCleanAll;

        /// <summary>
        /// The tool that the wizard is currently bound to, as set by Init from SDKModel.Tools.
        /// </summary>
        public ToolModelBase ToolModel
        {
            get { return _homePageTool; }
            set
            {
                if (_homePageTool != value)
                {
                    _homePageTool = value;
                    RaisePropertyChanged(() => ToolModel);
                }
            }
        }

        private ToolModelBase _homePageTool;

        /// <summary>
        /// Root of the progress tree shown in the tabs. It is rebuilt for each analysis, repair and
        /// reused result, and handed to MultiProgressBarModel before each action starts.
        /// </summary>
        public ToolProgressModel ParentToolProgress
        {
            get { return _parentToolProgress; }
            set
            {
                if (_parentToolProgress != value)
                {
                    _parentToolProgress = value;
                    RaisePropertyChanged(() => ParentToolProgress);
                }
            }
        }

        private ToolProgressModel _parentToolProgress;


        public bool IsCleanCompleted
        {
            get { return _isCleanCompleted; }
            set
            {
                if (_isCleanCompleted != value)
                {
                    _isCleanCompleted = value;
                    RaisePropertyChanged(() => IsCleanCompleted);
                }
            }
        }

        private bool _isCleanCompleted;

        public bool IsPreClean
        {
            get { return _isPreClean; }
            set
            {
                if (_isPreClean != value)
                {
                    _isPreClean = value;
                    RaisePropertyChanged(() => IsPreClean);
                }
            }
        }

        private bool _isPreClean;


        public bool IsCleanButtonEnabled
        {
            get { return _isCleanButtonEnabled; }
            set
            {
                if (_isCleanButtonEnabled != value)
                {
                    _isCleanButtonEnabled = value;
                    RaisePropertyChanged(() => IsCleanButtonEnabled);
                }
            }
        }

        private bool _isCleanButtonEnabled;

        public bool IsLoadingOverlay
        {
            get { return _isLoadingOverlay; }
            set
            {
                if (_isLoadingOverlay != value)
                {
                    _isLoadingOverlay = value;
                    RaisePropertyChanged(() => IsLoadingOverlay);
                }
            }
        }

        private bool _isLoadingOverlay;

        public string ProgressActionText
        {
            get { return _progressActionText; }
            set
            {
                if (_progressActionText != value)
                {
                    _progressActionText = value;
                    RaisePropertyChanged(() => ProgressActionText);
                }
            }
        }

        private string _progressActionText;

        /// <summary>
        /// Tab shown first after a result is loaded. ExcludeItemClick deletes from this tab's tree.
        /// </summary>
        public ToolResultModelBase SelectedTabItem
        {
            get { return _selectedTabItem; }
            set
            {
                if (_selectedTabItem != value)
                {
                    _selectedTabItem = value;
                    RaisePropertyChanged(() => SelectedTabItem);
                }
            }
        }

        private ToolResultModelBase _selectedTabItem;

        /// <summary>
        /// This setter always raises PropertyChanged. ExcludeItemClick uses this index only when it
        /// is above zero and within ToolResultModel.Tools.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set
            {
                _selectedTabIndex = value;
                RaisePropertyChanged(() => SelectedTabIndex);
            }
        }

        private int _selectedTabIndex;

        /// <summary>
        /// This setter always raises PropertyChanged. Init and ToolModelSelectionHandler set it
        /// from the count of selected sub-tools.
        /// </summary>
        public bool IsAnalyzeEnabled
        {
            get { return _isAnalyzeEnabled; }
            set
            {
                _isAnalyzeEnabled = value;
                RaisePropertyChanged(() => IsAnalyzeEnabled);
            }
        }

        private bool _isAnalyzeEnabled;

        #endregion

        #endregion

    }
}
