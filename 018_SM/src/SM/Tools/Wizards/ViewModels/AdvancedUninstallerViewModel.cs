/*
 * Shows the installed programs for one tool, loads them off the UI thread, lets the user re-sort
 * them and passes them to the tool model for uninstalling. Init picks the tool model and profile
 * key, clears the list and starts a background load. The load fetches a
 * SoftwareInventoryToolResult, sorts it by name ascending, publishes it through ToolResultModel
 * and hooks each item's selection callback. Sorting and uninstalling both work on that one fetched
 * result, kept in _toolResultModelCopy. ItemSelected records the last toggled item, and the
 * uninstall path acts only once such an item exists.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Resources;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// Exported as a shared MEF part, so every import gets the same instance, and fields such as
    /// the chosen profile key and the selected item carry over between Init calls.
    /// </summary>
    [Export(typeof(AdvancedUninstallerViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AdvancedUninstallerViewModel : NotificationObject
    {
        private readonly IEventAggregator _eventAggregator;

        private readonly ILoggerFacade _logger;

        /// <summary>
        /// Profile key passed to PerformAction when the list is fetched. It starts as AdmDefault
        /// and is replaced in Init by the first key from the precedence list that the tool offers.
        /// </summary>
        private string _uninstallerProfileKey;

        /// <summary>
        /// Keys tried in order by Init. For example, if a tool's Profiles holds DefaultPlus and
        /// AdmDefault but not AdmPlusDefault, DefaultPlus is chosen.
        /// </summary>
        private string[] _uninstallerProfileKeysPrecedence;

        /// <summary>
        /// Result fetched by the last load. SortDataView re-sorts this same instance, so a sort
        /// needs no new fetch, and a null here means nothing has loaded yet.
        /// </summary>
        private SoftwareInventoryToolResult _toolResultModelCopy;

        private readonly object _loadLock = new object();

        private int _loadGeneration;

        private BaseProblemItem _selectedProblemItem;

        private ToolEnum _toolId;

        /// <summary>
        /// Backing field for ToolResultModel, the result the view binds to. After a successful load
        /// or sort it refers to the same object as _toolResultModelCopy.
        /// </summary>
        private SoftwareInventoryToolResult _toolNewResultModel;

        private string _textBoxHeaderTextToolname;

        private string _textBoxHeaderTextToolDescription;

        private SoftwareInventoryToolModel _toolModel;

        private ToolProgressModel _parentToolProgress;

        private int _selectedTab;

        /// <summary>
        /// Always -1 once the setter returns, so the combo box shows no selection and can fire
        /// again.
        /// </summary>
        private int _comboBoxUninstallSelectedIndex;

        private bool _isProgressState;

        private ToolResultModelBase _selectedTabItem;

        /// <summary>
        /// Starts true, is cleared once a list has loaded and is set again by any item's selection
        /// callback.
        /// </summary>
        private bool _isButtonEnabled;

        [ImportingConstructor]
        public AdvancedUninstallerViewModel(IEventAggregator eventAggregator, ILoggerFacade logger)
        {
            // Default used when none of the precedence keys below exist in the tool's Profiles.
            this._uninstallerProfileKey = ProfileEnum.AdmDefault.ToString();
            this._uninstallerProfileKeysPrecedence = new string[]
			{
				ProfileEnum.AdmPlusDefault.ToString(),
				ProfileEnum.DefaultPlus.ToString(),
				ProfileEnum.AdmDefault.ToString()
			};
            // -1 means no entry picked in the uninstall combo box.
            this._comboBoxUninstallSelectedIndex = -1;
            this._isButtonEnabled = true;
            this._eventAggregator = eventAggregator;
            this._logger = logger;
            // Each command wraps a parameterless handler with no CanExecute check, so the buttons
            // are never disabled through the command itself.
            this.ExitButtonCommand = new DelegateCommand(new Action(this.ExitButtonClick));
            this.CleanSelectedCommand = new DelegateCommand(new Action(this.CleanupClick));
            this.BtnRefreshListCommand = new DelegateCommand(new Action(this.BtnRefreshListClick));
            this.UninstallCommand = new DelegateCommand(new Action(this.UninstallClick));
            this.OptionsButtonCommand = new DelegateCommand(new Action(this.OptionsButtonClicked));
            this.AscNameButtonCommand = new DelegateCommand(new Action(this.AscNameButtonClicked));
            this.DscNameButtonCommand = new DelegateCommand(new Action(this.DscNameButtonClicked));
            this.AscPublisherButtonCommand = new DelegateCommand(new Action(this.AscPublisherButtonClicked));
            this.DscPublisherButtonCommand = new DelegateCommand(new Action(this.DscPublisherButtonClicked));
            this.AscInstallDateButtonCommand = new DelegateCommand(new Action(this.AscInstallDateButtonClicked));
            this.DscInstallDateButtonCommand = new DelegateCommand(new Action(this.DscInstallDateButtonClicked));
            this.AscSizeButtonCommand = new DelegateCommand(new Action(this.AscSizeButtonClicked));
            this.DscSizeButtonCommand = new DelegateCommand(new Action(this.DscSizeButtonClicked));
            this.AscVersionButtonCommand = new DelegateCommand(new Action(this.AscVersionButtonClicked));
            this.DscVersionButtonCommand = new DelegateCommand(new Action(this.DscVersionButtonClicked));
        }

        public ICommand ExitButtonCommand
        {
            get;
            set;
        }

        public ICommand CleanSelectedCommand
        {
            get;
            set;
        }

        public ICommand BtnRefreshListCommand
        {
            get;
            set;
        }

        public ICommand UninstallCommand
        {
            get;
            set;
        }

        public ICommand OptionsButtonCommand
        {
            get;
            set;
        }

        public ICommand AscNameButtonCommand
        {
            get;
            set;
        }

        public ICommand DscNameButtonCommand
        {
            get;
            set;
        }

        public ICommand AscPublisherButtonCommand
        {
            get;
            set;
        }

        public ICommand DscPublisherButtonCommand
        {
            get;
            set;
        }

        public ICommand AscInstallDateButtonCommand
        {
            get;
            set;
        }

        public ICommand DscInstallDateButtonCommand
        {
            get;
            set;
        }

        public ICommand AscSizeButtonCommand
        {
            get;
            set;
        }

        public ICommand DscSizeButtonCommand
        {
            get;
            set;
        }

        public ICommand AscVersionButtonCommand
        {
            get;
            set;
        }

        public ICommand DscVersionButtonCommand
        {
            get;
            set;
        }

        /// <summary>
        /// The ten sort handlers below differ only in the sort key and direction they pass to
        /// SortDataView.
        /// </summary>
        private void AscNameButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortByName, SortDirection.Ascending);
        }

        private void DscNameButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortByName, SortDirection.Descending);
        }

        private void AscPublisherButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortByPublisher, SortDirection.Ascending);
        }

        private void DscPublisherButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortByPublisher, SortDirection.Descending);
        }

        private void AscInstallDateButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortByInstallDate, SortDirection.Ascending);
        }

        private void DscInstallDateButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortByInstallDate, SortDirection.Descending);
        }

        private void AscSizeButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortBySize, SortDirection.Ascending);
        }

        private void DscSizeButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortBySize, SortDirection.Descending);
        }

        private void AscVersionButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortByVersion, SortDirection.Ascending);
        }

        private void DscVersionButtonClicked()
        {
            this.SortDataView(SoftwareInventoryToolResult.SortOrder.SortByVersion, SortDirection.Descending);
        }

        /// <summary>
        /// Re-runs the full Init for the current tool, so the profile key is chosen again and the
        /// list is cleared before it reloads.
        /// </summary>
        private void BtnRefreshListClick()
        {
            this.Init(this.ToolId);
        }

        private void ExitButtonClick()
        {
            // Leaves this screen by showing the main control, without touching the loaded list.
            AppContext.ShowMainControl();
        }

        private void OptionsButtonClicked()
        {
            // Publishes OptionsSelectedEvent with payload 0, then opens the full view titled by
            // the cmd_Options resource string.
            this._eventAggregator.GetEvent<OptionsSelectedEvent>().Publish(0);
            AppContext.DisplayFullView(ResourceUtil.GetString("cmd_Options"));
        }

        private void CleanupClick()
        {
            // Reloads the list with the current tool model and profile key, without the header and
            // profile setup that Init does. Until Init has set ToolModel, the load throws inside
            // SetupSpecificToolView and the error is only logged.
            this.StartToolActionThread();
        }

        /// <summary>
        /// Entry point that must run before the list can load. It resolves the tool from
        /// SDKModel.Tools and casts it to SoftwareInventoryToolModel, so a tool of another model
        /// type throws here.
        /// </summary>
        public void Init(ToolEnum toolId)
        {
            this.ToolId = toolId;
            this.ToolModel = (SoftwareInventoryToolModel)SDKModel.Tools[this.ToolId];
            this.TxtHeaderToolName = this.ToolModel.DisplayName;
            this.TxtHeaderToolDescription = this.ToolModel.Description;
            // The first matching key wins and the loop stops. If none match, the key keeps
            // whatever value it already had, the constructor default or a key chosen in an earlier
            // Init.
            string[] array = this._uninstallerProfileKeysPrecedence;
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                if (this.ToolModel.Profiles.ContainsKey(text))
                {
                    this._uninstallerProfileKey = text;
                    break;
                }
            }
            // Clearing the bound result first makes the view drop the old list while the new one
            // loads in the background.
            this.ToolResultModel = null;
            this.StartToolActionThread();
        }

        /// <summary>
        /// async void, so callers cannot await it. Errors that escape the background work are
        /// logged here rather than passed back to the command.
        /// </summary>
        private async void StartToolActionThread()
        {
            try
            {
                // Runs the fetch on a thread-pool thread, so the UI stays responsive while
                // PerformAction works.
                await Task.Run(delegate
                {
                    this.SetupSpecificToolView();
                });
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Does nothing until a load has stored a result. The sorted collection replaces
        /// InventoryItems on the same result object.
        /// </summary>
        private void SortDataView(SoftwareInventoryToolResult.SortOrder order, SortDirection direction)
        {
            lock (this._loadLock)
            {
            if (this._toolResultModelCopy == null)
            {
                return;
            }
            try
            {
                this._toolResultModelCopy.InventoryItems = this._toolResultModelCopy.SortBy(this._toolResultModelCopy.InventoryItems, order, direction);
                // The ToolResultModel setter has no equality check, so assigning the same instance
                // still raises PropertyChanged and makes the view rebind to the re-sorted items.
                this.ToolResultModel = this._toolResultModelCopy;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            }
        }

        /// <summary>
        /// Runs on the background thread. Its property writes raise change notifications from that
        /// thread.
        /// </summary>
        private void SetupSpecificToolView()
        {
            int generation;
            lock (this._loadLock)
            {
                generation = ++this._loadGeneration;
                this.IsProgressState = true;
            }
            try
            {
                // RetrieveProblems with the selected profile key. A null result ends the method at
                // the next check, before the list or the button state change.
                SoftwareInventoryToolResult result = (SoftwareInventoryToolResult)this.ToolModel.PerformAction(ActionEnum.RetrieveProblems, this._uninstallerProfileKey, false, "");
                lock (this._loadLock)
                {
                if (generation != this._loadGeneration)
                {
                    return;
                }
                this._toolResultModelCopy = result;
                if (this._toolResultModelCopy == null)
                {
                    return;
                }
                // Every fresh load shows items by name ascending, whatever sort was active before.
                this._toolResultModelCopy.InventoryItems = this._toolResultModelCopy.SortBy(this._toolResultModelCopy.InventoryItems, SoftwareInventoryToolResult.SortOrder.SortByName, SortDirection.Ascending);
                this.ToolResultModel = this._toolResultModelCopy;
                // Hooking the callbacks after publishing the list means selection changes are
                // tracked only for items from this load.
                this.SetItemSelectionEvent(this._toolResultModelCopy.InventoryItems);
                // Disables the button until the user picks an item, since a new list starts with
                // nothing selected.
                this.IsButtonEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            finally
            {
                lock (this._loadLock)
                {
                    if (generation == this._loadGeneration)
                    {
                        this.IsProgressState = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clears each item's selection and adds ItemSelected to its handler chain.
        /// Delegate.Combine appends, so handlers already on the item are kept. A null or empty
        /// collection is skipped.
        /// </summary>
        private void SetItemSelectionEvent(ObservableCollection<SoftwareInventoryItem> items)
        {
            if (items != null && items.Count > 0)
            {
                foreach (SoftwareInventoryItem current in items)
                {
                    BaseProblemItem problemItem = current;
                    problemItem.IsSelected = false;
                    problemItem.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(problemItem.ToolResultSelectionHandle, new ToolResultSelectionHandler(this.ItemSelected));
                }
            }
        }

        /// <summary>
        /// Called for both selecting and deselecting an item, and in both cases it enables the
        /// button. The as-cast yields null for any object that is not a BaseProblemItem, so no
        /// exception comes from that line.
        /// </summary>
        private void ItemSelected(object selectedItem, bool isSelected)
        {
            this.IsButtonEnabled = true;
            try
            {
                // Stores the last toggled item, even one just deselected. A non-null value is the
                // only condition PerformUninstallRepair checks.
                this._selectedProblemItem = (selectedItem as BaseProblemItem);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        public ToolEnum ToolId
        {
            get
            {
                return this._toolId;
            }
            set
            {
                // The equality check avoids a PropertyChanged event when Refresh passes the same
                // tool id back into Init.
                if (this._toolId != value)
                {
                    this._toolId = value;
                    base.RaisePropertyChanged<ToolEnum>(() => this.ToolId);
                }
            }
        }

        public SoftwareInventoryToolResult ToolResultModel
        {
            get
            {
                return this._toolNewResultModel;
            }
            // Deliberately unguarded. SortDataView relies on reassigning the same object to
            // trigger a refresh.
            set
            {
                this._toolNewResultModel = value;
                base.RaisePropertyChanged<SoftwareInventoryToolResult>(() => this.ToolResultModel);
            }
        }

        public string TxtHeaderToolName
        {
            get
            {
                return this._textBoxHeaderTextToolname;
            }
            set
            {
                if (this._textBoxHeaderTextToolname != value)
                {
                    this._textBoxHeaderTextToolname = value;
                    base.RaisePropertyChanged<string>(() => this.TxtHeaderToolName);
                }
            }
        }

        public string TxtHeaderToolDescription
        {
            get
            {
                return this._textBoxHeaderTextToolDescription;
            }
            set
            {
                if (this._textBoxHeaderTextToolDescription != value)
                {
                    this._textBoxHeaderTextToolDescription = value;
                    base.RaisePropertyChanged<string>(() => this.TxtHeaderToolDescription);
                }
            }
        }

        public SoftwareInventoryToolModel ToolModel
        {
            get
            {
                return this._toolModel;
            }
            set
            {
                if (this._toolModel != value)
                {
                    this._toolModel = value;
                    base.RaisePropertyChanged<SoftwareInventoryToolModel>(() => this.ToolModel);
                }
            }
        }

        public ToolProgressModel ParentToolProgress
        {
            get
            {
                return this._parentToolProgress;
            }
            set
            {
                if (this._parentToolProgress != value)
                {
                    this._parentToolProgress = value;
                    base.RaisePropertyChanged<ToolProgressModel>(() => this.ParentToolProgress);
                }
            }
        }

        public int SelectedTabIndex
        {
            get
            {
                return this._selectedTab;
            }
            set
            {
                if (this._selectedTab != value)
                {
                    this._selectedTab = value;
                    base.RaisePropertyChanged<int>(() => this.SelectedTabIndex);
                }
            }
        }

        /// <summary>
        /// Acts as a one-shot action menu rather than a stored selection. Picking entry 0 starts an
        /// uninstall, any other value does nothing, and the index is reset to -1 and announced so
        /// the combo box clears.
        /// </summary>
        public int UninstallSelectedIndex
        {
            get
            {
                return this._comboBoxUninstallSelectedIndex;
            }
            set
            {
                // Every uninstall started here or from UninstallClick passes SoftwareInventory,
                // whatever tool Init was given.
                ToolEnum toolId = ToolEnum.SoftwareInventory;
                if (value == 0)
                {
                    this.StartUninstallRepairThread(toolId);
                }
                this._comboBoxUninstallSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.UninstallSelectedIndex);
            }
        }

        private void UninstallClick()
        {
            this.StartUninstallRepairThread(ToolEnum.SoftwareInventory);
        }

        /// <summary>
        /// Same fire-and-forget pattern as StartToolActionThread. The uninstall runs on a
        /// thread-pool thread and only logs failures.
        /// </summary>
        private async void StartUninstallRepairThread(ToolEnum toolId)
        {
            try
            {
                await Task.Run(delegate
                {
                    this.PerformUninstallRepair(toolId);
                });
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Public so it can also be called directly, where it runs on the caller's thread.
        /// </summary>
        public void PerformUninstallRepair(ToolEnum toolId)
        {
            try
            {
                // Nothing happens until some item has raised the selection callback since the
                // handler was attached.
                if (this._selectedProblemItem != null)
                {
                    // Passes the whole bound result rather than _selectedProblemItem, so the tool
                    // model decides from that result which programs to remove.
                    this.ToolModel.PerformUninstallAction(this.ToolResultModel, false);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Set true when a load starts and false when the latest load ends, with or without a
        /// result.
        /// </summary>
        public bool IsProgressState
        {
            get
            {
                return this._isProgressState;
            }
            set
            {
                if (this._isProgressState != value)
                {
                    this._isProgressState = value;
                    base.RaisePropertyChanged<bool>(() => this.IsProgressState);
                }
            }
        }

        public bool IsButtonEnabled
        {
            get
            {
                return this._isButtonEnabled;
            }
            set
            {
                if (this._isButtonEnabled != value)
                {
                    this._isButtonEnabled = value;
                    base.RaisePropertyChanged<bool>(() => this.IsButtonEnabled);
                }
            }
        }

        public ToolResultModelBase SelectedTabItem
        {
            get
            {
                return this._selectedTabItem;
            }
            set
            {
                if (this._selectedTabItem != value)
                {
                    this._selectedTabItem = value;
                    base.RaisePropertyChanged<ToolResultModelBase>(() => this.SelectedTabItem);
                }
            }
        }
    }
}
