/*
 * Drives the memory-recovery screen. A Prism selection event loads the tool model, hooks its
 * cancel query and, on first display, starts an analysis. Refresh reruns the analysis and the
 * defragment button runs the resolution action; both go through StartToolActionThread, which runs
 * PerformToolAction on a thread-pool task. bPerformAnalysisOnLoadedEvent picks which of the two
 * runs, and bUserHasCanceled is the shared flag the tool reads back through QueryCancel. Results
 * are formatted onto bound text and percentage properties through the dispatcher, and the Is*State
 * flags switch between the analyze, analyzing, progress, result and canceled panels.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using talnenia.Common;
using talnenia.SDK.Interop;
using talnenia.Resources.Resources;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.ComponentModel.Composition;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// The shared creation policy gives one instance per container, so these fields persist across
    /// visits to the screen, including the attached tool handlers and the displayed results.
    /// </summary>
    [Export(typeof(MemoryMechanicViewModel)), PartCreationPolicy(CreationPolicy.Shared)]
    public class MemoryMechanicViewModel : NotificationObject
    {
        private ToolModelBase ToolModel;
        /// <summary>
        /// Profile name passed to the tool. It starts as SELECT_ALL and on load is replaced by the
        /// first entry of Action_TypeValues that the tool's Profiles contains.
        /// </summary>
        private string Txt_ActionValue = ProfileEnum.SELECT_ALL.ToString();
        /// <summary>
        /// Order matters: when the tool supports more than one profile, DETECTION_ONLY wins over
        /// AUTO_FIX, which wins over SELECT_ALL.
        /// </summary>
        private string[] Action_TypeValues = new string[] { ProfileEnum.DETECTION_ONLY.ToString(), ProfileEnum.AUTO_FIX.ToString(), ProfileEnum.SELECT_ALL.ToString() };
        /// <summary>
        /// Selects the branch in PerformToolAction: true runs PerformAnalysis and false runs the
        /// RESOLUTION action. It is set just before each StartToolActionThread call.
        /// </summary>
        private bool bPerformAnalysisOnLoadedEvent = true;
        /// <summary>
        /// Read by ToolModel_QueryCancel. It is cleared at the start of each load, refresh and
        /// defragment, so an earlier cancel does not stop the next run.
        /// </summary>
        private bool bUserHasCanceled = false;

        private IEventAggregator _eventAggregator;

        private bool bAnalyzeState;
        private bool bIsAnalyzingState;
        private bool bProgressState;
        private bool bResultState;
        private bool bIsCanceledState;
        private string Txt_IsNavigatingFrom;
        private string Txt_AvailableMemPerc;
        private string Txt_MemoryMechTemplateRecovered;
        private int Value_ResultMemRecoveredValue;
        private int Value_ResultMemInUseValue;
        private string TxtHeaderToolNameIn;
        private string TxtHeaderToolDescriptionIn;
        private string MemInUseValue;
        private string Value_MemAvailableValue;
        private string Value_MemRecoveredValue;
        private string Value_MemTotalValue;
        private string Value_lastPerformedDateAndTime;

        // Commands
        public ICommand CancelButtonCommand { get; set; }
        public ICommand ExitButtonCommand { get; set; }
        public ICommand RefreshButtonCommand { get; set; }
        public ICommand DefragmentMemButtonCommand { get; set; }
        public ICommand OptionsButtonCommand { get; set; }

        [ImportingConstructor]
        public MemoryMechanicViewModel(IEventAggregator eventAggregator)
        {
            // Commands
            _eventAggregator = eventAggregator;
            // The subscription is made once because the instance is shared. Each publish of
            // MemoryMechanicSelectedEvent runs OnViewLoadedEvent with the tool id.
            _eventAggregator.GetEvent<MemoryMechanicSelectedEvent>().Subscribe(OnViewLoadedEvent);
            ExitButtonCommand = new DelegateCommand(ExitButtonClicked);
            RefreshButtonCommand = new DelegateCommand(RefreshButtonClicked);
            DefragmentMemButtonCommand = new DelegateCommand(DefragmentMemButtonClicked);
            CancelButtonCommand = new DelegateCommand(CancelButtonClicked);
            OptionsButtonCommand = new DelegateCommand(OptionsButtonClicked);

            // Single Source of Truth Values
            Txt_MemInUseValue = string.Format(Resources.MemoryMech_Template_In_Use, "");
            // Formatting with an empty argument yields the blank templates. OnViewLoadedEvent
            // compares Txt_MemInUseValue against the same blank string to tell that no result has
            // been shown yet. Txt_MemTotalValue stays null until a result arrives.
            Txt_MemAvailableValue = string.Format(Resources.MemoryMech_Template_Available, "");
            Txt_MemRecoveredValue = string.Format(Resources.MemoryMech_Template_Recovered, "");
        }

        private void CancelButtonClicked()
        {
            CancelClickEvent();
        }

        /// <summary>
        /// Publishes 0 as the tool id on OptionsSelectedEvent, then switches the shell to the full
        /// options view.
        /// </summary>
        private void OptionsButtonClicked()
        {
            // Send Options tool id
            _eventAggregator.GetEvent<OptionsSelectedEvent>().Publish(0);

            // Switch View
            AppContext.DisplayFullView(Resources.OptionsTitle);
        }
        #region Event Triggers
        /// <summary>
        /// Only raises the flag and shows the cancelling text. The tool sees the request solely
        /// through ToolModel_QueryCancel, and after the action returns, SetResultState picks the
        /// canceled panel.
        /// </summary>
        private void CancelClickEvent()
        {
            bUserHasCanceled = true;
            Txt_Progress = Resources.Cancelling;
        }

        /// <summary>
        /// Detaches the cancel handlers attached in OnViewLoadedEvent before returning to the main
        /// control. The null check covers an exit before any load has set ToolModel.
        /// </summary>
        private void ExitButtonClicked()
        {
            if (ToolModel != null)
            {
                ToolModel.QueryCancel -= new ToolCancelEventHandler(ToolModel_QueryCancel);
                ToolModel.ResetCancel -= new ToolResetCancelEventHandler(ToolModel_ResetCancel);
            }

            AppContext.ShowMainControl();
        }

        private void RefreshButtonClicked()
        {
            // Reruns the analysis only, using the profile already held in Txt_ActionValue.
            bUserHasCanceled = false;
            bPerformAnalysisOnLoadedEvent = true;
            StartToolActionThread();
        }

        private void DefragmentMemButtonClicked()
        {
            // Runs the RESOLUTION action, which moves the screen through the progress panel to the
            // result or canceled panel.
            bUserHasCanceled = false;
            bPerformAnalysisOnLoadedEvent = false;
            StartToolActionThread();
        }

        #endregion
        #region Odd stuff
        /// <summary>
        /// Runs on each selection of this tool. It resets the panels to the analyze state, attaches
        /// the tool's cancel handlers, shows the date of the last stored result and the header
        /// text, and picks the profile. Analysis starts automatically only while the in-use text
        /// still equals the blank constructor template, so a later visit keeps the previous figures
        /// until Refresh. Any exception is logged and leaves the remaining steps undone.
        /// </summary>
        private void OnViewLoadedEvent(int toolId)
        {
            try
            {
                bUserHasCanceled = false;
                SetAnalyzeState();

                ToolModel = SDKModel.Tools[ToolEnum.MEMORY_DEFRAG];
                ToolModel.QueryCancel -= new ToolCancelEventHandler(ToolModel_QueryCancel);
                ToolModel.ResetCancel -= new ToolResetCancelEventHandler(ToolModel_ResetCancel);
                ToolModel.QueryCancel += new ToolCancelEventHandler(ToolModel_QueryCancel);
                ToolModel.ResetCancel += new ToolResetCancelEventHandler(ToolModel_ResetCancel);


                // The stored result is read with the AUTO_FIX profile, whatever profile is chosen
                // below. A null result leaves the previous date text in place.
                MemoryDefragToolResult Result = (MemoryDefragToolResult)ToolModel.ReadToolResult(ActionEnum.DIAGNOSTIC, ProfileEnum.AUTO_FIX.ToString());
                if (Result != null)
                {
                    Txt_lastPerformedDateAndTime = Result.TimeStamp.ToShortDateString();
                }

                TxtHeaderToolName = ToolModel.DisplayName;
                TxtHeaderToolDescription = ToolModel.Description;

                // If none of the three profiles is present, Txt_ActionValue keeps its earlier
                // value.
                foreach (string profile in Action_TypeValues)
                {
                    if (ToolModel.Profiles.ContainsKey(profile))
                    {
                        Txt_ActionValue = profile;
                        break;
                    }
                }

                if (Txt_MemInUseValue == string.Format(Resources.MemoryMech_Template_In_Use, ""))
                {
                    bPerformAnalysisOnLoadedEvent = true;
                    StartToolActionThread();
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }


        private void ToolModel_ResetCancel(ToolModelBase tool, ToolCancelEventArg e)
        {

        }

        /// <summary>
        /// Answers the tool's cancel query with the flag set by CancelClickEvent, so cancellation
        /// takes effect only when the tool raises QueryCancel.
        /// </summary>
        private void ToolModel_QueryCancel(ToolModelBase tool, ToolCancelEventArg e)
        {
            e.Cancel = bUserHasCanceled;
        }
        #endregion

        /// <summary>
        /// Declared async void so command handlers can fire it without awaiting. The work runs on a
        /// thread-pool thread and control returns to the UI thread at once. Exceptions from the
        /// task are logged here, although PerformToolAction already catches its own.
        /// </summary>
        async void StartToolActionThread()
        {
            try
            {
                await Task.Run(() => { PerformToolAction(); });
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }
 
        /// <summary>
        /// Needs ToolModel from OnViewLoadedEvent; if it is null, the NullReferenceException is
        /// caught and logged. The state flags are set on the worker thread, while the result text
        /// is posted to the UI dispatcher at Background priority, so it appears after
        /// SetResultState has already switched panels.
        /// </summary>
        public void PerformToolAction()
        {
            try
            {
                ToolResultModelBase returnResult = null;

                //if triggered by loaded event, perform analysis
                //else perform action
                if (bPerformAnalysisOnLoadedEvent)
                {
                    IsAnalyzingState = true;
                    returnResult = ToolModel.PerformAnalysis(Txt_ActionValue, false, "") as ToolResultModelBase;
                    IsAnalyzingState = false;
                }
                else
                {
                    SetProgressState();
                    // The direct cast throws InvalidCastException for any other result type, and
                    // the catch below logs it. The analysis branch instead relies on the as-cast
                    // further down, which simply skips the display.
                    returnResult = (MemoryDefragToolResult)ToolModel.PerformAction(ActionEnum.RESOLUTION, Txt_ActionValue, false, "");
                    SetResultState();
                }

                // In the action branch, SetResultState has already run and published the repaired
                // event before this return.
                if (returnResult == null) return;

                MemoryDefragToolResult Result = returnResult as MemoryDefragToolResult;

                if (Result != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        Txt_MemInUseValue = string.Format(Resources.MemoryMech_Template_In_Use, Result.MemoryInUseFmt);
                        Txt_MemAvailableValue = string.Format(Resources.MemoryMech_Template_Available, Result.AvailableMemoryFmt);
                        Txt_MemTotalValue = string.Format(Resources.MemoryMech_Template_Total, Result.TotalMemoryFmt);
                        TxtAvailableMemPerc = Result.MemoryLoad.ToString();

                        // Skipped when either value is zero, so the bar values from the previous
                        // run stay. Example: TotalMemory 8192 and RecoveredMemory 1024 give a
                        // factor of 12.5. Math.Round rounds half to even, giving 12, and with
                        // MemoryLoad 60, ResultMemRecoveredValue becomes 72.
                        if ((Result.TotalMemory > 0) && (Result.RecoveredMemory > 0))
                        {
                            double factor = ((double)Result.RecoveredMemory / (double)Result.TotalMemory) * 100;
                            ResultMemInUseValue = Result.MemoryLoad;
                            ResultMemRecoveredValue = (int)Math.Round(factor) + ResultMemInUseValue;
                        }

                        // An empty formatted recovery shows the literal None in both texts.
                        // Txt_MemRecoveredValue uses the header template, while
                        // MemoryMechTemplateRecovered uses the recovered template.
                        if (Result.RecoveredMemoryFmt != "")
                        {
                            Txt_MemRecoveredValue = string.Format(Resources.MemoryMech_Template_Header_text, Result.RecoveredMemoryFmt);
                            MemoryMechTemplateRecovered = string.Format(Resources.MemoryMech_Template_Recovered, Result.RecoveredMemoryFmt);
                        }
                        else
                        {
                            Txt_MemRecoveredValue = "None";
                            MemoryMechTemplateRecovered = "None";
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
                if (IsProgressState)
                {
                    SetAnalyzeState();
                }
            }
        }
        #region Markup Views and Text
        /// <summary>
        /// Shows only the analyze panel.
        /// </summary>
        private void SetAnalyzeState()
        {
            IsCanceledState = false;
            IsAnalyzeState = true;
            IsProgressState = false;
            IsAnalyzingState = false;
            IsResultState = false;
        }
        /// <summary>
        /// Also sets the progress text, which CancelClickEvent may overwrite with the cancelling
        /// text during the run.
        /// </summary>
        private void SetProgressState()
        {
            IsCanceledState = false;
            IsAnalyzeState = false;
            IsProgressState = true;
            IsAnalyzingState = false;
            IsResultState = false;
            Txt_Progress = Resources.Defragmenting_system_memory_with_elipsis;
        }
        /// <summary>
        /// Chooses the result or canceled panel from bUserHasCanceled, and publishes
        /// HomePageToolRepairedEvent with the MEMORY_DEFRAG id in both cases.
        /// </summary>
        private void SetResultState()
        {
            IsAnalyzeState = false;
            IsProgressState = false;
            IsAnalyzingState = false;

            if (!bUserHasCanceled)
            {
                IsCanceledState = false;
                IsResultState = true;
            }
            else
            {
                IsResultState = false;
                IsCanceledState = true;
            }

            _eventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish((int)ToolEnum.MEMORY_DEFRAG);
        }

        /// <summary>
        /// Each setter in this region raises PropertyChanged only when the value actually changes,
        /// so repeated calls from the state methods do not refresh bindings needlessly.
        /// </summary>
        public bool IsAnalyzeState
        {
            get { return bAnalyzeState; }
            set
            {
                if (bAnalyzeState != value)
                {
                    bAnalyzeState = value;
                    RaisePropertyChanged(() => IsAnalyzeState);
                }
            }
        }
        public bool IsAnalyzingState
        {
            get { return bIsAnalyzingState; }
            set
            {
                if (bIsAnalyzingState != value)
                {
                    bIsAnalyzingState = value;
                    RaisePropertyChanged(() => IsAnalyzingState);
                }
            }
        }
        public bool IsProgressState
        {
            get { return bProgressState; }
            set
            {
                if (bProgressState != value)
                {
                    bProgressState = value;
                    RaisePropertyChanged(() => IsProgressState);
                }
            }
        }
        public bool IsResultState
        {
            get { return bResultState; }
            set
            {
                if (bResultState != value)
                {
                    bResultState = value;
                    RaisePropertyChanged(() => IsResultState);
                }
            }
        }

        public bool IsCanceledState
        {
            get { return bIsCanceledState; }
            set
            {
                if (bIsCanceledState != value)
                {
                    bIsCanceledState = value;
                    RaisePropertyChanged(() => IsCanceledState);
                }
            }
        }

        /// <summary>
        /// Backed by the Txt_IsNavigatingFrom field; holds either the progress text or the
        /// cancelling text.
        /// </summary>
        public string Txt_Progress
        {
            get { return Txt_IsNavigatingFrom; }
            set
            {
                if (Txt_IsNavigatingFrom != value)
                {
                    Txt_IsNavigatingFrom = value;
                    RaisePropertyChanged(() => Txt_Progress);
                }
            }
        }

        /// <summary>
        /// Holds the last result's MemoryLoad as text.
        /// </summary>
        public string TxtAvailableMemPerc
        {
            get { return Txt_AvailableMemPerc; }
            set
            {
                if (Txt_AvailableMemPerc != value)
                {
                    Txt_AvailableMemPerc = value;
                    RaisePropertyChanged(() => TxtAvailableMemPerc);
                }
            }
        }

        public string MemoryMechTemplateRecovered
        {
            get { return Txt_MemoryMechTemplateRecovered; }
            set
            {
                if (Txt_MemoryMechTemplateRecovered != value)
                {
                    Txt_MemoryMechTemplateRecovered = value;
                    RaisePropertyChanged(() => MemoryMechTemplateRecovered);
                }
            }
        }

        /// <summary>
        /// Bar value equal to MemoryLoad plus the rounded recovered percentage of total memory. It
        /// is updated only when both TotalMemory and RecoveredMemory are positive.
        /// </summary>
        public int ResultMemRecoveredValue
        {
            get { return Value_ResultMemRecoveredValue; }
            set
            {
                if (Value_ResultMemRecoveredValue != value)
                {
                    Value_ResultMemRecoveredValue = value;
                    RaisePropertyChanged(() => ResultMemRecoveredValue);
                }
            }
        }

        public int ResultMemInUseValue
        {
            get { return Value_ResultMemInUseValue; }
            set
            {
                if (Value_ResultMemInUseValue != value)
                {
                    Value_ResultMemInUseValue = value;
                    RaisePropertyChanged(() => ResultMemInUseValue);
                }
            }
        }

        public string TxtHeaderToolName
        {
            get { return TxtHeaderToolNameIn; }
            set
            {
                if (TxtHeaderToolNameIn != value)
                {
                    TxtHeaderToolNameIn = value;
                    RaisePropertyChanged(() => TxtHeaderToolName);
                }
            }
        }

        public string TxtHeaderToolDescription
        {
            get { return TxtHeaderToolDescriptionIn; }
            set
            {
                if (TxtHeaderToolDescriptionIn != value)
                {
                    TxtHeaderToolDescriptionIn = value;
                    RaisePropertyChanged(() => TxtHeaderToolDescription);
                }
            }
        }

        /// <summary>
        /// Starts as the blank in-use template, which OnViewLoadedEvent treats as the sign that no
        /// result has been shown yet.
        /// </summary>
        public string Txt_MemInUseValue
        {
            get { return MemInUseValue; }
            set
            {
                if (MemInUseValue != value)
                {
                    MemInUseValue = value;
                    RaisePropertyChanged(() => Txt_MemInUseValue);
                }
            }
        }

        public string Txt_MemAvailableValue
        {
            get { return Value_MemAvailableValue; }
            set
            {
                if (Value_MemAvailableValue != value)
                {
                    Value_MemAvailableValue = value;
                    RaisePropertyChanged(() => Txt_MemAvailableValue);
                }
            }
        }

        public string Txt_MemRecoveredValue
        {
            get { return Value_MemRecoveredValue; }
            set
            {
                if (Value_MemRecoveredValue != value)
                {
                    Value_MemRecoveredValue = value;
                    RaisePropertyChanged(() => Txt_MemRecoveredValue);
                }
            }
        }

        public string Txt_MemTotalValue
        {
            get { return Value_MemTotalValue; }
            set
            {
                if (Value_MemTotalValue != value)
                {
                    Value_MemTotalValue = value;
                    RaisePropertyChanged(() => Txt_MemTotalValue);
                }
            }
        }

        /// <summary>
        /// Short date of the stored AUTO_FIX diagnostic result's TimeStamp; stays null when no
        /// result was read.
        /// </summary>
        public string Txt_lastPerformedDateAndTime
        {
            get { return Value_lastPerformedDateAndTime; }
            set
            {
                if (Value_lastPerformedDateAndTime != value)
                {
                    Value_lastPerformedDateAndTime = value;
                    RaisePropertyChanged(() => Txt_lastPerformedDateAndTime);
                }
            }
        }
        #endregion
    }
}
