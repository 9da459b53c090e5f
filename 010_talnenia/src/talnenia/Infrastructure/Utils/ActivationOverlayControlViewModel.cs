/*
 * Supplies the data and commands that an activation overlay binds to. The constructor wires each
 * command to a private handler, then fills every display property once from InfrastructureUtils
 * and EntitlementController, so the values reflect the moment the instance is created. The link
 * commands pass a fixed address to CommonUtil.StartBrowserProcess, while the add-time command asks
 * EntitlementController for its address on each click. Every property setter raises
 * PropertyChanged so bound controls pick up the values.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Controller;
using talnenia.SDKModels;

namespace talnenia.Infrastructure.Utils
{
    /// <summary>
    /// The shared creation policy makes MEF give the same instance to every importer in the
    /// container, so the constructor, and with it the licence lookup, runs once per container.
    /// </summary>
    [Export(typeof(ActivationOverlayControlViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ActivationOverlayControlViewModel : NotificationObject
    {
        /// <summary>
        /// The close button command
        /// </summary>
        public ICommand CloseButtonCommand { get; set; }

        /// <summary>
        /// Bound to the buy-more-time link; runs AddTimeClick.
        /// </summary>
        public ICommand AddTimeCommand { get; set; }

        /// <summary>
        /// The Facebook command
        /// </summary>
        public ICommand FacebookCommand { get; set; }

        /// <summary>
        /// The Twitter command
        /// </summary>
        public ICommand TwitterCommand { get; set; }

        /// <summary>
        /// The Google+ command
        /// </summary>
        public ICommand GooglePlusCommand { get; set; }

        /// <summary>
        /// The YouTube command
        /// </summary>
        public ICommand YoutubeCommand { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActivationOverlayControlViewModel" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        [ImportingConstructor]
        public ActivationOverlayControlViewModel(IEventAggregator eventAggregator)
        {
            // The strings start empty; OnViewLoadedEvent below overwrites them straight away
            // through the setters.
            _serialNumber = "";
            _timeRemaining = "";
            _productVersion = "";
            _ServiceStatus = "";

            // Each DelegateCommand has no CanExecute delegate, so the bound buttons are always
            // enabled.
            CloseButtonCommand = new DelegateCommand(CloseButtonCommandClicked);
            AddTimeCommand = new DelegateCommand(AddTimeClick);
            FacebookCommand = new DelegateCommand(FacebookClick);
            TwitterCommand = new DelegateCommand(TwitterClick);
            GooglePlusCommand = new DelegateCommand(GooglePlusClick);
            YoutubeCommand = new DelegateCommand(YoutubeClick);

            // Runs inside the constructor, so the change notifications fire before any view has
            // bound; a view reads the current values when it binds.
            OnViewLoadedEvent();
        }

        private void AddTimeClick()
        {
            // The address is fetched from EntitlementController on every click rather than cached,
            // then opened through CommonUtil.StartBrowserProcess.
            CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(""));
        }

        private void CloseButtonCommandClicked()
        {
        }

        private void OnViewLoadedEvent()
        {
            ProductVersion = InfrastructureUtils.GetCurrentProductVersion();
            // One AboutInfo supplies serial, expiry, ongoing flag, remaining time and service
            // status, so all five shown values come from the same lookup.
            AboutInfo aboutInfo = EntitlementController.GetAboutInfo();
            SerialNumber = aboutInfo.SerialNumber;
            ProductExpiry = aboutInfo.ExpiryDate;
            IsOngoing = aboutInfo.IsOngoing;
            TimeRemaining = aboutInfo.TimeRemaining;
            ServiceStatus = aboutInfo.ServiceStatus;
        }

        private void FacebookClick()
        {
            // Each social link opens a fixed address from CGeneralConstants and reads or changes no state.
            CommonUtil.StartBrowserProcess(Definitions.CGeneralConstants._talnenia_FACEBOOK_LINK);
        }
        private void TwitterClick()
        {
            CommonUtil.StartBrowserProcess(Definitions.CGeneralConstants._talnenia_TWITTER_LINK);
        }
        private void GooglePlusClick()
        {
            CommonUtil.StartBrowserProcess(Definitions.CGeneralConstants._talnenia_GOOGLE_LINK);
        }
        private void YoutubeClick()
        {
            CommonUtil.StartBrowserProcess(Definitions.CGeneralConstants._talnenia_YOUTUBE_LINK);
        }


        private string _serialNumber;
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                _serialNumber = value;
                // Raises PropertyChanged on every set, even when the value is unchanged;
                // ProductExpiry and ProductVersion compare first and stay silent on an equal
                // value.
                RaisePropertyChanged(() => SerialNumber);
            }
        }

        private string _productExpiry;
        public string ProductExpiry
        {
            get
            {
                return _productExpiry;
            }
            set
            {
                // String equality here is ordinal, so setting the same text twice raises no
                // notification, and null to null counts as equal.
                if (_productExpiry != value)
                {
                    _productExpiry = value;
                    RaisePropertyChanged(() => ProductExpiry);
                }
            }
        }

        private string _timeRemaining;
        public string TimeRemaining
        {
            get
            {
                return _timeRemaining;
            }
            set
            {
                _timeRemaining = value;
                RaisePropertyChanged(() => TimeRemaining);
            }
        }

        private string _productVersion;
        public string ProductVersion
        {
            get
            {
                return _productVersion;
            }
            set
            {
                if (_productVersion != value)
                {
                    _productVersion = value;
                    RaisePropertyChanged(() => ProductVersion);
                }
            }
        }

        /// <summary>
        /// Read from AboutInfo.IsOngoing; this class only stores and reports it.
        /// </summary>
        private bool _IsOngoing;
        public bool IsOngoing
        {
            get
            {
                return _IsOngoing;
            }
            set
            {
                _IsOngoing = value;
                RaisePropertyChanged(() => IsOngoing);
            }
        }

        private string _ServiceStatus;
        public string ServiceStatus
        {
            get
            {
                return _ServiceStatus;
            }
            set
            {
                _ServiceStatus = value;
                RaisePropertyChanged(() => ServiceStatus);
            }
        }

    }
}
