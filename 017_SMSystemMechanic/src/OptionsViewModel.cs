/*
 * Backs an options screen for a single shared instance. When the options-selected event arrives
 * with a tool id, it chooses which settings sections are visible. It then raises _IsDoingCOM while
 * it reads every stored preference, both exclusion lists, the junk file patterns and each tool's
 * hide status into bound properties. Outside that load window, most property setters write each
 * change straight back to the user settings table through SetOptionsSetting, and the three
 * schedule setters also rebuild the scheduled task. Command handlers edit the pattern and
 * exclusion tables and then re-read them so the bound lists match storage. The hide dialog stores
 * a per-tool expiry value and updates that tool's HideUntil text and Border flag.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;

using System.Collections.ObjectModel;
#endregion

namespace SM.SystemMechanic
{
    /// <summary>
    /// MEF exports one shared instance, so every field here lives on between visits to the screen.
    /// That includes the close message, the pattern edit mode, the cached old pattern and the
    /// selections. Each visit refreshes the stored values through OnViewLoadedEvent instead of
    /// building a new object.
    /// </summary>
    [Export(typeof(OptionsViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]

    public class OptionsViewModel : NotificationObject
    {
        #region Declarations
        // Suppresses saving the settings while they are being loaded into the view...
        private bool _IsDoingCOM; 
        
        /// <summary>
        /// Payload published with OptionsClosedEvent when the screen is left. It is 0 by default
        /// and set to 1 after a junk pattern is saved or deleted.
        /// </summary>
        private int _ClosedMessageToSend = 0;

        /// <summary>
        /// Used both to receive OptionsSelectedEvent and to publish SSSettingsSelectedEvent,
        /// HideClearedEvent and OptionsClosedEvent.
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Tells FilePatterOKbuttonClick what the overlay's text is: a new pattern to append to the
        /// bound list, or a replacement for the pattern cached in _OldPatternText.
        /// </summary>
        public enum FilePatternSaveMode
        {
            /// <summary>
            /// NewEntry is the field default, so a save with no earlier Edit click is treated as
            /// new.
            /// </summary>
            NewEntry=0,
            Edit=1,
        }
        // this is used to track if the user is saving a new file pattern or editing an existing one...
        private string _OldPatternText = string.Empty;
        /// <summary>
        /// Set by the New handler, and by the Edit handler when a row is selected. Cancel leaves it
        /// unchanged, so it keeps its last value until the next New or Edit.
        /// </summary>
        private FilePatternSaveMode _FileSaveMode = FilePatternSaveMode.NewEntry;

        private ICommand _ExitButtonCommand;
        private ICommand _RemoveRegistryCommand;
        private ICommand _RemoveInternetCommand;
        private ICommand _FilePatterOKbuttonCommand;
        private ICommand _FilePatterCancelbuttonCommand;
        private ICommand _New_Junk_File_PatternsButtonCommand;
        private ICommand _Edit_Junk_File_PatternsButtonCommand;
        private ICommand _Delete_Junk_File_PatternsButtonCommand;
        private ICommand _Default_Junk_File_PatternsButtonCommand;
        private ICommand _ChangeCommand;
        private ICommand _IntChangeCommand;
        private ICommand _HideOKCommand;
        private ICommand _HideCancelCommand;

        /// <summary>
        /// Bound to the hide dialog's visibility. ProcessChangeClick opens the dialog, and both
        /// HideOKClick and HideCancelClick close it.
        /// </summary>
        private bool _IsHideDialogVisible;
        /// <summary>
        /// Starts true, so the battery option reads as checked until the first load replaces it
        /// with the stored value while saves are suppressed.
        /// </summary>
        private bool _DontRunOnBatteryCheckBox = true;
        private bool _WakeACCheckbox;
        /// <summary>
        /// Start and end indexes of the don't-run window. They are only stored and never passed to
        /// the task scheduler.
        /// </summary>
        private int _DontRunEndIdx;
        private int _DontRunStartIdx;
        /// <summary>
        /// Index into the schedule frequency choices. TaskSchedulerChanged passes it unchanged as
        /// HoursIntervalIndex.
        /// </summary>
        private int _TimeFrameFrequencyIndex;
        private bool _DontRunBetweenCheckbox;
        private bool _ShowProgressACAnalysisCheckBox;
        private bool _ShowProgressACRepairsCheckBox;
        /// <summary>
        /// Selected row of the hide dialog. HideOKClick maps rows 0 to 4 to 1, 3, 7 or 1000 days,
        /// or to clearing the hide.
        /// </summary>
        private int _HideSelectedIndex;
        /// <summary>
        /// Visibility of the add/edit pattern overlay. New and Edit show it; a successful save or
        /// Cancel collapses it.
        /// </summary>
        private Visibility _NewJunkFilePatternOverlayVisibility = Visibility.Collapsed;
        /// <summary>
        /// Index of the selected row in JunkFilePatterns. The Edit and Delete handlers act only
        /// when it is zero or more.
        /// </summary>
        private int _JunkFileList_SelectedIndex;
        private string _FilePatternTxt;
        private string _DescriptionTxt;
        private ObservableCollection<JunkFilePattern> _JunkFilePatterns;
        private bool _Junk_File_PatternsButtonEnabled;
        private bool _PromptBeforeRepair;
        private bool _DisplaySummaryAfterRepair;
        private bool _SaveUndoInternetSettings;
        private bool _SaveUndoSecurityVulnerabilities;
        private bool _SaveUndoRegistryRepairProblems;
        private bool _ShowHintsAndTips;
        private bool _AutoDetectProxyIsChecked;
        private bool _ProxyRequiresAuthenticationChecked;
        /// <summary>
        /// After any change this holds only the placeholder, never the typed password; see the
        /// ProxyPasswordTxt setter.
        /// </summary>
        private string _ProxyPasswordTxt = "";
        private string _ProxyServerTxt = "";
        private string _ProxyPortTxt = "";
        private string _ProxyUserNameTxt = "";
        private bool _DontUseProxyIsChecked;
        private bool _UseSpecificProxyIsChecked;
        private bool _DisplayDesktopMessages;
        private bool _InternetFilesDelete;
        private bool _InternetFilesIncinerate;
        private bool _AutoExcludeRegistry;
        private bool _InternetWarningMessage;
        /// <summary>
        /// Each tool on the hide list has two members that SetToolTime sets together: a HideUntil
        /// text shown beside it, and a Border flag that is true while the tool is hidden.
        /// </summary>
        private string _InternetCleanerHideUntil = "";
        private bool _InternetBorder;
        private string _WindowsCleanerHideUntil = "";
        private bool _WindowsBorder;
        private string _RegCleanerHideUntil = "";
        private bool _RegBorder;
        private string _DiskDefragHideUntil = "";
        private bool _DiskDefragBorder;
        private string _MemoryMechanicHideUntil = "";
        private bool _InstallMKBorder;
        private bool _MemoryMechanicBorder;
        private string _NetBoosterHideUntil = "";
        private bool _NetBoosterBorder;
        private string _StartupOptimizerUntil = "";
        /// <summary>
        /// Backs WhiteLabelSectionVisible. It starts true, but every OnViewLoadedEvent sets it to
        /// false.
        /// </summary>
        private bool _IsWhiteLabelUI = true;
        private bool _StartupOptimizerIssuenBorder;
        private string _StartupOptimizerRecommendationHideUntil = "";
        private bool _StartupOptimizerRecommendationBorder;
        private string _SecurityOptimizerHideUntil = "";
        private bool _SecurityOptimizerBorder;
        private string _RepairConnectionHideUntil = "";
        private bool _RepairConnectionBorder;
        private string _PrivacyShieldHideUntil = "";
        private bool _PrivacyShieldBorder;
        private bool _StoredPasswordsBorder;
        private string _StoredPasswordsHideUntil = "";
        private string _ActiveCareHideUntil = "";
        private bool _ActiveCareBorder;
        private string _OptiCareHideUntil = "";
        private bool _OptiCoreBorder;
        private bool _UninstallConflictingAV;
        private string _UninstallConflictingAVHideUntil = "";
        private bool _DefsOutOfDateDetectedBorder;
        private string _DefsOutOfDateDetectedHideUntil = "";
        private bool _PremiumNoAVDetectedBorder;
        private string _PremiumNoAVDetectedHideUntil = "";
        private bool _InstallSystemShieldBorder;
        private string _InstallSystemShieldHideUntil = "";
        private string _RAMJetHideUntil = "";
        private bool _RAMJetBorder;
        private string _HideDialogTitle = "";
        /// <summary>
        /// Section visibilities start collapsed. OnViewLoadedEvent sets them for the tool id it
        /// receives.
        /// </summary>
        private Visibility _SecurityOptimizerVisibility = Visibility.Collapsed;
        private Visibility _ACVisibility = Visibility.Collapsed;
        private Visibility _PCCleanupVisibility = Visibility.Collapsed;
        private Visibility _GeneralSettingsVisibility = Visibility.Collapsed;
        private Visibility _SSSettingsVisibility = Visibility.Collapsed;
        /// <summary>
        /// Backs RegistryExcluded: the stored registry exclusions as name/value pairs, replaced as
        /// a whole on each read.
        /// </summary>
        private List<KeyValuePair<string, string>> _ExcludedFormateted;
        /// <summary>
        /// Backs InternetExcluded, built the same way from the internet exclusion table.
        /// </summary>
        private List<KeyValuePair<string, string>> _Internetcleanerintake;
        /// <summary>
        /// A default KeyValuePair has a null Key, which the remove handlers treat as no selection.
        /// </summary>
        private KeyValuePair<string, string> _SelectedRegistry;
        private KeyValuePair<string, string> _SelectedInternet;
        private bool _IsSystemShield;
        private bool _InstallPrivacyGuardianBorder;
        private string _InstallPrivacyGuardianHideUntil = "";
        private string _InstallMKHideUntil = "";
        /// <summary>
        /// Starts true and is replaced by the entitlement value at the start of each settings load.
        /// </summary>
        private bool _IsRegistryCleanup = true;

        #endregion

        #region Constructors


        /// <summary>
        /// OptionsViewModel constructor
        /// </summary>
        /// <param name="eventAggregator">eventAggregator instance</param>
        [ImportingConstructor]
        public OptionsViewModel(IEventAggregator eventAggregator)
        {
            // The subscription to OptionsSelectedEvent at the end of this constructor drives every
            // load: OnViewLoadedEvent runs each time that event is published with a tool id.
            _eventAggregator = eventAggregator;
            // The collection is created once here. ReadJunkFilelist later clears and refills this
            // same instance, so the view's binding keeps pointing at one object.
            JunkFilePatterns = new System.Collections.ObjectModel.ObservableCollection<JunkFilePattern>();
                                   
            // The exit command goes straight into its backing field. The others go through their
            // public setters, which only store the value and raise no change notification; that is
            // enough because the constructor runs before any binding.
            _ExitButtonCommand = new DelegateCommand(ExitButtonClick);
            RemoveRegistryCommand = new DelegateCommand(RemoveRegistryClick);
            RemoveInternetCommand = new DelegateCommand(RemoveInternetClick);
            FilePatterOKbuttonCommand = new DelegateCommand(FilePatterOKbuttonClick);
            FilePatterCancelbuttonCommand = new DelegateCommand(FilePatterCancelbuttonClick);
            New_Junk_File_PatternsButtonCommand = new DelegateCommand(New_Junk_File_PatternsButtonClick);
            Edit_Junk_File_PatternsButtonCommand = new DelegateCommand(Edit_Junk_File_PatternsButtonClick);
            Delete_Junk_File_PatternsButtonCommand = new DelegateCommand(Delete_Junk_File_PatternsButtonClick);
            Default_Junk_File_PatternsButtonCommand = new DelegateCommand(Default_Junk_File_PatternsButtonClick);
            // Both change commands take a nullable enum parameter from the view and reach
            // ProcessChangeClick as an int. The second accepts ids typed as ToolEnumExtension.
            ChangeCommand = new DelegateCommand<ToolEnum?>(ChangeClick);
            IntChangeCommand = new DelegateCommand<ToolEnumExtension?>(IntChangeClick);
            HideOKCommand = new DelegateCommand(HideOKClick);
            HideCancelCommand = new DelegateCommand(HideCancelClick);
            
            ((CompositePresentationEvent<int>)eventAggregator.GetEvent<OptionsSelectedEvent>())
                .Subscribe(OnViewLoadedEvent);
        }

        #endregion

        /// <summary>
        /// Method that loads the current users settings
        /// </summary>
        public void LoadCurrentSettings()
        {   
            // All reads share one try block. If one throws, the log call runs and every setting
            // after it keeps its previous value for this load.
            try
            {
                //Registry cleanup visibility should be determined by the License
                IsRegistryCleanup = EntitlementController.IsRegistryCleanup;

                // Each assignment goes through its property setter, which raises PropertyChanged
                // for bound controls. Storage writes are suppressed only while OnViewLoadedEvent
                // holds _IsDoingCOM, so calling this method from anywhere else writes every
                // changed value straight back.
                PromptBeforeRepair = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.PromptBeforeRepair);
                DisplaySummaryAfterRepair = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DisplaySummaryAfterRepair);
                // C# concatenation of a string and an enum uses the enum member name, so the
                // column is SaveUndo followed by RegCleanerToolID: the name the setter writes, the
                // registry cleaner's result reads and the store's default is kept under.
                SaveUndoRegistryRepairProblems = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SaveUndo + ControllerToolEnum.RegCleanerToolID);
                SaveUndoInternetSettings = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SaveUndo + ToolEnum.mk_Toolbox_NetBooster_400);
                SaveUndoSecurityVulnerabilities = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SaveUndo + ToolEnum.mk_SecurityOptimizer_130);

                ShowHintsAndTips = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowHintsAndTips);
                DisplayDesktopMessages = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DisplayDesktopMessages);
                InternetFilesDelete = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.InternetFilesDelete);
                InternetFilesIncinerate = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.InternetFilesIncinerate);

                //whitelist
                AutoExcludeRegistry = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.AutoExcludeRegistry);
                                      
                //
                //ACController related settings
                //
                ShowProgressACAnalysisCheckBox = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowProgressACAnalysis);
                // The progress options and the schedule values below feed the active care section
                // shown for the mk_ActiveCare_1 tool id.
                ShowProgressACRepairsCheckBox = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowProgressACRepairs);
                // Only stored; changing this box does not rebuild the scheduled task.
                DontRunBetweenCheckbox = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DontRunBetweenCheckbox);

                // Stored numbers come back as text and go through Convert.ToInt16. Null text gives
                // 0; text that is not a number throws and ends this load here.
                DontRunStartIdx = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DontRunStartIdx));
                DontRunEndIdx = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DontRunEndIdx));
                // Assigning TimeFrameFrequencyIndex would normally rebuild the task schedule too,
                // but TaskSchedulerChanged also returns early while _IsDoingCOM is set.
                TimeFrameFrequencyIndex = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.TimeFrameFrequencyIndex));

                // If the stored value is true, it equals the field's initial true, so no
                // PropertyChanged is raised for this box on the first load.
                DontRunOnBatteryCheckBox = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DontRunOnBatteryCheckBox);
                WakeACCheckbox = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.WakeACCheckbox);
                                       
                //
                //Proxy related settings
                //
                AutoDetectProxyIsChecked = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.AutoDetectProxyIsChecked);
                // The three proxy mode flags are read separately; nothing here makes exactly one
                // of them true.
                DontUseProxyIsChecked = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DontUseProxyIsChecked);
                UseSpecificProxyIsChecked = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.UseSpecificProxyIsChecked);
                    
                // Only server, port and user name are loaded. The password is not read here, and
                // its bound property only ever holds empty text or the placeholder.
                ProxyServerTxt = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ProxyServerTxt);
                ProxyPortTxt = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ProxyPortTxt);
                ProxyRequiresAuthenticationChecked = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ProxyRequiresAuthenticationChecked);
                // Stored text is assigned as is; a null value reaches a setter whose field started
                // as empty text, so it counts as a change and raises PropertyChanged.
                ProxyUserNameTxt = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ProxyUserNameTxt);
            }
            catch (Exception xe)
            {
                // Failures are logged at low priority and not rethrown, so the screen still opens
                // with the values read before the failure.
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }
           
        /// <summary>
        /// Set values
        /// </summary>
        /// <param name="columnName">column name to set</param>
        /// <param name="value">value to apply</param>
        private void SetOptionsSetting(string columnName, bool value)
        {
            // Returns without writing while settings are being loaded, so values read from storage
            // are not written straight back during the same load.
            if (_IsDoingCOM)
                return;

            // A bool is stored as its ToString text: true becomes "True" and false becomes
            // "False".
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, columnName, value.ToString(), true);
        }

        /// <summary>
        /// Set values
        /// </summary>
        /// <param name="columnName">column name to set</param>
        /// <param name="value">value to apply</param>
        private void SetOptionsSetting(string columnName, string value)
        {
            // Same load guard as the bool overload. This overload handles indexes, proxy text and
            // the password.
            if (_IsDoingCOM)
                return;

            // The value is stored exactly as given, with no trimming or checks. A port typed as
            // "8080 " is stored with its trailing space.
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, columnName, value, true);
        }

        /// <summary>
        /// Rebuilds the scheduled task from the current choices. Only the DontRunOnBatteryCheckBox,
        /// WakeACCheckbox and TimeFrameFrequencyIndex setters call it, so the don't-run-between
        /// options are saved but never passed here.
        /// </summary>
        private void TaskSchedulerChanged()
        {
            // During a load the setters fire one after another. Without this guard, each would
            // rebuild the scheduled task from partly loaded values.
            if (_IsDoingCOM)
                return;

            // All three values are read from the properties at call time, so the settings object
            // carries the current state of every field, not only the one that changed.
            InfrastructureUtils.SetActiveCareTaskScheduledSettings(new talnenia.Common.TaskScheduleUtils.TaskScheduledSettings() { HoursIntervalIndex = this.TimeFrameFrequencyIndex, DisallowStartIfOnBatteryPower=this.DontRunOnBatteryCheckBox,WakeToRun=this.WakeACCheckbox});
        }

        /// <summary>
        /// OnViewLoadedEvent that is called when the options view is selected
        /// </summary>
        /// <param name="toolId">tool whose settings are shown</param>
        private void OnViewLoadedEvent(int toolId)
        {
            // Resets every section before the switch. By default only the general settings section
            // is visible, and IsSystemShield starts from the entitlement.
            SecurityOptimizerVisibility = Visibility.Collapsed;
            PCCleanupVisibility = Visibility.Collapsed;
            ACVisibility = Visibility.Collapsed;
            GeneralSettingsVisibility = Visibility.Visible;
            IsSystemShield = EntitlementController.IsSystemShield;
            // The white-label section is hidden on every load, whatever the tool id.
            WhiteLabelSectionVisible = false;

            // The int from the event is cast to ToolEnum. Any id without a case keeps the defaults
            // set above, so for example the mk_Toolbox_NetBooster_400 id opens the general
            // settings section.
            switch ((ToolEnum)toolId)
            {
                // The PCCleanup and SystemCleanup ids show the same cleanup section.
                case ToolEnum.mk_PCCleanup_20:
                    PCCleanupVisibility = Visibility.Visible;
                    GeneralSettingsVisibility = Visibility.Collapsed;
                    ACVisibility = Visibility.Collapsed;
                    break;

                // The security optimizer id shows its own section and hides the general one; the
                // cleanup section stays collapsed from the reset.
                case ToolEnum.mk_SecurityOptimizer_130:
                    this.SecurityOptimizerVisibility = Visibility.Visible;
                    this.GeneralSettingsVisibility = Visibility.Collapsed;
                    this.ACVisibility = Visibility.Collapsed;
                    break;

                case ToolEnum.mk_SystemCleanup_10:
                    PCCleanupVisibility = Visibility.Visible;
                    GeneralSettingsVisibility = Visibility.Collapsed;
                    ACVisibility = Visibility.Collapsed;
                    break;

                // The active care id shows only the schedule section.
                case ToolEnum.mk_ActiveCare_1:
                    PCCleanupVisibility = Visibility.Collapsed;
                    GeneralSettingsVisibility = Visibility.Collapsed;
                    ACVisibility = Visibility.Visible;
                    break;

                // The system shield id hides all three sections and sets IsSystemShield to true
                // even when the entitlement check returned false.
                case ToolEnum.mk_SystemShield_540:
                    PCCleanupVisibility = Visibility.Collapsed;
                    GeneralSettingsVisibility = Visibility.Collapsed;
                    ACVisibility = Visibility.Collapsed;
                    IsSystemShield = true;
                    break;
            }

            // Raised after the visibilities are set, so the loads below assign every property
            // without writing to storage or rebuilding the task. It is cleared after the
            // try/catch, so it is reset even when a step throws.
            _IsDoingCOM = true;

            try
            {
                // Each reader has its own try block, so a failure in one still lets the following
                // readers run. ReadHPTToolHideStatus relies on the per-tool catch inside
                // ReadHiddenTools.
                LoadCurrentSettings();

                ReadRegistryExclusions();
                ReadInternetExclusions();
                ReadJunkFilelist();
                ReadHPTToolHideStatus();
                
                // After loading, a system shield view requests its own settings through
                // SSSettingsSelectedEvent, with 0 as the payload.
                if(this.IsSystemShield)
                    _eventAggregator.GetEvent<SSSettingsSelectedEvent>().Publish(0);
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }

            _IsDoingCOM = false;
        }
      
        /// <summary>
        /// Refills the bound JunkFilePatterns from the stored pattern table, where each entry's
        /// Name is the pattern and its Value is the description.
        /// </summary>
        private void ReadJunkFilelist()
        {
            try
            {
                // Reads the in-memory user data copy rather than querying a column.
                NameValueColumns[] Junks = UserDBController.Instance.UserData.JunkFilePatternsTable;

                // With no stored patterns, control passes to the default-patterns handler and
                // returns; the bound list is not cleared here.
                if (Junks == null || Junks.Length == 0)
                {
                    Default_Junk_File_PatternsButtonClick();
                    return;
                }

                // Clear the existing File Patterns, since we need to send this as a batch update...
                System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                {
                    // The clear and each add are queued on the UI dispatcher at Background
                    // priority. Same-priority operations run in the order queued, so the clear
                    // runs before the adds, but all of them run after this method has returned.
                    JunkFilePatterns.Clear();
                }));

                // Patterns are added in stored order, one queued operation per pattern.
                foreach (NameValueColumns nvCol in Junks)
                {
                    // A new object is declared inside the loop, so each queued delegate captures
                    // its own instance and adds the right entry.
                    JunkFilePattern JFilePattern = new JunkFilePattern();

                    JFilePattern.Pattern = nvCol.Name;
                    JFilePattern.Description = nvCol.Value;
                    // Rows start unselected on every refill.
                    JFilePattern.IsSelected = false;

                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate
                    {
                        JunkFilePatterns.Add(JFilePattern);
                    }));
                }

                // Set immediately, before the queued adds have run. When the table is empty, this
                // line is not reached.
                this.Junk_File_PatternsButtonEnabled = true;
            }
            catch (Exception xe)
            {
                // A failure part way through leaves the adds already queued in place, so the list
                // may show only some patterns.
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Rebuilds RegistryExcluded from the stored registry exclusion table. RemoveRegistryClick
        /// also calls it so the bound list follows storage.
        /// </summary>
        private void ReadRegistryExclusions()
        {
            try
            {
                // An empty list is assigned first, so on an empty table or a read failure the view
                // shows nothing instead of stale entries.
                this.RegistryExcluded = new List<KeyValuePair<string, string>>();

                NameValueColumns[] exclusions = UserDBController.Instance.UserData.ExclusionTable;

                if (exclusions == null || exclusions.Length == 0)
                {
                    return;
                }

                // Built in a local list and assigned once. List raises no change events, so
                // assigning a new reference through the setter is what refreshes the binding.
                List<KeyValuePair<string, string>> kit = new List<KeyValuePair<string, string>>();

                foreach (NameValueColumns nvCol in exclusions)
                {
                    // Duplicate names stay as separate entries, because a list of pairs does not
                    // enforce unique keys.
                    kit.Add(new KeyValuePair<string, string>(nvCol.Name,nvCol.Value));
                }

                // This second assignment raises PropertyChanged again, now with the filled list.
                this.RegistryExcluded = kit;
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Same steps as ReadRegistryExclusions, applied to the internet exclusion table and
        /// InternetExcluded.
        /// </summary>
        private void ReadInternetExclusions()
        {
            try
            {
                // Cleared first so an empty table or a failure shows an empty list.
                this.InternetExcluded = new List<KeyValuePair<string, string>>();               

                NameValueColumns[] exclusions = UserDBController.Instance.UserData.InternetExclusionTable;

                if (exclusions == null || exclusions.Length == 0)
                {
                    return;
                }

                List<KeyValuePair<string, string>> kit = new List<KeyValuePair<string, string>>();

                foreach (NameValueColumns nvCol in exclusions)
                {
                    kit.Add(new KeyValuePair<string, string>(nvCol.Name, nvCol.Value));
                }

                // A new reference is assigned so the binding refreshes.
                this.InternetExcluded = kit;               
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Reads which tools are hidden and until when
        /// </summary>
        private void ReadHPTToolHideStatus()
        {
            // Each call returns true only for a tool hidden right now. For a current hide,
            // ReadHiddenTools has already set this flag through SetToolTime. This assignment
            // matters mostly to set the flag false when a hide has expired or was never stored.
            InternetCleanerBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_InternetCleaner_30);
            WindowsCleanerBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_WindowsCleaner_40);
            RegCleanerBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_RegistryRepair_60);
            DiskDefragBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_DefragmentationStatus_190);
            MemoryMechanicBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_MemoryMechanic_140);
            NetBoosterBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_NetBooster_400);
            RepairConnectionBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_RepairConnection_410);
            SecurityOptimizerBorder = ReadHiddenTools(ToolEnum.mk_SecurityOptimizer_130);
            PrivacyShieldBorder = ReadHiddenTools(ToolEnum.mk_PrivacyShield_290);
            StoredPasswordsBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_StoredPasswords_295);
            StartupOptimizerIssuenBorder = ReadHiddenTools(ToolEnum.mk_StartupProgramOptimization_90);
            StartupOptimizerRecommendationBorder = ReadHiddenTools(ToolEnum.mk_StartupOptimization_BG_8050);
            ActiveCareBorder = ReadHiddenTools(ToolEnum.mk_ActiveCare_1);
            OptiCoreBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_OptiCore_470);
            RAMJetBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_RAMJet_480);
            // For tool 543 the hide flag is the UninstallConflictingAV property, which has no
            // Border suffix.
            UninstallConflictingAV = ReadHiddenTools(ToolEnum.mk_AntivirusDetection_UninstallConflictingAV_543);
            DefsOutOfDateDetectedBorder = ReadHiddenTools(ToolEnum.mk_AntivirusDetection_DefsOutOfDateDetected_542);
            PremiumNoAVDetectedBorder = ReadHiddenTools(ToolEnum.mk_AntivirusDetection_PremiumNoAVDetected_541);
            InstallSystemShieldBorder = ReadHiddenTools(ToolEnum.mk_SystemShield_540);
            InstallPrivacyGuardianBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_PrivacyGuardian_570);
            // The MirrorMechanic tool's flag is InstallMKBorder.
            InstallMKBorder = ReadHiddenTools(ToolEnum.mk_Toolbox_MirrorMechanic_580);
        }

        /// <summary>
        /// Reads whether a tool is hidden and sets the time it is hidden until
        /// </summary>
        /// <param name="toolId">tool id</param>
        /// <returns>true if the tool is currently hidden</returns>
        private bool ReadHiddenTools(ToolEnum toolId)
        {
            // Starts false, so an empty value, an expired date or a thrown exception all return
            // false.
            bool lineVisible = false;

            try
            {
                // The column is HideToolExpiryDate, an underscore and the tool's int value, the
                // name HideTool and Utils.HideTool write and the dashboard reads.
                string curColumn = UserDataTableColumns.HideToolExpiryDate + "_" + ((int)toolId).ToString();
                // Read fresh from the user settings table for each tool on every load.
                string hideUntil = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, curColumn);

                // No stored value means the tool was never hidden for this user.
                if (string.IsNullOrEmpty(hideUntil))
                    return false;

                string hideTextBuffer = "";

                // The stored value may be the DontShowToolAgain resource text instead of a time.
                // It means hidden with no end, and the same text is shown beside the tool.
                if (hideUntil.Equals(Resources.DontShowToolAgain))
                {
                    lineVisible = true;
                    hideTextBuffer = Resources.DontShowToolAgain;
                }
                else if ((Utils.ConvertToDate(hideUntil) - Utils.DateTimeNow).TotalSeconds > 0)
                {
                    // Any other value is read as a date. If it is later than now by any positive
                    // number of seconds, the tool is still hidden. A value one day ahead gives
                    // about 86400 seconds and counts; one stored an hour ago gives a negative
                    // result and returns false.
                    lineVisible = true;
                    // The display text is formatted from the stored value rather than from the
                    // parsed date.
                    hideTextBuffer = Utils.GetDateAndTimeString(hideUntil);
                }
               
                if (lineVisible)
                {
                    // Only a current hide updates the pair. hide is passed as true, so SetToolTime
                    // does not publish HideClearedEvent during the load.
                    SetToolTime(toolId, hideTextBuffer, true);
                }
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }

            // This result is what ReadHPTToolHideStatus assigns to the tool's Border flag.
            return lineVisible;
        }
   
        #region Hide tool

        /// <summary>
        /// Tool id captured when the hide dialog opens; HideOKClick applies the chosen period to
        /// this id.
        /// </summary>
        private int _HideDialogToolId;

        /// <summary>
        /// Applies the dialog's chosen period to the tool that opened it.
        /// </summary>
        private void HideOKClick()
        {
            // The dialog closes before the hide is written, so a failure inside HideTool is only
            // logged and the dialog stays closed.
            IsHideDialogVisible = false;

            // Rows map to days: 0 to 1, 1 to 3, 2 to 7, 3 to 1000 and 4 to 0. An index outside 0
            // to 4 keeps this 0, which clears the hide.
            int hoursToSet=0;
            switch (HideSelectedIndex)
            {
                case 0: hoursToSet = 1; break;
                case 1: hoursToSet = 3; break;
                case 2:hoursToSet = 7;break;
                case 3: hoursToSet = 1000; break;
                case 4: hoursToSet = 0; break;

            }

            // Days become hours for HideTool. Row 2 gives 7 * 24 = 168 hours. Row 3 gives 24000
            // hours, above HideTool's 1000 limit, so the no-end value is stored. Row 4 gives 0 and
            // clears the hide.
            HideTool(_HideDialogToolId,hoursToSet*24);
          
            // Reset after OK so the next dialog opens on the first row. Cancel leaves the
            // selection as it was.
            HideSelectedIndex=0;
        }

         /// <summary>
         /// Closes the dialog without writing anything; _HideDialogToolId keeps the last id until
         /// the dialog opens again.
         /// </summary>
         private void HideCancelClick()
        {
            IsHideDialogVisible = false;
        }

        /// <summary>
        /// Writes the hide expiry for one tool and updates its bound pair. More than 1000 hours
        /// stores the no-end text. From 1 to 1000 hours stores now plus that many hours as ticks.
        /// Zero or less stores the current time, which ReadHiddenTools later treats as expired.
        /// </summary>
        private void HideTool(int toolId, int hours)
        {
            try
            {
                // Taken once, so the stored ticks and the displayed date come from the same
                // moment.
                DateTime curTime = Utils.DateTimeNow;

                // The tick count is stored as text; this text is what ReadHiddenTools later
                // compares with now.
                string hideTicks = curTime.Ticks.ToString();

                // The display text defaults to the current date and is replaced only when a
                // positive period is added.
                string hideText = Utils.GetDateString(hideTicks);

                // Passed to SetToolTime as its hide flag. It becomes false only for zero or
                // negative hours.
                bool pos = true;

                // The 1000-hour limit separates the dialog's 1000-day choice from the shorter
                // periods: 7 days is 168 hours and stays below it.
                if (hours > 1000)
                {
                    // The no-end resource text replaces the ticks as the stored value.
                    hideTicks = Resources.DontShowToolAgain;
                }
                else if (hours > 0)
                {
                    // For example, 24 hours added to 10:00 gives 10:00 the next day; that moment's
                    // ticks are stored and its date text is shown.
                    curTime = curTime.AddHours(hours);
                    hideTicks = curTime.Ticks.ToString();
                    hideText = Utils.GetDateString(hideTicks);
                }
                else
                {
                    // Clearing stores the current ticks, so the next ReadHiddenTools finds a time
                    // already passed, and SetToolTime publishes HideClearedEvent.
                    pos = false;
                }


                // Must match the column name built in ReadHiddenTools; here it comes from the int
                // id.
                string curColumn = UserDataTableColumns.HideToolExpiryDate + "_" + toolId.ToString();

                // The write happens before the bound properties change. If it throws, the catch
                // logs it and the display stays as it was.
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, curColumn, hideTicks, true);

                // The int id is cast back to ToolEnum so SetToolTime can choose the matching pair.
                SetToolTime((ToolEnum)toolId, hideText, pos);
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Routes one tool id to its HideUntil text and Border flag. Ids with no case leave every
        /// property unchanged.
        /// </summary>
        private void SetToolTime(ToolEnum toolId, string hideTime, bool hide)
        {
            // Each case sets the text before the flag, so a binding that reacts to the flag sees
            // the new text already in place.
            switch (toolId)
            {
                case ToolEnum.mk_Toolbox_InternetCleaner_30:
                    InternetCleanerHideUntil = hideTime;
                    InternetCleanerBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_WindowsCleaner_40:
                    WindowsCleanerHideUntil = hideTime;
                    WindowsCleanerBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_RegistryRepair_60:
                    RegCleanerHideUntil = hideTime;
                    RegCleanerBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_DefragmentationStatus_190:
                    DiskDefragHideUntil = hideTime;
                    DiskDefragBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_MemoryMechanic_140:
                    MemoryMechanicHideUntil = hideTime;
                    MemoryMechanicBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_NetBooster_400:
                    NetBoosterHideUntil = hideTime;
                    NetBoosterBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_RepairConnection_410:
                    RepairConnectionHideUntil = hideTime;
                    RepairConnectionBorder = hide;
                    break;

                case ToolEnum.mk_PrivacyShield_290:
                    PrivacyShieldHideUntil = hideTime;
                    PrivacyShieldBorder = hide;
                    break;

                case ToolEnum.mk_SecurityOptimizer_130:
                    SecurityOptimizerHideUntil = hideTime;
                    SecurityOptimizerBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_StoredPasswords_295:
                    StoredPasswordsHideUntil = hideTime;
                    StoredPasswordsBorder = hide;
                    break;

                // The startup program optimization tool pairs StartupOptimizerUntil with
                // StartupOptimizerIssuenBorder.
                case ToolEnum.mk_StartupProgramOptimization_90:
                    StartupOptimizerUntil = hideTime;
                    StartupOptimizerIssuenBorder = hide;
                    break;

                case ToolEnum.mk_StartupOptimization_BG_8050:
                    StartupOptimizerRecommendationHideUntil = hideTime;
                    StartupOptimizerRecommendationBorder = hide;
                    break;

                case ToolEnum.mk_ActiveCare_1:
                    ActiveCareHideUntil = hideTime;
                    ActiveCareBorder = hide;
                    break;

                // The OptiCore tool pairs OptiCareHideUntil with OptiCoreBorder.
                case ToolEnum.mk_Toolbox_OptiCore_470:
                    OptiCareHideUntil = hideTime;
                    OptiCoreBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_RAMJet_480:
                    RAMJetHideUntil = hideTime;
                    RAMJetBorder = hide;
                    break;

                case ToolEnum.mk_SystemShield_540:
                    InstallSystemShieldHideUntil = hideTime;
                    InstallSystemShieldBorder = hide;
                    break;

                // For tool 543 the flag property is UninstallConflictingAV.
                case ToolEnum.mk_AntivirusDetection_UninstallConflictingAV_543:
                    UninstallConflictingAVHideUntil = hideTime;
                    UninstallConflictingAV = hide;
                    break;

                case ToolEnum.mk_AntivirusDetection_DefsOutOfDateDetected_542:
                    DefsOutOfDateDetectedHideUntil = hideTime;
                    DefsOutOfDateDetectedBorder = hide;
                    break;

                case ToolEnum.mk_AntivirusDetection_PremiumNoAVDetected_541:
                    PremiumNoAVDetectedHideUntil = hideTime;
                    PremiumNoAVDetectedBorder = hide;
                    break;

                case ToolEnum.mk_Toolbox_PrivacyGuardian_570:
                    InstallPrivacyGuardianHideUntil = hideTime;
                    InstallPrivacyGuardianBorder = hide;
                    break;

                // The MirrorMechanic tool pairs InstallMKHideUntil with InstallMKBorder.
                case ToolEnum.mk_Toolbox_MirrorMechanic_580:
                    InstallMKHideUntil = hideTime;
                    InstallMKBorder = hide;
                    break;
            }

            // Any call with hide false publishes HideClearedEvent with 0, including one for an id
            // that has no case. During loads, ReadHiddenTools always passes true, so the event
            // comes only from HideTool.
            if (!hide)
            {
                _eventAggregator.GetEvent<HideClearedEvent>().Publish(0);
            }
        }

        #endregion

        #region Command properties

        /// <summary>
        /// Command properties only store and return the field and raise no PropertyChanged, so a
        /// command replaced after the view binds would not reach the binding.
        /// </summary>
        public ICommand ExitButtonCommand
        {
            get { return _ExitButtonCommand; }
            set { _ExitButtonCommand = value; }
        }

        public ICommand RemoveRegistryCommand
        {
            get { return _RemoveRegistryCommand; }
            set { _RemoveRegistryCommand = value; }
        }

        public ICommand RemoveInternetCommand
        {
            get { return _RemoveInternetCommand; }
            set { _RemoveInternetCommand = value; }
        }

        public ICommand FilePatterOKbuttonCommand
        {
            get { return _FilePatterOKbuttonCommand; }
            set { _FilePatterOKbuttonCommand = value; }
        }

        public ICommand FilePatterCancelbuttonCommand
        {
            get { return _FilePatterCancelbuttonCommand; }
            set { _FilePatterCancelbuttonCommand = value; }
        }

        public ICommand New_Junk_File_PatternsButtonCommand
        {
            get { return _New_Junk_File_PatternsButtonCommand; }
            set { _New_Junk_File_PatternsButtonCommand = value; }
        }

        public ICommand Edit_Junk_File_PatternsButtonCommand
        {
            get { return _Edit_Junk_File_PatternsButtonCommand; }
            set { _Edit_Junk_File_PatternsButtonCommand = value; }
        }

        public ICommand Delete_Junk_File_PatternsButtonCommand
        {
            get { return _Delete_Junk_File_PatternsButtonCommand; }
            set { _Delete_Junk_File_PatternsButtonCommand = value; }
        }

        public ICommand Default_Junk_File_PatternsButtonCommand
        {
            get { return _Default_Junk_File_PatternsButtonCommand; }
            set { _Default_Junk_File_PatternsButtonCommand = value; }
        }

        public ICommand ChangeCommand
        {
            get { return _ChangeCommand; }
            set { _ChangeCommand = value; }
        }

        public ICommand IntChangeCommand
        {
            get { return _IntChangeCommand; }
            set { _IntChangeCommand = value; }
        }

        public ICommand HideOKCommand
        {
            get { return _HideOKCommand; }
            set { _HideOKCommand = value; }
        }

        public ICommand HideCancelCommand
        {
            get { return _HideCancelCommand; }
            set { _HideCancelCommand = value; }
        }

        /// <summary>
        /// Reads the nullable parameter through .Value and passes its int value on.
        /// </summary>
        private void ChangeClick(ToolEnum? toolId)
        {
            ProcessChangeClick((int)toolId.Value);
        }

        /// <summary>
        /// Same as ChangeClick for ids typed as ToolEnumExtension; only the int value is used
        /// afterwards.
        /// </summary>
        private void IntChangeClick(ToolEnumExtension? toolId)
        {
            ProcessChangeClick((int)toolId.Value);
        }

        /// <summary>
        /// Opens the hide dialog for one tool and picks its title.
        /// </summary>
        private void ProcessChangeClick(int toolId)
        {
            IsHideDialogVisible = true;
            // The id is stored before the lookup, so OK still applies to this tool when the title
            // falls back to a fixed text.
            _HideDialogToolId = toolId;

            // The int is cast back to ToolEnum for the lookup; ids from ToolEnumExtension may have
            // no entry in the tool table.
            try
            {
                ToolEnum curToolId = (ToolEnum)toolId;
                // Looks the tool up in the SDK model's tool table. If this lookup or reading its
                // text throws, the catch chooses a fixed title instead.
                ToolModelBase curTool = SDKModel.Tools[curToolId];
                HideDialogTitle = curTool.ProblemDescription;

                // The background startup optimization entry uses its display name as the title,
                // not its problem description.
                if (_HideDialogToolId == (int)ToolEnum.mk_StartupOptimization_BG_8050)
                {
                    HideDialogTitle = curTool.DisplayName;
                }
            }
            catch
            {
                // Fallback titles for tools whose lookup failed: three ids have their own
                // recommendation text.
                switch (this._HideDialogToolId)
                {
                    case (int)ToolEnum.mk_ActiveCare_1:
                        this.HideDialogTitle = Resources.ActiveCare_Recommendation;
                        break;
                    case (int)ToolEnum.mk_Toolbox_OptiCore_470:
                        this.HideDialogTitle = Resources.OptiCore_Recommendation;
                        break;
                    case (int)ToolEnum.mk_Toolbox_RAMJet_480:
                        this.HideDialogTitle = Resources.RAMJet_Recommendation;
                        break;
                    // Every other id gets the generic Change text.
                    default:
                        this.HideDialogTitle = Resources.Change;
                        break;
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsHideDialogVisible
        {
            get { return _IsHideDialogVisible; }
            set
            {
                _IsHideDialogVisible = value;
                RaisePropertyChanged(() => this.IsHideDialogVisible);
            }
        }

        /// <summary>
        /// A change runs in this order: field, change notification, stored setting, then task
        /// schedule. An equal value does nothing.
        /// </summary>
        public bool DontRunOnBatteryCheckBox
        {
            get { return _DontRunOnBatteryCheckBox; }
            set
            {
                if (_DontRunOnBatteryCheckBox != value)
                {
                    _DontRunOnBatteryCheckBox = value;
                    RaisePropertyChanged(() => this.DontRunOnBatteryCheckBox);
                    // value.ToString() goes to the string overload, which stores the same "True"
                    // or "False" text as the bool overload.
                    SetOptionsSetting(UserDataTableColumns.DontRunOnBatteryCheckBox, value.ToString());
                    TaskSchedulerChanged();
                }
            }
        }

        /// <summary>
        /// Same steps as DontRunOnBatteryCheckBox. Its value becomes WakeToRun when the schedule is
        /// rebuilt.
        /// </summary>
        public bool WakeACCheckbox
        {
            get { return _WakeACCheckbox; }
            set
            {
                if (_WakeACCheckbox != value)
                {
                    _WakeACCheckbox = value;
                    RaisePropertyChanged(() => this.WakeACCheckbox);
                    SetOptionsSetting(UserDataTableColumns.WakeACCheckbox, value.ToString());
                    TaskSchedulerChanged();
                }
            }
        }

        /// <summary>
        /// No equality check here, so setting the same index again still raises PropertyChanged and
        /// rewrites the stored value. The start and end indexes are saved but never sent to the
        /// task scheduler.
        /// </summary>
        public int DontRunEndIdx
        {
            get { return _DontRunEndIdx; }
            set
            {
                _DontRunEndIdx = value;
                RaisePropertyChanged(() => this.DontRunEndIdx);
                SetOptionsSetting(UserDataTableColumns.DontRunEndIdx, value.ToString());
            }
        }

        /// <summary>
        /// Saved on every set, like DontRunEndIdx. During a load the write is skipped by the
        /// _IsDoingCOM guard.
        /// </summary>
        public int DontRunStartIdx
        {
            get { return _DontRunStartIdx; }
            set
            {
                _DontRunStartIdx = value;
                RaisePropertyChanged(() => this.DontRunStartIdx);
                SetOptionsSetting(UserDataTableColumns.DontRunStartIdx, value.ToString());
            }
        }

        /// <summary>
        /// Its value becomes HoursIntervalIndex. The schedule is rebuilt only when the index
        /// actually changes.
        /// </summary>
        public int TimeFrameFrequencyIndex
        {
            get { return _TimeFrameFrequencyIndex; }
            set
            {
                if (_TimeFrameFrequencyIndex != value)
                {
                    _TimeFrameFrequencyIndex = value;
                    RaisePropertyChanged(() => this.TimeFrameFrequencyIndex);
                    SetOptionsSetting(UserDataTableColumns.TimeFrameFrequencyIndex, value.ToString());
                    TaskSchedulerChanged();
                }
            }
        }

        /// <summary>
        /// Saved on every set, with no equality check and no schedule rebuild.
        /// </summary>
        public bool DontRunBetweenCheckbox
        {
            get { return _DontRunBetweenCheckbox; }
            set
            {
                _DontRunBetweenCheckbox = value;
                RaisePropertyChanged(() => this.DontRunBetweenCheckbox);
                SetOptionsSetting(UserDataTableColumns.DontRunBetweenCheckbox, value);
            }
        }

        /// <summary>
        /// Like the other setters, the write is skipped while _IsDoingCOM is set.
        /// </summary>
        public bool ShowProgressACAnalysisCheckBox
        {
            get
            {
                return _ShowProgressACAnalysisCheckBox;
            }
            set
            {
                _ShowProgressACAnalysisCheckBox = value;
                RaisePropertyChanged(() => this.ShowProgressACAnalysisCheckBox);
                SetOptionsSetting(UserDataTableColumns.ShowProgressACAnalysis, value);
            }
        }

        /// <summary>
        /// Saved under the ShowProgressACRepairs column on every set.
        /// </summary>
        public bool ShowProgressACRepairsCheckBox
        {
            get
            {
                return _ShowProgressACRepairsCheckBox;
            }
            set
            {
                _ShowProgressACRepairsCheckBox = value;                
                RaisePropertyChanged(() => this.ShowProgressACRepairsCheckBox);
                SetOptionsSetting(UserDataTableColumns.ShowProgressACRepairs, value);
            }
        }


        /// <summary>
        /// Kept only in memory. HideOKClick reads it and then resets it to 0.
        /// </summary>
        public int HideSelectedIndex
        {
            get
            {
                return _HideSelectedIndex;
            }
            set
            {
                _HideSelectedIndex = value;
                RaisePropertyChanged(() => this.HideSelectedIndex);
            }
        }

        /// <summary>
        /// Saves the overlay's pattern and description, then brings the bound list in line with
        /// storage. A new entry is appended directly; an edit re-reads the whole table.
        /// </summary>
        private void FilePatterOKbuttonClick()
        {
            try
            {
                // The pattern text is the key and the description the value. The insert runs
                // before the switch, for new entries and edits alike.
                UserDBController.Instance.InsertValue(ControllerTables.JunkFilePatternsTable, this.FilePatternTxt, DescriptionTxt, true);
                this.Junk_File_PatternsButtonEnabled = true;

                // The mode was set by whichever of New or Edit opened the overlay.
                switch (_FileSaveMode)
                {
                    case FilePatternSaveMode.NewEntry:
                        JunkFilePattern JFilePattern = new JunkFilePattern();

                        JFilePattern.Pattern = FilePatternTxt;
                        JFilePattern.Description = DescriptionTxt;
                        JFilePattern.IsSelected = false;
                        // New entries are appended synchronously, unlike the queued refill used
                        // after an edit.
                        this.JunkFilePatterns.Add(JFilePattern);
                        break;

                    // The edited text is already stored by the insert above; this case only
                    // removes the old key when needed and refreshes the list.
                    case FilePatternSaveMode.Edit:

                        //we are updating so we need to remove the existing entry first...
                        //if they are the same they they're the same case-insensitive, delete the record...
                        if (!string.IsNullOrEmpty(_OldPatternText) && !_OldPatternText.ToLower().Equals(FilePatternTxt.ToLower()))
                        {
                            // The old key is deleted only when the texts differ ignoring case.
                            // Editing "*.tmp" to "*.bak" deletes "*.tmp"; changing "*.tmp" to
                            // "*.TMP" deletes nothing; an empty old text deletes nothing.
                            UserDBController.Instance.DeleteValue(ControllerTables.JunkFilePatternsTable, _OldPatternText);
                        }

                        // Cleared so a later save cannot delete this old pattern again.
                        _OldPatternText = string.Empty;
                        // The refill is queued on the dispatcher, so the bound list shows the edit
                        // shortly after this handler returns.
                        ReadJunkFilelist();
                        break;
                }

                // ExitButtonClick sends this value as the OptionsClosedEvent payload.
                _ClosedMessageToSend = 1; //To let Junk File Patterns changed

                // The overlay closes only after a successful save. If any step above throws, it
                // stays open with the typed text.
                NewJunkFilePatternOverlayVisibility = Visibility.Collapsed;

                // Calls InvalidateProfiles on the PCCleanup tool model after a pattern change. It
                // is skipped if any step above threw.
                SDKModel.Tools[ToolEnum.mk_PCCleanup_20].InvalidateProfiles();
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Puts the junk cleaner's default patterns back: they replace the stored patterns and the
        /// bound list. ReadJunkFilelist also comes here when nothing is stored.
        /// </summary>
        private void Default_Junk_File_PatternsButtonClick()
        {
            try
            {
                UserDBController.Instance.ClearTable(ControllerTables.JunkFilePatternsTable);
                JunkFilePatterns.Clear();
                foreach (ToolModelBase pattern in ((JunkCleanerToolModel)SDKModel.Tools[ToolEnum.JunkCleaner]).DefaultPatterns)
                {
                    UserDBController.Instance.InsertValue(ControllerTables.JunkFilePatternsTable, pattern.Name, pattern.Description, true);
                    JunkFilePatterns.Add(new JunkFilePattern() { Pattern = pattern.Name, Description = pattern.Description });
                }
                this.Junk_File_PatternsButtonEnabled = JunkFilePatterns.Count > 0;
                _ClosedMessageToSend = 1; //To let Junk File Patterns changed
                SDKModel.Tools[ToolEnum.mk_PCCleanup_20].InvalidateProfiles();
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Prepares the overlay for a new pattern. The empty _OldPatternText means a later save
        /// deletes nothing.
        /// </summary>
        private void New_Junk_File_PatternsButtonClick()
        {
            // Set before the overlay shows, so OK always sees NewEntry for this opening.
            _FileSaveMode = FilePatternSaveMode.NewEntry;
            NewJunkFilePatternOverlayVisibility = Visibility.Visible;

            _OldPatternText = string.Empty;
            FilePatternTxt = string.Empty;
            DescriptionTxt = string.Empty;
        }

        /// <summary>
        /// Opens the overlay filled from the selected row and remembers its pattern text.
        /// FilePatterOKbuttonClick uses that text to delete the old key if the pattern is renamed.
        /// </summary>
        private void Edit_Junk_File_PatternsButtonClick()
        {

            try
            {
                // A list control reports -1 when nothing is selected, so with no row selected
                // nothing opens. An index past the end throws and is logged.
                if (JunkFileList_SelectedIndex >= 0)
                {
                    _FileSaveMode = FilePatternSaveMode.Edit;

                    // The overlay's text boxes bind to these two properties, so they show the
                    // row's current values.
                    FilePatternTxt = JunkFilePatterns[JunkFileList_SelectedIndex].Pattern;
                    DescriptionTxt = JunkFilePatterns[JunkFileList_SelectedIndex].Description;
                    NewJunkFilePatternOverlayVisibility = Visibility.Visible;

                    //cache this so if it is edited we'll remove the old value from the records
                    _OldPatternText = FilePatternTxt;
                }
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Removes the selected pattern from storage first, then from the bound list at the same
        /// index. Both steps rely on the collection order matching the selection index.
        /// </summary>
        private void Delete_Junk_File_PatternsButtonClick()
        {
            try
            {
                // With no row selected, nothing is deleted and the profiles are not invalidated.
                if (JunkFileList_SelectedIndex >= 0)
                {
                    // When the user data or its pattern table is null, nothing is deleted, but the
                    // invalidation below still runs.
                    if (UserDBController.Instance.UserData != null && UserDBController.Instance.UserData.JunkFilePatternsTable != null)
                    {
                        // The key is read before RemoveAt so it comes from the row being removed.
                        string pattern = JunkFilePatterns[JunkFileList_SelectedIndex].Pattern;

                        // Deletes by pattern text, the same key FilePatterOKbuttonClick inserts
                        // under.
                        UserDBController.Instance.DeleteValue(ControllerTables.JunkFilePatternsTable, pattern);
                        JunkFilePatterns.RemoveAt(JunkFileList_SelectedIndex);

                        // Marks the close message so the exit event reports a pattern change.
                        _ClosedMessageToSend = 1; //To let Junk File Patterns changed
                    }

                    SDKModel.Tools[ToolEnum.mk_PCCleanup_20].InvalidateProfiles();
                }
            }
            catch (Exception xe)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
            }
        }

        /// <summary>
        /// Hides the overlay without saving. The edit mode, cached old text and typed text stay
        /// until the next New or Edit.
        /// </summary>
        private void FilePatterCancelbuttonClick()
        {
            NewJunkFilePatternOverlayVisibility = Visibility.Collapsed;
        }
               
        /// <summary>
        /// Publishes 1 if a pattern was saved or deleted on this instance and 0 otherwise, then
        /// returns to the previous view.
        /// </summary>
        private void ExitButtonClick()
        {
            _eventAggregator.GetEvent<OptionsClosedEvent>().Publish(_ClosedMessageToSend);
            AppContext.ShowPreviousView();
        }
        #endregion

        #region Bound properties

        /// <summary>
        /// is NewJunkFilePatternOverlayVisibility.
        /// </summary>
        public Visibility NewJunkFilePatternOverlayVisibility
        {
            get
            {
                return _NewJunkFilePatternOverlayVisibility;
            }
            set
            {
                // Only a real change raises PropertyChanged.
                if (_NewJunkFilePatternOverlayVisibility != value)
                {
                    _NewJunkFilePatternOverlayVisibility = value;
                    RaisePropertyChanged(() => this.NewJunkFilePatternOverlayVisibility);
                }
            }
        }

        /// <summary>
        /// Set by the list binding. Edit and Delete read it to index JunkFilePatterns.
        /// </summary>
        public int JunkFileList_SelectedIndex
        {
            get
            {
                return _JunkFileList_SelectedIndex;
            }
            set
            {
                if (_JunkFileList_SelectedIndex != value)
                {
                    _JunkFileList_SelectedIndex = value;
                    RaisePropertyChanged(() => this.JunkFileList_SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Overlay text for the pattern; it becomes the table key on save.
        /// </summary>
        public string FilePatternTxt
        {
            get
            {
                return _FilePatternTxt;
            }
            set
            {
                if (_FilePatternTxt != value)
                {
                    _FilePatternTxt = value;
                    RaisePropertyChanged(() => this.FilePatternTxt);
                }
            }
        }

        /// <summary>
        /// Overlay text for the description; it becomes the table value on save.
        /// </summary>
        public string DescriptionTxt
        {
            get
            {
                return _DescriptionTxt;
            }
            set
            {
                if (_DescriptionTxt != value)
                {
                    _DescriptionTxt = value;
                    RaisePropertyChanged(() => this.DescriptionTxt);
                }
            }
        }

        /// <summary>
        /// The property can be replaced, but this class only fills the instance created in the
        /// constructor.
        /// </summary>
        public ObservableCollection<JunkFilePattern> JunkFilePatterns
        {
            get
            {
                return _JunkFilePatterns;
            }
            set
            {
                if (_JunkFilePatterns != value)
                {
                    _JunkFilePatterns = value;
                    RaisePropertyChanged(() => this.JunkFilePatterns);
                }
            }
        }

        /// <summary>
        /// Starts false; it becomes true after a refill from a non-empty table or after a pattern
        /// save.
        /// </summary>
        public bool Junk_File_PatternsButtonEnabled
        {
            get
            {
                return _Junk_File_PatternsButtonEnabled;
            }
            set
            {
                if (_Junk_File_PatternsButtonEnabled != value)
                {
                    _Junk_File_PatternsButtonEnabled = value;
                    RaisePropertyChanged(() => this.Junk_File_PatternsButtonEnabled);
                }
            }
        }

        #region REGISTRY
        /// <summary>
        /// Removes the selected registry exclusion from the user data copy and saves it, then
        /// re-reads the list so the binding refreshes.
        /// </summary>
        private void RemoveRegistryClick()
        {
            // The default selection has a null Key, so with nothing selected nothing happens.
            if (String.IsNullOrEmpty(SelectedRegistry.Key))
            {
                return;
            }

            // Works on the in-memory user data and saves it as a whole, rather than deleting a
            // single table row.
            NameValueColumns[] columns = UserDBController.Instance.UserData.ExclusionTable;

            if (columns == null || columns.Length == 0)
            {
                return;
            }

            // Copied into a list so one entry can be removed and the rest written back as a new
            // array.
            List<NameValueColumns> col = new List<NameValueColumns>(columns);

            foreach (NameValueColumns nvCol in col)
            {               
                // Matches by exact, case-sensitive Name, and only the first match is removed.
                if (nvCol.Name.Equals(SelectedRegistry.Key))
                {                  
                    // The shortened array is written back and saved inside the loop, so this
                    // happens only when a match exists.
                    col.Remove(nvCol);
                    UserDBController.Instance.UserData.ExclusionTable = col.ToArray();
                    UserDBController.Instance.SaveUserData();
                    // The break also ends the foreach right after Remove; enumerating a list
                    // further after changing it throws InvalidOperationException.
                    break;
                }
            }

            // Runs even when no entry matched, rebuilding RegistryExcluded from storage.
            ReadRegistryExclusions();
        }
        #endregion

        #region INTERNET
        /// <summary>
        /// Same steps as RemoveRegistryClick, applied to the internet exclusion table and ending
        /// with ReadInternetExclusions.
        /// </summary>
        private void RemoveInternetClick()
        {
            if (String.IsNullOrEmpty(SelectedInternet.Key))
            {
                return;
            }

            NameValueColumns[] columns = UserDBController.Instance.UserData.InternetExclusionTable;

            if (columns == null || columns.Length == 0)
            {
                return;
            }

            List<NameValueColumns> col = new List<NameValueColumns>(columns);

            foreach (NameValueColumns nvCol in col)
            {
                // Exact, case-sensitive match on Name; the loop ends at the first match.
                if (nvCol.Name.Equals(SelectedInternet.Key))
                {
                    col.Remove(nvCol);
                    UserDBController.Instance.UserData.InternetExclusionTable = col.ToArray();
                    UserDBController.Instance.SaveUserData();
                    break;
                }
            }

            // Refreshes InternetExcluded whether or not anything was removed.
            ReadInternetExclusions();
        }

        #endregion

        /// <summary>
        /// is PromptBeforeRepair.
        /// </summary>
        public bool PromptBeforeRepair
        {
            get
            {
                return _PromptBeforeRepair;
            }
            set
            {
                if (_PromptBeforeRepair != value)
                {
                    _PromptBeforeRepair = value;
                    RaisePropertyChanged(() => this.PromptBeforeRepair);
                    // The property is passed rather than value; they are equal at this point.
                    SetOptionsSetting(UserDataTableColumns.PromptBeforeRepair, this.PromptBeforeRepair);
                }
            }
        }

        /// <summary>
        /// is DisplaySummaryAfterRepair.
        /// </summary>
        public bool DisplaySummaryAfterRepair
        {
            get
            {
                return _DisplaySummaryAfterRepair;
            }
            set
            {
                if (_DisplaySummaryAfterRepair != value)
                {
                    _DisplaySummaryAfterRepair = value;
                    RaisePropertyChanged(() => this.DisplaySummaryAfterRepair);
                    SetOptionsSetting(UserDataTableColumns.DisplaySummaryAfterRepair, this.DisplaySummaryAfterRepair);
                }
            }
        }


        /// <summary>
        /// is SaveUndoInternetSettings.
        /// </summary>
        public bool SaveUndoInternetSettings
        {
            get
            {
                return _SaveUndoInternetSettings;
            }
            set
            {
                if (_SaveUndoInternetSettings != value)
                {
                    _SaveUndoInternetSettings = value;
                    RaisePropertyChanged(() => this.SaveUndoInternetSettings);
                    // The column is SaveUndo followed by the NetBooster enum member name.
                    SetOptionsSetting(UserDataTableColumns.SaveUndo + ToolEnum.mk_Toolbox_NetBooster_400, this.SaveUndoInternetSettings);
                }
            }
        }

        /// <summary>
        /// is SaveUndoSecurityVulnerabilities.
        /// </summary>
        public bool SaveUndoSecurityVulnerabilities
        {
            get
            {
                return _SaveUndoSecurityVulnerabilities;
            }
            set
            {
                if (_SaveUndoSecurityVulnerabilities != value)
                {
                    _SaveUndoSecurityVulnerabilities = value;
                    RaisePropertyChanged(() => this.SaveUndoSecurityVulnerabilities);
                    // The column is SaveUndo followed by the SecurityOptimizer enum member name.
                    SetOptionsSetting(UserDataTableColumns.SaveUndo + ToolEnum.mk_SecurityOptimizer_130, this.SaveUndoSecurityVulnerabilities);
                }
            }
        }

        /// <summary>
        /// is SaveUndoRegistryRepairProblems.
        /// </summary>
        public bool SaveUndoRegistryRepairProblems
        {
            get
            {
                return _SaveUndoRegistryRepairProblems;
            }
            set
            {
                if (_SaveUndoRegistryRepairProblems != value)
                {
                    _SaveUndoRegistryRepairProblems = value;
                    RaisePropertyChanged(() => this.SaveUndoRegistryRepairProblems);
                    // Uses the same column name that LoadCurrentSettings reads, so the stored and
                    // displayed values stay in step.
                    SetOptionsSetting(UserDataTableColumns.SaveUndo + ControllerToolEnum.RegCleanerToolID, this.SaveUndoRegistryRepairProblems);
                }
            }
        }

        /// <summary>
        /// is ShowHintsAndTips.
        /// </summary>
        public bool ShowHintsAndTips
        {
            get
            {
                return _ShowHintsAndTips;
            }
            set
            {
                if (_ShowHintsAndTips != value)
                {
                    _ShowHintsAndTips = value;
                    RaisePropertyChanged(() => this.ShowHintsAndTips);
                    SetOptionsSetting(UserDataTableColumns.ShowHintsAndTips, this.ShowHintsAndTips);
                }
            }
        }

        /// <summary>
        /// is AutoDetectProxyIsChecked.
        /// </summary>
        public bool AutoDetectProxyIsChecked
        {
            get
            {
                return _AutoDetectProxyIsChecked;
            }
            set
            {
                if (_AutoDetectProxyIsChecked != value)
                {
                    _AutoDetectProxyIsChecked = value;
                    RaisePropertyChanged(() => this.AutoDetectProxyIsChecked);
                    // Saved as "True" or "False" like the other proxy mode flags; the other two
                    // modes are not changed here.
                    SetOptionsSetting(UserDataTableColumns.AutoDetectProxyIsChecked, this.AutoDetectProxyIsChecked);
                }
            }
        }

        /// <summary>
        /// is ProxyRequiresAuthenticationChecked.
        /// </summary>
        public bool ProxyRequiresAuthenticationChecked
        {
            get
            {
                return _ProxyRequiresAuthenticationChecked;
            }
            set
            {
                if (_ProxyRequiresAuthenticationChecked != value)
                {
                    _ProxyRequiresAuthenticationChecked = value;
                    RaisePropertyChanged(() => this.ProxyRequiresAuthenticationChecked);
                    SetOptionsSetting(UserDataTableColumns.ProxyRequiresAuthenticationChecked, this.ProxyRequiresAuthenticationChecked);
                }
            }
        }

        /// <summary>
        /// is ProxyPasswordTxt.
        /// </summary>
        public string ProxyPasswordTxt
        {
            // The property never keeps the text the user typed.
            get
            {
                return _ProxyPasswordTxt;
            }
            set
            {
                //ignore the pattern, since we put a placeholder in...
                //if the user doesn't change anything, just make sure we ignore it!
                if (_ProxyPasswordTxt != value)
                {

                    //replace the password if they set it, otherwise don't set the property...
                    if (value != UserDataTableColumns.UNIQUEPASSWORDPATTERN)
                    {
                        // A new value other than the placeholder is saved as the password.
                        // Assigning the placeholder saves nothing, so showing it does not
                        // overwrite the stored password.
                        SetOptionsSetting(UserDataTableColumns.ProxyPasswordTxt, value);
                    }

                    // The field is then set to the placeholder, whatever was typed, and
                    // PropertyChanged makes the bound box show it. A later set of the placeholder
                    // equals the field and does nothing.
                    _ProxyPasswordTxt = UserDataTableColumns.UNIQUEPASSWORDPATTERN;
                    RaisePropertyChanged(() => this.ProxyPasswordTxt);
                }
            }
        }

        /// <summary>
        /// is ProxyServerTxt.
        /// </summary>
        public string ProxyServerTxt
        {
            get
            {
                return _ProxyServerTxt;
            }
            set
            {
                if (_ProxyServerTxt != value)
                {
                    _ProxyServerTxt = value;
                    RaisePropertyChanged(() => this.ProxyServerTxt);
                    // Saved only on a real change and never during a load.
                    SetOptionsSetting(UserDataTableColumns.ProxyServerTxt, this.ProxyServerTxt);
                }
            }
        }

        /// <summary>
        /// is ProxyPortTxt.
        /// </summary>
        public string ProxyPortTxt
        {
            get
            {
                return _ProxyPortTxt;
            }
            set
            {
                if (_ProxyPortTxt != value)
                {
                    _ProxyPortTxt = value;
                    RaisePropertyChanged(() => this.ProxyPortTxt);
                    // Kept and stored as text; no check that it is a number.
                    SetOptionsSetting(UserDataTableColumns.ProxyPortTxt, this.ProxyPortTxt);
                }
            }
        }

        /// <summary>
        /// is ProxyUserNameTxt.
        /// </summary>
        public string ProxyUserNameTxt
        {
            get
            {
                return _ProxyUserNameTxt;
            }
            set
            {
                if (_ProxyUserNameTxt != value)
                {
                    _ProxyUserNameTxt = value;
                    RaisePropertyChanged(() => this.ProxyUserNameTxt);
                    // Loaded and saved like the server and port text.
                    SetOptionsSetting(UserDataTableColumns.ProxyUserNameTxt, this.ProxyUserNameTxt);
                }
            }
        }

        /// <summary>
        /// is DontUseProxyIsChecked.
        /// </summary>
        public bool DontUseProxyIsChecked
        {
            get
            {
                return _DontUseProxyIsChecked;
            }
            set
            {
                if (_DontUseProxyIsChecked != value)
                {
                    _DontUseProxyIsChecked = value;
                    RaisePropertyChanged(() => this.DontUseProxyIsChecked);
                    SetOptionsSetting(UserDataTableColumns.DontUseProxyIsChecked, this.DontUseProxyIsChecked);
                }
            }
        }

        /// <summary>
        /// is UseSpecificProxyIsChecked.
        /// </summary>
        public bool UseSpecificProxyIsChecked
        {
            get
            {
                return _UseSpecificProxyIsChecked;
            }
            set
            {
                if (_UseSpecificProxyIsChecked != value)
                {
                    _UseSpecificProxyIsChecked = value;
                    RaisePropertyChanged(() => this.UseSpecificProxyIsChecked);
                    SetOptionsSetting(UserDataTableColumns.UseSpecificProxyIsChecked, this.UseSpecificProxyIsChecked);
                }
            }
        }

        /// <summary>
        /// is DisplayDesktopMessages.
        /// </summary>
        public bool DisplayDesktopMessages
        {
            get
            {
                return _DisplayDesktopMessages;
            }
            set
            {
                if (_DisplayDesktopMessages != value)
                {
                    _DisplayDesktopMessages = value;
                    RaisePropertyChanged(() => this.DisplayDesktopMessages);
                    SetOptionsSetting(UserDataTableColumns.DisplayDesktopMessages, this.DisplayDesktopMessages);
                }
            }
        }

        /// <summary>
        /// is InternetFilesDelete.
        /// </summary>
        public bool InternetFilesDelete
        {
            get
            {
                return _InternetFilesDelete;
            }
            set
            {
                if (_InternetFilesDelete != value)
                {
                    _InternetFilesDelete = value;
                    RaisePropertyChanged(() => this.InternetFilesDelete);
                    SetOptionsSetting(UserDataTableColumns.InternetFilesDelete, this.InternetFilesDelete);
                }
            }
        }

        /// <summary>
        /// is InternetFilesIncinerate.
        /// </summary>
        public bool InternetFilesIncinerate
        {
            get
            {
                return _InternetFilesIncinerate;
            }
            set
            {
                if (_InternetFilesIncinerate != value)
                {
                    _InternetFilesIncinerate = value;
                    RaisePropertyChanged(() => this.InternetFilesIncinerate);
                    SetOptionsSetting(UserDataTableColumns.InternetFilesIncinerate, this.InternetFilesIncinerate);
                }
            }
        }
        
        /// <summary>
        /// is AutoExcludeRegistry.
        /// </summary>
        public bool AutoExcludeRegistry
        {
            get
            {
                return _AutoExcludeRegistry;
            }
            set
            {
                if (_AutoExcludeRegistry != value)
                {
                    _AutoExcludeRegistry = value;
                    RaisePropertyChanged(() => this.AutoExcludeRegistry);
                    SetOptionsSetting(UserDataTableColumns.AutoExcludeRegistry, this.AutoExcludeRegistry);
                }
            }
        }

        /// <summary>
        /// is InternetWarningMessage.
        /// </summary>
        public bool InternetWarningMessage
        {
            // Kept only in memory. Its setter writes nothing to storage, and no load assigns it.
            get
            {
                return _InternetWarningMessage;
            }
            set
            {
                if (_InternetWarningMessage != value)
                {
                    _InternetWarningMessage = value;
                    RaisePropertyChanged(() => this.InternetWarningMessage);
                }
            }
        }

        /// <summary>
        /// is InternetCleanerHideUntil.
        /// </summary>
        public string InternetCleanerHideUntil
        {
            // Filled by SetToolTime with a formatted date or the no-end text; it keeps its last
            // value when a hide has expired.
            get
            {
                return _InternetCleanerHideUntil;
            }
            set
            {
                _InternetCleanerHideUntil = value;
                RaisePropertyChanged(() => this.InternetCleanerHideUntil);
            }
        }

        /// <summary>
        /// is InternetCleanerBorder.
        /// </summary>
        public bool InternetCleanerBorder
        {
            // Backed by _InternetBorder; true while the internet cleaner tool is hidden.
            get
            {
                return _InternetBorder;
            }
            set
            {
                _InternetBorder = value;
                RaisePropertyChanged(() => this.InternetCleanerBorder);
            }
        }

        /// <summary>
        /// is WindowsCleanerHideUntil.
        /// </summary>
        public string WindowsCleanerHideUntil
        {
            // Formatted expiry text for the Windows cleaner tool.
            get
            {
                return _WindowsCleanerHideUntil;
            }
            set
            {
                _WindowsCleanerHideUntil = value;
                RaisePropertyChanged(() => this.WindowsCleanerHideUntil);
            }
        }

        /// <summary>
        /// is WindowsCleanerBorder.
        /// </summary>
        public bool WindowsCleanerBorder
        {
            // Backed by _WindowsBorder.
            get
            {
                return _WindowsBorder;
            }
            set
            {
                _WindowsBorder = value;
                RaisePropertyChanged(() => this.WindowsCleanerBorder);
            }
        }

        /// <summary>
        /// is RegCleanerHideUntil.
        /// </summary>
        public string RegCleanerHideUntil
        {
            get
            {
                return _RegCleanerHideUntil;
            }
            set
            {
                _RegCleanerHideUntil = value;
                RaisePropertyChanged(() => this.RegCleanerHideUntil);
            }
        }

        /// <summary>
        /// is RegCleanerBorder.
        /// </summary>
        public bool RegCleanerBorder
        {
            // Backed by _RegBorder, for the registry repair tool.
            get
            {
                return _RegBorder;
            }
            set
            {
                _RegBorder = value;
                RaisePropertyChanged(() => this.RegCleanerBorder);
            }
        }

        /// <summary>
        /// is DiskDefragHideUntil.
        /// </summary>
        public string DiskDefragHideUntil
        {
            get
            {
                return _DiskDefragHideUntil;
            }
            set
            {
                _DiskDefragHideUntil = value;
                RaisePropertyChanged(() => this.DiskDefragHideUntil);
            }
        }

        /// <summary>
        /// is DiskDefragBorder.
        /// </summary>
        public bool DiskDefragBorder
        {
            get
            {
                return _DiskDefragBorder;
            }
            set
            {
                _DiskDefragBorder = value;
                RaisePropertyChanged(() => this.DiskDefragBorder);
            }
        }

        /// <summary>
        /// is MemoryMechanicHideUntil.
        /// </summary>
        public string MemoryMechanicHideUntil
        {
            get
            {
                return _MemoryMechanicHideUntil;
            }
            set
            {
                _MemoryMechanicHideUntil = value;
                RaisePropertyChanged(() => this.MemoryMechanicHideUntil);
            }
        }

        /// <summary>
        /// is InstallMKBorder.
        /// </summary>
        public bool InstallMKBorder
        {
            // Hide flag for the MirrorMechanic tool, paired with InstallMKHideUntil.
            get
            {
                return _InstallMKBorder;
            }
            set
            {
                _InstallMKBorder = value;
                RaisePropertyChanged(() => this.InstallMKBorder);
            }
        }

        /// <summary>
        /// is MemoryMechanicBorder.
        /// </summary>
        public bool MemoryMechanicBorder
        {
            get
            {
                return _MemoryMechanicBorder;
            }
            set
            {
                _MemoryMechanicBorder = value;
                RaisePropertyChanged(() => this.MemoryMechanicBorder);
            }
        }


        /// <summary>
        /// is NetBoosterHideUntil.
        /// </summary>
        public string NetBoosterHideUntil
        {
            get
            {
                return _NetBoosterHideUntil;
            }
            set
            {
                _NetBoosterHideUntil = value;
                RaisePropertyChanged(() => this.NetBoosterHideUntil);
            }
        }

        /// <summary>
        /// is NetBoosterBorder.
        /// </summary>
        public bool NetBoosterBorder
        {
            get
            {
                return _NetBoosterBorder;
            }
            set
            {
                _NetBoosterBorder = value;
                RaisePropertyChanged(() => this.NetBoosterBorder);
            }
        }

        /// <summary>
        /// is StartupOptimizerUntil.
        /// </summary>
        public string StartupOptimizerUntil
        {
            // Paired with StartupOptimizerIssuenBorder for the startup program optimization tool.
            get
            {
                return _StartupOptimizerUntil;
            }
            set
            {
                _StartupOptimizerUntil = value;
                RaisePropertyChanged(() => this.StartupOptimizerUntil);
            }
        }

        /// <summary>
        /// is WhiteLabelSectionVisible.
        /// </summary>
        public bool WhiteLabelSectionVisible
        {
            // Backed by _IsWhiteLabelUI. OnViewLoadedEvent sets it to false on every load.
            get
            {
                return _IsWhiteLabelUI;
            }
            set
            {
                _IsWhiteLabelUI = value;
                RaisePropertyChanged(() => this.WhiteLabelSectionVisible);
            }
        }

        /// <summary>
        /// is StartupOptimizerIssuenBorder.
        /// </summary>
        public bool StartupOptimizerIssuenBorder
        {
            get
            {
                return _StartupOptimizerIssuenBorder;
            }
            set
            {
                _StartupOptimizerIssuenBorder = value;
                RaisePropertyChanged(() => this.StartupOptimizerIssuenBorder);
            }
        }

        /// <summary>
        /// is StartupOptimizerRecommendationHideUntil.
        /// </summary>
        public string StartupOptimizerRecommendationHideUntil
        {
            get
            {
                return _StartupOptimizerRecommendationHideUntil;
            }
            set
            {
                _StartupOptimizerRecommendationHideUntil = value;
                RaisePropertyChanged(() => this.StartupOptimizerRecommendationHideUntil);
            }
        }

        /// <summary>
        /// is StartupOptimizerRecommendationBorder.
        /// </summary>
        public bool StartupOptimizerRecommendationBorder
        {
            // Used for the background startup optimization entry, whose hide dialog is titled with
            // its display name.
            get
            {
                return _StartupOptimizerRecommendationBorder;
            }
            set
            {
                _StartupOptimizerRecommendationBorder = value;
                RaisePropertyChanged(() => this.StartupOptimizerRecommendationBorder);
            }
        }

        /// <summary>
        /// is SecurityOptimizerHideUntil.
        /// </summary>
        public string SecurityOptimizerHideUntil
        {
            get
            {
                return _SecurityOptimizerHideUntil;
            }
            set
            {
                _SecurityOptimizerHideUntil = value;
                RaisePropertyChanged(() => this.SecurityOptimizerHideUntil);
            }
        }

        /// <summary>
        /// is SecurityOptimizerBorder.
        /// </summary>
        public bool SecurityOptimizerBorder
        {
            get
            {
                return _SecurityOptimizerBorder;
            }
            set
            {
                _SecurityOptimizerBorder = value;
                RaisePropertyChanged(() => this.SecurityOptimizerBorder);
            }
        }

        /// <summary>
        /// is RepairConnectionHideUntil.
        /// </summary>
        public string RepairConnectionHideUntil
        {
            get
            {
                return _RepairConnectionHideUntil;
            }
            set
            {
                _RepairConnectionHideUntil = value;
                RaisePropertyChanged(() => this.RepairConnectionHideUntil);
            }
        }

        /// <summary>
        /// is RepairConnectionBorder.
        /// </summary>
        public bool RepairConnectionBorder
        {
            get
            {
                return _RepairConnectionBorder;
            }
            set
            {
                _RepairConnectionBorder = value;
                RaisePropertyChanged(() => this.RepairConnectionBorder);
            }
        }

        /// <summary>
        /// is PrivacyShieldHideUntil.
        /// </summary>
        public string PrivacyShieldHideUntil
        {
            get
            {
                return _PrivacyShieldHideUntil;
            }
            set
            {
                _PrivacyShieldHideUntil = value;
                RaisePropertyChanged(() => this.PrivacyShieldHideUntil);
            }
        }

        /// <summary>
        /// is PrivacyShieldBorder.
        /// </summary>
        public bool PrivacyShieldBorder
        {
            get
            {
                return _PrivacyShieldBorder;
            }
            set
            {
                _PrivacyShieldBorder = value;
                RaisePropertyChanged(() => this.PrivacyShieldBorder);
            }
        }

        /// <summary>
        /// is StoredPasswordsBorder.
        /// </summary>
        public bool StoredPasswordsBorder
        {
            get
            {
                return _StoredPasswordsBorder;
            }
            set
            {
                _StoredPasswordsBorder = value;
                RaisePropertyChanged(() => this.StoredPasswordsBorder);
            }
        }

        /// <summary>
        /// is StoredPasswordsHideUntil.
        /// </summary>
        public string StoredPasswordsHideUntil
        {
            get
            {
                return _StoredPasswordsHideUntil;
            }
            set
            {
                _StoredPasswordsHideUntil = value;
                RaisePropertyChanged(() => this.StoredPasswordsHideUntil);
            }
        }

        /// <summary>
        /// is ActiveCareHideUntil.
        /// </summary>
        public string ActiveCareHideUntil
        {
            get
            {
                return _ActiveCareHideUntil;
            }
            set
            {
                _ActiveCareHideUntil = value;
                RaisePropertyChanged(() => this.ActiveCareHideUntil);
            }
        }

        /// <summary>
        /// is ActiveCareBorder.
        /// </summary>
        public bool ActiveCareBorder
        {
            get
            {
                return _ActiveCareBorder;
            }
            set
            {
                _ActiveCareBorder = value;
                RaisePropertyChanged(() => this.ActiveCareBorder);
            }
        }

        /// <summary>
        /// is OptiCareHideUntil.
        /// </summary>
        public string OptiCareHideUntil
        {
            // Paired with OptiCoreBorder for the OptiCore tool.
            get
            {
                return _OptiCareHideUntil;
            }
            set
            {
                _OptiCareHideUntil = value;
                RaisePropertyChanged(() => this.OptiCareHideUntil);
            }
        }

        /// <summary>
        /// is OptiCoreBorder.
        /// </summary>
        public bool OptiCoreBorder
        {
            get
            {
                return _OptiCoreBorder;
            }
            set
            {
                _OptiCoreBorder = value;
                RaisePropertyChanged(() => this.OptiCoreBorder);
            }
        }

        /// <summary>
        /// is UninstallConflictingAV.
        /// </summary>
        public bool UninstallConflictingAV
        {
            // Hide flag for tool 543, set by SetToolTime and ReadHPTToolHideStatus in the same way
            // as the Border properties.
            get
            {
                return _UninstallConflictingAV;
            }
            set
            {
                _UninstallConflictingAV = value;
                RaisePropertyChanged(() => this.UninstallConflictingAV);
            }
        }

        /// <summary>
        /// is UninstallConflictingAVHideUntil.
        /// </summary>
        public string UninstallConflictingAVHideUntil
        {
            get
            {
                return _UninstallConflictingAVHideUntil;
            }
            set
            {
                _UninstallConflictingAVHideUntil = value;
                RaisePropertyChanged(() => this.UninstallConflictingAVHideUntil);
            }
        }

        /// <summary>
        /// is DefsOutOfDateDetectedBorder.
        /// </summary>
        public bool DefsOutOfDateDetectedBorder
        {
            get
            {
                return _DefsOutOfDateDetectedBorder;
            }
            set
            {
                _DefsOutOfDateDetectedBorder = value;
                RaisePropertyChanged(() => this.DefsOutOfDateDetectedBorder);
            }
        }

        /// <summary>
        /// is DefsOutOfDateDetectedHideUntil.
        /// </summary>
        public string DefsOutOfDateDetectedHideUntil
        {
            get
            {
                return _DefsOutOfDateDetectedHideUntil;
            }
            set
            {
                _DefsOutOfDateDetectedHideUntil = value;
                RaisePropertyChanged(() => this.DefsOutOfDateDetectedHideUntil);
            }
        }

        /// <summary>
        /// is PremiumNoAVDetectedBorder.
        /// </summary>
        public bool PremiumNoAVDetectedBorder
        {
            get
            {
                return _PremiumNoAVDetectedBorder;
            }
            set
            {
                _PremiumNoAVDetectedBorder = value;
                RaisePropertyChanged(() => this.PremiumNoAVDetectedBorder);
            }
        }

        /// <summary>
        /// is PremiumNoAVDetectedHideUntil.
        /// </summary>
        public string PremiumNoAVDetectedHideUntil
        {
            get
            {
                return _PremiumNoAVDetectedHideUntil;
            }
            set
            {
                _PremiumNoAVDetectedHideUntil = value;
                RaisePropertyChanged(() => this.PremiumNoAVDetectedHideUntil);
            }
        }

        /// <summary>
        /// is InstallSystemShieldBorder.
        /// </summary>
        public bool InstallSystemShieldBorder
        {
            get
            {
                return _InstallSystemShieldBorder;
            }
            set
            {
                _InstallSystemShieldBorder = value;
                RaisePropertyChanged(() => this.InstallSystemShieldBorder);
            }
        }

        /// <summary>
        /// is InstallSystemShieldHideUntil.
        /// </summary>
        public string InstallSystemShieldHideUntil
        {
            get
            {
                return _InstallSystemShieldHideUntil;
            }
            set
            {
                _InstallSystemShieldHideUntil = value;
                RaisePropertyChanged(() => this.InstallSystemShieldHideUntil);
            }
        }

        /// <summary>
        /// is RAMJetHideUntil.
        /// </summary>
        public string RAMJetHideUntil
        {
            get
            {
                return _RAMJetHideUntil;
            }
            set
            {
                _RAMJetHideUntil = value;
                RaisePropertyChanged(() => this.RAMJetHideUntil);
            }
        }

        /// <summary>
        /// is RAMJetBorder.
        /// </summary>
        public bool RAMJetBorder
        {
            get
            {
                return _RAMJetBorder;
            }
            set
            {
                _RAMJetBorder = value;
                RaisePropertyChanged(() => this.RAMJetBorder);
            }
        }

        /// <summary>
        /// is HideDialogTitle.
        /// </summary>
        public string HideDialogTitle
        {
            // Set by ProcessChangeClick each time the dialog opens, from the tool model or a
            // fallback resource.
            get
            {
                return _HideDialogTitle;
            }
            set
            {
                _HideDialogTitle = value;
                RaisePropertyChanged(() => this.HideDialogTitle);
            }
        }

        /// <summary>
        /// is SecurityOptimizerVisibility.
        /// </summary>
        public Visibility SecurityOptimizerVisibility
        {
            get
            {
                return _SecurityOptimizerVisibility;
            }

            set
            {
                // Visibility setters raise PropertyChanged only on a real change.
                if (_SecurityOptimizerVisibility != value)
                {
                    _SecurityOptimizerVisibility = value;
                    RaisePropertyChanged(() => this.SecurityOptimizerVisibility);
                }
            }
        }

        /// <summary>
        /// is ACVisibility.
        /// </summary>
        public Visibility ACVisibility
        {
            get
            {
                return _ACVisibility;
            }

            set
            {
                if (_ACVisibility != value)
                {
                    _ACVisibility = value;
                    RaisePropertyChanged(() => this.ACVisibility);
                }
            }
        }

        /// <summary>
        /// is PCCleanupVisibility.
        /// </summary>
        public Visibility PCCleanupVisibility
        {
            get
            {
                return _PCCleanupVisibility;
            }

            set
            {
                if (_PCCleanupVisibility != value)
                {
                    _PCCleanupVisibility = value;
                    RaisePropertyChanged(() => this.PCCleanupVisibility);
                }
            }
        }

        /// <summary>
        /// is GeneralSettingsVisibility.
        /// </summary>
        public Visibility GeneralSettingsVisibility
        {
            get
            {
                return _GeneralSettingsVisibility;
            }

            set
            {
                if (_GeneralSettingsVisibility != value)
                {
                    _GeneralSettingsVisibility = value;
                    RaisePropertyChanged(() => this.GeneralSettingsVisibility);
                }
            }
        }

        /// <summary>
        /// is SSSettingsVisibility.
        /// </summary>
        public Visibility SSSettingsVisibility
        {
            // Starts collapsed, and no method here assigns it.
            get
            {
                return _SSSettingsVisibility;
            }

            set
            {
                if (_SSSettingsVisibility != value)
                {
                    _SSSettingsVisibility = value;
                    RaisePropertyChanged(() => this.SSSettingsVisibility);
                }
            }
        }

        /// <summary>
        /// Replaced as a whole by ReadRegistryExclusions; the view refreshes when it receives the
        /// new reference.
        /// </summary>
        public List<KeyValuePair<string, string>> RegistryExcluded
        {
            get
            {
                return _ExcludedFormateted;
            }
            set
            {
                _ExcludedFormateted = value;
                RaisePropertyChanged(() => this.RegistryExcluded);
            }
        }

        /// <summary>
        /// is InternetExcluded.
        /// </summary>
        public List<KeyValuePair<string, string>> InternetExcluded
        {
            // Backed by _Internetcleanerintake and replaced as a whole by ReadInternetExclusions.
            get
            {
                return _Internetcleanerintake;
            }

            set
            {
                _Internetcleanerintake = value;
                RaisePropertyChanged(() => this.InternetExcluded);
            }
        }

        /// <summary>
        /// Bound to the selected row; RemoveRegistryClick reads its Key.
        /// </summary>
        public KeyValuePair<string, string> SelectedRegistry
        {
            get
            {
                return _SelectedRegistry;
            }

            set
            {
                _SelectedRegistry = value;
                RaisePropertyChanged(() => this.SelectedRegistry);
            }
        }

        /// <summary>
        /// Bound to the selected row; RemoveInternetClick reads its Key.
        /// </summary>
        public KeyValuePair<string, string> SelectedInternet
        {
            get
            {
                return _SelectedInternet;
            }

            set
            {
                _SelectedInternet = value;
                RaisePropertyChanged(() => this.SelectedInternet);
            }
        }

        /// <summary>
        /// Set from the entitlement on each load and forced true for the system shield tool id. It
        /// also decides whether SSSettingsSelectedEvent is published after loading.
        /// </summary>
        public bool IsSystemShield
        {
            get
            {
                return _IsSystemShield;
            }

            set
            {
                _IsSystemShield = value;
                RaisePropertyChanged(() => this.IsSystemShield);
            }
        }

        /// <summary>
        /// is InstallPrivacyGuardianBorder.
        /// </summary>
        public bool InstallPrivacyGuardianBorder
        {
            get
            {
                return _InstallPrivacyGuardianBorder;
            }
            set
            {
                _InstallPrivacyGuardianBorder = value;
                RaisePropertyChanged(() => this.InstallPrivacyGuardianBorder);
            }
        }

        /// <summary>
        /// is InstallPrivacyGuardianHideUntil.
        /// </summary>
        public string InstallPrivacyGuardianHideUntil
        {
            get
            {
                return _InstallPrivacyGuardianHideUntil;
            }
            set
            {
                _InstallPrivacyGuardianHideUntil = value;
                RaisePropertyChanged(() => this.InstallPrivacyGuardianHideUntil);
            }
        }

        /// <summary>
        /// is InstallMKHideUntil.
        /// </summary>
        public string InstallMKHideUntil
        {
            get
            {
                return _InstallMKHideUntil;
            }
            set
            {
                _InstallMKHideUntil = value;
                RaisePropertyChanged(() => this.InstallMKHideUntil);
            }
        }


        /// <summary>
        /// is IsRegistryCleanup.
        /// </summary>
        public bool IsRegistryCleanup
        {
            // Replaced with EntitlementController.IsRegistryCleanup at the start of each settings
            // load.
            get
            {
                return _IsRegistryCleanup;
            }
            set
            {
                _IsRegistryCleanup = value;
                RaisePropertyChanged(() => this.IsRegistryCleanup);
            }
        }
        #endregion

        /// <summary>
        /// Row model for the junk pattern list, with plain auto-properties and no change
        /// notification. An edited pattern shows in the list only because the table is read again
        /// into new objects.
        /// </summary>
        public class JunkFilePattern
        {
            public string Pattern { get; set; }
            public string Description { get; set; }
            public bool IsSelected { get; set; }
        }
    }
}
