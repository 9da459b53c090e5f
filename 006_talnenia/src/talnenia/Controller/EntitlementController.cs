/*
 * The licence client that the suite's parts ask about the licence: which product, features and
 * tools the licence holds, its state and the links of its web pages. Every answer comes from the
 * entitlement reply that the service sent and the cache (AppDBController) keeps; without a reply
 * every feature is off and the licence reads as unregistered. It talks to the service through
 * EntitlementLib (EntitlementManager -> EntitlementClient) at the host that the user setting
 * AppHost (ControllerConstants.HostUrl) names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using talnenia.Common;
using talnenia.Controller.EntitlementLib;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;

namespace talnenia.Controller
{
    /// <summary>
    /// A process-wide singleton that connects to EntitlementManager, asks it for the licence,
    /// stores the reply in the cache and answers licence questions from that cache. JoinManager
    /// runs before every request: it passes the current HostUrl to the manager and hooks the
    /// manager's events only once. A reply reaches OnEntitlementReceived, which stores it, saves
    /// the app database and raises ProductChangedEvent, then ProductExpiredEvent if the licence has
    /// lapsed. The static getters read only the cache and the user settings, so they work before
    /// Initialize but reflect the last stored reply. Feature checks go through a single
    /// EntitlementClerk, rebuilt whenever the cached reply object changes.
    /// </summary>
    public sealed class EntitlementController
    {
        /// <summary>
        /// Lazy&lt;T&gt; creates the instance once and thread-safely. JoinManager also uses this
        /// object as its lock.
        /// </summary>
        private static readonly Lazy<EntitlementController> instance = new Lazy<EntitlementController>(() => new EntitlementController());
        /// <summary>
        /// Built from clerkResponse. GetFeature replaces both whenever PriorityEntitlement returns
        /// a different object.
        /// </summary>
        private static EntitlementClerk clerk;
        private static EntitlementResponseMessage clerkResponse;
        /// <summary>
        /// Set once under the lock, so the manager's events are subscribed only one time per
        /// process.
        /// </summary>
        private bool managerEventsJoined;
        /// <summary>
        /// When set, this replaces the executable name in every request that CreateRequest builds.
        /// </summary>
        private string applicationName;

        private EntitlementController()
        {
        }

        public static EntitlementController Instance => instance.Value;

        public event EventHandler ProductChangedEvent;
        public event EventHandler ProductExpiredEvent;
        public event EventHandler EntitlementUpdateFinishedEvent;
        public event EventHandler<EventArgs<Dictionary<string, string>>> EntitlementErrorEvent;

        public static bool IsInitialized { get; private set; }

        /// <summary>The licence service's host (and port, if not 19000): the setting AppHost, else the cached one, else this machine.</summary>
        public static string HostUrl
        {
            get
            {
                string host = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.HostUrl);
                if (string.IsNullOrEmpty(host))
                {
                    // EntitlementData is null before any reply, so this yields null and the
                    // default host is used.
                    host = AppDBController.Instance.EntitlementData?.HostUrl;
                }
                return string.IsNullOrEmpty(host) ? ControllerConstants.DefaultHost : host;
            }
        }

        #region service
        public void Initialize(bool getEntitlement)
        {
            // The manager is joined before IsInitialized is set.
            JoinManager();
            // This is set even when getEntitlement is false, in which case no request is sent.
            IsInitialized = true;
            if (getEntitlement)
            {
                UpdateEntitlement();
            }
        }

        public void AutoUpdateEntitlement()
        {
            JoinManager();
            // Unlike Initialize, this leaves IsInitialized unchanged.
            UpdateEntitlement();
        }

        public void RegisterApplication(string applicationName)
        {
            // Passing null makes CreateRequest fall back to the executable name.
            this.applicationName = applicationName;
        }

        /// <summary>Takes the key and e-mail that an earlier version left in the product's registry key, when the settings hold none.</summary>
        public void ReadLegacyRegisterApplication()
        {
            try
            {
                string path = AppProperties.Instance.RegistryPath;
                // SerialNumber also falls back to the cached reply, so a key found in the reply
                // also stops the import.
                if (string.IsNullOrEmpty(path) || !string.IsNullOrEmpty(SerialNumber))
                {
                    return;
                }
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                {
                    // The as-cast gives null for a value that is not a string, such as a DWORD,
                    // and that counts as no key.
                    string serialNumber = key?.GetValue(ControllerConstants.SerialNumber) as string;
                    if (!string.IsNullOrEmpty(serialNumber))
                    {
                        SaveSetting(ControllerConstants.SerialNumber, serialNumber);
                        // key cannot be null here, because a non-empty serialNumber was read from
                        // it. A missing e-mail is saved as "".
                        SaveSetting(ControllerConstants.EmailAddress, key.GetValue(ControllerConstants.EmailAddress) as string ?? "");
                    }
                }
            }
            catch (Exception ex)
            {
                // If the first save succeeds and the second fails, the key stays saved without an
                // e-mail. The failure is only logged.
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
            }
        }

        /// <summary>
        /// Tells the service that the application (AppProperties' current one) is uninstalled;
        /// returns the ids of the products still registered. The manager hands back no reply, so
        /// none is known: the updater then looks for installed products itself.
        /// </summary>
        public string[] UnRegisterApplication(string executableName)
        {
            JoinManager();
            // The request carries the stored key and e-mail, and its name is then replaced by
            // executableName.
            EntitlementRequest request = CreateRequest(SerialNumber, EmailAddress);
            request.ApplicationName = executableName;
            EntitlementManager.Instance.Uninstall(request);
            // The result is always an empty array.
            return new string[0];
        }

        /// <summary>
        /// Asks the service for the key (sn) or for the key of an e-mail. Gives the key ("None"
        /// when the reply holds none), the service's error code as text when it refuses, or ""
        /// when it cannot be reached.
        /// </summary>
        public Task<string> CheckSerialNumber(string sn, string email)
        {
            // Runs on the thread pool, so callers await the result rather than blocking the UI.
            return Task.Run(() =>
            {
                JoinManager();
                object data = EntitlementManager.Instance.GetSyncSerialNumber(CreateRequest(sn, email));
                if (data == null)
                {
                    // A null result leaves IsSNValid and the stored key unchanged.
                    return "";
                }
                EntitlementResponseMessage response = EntitlementManager.Instance.GetEntitlementResponse(data);
                // An error code of 0 or below counts as valid. For example, 0 is valid, while 5 is
                // refused and returned as "5".
                bool valid = response.ErrorCode <= 0;
                // Stored on both paths, so a refusal also clears an earlier true.
                SaveSetting(ControllerConstants.IsSNValid, valid);
                if (!valid)
                {
                    return response.ErrorCode.ToString();
                }
                // The service's key is preferred. sn is saved only when the reply carries none.
                string serialNumber = string.IsNullOrEmpty(response.SerialNumber) ? sn : response.SerialNumber;
                if (!string.IsNullOrEmpty(serialNumber))
                {
                    SaveSetting(ControllerConstants.SerialNumber, serialNumber);
                }
                if (!string.IsNullOrEmpty(email))
                {
                    SaveSetting(ControllerConstants.EmailAddress, email);
                }
                // Example: with sn "ABC" and a reply without a key, "ABC" is saved but "None" is
                // returned.
                return string.IsNullOrEmpty(response.SerialNumber) ? "None" : response.SerialNumber;
            });
        }

        private void JoinManager()
        {
            // Runs on every call, so a changed AppHost setting reaches the manager with the next
            // request.
            EntitlementManager.Instance.Initialize(HostUrl);
            // The flag is tested and set under the lock because CheckSerialNumber runs on pool
            // threads. Only the first caller gets past it and subscribes.
            lock (instance)
            {
                if (managerEventsJoined)
                {
                    return;
                }
                managerEventsJoined = true;
            }
            EntitlementManager.Instance.GetEntitlementsEvent += OnEntitlementReceived;
            // Re-raises the manager's error with this controller as the sender.
            EntitlementManager.Instance.ErrorEvent += (o, e) => EntitlementErrorEvent?.Invoke(this, e);
        }

        private void UpdateEntitlement()
        {
            EntitlementManager.Instance.GetEntitlement(CreateRequest(SerialNumber, EmailAddress));
            // Raised as soon as GetEntitlement returns. Nothing here waits for
            // OnEntitlementReceived.
            EntitlementUpdateFinishedEvent?.Invoke(this, EventArgs.Empty);
        }

        private void OnEntitlementReceived(object sender, EventArgs<EntitlementResponseMessage> e)
        {
            // A null reply is ignored, and the cache keeps the previous one.
            if (e.Item == null)
            {
                return;
            }
            // Creates the cache entry and stores it the first time a reply arrives.
            EntitlementData data = AppDBController.Instance.EntitlementData ?? (AppDBController.Instance.EntitlementData = new EntitlementData());
            data.EntitlementResponse = e.Item;
            // Records the host this reply came from. HostUrl uses it when the AppHost setting is
            // empty.
            data.HostUrl = HostUrl;
            // The time of this update is stored as a tick count in text form.
            data.ProductUpdateDate = Utils.DateTimeNow.Ticks.ToString();
            AppDBController.Instance.SaveEntitlementData(Path.Combine(TalneniaFolderPaths.AppDataFolder, ControllerConstants.AppDatabaseName));
            ProductChangedEvent?.Invoke(this, EventArgs.Empty);
            // The expiry check reads the reply that was just stored.
            if (IsServiceExpired)
            {
                ProductExpiredEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private EntitlementRequest CreateRequest(string sn, string email)
        {
            // info may be null, and then the application id and name in the request are null.
            ApplicationInfo info = AppProperties.Instance.ApplicationInfo;
            return new EntitlementRequest
            {
                SerialNumber = sn,
                EmailAddress = email,
                MachineId = Utils.GetMACAddress(),
                ApplicationId = info?.ApplicationId.ToString("B"),
                ApplicationName = applicationName ?? info?.ExecutableName,
                ProductVersion = AppProperties.Instance.Version
            };
        }

        private static void SaveSetting(string name, object value)
        {
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, name, value, true);
        }

        private static string Setting(string name)
        {
            return UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, name);
        }
        #endregion

        #region licence
        /// <summary>The cached reply, or an empty one when the service never answered or refused.</summary>
        public static EntitlementResponseMessage PriorityEntitlement
        {
            get
            {
                EntitlementResponseMessage response = AppDBController.Instance.EntitlementData?.EntitlementResponse;
                // A refusal has an error code above 0. Each call then builds a new empty reply, so
                // GetFeature rebuilds its clerk on every call.
                return (response == null || response.ErrorCode > 0) ? new EntitlementResponseMessage() : response;
            }
        }

        public static string GetFeature(EntitlementFeatureType feature)
        {
            try
            {
                EntitlementResponseMessage response = PriorityEntitlement;
                // This is a reference comparison. The cached reply stays the same object until
                // OnEntitlementReceived replaces it.
                if (clerk == null || clerkResponse != response)
                {
                    clerk = new EntitlementClerk(response);
                    clerkResponse = response;
                }
                return clerk.GetFeatureEntitlement(feature);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
                // On any failure the feature reads as "", which IsFeature treats as off.
                return "";
            }
        }

        public static int GetFeatureInt(EntitlementFeatureType feature)
        {
            int value;
            // A missing or non-numeric value gives 0.
            return int.TryParse(GetFeature(feature), out value) ? value : 0;
        }

        /// <summary>A feature is on when the licence holds it with a value other than empty, 0 or false.</summary>
        private static bool IsFeature(EntitlementFeatureType feature)
        {
            string value = GetFeature(feature);
            // Example: "1", "True" or "yes" is on, while "", "0" and "false" in any case are off.
            return !(string.IsNullOrEmpty(value) || value == "0" || value.Equals(bool.FalseString, StringComparison.OrdinalIgnoreCase));
        }

        public static LicenseState LicenseState
        {
            get
            {
                EntitlementResponseMessage response = AppDBController.Instance.EntitlementData?.EntitlementResponse;
                // Uses the same refusal rule as PriorityEntitlement. The checks run in order:
                // unregistered, no key, expired, then active.
                if (response == null || response.ErrorCode > 0)
                {
                    return LicenseState.Unregistered;
                }
                if (string.IsNullOrEmpty(response.SerialNumber))
                {
                    return LicenseState.NoKey;
                }
                // An empty expiry date never expires.
                if (!string.IsNullOrEmpty(response.ExpiryDate) && Utils.ConvertToDate(response.ExpiryDate) < Utils.DateTimeNow)
                {
                    return LicenseState.Expired;
                }
                return LicenseState.Active;
            }
        }

        public static bool IsServiceExpired => LicenseState == LicenseState.Expired;

        public static string SerialNumber
        {
            get
            {
                string serialNumber = Setting(ControllerConstants.SerialNumber);
                // A key in the settings wins over the one in the reply.
                return string.IsNullOrEmpty(serialNumber) ? PriorityEntitlement.SerialNumber : serialNumber;
            }
        }

        public static string EmailAddress
        {
            get
            {
                string email = Setting(ControllerConstants.EmailAddress);
                return string.IsNullOrEmpty(email) ? PriorityEntitlement.EmailAddress : email;
            }
        }

        public static bool IsSerialNumberExist => !string.IsNullOrEmpty(SerialNumber);
        public static bool IsSNValid => UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, ControllerConstants.IsSNValid);

        public static bool IsFirstTimeUse
        {
            // A setting that was never stored reads as true, so the first run counts as first use.
            get { return UserDBController.Instance.SelectNullableBoolValue(ControllerTables.UserSettingsTable, ControllerConstants.FirstTimeUse) ?? true; }
            set { SaveSetting(ControllerConstants.FirstTimeUse, value); }
        }

        public static int ProductId => PriorityEntitlement.ProductId;
        /// <summary>
        /// A missing token becomes "", so callers never receive null.
        /// </summary>
        public static string RegistrationToken => PriorityEntitlement.RegistrationToken ?? "";
        public static string ProductVersion => PriorityEntitlement.ProductVersion;
        public static string BaseUpdateUrl => PriorityEntitlement.BaseUpdateUrl;
        public static string AlvovioPSN => PriorityEntitlement.AlvovioPSN;

        public static string GetProductName()
        {
            string name = PriorityEntitlement.ProductName;
            // Falls back to the application's display name when the reply names no product.
            return string.IsNullOrEmpty(name) ? AppProperties.Instance.ApplicationDisplayName : name;
        }

        public static AboutInfo GetAboutInfo()
        {
            AboutInfo info = new AboutInfo { SerialNumber = SerialNumber, ServiceStatus = LicenseState.ToString() };
            string expiry = PriorityEntitlement.ExpiryDate;
            if (string.IsNullOrEmpty(expiry))
            {
                // With no expiry date, the licence counts as ongoing only while it is active.
                info.IsOngoing = LicenseState == LicenseState.Active;
                return info;
            }
            DateTime date = Utils.ConvertToDate(expiry);
            info.ExpiryDateTicks = date.Ticks.ToString();
            info.ExpiryDate = Utils.GetDateString(info.ExpiryDateTicks);
            // Days are truncated, and past dates give 0. For example, 36 hours left shows "1".
            info.TimeRemaining = Math.Max(0, (date - Utils.DateTimeNow).Days).ToString();
            return info;
        }

        public static bool IsLimitCountAvailable(int limit, string counterName)
        {
            int count;
            // When TryParse fails, count stays 0, so a counter that was never stored counts as 0.
            int.TryParse(Setting(counterName), out count);
            return count < limit;
        }

        public static void IncrementLimitCount(int limit, string counterName)
        {
            int count;
            int.TryParse(Setting(counterName), out count);
            // The counter stops at the limit. With limit 3 it goes 0, 1, 2, 3 and then stays at 3,
            // and IsLimitCountAvailable turns false.
            if (count < limit)
            {
                SaveSetting(counterName, count + 1);
            }
        }

        public static bool IsFreeProduct => IsFeature(EntitlementFeatureType.FreeProduct);
        public static bool IsPaidVersionProduct => IsFeature(EntitlementFeatureType.PaidVersionProduct);
        public static bool IsRetailProduct => IsFeature(EntitlementFeatureType.RetailProduct);
        public static bool IsScanProduct => IsFeature(EntitlementFeatureType.ScanProduct);
        public static bool IsKeylessState => IsFeature(EntitlementFeatureType.KeylessState);
        public static bool IsUltimate => IsFeature(EntitlementFeatureType.Ultimate);
        public static bool IsSMFamily => IsFeature(EntitlementFeatureType.SMFamily);
        public static bool IsPaidByePass => IsFeature(EntitlementFeatureType.PaidByePass);
        public static bool IsPrivacyGuardian => IsFeature(EntitlementFeatureType.PrivacyGuardian);
        public static bool IsMalwareKiller => IsFeature(EntitlementFeatureType.MalwareKiller);
        public static bool CheckForSerialNumber => IsFeature(EntitlementFeatureType.CheckForSerialNumber);
        public static bool InstallOnAnotherComputer => IsFeature(EntitlementFeatureType.InstallOnAnotherComputer);
        public static bool SendBugReport => IsFeature(EntitlementFeatureType.SendBugReport);
        public static bool RunOnStart => IsFeature(EntitlementFeatureType.RunOnStart);
        public static bool IsProductUpdateEnabled => IsFeature(EntitlementFeatureType.ProductUpdate);
        public static bool IsTUDsUpdateEnabled => IsFeature(EntitlementFeatureType.TUDsUpdate);
        public static bool IsTudsPostEnabled => IsFeature(EntitlementFeatureType.TudsPost);
        public static bool IsToasterEnabled => IsFeature(EntitlementFeatureType.Toaster);

        public static bool Dashboard => IsFeature(EntitlementFeatureType.Dashboard);
        public static bool Tools => IsFeature(EntitlementFeatureType.Tools);
        public static bool ActiveCare => IsFeature(EntitlementFeatureType.ActiveCare);
        public static bool LiveBoost => IsFeature(EntitlementFeatureType.LiveBoost);
        public static bool InternetSecurity => IsFeature(EntitlementFeatureType.InternetSecurity);
        public static bool Reports => IsFeature(EntitlementFeatureType.Reports);
        public static bool Repair => IsFeature(EntitlementFeatureType.Repair);
        public static bool IsToolBoxClean => IsFeature(EntitlementFeatureType.ToolBoxClean);
        public static bool IsToolBoxSpeedUp => IsFeature(EntitlementFeatureType.ToolBoxSpeedUp);
        public static bool IsToolBoxProtect => IsFeature(EntitlementFeatureType.ToolBoxProtect);
        public static bool IsToolBoxRecover => IsFeature(EntitlementFeatureType.ToolBoxRecover);
        public static bool IsToolBoxManage => IsFeature(EntitlementFeatureType.ToolBoxManage);

        public static bool ShowPGRecommendation => IsFeature(EntitlementFeatureType.ShowPGRecommendation);
        public static bool ShowPGFreeRecommendation => IsFeature(EntitlementFeatureType.ShowPGFreeRecommendation);
        public static bool ShowMKRecommendation => IsFeature(EntitlementFeatureType.ShowMKRecommendation);
        public static bool ShowMKFreeRecommendation => IsFeature(EntitlementFeatureType.ShowMKFreeRecommendation);
        public static bool ShowBPRecommendation => IsFeature(EntitlementFeatureType.ShowBPRecommendation);
        public static bool ShowBPFreeRecommendation => IsFeature(EntitlementFeatureType.ShowBPFreeRecommendation);

        public static bool IsSystemShield => IsFeature(EntitlementFeatureType.SystemShield);
        public static bool IsRegistryCleanup => IsFeature(EntitlementFeatureType.RegistryCleanup);
        public static bool IsInternetCleanup => IsFeature(EntitlementFeatureType.InternetCleanup);
        public static bool IsWindowsCleanup => IsFeature(EntitlementFeatureType.WindowsCleanup);
        public static bool IsToolAllInOnePCCleanup => IsFeature(EntitlementFeatureType.ToolAllInOnePCCleanup);
        public static bool IsAdvanceduninstaller => IsFeature(EntitlementFeatureType.Advanceduninstaller);
        public static bool IsSuperControlPanel => IsFeature(EntitlementFeatureType.SuperControlPanel);
        public static bool IsDS => IsFeature(EntitlementFeatureType.DS);
        public static bool IsDriveScrubber => IsFeature(EntitlementFeatureType.DriveScrubber);
        public static bool IsSearchRecovery => IsFeature(EntitlementFeatureType.SearchRecovery);
        public static bool IsSecurityOptimizer => IsFeature(EntitlementFeatureType.SecurityOptimizer);
        public static bool IsPrivacyShield => IsFeature(EntitlementFeatureType.PrivacyShield);
        public static bool IsConfigureSystemRestore => IsFeature(EntitlementFeatureType.ConfigureSystemRestore);
        public static bool IsSystemRestore => IsFeature(EntitlementFeatureType.SystemRestore);
        public static bool IsSystemTrubleshooter => IsFeature(EntitlementFeatureType.SystemTrubleshooter);
        public static bool IsStartupOptimizer => IsFeature(EntitlementFeatureType.StartupOptimizer);
        public static bool IsMemoryMechanic => IsFeature(EntitlementFeatureType.MemoryMechanic);
        public static bool IsProgramAccelerator => IsFeature(EntitlementFeatureType.ProgramAccelerator);
        public static bool IsDiskDefrag => IsFeature(EntitlementFeatureType.DiskDefrag);
        public static bool IsNetBooster => IsFeature(EntitlementFeatureType.NetBooster);
        #endregion

        #region pages
        /// <summary>The address of a product page (a Pages id or a page name) under the licence's PageUrl; "" when the licence names none.</summary>
        public static string GetUrl(string page, string serialNumber)
        {
            string baseUrl = GetFeature(EntitlementFeatureType.PageUrl);
            // Both parts are escaped. For example, base B with page "Add Time" and a null key
            // gives B?page=Add%20Time&sn=.
            return string.IsNullOrEmpty(baseUrl) ? "" : baseUrl + "?page=" + Uri.EscapeDataString(page) + "&sn=" + Uri.EscapeDataString(serialNumber ?? "");
        }

        public static string GetAddTimeLink(string serialNumber) => GetUrl(Pages.AddTime, serialNumber);
        public static string GetHelpLink() => GetUrl(Pages.GetHelp, "");
        public static string NeedHelpEnteringActivationKey() => GetUrl(Pages.NeedHelpEnteringKey, "");
        public static string KeyNoRecognized() => GetUrl(Pages.KeyNotExist, "");
        public static string GetPrivacyPolicy() => GetUrl(Pages.PrivacyPolicy, "");
        /// <summary>
        /// nameof passes the method's own name, "GetFixNowLink", as the page.
        /// </summary>
        public static string GetFixNowLink() => GetUrl(nameof(GetFixNowLink), SerialNumber);
        public static string GetFeedbackUrl() => GetUrl(nameof(GetFeedbackUrl), "");
        public static string WhyDoesNotEmailWork() => GetUrl(nameof(WhyDoesNotEmailWork), "");
        public static string ILostMyActivationKey() => GetUrl(nameof(ILostMyActivationKey), "");
        public static string CannotActivateSoftware() => GetUrl(nameof(CannotActivateSoftware), "");
        public static string NoFirewallInstalled() => GetUrl(nameof(NoFirewallInstalled), "");
        public static string NoAntivirusInstalled() => GetUrl(nameof(NoAntivirusInstalled), "");
        /// <summary>
        /// Unlike the links above, this is an instance member, but it builds the address the same
        /// way.
        /// </summary>
        public string GetBPActivationURL() => GetUrl(nameof(GetBPActivationURL), SerialNumber);
        #endregion
    }
}
