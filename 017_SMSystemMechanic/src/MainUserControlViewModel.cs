/*
 * Holds the shared state behind the main screen as bool flags, each raised through property
 * change, that decide which panel or popup is shown. Handlers for Prism events, entitlement events
 * and command clicks flip those flags. The panel handlers turn one of ActivateNow, ShowAbout,
 * ActivationControl and InstallOnAnotherComputer on and the other three off, and CloseButtonClick
 * turns all four off. Installs of the antivirus engine and the two add-on tools set an Installing
 * flag, start the install through utility classes, and wait for a completion message. Those
 * messages come through a MessagingServer started on its own thread at the end of the constructor,
 * and RouteResponse turns each known string into a flag change or a republished Prism event.
 */
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Windows.Input;
using System.ComponentModel.Composition;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using System.Windows;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using SMCommon;
using talnenia.Infrastructure.Utils;

namespace SM.SystemMechanic
{
    /// <summary>
    /// MEF shares one instance per container, so every importer sees the same panel and install
    /// flags, and the event subscriptions below are made only once per container.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(MainUserControlViewModel))]
    public class MainUserControlViewModel : NotificationObject, IDisposable
    {
        /// <summary>
        /// Assigned from the concrete WindowFactory import; used only to open the active care
        /// window.
        /// </summary>
        readonly IWindowFactory windowFactory;

        readonly IEventAggregator eventAggregator;

        /// <summary>
        /// Created in the constructor before the messaging thread starts; UpdateDefinitionThread,
        /// OnAppCloseEvent and Dispose all work on this same instance.
        /// </summary>
        MessagingServer mMsgServer = null;

        /// <summary>
        /// MEF builds the instance through this constructor. Order matters: mMsgServer is created
        /// before StartMessagingServer, whose thread reads it, and the server starts last, after
        /// the handlers it can trigger through RouteResponse are subscribed.
        /// </summary>
        [ImportingConstructor]
        public MainUserControlViewModel(IEventAggregator eventAggregator, WindowFactory windowFactory)
        {
            mMsgServer = new MessagingServer();
            this.windowFactory = windowFactory;
            this.eventAggregator = eventAggregator;
            eventAggregator.GetEvent<ActivateNowSelectedEvent>().Subscribe(OnActivateNowEvent);
            eventAggregator.GetEvent<AboutWindowSelectedEvent>().Subscribe(AboutClick);
            eventAggregator.GetEvent<InstallOnAnotherComputerSelectedEvent>().Subscribe(InstallOnAnotherComputerClick);
            eventAggregator.GetEvent<ActivationKeySelectedEvent>().Subscribe(ActivationKeySelectedClick);
            eventAggregator.GetEvent<AppCloseEvent>().Subscribe(OnAppCloseEvent);
            // A plain .NET event rather than a Prism one, so OnWindowsUpdatedEvent runs
            // synchronously on whatever thread raises it.
            GlobalSDKEvents.WindowsUpdatedEvent += OnWindowsUpdatedEvent;
            eventAggregator.GetEvent<ActiveCareSchedulerEvent>().Subscribe(ShowActiveCareWindow);
            eventAggregator.GetEvent<InstallSystemShieldEvent>().Subscribe(InstallSSEvent);
            // Also fed by RouteResponse, which publishes 0 for a completed AV install and 1 for a
            // failed one.
            eventAggregator.GetEvent<SystemShieldInstalledEvent>().Subscribe(SSInstalledEvent);
            eventAggregator.GetEvent<FistTimeSystemShieldInstallEvent>().Subscribe(FirstTimeInstallSS);
            eventAggregator.GetEvent<SystemShieldAVConflictEvent>().Subscribe(AVConflictHandler);
            eventAggregator.GetEvent<InstallPrivacyGuardianEvent>().Subscribe(InstallPGEvent);
            eventAggregator.GetEvent<InstallMalwareKillerEvent>().Subscribe(InstallMKEvent);

            CloseButtonCommand = new DelegateCommand(CloseButtonClick);
            SMScanCommand = new DelegateCommand(SMScanClick);
            ActivateCommand = new DelegateCommand(ActivateClick);
            InstallSSCommand = new DelegateCommand(InstallSS);
            DontInstallSSCommand = new DelegateCommand(DontInstallSSClick);
            ConfirmedSSInstallCommand = new DelegateCommand(ConfirmedInstallSSClick);
            OKConflictCommand = new DelegateCommand(OKConflictClick);
            RestartExitButtonCommand = new DelegateCommand(RestartExitButtonClicked);
            RestartNowButtonCommand = new DelegateCommand(RestartNowButtonClicked);
            RestartExitSSButtonCommand = new DelegateCommand(RestartExitSSButtonClicked);

            // Entitlement changes drive the System Shield upgrade, prompt and uninstall decisions
            // in ProductChangedHandler and ProductExpiredOrSSFree.
            EntitlementController.Instance.ProductChangedEvent += ProductChangedHandler;
            EntitlementController.Instance.ProductExpiredEvent += ProductExpiredOrSSFree;

            // Checks once at start-up so the restart prompt can show even if the update happened
            // before this view model existed; later checks come from OnWindowsUpdatedEvent.
            CheckRestartRequiredWindowsUpdated();

            StartMessagingServer();
        }

        private void OnWindowsUpdatedEvent(ToolEnum toolId)
        {
            // toolId is only logged; the check below does not depend on which tool raised the
            // event.
            Logging.Log("WindowsUpdateEvent received - toolId: " + toolId.ToString(), Category.Info, Priority.Low);
            CheckRestartRequiredWindowsUpdated();
        }

        #region Public Data Members
        /// <summary>
        /// Gets or sets the Close Command called on Card Close/Cancel button
        /// </summary>
        public ICommand CloseButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets the SM scan command
        /// </summary>
        public ICommand SMScanCommand { get; set; }

        /// <summary>
        /// Gets or sets the Activate command
        /// </summary>
        public ICommand ActivateCommand { get; set; }


        /// <summary>
        /// Gets or sets the Install System Shield command
        /// </summary>
        public ICommand InstallSSCommand { get; set; }

        /// <summary>
        /// Gets or sets the Don't Install System Shield command
        /// </summary>
        public ICommand DontInstallSSCommand { get; set; }

        /// <summary>
        /// Gets or sets the confirmed System Shield install command
        /// </summary>
        public ICommand ConfirmedSSInstallCommand { get; set; }

        /// <summary>
        /// Gets or sets the OK command called on the AV conflict pop up
        /// </summary>
        public ICommand OKConflictCommand { get; set; }
        
        /// <summary>
        /// Gets or sets the Restart Exit command called on restart/exit pop up
        /// </summary>
        public ICommand RestartExitButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets the Restart Now command called on restart/exit pop up
        /// </summary>
        public ICommand RestartNowButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets the Restart Exit after SS Install command called on restart/exit pop up
        /// </summary>
        public ICommand RestartExitSSButtonCommand { get; set; }

        private void InstallSSEvent(int id)
        {
            // The id payload is ignored; this event path and InstallSSCommand both end in
            // InstallSS.
            InstallSS();
        }

        private void InstallPGEvent(int id)
        {
            // Set before the install starts; the only place that clears it is RouteResponse on the
            // PGInstalled message.
            InstallingPrivacyGuardian = true;
            InfrastructureUtils.InstallPrivacyGuardian();
        }

        private void InstallMKEvent(int id)
        {
            // Set before the install starts; the only place that clears it is RouteResponse on the
            // MKInstalled message.
            InstallingMalwareKiller = true;
            InfrastructureUtils.InstallMalwareKiller();
        }

        private void RestartNowButtonClicked()
        {
            // Runs the Windows shutdown command with /r, which restarts, and /t 00, a zero-second
            // delay.
            CommonUtil.StartShutDown("shutdown.exe /r /t 00");
        }

        private void RestartExitButtonClicked()
        {
            if (eventAggregator != null)
            {
                // Prism subscribers on the default publisher thread run inside Publish, so this
                // class's OnAppCloseEvent closes the messaging server before the application shuts
                // down.
                eventAggregator.GetEvent<AppCloseEvent>().Publish("1");
            }
            // Application.Shutdown closes the WPF side, and Environment.Exit then ends the process
            // even if foreground threads, such as the one started in StartMessagingServer, are
            // still running.
            System.Windows.Application.Current.Shutdown(0);

            //exit the process
            System.Environment.Exit(0);
        }

        private void CheckRestartRequiredWindowsUpdated()
        {
            // Only ever sets RestartRequired to true; nothing in this class sets it back, so the
            // flag stays true for the life of this instance.
            if (!CommonUtil.IsWindowsUpdating()) return;

            RestartRequired = true;
        }

        /// <summary>
        ///     Shows the first time System Shield install prompt
        /// </summary>
        private void FirstTimeInstallSS(int id)
        {
            // Shows the first-run install prompt; InstallSS or DontInstallSSClick later clear it.
            IsFirstProRunPrompt = true;
            // do not publish PopupStates.InstallSSFirstTimeRun popup again after closing parent popup
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowInstallSystemShieldDialog, bool.FalseString, true);
        }

        private void AVConflictHandler(int id)
        {
            // The conflict text is copied before the flag is raised, so the list already holds the
            // new value when IsOtherAVsFound changes.
            ListOfConflictingAVs = InfrastructureUtils.ListOfConflictingAVs;
            IsOtherAVsFound = true;
        }

        private void OKConflictClick()
        {
            // Only hides the conflict popup; ListOfConflictingAVs keeps its last value until the
            // next conflict event.
            IsOtherAVsFound = false;
        }

        /// <summary>
        /// Reached from InstallSSCommand and InstallSSEvent. It hides the first-run prompt, then
        /// starts the same install as the confirmation button. ConfirmedSSInstallCommand goes
        /// straight to ConfirmedInstallSSClick and leaves IsFirstProRunPrompt as it is.
        /// </summary>
        private void InstallSS()
        {
            IsFirstProRunPrompt = false;
            ConfirmedInstallSSClick();
        }

        private void DontInstallSSClick()
        {
            IsFirstProRunPrompt = false;
        }

        private void ConfirmedInstallSSClick()
        {
            // Marks the engine install busy before starting it. SSInstalledEvent clears the mark
            // when SystemShieldInstalledEvent arrives, and RouteResponse publishes that event for
            // both the AVInstalled and AVInstallFailed messages.
            InstallingAVEngine = true;
            // Passes the current multiple-AV result from InfrastructureUtils straight through to
            // the installer.
            SystemShieldUtil.InstallAVEngine(InfrastructureUtils.MultipleAVsFound);
        }

        private void SSInstalledEvent(int id)
        {
            // Cleared for either result, so the busy state ends whether the install worked or not.
            InstallingAVEngine = false;
            // Id 1 is what RouteResponse publishes for AVInstallFailed. Example: the message
            // AVInstallFailed gives Publish(1), so InstallingAVEngine becomes false and
            // RestartRequiredToInstallAVEngine becomes true, while AVInstalled gives Publish(0)
            // and only ends the busy state.
            if (id == 1)
            {
                RestartRequiredToInstallAVEngine = true;
            }
        }

        private void RestartExitSSButtonClicked()
        {
            // Only hides the popup raised in SSInstalledEvent; no restart or exit happens in this
            // handler.
            RestartRequiredToInstallAVEngine = false;
        }

        /// <summary>
        ///     Event called when a trial user is enabled to pro or vice versa.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ProductChangedHandler(object sender, EventArgs e)
        {
            // Scheduled tasks are verified on every product change, before any System Shield
            // decision.
            InfrastructureUtils.VerifyScheduledTasks();
            // A System Shield product that is not free has its installed product upgraded to pro.
            if (EntitlementController.IsSystemShield && !EntitlementController.IsFreeProduct)
            {
                SystemShieldUtil.UpdateToPro();
            }

            // Skipped while the activation panel is open (ActivateNow). In that case
            // CloseButtonClick raises the same prompt when the panel closes, under the same System
            // Shield and engine-missing conditions.
            if (EntitlementController.IsSystemShield && !SystemShieldUtil.IsAVInstalled() && !ActivateNow)
            {
                // sync with other tools and display if not activate now and not pro key
                IsFirstProRunPrompt = true;
            }
            // A product without System Shield that still has the AV engine gets the engine
            // removed. The three checks are independent, so one change can both upgrade and raise
            // the prompt.
            if (!EntitlementController.IsSystemShield && SystemShieldUtil.IsAVInstalled())
            {
                // if not pro -> uninstall here
                SystemShieldUtil.UnInstallAVEngine();
            }
        }

        private void ProductExpiredOrSSFree(object sender, EventArgs e)
        {
            // Expiry and the free case both go to SystemShieldUtil.UpdateProduct, with no flag
            // changes here.
            SystemShieldUtil.UpdateProduct();
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        ///     Event called on confirmation of the about control
        /// </summary>
        /// <param name="window">The window.</param>
        private void AboutClick(object window)
        {
            // A new AboutControlViewModel is built each time the panel opens, so nothing carries
            // over from an earlier open.
            AboutControlVM = new AboutControlViewModel(eventAggregator);
            ActivateNow = false;
            InstallOnAnotherComputer = false;
            ActivationControl = false;
            // Like the other panel handlers, it turns its own flag on and the other three off, so
            // at most one of the four panels is shown.
            ShowAbout = true;
        }

        private void ActivationKeySelectedClick(int obj)
        {
            // A fresh overlay view model for each selection, as with the other panels.
            ActivationOverlay = new ActivationOverlayControlViewModel(eventAggregator);
            ActivationControl = true;
            ActivateNow = false;
            InstallOnAnotherComputer = false;
            ShowAbout = false;
        }

        private void InstallOnAnotherComputerClick(int obj)
        {
            InstallOnAnotherComputerVM = new InstallOnAnotherComputerViewModel(eventAggregator);
            ActivateNow = false;
            ActivationControl = false;
            InstallOnAnotherComputer = true;
            ShowAbout = false;
        }

        private void ShowActiveCareWindow(int toolId)
        {
            // The window is opened first, then ActiveCareToasterEvent is published with 0; toolId
            // is not used.
            windowFactory.ShowActiveCareWindow(eventAggregator);
            eventAggregator.GetEvent<ActiveCareToasterEvent>().Publish(0);
        }

        #endregion Private Methods

        #region OnActivateNowEvent

        /// <summary>
        /// OnActivateNowEvent event method
        /// </summary>
        /// <param name="id">Id</param>
        private void OnActivateNowEvent(int id = 0)
        {
            // SerialNumberDisplay must run first because it replaces SerialNumberVM; the next call
            // then goes to the new instance.
            SerialNumberDisplay();
            SerialNumberVM.OnActivateNowEvent();
        }

        /// <summary>
        ///     Activate now button ui change
        /// </summary>
        private void SerialNumberDisplay()
        {
            // A new SerialNumberValidationViewModel each time. Its CloseSerialNumberUI is wired to
            // CloseButtonClick, so closing the serial number UI also resets the panels here.
            SerialNumberVM = new SerialNumberValidationViewModel(eventAggregator);
            SerialNumberVM.CloseSerialNumberUI += CloseButtonClick;
            ActivateNow = true;
            ShowAbout = false;
            ActivationControl = false;
            InstallOnAnotherComputer = false;
        }

        /// <summary>
        /// Resets all four panel flags. The ActivateNow check must come before ActivateNow is
        /// cleared: closing the activation panel for System Shield without the AV engine brings
        /// back the first-run prompt that ProductChangedHandler held back.
        /// </summary>
        private void CloseButtonClick()
        {
            // Subscribed from SNValidation
            if (EntitlementController.IsSystemShield && !SystemShieldUtil.IsAVInstalled() && ActivateNow)
            {
                IsFirstProRunPrompt = true;
            }

            ActivateNow = false;
            ShowAbout = false;
            InstallOnAnotherComputer = false;
            ActivationControl = false;
        }

        #endregion OnActivateNowEvent

        /// <summary>
        ///     SM scan button ui change
        /// </summary>
        private void SMScanClick()
        {
            // Assumes SerialNumberVM already exists, and only SerialNumberDisplay assigns it.
            SerialNumberVM.SMScanClick();
            // Then closes the panels through the same path as the close button, including its
            // install prompt check.
            CloseButtonClick();
        }

        /// <summary>
        ///     Activate now button ui change
        /// </summary>
        private void ActivateClick()
        {
            // Uses the default id of 0.
            OnActivateNowEvent();
        }

        #region AppClosing
        private void OnAppCloseEvent(string appClose)
        {
            //Stop the messaging server
            if (mMsgServer != null)
            {
                // Closes the server without disposing it; Dispose does both.
                mMsgServer.CloseServer();
            }
        }

        #endregion //AppClosing

        #region StartMsgServer CommnicationProcessing

        private void StartMessagingServer()
        {
            try
            {
                // A separate thread, so the constructor returns without waiting for StartServer. A
                // new Thread is a foreground thread by default.
                Thread th = new Thread(UpdateDefinitionThread);
                th.Start();
            }
            catch (Exception ex)
            {
                // Only a failure to create or start the thread is caught here. Exceptions thrown
                // inside StartServer happen on the new thread and are not caught by this block.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Thread that handle definition update event handlers
        /// </summary>
        private void UpdateDefinitionThread()
        {
            // Passes RouteResponse as the callback; StartServer runs on the thread started by
            // StartMessagingServer.
            mMsgServer.StartServer(RouteResponse);
        }

        private void RouteResponse(string message)
        {
            // Uses exact, case-sensitive string comparison, so message must not be null, and an
            // unknown message falls through every branch with no effect. Definition messages map
            // to SystemShieldUpdateEvent 0 for done and 1 for failed, and the three display
            // messages map to 2, 3 and 4. Install messages map to SystemShieldInstalledEvent 0 or
            // 1.
            if (message.Equals(SMConstants.AVDefsMessage))
            {
                // handle update definitions complete file here, get results
                eventAggregator.GetEvent<SystemShieldUpdateEvent>().Publish(0);
            }
            else if (message.Equals(SMConstants.AVDefsFailedMessage))
            {
                // handle update definitions fail
                eventAggregator.GetEvent<SystemShieldUpdateEvent>().Publish(1);
            }
            else if (message.Equals(SMConstants.AVInstalled))
            {
                // handle AV install complete
                eventAggregator.GetEvent<SystemShieldInstalledEvent>().Publish(0);
            }
            else if (message.Equals(SMConstants.AVInstallFailed))
            {
                // handle AV install fail
                eventAggregator.GetEvent<SystemShieldInstalledEvent>().Publish(1);
            }
            else if (message.Equals(SMConstants.AVDisplaySS))
            {
                // handle display popup event in sm because this is the only app that has access to the event aggregator
                eventAggregator.GetEvent<SystemShieldUpdateEvent>().Publish(2);
            }
            else if (message.Equals(SMConstants.AVDisplaySSScan))
            {
                // handle display popup event in sm because this is the only app that has access to the event aggregator
                eventAggregator.GetEvent<SystemShieldUpdateEvent>().Publish(3);
            }
            else if (message.Equals(SMConstants.AVDisplaySSSettings))
            {
                // handle display popup event in sm because this is the only app that has access to the event aggregator
                eventAggregator.GetEvent<SystemShieldUpdateEvent>().Publish(4);
            }
            else if (message.Equals(SMConstants.PGInstalled))
            {
                // Add-on installs get no Prism event; the busy flag set in InstallPGEvent is
                // cleared here directly.
                InstallingPrivacyGuardian = false;
            }
            else if (message.Equals(SMConstants.MKInstalled))
            {
                InstallingMalwareKiller = false;
            }
        }

        #endregion //StartMsgServer CommunicationProcessing

        #region INPC Properties

        /// <summary>
        /// Gets or sets a value indicating whether [activate now].
        /// </summary>
        /// <value><c>true</c> if [activate now]; otherwise, <c>false</c>.</value>
        public bool ActivateNow
        {
            // Every setter in this region raises PropertyChanged even when the value does not
            // change.
            get { return mActivateNow; }
            set
            {
                mActivateNow = value;
                RaisePropertyChanged(() => ActivateNow);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show about].
        /// </summary>
        /// <value><c>true</c> if [show about]; otherwise, <c>false</c>.</value>
        public bool ShowAbout
        {
            get { return mShowAbout; }
            set
            {
                mShowAbout = value;
                RaisePropertyChanged(() => ShowAbout);
            }
        }

        /// <summary>
        /// restart boolean
        /// </summary>
        public bool RestartRequired
        {
            // Set true only by CheckRestartRequiredWindowsUpdated.
            get { return mRestartRequired; }
            set
            {
                mRestartRequired = value;
                RaisePropertyChanged(() => RestartRequired);
            }
        }

        /// <summary>
        /// ActivationControl boolean
        /// </summary>
        public bool ActivationControl
        {
            get { return mActivationControl; }
            set
            {
                mActivationControl = value;
                RaisePropertyChanged(() => ActivationControl);
            }
        }

        /// <summary>
        /// InstallOnAnotherComputer boolean
        /// </summary>
        public bool InstallOnAnotherComputer
        {
            get { return mInstallOnAnotherComputer; }
            set
            {
                mInstallOnAnotherComputer = value;
                RaisePropertyChanged(() => InstallOnAnotherComputer);
            }
        }

        /// <summary>
        /// Gets or sets the SerialNumberVM.
        /// </summary>
        /// <value>The SerialNumberVM ViewModel.</value>
        public SerialNumberValidationViewModel SerialNumberVM
        {
            get { return mSerialNumberVM; }
            set
            {
                mSerialNumberVM = value;
                RaisePropertyChanged(() => SerialNumberVM);
            }
        }

        /// <summary>
        /// Gets or sets the AboutControlVM.
        /// </summary>
        /// <value>The AboutControlVM ViewModel.</value>
        public AboutControlViewModel AboutControlVM
        {
            get { return mAboutControlVM; }
            set
            {
                mAboutControlVM = value;
                RaisePropertyChanged(() => AboutControlVM);
            }
        }

        /// <summary>
        /// Gets or sets the ActivationOverlay.
        /// </summary>
        /// <value>The ActivationOverlay ViewModel.</value>
        public ActivationOverlayControlViewModel ActivationOverlay
        {
            get { return mActivationOverlay; }
            set
            {
                mActivationOverlay = value;
                RaisePropertyChanged(() => ActivationOverlay);
            }
        }
        /// <summary>
        /// Gets or sets the InstallOnAnotherComputerVM.
        /// </summary>
        /// <value>The InstallOnAnotherComputerVM ViewModel.</value>
        public InstallOnAnotherComputerViewModel InstallOnAnotherComputerVM
        {
            get { return mInstallOnAnotherComputerVM; }
            set
            {
                mInstallOnAnotherComputerVM = value;
                RaisePropertyChanged(() => InstallOnAnotherComputerVM);
            }
        }

        /// <summary>
        /// Raised by FirstTimeInstallSS, ProductChangedHandler and CloseButtonClick; cleared by
        /// InstallSS and DontInstallSSClick.
        /// </summary>
        public bool IsFirstProRunPrompt
        {
            get { return mIsFirstProRunPrompt; }
            set
            {
                mIsFirstProRunPrompt = value;
                RaisePropertyChanged(() => IsFirstProRunPrompt);
            }
        }
        public bool IsOtherAVsFound
        {
            // True from AVConflictHandler until OKConflictClick.
            get { return isOtherAVsFound; }
            set
            {
                isOtherAVsFound = value;
                RaisePropertyChanged(() => IsOtherAVsFound);
            }
        }

        public bool InstallingAVEngine
        {
            // True from ConfirmedInstallSSClick until SSInstalledEvent.
            get { return mInstallingAVEngine; }
            set
            {
                mInstallingAVEngine = value;
                RaisePropertyChanged(() => InstallingAVEngine);
            }
        }

        public bool InstallingMalwareKiller
        {
            get { return mInstallingMalwareKiller; }
            set
            {
                mInstallingMalwareKiller = value;
                RaisePropertyChanged(() => InstallingMalwareKiller);
            }
        }

        public bool InstallingPrivacyGuardian
        {
            get { return mInstallingPrivacyGuardian; }
            set
            {
                mInstallingPrivacyGuardian = value;
                RaisePropertyChanged(() => InstallingPrivacyGuardian);
            }
        }

        public bool RestartRequiredToInstallAVEngine
        {
            // Raised only for a failed engine install result (id 1) and cleared only by
            // RestartExitSSButtonClicked.
            get { return mRestartRequiredToInstallAVEngine; }
            set
            {
                mRestartRequiredToInstallAVEngine = value;
                RaisePropertyChanged(() => RestartRequiredToInstallAVEngine);
            }
        }

        public string ListOfConflictingAVs
        {
            // Text copied from InfrastructureUtils by AVConflictHandler; starts as an empty
            // string.
            get { return listOfConflictingAVs; }
            set
            {
                listOfConflictingAVs = value;
                RaisePropertyChanged(() => ListOfConflictingAVs);
            }
        }

        #endregion INPC Properties

        #region Privage Members

        /// <summary>
        /// The panel and popup flags all start false, so no panel is shown until an event or
        /// command turns one on.
        /// </summary>
        bool mActivateNow;

        bool mShowAbout;

        bool mRestartRequired;

        bool mRestartRequiredToInstallAVEngine = false;

        bool mActivationControl = false;

        bool mInstallOnAnotherComputer = false;

        //properties
        SerialNumberValidationViewModel mSerialNumberVM;

        AboutControlViewModel mAboutControlVM;

        ActivationOverlayControlViewModel mActivationOverlay;

        InstallOnAnotherComputerViewModel mInstallOnAnotherComputerVM;

        private bool mIsFirstProRunPrompt = false;
        bool isOtherAVsFound = false;

        bool mInstallingAVEngine = false;
        bool mInstallingMalwareKiller = false;
        bool mInstallingPrivacyGuardian = false;

        string listOfConflictingAVs = string.Empty;
        #endregion Privage Members

        #region IDisposable Members

        /// <summary>
        /// Closes and then disposes the server. OnAppCloseEvent may already have closed it, so
        /// CloseServer can run twice on the same instance.
        /// </summary>
        public void Dispose()
        {
            if (mMsgServer != null)
            {
                mMsgServer.CloseServer();
                mMsgServer.Dispose();
            }
        }
        #endregion

    }
}
