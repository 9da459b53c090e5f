/*
 * Runs the real-time status screen: the constructor collects shared state and calls InitLiveBoost,
 * which subscribes to the tab-selected, menu-selected and app-close events and creates the
 * commands. When the tab is selected, OnViewLoadedEvent checks entitlement and picks a tab. It
 * then restarts the governor through StartGovernor, fills the member data through Initialize, and
 * for the live-tune id starts a four-second timer. Each tick, LBUIUpdateElapsed pauses the timer,
 * refreshes processor data under processorInfolock and starts it again. OnLBExitEvent stops the
 * timer when another menu item is chosen. The isProcessorInfoUpdating flag keeps Initialize and
 * the tick handler from running their refresh at the same time.
 */
namespace SM.LiveBoost
{
    using talnenia.Common;
    using talnenia.Controller;
    using talnenia.Controller.SQLite;
    using talnenia.Infrastructure;
    using SM.LiveBoost.Interop;
    using talnenia.Resources.Resources;
    using talnenia.SDK.Interop;
    using talnenia.SDKModels;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Logging;
    using Microsoft.Practices.Prism.ViewModel;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Management;
    using System.Runtime.ExceptionServices;
    using System.Security;
    using System.Threading;
    using System.Timers;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Shapes;
    using System.Windows.Threading;

    [Export(typeof(RealTimeStatusViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class RealTimeStatusViewModel : NotificationObject
    {
        #region Variables Declaration

        // Tool ids passed with the view events
        private const int AcceleWriteToolId = 11;
        /// <summary>
        /// OnViewLoadedEvent compares its toolId with these ids: 11 selects tab index 3, and only 5
        /// starts the refresh timer.
        /// </summary>
        private const int LiveTuneToolId = 5;

        // Constants 
        private int cpuNoOfLogicalProc;

        // Game List dictionary
        private Dictionary<string, List<string>> gameListDictionary;

        // Exe List dictionary
        private Dictionary<int, string> exeListDictionary;

        // Timer 
        private System.Timers.Timer lbTimer;

        // True while the live-tune screen wants the timer running; the tick handler restarts the
        // timer only while this is set.
        private volatile bool isLiveTuneTimerActive;
        /// <summary>
        /// Taken from SDKModel.Tools in the constructor with a direct cast, so an entry of another
        /// type throws there.
        /// </summary>
        private AcceleWriteToolModel acceleWriteMemberModel;
        private IEventAggregator eventAggregator;

        public bool isAcceleWriteDriverInstalled;
        private AppMessanger msgClient;
        /// <summary>
        /// Set true once the governor has been started from OnViewLoadedEvent; after that, a
        /// repeated live-tune selection skips the governor restart and the data initialization.
        /// </summary>
        private bool timerContinue;
        /// <summary>
        /// While this is false, OnViewLoadedEvent continues only if ApplyEntitlement returns true.
        /// </summary>
        private bool isLiveboostDataInitialized;
        private object processorInfolock;
        /// <summary>
        /// True while Initialize or the tick handler is collecting processor data; a second caller
        /// that sees it returns at once instead of waiting on processorInfolock.
        /// </summary>
        private bool isProcessorInfoUpdating;
        /// <summary>
        /// Starts true and is set false in StartGovernor just before the governor is started
        /// because it was not running.
        /// </summary>
        private bool keepRunningLiveboostUI;
        /// <summary>
        /// StartGovernor holds this false from its start until the saved peak-performance choice
        /// has been read or stored.
        /// </summary>
        private bool obStatusChanged;
        /// <summary>
        /// Its positions line up with PowerSenseListSelectedIndex, which Initialize reads back from
        /// the user settings table.
        /// </summary>
        private List<string> PowerSenseProfileNames;
        private PowerProfileManager powerProfileManager;
        private ObservableCollection<PowerProfile> powerProfiles;

        #endregion

        public ICommand OptiCoreCommand { get; set; }

        public ICommand PowerSenseCommand { get; set; }

        public ICommand ConfigPowerSenseCommand { get; set; }

        public ICommand ConfigOptiCoreCommand { get; set; }

        public ICommand RamJetCommand { get; set; }

        public ICommand AcceleWriteCommand { get; set; }

        public ICommand AcceleWriteInstallCommand { get; set; }

        public ICommand AutoSwitchDisplayCommand { get; set; }

        public ICommand DetailDisplayCommand { get; set; }

        public ICommand DisplayManagePowerScenseCommand { get; set; }

        public ICommand DisplayRealTimeStatusCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the RealTimeStatusViewModel class.
        /// </summary>
        [ImportingConstructor]
        public RealTimeStatusViewModel(IEventAggregator eventAggregator)
        {
            // Initializing the Constants 
            this.cpuNoOfLogicalProc = System.Environment.ProcessorCount;
            this.gameListDictionary = new Dictionary<string, List<string>>();

            this.exeListDictionary = new Dictionary<int, string>();
            
            // Cast from the shared SDK tool table; a missing or differently typed entry throws
            // here, before any event is subscribed.
            acceleWriteMemberModel = (AcceleWriteToolModel)SDKModel.Tools[ToolEnum.AcceleWrite];
            this.msgClient = AppMessanger.Instance;
            this.processorInfolock = new object();
            this.keepRunningLiveboostUI = true;

            this.PowerProfileManager = new PowerProfileManager();
            this.ManagePowerSenseModeList = new ObservableCollection<PowerProfile>();

            // Must be assigned before InitLiveBoost, which subscribes through this field.
            this.eventAggregator = eventAggregator;
            InitLiveBoost();
        }

        #region LiveTune Initializer

        /// <summary>
        /// Function that subscribes to the events and creates the commands 
        /// </summary>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void InitLiveBoost()
        {
            // All setup shares one try block, so an exception partway through leaves the later
            // commands null; it is only logged.
            try
            {
                // Selecting the real-time tab, choosing a menu item and closing the application
                // reach OnViewLoadedEvent, OnLBExitEvent and OnAppCloseEvent.
                this.eventAggregator.GetEvent<LBRealTimeSelectedEvent>().Subscribe(OnViewLoadedEvent);
                this.eventAggregator.GetEvent<MenuSelectedEvent>().Subscribe(OnLBExitEvent);
                this.eventAggregator.GetEvent<AppCloseEvent>().Subscribe(OnAppCloseEvent);

                this.IsAutoSwitchVisible = false;
                this.AutoSwitchVisibility = Visibility.Collapsed;

                this.OptiCoreCommand = new DelegateCommand(this.OptiCoreClick);
                this.PowerSenseCommand = new DelegateCommand(this.PowerSenseClick);
                this.RamJetCommand = new DelegateCommand(this.ConfigRamJetClick);
                this.AcceleWriteCommand = new DelegateCommand(this.ConfigAcceleWriteClick);
                this.AcceleWriteInstallCommand = new DelegateCommand(this.AcceleWriteInstallClick);
                this.AutoSwitchDisplayCommand = new DelegateCommand(this.AutoSwitchDisplayClick);
                this.IsDetailVisible = false;
                this.DetailDisplayCommand = new DelegateCommand(this.DetailDisplayClick);
                this.DisplayManagePowerScenseCommand = new DelegateCommand(this.DisplayManagePowerSenseClick);
                this.DisplayRealTimeStatusCommand = new DelegateCommand(this.DisplayRealTimeStatusClick);

                // Start values for the clicked-core counts: one physical core and every logical
                // processor reported by Environment.ProcessorCount.
                this.TotalNoOfCpuCoresClicked = 1;
                this.TotalNoOfLogicalCoresClicked = this.cpuNoOfLogicalProc;
                this.CPUShapes = new ObservableCollection<Shape>();

                // The empty first entry holds index 0, which Initialize treats as automatic
                // switching rather than a named profile.
                this.PowerSenseProfileNames = new List<string>
                {
                    string.Empty,
                    Resources.Ultra_Performance_Gaming,
                    Resources.Ultra_Performance_M_V_Production,
                    Resources.Ultra_Performance_Graphics_3D_CADDesign,
                    Resources.Ultra_Performance_Programming,
                    Resources.Endurance_Maximize_Battery,
                    Resources.Balanced_Office_Productivity,
                    Resources.Balanced_Web_Browsing
                };

                // The result is ignored here; OnViewLoadedEvent calls ApplyEntitlement again and
                // stops on false while the data is not yet initialized.
                ApplyEntitlement();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void StartGovernor()
        {
            // The governor is stopped and its process killed before installing, so the install and
            // start always begin from a stopped state.
            try
            {
                this.obStatusChanged = false;
                GovernorNativeMethods.StopGovernor();

                CommonUtil.KillProcess(SMCommon.SMConstants.GovernorProcessName);

                string governorPath = null;

                // The DLL matches the bitness of the running process, not of the operating system,
                // so a 32-bit build on 64-bit Windows loads the Win32 DLL.
                if (Environment.Is64BitProcess)
                {
                    governorPath = AppDomain.CurrentDomain.BaseDirectory + LBConstants.EsGovernor_x64_Dll;
                }
                else
                {
                    governorPath = AppDomain.CurrentDomain.BaseDirectory + LBConstants.EsGovernor_Win32_Dll;
                }

                bool isGovInstalled = GovernorNativeMethods.InstallGovernor(governorPath, false);

                if (isGovInstalled)
                {
                    // The governor is started only when the install succeeds and it is not already
                    // running.
                    if (!GovernorNativeMethods.IsGovernorRunning())
                    {
                        this.keepRunningLiveboostUI = false;
                        GovernorNativeMethods.StartGovernor();
                    }
                }

                // The governor's current booster state becomes the default that the second block
                // either overrides or saves.
                PeakPerformance = GovernorNativeMethods.IsEnergyBoosterEnabled();
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }

            // This block runs even if the first one threw, so the saved choice is still applied.
            try
            {
                string value = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.PeakPerformance);

                // Example: a stored "False" sets PeakPerformance to false; an empty or missing
                // value stores the current state instead. Any other text makes bool.Parse throw;
                // the exception is logged and obStatusChanged stays false.
                if (!string.IsNullOrEmpty(value))
                {
                    this.PeakPerformance = bool.Parse(value);
                }
                else
                {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.PeakPerformance, PeakPerformance.ToString(), true);
                }

                this.obStatusChanged = true;
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }
        }

        #endregion

        /// <summary>
        /// Function that loads on the LiveTune initial loading 
        /// </summary>
        /// <param name="toolId">Id of the selected tool</param>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void OnViewLoadedEvent(int toolId)
        {
            // The && short-circuits, so ApplyEntitlement is called only while the data is not
            // initialized, and a false result ends the handler with no tab change and no timer.
            if (this.isLiveboostDataInitialized == false && !ApplyEntitlement())
            {
                return;
            }

            if (toolId == AcceleWriteToolId)
            {
                this.TabSelectedIndex = 3;
            }
            else
            {
                this.TabSelectedIndex = 0;
            }

            // Example: the first live-tune selection (5, timerContinue false) starts the governor
            // and sets the flag, and later live-tune selections skip this block. The AcceleWrite
            // id 11 enters the block every time.
            if (toolId != LiveTuneToolId || !this.timerContinue)
            {
                this.StartGovernor();
                this.timerContinue = true;
                // The full data load runs only while gameListDictionary has no entries.
                if (this.gameListDictionary.Count <= 0)
                {
                    this.Initialize();
                }
            }

            // LiveBoost should only run when the user deliberately tap on it. 
            if (toolId == LiveTuneToolId)
            {
                try
                {
                    this.isLiveTuneTimerActive = true;

                    // Start the Timer 
                    if (this.lbTimer != null)
                    {
                        // The timer kept after OnLBExitEvent stopped it is restarted here instead
                        // of being created again.
                        this.lbTimer.Start();
                    }
                    else
                    {
                        // 4000 ms gives the four-second refresh; setting Enabled below starts it.
                        this.lbTimer = new System.Timers.Timer(4000);
                        this.lbTimer.Elapsed += this.LBUIUpdateElapsed;
                        this.lbTimer.AutoReset = true;

                        // If AutoReset is true, an Elapsed event will be raised every Interval (in milliseconds) interval; otherwise, only once. true if the Timer should raise the Elapsed event each time Interval elapses; false if it should raise the Elapsed event only the first time Interval elapses after the Start method is called. The default is true.
                        this.lbTimer.Enabled = true;

                        // Enabled: Gets or sets a value indicating whether the Timer should raise the Elapsed event. true if the Timer should raise the Elapsed event; otherwise, false. The default is false.
                    }
                }
                catch (Exception ex)
                {
                    Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
                }
            }
        }

        /// <summary>
        /// Function that initializes the whole member data 
        /// </summary>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void Initialize()
        {
            try
            {
                // A refresh already running from the timer makes Initialize return without loading
                // anything.
                if (this.isProcessorInfoUpdating)
                {
                    return;
                }

                this.isProcessorInfoUpdating = true;

                try
                {
                    lock (this.processorInfolock)
                    {
                        // initializes the whole member functions of liveboost
                        this.CalculateCPUWidth();
                        this.PreparePowerSenseList();
                        this.GetProcessorName();

                        // SetProcessorActivity is queued on the UI thread and may run after the lock
                        // has been released.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => this.SetProcessorActivity()));

                        this.GetDriveInfo();
                        this.RetrieveProcessorInfo();
                    }
                }
                finally
                {
                    this.isProcessorInfoUpdating = false;
                }

                this.NumberOfCores = this.cpuNoOfLogicalProc;
                // Proc1Activity is reset on the UI thread at background priority, behind the work
                // already queued.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => this.Proc1Activity = 0));

                this.SetEnergySaverIdelTimeOut(0);
                string inidexValue = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.PowerSenseIndex);

                int index = 0;

                // Example: a stored "3" gives index 3 and turns auto switch off, while "0", an
                // empty value or non-numeric text gives index 0 and turns it on.
                this.IsAutoSwitchPowerSense = !int.TryParse(inidexValue, out index) || index == 0;

                //// Trigger the UI 
                this.PowerSenseListSelectedIndex = index;
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Event for the LiveTune timer Elapsed  
        /// </summary>
        /// <param name="sender">object that stores the sender </param>
        /// <param name="e">Object that stores the Event Args passed </param>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void LBUIUpdateElapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, because the timer is given no
            // synchronizing object.
            try
            {
                if (this.isProcessorInfoUpdating)
                {
                    return;
                }

                this.isProcessorInfoUpdating = true;

                // The timer is stopped while the data is collected, so a slow
                // RetrieveProcessorInfo call can't cause ticks to pile up; the next tick comes
                // four seconds after it finishes.
                this.lbTimer.Stop();
                try
                {
                    lock (this.processorInfolock)
                    {
                        // Get the CPU Utilization and RAM information 
                        this.RetrieveProcessorInfo();
                    }
                }
                finally
                {
                    if (this.isLiveTuneTimerActive)
                    {
                        this.lbTimer.Start();
                    }

                    this.isProcessorInfoUpdating = false;
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Event for the LiveTune Exit 
        /// </summary>
        /// <param name="toolId">Id of the selected menu tool</param>
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void OnLBExitEvent(int toolId)
        {
            // The timer is null until the first live-tune selection, and it is only stopped here,
            // not disposed, so OnViewLoadedEvent can restart it.
            this.isLiveTuneTimerActive = false;
            if (this.lbTimer != null)
            {
                this.lbTimer.Stop();
            }
        }
    }
}
