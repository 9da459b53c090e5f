 /*
  * Presents the network tuning tool. It reads the current, original and system-default TCP
  * settings and the DNS choice from the tool model, and shows them as display text and combo
  * indices. It also sends edited or preset values back. Every action follows one path: a button
  * sets m_OptMode (and Apply also fills prop), then NetBoosterConfirm shows the confirmation, and
  * RestoreOKButtonClicked starts the tool action. ActionEnd then queues a fresh read, and
  * ModelChanged refreshes the view through UpdateView. OKButtonCommandEnabled tracks unsaved
  * edits: the editable setters turn it on and a refresh turns it off.
  */
 using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;

using talnenia.SDK;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using talnenia.Common;
using talnenia.Resources.Resources;
using talnenia.Infrastructure;
using System.Windows.Threading;

namespace SM.Tools.Wizards.ViewModels
{
    /// <summary>
    /// Exported as a shared MEF part, so one instance serves every visit to the screen. Fields such
    /// as OKButtonPressed and the edited values live on between visits until the next read replaces
    /// them.
    /// </summary>
    [Export(typeof(NetTunerViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NetTunerViewModel : NetBoosterViewModelBase
    {
        /// <summary>
        /// Bound commands, each wrapping one handler below; OptimizeOK and OptimizeCancel answer
        /// the confirmation that every Apply, OK and restore action raises.
        /// </summary>
        public ICommand ExitButtonCommand { get; set; }
        public ICommand ApplyButtonCommand { get; set; }
        public ICommand OKButtonCommand { get; set; }
        public ICommand RestoreOptimalButtonCommand { get; set; }
        public ICommand RestoreDefaultButtonCommand { get; set; }
        public ICommand RestoreOriginalButtonCommand { get; set; }
        public ICommand OptimizeOKButtonCommand { get; set; }
        public ICommand OptimizeCancelButtonCommand { get; set; }

        /// <summary>
        /// Set only by OKButtonClicked; it tells RestoreOKButtonClicked to leave the screen after
        /// starting the action, and either confirmation answer clears it.
        /// </summary>
        private bool OKButtonPressed = false;

        /// <summary>
        /// Set in UpdateView's dispatcher callback from whether a faster DNS server was found; when
        /// false, ApplyButtonClicked never picks the DNS update.
        /// </summary>
        private bool dnsComboEnabled;
        /// <summary>
        /// The two visibility flags are set in UpdateView's dispatcher callback: the optimal entry
        /// always ends up visible, while the default entry is shown only when a faster server was
        /// found.
        /// </summary>
        private bool dns_Use_DefaultVisible;
        private bool dns_Use_OptimalVisible;
        /// <summary>
        /// True once an editable value changes after the last refresh; UpdateView, load and every
        /// confirmed action clear it.
        /// </summary>
        private bool okButtonCommandEnabled;
        /// <summary>
        /// Shows the progress grid while a tool action runs; set on load and on confirm, and
        /// cleared when ModelChanged arrives.
        /// </summary>
        private bool grid_AnalysisInProgressVisibility;

        /// <summary>
        /// Display text of the current settings; MTU, initial RTO and SYN retransmissions hold the
        /// number as text, and the rest hold names taken from TcpValues.
        /// </summary>
        private string tCP_MTU_Value;
        private string tCP_ADD_ON_CONGESTION_PRV;
        private string tCP_CHIMMEY_OFFLOAD_STATE;
        private string tCP_Non_Sack_RTT_Resiliency;
        private string tCP_RCV_SEGMENT_COAL_STATE;
        private string tCP_NET_DMA_STATE;
        private string tCP_InitialRTO;
        private string tCP_RCV_WIN_AUTO_TUN;
        private string tCP_RCV_SIDE_SCALING_STATE;
        private string tCP_MaxSYNRetransmissions;
        private string tCP_NaglesAlgorithmState;
        private string tCP_ECN_CAPABILITY;
        private string tCP_DIRECT_DCA;
        private string tCP_RFC_1323_TIMESTAMPS;

        /// <summary>
        /// Display text of the original settings, filled from resultModel.OriginalTCP and never
        /// edited in this class.
        /// </summary>
        private string tCP_MTU_Value_o;
        private string tCP_ADD_ON_CONGESTION_PRV_o;
        private string tCP_CHIMMEY_OFFLOAD_STATE_o;
        private string tCP_Non_Sack_RTT_Resiliency_o;
        private string tCP_RCV_SEGMENT_COAL_STATE_o;
        private string tCP_NET_DMA_STATE_o;
        private string tCP_InitialRTO_o;
        private string tCP_RCV_WIN_AUTO_TUN_o;
        private string tCP_RCV_SIDE_SCALING_STATE_o;
        private string tCP_MaxSYNRetransmissions_o;
        private string tCP_NaglesAlgorithmState_o;
        private string tCP_ECN_CAPABILITY_o;
        private string tCP_DIRECT_DCA_o;
        private string tCP_RFC_1323_TIMESTAMPS_o;

        /// <summary>
        /// Display text of the system-default settings, filled from resultModel.DefaultTCP.
        /// </summary>
        private string tCP_MTU_Value_w;
        private string tCP_ADD_ON_CONGESTION_PRV_w;
        private string tCP_CHIMMEY_OFFLOAD_STATE_w;
        private string tCP_Non_Sack_RTT_Resiliency_w;
        private string tCP_RCV_SEGMENT_COAL_STATE_w;
        private string tCP_NET_DMA_STATE_w;
        private string tCP_InitialRTO_w;
        private string tCP_RCV_WIN_AUTO_TUN_w;
        private string tCP_RCV_SIDE_SCALING_STATE_w;
        private string tCP_MaxSYNRetransmissions_w;
        private string tCP_NaglesAlgorithmState_w;
        private string tCP_ECN_CAPABILITY_w;
        private string tCP_DIRECT_DCA_w;
        private string tCP_RFC_1323_TIMESTAMPS_w;

        private string dns_in_use;
        /// <summary>
        /// Original DNS server text, copied from resultModel.OriginalDNSServer on each refresh.
        /// </summary>
        private string dns_o;

        /// <summary>
        /// Combo selections, holding the same integer codes the model uses, so UpdateView copies
        /// them straight in and ApplyButtonClicked copies them straight out to prop.
        /// </summary>
        private int tCP_ADD_ON_CONGESTION_PRV_idx;
        private int tCP_CHIMMEY_OFFLOAD_STATE_idx;
        private int tCP_Non_Sack_RTT_Resiliency_idx;
        private int tCP_RCV_SEGMENT_COAL_STATE_idx;
        private int tCP_NET_DMA_STATE_idx;
        private int tCP_RCV_WIN_AUTO_TUN_idx;
        private int tCP_RCV_SIDE_SCALING_STATE_idx;
        private int tCP_NaglesAlgorithmState_idx;
        private int tCP_ECN_CAPABILITY_idx;
        private int tCP_DIRECT_DCA_idx;
        private int tCP_RFC_1323_TIMESTAMPS_idx;
        private int dns_idx;

        /// <summary>
        /// Labels for the two DNS combo entries, formatted from localized resources with server
        /// names.
        /// </summary>
        private string dnS_Use_Optimal;
        private string dnS_Use_Default;

        /// <summary>
        /// When true the confirmation is shown; what runs after it depends on the m_OptMode chosen
        /// before it was raised.
        /// </summary>
        private bool netBoosterConfirm;
       
        /// <summary>
        /// Subscribes to the tool-selected and culture events and builds the commands. Any
        /// exception is logged and not thrown, so the part is still created, but every step after
        /// the failing one is skipped.
        /// </summary>
        [ImportingConstructor]
        public NetTunerViewModel(WizardParentViewModel wizardParentViewModel, IEventAggregator eventAggregator)
        {
         
            try
            {
                m_EventAggregator = eventAggregator;
                // Nothing is read until NetTunerSelectedEvent fires; its handler starts the first
                // read of the settings.
                m_EventAggregator.GetEvent<NetTunerSelectedEvent>().Subscribe(OnViewLoadedEvent);
                m_EventAggregator.GetEvent<UICultureChangeEvent>().Subscribe(OnUICultureChangedEvent);

                ExitButtonCommand = new DelegateCommand(ExitButtonClicked);
                ApplyButtonCommand = new DelegateCommand(ApplyButtonClicked);
                OKButtonCommand = new DelegateCommand(OKButtonClicked);
                RestoreOptimalButtonCommand = new DelegateCommand(RestoreOptimalButtonCommandClicked);
                RestoreDefaultButtonCommand = new DelegateCommand(RestoreDefaultButtonCommandClicked);
                RestoreOriginalButtonCommand = new DelegateCommand(RestoreOriginalButtonCommandClicked);
                OptimizeOKButtonCommand = new DelegateCommand(RestoreOKButtonClicked);
                OptimizeCancelButtonCommand = new DelegateCommand(RestoreCancelButtonClicked);
                // ModelChanged comes from the base class and is how the view learns that a tool
                // action has updated resultModel.
                ModelChanged += new ChangedEventHandler(NetTunerViewModel_ModelChanged);

                // Starts with the confirmation hidden; the setter raises nothing here because the
                // field already defaults to false.
                NetBoosterConfirm = false;
               
            }
            catch (Exception ex)
            {
                // Logged at low priority under this method's name; the exception goes no further.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);   
            }
        }
		
		/// <summary>
		/// Rebuilds the localized names first, then re-applies the last result so every displayed
		/// name switches language; without a result yet, UpdateView does nothing.
		/// </summary>
		private void OnUICultureChangedEvent(int _call)
        {
          RefreshTcpValuesnames();

          UpdateView();      
        }
        /// <summary>
        /// The order is fixed because UpdateView uses each model code as an index here: code 0
        /// shows NB_Default, 1 NB_Enabled, 2 NB_Disabled, and so on up to 10 for
        /// NetBooster_Loading. A code below 0 or above 10 throws IndexOutOfRangeException in
        /// UpdateView.
        /// </summary>
        private void RefreshTcpValuesnames()
        {
            TcpValues = new string[] { Resources.NB_Default, Resources.NB_Enabled, Resources.NB_Disabled, 
                                                    Resources.NB_Normal, Resources.NB_Highlyrestricted, Resources.NB_Restricted, 
                                                    Resources.NB_Experimental, Resources.NB_Automatic, Resources.NB_None, Resources.NB_Ctcp, Resources.NetBooster_Loading };                                               
        }
             /// <summary>
             /// Runs after a tool action updates the model: it refreshes every field, then hides
             /// the progress grid shown when the action began.
             /// </summary>
             void NetTunerViewModel_ModelChanged(object sender, EventArgs e)
        {
            UpdateView();

            Grid_AnalysisInProgressVisibility = false;
        }

        #region Methods

        /// <summary>
        /// Leaves the screen without writing anything; unsaved edits stay in this shared instance
        /// until the next read overwrites them.
        /// </summary>
        private void ExitButtonClicked()
        {
            AppContext.ShowMainControl();
        }
        /// <summary>
        /// Setters here and below compare first, so assigning the value already held raises no
        /// PropertyChanged and has no side effect.
        /// </summary>
        public bool DNSComboEnabled
        {
            get { return dnsComboEnabled; }
            set
            {
                if (dnsComboEnabled != value)
                {
                    dnsComboEnabled = value;
                    RaisePropertyChanged(() => DNSComboEnabled);
                }
            }
        }
        /// <summary>
        /// Visibility of the entry naming the DNS server in use; false when no faster server was
        /// found.
        /// </summary>
        public bool DNS_Use_DefaultVisible
        {
            get { return dns_Use_DefaultVisible; }
            set
            {
                if (dns_Use_DefaultVisible != value)
                {
                    dns_Use_DefaultVisible = value;
                    RaisePropertyChanged(() => DNS_Use_DefaultVisible);
                }
            }
        }
        /// <summary>
        /// Visibility of the recommended or keep-current entry; UpdateView sets it true in both
        /// branches.
        /// </summary>
        public bool DNS_Use_OptimalVisible
        {
            get { return dns_Use_OptimalVisible; }
            set
            {
                if (dns_Use_OptimalVisible != value)
                {
                    dns_Use_OptimalVisible = value;
                    RaisePropertyChanged(() => DNS_Use_OptimalVisible);
                }
            }
        }



        /// <summary>
        /// Enabled state of OK; each action start and each refresh set it false, and edits set it
        /// true.
        /// </summary>
        public bool OKButtonCommandEnabled
        {
            get { return okButtonCommandEnabled; }
            set
            {
                if (okButtonCommandEnabled != value)
                {
                    okButtonCommandEnabled = value;
                    RaisePropertyChanged(() => OKButtonCommandEnabled);
                }
            }
        }
        /// <summary>
        /// Driven by load, confirm and ModelChanged; it stays visible if an action never raises
        /// ModelChanged.
        /// </summary>
        public bool Grid_AnalysisInProgressVisibility
        {
            get { return grid_AnalysisInProgressVisibility; }
            set
            {
                if (grid_AnalysisInProgressVisibility != value)
                {
                    grid_AnalysisInProgressVisibility = value;
                    RaisePropertyChanged(() => Grid_AnalysisInProgressVisibility);
                }
            }
        }

        #region Current tcp values
        /// <summary>
        /// Edited as free text, so a real change enables OK. UpdateView also goes through this
        /// setter, which is why it clears OKButtonCommandEnabled at its end.
        /// </summary>
        public string TCP_MTU_Value
        {
            get { return tCP_MTU_Value; }
            set
            {
                if (tCP_MTU_Value != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_MTU_Value = value;
                    RaisePropertyChanged(() => TCP_MTU_Value);
                }
            }
        }
        /// <summary>
        /// Display text only, so it leaves OK alone; edits to this setting arrive through
        /// TCP_ADD_ON_CONGESTION_PRV_idx.
        /// </summary>
        public string TCP_ADD_ON_CONGESTION_PRV
        {
            get { return tCP_ADD_ON_CONGESTION_PRV; }
            set
            {
                if (tCP_ADD_ON_CONGESTION_PRV != value)
                {
                    tCP_ADD_ON_CONGESTION_PRV = value;
                    RaisePropertyChanged(() => TCP_ADD_ON_CONGESTION_PRV);
                }
            }
        }
        /// <summary>
        /// Display text of the current value; the matching _idx property carries the user's choice.
        /// </summary>
        public string TCP_CHIMMEY_OFFLOAD_STATE
        {
            get { return tCP_CHIMMEY_OFFLOAD_STATE; }
            set
            {
                if (tCP_CHIMMEY_OFFLOAD_STATE != value)
                {
                    tCP_CHIMMEY_OFFLOAD_STATE = value;
                    RaisePropertyChanged(() => TCP_CHIMMEY_OFFLOAD_STATE);
                }
            }
        }
        public string TCP_Non_Sack_RTT_Resiliency
        {
            get { return tCP_Non_Sack_RTT_Resiliency; }
            set
            {
                if (tCP_Non_Sack_RTT_Resiliency != value)
                {
                    tCP_Non_Sack_RTT_Resiliency = value;
                    RaisePropertyChanged(() => TCP_Non_Sack_RTT_Resiliency);
                }
            }
        }
        public string TCP_RCV_SEGMENT_COAL_STATE
        {
            get { return tCP_RCV_SEGMENT_COAL_STATE; }
            set
            {
                if (tCP_RCV_SEGMENT_COAL_STATE != value)
                {
                    tCP_RCV_SEGMENT_COAL_STATE = value;
                    RaisePropertyChanged(() => TCP_RCV_SEGMENT_COAL_STATE);
                }
            }
        }
        /// <summary>
        /// Display text only; it is written by UpdateView from the same code that sets
        /// TCP_NET_DMA_STATE_idx.
        /// </summary>
        public string TCP_NET_DMA_STATE
        {
            get { return tCP_NET_DMA_STATE; }
            set
            {
                if (tCP_NET_DMA_STATE != value)
                {
                    tCP_NET_DMA_STATE = value;
                    RaisePropertyChanged(() => TCP_NET_DMA_STATE);
                }
            }
        }
        /// <summary>
        /// Free-text field like MTU, so a change enables OK; ApplyButtonClicked passes the text to
        /// prop.tcpInitialRTO without parsing it.
        /// </summary>
        public string TCP_InitialRTO
        {
            get { return tCP_InitialRTO; }
            set
            {
                if (tCP_InitialRTO != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_InitialRTO = value;
                    RaisePropertyChanged(() => TCP_InitialRTO);
                }
            }
        }
        public string TCP_RCV_WIN_AUTO_TUN
        {
            get { return tCP_RCV_WIN_AUTO_TUN; }
            set
            {
                if (tCP_RCV_WIN_AUTO_TUN != value)
                {
                    tCP_RCV_WIN_AUTO_TUN = value;
                    RaisePropertyChanged(() => TCP_RCV_WIN_AUTO_TUN);
                }
            }
        }
        public string TCP_RCV_SIDE_SCALING_STATE
        {
            get { return tCP_RCV_SIDE_SCALING_STATE; }
            set
            {
                if (tCP_RCV_SIDE_SCALING_STATE != value)
                {
                    tCP_RCV_SIDE_SCALING_STATE = value;
                    RaisePropertyChanged(() => TCP_RCV_SIDE_SCALING_STATE);
                }
            }
        }
        /// <summary>
        /// Free-text field; a change enables OK, and the text goes to prop.tcpSynRetrans as
        /// entered.
        /// </summary>
        public string TCP_MaxSYNRetransmissions
        {
            get { return tCP_MaxSYNRetransmissions; }
            set
            {
                if (tCP_MaxSYNRetransmissions != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_MaxSYNRetransmissions = value;
                    RaisePropertyChanged(() => TCP_MaxSYNRetransmissions);
                }
            }
        }
        /// <summary>
        /// Display text only; TCP_NaglesAlgorithmState_idx carries the edit.
        /// </summary>
        public string TCP_NaglesAlgorithmState
        {
            get { return tCP_NaglesAlgorithmState; }
            set
            {
                if (tCP_NaglesAlgorithmState != value)
                {
                    tCP_NaglesAlgorithmState = value;
                    RaisePropertyChanged(() => TCP_NaglesAlgorithmState);
                }
            }
        }
        public string TCP_ECN_CAPABILITY
        {
            get { return tCP_ECN_CAPABILITY; }
            set
            {
                if (tCP_ECN_CAPABILITY != value)
                {
                    tCP_ECN_CAPABILITY = value;
                    RaisePropertyChanged(() => TCP_ECN_CAPABILITY);
                }
            }
        }
        public string TCP_DIRECT_DCA
        {
            get { return tCP_DIRECT_DCA; }
            set
            {
                if (tCP_DIRECT_DCA != value)
                {
                    tCP_DIRECT_DCA = value;
                    RaisePropertyChanged(() => TCP_DIRECT_DCA);
                }
            }
        }
        /// <summary>
        /// Display text only, like every current value that has a combo: it never enables OK.
        /// </summary>
        public string TCP_RFC_1323_TIMESTAMPS
        {
            get { return tCP_RFC_1323_TIMESTAMPS; }
            set
            {
                if (tCP_RFC_1323_TIMESTAMPS != value)
                {
                    tCP_RFC_1323_TIMESTAMPS = value;
                    RaisePropertyChanged(() => TCP_RFC_1323_TIMESTAMPS);
                }
            }
        }

        #endregion

        #region factory settings tcp values
        /// <summary>
        /// Original values are display only and never enable OK;
        /// RestoreOriginalButtonCommandClicked is what writes them back.
        /// </summary>
        public string TCP_MTU_Value_o
        {
            get { return tCP_MTU_Value_o; }
            set
            {
                if (tCP_MTU_Value_o != value)
                {
                    tCP_MTU_Value_o = value;
                    RaisePropertyChanged(() => TCP_MTU_Value_o);
                }
            }
        }
        public string TCP_ADD_ON_CONGESTION_PRV_o
        {
            get { return tCP_ADD_ON_CONGESTION_PRV_o; }
            set
            {
                if (tCP_ADD_ON_CONGESTION_PRV_o != value)
                {
                    tCP_ADD_ON_CONGESTION_PRV_o = value;
                    RaisePropertyChanged(() => TCP_ADD_ON_CONGESTION_PRV_o);
                }
            }
        }
        public string TCP_CHIMMEY_OFFLOAD_STATE_o
        {
            get { return tCP_CHIMMEY_OFFLOAD_STATE_o; }
            set
            {
                if (tCP_CHIMMEY_OFFLOAD_STATE_o != value)
                {
                    tCP_CHIMMEY_OFFLOAD_STATE_o = value;
                    RaisePropertyChanged(() => TCP_CHIMMEY_OFFLOAD_STATE_o);
                }
            }
        }
        public string TCP_Non_Sack_RTT_Resiliency_o
        {
            get { return tCP_Non_Sack_RTT_Resiliency_o; }
            set
            {
                if (tCP_Non_Sack_RTT_Resiliency_o != value)
                {
                    tCP_Non_Sack_RTT_Resiliency_o = value;
                    RaisePropertyChanged(() => TCP_Non_Sack_RTT_Resiliency_o);
                }
            }
        }
        public string TCP_RCV_SEGMENT_COAL_STATE_o
        {
            get { return tCP_RCV_SEGMENT_COAL_STATE_o; }
            set
            {
                if (tCP_RCV_SEGMENT_COAL_STATE_o != value)
                {
                    tCP_RCV_SEGMENT_COAL_STATE_o = value;
                    RaisePropertyChanged(() => TCP_RCV_SEGMENT_COAL_STATE_o);
                }
            }
        }
        public string TCP_NET_DMA_STATE_o
        {
            get { return tCP_NET_DMA_STATE_o; }
            set
            {
                if (tCP_NET_DMA_STATE_o != value)
                {
                    tCP_NET_DMA_STATE_o = value;
                    RaisePropertyChanged(() => TCP_NET_DMA_STATE_o);
                }
            }
        }
        /// <summary>
        /// Original initial RTO as text, from OriginalTCP.InitialRTO.ToString().
        /// </summary>
        public string TCP_InitialRTO_o
        {
            get { return tCP_InitialRTO_o; }
            set
            {
                if (tCP_InitialRTO_o != value)
                {
                    tCP_InitialRTO_o = value;
                    RaisePropertyChanged(() => TCP_InitialRTO_o);
                }
            }
        }
        public string TCP_RCV_WIN_AUTO_TUN_o
        {
            get { return tCP_RCV_WIN_AUTO_TUN_o; }
            set
            {
                if (tCP_RCV_WIN_AUTO_TUN_o != value)
                {
                    tCP_RCV_WIN_AUTO_TUN_o = value;
                    RaisePropertyChanged(() => TCP_RCV_WIN_AUTO_TUN_o);
                }
            }
        }
        public string TCP_RCV_SIDE_SCALING_STATE_o
        {
            get { return tCP_RCV_SIDE_SCALING_STATE_o; }
            set
            {
                if (tCP_RCV_SIDE_SCALING_STATE_o != value)
                {
                    tCP_RCV_SIDE_SCALING_STATE_o = value;
                    RaisePropertyChanged(() => TCP_RCV_SIDE_SCALING_STATE_o);
                }
            }
        }
        public string TCP_MaxSYNRetransmissions_o
        {
            get { return tCP_MaxSYNRetransmissions_o; }
            set
            {
                if (tCP_MaxSYNRetransmissions_o != value)
                {
                    tCP_MaxSYNRetransmissions_o = value;
                    RaisePropertyChanged(() => TCP_MaxSYNRetransmissions_o);
                }
            }
        }
        public string TCP_NaglesAlgorithmState_o
        {
            get { return tCP_NaglesAlgorithmState_o; }
            set
            {
                if (tCP_NaglesAlgorithmState_o != value)
                {
                    tCP_NaglesAlgorithmState_o = value;
                    RaisePropertyChanged(() => TCP_NaglesAlgorithmState_o);
                }
            }
        }
        public string TCP_ECN_CAPABILITY_o
        {
            get { return tCP_ECN_CAPABILITY_o; }
            set
            {
                if (tCP_ECN_CAPABILITY_o != value)
                {
                    tCP_ECN_CAPABILITY_o = value;
                    RaisePropertyChanged(() => TCP_ECN_CAPABILITY_o);
                }
            }
        }
        public string TCP_DIRECT_DCA_o
        {
            get { return tCP_DIRECT_DCA_o; }
            set
            {
                if (tCP_DIRECT_DCA_o != value)
                {
                    tCP_DIRECT_DCA_o = value;
                    RaisePropertyChanged(() => TCP_DIRECT_DCA_o);
                }
            }
        }
        public string TCP_RFC_1323_TIMESTAMPS_o
        {
            get { return tCP_RFC_1323_TIMESTAMPS_o; }
            set
            {
                if (tCP_RFC_1323_TIMESTAMPS_o != value)
                {
                    tCP_RFC_1323_TIMESTAMPS_o = value;
                    RaisePropertyChanged(() => TCP_RFC_1323_TIMESTAMPS_o);
                }
            }
        }
        #endregion

        #region windows defaut tcp values
        /// <summary>
        /// System defaults are display only; RestoreDefaultButtonCommandClicked is what applies
        /// them.
        /// </summary>
        public string TCP_MTU_Value_w
        {
            get { return tCP_MTU_Value_w; }
            set
            {
                if (tCP_MTU_Value_w != value)
                {
                    tCP_MTU_Value_w = value;
                    RaisePropertyChanged(() => TCP_MTU_Value_w);
                }
            }
        }
        public string TCP_ADD_ON_CONGESTION_PRV_w
        {
            get { return tCP_ADD_ON_CONGESTION_PRV_w; }
            set
            {
                if (tCP_ADD_ON_CONGESTION_PRV_w != value)
                {
                    tCP_ADD_ON_CONGESTION_PRV_w = value;
                    RaisePropertyChanged(() => TCP_ADD_ON_CONGESTION_PRV_w);
                }
            }
        }
        public string TCP_CHIMMEY_OFFLOAD_STATE_w
        {
            get { return tCP_CHIMMEY_OFFLOAD_STATE_w; }
            set
            {
                if (tCP_CHIMMEY_OFFLOAD_STATE_w != value)
                {
                    tCP_CHIMMEY_OFFLOAD_STATE_w = value;
                    RaisePropertyChanged(() => TCP_CHIMMEY_OFFLOAD_STATE_w);
                }
            }
        }
        public string TCP_Non_Sack_RTT_Resiliency_w
        {
            get { return tCP_Non_Sack_RTT_Resiliency_w; }
            set
            {
                if (tCP_Non_Sack_RTT_Resiliency_w != value)
                {
                    tCP_Non_Sack_RTT_Resiliency_w = value;
                    RaisePropertyChanged(() => TCP_Non_Sack_RTT_Resiliency_w);
                }
            }
        }
        public string TCP_RCV_SEGMENT_COAL_STATE_w
        {
            get { return tCP_RCV_SEGMENT_COAL_STATE_w; }
            set
            {
                if (tCP_RCV_SEGMENT_COAL_STATE_w != value)
                {
                    tCP_RCV_SEGMENT_COAL_STATE_w = value;
                    RaisePropertyChanged(() => TCP_RCV_SEGMENT_COAL_STATE_w);
                }
            }
        }
        public string TCP_NET_DMA_STATE_w
        {
            get { return tCP_NET_DMA_STATE_w; }
            set
            {
                if (tCP_NET_DMA_STATE_w != value)
                {
                    tCP_NET_DMA_STATE_w = value;
                    RaisePropertyChanged(() => TCP_NET_DMA_STATE_w);
                }
            }
        }
        public string TCP_InitialRTO_w
        {
            get { return tCP_InitialRTO_w; }
            set
            {
                if (tCP_InitialRTO_w != value)
                {
                    tCP_InitialRTO_w = value;
                    RaisePropertyChanged(() => TCP_InitialRTO_w);
                }
            }
        }
        public string TCP_RCV_WIN_AUTO_TUN_w
        {
            get { return tCP_RCV_WIN_AUTO_TUN_w; }
            set
            {
                if (tCP_RCV_WIN_AUTO_TUN_w != value)
                {
                    tCP_RCV_WIN_AUTO_TUN_w = value;
                    RaisePropertyChanged(() => TCP_RCV_WIN_AUTO_TUN_w);
                }
            }
        }
        public string TCP_RCV_SIDE_SCALING_STATE_w
        {
            get { return tCP_RCV_SIDE_SCALING_STATE_w; }
            set
            {
                if (tCP_RCV_SIDE_SCALING_STATE_w != value)
                {
                    tCP_RCV_SIDE_SCALING_STATE_w = value;
                    RaisePropertyChanged(() => TCP_RCV_SIDE_SCALING_STATE_w);
                }
            }
        }
        /// <summary>
        /// System-default SYN retransmissions as text, from
        /// DefaultTCP.MaxSYNRetransmissions.ToString().
        /// </summary>
        public string TCP_MaxSYNRetransmissions_w
        {
            get { return tCP_MaxSYNRetransmissions_w; }
            set
            {
                if (tCP_MaxSYNRetransmissions_w != value)
                {
                    tCP_MaxSYNRetransmissions_w = value;
                    RaisePropertyChanged(() => TCP_MaxSYNRetransmissions_w);
                }
            }
        }
        public string TCP_NaglesAlgorithmState_w
        {
            get { return tCP_NaglesAlgorithmState_w; }
            set
            {
                if (tCP_NaglesAlgorithmState_w != value)
                {
                    tCP_NaglesAlgorithmState_w = value;
                    RaisePropertyChanged(() => TCP_NaglesAlgorithmState_w);
                }
            }
        }
        public string TCP_ECN_CAPABILITY_w
        {
            get { return tCP_ECN_CAPABILITY_w; }
            set
            {
                if (tCP_ECN_CAPABILITY_w != value)
                {
                    tCP_ECN_CAPABILITY_w = value;
                    RaisePropertyChanged(() => TCP_ECN_CAPABILITY_w);
                }
            }
        }
        public string TCP_DIRECT_DCA_w
        {
            get { return tCP_DIRECT_DCA_w; }
            set
            {
                if (tCP_DIRECT_DCA_w != value)
                {
                    tCP_DIRECT_DCA_w = value;
                    RaisePropertyChanged(() => TCP_DIRECT_DCA_w);
                }
            }
        }
        public string TCP_RFC_1323_TIMESTAMPS_w
        {
            get { return tCP_RFC_1323_TIMESTAMPS_w; }
            set
            {
                if (tCP_RFC_1323_TIMESTAMPS_w != value)
                {
                    tCP_RFC_1323_TIMESTAMPS_w = value;
                    RaisePropertyChanged(() => TCP_RFC_1323_TIMESTAMPS_w);
                }
            }
        }
        #endregion

        #region Dns

        public string DNS
        {
            get { return dns_in_use; }
            set
            {
                if (dns_in_use != value)
                {
                    dns_in_use = value;
                    RaisePropertyChanged(() => DNS);
                }
            }
        }
        /// <summary>
        /// Original DNS server text, set inline by UpdateView rather than through the dispatcher.
        /// </summary>
        public string DNS_o
        {
            get { return dns_o; }
            set
            {
                if (dns_o != value)
                {
                    dns_o = value;
                    RaisePropertyChanged(() => DNS_o);
                }
            }
        }

        #endregion

        #endregion

        #region Properties/Indexs

        /// <summary>
        /// Combo selection for the congestion provider; any change, whether from the user or from
        /// UpdateView, enables OK.
        /// </summary>
        public int TCP_ADD_ON_CONGESTION_PRV_idx
        {
            get { return tCP_ADD_ON_CONGESTION_PRV_idx; }
            set
            {
                if (tCP_ADD_ON_CONGESTION_PRV_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_ADD_ON_CONGESTION_PRV_idx = value;
                    RaisePropertyChanged(() => TCP_ADD_ON_CONGESTION_PRV_idx);
                }
            }
        }
        /// <summary>
        /// Every _idx setter below follows the same rule: a real change enables OK, then stores the
        /// code and raises PropertyChanged.
        /// </summary>
        public int TCP_CHIMMEY_OFFLOAD_STATE_idx
        {
            get { return tCP_CHIMMEY_OFFLOAD_STATE_idx; }
            set
            {
                if (tCP_CHIMMEY_OFFLOAD_STATE_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_CHIMMEY_OFFLOAD_STATE_idx = value;
                    RaisePropertyChanged(() => TCP_CHIMMEY_OFFLOAD_STATE_idx);
                }
            }
        }
        public int TCP_Non_Sack_RTT_Resiliency_idx
        {
            get { return tCP_Non_Sack_RTT_Resiliency_idx; }
            set
            {
                if (tCP_Non_Sack_RTT_Resiliency_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_Non_Sack_RTT_Resiliency_idx = value;
                    RaisePropertyChanged(() => TCP_Non_Sack_RTT_Resiliency_idx);
                }
            }
        }
        public int TCP_RCV_SEGMENT_COAL_STATE_idx
        {
            get { return tCP_RCV_SEGMENT_COAL_STATE_idx; }
            set
            {
                if (tCP_RCV_SEGMENT_COAL_STATE_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_RCV_SEGMENT_COAL_STATE_idx = value;
                    RaisePropertyChanged(() => TCP_RCV_SEGMENT_COAL_STATE_idx);
                }
            }
        }
        public int TCP_NET_DMA_STATE_idx
        {
            get { return tCP_NET_DMA_STATE_idx; }
            set
            {
                if (tCP_NET_DMA_STATE_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_NET_DMA_STATE_idx = value;
                    RaisePropertyChanged(() => TCP_NET_DMA_STATE_idx);
                }
            }
        }
        /// <summary>
        /// Selected code for receive window auto-tuning, copied to prop.tcpRcvWinAutoTun on Apply.
        /// </summary>
        public int TCP_RCV_WIN_AUTO_TUN_idx
        {
            get { return tCP_RCV_WIN_AUTO_TUN_idx; }
            set
            {
                if (tCP_RCV_WIN_AUTO_TUN_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_RCV_WIN_AUTO_TUN_idx = value;
                    RaisePropertyChanged(() => TCP_RCV_WIN_AUTO_TUN_idx);
                }
            }
        }
        public int TCP_RCV_SIDE_SCALING_STATE_idx
        {
            get { return tCP_RCV_SIDE_SCALING_STATE_idx; }
            set
            {
                if (tCP_RCV_SIDE_SCALING_STATE_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_RCV_SIDE_SCALING_STATE_idx = value;
                    RaisePropertyChanged(() => TCP_RCV_SIDE_SCALING_STATE_idx);
                }
            }
        }
        public int TCP_NaglesAlgorithmState_idx
        {
            get { return tCP_NaglesAlgorithmState_idx; }
            set
            {
                if (tCP_NaglesAlgorithmState_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_NaglesAlgorithmState_idx = value;
                    RaisePropertyChanged(() => TCP_NaglesAlgorithmState_idx);
                }
            }
        }
        public int TCP_ECN_CAPABILITY_idx
        {
            get { return tCP_ECN_CAPABILITY_idx; }
            set
            {
                if (tCP_ECN_CAPABILITY_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_ECN_CAPABILITY_idx = value;
                    RaisePropertyChanged(() => TCP_ECN_CAPABILITY_idx);
                }
            }
        }
        public int TCP_DIRECT_DCA_idx
        {
            get { return tCP_DIRECT_DCA_idx; }
            set
            {
                if (tCP_DIRECT_DCA_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_DIRECT_DCA_idx = value;
                    RaisePropertyChanged(() => TCP_DIRECT_DCA_idx);
                }
            }
        }
        /// <summary>
        /// Selected code for timestamps, copied to prop.tcpRFC1323ts on Apply.
        /// </summary>
        public int TCP_RFC_1323_TIMESTAMPS_idx
        {
            get { return tCP_RFC_1323_TIMESTAMPS_idx; }
            set
            {
                if (tCP_RFC_1323_TIMESTAMPS_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    tCP_RFC_1323_TIMESTAMPS_idx = value;
                    RaisePropertyChanged(() => TCP_RFC_1323_TIMESTAMPS_idx);
                }
            }
        }

        /// <summary>
        /// Index 0 together with DNSComboEnabled makes Apply run the DNS update instead of writing
        /// TCP values; any other index writes the TCP values.
        /// </summary>
        public int DNS_idx
        {
            get { return dns_idx; }
            set
            {
                if (dns_idx != value)
                {
                    OKButtonCommandEnabled = true;
                    dns_idx = value;
                    RaisePropertyChanged(() => DNS_idx);
                }
            }
        }

        /// <summary>
        /// Label of the recommended entry, or the keep-current text when no faster server exists;
        /// like the editable fields, setting it enables OK.
        /// </summary>
        public string DNS_Use_Optimal
        {
            get { return dnS_Use_Optimal; }
            set
            {
                if (dnS_Use_Optimal != value)
                {
                    OKButtonCommandEnabled = true;
                    dnS_Use_Optimal = value;
                    RaisePropertyChanged(() => DNS_Use_Optimal);
                }
            }
        }

        /// <summary>
        /// Label naming the DNS server in use; it is set only when a faster server was found, so
        /// otherwise it keeps its earlier text.
        /// </summary>
        public string DNS_Use_Default
        {
            get { return dnS_Use_Default; }
            set
            {
                if (dnS_Use_Default != value)
                {
                    OKButtonCommandEnabled = true;
                    dnS_Use_Default = value;
                    RaisePropertyChanged(() => DNS_Use_Default);
                }
            }
            
        }

        /// <summary>
        /// Drives the confirmation: the apply and restore handlers set it true after choosing
        /// m_OptMode, and both answers set it false.
        /// </summary>
        public bool NetBoosterConfirm
        {
            get { return netBoosterConfirm; }
            set
            {
                if (netBoosterConfirm != value)
                {
                    netBoosterConfirm = value;
                    RaisePropertyChanged(() => NetBoosterConfirm);
                }
            }
        }


        #endregion

        #region Commands
        /// <summary>
        /// The confirmation was accepted: this hides the prompt, shows progress, disables OK and
        /// starts the action for the mode chosen earlier. ActionEnd then chains a read, and
        /// ModelChanged hides the progress.
        /// </summary>
        private void RestoreOKButtonClicked()
        {
            NetBoosterConfirm = false;
            Grid_AnalysisInProgressVisibility = true;
            OKButtonCommandEnabled = false;
            StartToolActionThread();

            // OK path: it leaves the screen right after starting the action, without waiting for
            // the read back, and clears the flag first so that a later Apply stays on the screen.
            if (OKButtonPressed)
            {
                OKButtonPressed = false;
                AppContext.ShowMainControl();
            }
               
        }
        /// <summary>
        /// Declined: nothing runs, and m_OptMode keeps its value until the next button sets it;
        /// clearing OKButtonPressed keeps a later Apply from leaving the screen.
        /// </summary>
        private void RestoreCancelButtonClicked()
        {
            OKButtonPressed = false;
            NetBoosterConfirm = false;
        }
        /// <summary>
        /// Only chooses the mode and asks for confirmation; prop is not filled here, so edited
        /// fields are not copied for this action.
        /// </summary>
        private void RestoreOptimalButtonCommandClicked()
        {
            m_OptMode = OptimizationMode.Optimize;
            NetBoosterConfirm = true;
        }
        /// <summary>
        /// Chooses the system-default restore and asks for confirmation; the actual write waits for
        /// RestoreOKButtonClicked.
        /// </summary>
        private void RestoreDefaultButtonCommandClicked()
        {
            m_OptMode = OptimizationMode.RestoreWindowsDefault;
            NetBoosterConfirm = true;
        }
        /// <summary>
        /// Chooses the original-settings restore and asks for confirmation; the actual write waits
        /// for RestoreOKButtonClicked.
        /// </summary>
        private void RestoreOriginalButtonCommandClicked()
        {
            m_OptMode = OptimizationMode.RestoreOriginal;
            NetBoosterConfirm = true;
        }
        /// <summary>
        /// Chooses the action, raises the confirmation and copies the edits into prop, all before
        /// the user can answer, so prop is ready when the action starts. Example: with a faster
        /// server found (DNSComboEnabled true) and DNS_idx 0, the mode is UpdateDNS; with DNS_idx
        /// 1, or with no faster server, it is WriteCurrentSettings.
        /// </summary>
        private void ApplyButtonClicked()
        {
            if (DNSComboEnabled && DNS_idx == 0)
            {
                m_OptMode = OptimizationMode.UpdateDNS;
            }
            else
            {
                m_OptMode = OptimizationMode.WriteCurrentSettings;
            }

            NetBoosterConfirm = true;
               

            // MTU, initial RTO and SYN retransmissions are sent as the edited text; every other
            // setting is sent as its combo index, the same integer code that UpdateView read.
            prop.tcpMTU = TCP_MTU_Value;
            prop.tcpAddOnCongPrv = TCP_ADD_ON_CONGESTION_PRV_idx;
            prop.tcpChimneyOff = TCP_CHIMMEY_OFFLOAD_STATE_idx;
            prop.tcpNonSackRTT = TCP_Non_Sack_RTT_Resiliency_idx;
            prop.tcpRcvSegment = TCP_RCV_SEGMENT_COAL_STATE_idx;
            prop.tcpNetDMAstate = TCP_NET_DMA_STATE_idx;
            prop.tcpInitialRTO = TCP_InitialRTO;
            prop.tcpRcvWinAutoTun = TCP_RCV_WIN_AUTO_TUN_idx;
            prop.tcpRcvSideScaling = TCP_RCV_SIDE_SCALING_STATE_idx;
            prop.tcpSynRetrans = TCP_MaxSYNRetransmissions;
            prop.tcpNaglesAlgState = TCP_NaglesAlgorithmState_idx;
            prop.tcpEcn = TCP_ECN_CAPABILITY_idx;
            prop.tcpDirectDCA = TCP_DIRECT_DCA_idx;
            prop.tcpRFC1323ts = TCP_RFC_1323_TIMESTAMPS_idx;

        }
        /// <summary>
        /// Same as Apply, except the flag also makes the accepted confirmation return to the main
        /// screen.
        /// </summary>
        private void OKButtonClicked()
        {
            OKButtonPressed = true;
            ApplyButtonClicked();
        }
        #endregion

        #region Events
        /// <summary>
        /// Runs when the tool is selected: it takes the NetBooster model, hooks ActionEnd, shows
        /// progress, disables OK and starts a read of the current settings.
        /// </summary>
        private void OnViewLoadedEvent(int toolId)
        {
            m_OptMode = OptimizationMode.ReadCurrentSettings;

            // The cast throws InvalidCastException if this entry is not a NetBoosterToolModel.
            ToolModel = (NetBoosterToolModel)SDKModel.Tools[ToolEnum.NetBooster];

            ToolModel.ActionEnd -= new ToolActionEventHandler(ToolModel_ActionEnd);
            ToolModel.ActionEnd += new ToolActionEventHandler(ToolModel_ActionEnd);

            Grid_AnalysisInProgressVisibility = true;
            OKButtonCommandEnabled = false;

            StartToolActionThread();

        }
        /// <summary>
        /// Chains a read after every other action so the screen shows what was actually written.
        /// Example: Apply sets WriteCurrentSettings; when it ends, the mode is not a read, so it
        /// switches and starts one; when that read ends, the check fails and the chain stops.
        /// </summary>
        void ToolModel_ActionEnd(ToolModelBase tool, ActionEventArgs e)
        {
            if (m_OptMode != OptimizationMode.ReadCurrentSettings)
            {
                m_OptMode = OptimizationMode.ReadCurrentSettings;
                StartToolActionThread();
            }
        }

        /// <summary>
        /// Copies resultModel into the three columns and the DNS entries, and does nothing until a
        /// first read has produced a result.
        /// </summary>
        private void UpdateView()
        {
            if (resultModel != null)
            {
                //Current TCP values
               
                TCP_MTU_Value =  resultModel.CurrentTCP.MTU_Value.ToString();
                // Text first, then index, both from the same code: for example, 7 shows the
                // NB_Automatic name and selects combo item 7.
                TCP_ADD_ON_CONGESTION_PRV = TcpValues[resultModel.CurrentTCP.ADD_ON_CONGESTION_PRV];
                TCP_ADD_ON_CONGESTION_PRV_idx = resultModel.CurrentTCP.ADD_ON_CONGESTION_PRV;
                TCP_CHIMMEY_OFFLOAD_STATE = TcpValues[resultModel.CurrentTCP.CHIMMEY_OFFLOAD_STATE];
                TCP_CHIMMEY_OFFLOAD_STATE_idx = resultModel.CurrentTCP.CHIMMEY_OFFLOAD_STATE;
                TCP_Non_Sack_RTT_Resiliency = TcpValues[resultModel.CurrentTCP.Non_Sack_RTT_Resiliency];
                TCP_Non_Sack_RTT_Resiliency_idx = resultModel.CurrentTCP.Non_Sack_RTT_Resiliency;
                TCP_RCV_SEGMENT_COAL_STATE = TcpValues[resultModel.CurrentTCP.RCV_SEGMENT_COAL_STATE];
                TCP_RCV_SEGMENT_COAL_STATE_idx = resultModel.CurrentTCP.RCV_SEGMENT_COAL_STATE;
                TCP_NET_DMA_STATE = TcpValues[resultModel.CurrentTCP.NET_DMA_STATE];
                TCP_NET_DMA_STATE_idx = resultModel.CurrentTCP.NET_DMA_STATE;
                // Numeric values are shown with ToString() and have no index, since they are
                // edited as text.
                TCP_InitialRTO = resultModel.CurrentTCP.InitialRTO.ToString();
                TCP_RCV_WIN_AUTO_TUN = TcpValues[resultModel.CurrentTCP.RCV_WIN_AUTO_TUN];
                TCP_RCV_WIN_AUTO_TUN_idx = resultModel.CurrentTCP.RCV_WIN_AUTO_TUN;
                TCP_RCV_SIDE_SCALING_STATE = TcpValues[resultModel.CurrentTCP.RCV_SIDE_SCALING_STATE];
                TCP_RCV_SIDE_SCALING_STATE_idx = resultModel.CurrentTCP.RCV_SIDE_SCALING_STATE;
                TCP_MaxSYNRetransmissions = resultModel.CurrentTCP.MaxSYNRetransmissions.ToString();
                TCP_NaglesAlgorithmState = TcpValues[resultModel.CurrentTCP.NaglesAlgorithmState];
                TCP_NaglesAlgorithmState_idx = resultModel.CurrentTCP.NaglesAlgorithmState;
                TCP_ECN_CAPABILITY = TcpValues[resultModel.CurrentTCP.ECN_CAPABILITY];
                TCP_ECN_CAPABILITY_idx = resultModel.CurrentTCP.ECN_CAPABILITY;
                TCP_DIRECT_DCA = TcpValues[resultModel.CurrentTCP.DIRECT_DCA];
                TCP_DIRECT_DCA_idx = resultModel.CurrentTCP.DIRECT_DCA;
                TCP_RFC_1323_TIMESTAMPS = TcpValues[resultModel.CurrentTCP.RFC_1323_TIMESTAMPS];
                TCP_RFC_1323_TIMESTAMPS_idx = resultModel.CurrentTCP.RFC_1323_TIMESTAMPS;
                
               
                                //Windows TCP values

                TCP_MTU_Value_w = resultModel.DefaultTCP.MTU_Value.ToString();
                // System-default column: text only, with no indices, because these values are not
                // edited on this screen.
                TCP_ADD_ON_CONGESTION_PRV_w = TcpValues[resultModel.DefaultTCP.ADD_ON_CONGESTION_PRV];
                TCP_CHIMMEY_OFFLOAD_STATE_w = TcpValues[resultModel.DefaultTCP.CHIMMEY_OFFLOAD_STATE];
                TCP_Non_Sack_RTT_Resiliency_w = TcpValues[resultModel.DefaultTCP.Non_Sack_RTT_Resiliency];
                TCP_RCV_SEGMENT_COAL_STATE_w = TcpValues[resultModel.DefaultTCP.RCV_SEGMENT_COAL_STATE];
                TCP_NET_DMA_STATE_w = TcpValues[resultModel.DefaultTCP.NET_DMA_STATE];
                TCP_InitialRTO_w = resultModel.DefaultTCP.InitialRTO.ToString();
                TCP_RCV_WIN_AUTO_TUN_w = TcpValues[resultModel.DefaultTCP.RCV_WIN_AUTO_TUN];
                TCP_RCV_SIDE_SCALING_STATE_w = TcpValues[resultModel.DefaultTCP.RCV_SIDE_SCALING_STATE];
                TCP_MaxSYNRetransmissions_w = resultModel.DefaultTCP.MaxSYNRetransmissions.ToString();
                TCP_NaglesAlgorithmState_w = TcpValues[resultModel.DefaultTCP.NaglesAlgorithmState];
                TCP_ECN_CAPABILITY_w = TcpValues[resultModel.DefaultTCP.ECN_CAPABILITY];
                TCP_DIRECT_DCA_w = TcpValues[resultModel.DefaultTCP.DIRECT_DCA];
                TCP_RFC_1323_TIMESTAMPS_w = TcpValues[resultModel.DefaultTCP.RFC_1323_TIMESTAMPS];
                
                //original factory tcp values

                TCP_MTU_Value_o = resultModel.OriginalTCP.MTU_Value.ToString();
                // Original column, built the same way from OriginalTCP; the same TcpValues range
                // rule applies.
                TCP_ADD_ON_CONGESTION_PRV_o = TcpValues[resultModel.OriginalTCP.ADD_ON_CONGESTION_PRV];
                TCP_CHIMMEY_OFFLOAD_STATE_o = TcpValues[resultModel.OriginalTCP.CHIMMEY_OFFLOAD_STATE];
                TCP_Non_Sack_RTT_Resiliency_o = TcpValues[resultModel.OriginalTCP.Non_Sack_RTT_Resiliency];
                TCP_RCV_SEGMENT_COAL_STATE_o = TcpValues[resultModel.OriginalTCP.RCV_SEGMENT_COAL_STATE];
                TCP_NET_DMA_STATE_o = TcpValues[resultModel.OriginalTCP.NET_DMA_STATE];
                TCP_InitialRTO_o = resultModel.OriginalTCP.InitialRTO.ToString();
                TCP_RCV_WIN_AUTO_TUN_o = TcpValues[resultModel.OriginalTCP.RCV_WIN_AUTO_TUN];
                TCP_RCV_SIDE_SCALING_STATE_o = TcpValues[resultModel.OriginalTCP.RCV_SIDE_SCALING_STATE];
                TCP_MaxSYNRetransmissions_o = resultModel.OriginalTCP.MaxSYNRetransmissions.ToString();
                TCP_NaglesAlgorithmState_o = TcpValues[resultModel.OriginalTCP.NaglesAlgorithmState];
                TCP_ECN_CAPABILITY_o = TcpValues[resultModel.OriginalTCP.ECN_CAPABILITY];
                TCP_DIRECT_DCA_o = TcpValues[resultModel.OriginalTCP.DIRECT_DCA];
                TCP_RFC_1323_TIMESTAMPS_o = TcpValues[resultModel.OriginalTCP.RFC_1323_TIMESTAMPS];
                // The DNS labels are queued to the application dispatcher at Background priority
                // instead of being set inline. The callback reads resultModel as it is when it
                // runs, not as it was when queued.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    bool okEnabled = OKButtonCommandEnabled;
                    // A faster server exists: both entries are shown with their server names, and
                    // the combo is enabled so that index 0 on Apply picks the DNS update.
                    if (resultModel.FasterDNSServerFound != null)
                    {
                        
                        DNS_Use_Optimal = string.Format(Resources.NetBooster_DNS_Recommended, resultModel.FasterDNSServerFound);
                        DNS_Use_Default = string.Format(Resources.NetBoosterDNS_Current, resultModel.CurrentDNSServer);
                        DNS_Use_DefaultVisible = true;
                        DNS_Use_OptimalVisible = true;
                        DNSComboEnabled = true;
                    }
                    else
                    {
                        // No faster server: only the keep-current entry is shown, and the combo is
                        // disabled, so Apply writes TCP values instead.
                        DNS_Use_Optimal = string.Format(Resources.NetBoosterDNSKeepCurrent);

                     
                        DNS_Use_DefaultVisible = false;
                        DNS_Use_OptimalVisible = true;
                        DNSComboEnabled = false;
                    }
                    OKButtonCommandEnabled = okEnabled;
                }));

                // Set inline, so it changes before the queued DNS labels.
                DNS_o = resultModel.OriginalDNSServer;
                
                // Clears the OK flag that the setters above turned on, so a refresh alone does not
                // count as an edit.
                OKButtonCommandEnabled = false;

            }
        }
        #endregion
    }
}
