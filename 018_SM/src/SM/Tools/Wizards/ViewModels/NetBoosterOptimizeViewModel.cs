/*
 * Runs the network booster screen by switching a set of boolean flags that the view binds to. When
 * the selection event arrives, the tool model is fetched from the SDK tool table, its action begin
 * and end events are hooked, and the initial state is shown. Buttons either toggle the
 * confirmation flag or store a mode in m_OptMode and start the tool action. The begin and end
 * handlers read that stored mode to pick the progress or result flag. Every state setter clears
 * the other six flags, so exactly one is true after each call.
 */
using System;
using System.Windows.Input;
using System.ComponentModel.Composition;

using talnenia.SDK;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using talnenia.Infrastructure;

using talnenia.Common;

using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Logging;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// NonShared makes MEF build a new instance for each import, so each one holds its own flags
    /// and its own event subscription.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(NetBoosterOptimizeViewModel))]
    public class NetBoosterOptimizeViewModel : NetBoosterViewModelBase
    {
        #region Constructor

        /// <summary>
        /// MEF supplies both arguments; wizardParentViewModel is not stored or used here.
        /// </summary>
        [ImportingConstructor]
        public NetBoosterOptimizeViewModel(WizardParentViewModel wizardParentViewModel, IEventAggregator eventAggregator)
        {
            try
            {
                this.m_EventAggregator = eventAggregator;

                // Nothing is loaded at construction; the tool model is only fetched once
                // NetBoosterOptimizeSelectedEvent is published.
                this.m_EventAggregator.GetEvent<NetBoosterOptimizeSelectedEvent>().Subscribe(OnViewLoadedEvent);

                // The commands are built without a can-execute delegate, so they report themselves
                // as always executable.
                ExitButtonCommand = new DelegateCommand(ExitButtonClicked);
                OptimizeButtonCommand = new DelegateCommand(OptimizeButtonClicked);
                OptimizeOKButtonCommand = new DelegateCommand(OptimizeOKButtonClicked);
                OptimizeCancelButtonCommand = new DelegateCommand(OptimizeCancelButtonClicked);
                RestoreOriginalButtonCommand = new DelegateCommand(RestoreOriginalButtonClicked);
                RestoreDefaultButtonCommand = new DelegateCommand(RestoreDefaultButtonClicked);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so construction still completes even
                // if a later step failed.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }
        #endregion Constructor

        public ICommand ExitButtonCommand { get; set; }
        public ICommand OptimizeButtonCommand { get; set; }
        public ICommand OptimizeOKButtonCommand { get; set; }
        public ICommand OptimizeCancelButtonCommand { get; set; }
        public ICommand RestoreOriginalButtonCommand { get; set; }
        public ICommand RestoreDefaultButtonCommand { get; set; }

        private void ExitButtonClicked()
        {
            // Leaves the screen without touching any state flag, so the flags keep their last
            // values.
            AppContext.ShowMainControl();
        }

        /// <summary>
        /// toolId is ignored. The mode is set to ReadCurrentSettings first, and neither switch has
        /// a case for it, so a begin or end event in that mode changes no flag.
        /// </summary>
        private void OnViewLoadedEvent(int toolId)
        {
            m_OptMode = OptimizationMode.ReadCurrentSettings;

            // The cast throws InvalidCastException if the NetBooster entry is not a
            // NetBoosterToolModel.
            ToolModel = (NetBoosterToolModel)SDKModel.Tools[ToolEnum.NetBooster];
            // Each load hooks the shared tool once, so an action ends with one repaired event.
            ToolModel.ActionBegin -= ToolModel_ActionBegin;
            ToolModel.ActionEnd -= ToolModel_ActionEnd;
            ToolModel.ActionBegin += ToolModel_ActionBegin;
            ToolModel.ActionEnd += ToolModel_ActionEnd;

            // Clears any pending confirmation so that the screen opens in the initial state
            // without the prompt.
            NetBoosterConfirm = false;
            SetInitialState();
        }

        private void OptimizeButtonClicked()
        {
            // Only raises the confirmation prompt; nothing runs until the OK command.
            NetBoosterConfirm = true;
        }

        private void OptimizeOKButtonClicked()
        {
            NetBoosterConfirm = false;

            // The mode must be stored before the action starts, because the ActionBegin and
            // ActionEnd handlers read m_OptMode to choose which flags to set.
            m_OptMode = OptimizationMode.Optimize;
            StartToolActionThread();
        }

        private void OptimizeCancelButtonClicked()
        {
            NetBoosterConfirm = false;
        }

        private void RestoreOriginalButtonClicked()
        {
            // The restore commands skip the confirmation step and start the action at once.
            m_OptMode = OptimizationMode.RestoreOriginal;
            StartToolActionThread();
        }

        private void RestoreDefaultButtonClicked()
        {
            m_OptMode = OptimizationMode.RestoreWindowsDefault;
            StartToolActionThread();
        }

        #region Helpers


        /// <summary>
        /// Maps the stored mode to a result state, for example RestoreOriginal leaves
        /// RestoreResultsState true and the other six flags false. The home page event is published
        /// after the switch for every mode, including ReadCurrentSettings, which sets no flag.
        /// </summary>
        private void ToolModel_ActionEnd(ToolModelBase tool, ActionEventArgs e)
        {
            switch (m_OptMode)
            {
                case OptimizationMode.Optimize:
                    SetOptimizeResultsState();
                    break;
                case OptimizationMode.RestoreOriginal:
                    SetRestoreResultsState();
                    break;
                case OptimizationMode.RestoreWindowsDefault:
                    SetRestoreResultsWindowsState();
                    break;
            }

            //Publish HomePageToolRepaired event
            m_EventAggregator.GetEvent<HomePageToolRepairedEvent>().Publish((int)ToolEnum.NetBooster);

        }

        /// <summary>
        /// Mirrors the end handler with the progress flags, so the pairs are Optimize to
        /// OptimizingState, RestoreOriginal to RestoringState, and RestoreWindowsDefault to
        /// RestoringWindowsState.
        /// </summary>
        private void ToolModel_ActionBegin(ToolModelBase tool, ActionEventArgs e)
        {
            switch (m_OptMode)
            {
                case OptimizationMode.Optimize:
                    SetOptimizingState(); 
                    break;
                case OptimizationMode.RestoreOriginal:
                    
                    SetRestoringState();
                    break;
                case OptimizationMode.RestoreWindowsDefault:
                    SetRestoringWindowsState(); 
                    break;
            }
        }
        #endregion Helpers

        #region Animation Helpers
        /// <summary>
        /// Resets to the screen shown before any action. NetBoosterConfirm is not part of this
        /// group and is left unchanged.
        /// </summary>
        private void SetInitialState()
        {
            OptimizeResultsState = false;
            RestoreResultsState = false;
            OptimizingState = false;
            RestoringState = false;
            RestoringWindowsState = false;
            InitialState = true;

            RestoreResultsWindowsState = false;

        }

        /// <summary>
        /// Each of these setters writes all seven flags, not only the one that changes, so the
        /// result is the same whatever state came before.
        /// </summary>
        private void SetOptimizeResultsState()
        {

            OptimizeResultsState = true;
            RestoreResultsState = false;
            RestoreResultsWindowsState = false;
            OptimizingState = false;
            RestoringState = false;
            RestoringWindowsState = false;
            InitialState = false;
        }

        private void SetRestoreResultsState()
        {

            OptimizeResultsState = false;
            RestoreResultsState = true;
            RestoreResultsWindowsState = false;
            OptimizingState = false;
            RestoringState = false;
            RestoringWindowsState = false;
            InitialState = false;
        }

        private void SetRestoreResultsWindowsState()
        {

            OptimizeResultsState = false;
            RestoreResultsState = false;
            RestoreResultsWindowsState = true;
            OptimizingState = false;
            RestoringState = false;
            RestoringWindowsState = false;
            InitialState = false;
        }

        /// <summary>
        /// Runs from the ActionBegin handler, so the progress state replaces whichever initial or
        /// result state is showing.
        /// </summary>
        private void SetOptimizingState()
        {
            OptimizeResultsState = false;
            RestoreResultsState = false;
            RestoreResultsWindowsState = false;

            OptimizingState = true;
            RestoringState = false;
            RestoringWindowsState = false;
            InitialState = false;
        }

        private void SetRestoringState()
        {

            OptimizeResultsState = false;
            RestoreResultsState = false;
            RestoreResultsWindowsState = false;

            OptimizingState = false;
            RestoringState = true;
            RestoringWindowsState = false;
            InitialState = false;
        }

        private void SetRestoringWindowsState()
        {

            OptimizeResultsState = false;
            RestoreResultsState = false;
            RestoreResultsWindowsState = false;
            OptimizingState = false;
            RestoringState = false;
            RestoringWindowsState = true;
            InitialState = false;
        }

        /// <summary>
        /// Each flag setter compares before assigning, so repeating a value raises no
        /// PropertyChanged. Calling SetOptimizeResultsState twice therefore notifies the view only
        /// on the first call.
        /// </summary>
        private bool _optimizeResultsState;
        public bool OptimizeResultsState
        {
            get { return _optimizeResultsState; }
            set
            {
                if (_optimizeResultsState != value)
                {
                    _optimizeResultsState = value;
                    RaisePropertyChanged(() => OptimizeResultsState);
                }
            }
        }

        private bool _restoreResultsState;
        public bool RestoreResultsState
        {
            get { return _restoreResultsState; }
            set
            {
                if (_restoreResultsState != value)
                {
                    _restoreResultsState = value;
                    RaisePropertyChanged(() => RestoreResultsState);
                }
            }
        }

        /// <summary>
        /// This flag is the result state for RestoreWindowsDefault, and it is set only by
        /// SetRestoreResultsWindowsState.
        /// </summary>
        private bool _restoreResultsWindowsState;
        public bool RestoreResultsWindowsState
        {
            get { return _restoreResultsWindowsState; }
            set
            {
                if (_restoreResultsWindowsState != value)
                {
                    _restoreResultsWindowsState = value;
                    RaisePropertyChanged(() => RestoreResultsWindowsState);
                }
            }
        }

        private bool _optimizingState;
        public bool OptimizingState
        {
            get { return _optimizingState; }
            set
            {
                if (_optimizingState != value)
                {
                    _optimizingState = value;
                    RaisePropertyChanged(() => OptimizingState);
                }
            }
        }

        private bool _restoringState;
        public bool RestoringState
        {
            get { return _restoringState; }
            set
            {
                if (_restoringState != value)
                {
                    _restoringState = value;
                    RaisePropertyChanged(() => RestoringState);
                }
            }
        }

        private bool _restoringWindowsState;
        public bool RestoringWindowsState
        {
            get { return _restoringWindowsState; }
            set
            {
                if (_restoringWindowsState != value)
                {
                    _restoringWindowsState = value;
                    RaisePropertyChanged(() => RestoringWindowsState);
                }
            }
        }

        /// <summary>
        /// InitialState is true only after SetInitialState, and every other state setter clears it.
        /// </summary>
        private bool _initialState;
        public bool InitialState
        {
            get { return _initialState; }
            set
            {
                if (_initialState != value)
                {
                    _initialState = value;
                    RaisePropertyChanged(() => InitialState);
                }
            }
        }

        /// <summary>
        /// The confirmation flag sits outside the seven state flags. It is set only by the Optimize
        /// command and cleared by the OK command, the Cancel command and the view-loaded handler.
        /// </summary>
        private bool _netBoosterConfirm;
        public bool NetBoosterConfirm
        {
            get { return _netBoosterConfirm; }
            set
            {
                if (_netBoosterConfirm != value)
                {
                    _netBoosterConfirm = value;
                    RaisePropertyChanged(() => NetBoosterConfirm);
                }
            }
        }

        #endregion Animation Helpers
    }
}
