/*
 * ABManager is a lazily created singleton for entitlement work during install, upgrade and
 * uninstall. Initialize must run first: it points Controller logging at CommonUtil and initializes
 * the shared Controller under the given application name. GetEntitlementState refreshes
 * application, user and entitlement data before it reads one product feature. ActivateKey checks a
 * serial number, stores the resulting error code in the user settings table, and then signals a
 * named event. GetActivationErrorCode reads that stored code back.
 */
using System;
using System.Threading;
using System.EnterpriseServices;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;

namespace P360.ABController
{
    /// <summary>
    /// Class for Active Bridge activity during software install/upgrade/uninstall
    /// </summary>
    public class ABManager
    {
        /// <summary>
        /// singleton instance
        /// </summary>
        public static ABManager Instance => _Instance.Value;
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory uses thread-safe initialization, so concurrent first
        /// calls to Instance still create a single ABManager.
        /// </summary>
        private static readonly Lazy<ABManager> _Instance = new Lazy<ABManager>(CreateInstance);
        static ABManager CreateInstance()
        {
            return new ABManager();
        }

        /// <summary>
        /// initialize
        /// </summary>
        /// <param name="applicationName"></param>
        public void Initialize(string applicationName)
        {
            // Both loggers are set before the Initialize call, so they are already in place while
            // it runs.
            Controller.ExternalLogger = CommonUtil.ExternalLog;
            Controller.ExternalExceptionLogger = CommonUtil.ExternalExceptionLog;

            // do not request update.
            Controller.Instance.Initialize(applicationName, true);
        }

        /// <summary>
        /// Get this application's entitlement state
        /// </summary>
        /// <returns></returns>
        public EntitlementState GetEntitlementState()
        {
            // The order matters: app entitlement is reloaded and user data prepared before the
            // manual entitlement update, so the feature read below sees the refreshed values.
            AppDBController.Instance.ReloadEntitlement();
            // must prepare user data if AB ctrl is not started.
            UserDBController.Instance.PrepareUserData();

            // we assume LG auto refresh is not available on the installation/upgrade/uninstall process, so update entitlement manually.
            EntitlementController.Instance.AutoUpdateEntitlement();

            // Stays 0 unless a product flag and its matching application ID agree; for example,
            // with IsPrivacyGuardian true but the MalwareKiller application ID, the first branch
            // is skipped.
            int feature = 0;
            if (EntitlementController.IsPrivacyGuardian && AppProperties.Instance.ApplicationId.Equals(ApplicationConstants.PG_ApplicationId))
            {
                feature = EntitlementController.GetFeatureInt(EntitlementFeatureType.BM_PrivacyGuardianEntitlement);
            }
            else if (EntitlementController.IsMalwareKiller && AppProperties.Instance.ApplicationId.Equals(ApplicationConstants.MK_ApplicationId))
            {
                feature = EntitlementController.GetFeatureInt(EntitlementFeatureType.BM_MalwareKillerEntitlement);
            }

            // The cast is unchecked, so any integer returned by GetFeatureInt becomes an
            // EntitlementState, even one with no named member.
            return (EntitlementState)feature;
        }

        /// <summary>
        /// Activate this application with the provided registered information.
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="emailAddress"></param>
        /// <returns>True if the activation succeeded.</returns>
        public bool ActivateKey(string serialNumber, string emailAddress)
        {
            // signal lock.
            var _Lock = new EventWaitHandle(false, EventResetMode.AutoReset, CommonConstants.GLOBAL_ActiveBridgeLicensingEvent);

            // Result blocks the calling thread until the serial check finishes.
            var result = EntitlementController.Instance.CheckSerialNumber(serialNumber, emailAddress).Result;

            bool retBool = true;
            int errorCode = 0;

            // a positive number or a too short result means the key was rejected.
            if ((Int32.TryParse(result, out errorCode) && errorCode > 0) || result.Length < 10)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName() + ": resultCode = " + result, LogCategory.Debug, LogPriority.Low);
                // When result is not numeric, TryParse leaves errorCode at 0, and a result of "0"
                // also parses to 0; both are rejected only for being shorter than 10 characters
                // and are recorded as code 2. A result of "5" keeps code 5.
                if (errorCode == 0)
                {
                    errorCode = 2;
                }
                retBool = false;
            }

            if (retBool)
            {
                // This reset matters for a long numeric result such as "-123456789", which passes
                // the checks but leaves errorCode negative.
                errorCode = 0;

                EntitlementController.Instance.AutoUpdateEntitlement();
            }

            // The code is written on both success and failure, overwriting any earlier value. The
            // named auto-reset event is set only after this write, so a waiting process reads
            // the new code.
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.ActivationErrorCode, errorCode, true);

            // set event.
            _Lock.Set();

            return retBool;
        }

        /// <summary>
        /// Returns non-zero value if the activation failed.
        /// </summary>
        /// <returns></returns>
        public int GetActivationErrorCode()
        {
            UserDBController.Instance.PrepareUserData();

            int errorCode = -1;
            var val = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.ActivationErrorCode);
            // A failed parse sets errorCode to 0, so a missing or non-numeric stored value returns
            // 0, not the initial -1.
            Int32.TryParse(val, out errorCode);

            return errorCode;
        }

        /// <summary>
        /// Open browser to the url of the provided page
        /// </summary>
        /// <param name="productGuid"></param>
        /// <param name="pageGuid"></param>
        public void OpenBrowser(string productGuid, string pageGuid)
        {
            // The URL is looked up by pageGuid alone, with an empty second argument, and opened in
            // the default browser.
            string result = EntitlementController.GetUrl(pageGuid, "");
            CommonUtil.StartBrowserProcess(result, WebBrowsers.Default);
        }
    }
}
