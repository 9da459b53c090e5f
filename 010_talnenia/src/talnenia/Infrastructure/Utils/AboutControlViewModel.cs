/*
 * Supplies the About screen with its licence and product details and with the commands behind its
 * buttons. The constructor loads every property once, using EntitlementController.GetAboutInfo and
 * InfrastructureUtils. After that, only a UI culture change refreshes anything, and that refresh
 * re-reads the expiry text alone. Each bindable property reports changes through the Prism
 * NotificationObject base so bound views update. The commands pass the update check to the
 * controller singleton and open the purchase and social links through
 * CommonUtil.StartBrowserProcess.
 */
using talnenia.Controller;
using talnenia.Resources.Resources;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Input;

namespace talnenia.Infrastructure.Utils
{
    /// <summary>
    /// With the shared creation policy, the MEF container gives every importer the same instance.
    /// The constructor's load is therefore the only full load of the About data for the container's
    /// lifetime.
    /// </summary>
    [Export(typeof(AboutControlViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AboutControlViewModel : NotificationObject
    {
        #region Constructors
        /// <summary>
        /// The event aggregator is used here only to subscribe to culture changes and is not
        /// stored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [ImportingConstructor]
        public AboutControlViewModel(IEventAggregator eventAggregator)
        {
            // The text fields start as empty strings so that bindings show blank text if
            // GetAboutInfo returns null. _productExpiry starts as null and _isOngoing as false.
            _serialNumber = "";
            _timeRemaining = "";
            _productVersion = "";
            _serviceStatus = "";
            // The handler's int argument is ignored; every culture change event triggers the same
            // re-read.
            eventAggregator.GetEvent<UICultureChangeEvent>().Subscribe(OnUICultureChangedEvent);
            // Each DelegateCommand is built without a can-execute predicate, so every button stays
            // enabled at all times.
            CheckForUpdateCommand = new DelegateCommand(CheckForUpdateClick);
            AddTimeCommand = new DelegateCommand(AddTimeClick);
            FacebookCommand = new DelegateCommand(FacebookClick);
            TwitterCommand = new DelegateCommand(TwitterClick);
            GooglePlusCommand = new DelegateCommand(GooglePlusClick);
            YoutubeCommand = new DelegateCommand(YoutubeClick);

            // init
            OnViewLoadedEvent(null);
        }

        /// <summary>
        /// Only the expiry text is re-read on a culture change. The serial number, the
        /// not-activated notice, time remaining and service status keep the values they got at
        /// construction.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnUICultureChangedEvent(int _call)
        {
            AboutInfo _info = EntitlementController.GetAboutInfo();
            // A null result leaves the previous expiry in place. The setter raises a change only
            // when the string actually differs.
            if (_info != null)
                ProductExpiry = _info.ExpiryDate;
        }

        /// <summary>
        /// Loads every displayed value. The constructor calls it once with a null argument, which
        /// this method never reads.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnViewLoadedEvent(object obj)
        {
            // The version does not depend on the entitlement info, so it is shown even when
            // GetAboutInfo returns null.
            ProductVersion = InfrastructureUtils.GetCurrentProductVersion();

            AboutInfo _info = EntitlementController.GetAboutInfo();
            // A missing info object gives a null serial, which the next check replaces.
            SerialNumber = (_info != null) ? _info.SerialNumber : null;

            // Both null and empty serials fall back to the localized not-activated text. For
            // example, an AboutInfo whose SerialNumber is "" still displays the notice.
            if (string.IsNullOrEmpty(SerialNumber))
                SerialNumber = talnenia.Resources.Resources.Resources.Product_Not_Activated;

            // Without info, the expiry, the ongoing flag, time remaining and service status keep
            // their initial values: null, false and empty strings.
            if (_info != null)
            {
                ProductExpiry = _info.ExpiryDate;
                IsOngoing = _info.IsOngoing;
                TimeRemaining = _info.TimeRemaining;
                ServiceStatus = _info.ServiceStatus;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// The command properties have public setters but are assigned only in the constructor.
        /// </summary>
        public ICommand CheckForUpdateCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand AddTimeCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand ExitButtonCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand FacebookCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand TwitterCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand GooglePlusCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        public ICommand YoutubeCommand
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }
        #endregion

        #region Command Functions
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckForUpdateClick()
        {
            // Hands the manual update check to the controller singleton's installer, using the
            // manual-check constant; this view model does no update work itself.
            Controller.Controller.Instance.StartSmartInstaller(
                Common.TaskSchedulerConstants.ManualCheckForUpdate);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddTimeClick()
        {
            // Opens in the default browser whatever link EntitlementController.GetAddTimeLink
            // returns. IsAddTimeLinkVisible decides whether the view offers this link.
            Common.CommonUtil.StartBrowserProcess(
                EntitlementController.GetAddTimeLink(""));
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void FacebookClick()
        {
            // The four social handlers differ only in which constant link they pass to
            // StartBrowserProcess.
            Common.CommonUtil.StartBrowserProcess(Definitions.CGeneralConstants._talnenia_FACEBOOK_LINK);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void TwitterClick()
        {
            Common.CommonUtil.StartBrowserProcess(Definitions.CGeneralConstants._talnenia_TWITTER_LINK);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GooglePlusClick()
        {
            Common.CommonUtil.StartBrowserProcess(Definitions.CGeneralConstants._talnenia_GOOGLE_LINK);
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void YoutubeClick()
        {
            Common.CommonUtil.StartBrowserProcess(Definitions.CGeneralConstants._talnenia_YOUTUBE_LINK);
        }
        #endregion

        #region Properties
        /// <summary>
        /// This setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged, unlike ProductExpiry and ProductVersion.
        /// </summary>
        public string SerialNumber
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._serialNumber;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._serialNumber = value;
                this.RaisePropertyChanged(() => SerialNumber);
            }
        }

        /// <summary>
        /// Notifies only when the new string differs from the stored one, using ordinal value
        /// equality.
        /// </summary>
        public string ProductExpiry
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._productExpiry;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this._productExpiry != value)
                {
                    this._productExpiry = value;
                    this.RaisePropertyChanged(() => ProductExpiry);
                }
            }
        }

        public string TimeRemaining
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._timeRemaining;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._timeRemaining = value;
                this.RaisePropertyChanged(() => TimeRemaining);
            }
        }

        public string ProductVersion
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._productVersion;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                if (this._productVersion != value)
                {
                    this._productVersion = value;
                    this.RaisePropertyChanged(() => ProductVersion);
                }
            }
        }

        /// <summary>
        /// Computed from EntitlementController.IsUltimate on every read and never announced through
        /// PropertyChanged. A binding therefore sees a changed value only when it reads the
        /// property again.
        /// </summary>
        public bool IsAddTimeLinkVisible
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return EntitlementController.IsUltimate;
            }
        }

        /// <summary>
        /// Set only during the initial load, from the about info.
        /// </summary>
        public bool IsOngoing
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._isOngoing;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._isOngoing = value;
                this.RaisePropertyChanged(() => IsOngoing);
            }
        }

        /// <summary>
        /// Like SerialNumber, this setter notifies on every assignment.
        /// </summary>
        public string ServiceStatus
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return this._serviceStatus;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                this._serviceStatus = value;
                this.RaisePropertyChanged(() => ServiceStatus);
            }
        }

        /// <summary>
        /// The constructor gives these fields empty strings, except _productExpiry and _isOngoing,
        /// which keep their defaults until the about info sets them.
        /// </summary>
        private string _serialNumber;
        private string _productExpiry;
        private string _timeRemaining;
        private string _productVersion;
        private bool _isOngoing;
        private string _serviceStatus;
        #endregion
    }
}
