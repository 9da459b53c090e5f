/*
 * Drives the Live Boost menu, where two Prism commands navigate through AppContext to the
 * real-time status page or to the power-profile management page. After each navigation, the
 * matching focus flag is re-raised so the bound menu item can react. Expanding the menu selects
 * the real-time page by default. Only the real-time path publishes LBRealTimeSelectedEvent on the
 * injected aggregator, which the constructor stores before either command exists. The class is
 * exported as non-shared, so every import gets its own expanded and focus state.
 */
#region [NameSpaces]
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using talnenia.Resources.Resources;
using talnenia.Infrastructure;
using System.Windows.Media.Animation;
#endregion

namespace SM.LiveBoost
{
	[Export(typeof(LiveBoostMenuViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LiveBoostMenuViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject
    {
        #region [Declarations]

        /// <summary>
        /// Set once in the constructor and used only when the real-time page is chosen.
        /// </summary>
        IEventAggregator _eventAggregator;

        Microsoft.Practices.Prism.Commands.DelegateCommand _RealTimeStausCommand = null;
        Microsoft.Practices.Prism.Commands.DelegateCommand _ManagePowerSenseCommand = null;

        /// <summary>
        /// Backs LiveBoostExpanded and starts false, so the first expand counts as a change and
        /// triggers navigation.
        /// </summary>
        bool _liveBoostChecked = false;
        bool _isRealTimeStatusFocused;
        bool _isManagePowerSenseFocused;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator"></param>
        [ImportingConstructor]
        public LiveBoostMenuViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // Both commands are created once here with no can-execute predicate, so they are
            // always enabled. The private setters stop outside code from swapping them.
            RealTimeStausCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnLBRealTimeStatusClicked);
            ManagePowerSenseCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(OnLBManagePowerSenseClicked);
        }

        public Microsoft.Practices.Prism.Commands.DelegateCommand RealTimeStausCommand
        {
            get { return _RealTimeStausCommand; }
            private set { _RealTimeStausCommand = value; }
        }
        public Microsoft.Practices.Prism.Commands.DelegateCommand ManagePowerSenseCommand
        {
            get { return _ManagePowerSenseCommand; }
            private set { _ManagePowerSenseCommand = value; }
        }

        /// <summary>
        /// Indicates if the Live Boost is Expanded
        /// </summary>
        public bool LiveBoostExpanded
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_liveBoostChecked); }
            set
            {
                // Equality guard: setting true while already expanded neither notifies nor
                // navigates again, and setting false only raises the notification.
                if (_liveBoostChecked != value)
                {
                    _liveBoostChecked = value;
                    RaisePropertyChanged(() => this.LiveBoostExpanded);

                    if (value)
                    {
                        OnLBRealTimeStatusClicked();
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if the Real Time Status is focused
        /// </summary>
        public bool IsRealTimeStatusFocused
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_isRealTimeStatusFocused); }
            set
            {
                // The assigned value is ignored. Raising one notification with the field false and
                // another with it true makes every set look like a false-to-true change to
                // bindings, even when the flag was already true, so a listener sees a fresh
                // transition on every click.
                this._isRealTimeStatusFocused = false;

                RaisePropertyChanged(() => this.IsRealTimeStatusFocused);

                this._isRealTimeStatusFocused = true;

                RaisePropertyChanged(() => this.IsRealTimeStatusFocused);
            }
        }

        /// <summary>
        /// Indicates if the Power Sense is focused
        /// </summary>
        public bool IsManagePowerSenseFocused
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_isManagePowerSenseFocused); }
            set
            {
                // Uses the same false-then-true notification pair as IsRealTimeStatusFocused.
                // Neither setter clears the other flag, so once both pages have been visited both
                // stay true.
                this._isManagePowerSenseFocused = false;

                RaisePropertyChanged(() => this.IsManagePowerSenseFocused);

                this._isManagePowerSenseFocused = true;

                RaisePropertyChanged(() => this.IsManagePowerSenseFocused);
            }

        }

        /// <summary>
        /// When RealTime Status is Clicked
        /// </summary>
        private void OnLBRealTimeStatusClicked()
        {
            //navigate to the Real Time Status page
            AppContext.DisplayView(ViewNames.LiveBoostRTSView, AppContext.NavigationCallback, true);

            //Raise the event as this is used to update the UI
            _eventAggregator.GetEvent<LBRealTimeSelectedEvent>().Publish(5);

            //Update the UI
            this.IsRealTimeStatusFocused = true;
        }

        /// <summary>
        /// When Manage PowerSense is Clicked
        /// </summary>
        private void OnLBManagePowerSenseClicked()
        {
            //navigate to the Manage PowerSense page
            AppContext.DisplayView(ViewNames.ManagePowerSenseView, AppContext.NavigationCallback, true);

            // Unlike the real-time path, no aggregator event is published here; only navigation
            // and the focus flag happen.
            this.IsManagePowerSenseFocused = true;
        }
    }

}
