/*
 * Drives a two-phase disk tool screen: it lists the machine's fixed drives, analyzes the selected
 * ones, then defragments or accelerates the eligible ones. Each action (the initial drive query,
 * analyze and optimize) runs on a thread-pool task and returns its results to the bound
 * collections through queued dispatcher calls. A shared tool model reports progress, current path
 * and bitmap data through events, and polls a cancel flag that the buttons and system events set.
 * Six mutually exclusive state flags pick which screen phase is shown. The subscribe event must
 * arrive before any button is used, because it fetches the tool model and fills the drive list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;

using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.Resources;
using talnenia.SDKModels;
using talnenia.Controller;
using Resources = talnenia.Resources.Resources;

using talnenia.SDK.Interop;
using Microsoft.Win32;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Timers;


namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// One instance is shared by every importer in the MEF container, so fields such as the cancel
    /// flag, the bitmap dictionary and the drive lists keep their values between visits to the
    /// screen.
    /// </summary>
    [Export(typeof(ProgramAcceleratorViewModel)), PartCreationPolicy(CreationPolicy.Shared)]
    public class ProgramAcceleratorViewModel : NotificationObject
    {
        /// <summary>
        /// Fetched and wired to its events in OnViewLoadedEvent; it stays null until that event
        /// arrives, so the action methods depend on it having run first.
        /// </summary>
        private DiskDefragToolModel ToolModel;
        private string _tool = ProfileEnum.diskdefrag.ToString();
        private string[] _actionResults = new string[] { ProfileEnum.program_accelerator_completed.ToString(), ProfileEnum.disk_defrag_is_up_to_date.ToString(), ProfileEnum.diskdefrag.ToString() };
        /// <summary>
        /// Chooses both the tool action (analyze or accelerate) in PerformToolAction and which
        /// collection ToolModel_ActionProgress writes progress to: Drives while analyzing, DrivesEx
        /// while optimizing.
        /// </summary>
        private bool _analyzeMode = true;
        /// <summary>
        /// Set by the Cancel button or any power-mode change, and handed to the tool model each
        /// time it raises QueryCancel. It is cleared only when the view is loaded again, so it
        /// stays set for later actions until that happens.
        /// </summary>
        private bool OperationCanceled = false;
        /// <summary>
        /// Profile name passed with every PerformDefragAction call; OnViewLoadedEvent picks the
        /// defrag or accelerator value from the action id.
        /// </summary>
        private string toolname = "";
        /// <summary>
        /// Action id from the last load event, kept so Start over can publish the same id and
        /// reload the screen in the same mode.
        /// </summary>
        private int objId;
        private readonly IEventAggregator _EventAggregator;
        public ICommand AnalyzeSelectedbuttonCommand { get; set; }
        public ICommand ExitButtonCommand { get; set; }
        public ICommand OptimizeSelectedButtonCommand { get; set; }
        public ICommand OptionsButtonCommand { get; set; }
        public ICommand CancelButtonCommand { get; set; }
        public ICommand StartoverButtonCommand { get; set; }

        private string _defragmentedFiles;
        /// <summary>
        /// Maps each path reported by PathUpdate to the bitmap array received for it; the array is
        /// copied onto the matching result item's ChartValues after analysis.
        /// </summary>
        private Dictionary<string, int[]> ProblematicFilesBitmapCollection = new Dictionary<string, int[]>();
        /// <summary>
        /// Last path reported by ToolModel_PathUpdate; both bitmap handlers write to the dictionary
        /// entry under this key.
        /// </summary>
        private string _currentlyProcesingDrive = "";
        private string _misaligned_number;
        private string _defragmentedFilesDisplay;
        private string _dataDefragmentedFilesDisplay;
        private string _dataDefragmentedFilesSize;
        private string _defragmentedFilesSize;
        private string _currentlyProcessingFile;

        private bool _Parent_IsAnalyzingState;
        private bool _OptimizeSelectedButtonEnable;
        private bool _AnalyzeSelectedbuttonEnabled;
        /// <summary>
        /// Phase flags for the screen; the Set*State methods below always leave exactly one of them
        /// true.
        /// </summary>
        private bool _IsOptimizingState;
        private bool _IsAnalyzeResultsState;
        private bool _IsCanceledState;
        private bool _IsAnalyzingDriveState;
        private bool _IsSelectDriveState;
        private bool _IsOptimizedState;
        private bool _DiskDefrag;
        private bool _ProgramAccelerator;

        private string _txtHeaderToolName;
        private string _txtHeaderToolDescription;
        private string _Txt_Misaligned_number;
        private string _Txt_Misaligned_size;

        /// <summary>
        /// Drives shown for selection; filled only by PerformStorageInfoAnalyze with fixed drives.
        /// </summary>
        private ObservableCollection<LDriveItem> _Drives;
        /// <summary>
        /// Per-drive analysis results; cleared and refilled after each analyze run, and entries are
        /// replaced after an optimize run.
        /// </summary>
        private ObservableCollection<DiskDefragItem> _DrivesEx;

        
        /// <summary>
        /// Like most properties here, the setter raises PropertyChanged only when the value
        /// differs, so repeated writes from worker threads do not cause extra binding updates.
        /// </summary>
        public string DefragmentedFiles
        {
            get { return _defragmentedFiles;  }
            set
            {
                if (_defragmentedFiles != value)
                {
                    _defragmentedFiles = value;
                    RaisePropertyChanged(() => DefragmentedFiles);
                }
            }
        }

        public string DataDefragmentedFiles
        {
            get { return _misaligned_number;  }
            set
            {
                if (_misaligned_number != value)
                {
                    _misaligned_number = value;
                    RaisePropertyChanged(() => DataDefragmentedFiles);
                }
            }
        }

        public string DefragmentedFilesDisplay
        {
            get { return _defragmentedFilesDisplay; }
            set
            {
                if (_defragmentedFilesDisplay != value)
                {
                    _defragmentedFilesDisplay = value;
                    RaisePropertyChanged(() => DefragmentedFilesDisplay);
                }
            }
        }

        public string DataDefragmentedFilesDisplay
        {
            get { return _dataDefragmentedFilesDisplay; }
            set
            {
                if (_dataDefragmentedFilesDisplay != value)
                {
                    _dataDefragmentedFilesDisplay = value;
                    RaisePropertyChanged(() => DataDefragmentedFilesDisplay);
                }
            }
        }

        public string DataDefragmentedFilesSize
        {
            get { return _dataDefragmentedFilesSize;  }
            set
            {
                if (_dataDefragmentedFilesSize != value)
                {
                    _dataDefragmentedFilesSize = value;
                    RaisePropertyChanged(() => DataDefragmentedFilesSize);
                }
            }
        }

        public string DefragmentedFilesSize
        {
            get { return _defragmentedFilesSize;  }
            set
            {
                if (_defragmentedFilesSize != value)
                {
                    _defragmentedFilesSize = value;
                    RaisePropertyChanged(() => DefragmentedFilesSize);
                }
            }
        }

        /// <summary>
        /// Unlike the other properties, this setter raises PropertyChanged on every write, even
        /// when the value is unchanged.
        /// </summary>
        public string CurrentlyProcessingFile
        {
            get { return _currentlyProcessingFile; }
            set
            {
                _currentlyProcessingFile = value;
                RaisePropertyChanged(() => CurrentlyProcessingFile);

            }
        }

        /// <summary>
        /// Recomputed only in SetAnalyzeResultsState: true when any listed drive is a non-SSD NTFS
        /// drive, whether it is selected or not.
        /// </summary>
        public bool OptimizeSelectedButtonEnable
        {
            get { return _OptimizeSelectedButtonEnable; }
            set
            {
                if (_OptimizeSelectedButtonEnable != value)
                {
                    _OptimizeSelectedButtonEnable = value;
                    RaisePropertyChanged(() => OptimizeSelectedButtonEnable);
                }
            }
        }

        /// <summary>
        /// Written both by PerformStorageInfoAnalyze and by the one-second selection timer. Because
        /// the timer keeps rerunning, the value soon reflects whether any drive is selected.
        /// </summary>
        public bool AnalyzeSelectedbuttonEnabled
        {
            get { return _AnalyzeSelectedbuttonEnabled; }
            set
            {
                if (_AnalyzeSelectedbuttonEnabled != value)
                {
                    _AnalyzeSelectedbuttonEnabled = value;
                    RaisePropertyChanged(() => AnalyzeSelectedbuttonEnabled);
                }
            }
        }

        public bool IsOptimizingState
        {
            get { return _IsOptimizingState; }
            set
            {
                if (_IsOptimizingState != value)
                {
                    _IsOptimizingState = value;
                    RaisePropertyChanged(() => IsOptimizingState);
                }
            }
        }

        /// <summary>
        /// True only while PerformStorageInfoAnalyze waits for the storage query.
        /// </summary>
        public bool Grid_AnalysisInProgressVisibility
        {
            get { return _Parent_IsAnalyzingState; }
            set
            {
                if (_Parent_IsAnalyzingState != value)
                {
                    _Parent_IsAnalyzingState = value;
                    RaisePropertyChanged(() => Grid_AnalysisInProgressVisibility);
                }
            }
        }

        public bool IsAnalyzeResultsState
        {
            get { return _IsAnalyzeResultsState; }
            set
            {
                if (_IsAnalyzeResultsState != value)
                {
                    _IsAnalyzeResultsState = value;
                    RaisePropertyChanged(() => IsAnalyzeResultsState);
                }
            }
        }

        public bool IsCanceledState
        {
            get { return _IsCanceledState; }
            set
            {
                if (_IsCanceledState != value)
                {
                    _IsCanceledState = value;
                    RaisePropertyChanged(() => IsCanceledState);
                }
            }
        }

        public bool IsAnalyzingDriveState
        {
            get { return _IsAnalyzingDriveState; }
            set
            {
                if (_IsAnalyzingDriveState != value)
                {
                    _IsAnalyzingDriveState = value;
                    RaisePropertyChanged(() => IsAnalyzingDriveState);
                }
            }
        }

        public bool IsSelectDriveState
        {
            get { return _IsSelectDriveState; }
            set
            {
                if (_IsSelectDriveState != value)
                {
                    _IsSelectDriveState = value;
                    RaisePropertyChanged(() => IsSelectDriveState);
                }
            }
        }

        public bool IsOptimizedState
        {
            get { return _IsOptimizedState; }
            set
            {
                if (_IsOptimizedState != value)
                {
                    _IsOptimizedState = value;
                    RaisePropertyChanged(() => IsOptimizedState);
                }
            }
        }

        /// <summary>
        /// DiskDefrag and ProgramAccelerator are set as a pair in OnViewLoadedEvent, so exactly one
        /// is true after a load: DiskDefrag for action id 0, ProgramAccelerator for any other id.
        /// </summary>
        public bool DiskDefrag
        {
            get { return _DiskDefrag; }
            set
            {
                if (_DiskDefrag != value)
                {
                    _DiskDefrag = value;
                    RaisePropertyChanged(() => DiskDefrag);
                }
            }
        }

        public bool ProgramAccelerator
        {
            get { return _ProgramAccelerator; }
            set
            {
                if (_ProgramAccelerator != value)
                {
                    _ProgramAccelerator = value;
                    RaisePropertyChanged(() => ProgramAccelerator);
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

        public string Txt_Misaligned_number
        {
            get { return _Txt_Misaligned_number; }
            set
            {
                if (_Txt_Misaligned_number != value)
                {
                    _Txt_Misaligned_number = value;
                    RaisePropertyChanged(() => Txt_Misaligned_number);
                }
            }
        }

        public string Txt_Misaligned_size
        {
            get { return _Txt_Misaligned_size; }
            set
            {
                if (_Txt_Misaligned_size != value)
                {
                    _Txt_Misaligned_size = value;
                    RaisePropertyChanged(() => Txt_Misaligned_size);
                }
            }
        }

        public ObservableCollection<LDriveItem> Drives
        {
            get
            {
                return _Drives;
            }
            set
            {
                if (_Drives != value)
                {
                    _Drives = value;
                    RaisePropertyChanged(() => Drives);
                }
            }
        }
    
        /// <summary>
        /// The setter raises PropertyChanged without comparing values, so assigning the same
        /// collection still notifies bindings.
        /// </summary>
        public ObservableCollection<DiskDefragItem> DrivesEx
        {
            get
            {
                return _DrivesEx;
            }
            set
            {
                _DrivesEx = value;
                RaisePropertyChanged(() => DrivesEx);
            }
        }

        /// <summary>
        /// Only creates empty collections and commands here; the tool model, its event handlers,
        /// the system events and the drive list are all set up later in OnViewLoadedEvent.
        /// </summary>
        [ImportingConstructor]
        public ProgramAcceleratorViewModel(IEventAggregator eventAggregator)
        {
            _EventAggregator = eventAggregator;
            // Other screens publish this event with an action id to open the tool;
            // StartoverButtonClicked publishes it too.
            _EventAggregator.GetEvent<ProgramAcceleratorSelectedEvent>().Subscribe(OnViewLoadedEvent);
            

            // DriveGrid (Analyze) Starts here
            Drives = new ObservableCollection<LDriveItem>();
            DrivesEx = new ObservableCollection<DiskDefragItem>();
           // Analzie result grid Ends here
            
            // Bottom Buttons events
            AnalyzeSelectedbuttonCommand = new DelegateCommand(AnalyzeSelectedbuttonlick);
            OptimizeSelectedButtonCommand = new DelegateCommand(OptimizeSelectedbuttonlick);
            CancelButtonCommand = new DelegateCommand(CancelButtonClicked);
            ExitButtonCommand = new DelegateCommand(ExitButtonClicked);
            OptionsButtonCommand = new DelegateCommand(OptionsButtonClicked);
            StartoverButtonCommand = new DelegateCommand(StartoverButtonClicked);
        }

        /// <summary>
        /// Only sets the flag. A running action stops only when the tool model next raises
        /// QueryCancel and reads it, and PerformToolAction checks it afterwards to choose the
        /// canceled state.
        /// </summary>
        private void CancelButtonClicked()
        {
            CancelClickEvent();
        }


        /// <summary>
        /// Starts over by returning to the main control and republishing the load event with the
        /// saved id, which reloads the drive list and resets the state to drive selection.
        /// </summary>
        private void StartoverButtonClicked()
        {
            AppContext.ShowMainControl();
            AppContext.DisplayFullView(ResourceUtil.IDStringTable[934]);
            _EventAggregator.GetEvent<ProgramAcceleratorSelectedEvent>().Publish(objId);

        }

        private void CancelClickEvent()
        {
            OperationCanceled = true;
        }

        /// <summary>
        /// Publishes the options event with id 0, then switches the full view using string table
        /// entry 935.
        /// </summary>
        private void OptionsButtonClicked()
        {
               _EventAggregator.GetEvent<OptionsSelectedEvent>().Publish(0);
               AppContext.DisplayFullView(ResourceUtil.IDStringTable[935]);
          }


        /// <summary>
        /// Collects the selected drives whatever their type, so SSD and non-NTFS drives can be
        /// analyzed even though they are later excluded from optimizing.
        /// </summary>
        private void AnalyzeSelectedbuttonlick()
        {
            List<string> driveNameList = new List<string>();
            _analyzeMode = true;
            foreach (LDriveItem drive in Drives)
            {
                if (drive.IsSelected)
                {
                    // Keeps only the first two characters of the drive name, for example "C:\"
                    // becomes "C:", which is the form passed to the tool.
                    driveNameList.Add(drive.Drive.Remove(2));
                }
            }
            // With nothing selected no task is started and the screen stays as it is.
            if (driveNameList.Count > 0)
            {
                StartToolActionThread(driveNameList); 
            }
        }



        /// <summary>
        /// Collects the drives to optimize from the same selection list used for analysis, not from
        /// the analysis results in DrivesEx.
        /// </summary>
        private void OptimizeSelectedbuttonlick()
        {
            List<string> driveNameList = new List<string>();
            _analyzeMode = false;
            foreach (LDriveItem drive in Drives)
            {
                // SSDs and non-NTFS drives are dropped even when selected; if that leaves none,
                // nothing runs.
                if (drive.IsSelected && !drive.IsSSD && drive.IsNTFS)
                {
                    driveNameList.Add(drive.Drive.Remove(2));
                }
            }
            if (driveNameList.Count > 0)
            {
                StartToolActionThread(driveNameList);
            }
        }

  

        /// <summary>
        /// Detaches the six tool model handlers before leaving, so events from the shared tool
        /// model no longer reach this instance. The power and session handlers stay attached.
        /// </summary>
        private void ExitButtonClicked()
        {
            if (ToolModel != null)
            {
                ToolModel.QueryCancel -= ToolModel_QueryCancel;
                ToolModel.ResetCancel -= ToolModel_ResetCancel;
                ToolModel.ActionProgress -= ToolModel_ActionProgress;
                ToolModel.PathUpdate -= ToolModel_PathUpdate;
                ToolModel.DataBitmapUpdate -= ToolModel_DataBitmapUpdate;
                ToolModel.DataBitmapComplete -= ToolModel_DataBitmapComplete;
            }
            
            AppContext.ShowMainControl();
        }




        /// <summary>
        /// Prepares the screen for a new run: wires the tool model, picks the mode from the action
        /// id, clears the cancel flag, shows drive selection, starts the drive query and starts the
        /// selection timer. Any exception is logged and the rest of the setup is skipped.
        /// </summary>
        private void OnViewLoadedEvent(int actionId)
        {
            try
            {
                // The shared tool entry is cast to DiskDefragToolModel; if it is another type, the
                // cast throws and the catch below logs it.
                ToolModel = (DiskDefragToolModel)SDKModel.Tools[ToolEnum.ActionAccelerator];
                ToolModel.QueryCancel += ToolModel_QueryCancel;
                ToolModel.ResetCancel += ToolModel_ResetCancel;
                ToolModel.ActionProgress += ToolModel_ActionProgress;
                ToolModel.PathUpdate += ToolModel_PathUpdate;
                ToolModel.DataBitmapUpdate += ToolModel_DataBitmapUpdate;
                ToolModel.DataBitmapComplete += ToolModel_DataBitmapComplete;
                objId = actionId;
                // Id 0 selects disk defrag mode; every other id, including ones that are not
                // known, selects program accelerator mode.
                if (actionId == 0)
                {
                    toolname = ProfileEnum.pagev2_diskdefrag.ToString();
                    ProgramAccelerator = false;
                    DiskDefrag = true;
                }
                else
                {
                    toolname = ProfileEnum.pagev3_programaccelerator.ToString();
                    DiskDefrag = false;
                    ProgramAccelerator = true;
                }

                // Power-mode changes cancel the running action, and session ending is blocked
                // while optimizing; see the two handlers below.
                SystemEvents.PowerModeChanged += new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
                SystemEvents.SessionEnding += new SessionEndingEventHandler(SystemEvents_SessionEnding);
                // Clearing the flag here is what lets actions run again after an earlier cancel or
                // power event.
                OperationCanceled = false;


                // Shows drive selection before the drive list is filled, which happens on a
                // background task started two lines below.
                SetSelectDriveState();
                TxtHeaderToolName = ToolModel.DisplayName;
                TxtHeaderToolDescription = ToolModel.Description;
                // Fire-and-forget: the method returns at once, and Drives is filled later through
                // dispatcher calls.
                StartStorageInfoThread();

                // The timer runs its handler on a thread-pool thread every second. Only this local
                // variable refers to it, and it is not stopped anywhere in this class.
                System.Timers.Timer _CheckSelectionTimer = new System.Timers.Timer();
                _CheckSelectionTimer.Elapsed += new ElapsedEventHandler(CheckDrivesSelectionTimeEvent);
                _CheckSelectionTimer.Interval = 1000; //set interval as 1000ms(1s)
                _CheckSelectionTimer.Start();

            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
            
        }

        private void ToolModel_BitmapComplete(BitmapComplete e)
        {
           
        }

        private void ToolModel_BitmapUpdate(BitmapUpdate e)
        { 
        }

        /// <summary>
        /// The tool reports each path it starts on; this records it as the current key and adds an
        /// empty entry on first sight, so the bitmap handlers have a slot to fill.
        /// </summary>
        private void ToolModel_PathUpdate(ToolModelBase tool, PathEventArgs e)
        {

            _currentlyProcesingDrive = e.Path;
            // A repeated path keeps its existing entry and array, so a second run on the same
            // drive reuses the earlier bitmap until a new one arrives.
            if (!ProblematicFilesBitmapCollection.ContainsKey(_currentlyProcesingDrive))
            {
                ProblematicFilesBitmapCollection.Add(e.Path, null);
            }
        }
        /// <summary>
        /// Stores the full bitmap for the current path, widening each byte to an int. Bitmaps for
        /// paths never announced by PathUpdate are dropped.
        /// </summary>
        private void ToolModel_DataBitmapComplete(BitmapComplete e)
        {
            try
            {
                if (e != null && e.Bitmap != null)
                {
                    if (ProblematicFilesBitmapCollection.ContainsKey(_currentlyProcesingDrive))
                    {
                        // Produces a new int array of the same length, for example bytes 10, 200,
                        // 3 become ints 10, 200, 3.
                        var bytes = e.Bitmap.Select(x => (int)x).ToArray<int>();
                        if (bytes != null && bytes.Length > 255) {
                            bytes[255] = 200; // bytes[k] can not be higher than int 200. program can not register which index value recovered already, if bytes value is higher then 200. since default background color is 200.
                        }

                        // Replaces any earlier array for this path, so ChartValues assigned before
                        // this point keep the older array.
                        ProblematicFilesBitmapCollection[_currentlyProcesingDrive] = bytes;
                    }
                }
            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }
        /// <summary>
        /// Applies a single-cell change to the stored bitmap for the current path. It does nothing
        /// until DataBitmapComplete has stored an array, because the entry starts out null.
        /// </summary>
        private void ToolModel_DataBitmapUpdate(BitmapUpdate e)
        {
           
            if (e != null)
            {
                if (ProblematicFilesBitmapCollection.ContainsKey(_currentlyProcesingDrive))
                {
                    var bytes = ProblematicFilesBitmapCollection[_currentlyProcesingDrive];
                    if (bytes != null)
                    {
                        // Writes into the array in place. After analysis, a result item's
                        // ChartValues refers to this same array, so later updates also show in
                        // that item.
                        bytes[e.Index] = e.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a timer thread and sets the property to whether any drive in Drives is selected.
        /// It iterates the live collection that dispatcher calls also change.
        /// </summary>
        private void CheckDrivesSelectionTimeEvent(Object source, ElapsedEventArgs e)
        {
            AnalyzeSelectedbuttonEnabled = false;
            foreach (LDriveItem drive in Drives)
            {
                if (drive.IsSelected)
                {
                    AnalyzeSelectedbuttonEnabled = true;
                }
            }
        }

        /// <summary>
        /// While optimizing, asks Windows to cancel logoff or shutdown; in any other phase the
        /// session ends normally.
        /// </summary>
        private void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            if (IsOptimizingState)
                e.Cancel = true;
        }

        /// <summary>
        /// Any power mode change (suspend, resume or power status change) cancels the current
        /// action; the tool sees it at its next QueryCancel.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            OperationCanceled = true;
        }

        /// <summary>
        /// Handles progress from the tool: it turns a numeric message into a string-table text for
        /// the status line, and raises each relevant drive's progress to the reported value.
        /// </summary>
        private void ToolModel_ActionProgress(ToolModelBase tool, ProgressEventArgs e)
        {
            try
            {
                int msgId = 0;
                // A message that is not a number clears the status line; a numeric one is looked
                // up on the UI thread, for example "12" shows IDStringTable[12].
                if (int.TryParse(e.Msg, out msgId))
                {
                    try
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                           (Action)(() =>
                           {
                               CurrentlyProcessingFile = ResourceUtil.IDStringTable[msgId];
                           }));
                    }
                    catch
                    {
                        CurrentlyProcessingFile = "";
                    }
                }
                else
                {
                    CurrentlyProcessingFile = "";
                }
                // The same Completed value is applied to every relevant drive; progress is not
                // tracked separately per drive here.
                int iDrive = 0;
                if (_analyzeMode && Drives != null && Drives.Count > 0)
                {
                    foreach (var drive in Drives)
                    {
                        // In analyze mode only selected drives advance. Progress never goes back:
                        // if a drive is at 40 and 35 arrives, it stays at 40.
                        if (drive.IsSelected && e.Completed >= Drives[iDrive].CurrentProgress)
                            Drives[iDrive].CurrentProgress = e.Completed;
                        iDrive++;
                    }
                }
                else if (DrivesEx != null && DrivesEx.Count > 0)
                {
                    // In optimize mode every result entry advances, including entries for drives
                    // that were filtered out of the optimize list.
                    foreach (var driveEx in DrivesEx)
                    {
                        if (e.Completed >= DrivesEx[iDrive].CurrentProgress)
                            DrivesEx[iDrive].CurrentProgress = e.Completed;
                        iDrive++;
                    }
                }

            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// async void, so callers cannot await it; exceptions inside PerformStorageInfoAnalyze are
        /// already caught there, and this catch logs anything that escapes the task.
        /// </summary>
        private async void StartStorageInfoThread()
        {
            try
            {
                await Task.Run(() => PerformStorageInfoAnalyze());
            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }

        }

        /// <summary>
        /// Fire-and-forget wrapper that runs PerformToolAction on a thread-pool task; the button
        /// handler returns at once.
        /// </summary>
        private async void StartToolActionThread(List<string> drives)
        {
            try
            {
                await Task.Run(() => PerformToolAction(drives));
            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Runs on a worker thread. It performs the analyze or accelerate action on the given
        /// drives, moves the screen into the matching phase, merges the results into DrivesEx, and
        /// then builds summary totals across all result items. UI-bound collection changes are
        /// queued on the dispatcher.
        /// </summary>
        public void PerformToolAction(List<string> drives)
        {
            DiskDefragToolResult toolResult = null;

            try
            {
                // The mode flag was set by the button handler just before this task started.
                if (_analyzeMode)
                {
                    SetAnalyzingDriveState();
                    // Blocks this worker thread until the tool finishes. Progress, path, bitmap
                    // and cancel events arrive through the handlers while it runs.
                    toolResult = ToolModel.PerformDefragAction(ActionEnum.Analyze, drives, toolname, true);
                    ToolModel_DataBitmapComplete(null);

                    // When the tool returns no items, DrivesEx keeps the previous run's results.
                    if (toolResult != null && toolResult.Items != null && toolResult.Items.Count > 0)
                    {
                        // The Clear and the later Adds are all queued at Background priority, and
                        // the dispatcher runs same-priority calls in the order queued, so the
                        // clear always comes before the new items.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            (Action)(() =>
                           {
                               DrivesEx.Clear();
                            }));
                     
                        foreach (DiskDefragItem driveItem in toolResult.Items)
                        {
                            
                            // The text fields are formatted on the UI thread. The misalignment
                            // text is set only when DataFragmentedFiles has a value, so otherwise
                            // the item keeps whatever text it had.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            (Action)(() =>
                            {
                                // file fragmentation processing
                                driveItem.FileFragmentationTxt = String.Format(Resources.Resources.PA_DD_Template_File_fragmentation, driveItem.FileFragmentation.Value);

                                // file misalignment porcessing.
                                if (driveItem.DataFragmentedFiles.HasValue)
                                {
                                    driveItem.DataFragmentedFilesTxt = String.Format(Resources.Resources.PA_DD_Template_File_misalignment, driveItem.DataFragmentedFiles.Value);
                                } 
                            }));
                            
                            // Result items are matched to bitmaps by their Drive string, so this
                            // works only when it equals the path sent through PathUpdate.
                            if (ProblematicFilesBitmapCollection.Count > 0 && ProblematicFilesBitmapCollection.ContainsKey(driveItem.Drive))
                            {
                                driveItem.ChartValues = ProblematicFilesBitmapCollection[driveItem.Drive];
                            } 
                            
                            // Each item is added after its formatting call has been queued, so it
                            // appears with its text already set.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            (Action)(() =>
                            {
                                DrivesEx.Add(driveItem);
                            }));
                        }
                    }

                    // A cancel that happens during analysis still lets the partial results above
                    // be shown, but the screen shows the canceled phase instead of the results
                    // phase.
                    if (OperationCanceled)
                    {
                        SetCanceledState();
                    }
                    else
                    {
                        SetAnalyzeResultsState();
                    }
                }
                else
                {
                    
                    // The phase changes on this worker thread, and the flag bindings pick up the
                    // change through PropertyChanged.
                    SetOptimizingState();
                    // Optimizes only the non-SSD NTFS drives chosen by OptimizeSelectedbuttonlick.
                    toolResult = ToolModel.PerformDefragAction(ActionEnum.Accelerate, drives, toolname, true);

                    int iDrive = 0;
                    foreach (DiskDefragItem driveItem in toolResult.Items)
                    {
                        if (DrivesEx.Count > iDrive)
                        {
                            int index = iDrive;
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                             (Action)(() =>
                             {
                                 DrivesEx[index] = driveItem;
                             }));
                        }
                        iDrive++;
                    }

                    // The choice between the canceled and optimized phases is made after the tool
                    // returns. Only the optimized phase publishes the home-page event.
                    if (OperationCanceled)
                    {
                        SetCanceledState();
                    }
                    else
                    {
                        SetOptimizedState();
                    }
                }

                // The totals run for both analyze and optimize results, so the summary texts are
                // rebuilt after every action.
                if (toolResult != null)
                {
                    // Nullable sums: if any item reports null for a field, that total becomes null
                    // for good, for example 3 + null + 5 gives null.
                    long? totalFiles = 0;
                    long? totalSize = 0;
                    long? totalDataFiles = 0;
                    long? totalDataSize = 0;
                    long? totalFilesLeft = 0;
                    long? totalDataFilesLeft = 0;
                    foreach (DiskDefragItem driveItem in toolResult.Items)
                    {
                        totalFiles += driveItem.DeFragmentedFilesAndFolders;
                        totalSize += driveItem.DeFragmentedFilesSize;
                        totalDataFiles += driveItem.DataDeFragmentedFilesAndFolders;
                        totalDataSize += driveItem.DataDeFragmentedFilesSize;
                        totalFilesLeft += driveItem.FragmentedFilesLeft;
                        totalDataFilesLeft += driveItem.DataFragmentedFilesLeft;
                    }
                
                    // All summary properties are written in one queued call, after the collection
                    // updates already queued above.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                     (Action)(() =>
                     {
                         DataDefragmentedFilesDisplay = "";
                         DefragmentedFilesDisplay = "";
                         DefragmentedFiles = totalFiles.ToString();
                         DataDefragmentedFiles = totalDataFiles.ToString();
                         // The file summary text is built only when the file count total is
                         // non-null and above zero, for example 12 files totalling 3 MB with 4
                         // left.
                         if (totalFiles.HasValue)
                         {
                             if (totalFiles > 0)
                             {
                                 DefragmentedFilesSize = " (" + Utils.FormatBytes(totalSize.Value) + ")";
                                 DefragmentedFilesDisplay = string.Format(Resources.Resources.DefragmentedFilesDisplayTemplate, DefragmentedFiles, DefragmentedFilesSize, totalFilesLeft);
                             }
                         }

                         if (totalDataFiles.HasValue)
                         {
                             // The accelerated-data text depends on the data size total, not the
                             // count, so 5 files with a total size of 0 produce no text.
                             if (totalDataSize > 0)
                             {
                                 DataDefragmentedFilesSize = " (" + Utils.FormatBytes(totalDataSize.Value) + ")";
                                 DataDefragmentedFilesDisplay = string.Format(Resources.Resources.AcceleratedFilesDisplayTemplate, DataDefragmentedFiles, DataDefragmentedFilesSize, totalDataFilesLeft);
                             }
                         }

                         // Overrides both texts with the no-defrag messages when the data size is
                         // null, when the file size is 0, or when the data size is 0 and the file
                         // size is null. For example, file size 0 with data size 5 MB still shows
                         // both no-defrag messages.
                         if (totalDataSize == null || (totalDataSize == 0 && totalSize == null) || totalSize == 0)
                         {
                             DefragmentedFilesDisplay = Resources.Resources.DefragmentedFilesDisplayNoDefreg;
                             DataDefragmentedFilesDisplay = Resources.Resources.DataDefragmentedFilesDisplayNoDefreg;
                         }
                     }));
                }

            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }



        /// <summary>
        /// Runs on a worker thread: it shows the in-progress grid, asks the storage tool for the
        /// logical drives, and queues each fixed drive into Drives for display.
        /// </summary>
        private void PerformStorageInfoAnalyze()
        {
            try
            {
                Grid_AnalysisInProgressVisibility = true;
                // Queued before the Adds below at the same priority, so the old list is cleared
                // before the new drives arrive.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
            (Action)(() =>
            {
                Drives.Clear();
            }));

                object StorageTest = (object)SDKModel.Tools[ToolEnum.StorageInfo];
                // The call is bound at run time through dynamic, so a tool without a matching
                // PerformAction method throws here, and the catch below logs it.
                StorageInfoToolResult toolResult = ((dynamic)StorageTest).PerformAction(ActionEnum.Analyze, talnenia.Infrastructure.Tools.LogicModel._STORAGEINFO, false);
                Grid_AnalysisInProgressVisibility = false;
                if (toolResult != null && toolResult.LDrives != null && toolResult.LDrives.Count > 0)
                {
                    // The enable test runs over every reported drive, including non-fixed ones
                    // that are not added to the list; the selection timer soon replaces the value
                    // anyway.
                    AnalyzeSelectedbuttonEnabled = false;
                    foreach (LDriveItem item in toolResult.LDrives)
                    {
                        if (!item.IsSSD && item.IsNTFS)
                        {
                            AnalyzeSelectedbuttonEnabled = true;
                        }

                        // Only fixed drives are listed, so removable and network drives can never
                        // be selected.
                        if (item.Fixed)
                        {

                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            (Action)(() =>
                            {
                                Drives.Add(item);
                            }));
                        }
                       
                    }

                }
            }
            catch (Exception x)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), x, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Each Set*State method sets one phase flag true and the other five false, so the view
        /// always shows a single phase.
        /// </summary>
        private void SetOptimizingState()
        {
            IsOptimizingState = true;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = false;
            IsOptimizedState = false;
            IsCanceledState = false;
        }

        /// <summary>
        /// Enables Optimize when any listed drive is a non-SSD NTFS drive, even if none is
        /// selected; the optimize handler filters the selection again and does nothing when no
        /// eligible drive is selected.
        /// </summary>
        private void SetAnalyzeResultsState()
        {
            OptimizeSelectedButtonEnable = false;

            foreach (LDriveItem item in Drives)
            {
                if (!item.IsSSD && item.IsNTFS)
                {
                    OptimizeSelectedButtonEnable = true;
                }
            }
            IsOptimizingState = false;
            IsAnalyzeResultsState = true;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = false;
            IsOptimizedState = false;
            IsCanceledState = false;
        }

        private void SetAnalyzingDriveState()
        {
            IsOptimizingState = false;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = true;
            IsSelectDriveState = false;
            IsOptimizedState = false;
            IsCanceledState = false;
        }

        private void SetSelectDriveState()
        {
            IsOptimizingState = false;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = true;
            IsOptimizedState = false;
            IsCanceledState = false;
        }

        private void SetOptimizedState()
        {
            IsOptimizingState = false;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = false;
            IsOptimizedState = true;
            IsCanceledState = false;

            // Tells other screens that the accelerator tool finished; only a completed optimize
            // run publishes this, not a canceled or analyze-only run.
            _EventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish((int)ToolEnum.ActionAccelerator);

            
        }

        private void SetCanceledState()
        {
            IsOptimizingState = false;
            IsAnalyzeResultsState = false;
            IsAnalyzingDriveState = false;
            IsSelectDriveState = false;
            IsOptimizedState = false;
            IsCanceledState = true;
        }

        private void ToolModel_ResetCancel(ToolModelBase tool, ToolCancelEventArg e)
        { 
        }

        /// <summary>
        /// Called by the tool model while it works; returning the flag lets the Cancel button or a
        /// power event stop the running action.
        /// </summary>
        private void ToolModel_QueryCancel(ToolModelBase tool, ToolCancelEventArg e)
        {
            e.Cancel = OperationCanceled;
        }

    }
}
