/*
 * Gathers memory, drive and startup-program figures through the tools in SDKModel.Tools and
 * exposes them as change-notifying properties for a status view. A refresh clears every value and
 * then runs memory, storage and startup analysis one after another on thread-pool tasks. It runs
 * automatically on the first IntelliStatusSelectedEvent and again whenever the refresh command
 * fires. Scalar results are assigned straight to properties, while drive items reach DiskItems
 * only through the WPF dispatcher. Startup analysis runs last and ends the in-progress state by
 * hiding the progress grid and re-enabling the refresh button. Two other commands switch the shell
 * to the cleanup view and the memory optimizer view.
 */
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Tools;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using SM.Tools.Wizards.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
namespace SM.Reports.ViewModels
{
    /// <summary>
    /// Exported as one shared instance, so every importer gets the same object, and its figures and
    /// analysis flags persist for the life of the container rather than per view load.
    /// </summary>
    [Export(typeof(PCStatusTabViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PCStatusTabViewModel : NotificationObject
    {
        /// <summary>
        /// Three flags, all false until the first refresh sets them all to true. Nothing in this
        /// class sets them back to false, so OnViewLoadedEvent starts an analysis only once per
        /// instance; after that, only the refresh command starts new runs.
        /// </summary>
        private bool[] _toolsAnalysisStatus;

        /// <summary>
        /// MEF calls this constructor with the wizard view model and the event aggregator. The
        /// commands and the drive collection are created before the subscription, so a refresh
        /// started by the first event finds DiskItems ready to clear. A failure anywhere is logged
        /// and swallowed, and the object is still created with the members after the failing line
        /// left unassigned.
        /// </summary>
        [ImportingConstructor]
        public PCStatusTabViewModel(WizardParentViewModel wizardParentViewModel, IEventAggregator eventAggregator)
        {
            _toolsAnalysisStatus = new bool[3];
            _wizardParentViewModel = wizardParentViewModel;
            try
            {
                this._EventAggregator = eventAggregator;
                TxtPhysicalFreeMemValue = string.Empty;

                // A DelegateCommand built from an Action alone always reports that it can execute,
                // so disabling refresh during a run rests on BtnRefreshStatsEnabled.
                BtnRefreshStatsCommand = new DelegateCommand(BtnRefreshStatsClicked);
                BtnPCCleanUpCommand = new DelegateCommand(BtnPCCleanUpClicked);
                BtnMemOptimizeCommand = new DelegateCommand(BtnMemOptimizeClicked);

                // Created once here; later code only clears it and adds to it, so anything bound
                // to DiskItems keeps seeing the same collection instance.
                DiskItems = new ObservableCollection<LDriveItem>();
                // Every IntelliStatusSelectedEvent reaches OnViewLoadedEvent, which decides from
                // the analysis flags alone whether to refresh.
                eventAggregator.GetEvent<IntelliStatusSelectedEvent>().Subscribe(OnViewLoadedEvent);
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception,
                        Priority.Low, true);
            }
        }

        /// <summary>
        /// Starts a refresh only while all three flags are still false, which holds only before the
        /// first refresh. Example: on the first event, All(b =&gt; !b) is true and the refresh
        /// runs; on the second event the flags are already true, so nothing happens, even if that
        /// first run has not finished.
        /// </summary>
        private void OnViewLoadedEvent(int toolId)
        {
            if (_toolsAnalysisStatus.All(b => !b)) BtnRefreshStatsClicked();
        }

        /// <summary>
        /// Declared async void so it can serve directly as the command's Action; it returns to its
        /// caller at the first await while the analyses continue. Exceptions from the awaited tasks
        /// are rethrown at the awaits and land in the catch below rather than escaping to the
        /// caller.
        /// </summary>
        async private void BtnRefreshStatsClicked()
        {
            try
            {
                // The flags are set before any await, so an event arriving while this run is in
                // progress does not start a second run through OnViewLoadedEvent.
                _toolsAnalysisStatus[0] = true;
                _toolsAnalysisStatus[1] = true;
                _toolsAnalysisStatus[2] = true;
                // Shows the progress grid and disables refresh until the run ends, however it
                // ends (the finally below).
                Grid_AnalysisInProgressVisibility = true;
                BtnRefreshStatsEnabled = false;
                // Clears all figures before analysis so values from the previous run never mix
                // with the new ones. The counters must be zero here because StartupInfoAnalyze
                // builds them with ++ and +=.
                ResetValues();
                // The three analyses are awaited one after another, not in parallel: memory, then
                // storage, then startup. Each runs on a thread-pool thread and catches its own
                // exceptions. The only exception is the counting part of StartupInfoAnalyze, which
                // lies outside its try, so its exceptions come back through the await.
                await Task.Run(() => MemoryInfoAnalyze());
                await Task.Run(() => StorageInfoAnalyze());
                await Task.Run(() => StartupInfoAnalyze());
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception,
                        Priority.Low, true);
            }
            finally
            {
                Grid_AnalysisInProgressVisibility = false;
                BtnRefreshStatsEnabled = true;
            }
        }

        private void BtnPCCleanUpClicked()
        {
            // The wizard is initialised for the Cureit tool first, and only then does the shell
            // switch to the cleanup view, so the view opens on a wizard that is already set up.
            _wizardParentViewModel.Init(ToolEnum.Cureit);
            AppContext.DisplayFullView("UC_ShellItem_CleanupContent");
        }

        private void BtnMemOptimizeClicked()
        {
            // The shell switch is requested first, and then MemoryMechanicSelectedEvent is
            // published with 0 as its payload. Subscribers therefore run after the view change has
            // been requested.
            AppContext.DisplayFullView("Tools_MemoryOptimizer");
            _EventAggregator.GetEvent<MemoryMechanicSelectedEvent>().Publish(0);
        }

        #region properties

        #region Storage

        private ObservableCollection<LDriveItem> _diskItems;

        /// <summary>
        /// Drives found by the last storage analysis. The setter notifies only when a different
        /// collection is assigned. The items themselves are cleared and added through
        /// Dispatcher.BeginInvoke because the analysis runs on a thread-pool thread, while the
        /// bound collection belongs to the UI thread.
        /// </summary>
        public ObservableCollection<LDriveItem> DiskItems
        {
            get { return _diskItems; }
            set
            {
                if (_diskItems != value)
                {
                    _diskItems = value;
                    RaisePropertyChanged(() => DiskItems);
                }
            }
        }
        /// <summary>
        /// RefreshStatsButton Command
        /// </summary>
        public ICommand BtnRefreshStatsCommand { get; set; }
        /// <summary>
        /// PC Cleanup Options button Command
        /// </summary>
        public ICommand BtnPCCleanUpCommand { get; set; }
        /// <summary>
        /// Memory Optimize Button Command
        /// </summary>
        public ICommand BtnMemOptimizeCommand { get; set; }
        public ICommand BtnTotalStartupProgramsCommand { get; set; }
        public ICommand BtnTotalRunningProgramsCommand { get; set; }

        #endregion

        #region Button Visibility

        /// <summary>
        /// Visibility flags for the per-category buttons. The R variants cover running items; the
        /// others cover items that are not running or whose running state is unknown.
        /// StartupInfoAnalyze sets each flag true exactly when its matching count is above zero,
        /// and ResetValues sets all of them false.
        /// </summary>
        public bool Btn_SystemR_Visible
        {
            get { return _btn_SystemR_Visible; }
            set
            {
                if (_btn_SystemR_Visible != value)
                {
                    _btn_SystemR_Visible = value;
                    RaisePropertyChanged(() => Btn_SystemR_Visible);
                }
            }
        }

        /// <summary>
        /// Follows Txt_StCatNecessaryR, which counts running BenignNecessary items.
        /// </summary>
        public bool Btn_NecessaryR_Visible
        {
            get { return _btn_NecessaryR_Visible; }
            set
            {
                if (_btn_NecessaryR_Visible != value)
                {
                    _btn_NecessaryR_Visible = value;
                    RaisePropertyChanged(() => Btn_NecessaryR_Visible);
                }
            }
        }

        /// <summary>
        /// Follows Txt_StCatUnnecessaryR, which counts running items in the TUDCategory.Optional
        /// category.
        /// </summary>
        public bool Btn_UnnecessaryR_Visible
        {
            get { return _btn_UnnecessaryR_Visible; }
            set
            {
                if (_btn_UnnecessaryR_Visible != value)
                {
                    _btn_UnnecessaryR_Visible = value;
                    RaisePropertyChanged(() => Btn_UnnecessaryR_Visible);
                }
            }
        }

        /// <summary>
        /// Follows Txt_StCatOptionalR, which counts running BenignOptional items.
        /// </summary>
        public bool Btn_OptionalR_Visible
        {
            get { return _btn_OptionalR_Visible; }
            set
            {
                if (_btn_OptionalR_Visible != value)
                {
                    _btn_OptionalR_Visible = value;
                    RaisePropertyChanged(() => Btn_OptionalR_Visible);
                }
            }
        }

        public bool Btn_UnknownR_Visible
        {
            get { return _btn_UnknownR_Visible; }
            set
            {
                if (_btn_UnknownR_Visible != value)
                {
                    _btn_UnknownR_Visible = value;
                    RaisePropertyChanged(() => Btn_UnknownR_Visible);
                }
            }
        }

        /// <summary>
        /// Follows Txt_StCatDangerousR; the button stays hidden when no running item is in the
        /// Dangerous category.
        /// </summary>
        public bool Btn_DangerousR_Visible
        {
            get { return _btn_DangerousR_Visible; }
            set
            {
                if (_btn_DangerousR_Visible != value)
                {
                    _btn_DangerousR_Visible = value;
                    RaisePropertyChanged(() => Btn_DangerousR_Visible);
                }
            }
        }

        /// <summary>
        /// Non-running counterpart of Btn_SystemR_Visible; it follows Txt_StCatSystem.
        /// </summary>
        public bool Btn_System_Visible
        {
            get { return _btn_System_Visible; }
            set
            {
                if (_btn_System_Visible != value)
                {
                    _btn_System_Visible = value;
                    RaisePropertyChanged(() => Btn_System_Visible);
                }
            }
        }
        public bool Btn_Necessary_Visible
        {
            get { return _btn_Necessary_Visible; }
            set
            {
                if (_btn_Necessary_Visible != value)
                {
                    _btn_Necessary_Visible = value;
                    RaisePropertyChanged(() => Btn_Necessary_Visible);
                }
            }
        }
        public bool Btn_Unnecessary_Visible
        {
            get { return _btn_Unnecessary_Visible; }
            set
            {
                if (_btn_Unnecessary_Visible != value)
                {
                    _btn_Unnecessary_Visible = value;
                    RaisePropertyChanged(() => Btn_Unnecessary_Visible);
                }
            }
        }
        /// <summary>
        /// Follows Txt_StCatOptional, which counts non-running BenignOptional items.
        /// </summary>
        public bool Btn_Optional_Visible
        {
            get { return _btn_Optional_Visible; }
            set
            {
                if (_btn_Optional_Visible != value)
                {
                    _btn_Optional_Visible = value;
                    RaisePropertyChanged(() => Btn_Optional_Visible);
                }
            }
        }

        public bool Btn_Unknown_Visible
        {
            get { return _btn_Unknown_Visible; }
            set
            {
                if (_btn_Unknown_Visible != value)
                {
                    _btn_Unknown_Visible = value;
                    RaisePropertyChanged(() => Btn_Unknown_Visible);
                }
            }
        }

        public bool Btn_Dangerous_Visible
        {
            get { return _btn_Dangerous_Visible; }
            set
            {
                if (_btn_Dangerous_Visible != value)
                {
                    _btn_Dangerous_Visible = value;
                    RaisePropertyChanged(() => Btn_Dangerous_Visible);
                }
            }
        }
        #endregion

        #region Startup

        /// <summary>
        /// Counts every startup file and service whose IsRunning holds true. It is incremented
        /// before, and apart from, the category switch, so it also counts running items whose
        /// category has no case there.
        /// </summary>
        public int Txt_TotalRunningPrograms
        {
            get { return _txt_TotalRunningPrograms; }
            set
            {
                if (_txt_TotalRunningPrograms != value)
                {
                    _txt_TotalRunningPrograms = value;
                    RaisePropertyChanged(() => Txt_TotalRunningPrograms);
                }
            }
        }

        //Txt_StCatDangerous
        public int Txt_StCatDangerous
        {
            // Count of Dangerous items that are not running or whose running state is unknown.
            // Items with IsRunning true go to Txt_StCatDangerousR instead, never to both.
            get { return _txt_StCatDangerous; }
            set
            {
                if (_txt_StCatDangerous != value)
                {
                    _txt_StCatDangerous = value;
                    RaisePropertyChanged(() => Txt_StCatDangerous);
                }
            }
        }

        /// <summary>
        /// Names of those items, built by appending each DisplayName followed by a line break.
        /// Example: items A then B give A, line break, B, line break. ResetValues empties it before
        /// each run.
        /// </summary>
        public string Txt_StCatDangerousList
        {
            get { return _txt_StCatDangerousList; }
            set
            {
                if (_txt_StCatDangerousList != value)
                {
                    _txt_StCatDangerousList = value;
                    RaisePropertyChanged(() => Txt_StCatDangerousList);
                }
            }
        }

        //Txt_StCatUnknown
        public int Txt_StCatUnknown
        {
            // Unknown-category items that are not running or have no running state; running ones
            // go to Txt_StCatUnknownR.
            get { return _txt_StCatUnknown; }
            set
            {
                if (_txt_StCatUnknown != value)
                {
                    _txt_StCatUnknown = value;
                    RaisePropertyChanged(() => Txt_StCatUnknown);
                }
            }
        }

        public string Txt_StCatUnknownList
        {
            get { return _txt_StCatUnknownList; }
            set
            {
                if (_txt_StCatUnknownList != value)
                {
                    _txt_StCatUnknownList = value;
                    RaisePropertyChanged(() => Txt_StCatUnknownList);
                }
            }
        }

        //Txt_StCatOptional
        public int Txt_StCatOptional
        {
            // Fed by TUDCategory.BenignOptional, not by TUDCategory.Optional, which goes to the
            // Unnecessary properties.
            get { return _txt_StCatOptional; }
            set
            {
                if (_txt_StCatOptional != value)
                {
                    _txt_StCatOptional = value;
                    RaisePropertyChanged(() => Txt_StCatOptional);
                }
            }
        }

        public string Txt_StCatOptionalList
        {
            get { return _txt_StCatOptionalList; }
            set
            {
                if (_txt_StCatOptionalList != value)
                {
                    _txt_StCatOptionalList = value;
                    RaisePropertyChanged(() => Txt_StCatOptionalList);
                }
            }
        }

        //Txt_StCatNecessary
        public int Txt_StCatNecessary
        {
            // Fed by TUDCategory.BenignNecessary items that are not running or have no running
            // state.
            get { return _txt_StCatNecessary; }
            set
            {
                if (_txt_StCatNecessary != value)
                {
                    _txt_StCatNecessary = value;
                    RaisePropertyChanged(() => Txt_StCatNecessary);
                }
            }
        }

        public string Txt_StCatNecessaryList
        {
            get { return _txt_StCatNecessaryList; }
            set
            {
                if (_txt_StCatNecessaryList != value)
                {
                    _txt_StCatNecessaryList = value;
                    RaisePropertyChanged(() => Txt_StCatNecessaryList);
                }
            }
        }

        //Txt_StCatUnnecessary
        public int Txt_StCatUnnecessary
        {
            // Fed by TUDCategory.Optional items, both startup files and services.
            get { return _txt_StCatUnnecessary; }
            set
            {
                if (_txt_StCatUnnecessary != value)
                {
                    _txt_StCatUnnecessary = value;
                    RaisePropertyChanged(() => Txt_StCatUnnecessary);
                }
            }
        }

        public string Txt_StCatUnnecessaryList
        {
            get { return _txt_StCatUnnecessaryList; }
            set
            {
                if (_txt_StCatUnnecessaryList != value)
                {
                    _txt_StCatUnnecessaryList = value;
                    RaisePropertyChanged(() => Txt_StCatUnnecessaryList);
                }
            }
        }

        //Txt_StCatSystem
        public int Txt_StCatSystem
        {
            // Fed by TUDCategory.Windows items that are not running or have no running state.
            get { return _txt_StCatSystem; }
            set
            {
                if (_txt_StCatSystem != value)
                {
                    _txt_StCatSystem = value;
                    RaisePropertyChanged(() => Txt_StCatSystem);
                }
            }
        }

        public string Txt_StCatSystemList
        {
            get { return _txt_StCatSystemList; }
            set
            {
                if (_txt_StCatSystemList != value)
                {
                    _txt_StCatSystemList = value;
                    RaisePropertyChanged(() => Txt_StCatSystemList);
                }
            }
        }

        //Txt_StCatDangerousR
        public int Txt_StCatDangerousR
        {
            // Counts only Dangerous items whose IsRunning holds true; these names go to
            // Txt_StCatDangerousListR.
            get { return _txt_StCatDangerousR; }
            set
            {
                if (_txt_StCatDangerousR != value)
                {
                    _txt_StCatDangerousR = value;
                    RaisePropertyChanged(() => Txt_StCatDangerousR);
                }
            }
        }

        /// <summary>
        /// Same append rule as the non-running list: every name, the last one included, ends with a
        /// line break.
        /// </summary>
        public string Txt_StCatDangerousListR
        {
            get { return _txt_StCatDangerousListR; }
            set
            {
                if (_txt_StCatDangerousListR != value)
                {
                    _txt_StCatDangerousListR = value;
                    RaisePropertyChanged(() => Txt_StCatDangerousListR);
                }
            }
        }

        //Txt_StCatUnknownR
        public int Txt_StCatUnknownR
        {
            get { return _txt_StCatUnknownR; }
            set
            {
                if (_txt_StCatUnknownR != value)
                {
                    _txt_StCatUnknownR = value;
                    RaisePropertyChanged(() => Txt_StCatUnknownR);
                }
            }
        }

        public string Txt_StCatUnknownListR
        {
            get { return _txt_StCatUnknownListR; }
            set
            {
                if (_txt_StCatUnknownListR != value)
                {
                    _txt_StCatUnknownListR = value;
                    RaisePropertyChanged(() => Txt_StCatUnknownListR);
                }
            }
        }

        //Txt_StCatOptionalR
        public int Txt_StCatOptionalR
        {
            get { return _txt_StCatOptionalR; }
            set
            {
                if (_txt_StCatOptionalR != value)
                {
                    _txt_StCatOptionalR = value;
                    RaisePropertyChanged(() => Txt_StCatOptionalR);
                }
            }
        }

        /// <summary>
        /// Running counterpart of Txt_StCatOptionalList, also fed by BenignOptional.
        /// </summary>
        public string Txt_StCatOptionalListR
        {
            get { return _txt_StCatOptionalListR; }
            set
            {
                if (_txt_StCatOptionalListR != value)
                {
                    _txt_StCatOptionalListR = value;
                    RaisePropertyChanged(() => Txt_StCatOptionalListR);
                }
            }
        }

        //Txt_StCatNecessaryR
        public int Txt_StCatNecessaryR
        {
            get { return _txt_StCatNecessaryR; }
            set
            {
                if (_txt_StCatNecessaryR != value)
                {
                    _txt_StCatNecessaryR = value;
                    RaisePropertyChanged(() => Txt_StCatNecessaryR);
                }
            }
        }

        public string Txt_StCatNecessaryListR
        {
            get { return _txt_StCatNecessaryListR; }
            set
            {
                if (_txt_StCatNecessaryListR != value)
                {
                    _txt_StCatNecessaryListR = value;
                    RaisePropertyChanged(() => Txt_StCatNecessaryListR);
                }
            }
        }

        //Txt_StCatUnnecessaryR
        public int Txt_StCatUnnecessaryR
        {
            get { return _txt_StCatUnnecessaryR; }
            set
            {
                if (_txt_StCatUnnecessaryR != value)
                {
                    _txt_StCatUnnecessaryR = value;
                    RaisePropertyChanged(() => Txt_StCatUnnecessaryR);
                }
            }
        }

        /// <summary>
        /// Running items in the TUDCategory.Optional category, listed by DisplayName.
        /// </summary>
        public string Txt_StCatUnnecessaryListR
        {
            get { return _txt_StCatUnnecessaryListR; }
            set
            {
                if (_txt_StCatUnnecessaryListR != value)
                {
                    _txt_StCatUnnecessaryListR = value;
                    RaisePropertyChanged(() => Txt_StCatUnnecessaryListR);
                }
            }
        }

        //Txt_StCatSystemR
        public int Txt_StCatSystemR
        {
            get { return _txt_StCatSystemR; }
            set
            {
                if (_txt_StCatSystemR != value)
                {
                    _txt_StCatSystemR = value;
                    RaisePropertyChanged(() => Txt_StCatSystemR);
                }
            }
        }

        public string Txt_StCatSystemListR
        {
            get { return _txt_StCatSystemListR; }
            set
            {
                if (_txt_StCatSystemListR != value)
                {
                    _txt_StCatSystemListR = value;
                    RaisePropertyChanged(() => Txt_StCatSystemListR);
                }
            }
        }

        /// <summary>
        /// Set only at the end of StartupInfoAnalyze, and ResetValues does not clear it. During a
        /// refresh it therefore still shows the previous total until counting finishes.
        /// </summary>
        public int Txt_TotalStartupItems
        {
            get { return _txt_TotalStartupItems; }
            set
            {
                if (_txt_TotalStartupItems != value)
                {
                    _txt_TotalStartupItems = value;
                    RaisePropertyChanged(() => Txt_TotalStartupItems);
                }
            }
        }

        #endregion

        #region Memory

        /// <summary>
        /// Memory texts are copied unchanged from the memory tool's preformatted fields.
        /// ResetValues blanks them at the start of each refresh, so they stay empty if the memory
        /// analysis fails.
        /// </summary>
        public string TxtPhysicalFreeMemValue
        {
            get { return _txtPhysicalFreeMemValue; }
            set
            {
                if (_txtPhysicalFreeMemValue != value)
                {
                    _txtPhysicalFreeMemValue = value;
                    RaisePropertyChanged(() => TxtPhysicalFreeMemValue);
                }
            }
        }

        public string TxtPhysicalFreeMemUnit
        {
            get { return _txtPhysicalFreeMemUnit; }
            set
            {
                if (_txtPhysicalFreeMemUnit != value)
                {
                    _txtPhysicalFreeMemUnit = value;
                    RaisePropertyChanged(() => TxtPhysicalFreeMemUnit);
                }
            }
        }

        public string TxtPhysicalFreeMemToTotalPerc
        {
            get { return _txtPhysicalFreeMemToTotalPerc; }
            set
            {
                if (_txtPhysicalFreeMemToTotalPerc != value)
                {
                    _txtPhysicalFreeMemToTotalPerc = value;
                    RaisePropertyChanged(() => TxtPhysicalFreeMemToTotalPerc);
                }
            }
        }

        public string TxtPhysicalTotalMemValue
        {
            get { return _txtPhysicalTotalMemValue; }
            set
            {
                if (_txtPhysicalTotalMemValue != value)
                {
                    _txtPhysicalTotalMemValue = value;
                    RaisePropertyChanged(() => TxtPhysicalTotalMemValue);
                }
            }
        }

        public string TxtPageFileFreeMemValue
        {
            get { return _txtPageFileFreeMemValue; }
            set
            {
                if (_txtPageFileFreeMemValue != value)
                {
                    _txtPageFileFreeMemValue = value;
                    RaisePropertyChanged(() => TxtPageFileFreeMemValue);
                }
            }
        }

        public string TxtPageFileFreeMemUnit
        {
            get { return _txtPageFileFreeMemUnit; }
            set
            {
                if (_txtPageFileFreeMemUnit != value)
                {
                    _txtPageFileFreeMemUnit = value;
                    RaisePropertyChanged(() => TxtPageFileFreeMemUnit);
                }
            }
        }

        public string TxtPageFileFreeMemToTotalPerc
        {
            get { return _txtPageFileFreeMemToTotalPerc; }
            set
            {
                if (_txtPageFileFreeMemToTotalPerc != value)
                {
                    _txtPageFileFreeMemToTotalPerc = value;
                    RaisePropertyChanged(() => TxtPageFileFreeMemToTotalPerc);
                }
            }
        }

        public string TxtPageFileTotalMemValue
        {
            get { return _txtPageFileTotalMemValue; }
            set
            {
                if (_txtPageFileTotalMemValue != value)
                {
                    _txtPageFileTotalMemValue = value;
                    RaisePropertyChanged(() => TxtPageFileTotalMemValue);
                }
            }
        }

        public string TxtVirtualFreeMemValue
        {
            get { return _txtVirtualFreeMemValue; }
            set
            {
                if (_txtVirtualFreeMemValue != value)
                {
                    _txtVirtualFreeMemValue = value;
                    RaisePropertyChanged(() => TxtVirtualFreeMemValue);
                }
            }
        }

        public string TxtVirtualFreeMemUnit
        {
            get { return _txtVirtualFreeMemUnit; }
            set
            {
                if (_txtVirtualFreeMemUnit != value)
                {
                    _txtVirtualFreeMemUnit = value;
                    RaisePropertyChanged(() => TxtVirtualFreeMemUnit);
                }
            }
        }

        public string TxtVirtualFreeMemToTotalPerc
        {
            get { return _txtVirtualFreeMemToTotalPerc; }
            set
            {
                if (_txtVirtualFreeMemToTotalPerc != value)
                {
                    _txtVirtualFreeMemToTotalPerc = value;
                    RaisePropertyChanged(() => TxtVirtualFreeMemToTotalPerc);
                }
            }
        }

        public string TxtVirtualTotalMemValue
        {
            get { return _txtVirtualTotalMemValue; }
            set
            {
                if (_txtVirtualTotalMemValue != value)
                {
                    _txtVirtualTotalMemValue = value;
                    RaisePropertyChanged(() => TxtVirtualTotalMemValue);
                }
            }
        }

        #endregion

        #region Progress bar

        /// <summary>
        /// Holds the tool's MemoryLoad value as is, so the bar carries the load figure.
        /// PbMemPercentFreeSpaceValue holds its complement as text.
        /// </summary>
        public int PbFreeMemValue
        {
            get { return _pbFreeMemValue; }
            set
            {
                if (_pbFreeMemValue != value)
                {
                    _pbFreeMemValue = value;
                    RaisePropertyChanged(() => PbFreeMemValue);
                }
            }
        }

        /// <summary>
        /// 100 minus the overall free percentage of the drives, which is the used share. Example:
        /// 25 percent free gives a bar value of 75.
        /// </summary>
        public int PbTotalFreeSpaceValue
        {
            get { return _pbTotalFreeSpaceValue; }
            set
            {
                if (_pbTotalFreeSpaceValue != value)
                {
                    _pbTotalFreeSpaceValue = value;
                    RaisePropertyChanged(() => PbTotalFreeSpaceValue);
                }
            }
        }

        /// <summary>
        /// The overall free percentage itself as text; for the example above, it is 25.
        /// </summary>
        public string TxtTotalFreeSpaceValue
        {
            get { return _txtTotalFreeSpaceValue; }
            set
            {
                if (_txtTotalFreeSpaceValue != value)
                {
                    _txtTotalFreeSpaceValue = value;
                    RaisePropertyChanged(() => TxtTotalFreeSpaceValue);
                }
            }
        }

        /// <summary>
        /// The drive list's FreeSpaceFmt text, taken as it is.
        /// </summary>
        public string TxtTotalFreeSpaceHeader
        {
            get { return _txtTotalFreeSpaceHeader; }
            set
            {
                if (_txtTotalFreeSpaceHeader != value)
                {
                    _txtTotalFreeSpaceHeader = value;
                    RaisePropertyChanged(() => TxtTotalFreeSpaceHeader);
                }
            }
        }

        /// <summary>
        /// Text of 100 minus MemoryLoad, kept non-negative by Math.Abs. Example: a load of 63 gives
        /// 37.
        /// </summary>
        public string PbMemPercentFreeSpaceValue
        {
            get { return _pbMemPercentFreeSpaceValue; }
            set
            {
                if (_pbMemPercentFreeSpaceValue != value)
                {
                    _pbMemPercentFreeSpaceValue = value;
                    RaisePropertyChanged(() => PbMemPercentFreeSpaceValue);
                }
            }
        }

        /// <summary>
        /// Receives the same PhysicalFreeFmt text as TxtPhysicalFreeMemValue.
        /// </summary>
        public string TxtFreeTotalMemValue
        {
            get { return _txtFreeTotalMemValue; }
            set
            {
                if (_txtFreeTotalMemValue != value)
                {
                    _txtFreeTotalMemValue = value;
                    RaisePropertyChanged(() => TxtFreeTotalMemValue);
                }
            }
        }

        #endregion

        /// <summary>
        /// Its backing field starts false and the constructor never sets it, so refresh is disabled
        /// until a first analysis completes. After that it is false from the start of each refresh
        /// until the last line of StartupInfoAnalyze.
        /// </summary>
        public bool BtnRefreshStatsEnabled
        {
            get { return _btnRefreshStatsEnabled; }
            set
            {
                if (_btnRefreshStatsEnabled != value)
                {
                    _btnRefreshStatsEnabled = value;
                    RaisePropertyChanged(() => BtnRefreshStatsEnabled);
                }
            }
        }

        /// <summary>
        /// True while an analysis runs. StartupInfoAnalyze clears it only after all of its counting
        /// is done.
        /// </summary>
        public bool Grid_AnalysisInProgressVisibility
        {
            get { return _grid_AnalysisInProgressVisibility; }
            set
            {
                if (_grid_AnalysisInProgressVisibility != value)
                {
                    _grid_AnalysisInProgressVisibility = value;
                    RaisePropertyChanged(() => Grid_AnalysisInProgressVisibility);
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Linear scan of DiskItems using exact, case-sensitive string equality on Drive. An empty
        /// collection gives false; the method reads only what the collection holds at the moment of
        /// the call.
        /// </summary>
        private bool IsDriveAdded(string drive)
        {
            foreach (var item in DiskItems)
            {
                if (item.Drive == drive)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs on a thread-pool thread. The Clear is queued at Background priority before any Add,
        /// and the dispatcher runs same-priority items in queue order. This run's drives are
        /// therefore added to an emptied list, even though ResetValues already queued a Clear of
        /// its own.
        /// </summary>
        private void StorageInfoAnalyze()
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => DiskItems.Clear()));

                //Process Storage Tool
                dynamic storageInfoTool = SDKModel.Tools[ToolEnum.StorageInfo];
                // PerformAction is bound at run time through dynamic, and its result is converted to
                // StorageInfoToolResult at run time. A result of another type throws here and ends
                // in the catch, which leaves the drive figures at their reset values.
                StorageInfoToolResult storageInfoToolResult = storageInfoTool.PerformAction(ActionEnum.Full, LogicModel._STORAGEINFO, false);
                foreach (LDriveItem item in storageInfoToolResult.LDrives)
                {
                    // DriveTypeFmt is set from resource strings before the item is queued, so the
                    // text is already in place when the item reaches DiskItems.
                    if (item.IsSSD)
                    {
                        item.DriveTypeFmt = talnenia.Resources.Resources.Resources.DriveTypeSSD;
                    }
                    else
                    {
                        item.DriveTypeFmt = talnenia.Resources.Resources.Resources.DriveTypeRegular;
                    }
                    //Add to Grid
                    if (!IsDriveAdded(item.Drive))
                    {
                        // Each foreach iteration has its own item variable, so each queued Add
                        // captures its own drive rather than the last one. Items whose Drive
                        // already appears in DiskItems are skipped.
                        Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => DiskItems.Add(item)));
                    }
                }

                // The totals come from the drive list as a whole, not from the individual items.
                // Example: PctFreeSpace 25 gives PbTotalFreeSpaceValue 75 and the text 25.
                PbTotalFreeSpaceValue = 100 - storageInfoToolResult.LDrives.PctFreeSpace;
                TxtTotalFreeSpaceValue = storageInfoToolResult.LDrives.PctFreeSpace.ToString();
                TxtTotalFreeSpaceHeader = storageInfoToolResult.LDrives.FreeSpaceFmt;
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception,
                        Priority.Low, true);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread and only copies fields of the memory tool's result into
        /// properties. Any failure, including a result of another type, is logged and leaves the
        /// reset values in place.
        /// </summary>
        private void MemoryInfoAnalyze()
        {
            try
            {
                dynamic memInfoTool = SDKModel.Tools[ToolEnum.Mem];
                MemInfoToolResult memInfoToolResult = memInfoTool.PerformAction(ActionEnum.Full, LogicModel._MEMINFO, false);

                TxtPhysicalFreeMemValue = memInfoToolResult.PhysicalFreeFmt;
                TxtPhysicalTotalMemValue = memInfoToolResult.PhysicalTotalFmt;

                TxtVirtualFreeMemValue = memInfoToolResult.VirtualFreeFmt;
                TxtVirtualTotalMemValue = memInfoToolResult.VirtualTotalFmt;

                // MemoryLoad is stored unchanged. With a MemoryLoad of 63, the bar gets 63 and the
                // next line stores the text 37.
                PbFreeMemValue = memInfoToolResult.MemoryLoad;
                PbMemPercentFreeSpaceValue = Math.Abs(100 - PbFreeMemValue).ToString();

                TxtFreeTotalMemValue = memInfoToolResult.PhysicalFreeFmt;

                TxtPageFileFreeMemValue = memInfoToolResult.PagefileFreeFmt;
                TxtPageFileTotalMemValue = memInfoToolResult.PagefileTotalFmt;
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception,
                        Priority.Low, true);
            }
        }

        /// <summary>
        /// Returns every count, list, button flag, memory text and disk figure to its empty state,
        /// so the new run starts from zero. It runs on the caller's thread. The memory unit and
        /// percentage texts and Txt_TotalStartupItems are not touched.
        /// </summary>
        private void ResetValues()
        {
            Txt_TotalRunningPrograms = 0;
            Txt_StCatDangerousListR = string.Empty;
            Txt_StCatDangerousList = string.Empty;
            Txt_StCatNecessaryListR = string.Empty;
            Txt_StCatNecessaryList = string.Empty;
            Txt_StCatUnnecessaryListR = string.Empty;
            Txt_StCatUnnecessaryList = string.Empty;
            Txt_StCatSystemListR = string.Empty;
            Txt_StCatSystemList = string.Empty;
            Txt_StCatUnknownListR = string.Empty;
            Txt_StCatUnknownList = string.Empty;
            Txt_StCatOptionalListR = string.Empty;
            Txt_StCatOptionalList = string.Empty;
            Txt_StCatDangerousR = 0;
            Txt_StCatDangerous = 0;
            Txt_StCatNecessaryR = 0;
            Txt_StCatNecessary = 0;
            Txt_StCatUnnecessaryR = 0;
            Txt_StCatUnnecessary = 0;
            Txt_StCatSystemR = 0;
            Txt_StCatSystem = 0;
            Txt_StCatUnknownR = 0;
            Txt_StCatUnknown = 0;
            Txt_StCatOptionalR = 0;
            Txt_StCatOptional = 0;
            Btn_SystemR_Visible = false;
            Btn_NecessaryR_Visible = false;
            Btn_UnnecessaryR_Visible = false;
            Btn_OptionalR_Visible = false;
            Btn_UnknownR_Visible = false;
            Btn_DangerousR_Visible = false;
            Btn_System_Visible = false;
            Btn_Necessary_Visible = false;
            Btn_Unnecessary_Visible = false;
            Btn_Optional_Visible = false;
            Btn_Unknown_Visible = false;
            Btn_Dangerous_Visible = false;

            TxtPhysicalFreeMemValue = string.Empty;
            TxtPhysicalTotalMemValue = string.Empty;

            TxtVirtualFreeMemValue = string.Empty;
            TxtVirtualTotalMemValue = string.Empty;

            PbFreeMemValue = 0;
            PbMemPercentFreeSpaceValue = string.Empty;
            TxtFreeTotalMemValue = string.Empty;
            TxtPageFileFreeMemValue = string.Empty;
            TxtPageFileTotalMemValue = string.Empty;
            PbTotalFreeSpaceValue = 0;
            TxtTotalFreeSpaceValue = string.Empty;
            TxtTotalFreeSpaceHeader = string.Empty;

            // Queued rather than done inline, because the collection is changed only on the
            // dispatcher. StorageInfoAnalyze queues a second Clear before its adds.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => DiskItems.Clear()));
        }

        /// <summary>
        /// Counts startup entries by category and running state, then sets the button flags, the
        /// total and the end of the in-progress state. Only the tool call is guarded: a failure
        /// there is logged and the method returns, while exceptions thrown during counting
        /// propagate to BtnRefreshStatsClicked. Every return before the end skips the flags and the
        /// total; BtnRefreshStatsClicked still hides the progress grid and enables refresh.
        /// </summary>
        private void StartupInfoAnalyze()
        {
            StartupOptimizerToolResult startupOptimizerToolResult = null;

            try
            {
                //Process Tool
                dynamic startupOptimizerTool = SDKModel.Tools[ToolEnum.StartupOptimizer];
                // Chooses the profile: SlowStartup if the tool reports that profile, otherwise
                // BootTimeItems, otherwise the empty mode string is passed as it stands.
                string _analyzeMode = "";
                if (startupOptimizerTool.Profiles.ContainsKey(ProfileEnum.SlowStartup.ToString()))
                    _analyzeMode = ProfileEnum.SlowStartup.ToString();
                else if (startupOptimizerTool.Profiles.ContainsKey(ProfileEnum.BootTimeItems.ToString()))
                    _analyzeMode = ProfileEnum.BootTimeItems.ToString();
                // The dynamic result is converted to StartupOptimizerToolResult at run time; a
                // different type throws inside the try and is logged.
                startupOptimizerToolResult = startupOptimizerTool.PerformAction(ActionEnum.Full, _analyzeMode, false);
            }
            catch (Exception exp)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), exp, Category.Exception,
                 Priority.Low, true);
                return;
            }

            // A null result and a null Tools list both end the method here, before any counting or
            // flag update.
            if (startupOptimizerToolResult == null) return;
            if (startupOptimizerToolResult.Tools == null) return;
            // Each sub-result is routed by its ToolID; IDs without a case are passed over without
            // counting.
            foreach (StartupSubtoolResult subTool in startupOptimizerToolResult.Tools)
            {
                switch (subTool.ToolID)
                {
                    // Run keys and the startup folder share one branch. The foreach casts each of
                    // their items to StartupFileItem.
                    case ToolEnum.StartupOptimizerRunKeys:
                    case ToolEnum.StartupOptimizerStartupFolder:
                        // A null Items list skips only this sub-result; later sub-results are
                        // still counted.
                        if (subTool.Items == null) break;
                        foreach (StartupFileItem startupFile in subTool.Items)
                        {
                            // Only IsRunning holding true adds to the running total; null and
                            // false do not.
                            if (startupFile.IsRunning.HasValue)
                                if (startupFile.IsRunning.Value) Txt_TotalRunningPrograms++;

                            // Category routing: Dangerous to Dangerous, BenignNecessary to
                            // Necessary, Windows to System, Unknown to Unknown, BenignOptional to
                            // Optional, and Optional to Unnecessary. A category without a case
                            // adds to no category count.
                            switch (startupFile.Category)
                            {
                                case TUDCategory.Dangerous:
                                    // A running item updates the R counter and list, and the inner
                                    // break leaves the switch, skipping the non-running lines. An
                                    // item with IsRunning false or null falls through to those
                                    // lines, so each item lands in exactly one of the two.
                                    if (startupFile.IsRunning.HasValue)
                                    {
                                        if (startupFile.IsRunning.Value)
                                        {
                                            Txt_StCatDangerousR++;
                                            // The verbatim literal spans a line, so the separator
                                            // is the line ending saved in this source file, and
                                            // every appended name ends with one.
                                            Txt_StCatDangerousListR += startupFile.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatDangerous++;
                                    Txt_StCatDangerousList += startupFile.DisplayName + @"
";
                                    break;
                                // BenignNecessary feeds the Necessary properties.
                                case TUDCategory.BenignNecessary:
                                    if (startupFile.IsRunning.HasValue)
                                    {
                                        if (startupFile.IsRunning.Value)
                                        {
                                            Txt_StCatNecessaryR++;
                                            Txt_StCatNecessaryListR += startupFile.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatNecessary++;
                                    Txt_StCatNecessaryList += startupFile.DisplayName + @"
";
                                    break;
                                // Windows feeds the System properties.
                                case TUDCategory.Windows:
                                    if (startupFile.IsRunning.HasValue)
                                    {
                                        if (startupFile.IsRunning.Value)
                                        {
                                            Txt_StCatSystemR++;
                                            Txt_StCatSystemListR += startupFile.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatSystem++;
                                    Txt_StCatSystemList += startupFile.DisplayName + @"
";
                                    break;
                                case TUDCategory.Unknown:
                                    if (startupFile.IsRunning.HasValue)
                                    {
                                        if (startupFile.IsRunning.Value)
                                        {
                                            Txt_StCatUnknownR++;
                                            Txt_StCatUnknownListR += startupFile.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatUnknown++;
                                    Txt_StCatUnknownList += startupFile.DisplayName + @"
";
                                    break;
                                // BenignOptional feeds the Optional properties.
                                case TUDCategory.BenignOptional:
                                    if (startupFile.IsRunning.HasValue)
                                    {
                                        if (startupFile.IsRunning.Value)
                                        {
                                            Txt_StCatOptionalR++;
                                            Txt_StCatOptionalListR += startupFile.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatOptional++;
                                    Txt_StCatOptionalList += startupFile.DisplayName + @"
";
                                    break;
                                // TUDCategory.Optional feeds the Unnecessary properties, not the
                                // Optional ones.
                                case TUDCategory.Optional:
                                    if (startupFile.IsRunning.HasValue)
                                    {
                                        if (startupFile.IsRunning.Value)
                                        {
                                            Txt_StCatUnnecessaryR++;
                                            Txt_StCatUnnecessaryListR += startupFile.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatUnnecessary++;
                                    Txt_StCatUnnecessaryList += startupFile.DisplayName + @"
";
                                    break;
                            }
                        }
                        break;
                    // Services follow the same rules with StartupServiceItem entries and add to
                    // the same counters and lists as startup files, so each category mixes both
                    // kinds.
                    case ToolEnum.StartupOptimizerServices:
                        // Same skip of a null Items list as for startup files.
                        if (subTool.Items == null) break;
                        foreach (StartupServiceItem service in subTool.Items)
                        {
                            if (service.IsRunning.HasValue)
                                if (service.IsRunning.Value) Txt_TotalRunningPrograms++;

                            switch (service.Category)
                            {
                                case TUDCategory.Dangerous:
                                    if (service.IsRunning.HasValue)
                                    {
                                        if (service.IsRunning.Value)
                                        {
                                            Txt_StCatDangerousR++;
                                            Txt_StCatDangerousListR += service.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatDangerous++;
                                    Txt_StCatDangerousList += service.DisplayName + @"
";
                                    break;
                                case TUDCategory.BenignNecessary:
                                    if (service.IsRunning.HasValue)
                                    {
                                        if (service.IsRunning.Value)
                                        {
                                            Txt_StCatNecessaryR++;
                                            Txt_StCatNecessaryListR += service.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatNecessary++;
                                    Txt_StCatNecessaryList += service.DisplayName + @"
";
                                    break;
                                // Optional again maps to Unnecessary. The cases here come in a
                                // different order than for startup files, which has no effect
                                // because every case ends in break.
                                case TUDCategory.Optional:
                                    if (service.IsRunning.HasValue)
                                    {
                                        if (service.IsRunning.Value)
                                        {
                                            Txt_StCatUnnecessaryR++;
                                            Txt_StCatUnnecessaryListR += service.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatUnnecessary++;
                                    Txt_StCatUnnecessaryList += service.DisplayName + @"
";
                                    break;
                                case TUDCategory.Windows:
                                    if (service.IsRunning.HasValue)
                                    {
                                        if (service.IsRunning.Value)
                                        {
                                            Txt_StCatSystemR++;
                                            Txt_StCatSystemListR += service.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatSystem++;
                                    Txt_StCatSystemList += service.DisplayName + @"
";
                                    break;
                                case TUDCategory.Unknown:
                                    if (service.IsRunning.HasValue)
                                    {
                                        if (service.IsRunning.Value)
                                        {
                                            Txt_StCatUnknownR++;
                                            Txt_StCatUnknownListR += service.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatUnknown++;
                                    Txt_StCatUnknownList += service.DisplayName + @"
";
                                    break;
                                case TUDCategory.BenignOptional:
                                    if (service.IsRunning.HasValue)
                                    {
                                        if (service.IsRunning.Value)
                                        {
                                            Txt_StCatOptionalR++;
                                            Txt_StCatOptionalListR += service.DisplayName + @"
";
                                            break;
                                        }
                                    }
                                    Txt_StCatOptional++;
                                    Txt_StCatOptionalList += service.DisplayName + @"
";
                                    break;
                            }
                        }
                        break;
                }
            }

            // Reached only after every sub-result has been processed, and it hides the progress
            // indicator.
            Grid_AnalysisInProgressVisibility = false;
            // Each button flag is true exactly when its count is above zero. Example:
            // Txt_StCatDangerous at 3 shows the button, and 0 hides it.
            if (Txt_StCatDangerous > 0) Btn_Dangerous_Visible = true;
            else Btn_Dangerous_Visible = false;
            if (Txt_StCatOptional > 0) Btn_Optional_Visible = true;
            else Btn_Optional_Visible = false;
            if (Txt_StCatUnknown > 0) Btn_Unknown_Visible = true;
            else Btn_Unknown_Visible = false;
            if (Txt_StCatSystem > 0) Btn_System_Visible = true;
            else Btn_System_Visible = false;
            if (Txt_StCatNecessary > 0) Btn_Necessary_Visible = true;
            else Btn_Necessary_Visible = false;
            if (Txt_StCatUnnecessary > 0) Btn_Unnecessary_Visible = true;
            else Btn_Unnecessary_Visible = false;

            if (Txt_StCatDangerousR > 0) Btn_DangerousR_Visible = true;
            else Btn_DangerousR_Visible = false;
            if (Txt_StCatOptionalR > 0) Btn_OptionalR_Visible = true;
            else Btn_OptionalR_Visible = false;
            if (Txt_StCatUnknownR > 0) Btn_UnknownR_Visible = true;
            else Btn_UnknownR_Visible = false;
            if (Txt_StCatSystemR > 0) Btn_SystemR_Visible = true;
            else Btn_SystemR_Visible = false;
            if (Txt_StCatNecessaryR > 0) Btn_NecessaryR_Visible = true;
            else Btn_NecessaryR_Visible = false;
            if (Txt_StCatUnnecessaryR > 0) Btn_UnnecessaryR_Visible = true;
            else Btn_UnnecessaryR_Visible = false;

            // Adds the running and non-running counts of every category: Dangerous, Optional,
            // Unknown, System, Necessary and Unnecessary.
            Txt_TotalStartupItems = Txt_StCatDangerous + Txt_StCatOptional + Txt_StCatUnknown + Txt_StCatSystem + Txt_StCatNecessary + Txt_StCatUnnecessary + Txt_StCatDangerousR + Txt_StCatOptionalR + Txt_StCatUnknownR + Txt_StCatSystemR + Txt_StCatNecessaryR + Txt_StCatUnnecessaryR;

            // Set last, so refresh becomes available again only after all counts, flags and the
            // total are in place.
            BtnRefreshStatsEnabled = true;
        }

        #endregion

        #region private fields

        /// <summary>
        /// Used only by the cleanup command, which initialises the wizard before switching views.
        /// </summary>
        private WizardParentViewModel _wizardParentViewModel;
        /// <summary>
        /// Kept to publish MemoryMechanicSelectedEvent from the memory optimizer command.
        /// </summary>
        private IEventAggregator _EventAggregator;

        /// <summary>
        /// Backing fields for the visibility flags. They all start false, so no category button
        /// shows before a startup analysis has reached its end.
        /// </summary>
        private bool _btn_SystemR_Visible;
        private bool _btn_NecessaryR_Visible;
        private bool _btn_UnnecessaryR_Visible;
        private bool _btn_OptionalR_Visible;
        private bool _btn_UnknownR_Visible;
        private bool _btn_DangerousR_Visible;

        private bool _btn_System_Visible;
        private bool _btn_Necessary_Visible;
        private bool _btn_Unnecessary_Visible;
        private bool _btn_Optional_Visible;
        private bool _btn_Unknown_Visible;
        private bool _btn_Dangerous_Visible;

        //Startup
        private int _txt_TotalRunningPrograms;
        /// <summary>
        /// Counters start at 0 and lists at null until ResetValues sets the lists to empty strings
        /// before the first append.
        /// </summary>
        private int _txt_StCatDangerous;
        private string _txt_StCatDangerousList;
        private int _txt_StCatUnknown;
        private string _txt_StCatUnknownList;
        private int _txt_StCatOptional;
        private string _txt_StCatOptionalList;
        private int _txt_StCatNecessary;
        private string _txt_StCatNecessaryList;
        private int _txt_StCatUnnecessary;
        private string _txt_StCatUnnecessaryList;
        private int _txt_StCatDangerousR;
        private string _txt_StCatDangerousListR;
        private int _txt_StCatUnknownR;
        private string _txt_StCatUnknownListR;
        private int _txt_StCatOptionalR;
        private string _txt_StCatOptionalListR;
        private int _txt_StCatNecessaryR;
        private string _txt_StCatNecessaryListR;
        private int _txt_StCatUnnecessaryR;
        private string _txt_StCatUnnecessaryListR;
        private int _txt_StCatSystem;
        private string _txt_StCatSystemList;
        private int _txt_StCatSystemR;
        private string _txt_StCatSystemListR;
        private int _txt_TotalStartupItems;

        //Memory
        private string _txtPhysicalFreeMemValue;
        private string _txtPhysicalFreeMemUnit;
        private string _txtPhysicalFreeMemToTotalPerc;
        private string _txtPhysicalTotalMemValue;
        private string _txtPageFileFreeMemValue;
        private string _txtPageFileFreeMemUnit;
        private string _txtPageFileFreeMemToTotalPerc;
        private string _txtPageFileTotalMemValue;
        private string _txtVirtualFreeMemValue;
        private string _txtVirtualFreeMemUnit;
        private string _txtVirtualFreeMemToTotalPerc;
        private string _txtVirtualTotalMemValue;
        /// <summary>
        /// Progress bar values start at 0 and return to 0 at every reset.
        /// </summary>
        private int _pbFreeMemValue;
        private int _pbTotalFreeSpaceValue;
        private string _txtTotalFreeSpaceValue;
        private string _txtTotalFreeSpaceHeader;
        private string _pbMemPercentFreeSpaceValue;
        private string _txtFreeTotalMemValue;

        /// <summary>
        /// Both start false, so refresh starts disabled and the progress grid starts hidden until
        /// the first refresh runs.
        /// </summary>
        private bool _btnRefreshStatsEnabled;
        private bool _grid_AnalysisInProgressVisibility;

        #endregion
    }
}
