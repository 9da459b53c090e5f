/*
 * Shows whether a firewall is active, and lets the user act on it. When the report-selected event
 * arrives, the view model reads a monitoring flag kept in the user settings database. If the flag
 * is on, it runs a firewall check through the SDK security tool. If it is off, it marks the page
 * as not monitored. Each check result passes through FirewallInfoAnalyzeThread to UpdateFWStatus,
 * which records the current status in _CurrentFwStatus and sets every bound visibility flag, text
 * and button state. The control button sends a remediation action chosen by that recorded status
 * and then runs the check again, and the monitoring button flips the stored flag and refreshes the
 * page.
 */
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using talnenia.Common;
using talnenia.SDKModels;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.Resources.Resources;
using talnenia.Controller;
using talnenia.Controller.SQLite;

namespace SM.InternetSecurity.ViewModels
{
    /// <summary>
    /// NonShared makes MEF build a new instance for every import, so each instance keeps its own
    /// status fields and its own event subscription.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(FirewallViewModel))]
    public class FirewallViewModel : NotificationObject
    {
        /// <summary>
        /// The states the page can display. The value last passed to UpdateFWStatus decides which
        /// remediation action the control button sends.
        /// </summary>
        private enum FwStatus
        {
            Enabled,
            Disabled,
            /// <summary>
            /// Chosen only when no third-party firewall is flagged, the Windows firewall is not
            /// reported enabled, and WindowsFwUseDomainPolicy is true.
            /// </summary>
            Domain,
            /// <summary>
            /// Used when monitoring is switched off, and as the starting value before any check has
            /// run.
            /// </summary>
            NotMonitored
        }

        #region "Commands"

        /// <summary>
        /// Sends a remediation action based on _CurrentFwStatus, then re-runs the check.
        /// </summary>
        public ICommand Btn_FW_Control_Command { get; set; }

        /// <summary>
        /// Re-runs the check directly, without looking at the monitoring flag.
        /// </summary>
        public ICommand Link_RefreshFWStatusCommand { get; set; }

        public ICommand Btn_OpenWindowsFwCommand { get; set; }

        /// <summary>
        /// Flips the stored monitoring flag and refreshes the monitoring text and the firewall
        /// status.
        /// </summary>
        public ICommand Btn_FW_Monitoring_Command { get; set; }

        public ICommand LearnFirewallInstalledCommand { get; set; }

        #endregion

        #region "Variables"

        /// <summary>
        /// Set true by FirewallInfoAnalyzeThread when a listed firewall is enabled while the
        /// Windows firewall is not. Each check clears it first, so it reflects the latest check.
        /// </summary>
        private bool _IsThirdPartyFwEnabled;
        /// <summary>
        /// Written only by UpdateFWStatus and the constructor, and read by the control button to
        /// choose its action.
        /// </summary>
        private FwStatus _CurrentFwStatus;
        private string _FwBkgImage;
        private bool _Switch_FW_Control;
        private string _Img_FirewallShield_Src;
        private bool _IsOpenWindowsFirewallSelectionVisible;
        private bool _FirewallDetectedControl_Visibility;
        private bool _FirewallDisabledControl_Visibility;
        private bool _FirewallNotMonitoredControl_Visibility;
        private bool _FirewallScanningControl_Visibility;
        private bool _Btn_FW_Control_Enabled;
        private bool _Btn_FW_ThirdParty_Control_Disabled;
        private string _Txt_DetectedFwDescription_Text;
        private string _Txt_DetectedFw_Text;
        private string _Txt_DetectedFw_Color;
        private string _Btn_FW_Control_Content;
        private string _Btn_FW_Monitoring_Content;
        private string _TxtWindowsFirewall;
        private string _Txt_WindowsFirewallMonitoring;

        #endregion

        #region "Constructor"

        [ImportingConstructor]
        public FirewallViewModel(IEventAggregator eventAggregator)
        {
            // Starting at NotMonitored means a click before the first check falls into the default
            // case, so it sends no action and only starts a fresh check.
            _CurrentFwStatus = FwStatus.NotMonitored;

            try
            {
                // DelegateCommand is created without a canExecute delegate, so the commands can
                // always run; whether the button is usable is governed by Btn_FW_Control_Enabled
                // instead.
                Btn_FW_Control_Command = new DelegateCommand(Btn_FW_Control_Clicked);
                Link_RefreshFWStatusCommand = new DelegateCommand(Link_RefreshFWStatusClicked);
                Btn_OpenWindowsFwCommand = new DelegateCommand(Btn_OpenWindowsFwClicked);
                Btn_FW_Monitoring_Command = new DelegateCommand(Btn_FW_Monitoring_Clicked);
                Btn_FW_Monitoring_Command = new DelegateCommand(Btn_FW_Monitoring_Clicked);
                LearnFirewallInstalledCommand = new DelegateCommand(LearnFirewallInstalledClick);

                // The page starts in the scanning state and stays there until UpdateFWStatus hides
                // the scanning panel.
                FirewallDetectedControl_Visibility = false;
                FirewallScanningControl_Visibility = true;

                // The event's integer payload arrives as toolId, which OnViewLoadedEvent does not
                // read.
                eventAggregator.GetEvent<FirewallReportSelectedEvent>().Subscribe(OnViewLoadedEvent);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. If only the subscription fails, the
                // commands still exist, but the page never receives load events.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }
        #endregion

        #region "Events"

        /// <summary>
        /// Runs each time the report is selected. When monitoring is on, it starts the check
        /// asynchronously and then ReadSMFWMonitoring runs the same check again synchronously on
        /// the calling thread. When monitoring is off, both paths end in
        /// UpdateFWStatus(NotMonitored).
        /// </summary>
        private void OnViewLoadedEvent(int toolId)
        {
            IsOpenWindowsFirewallSelectionVisible = false;

            if (SMFirewallMonitor)
            {
                FirewallInfoAnalyze();
            }
            else
            {
                UpdateFWStatus(FwStatus.NotMonitored);
            }
            ReadSMFWMonitoring();
        }

        /// <summary>
        /// Opens the help page whose address comes from
        /// EntitlementController.NoFirewallInstalled(), in the browser named by the WebBrowsers
        /// value.
        /// </summary>
        private void LearnFirewallInstalledClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.NoFirewallInstalled(), WebBrowsers.IExplore);
        }

        #endregion

        #region "Functions"


        /// <summary>
        /// Passing true makes ReadSMFWMonitoring write the opposite flag value before it refreshes.
        /// </summary>
        private void Btn_FW_Monitoring_Clicked()
        {
            ReadSMFWMonitoring(true);
        }


        /// <summary>
        /// The lambda reads _CurrentFwStatus when the worker starts rather than at click time.
        /// Awaiting the task lets any exception that escapes the worker be logged here.
        /// </summary>
        private async void Btn_FW_Control_Clicked()
        {
            try
            {
                await Task.Run(() => FirewallInfoRepairThread(_CurrentFwStatus));
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        private void Btn_OpenWindowsFwClicked()
        {
            // UseShellExecute lets the shell open the .msc file through its file association,
            // which starts the Windows Firewall management console.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("WF.msc") { UseShellExecute = true });
        }

        /// <summary>
        /// Because the monitoring flag is not checked, a refresh while monitoring is off replaces
        /// the not-monitored view with the real status.
        /// </summary>
        private void Link_RefreshFWStatusClicked()
        {
            FirewallInfoAnalyze();
        }

        /// <summary>
        /// async void returns to the caller at the first await, so callers cannot wait for the
        /// check to finish or see its errors. Errors are logged here instead.
        /// </summary>
        private async void FirewallInfoAnalyze()
        {
            try
            {
                // The analysis, and the property updates it triggers in UpdateFWStatus, run on a
                // thread-pool thread, not the UI thread.
                await Task.Run(() => FirewallInfoAnalyzeThread());

            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// The parameter has the same name as the enum type, and C# still resolves FwStatus.Enabled
        /// in the case labels to the enum member.
        /// </summary>
        private void FirewallInfoRepairThread(FwStatus FwStatus)
        {
            try
            {
                var Tool = SDKModel.Tools[ToolEnum.SecurityTool];

                switch (FwStatus )
                {
                    case FwStatus.Enabled:
                        Tool.PerformAction(ActionEnum.Remediate_DisabledFirewall, "", true);

                    break;

                    case FwStatus.Disabled:
                        Tool.PerformAction(ActionEnum.Remediate_InactiveFirewall, "", true);

                    break;

                    // Domain and NotMonitored send no action. UpdateFWStatus also sets
                    // Btn_FW_Control_Enabled to false for these two states.
                    default :break;
                }

                // Starts a new asynchronous check so the page shows the state after the action.
                // The call does not wait, so this method returns before the new status is
                // displayed.
                FirewallInfoAnalyze();
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Priority order: third-party firewall first, then Windows firewall enabled, then domain
        /// policy, then disabled. For example, FWList = [{Enabled = true}] with WindowsFwEnabled =
        /// false gives Enabled through the third-party branch. WindowsFwEnabled = true gives
        /// Enabled whatever the list holds. Both false with WindowsFwUseDomainPolicy = true gives
        /// Domain.
        /// </summary>
        private void FirewallInfoAnalyzeThread()
        {
            try
            {
                SecurityInfoToolResult Result = ((SecurityInfoToolModel)SDKModel.Tools[ToolEnum.SecurityTool]).PerformAction(ActionEnum.FirewallCheck, "", false);

                // Each check starts without a third-party firewall. With a null list, or with
                // entries whose Enabled is null, the flag stays false, and the decision rests on
                // the Windows flags alone.
                _IsThirdPartyFwEnabled = false;
                if (Result.FWList != null)
                {
                    foreach (var FwInfo in Result.FWList)
                    {
                        if (FwInfo.Enabled != null)
                        {
                            if (FwInfo.Enabled == true)
                            {
                                if (Result.WindowsFwEnabled == false)
                                {
                                    _IsThirdPartyFwEnabled = true;
                                }
                            }
                        }
                    }
                }

                if (!_IsThirdPartyFwEnabled)
                {
                    if (Result.WindowsFwEnabled == true)
                    {
                        UpdateFWStatus(FwStatus.Enabled);
                    }
                    else if (Result.WindowsFwUseDomainPolicy == true)
                    {
                        UpdateFWStatus(FwStatus.Domain);
                    }
                    else
                    {
                        UpdateFWStatus(FwStatus.Disabled);
                    }
                }
                else
                {
                    Btn_FW_ThirdParty_Control_Disabled = false;

                    // A third-party firewall is shown as Enabled, which is the same status as the
                    // Windows firewall being on.
                    UpdateFWStatus(FwStatus.Enabled);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// With Toogle true, it writes the opposite flag and calls itself once with Toogle false,
        /// so the recursion is only one level deep. The outer call then also reaches the final
        /// check block. As a result, after a toggle the check, or the not-monitored update, runs
        /// twice.
        /// </summary>
        private void ReadSMFWMonitoring(bool Toogle = false)
        {
            bool BoolValue = true;

            // Each read of SMFirewallMonitor queries the settings store again; there is no cached
            // value.
            switch (SMFirewallMonitor)
            {
                case true:

                    if (SMFirewallMonitor == BoolValue)
                    {
                        // Monitoring is on, so the text and button offer to disable it. The
                        // resource string receives the application name as its first format
                        // argument.
                        Txt_WindowsFirewallMonitoring = string.Format(Resources.Txt_WindowsFirewallMonitoring_Disable, AppProperties.ApplicationName);
                        Btn_FW_Monitoring_Content = Resources.GeneralProperty_Disable;

                        if (Toogle)
                        {
                            SMFirewallMonitor = false;
                            ReadSMFWMonitoring();
                        }
                    }

                    break;

                case false:
                    Txt_WindowsFirewallMonitoring = string.Format(Resources.Txt_WindowsFirewallMonitoring_Enable, AppProperties.ApplicationName);
                    Btn_FW_Monitoring_Content = Resources.GeneralProperty_Enable;
                    if (Toogle)
                    {
                        SMFirewallMonitor = true;
                        ReadSMFWMonitoring();
                    }
                    break;
            }

            // This check runs synchronously on the calling thread. When it comes from a button
            // click, that is the UI thread, so the UI waits until the SDK check returns.
            if (SMFirewallMonitor)
            {
                FirewallInfoAnalyzeThread();
            }
            else
            {
                UpdateFWStatus(FwStatus.NotMonitored);
            }
        }

        #endregion

        #region "UIBindings"

        public string FwBkgImage
        {
            get { return _FwBkgImage; }
            set
            {
                if (_FwBkgImage != value)
                {
                    _FwBkgImage = value;
                    RaisePropertyChanged(() => FwBkgImage);
                }
            }
        }

        /// <summary>
        /// This property has no backing field. A get reads the user setting, and a set stores the
        /// value as the string from bool.ToString(). Neither raises PropertyChanged.
        /// </summary>
        public bool SMFirewallMonitor
        {
            get { return InternetSecurityUtils.GetUserSetting(UserDataTableColumns.SMFirewallMonitor); }
            set { UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SMFirewallMonitor, value.ToString(), true); }
        }

        public string Img_FirewallShield_Src
        {
            get { return _Img_FirewallShield_Src; }
            set
            {
                if (_Img_FirewallShield_Src != value)
                {
                    _Img_FirewallShield_Src = value;
                    RaisePropertyChanged(() => Img_FirewallShield_Src);
                }
            }
        }

        /// <summary>
        /// The only place that turns a status into UI state and writes _CurrentFwStatus. Unlike the
        /// other cases, Domain leaves FirewallNotMonitoredControl_Visibility and
        /// FirewallDisabledControl_Visibility as the previous status set them.
        /// </summary>
        private void UpdateFWStatus(FwStatus FWStatus)
        {
            // These are defaults for every state. The Disabled and NotMonitored cases then turn
            // the detected panel back off.
            FirewallDetectedControl_Visibility = true;
            FirewallScanningControl_Visibility = false;

            switch (FWStatus)
            {
                case FwStatus.Domain:

                    _CurrentFwStatus = FwStatus.Domain;
                    Btn_FW_Control_Enabled = false;
                    Btn_FW_ThirdParty_Control_Disabled = false;
                    Txt_DetectedFwDescription_Text = Resources.Txt_DetectedFwDescription_Text_Domain;
                    TxtWindowsFirewall = Resources.TxtWindowsFirewall_Disable;
                    Btn_FW_Control_Content = Resources.GeneralProperty_Disable;
                    Txt_DetectedFw_Text = Resources.Txt_DetectedFw_Text_Domain;

                    break;

                case FwStatus.Enabled:

                    FirewallNotMonitoredControl_Visibility = false;
                    FirewallDetectedControl_Visibility = true;
                    FirewallScanningControl_Visibility = false;
                    FirewallDisabledControl_Visibility = false;

                    if (!_IsThirdPartyFwEnabled)
                    {
                        Btn_FW_ThirdParty_Control_Disabled = true;
                    }


                    _CurrentFwStatus = FwStatus.Enabled;
                    // The control button is enabled only for Enabled and Disabled, the two states
                    // that have a remediation action.
                    Btn_FW_Control_Enabled = true;
                    TxtWindowsFirewall = Resources.TxtWindowsFirewall_Disable;
                    Btn_FW_Control_Content = Resources.GeneralProperty_Disable;
                    Txt_DetectedFw_Text = Resources.Txt_DetectedFw_Text_Enabled;
                    Txt_DetectedFwDescription_Text = Resources.Txt_DetectedFwDescription_Text_Enabled;

                    break;

                case FwStatus.Disabled:

                    FirewallNotMonitoredControl_Visibility = false;
                    FirewallDetectedControl_Visibility = false;
                    FirewallScanningControl_Visibility = false;
                    FirewallDisabledControl_Visibility = true;

                    if (!_IsThirdPartyFwEnabled)
                    {
                        Btn_FW_ThirdParty_Control_Disabled = true;
                    }

                    _CurrentFwStatus = FwStatus.Disabled;
                    Btn_FW_Control_Enabled = true;
                    // For a disabled firewall, the texts and button offer Enable instead of
                    // Disable.
                    TxtWindowsFirewall = Resources.TxtWindowsFirewall_Enable;
                    Btn_FW_Control_Content = Resources.GeneralProperty_Enable;
                    Txt_DetectedFw_Text = Resources.Txt_DetectedFw_Text_Disabled;
                    Txt_DetectedFwDescription_Text = Resources.Txt_DetectedFwDescription_Text_Disabled;

                    break;

                case FwStatus.NotMonitored:

                    FirewallNotMonitoredControl_Visibility = true;
                    FirewallDetectedControl_Visibility = false;
                    FirewallScanningControl_Visibility = false;
                    FirewallDisabledControl_Visibility = false;
                    Btn_FW_ThirdParty_Control_Disabled = false;

                    _CurrentFwStatus = FwStatus.NotMonitored;
                    Btn_FW_Control_Enabled = false;
                    Txt_DetectedFwDescription_Text = Resources.Txt_DetectedFwDescription_Text_Disabled;
                    TxtWindowsFirewall = Resources.TxtWindowsFirewall_Disable;
                    Btn_FW_Control_Content = Resources.GeneralProperty_Disable;
                    Txt_DetectedFw_Text = Resources.Txt_DetectedFwDescription_Text_NotMonitored;

                    break;
            }
        }

        public bool IsOpenWindowsFirewallSelectionVisible
        {
            get { return _IsOpenWindowsFirewallSelectionVisible; }
            set
            {
                if (_IsOpenWindowsFirewallSelectionVisible != value)
                {
                    _IsOpenWindowsFirewallSelectionVisible = value;
                    RaisePropertyChanged(() => IsOpenWindowsFirewallSelectionVisible);
                }
            }
        }

        /// <summary>
        /// Like the other setters here, it raises PropertyChanged only when the value changes.
        /// UpdateFWStatus can therefore assign the same flag twice without sending a second
        /// notification.
        /// </summary>
        public bool FirewallDetectedControl_Visibility
        {
            get { return _FirewallDetectedControl_Visibility; }
            set
            {
                if (_FirewallDetectedControl_Visibility != value)
                {
                    _FirewallDetectedControl_Visibility = value;
                    RaisePropertyChanged(() => FirewallDetectedControl_Visibility);
                }
            }
        }

        public bool FirewallDisabledControl_Visibility
        {
            get { return _FirewallDisabledControl_Visibility; }
            set
            {
                if (_FirewallDisabledControl_Visibility != value)
                {
                    _FirewallDisabledControl_Visibility = value;
                    RaisePropertyChanged(() => FirewallDisabledControl_Visibility);
                }
            }
        }

        public bool FirewallNotMonitoredControl_Visibility
        {
            get { return _FirewallNotMonitoredControl_Visibility; }
            set
            {
                if (_FirewallNotMonitoredControl_Visibility != value)
                {
                    _FirewallNotMonitoredControl_Visibility = value;
                    RaisePropertyChanged(() => FirewallNotMonitoredControl_Visibility);
                }
            }
        }

        public bool FirewallScanningControl_Visibility
        {
            get { return _FirewallScanningControl_Visibility; }
            set
            {
                if (_FirewallScanningControl_Visibility != value)
                {
                    _FirewallScanningControl_Visibility = value;
                    RaisePropertyChanged(() => FirewallScanningControl_Visibility);
                }
            }
        }

        public bool Btn_FW_Control_Enabled
        {
            get { return _Btn_FW_Control_Enabled; }
            set
            {
                if (_Btn_FW_Control_Enabled != value)
                {
                    _Btn_FW_Control_Enabled = value;
                    RaisePropertyChanged(() => Btn_FW_Control_Enabled);
                }
            }
        }

        public bool Btn_FW_ThirdParty_Control_Disabled
        {
            get { return _Btn_FW_ThirdParty_Control_Disabled; }
            set
            {
                if (_Btn_FW_ThirdParty_Control_Disabled != value)
                {
                    _Btn_FW_ThirdParty_Control_Disabled = value;
                    RaisePropertyChanged(() => Btn_FW_ThirdParty_Control_Disabled);
                }
            }
        }

        public string Txt_DetectedFwDescription_Text
        {
            get { return _Txt_DetectedFwDescription_Text; }
            set
            {
                if (_Txt_DetectedFwDescription_Text != value)
                {
                    _Txt_DetectedFwDescription_Text = value;
                    RaisePropertyChanged(() => Txt_DetectedFwDescription_Text);
                }
            }
        }

        public string Txt_DetectedFw_Text
        {
            get { return _Txt_DetectedFw_Text; }
            set
            {
                if (_Txt_DetectedFw_Text != value)
                {
                    _Txt_DetectedFw_Text = value;
                    RaisePropertyChanged(() => Txt_DetectedFw_Text);
                }
            }
        }

        public string Txt_DetectedFw_Color
        {
            get { return _Txt_DetectedFw_Color; }
            set
            {
                if (_Txt_DetectedFw_Color != value)
                {
                    _Txt_DetectedFw_Color = value;
                    RaisePropertyChanged(() => Txt_DetectedFw_Color);
                }
            }
        }

        public string Btn_FW_Control_Content
        {
            get { return _Btn_FW_Control_Content; }
            set
            {
                if (_Btn_FW_Control_Content != value)
                {
                    _Btn_FW_Control_Content = value;
                    RaisePropertyChanged(() => Btn_FW_Control_Content);
                }
            }
        }

        public string Btn_FW_Monitoring_Content
        {
            get { return _Btn_FW_Monitoring_Content; }
            set
            {
                if (_Btn_FW_Monitoring_Content != value)
                {
                    _Btn_FW_Monitoring_Content = value;
                    RaisePropertyChanged(() => Btn_FW_Monitoring_Content);
                }
            }
        }

        public string TxtWindowsFirewall
        {
            get { return _TxtWindowsFirewall; }
            set
            {
                if (_TxtWindowsFirewall != value)
                {
                    _TxtWindowsFirewall = value;
                    RaisePropertyChanged(() => TxtWindowsFirewall);
                }
            }
        }

        /// <summary>
        /// Set only by ReadSMFWMonitoring, which formats it with the application name.
        /// </summary>
        public string Txt_WindowsFirewallMonitoring
        {
            get { return _Txt_WindowsFirewallMonitoring; }
            set
            {
                if (_Txt_WindowsFirewallMonitoring != value)
                {
                    _Txt_WindowsFirewallMonitoring = value;
                    RaisePropertyChanged(() => Txt_WindowsFirewallMonitoring);
                }
            }
        }

        #endregion
    }
}
