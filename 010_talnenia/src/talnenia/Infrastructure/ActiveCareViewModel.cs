/*
 * Backs a settings view with five on/off task flags that are read from and written to the per-user
 * settings table through UserDBController. Each flag setter raises a change notification and then
 * stores the new value, except while _IsInitializing is set during LoadCurrentSettings, so loading
 * never writes back what it just read. Commands turn every flag on, turn every flag off, or open
 * the options view, and the ActiveCareSelectedEvent triggers a reload. IsActiveCareReadyToRun
 * separately decides, from stored quiet hours, a frequency index and the last-run ticks, whether a
 * scheduled run may start now.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows.Input;

namespace talnenia.Infrastructure
{
    [Export(typeof(ActiveCareViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ActiveCareViewModel : NotificationObject
    {
        #region Fields

        /// <summary>
        /// Kept from the constructor so ButtonSettingsClicked can publish OptionsSelectedEvent
        /// later.
        /// </summary>
        private IEventAggregator objeventAggregator = null;

        private bool _IsPCCleanupInternet = false;
        /// <summary>
        /// Set true by the constructor, then forced false by every LoadCurrentSettings call; it is
        /// only raised for binding and never stored.
        /// </summary>
        private bool _IsRegistryCleanerSelectionVisible;
        private bool _IsPCCleanupWindows = false;
        private bool _IsPCCleanupRegistry = false;
        private bool _IsOptimizeStartup = false;
        private bool _IsOptimizeSystemDrive = false;
        /// <summary>
        /// True only inside LoadCurrentSettings; while set, SetActiveCareSetting skips database
        /// writes so values read from storage are not written straight back.
        /// </summary>
        bool _IsInitializing = false;
        #endregion

        #region Binding Properties

        public ICommand ActiveCareDefaultSettingCommand { get; set; }
        public ICommand ActiveCareDisableAllSettingCommand { get; set; }
        public ICommand ButtonSettingsCommand { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// MEF supplies the event aggregator; with the Shared creation policy all importers get one
        /// instance, so the subscription below is made once.
        /// </summary>
        [ImportingConstructor]
        public ActiveCareViewModel(IEventAggregator eventAggregator)
        {
            _IsRegistryCleanerSelectionVisible = true;
            this.objeventAggregator = eventAggregator;
            this.ActiveCareDefaultSettingCommand = new DelegateCommand(this.SetActiveCareDefaultSetting);
            this.ActiveCareDisableAllSettingCommand = new DelegateCommand(this.ActiveCareDisableAllSettingClicked);
            this.ButtonSettingsCommand = new DelegateCommand(this.ButtonSettingsClicked);

            // Without an aggregator no ActiveCareSelectedEvent subscription is made, so selecting
            // the view will not trigger a reload.
            if (null != eventAggregator)
            {
                eventAggregator.GetEvent<ActiveCareSelectedEvent>().Subscribe(OnViewLoadedEvent);
            }
        }

        /// <summary>
        /// Event being called after the view is fully loaded
        /// </summary>
        /// <param name="toolId"></param>
        private void OnViewLoadedEvent(int toolId)
        {
            // The tool id is ignored; any selection of this view reloads all flags from storage
            // and runs PrepareSelectedToolList.
            LoadCurrentSettings();
        }

        #endregion

        #region Button Events

        private void ButtonSettingsClicked()
        {
            // Publishes OptionsSelectedEvent first, then asks AppContext to display the full view
            // named by the localized "Setting" string.
            this.objeventAggregator.GetEvent<OptionsSelectedEvent>().Publish(1);
            AppContext.DisplayFullView(talnenia.Resources.ResourceUtil.GetString("Setting"));
        }

        private void ActiveCareDisableAllSettingClicked()
        {
            // Each setter writes only when its value changes, so flags that are already off cause
            // no database write; outside loading every change is stored.
            this.IsPCCleanupRegistry = false;
            this.IsPCCleanupInternet = false;
            this.IsPCCleanupWindows = false;
            this.IsOptimizeStartup = false;
            this.IsOptimizeSystemDrive =false;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Load the current selection for the 
        /// </summary>
        public void LoadCurrentSettings(bool fromApp = true)
        {
            // Raised before the assignments so the setters update bindings without writing the
            // values they just read back to the database; cleared at the end.
            _IsInitializing = true;
            // The registry flag is not read from storage: every load sets it false, and a true
            // value stored earlier stays in the table but is not shown.
            this.IsPCCleanupRegistry = false;
            this.IsRegistryCleanerSelectionVisible = false;
            // SelectBoolValue results go through the normal setters, so each changed flag raises
            // PropertyChanged for the bound controls.
            this.IsPCCleanupInternet = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.IsPCCleanupInternet);
            this.IsPCCleanupWindows = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.IsPCCleanupWindows);
            this.IsOptimizeStartup = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.IsOptimizeStartup);
            this.IsOptimizeSystemDrive = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.IsOptimizeSystemDrive);
            // fromApp is false when IsActiveCareSettingEnabled only needs the flags, which skips
            // PrepareSelectedToolList.
            if (fromApp)
            {
                PrepareSelectedToolList();
            }
            _IsInitializing = false;
        }

        /// <summary>
        /// Method to add the the tool item to the selection list
        /// </summary>
        /// <param name="tool"></param>
        /// <param name="currentSelection"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private ObservableCollection<ACToolSelection> AddToToolList(ToolModelBase tool, NameValueColumns[] currentSelection, string tableName)
        {
            // Returns null when tool or its Profiles is null, otherwise this collection, which
            // stays empty if there is no GuardianActiveCare profile or no selected tool in it.
            ObservableCollection<ACToolSelection> retTooList = new ObservableCollection<ACToolSelection>();
            bool isUpdateDB = false;
            if (null == tool)
                return null;
            try
            {
                if (null == tool.Profiles)
                    return null;

                ToolProfile objProfile = null;
                // Profiles is keyed by profile name; the ContainsKey check avoids a
                // KeyNotFoundException when this profile is absent.
                if (tool.Profiles.ContainsKey(Common.ProfileEnum.GuardianActiveCare.ToString()))
                {
                    objProfile = tool.Profiles[Common.ProfileEnum.GuardianActiveCare.ToString()];
                }

                if (null != objProfile)
                {
                    if (null != objProfile.Tools)
                    {
                        foreach (ToolModelBase tItem in objProfile.Tools)
                        {
                            // Tools not selected in the profile are left out entirely, so only
                            // selected ones get a stored row and a list entry, and every new entry
                            // therefore starts as selected.
                            if (false == tItem.IsSelected)
                                continue;

                            ACToolSelection objInfo = new ACToolSelection();
                            objInfo.TableName = tableName;
                            objInfo.DisplayName = tItem.DisplayName;
                            objInfo.ToolID = tItem.ToolID;
                            objInfo.IsUpdateDB = false;
                            objInfo.IsSelected = tItem.IsSelected;

                            NameValueColumns data = null;
                            if (null != currentSelection && currentSelection.Length > 0)
                            {
                                // Stored rows are matched by the tool id's integer value as a
                                // string; for example a ToolID of 7 matches a row named "7", whose
                                // value "False" unticks that tool.
                                data = System.Array.Find(currentSelection, nv => nv.Name.Equals(((int)tItem.ToolID).ToString()));
                            }
                            if (null != data)
                            {
                                //Current selection for the database
                                objInfo.IsSelected = Boolean.Parse(data.Value);
                            }

                            // With no stored row, the current selection, always true here, is
                            // inserted with false as the last argument, and the save is deferred
                            // to one SaveUserData call after the loop.
                            if (null == data)
                            {
                                UserDBController.Instance.InsertValue(tableName, ((int)tItem.ToolID).ToString(), objInfo.IsSelected.ToString(), false);
                                isUpdateDB = true;
                            }

                            retTooList.Add(objInfo);
                            // IsUpdateDB stays false while the entry is filled and turns true only
                            // after it is in the list.
                            objInfo.IsUpdateDB = true;
                        }
                    }
                }
                // Saves only when at least one row was inserted, so a list built entirely from
                // stored values causes no write.
                if (isUpdateDB)
                {
                    UserDBController.Instance.SaveUserData();
                }
            }
            catch (Exception ex)
            {
                // A failure, such as a stored value that Boolean.Parse cannot read, is logged and
                // the tools gathered so far are returned; the SaveUserData call above is then
                // skipped.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            return retTooList;
        }

        /// <summary>
        /// Common path for the five flag setters; passes true as the last InsertValue argument,
        /// unlike the batched inserts in AddToToolList.
        /// </summary>
        private void SetActiveCareSetting(string columnName, bool value)
        {
            if (!_IsInitializing)
            {
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, columnName, value.ToString(), true);
            }
        }
        public bool IsActiveCareSettingEnabled()
        {
            // Reloads from storage first so the answer matches the saved settings; since the
            // registry flag is forced false there, the result depends on the other four stored
            // flags.
            LoadCurrentSettings(false);
            return this.IsPCCleanupRegistry || this.IsPCCleanupInternet ||
                    this.IsPCCleanupWindows || this.IsOptimizeStartup || this.IsOptimizeSystemDrive;
        }
        /// <summary>
        /// Method to check whether the tool is ready to run when performing in scheduled tasks
        /// For Outbound: It is possible that Tool is selected from the AC
        /// For Inbound: It is possible the task is executed from Settings->Options->...
        /// </summary>
        public bool IsActiveCareReadyToRun()
        {
            // Starts as true, so a run is allowed unless a quiet-hours or frequency check refuses
            // it; an exception after the quiet-hours checks is logged and leaves it true.
            bool bRetVal = true;
            DateTime currentTime = Controller.Utils.DateTimeNow;
            try
            {
                // Step 1:Don't Run between exclusion
                bool bDontRunBetweenCheckbox = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DontRunBetweenCheckbox);
                // Quiet hours apply only when the stored checkbox value is true; otherwise only
                // the frequency check below decides.
                if (bDontRunBetweenCheckbox)
                {
                    string DontRunStartHour = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DontRunStartIdx);
                    int iStartHour = 0;
                    if (false == string.IsNullOrEmpty(DontRunStartHour))
                    {
                        // A missing value counts as hour 0; Convert.ToInt16 throws on text that is
                        // not a number, which lands in the catch and allows the run.
                        iStartHour = Convert.ToInt16(DontRunStartHour);
                    }

                    string DontRunEndHour = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DontRunEndIdx);
                    int iEndHour = 0;
                    if (false == string.IsNullOrEmpty(DontRunEndHour))
                    {
                        iEndHour = Convert.ToInt16(DontRunEndHour);
                    }
                    int iCurrentHour = currentTime.Hour;
                    // Same-day window with both ends blocked: start 9 and end 17 block hours 9
                    // through 17, so 17:30 is blocked and 18:00 is allowed. Equal start and end
                    // block nothing.
                    if (iStartHour < iEndHour && iCurrentHour >= iStartHour && iCurrentHour <= iEndHour)
                    {
                        bRetVal = false;
                        return false;
                    }
                    // A start after the end wraps past midnight: start 22 and end 6 block 22:00 to
                    // 23:59 and 0:00 to 5:59, while 6:00 is allowed, so the end hour is open here,
                    // unlike the same-day case.
                    if (iStartHour > iEndHour)
                    {
                        if (iCurrentHour >= iStartHour || (iCurrentHour < iEndHour && iCurrentHour < iStartHour))
                        {
                            bRetVal = false;
                            return false;
                        }
                    }
                }

                // Step 3:Check the Schedule Task to run
                string timeFrameIndex = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.TimeFrameFrequencyIndex);
                // A missing frequency index falls back to 0, the first entry of ScheduleTimes.
                int iIndex = 0;
                if (false == string.IsNullOrEmpty(timeFrameIndex))
                {
                    iIndex = Convert.ToInt16(timeFrameIndex);
                }

                // Now Calculate the time type so that task can run
                string acLastRunTicks = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ACLastTimeRunTicks);
                // No stored last-run ticks gives DateTime(0), the earliest DateTime, so the
                // interval has always elapsed and a first run is allowed when the interval is
                // above 0.
                long lTicks = 0;
                if (false == string.IsNullOrEmpty(acLastRunTicks))
                {
                    lTicks = Convert.ToInt64(acLastRunTicks);
                }
                DateTime lastRunTime = new DateTime(lTicks);
                // The index picks an interval in hours; an index outside ScheduleTimes throws and
                // is caught, which leaves the run allowed.
                int ihour = TaskScheduleUtils.TaskScheduledSettings.ScheduleTimes[iIndex];
                long ticksToRun = lastRunTime.AddHours(ihour).Ticks;

                // An interval of 0 always refuses a run. Otherwise the run waits until last run
                // plus the interval: a last run at 10:00 with 24 hours allows the next one from
                // 10:00 the following day.
                if (ihour == 0 || (currentTime.Ticks < ticksToRun))
                {
                    bRetVal = false;
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
            return bRetVal;
        }
        /// <summary>
        /// Method to perform default active care setting
        /// </summary>
        public void SetActiveCareDefaultSetting()
        {
            // Turns every flag on through the setters, so each flag that was off is saved and
            // notified, while flags already on are left untouched.
            IsPCCleanupRegistry = true;
            IsPCCleanupInternet = true;
            IsPCCleanupWindows = true;
            IsOptimizeStartup = true;
            IsOptimizeSystemDrive = true;
        }
        #endregion
        #region PublicProperties

        public bool IsPCCleanupInternet
        {
            get { return _IsPCCleanupInternet; }
            set
            {
                if (_IsPCCleanupInternet != value)
                {
                    _IsPCCleanupInternet = value;
                    // Notification comes before the save, so bound controls update even when the
                    // write is skipped during loading.
                    RaisePropertyChanged(() => this.IsPCCleanupInternet);
                    SetActiveCareSetting(UserDataTableColumns.IsPCCleanupInternet, this.IsPCCleanupInternet);
                }
            }
        }
        /// <summary>
        /// View-only state with no database write; LoadCurrentSettings always sets it false.
        /// </summary>
        public bool IsRegistryCleanerSelectionVisible
        {
            get { return _IsRegistryCleanerSelectionVisible; }
            set
            {
                if (_IsRegistryCleanerSelectionVisible != value)
                {
                    _IsRegistryCleanerSelectionVisible = value;
                    RaisePropertyChanged(() => this.IsRegistryCleanerSelectionVisible);
                }
            }
        }
        public bool IsPCCleanupWindows
        {
            get { return _IsPCCleanupWindows; }
            set
            {
                if (_IsPCCleanupWindows != value)
                {
                    _IsPCCleanupWindows = value;
                    RaisePropertyChanged(() => this.IsPCCleanupWindows);
                    SetActiveCareSetting(UserDataTableColumns.IsPCCleanupWindows, this.IsPCCleanupWindows);
                }
            }
        }

        public bool IsPCCleanupRegistry
        {
            get { return _IsPCCleanupRegistry; }
            set
            {
                if (_IsPCCleanupRegistry != value)
                {
                    _IsPCCleanupRegistry = value;
                    RaisePropertyChanged(() => this.IsPCCleanupRegistry);
                    SetActiveCareSetting(UserDataTableColumns.IsPCCleanupRegistry, IsPCCleanupRegistry);
                }
            }
        }

        public bool IsOptimizeStartup
        {
            get { return _IsOptimizeStartup; }
            set
            {
                if (_IsOptimizeStartup != value)
                {
                    _IsOptimizeStartup = value;
                    RaisePropertyChanged(() => this.IsOptimizeStartup);
                    SetActiveCareSetting(UserDataTableColumns.IsOptimizeStartup, this.IsOptimizeStartup);
                }
            }
        }

        public bool IsOptimizeSystemDrive
        {
            get { return _IsOptimizeSystemDrive; }
            set
            {
                if (_IsOptimizeSystemDrive != value)
                {
                    _IsOptimizeSystemDrive = value;
                    RaisePropertyChanged(() => this.IsOptimizeSystemDrive);
                    SetActiveCareSetting(UserDataTableColumns.IsOptimizeSystemDrive, this.IsOptimizeSystemDrive);
                }
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged only when a different collection instance is assigned;
        /// additions and removals within the same collection are reported through its own
        /// CollectionChanged event.
        /// </summary>
        private ObservableCollection<ACToolSelection> _InternetCleanerTools;
        public ObservableCollection<ACToolSelection> InternetCleanerTools
        {
            get { return _InternetCleanerTools; }
            set
            {
                if (_InternetCleanerTools != value)
                {
                    _InternetCleanerTools = value;
                    RaisePropertyChanged(() => this.InternetCleanerTools);
                }
            }
        }

        private ObservableCollection<ACToolSelection> _WindowsCleanerTools;
        public ObservableCollection<ACToolSelection> WindowsCleanerTools
        {
            get { return _WindowsCleanerTools; }
            set
            {
                if (_WindowsCleanerTools != value)
                {
                    _WindowsCleanerTools = value;
                    RaisePropertyChanged(() => this.WindowsCleanerTools);
                }
            }
        }
        #endregion
    }
}
