/*
 * Works out the dashboard's licence and service texts from the entitlement controller and picks
 * which activate, reactivate, fix or repair action to offer, then starts background work.
 * CheckServiceExpired reads the about info and entitlement flags and writes the bound properties.
 * It also checks the stored serial number once, guarded by isCommanlineActionIntiated.
 * AVInitialization records conflicting antivirus products and starts the shield tray.
 * AnalyzeNowClick and RepairTool both refuse to start while IsProgressVisible is set, and each
 * runs its work on a thread-pool task.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.ViewModel;
using Common = talnenia.Common;
using Controller = talnenia.Controller;
using LocalizationResources = talnenia.Resources.Resources.Resources;
using Logging_category = Microsoft.Practices.Prism.Logging.Category;
using Logging_priority = Microsoft.Practices.Prism.Logging.Priority;

namespace SM.Dashboard
{
    public partial class OverviewViewModel : NotificationObject
    {
        /// <summary>
        /// Runs once before the type is first used, so every instance shares the dashboard profile
        /// name and profile index 1.
        /// </summary>
        static OverviewViewModel()
        {
            profileName = ProfileEnum.Dashboard.ToString();
            profileIndex = 1;
        }

        /// <summary>
        /// Clears all action flags, then takes the first matching branch: expired service, then
        /// free product, then no serial number, then a serial with no expiry date. Later steps can
        /// still override the texts and flags set by these branches.
        /// </summary>
        private void CheckServiceExpired()
        {
            AboutInfo aboutInfo = Controller.EntitlementController.GetAboutInfo();
            // With no about info, every bound property keeps its previous value.
            if (aboutInfo == null)
                return;
            ProductExpiry = aboutInfo.ExpiryDate;
            ServiceExpiryText = LocalizationResources.Expires;
            AddTimeText = LocalizationResources.Click_to_add_time_now;
            IsFixNow = false;
            IsActivateNow = false;
            IsReactivateNow = false;
            ShowUpgradeButton = false;
            ShowUpgradeFreeButton = false;
            if (Controller.EntitlementController.IsServiceExpired)
            {
                ShowUpgradeButton = true;
                // The free upgrade button appears only when the controller's Repair flag is off.
                ShowUpgradeFreeButton = !Controller.EntitlementController.Repair;
                ServiceExpiryText = LocalizationResources.Service_Expired;
                IsReactivateNow = (IsRepairSelected == false);
                AddTimeText = LocalizationResources.Re_Activate_Now_ForExpired;
                ActivateButtonText = LocalizationResources.Re_activate;
            }
            else if (Controller.EntitlementController.IsFreeProduct)
            {
                ShowUpgradeButton = true;
                ServiceExpiryText = "";
                ProductExpiry = "";
                AddTimeText = LocalizationResources.Upgrade_now;
                ActivateButtonText = LocalizationResources.Upgrade;
                // Only an unregistered free product also offers activation.
                if (Controller.EntitlementController.LicenseState == Common.LicenseState.Unregistered)
                {
                    IsActivateNow = true;
                }
            }
            else if (!Controller.EntitlementController.IsSerialNumberExist)
            {
                ServiceExpiryText = "";
                ProductExpiry = "";
                AddTimeText = "";
                // Keyless state takes precedence over a scan product. If neither holds, no action
                // flag is set here, and the fallback below chooses one.
                if (Controller.EntitlementController.IsKeylessState)
                {
                    IsActivateNow = true;
                }
                else if (Controller.EntitlementController.IsScanProduct)
                {
                    IsFixNow = true;
                }
            }
            else if (Controller.EntitlementController.IsSerialNumberExist && string.IsNullOrEmpty(ProductExpiry))
            {
                ServiceExpiryText = LocalizationResources.ServiceStatus;
                AddTimeText = "";
                ProductExpiry = LocalizationResources.Ongoing;
            }
            if (!string.IsNullOrEmpty(aboutInfo.ExpiryDateTicks))
            {
                DateTime expDate = Controller.Utils.ConvertToDate(aboutInfo.ExpiryDateTicks);
                // A date more than 50 years ahead counts as never expiring. For example, an expiry
                // 60 years after the current year gives 60, which is over 50, so Ongoing replaces
                // whatever a branch above wrote.
                if (expDate.Year - Controller.Utils.DateTimeNow.Year > 50)
                {
                    ServiceExpiryText = LocalizationResources.ServiceStatus;
                    AddTimeText = "";
                    ProductExpiry = LocalizationResources.Ongoing;
                }
            }
            // The flag set after this block keeps later calls from repeating the check. The check
            // runs only for an initialized controller that holds a serial not marked valid.
            if (!isCommanlineActionIntiated && !EntitlementController.IsSNValid && EntitlementController.IsSerialNumberExist && EntitlementController.IsInitialized)
            {
                String serialNumber = EntitlementController.SerialNumber;
                if (!string.IsNullOrEmpty(serialNumber))
                {
                    String returnValue = EntitlementController.Instance.CheckSerialNumber(serialNumber, "").Result;
                    Int32 errorCode;
                    // A positive numeric result is shown as that error code. Anything else, such
                    // as zero or non-numeric text, shows error code 3.
                    if (Int32.TryParse(returnValue, out errorCode) && errorCode > 0)
                    {
                        ShowErrorMessage(errorCode);
                    }
                    else
                    {
                        ShowErrorMessage(3);
                    }
                }
                isCommanlineActionIntiated = true;
            }
            else if (EntitlementController.IsSNValid && EntitlementController.IsSerialNumberExist)
            {
                IsLicenseAbused = false;
            }

            // A blank expiry also hides the expiry label, for example after the no-serial branch.
            if (String.IsNullOrEmpty(ProductExpiry))
            {
                ServiceExpiryText = "";
            }

            // Offering activation turns repair off, which also feeds into IsScanOrExpired below.
            if (IsActivateNow)
            {
                IsRepairAllowed = false;
            }

            // True when repair is not allowed or an upgrade is offered.
            IsScanOrExpired = !IsRepairAllowed || ShowUpgradeButton;

            // Fallback used only when nothing above chose an action or a repair. It derives the
            // action from the licence state.
            if (!IsRepairSelected && !IsRepairAll && !IsReactivateNow && !IsFixNow && !IsActivateNow)
            {
                if (Controller.EntitlementController.LicenseState == Common.LicenseState.Expired)
                {
                    IsReactivateNow = true;
                }
                else if (Controller.EntitlementController.LicenseState == Common.LicenseState.Unregistered)
                {
                    // An unregistered licence with a serial present gets reactivation. Without a
                    // serial, keyless state gets activation and any other case gets fix.
                    if (Controller.EntitlementController.IsSerialNumberExist)//bug#400
                    {
                        IsReactivateNow = true;
                    }
                    else if (Controller.EntitlementController.IsKeylessState)
                    {
                        IsActivateNow = true;
                    }
                    else
                    {
                        IsFixNow = true;
                    }
                }
                else if (IsRepairAllowed && Controller.EntitlementController.IsFreeProduct)
                {
                    IsRepairSelected = true;
                }
            }

            // An empty ActivateButtonText means the expired branch did not run. The wording then
            // depends on whether any problems were found: zero gives the plain reactivate text.
            if (IsReactivateNow && string.IsNullOrEmpty(ActivateButtonText))
            {
                if (TotalProblems == 0)
                {
                    ReactivateText = LocalizationResources.Re_activate_now;
                }
                else
                {
                    ReactivateText = LocalizationResources.Reactivate_now_to_repair;
                }
            }
        }

        /// <summary>
        /// Runs two independent stages, each with its own try block, so a failure in the conflict
        /// lookup does not stop the tray start.
        /// </summary>
        async void AVInitialization()
        {
            try
            {
                string avs = await InfrastructureUtils.AntivirusInfoAnalyze();

                if (!string.IsNullOrEmpty(avs) && EntitlementController.IsSystemShield && IsSystemShieldInstalled)
                {
                    ListOfConflictingAVs = avs;
                    // A semicolon after the first character marks more than one product. For example,
                    // "A;B" gives index 1 and sets MultipleAVsFound, while a single name gives -1.
                    if (avs.IndexOf(';') > 0)
                    {
                        MultipleAVsFound = true;
                        OneConflictingAVFound = false;
                    }
                    else
                    {
                        OneConflictingAVFound = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(Common.CommonUtil.GetCurrentMethodName(), ex, Logging_category.Exception, Logging_priority.Medium, true);
            }

            try
            {
                if (EntitlementController.IsSystemShield)
                {
                    IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
                    // The tray starts only when the shield is installed and the real-time
                    // protection setting stored in the user settings table is true.
                    bool sheildtaryStarted = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSEnableRealTimeProtectionIsChecked);
                    if ((IsSystemShieldInstalled && sheildtaryStarted))
                    {
                        // Passes the infrastructure's own MultipleAVsFound flag, not this view
                        // model's property.
                        SystemShieldUtil.StartSystemShieldTray(InfrastructureUtils.MultipleAVsFound);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(Common.CommonUtil.GetCurrentMethodName(), ex, Logging_category.Exception, Logging_priority.Medium, true);
            }
        }

        async void AnalyzeNowClick()
        {
            // A run already showing progress makes the click return at once, so repeated clicks do
            // not start a second analysis.
            if (!IsProgressVisible)
            {
                #region Initial Progress Status

                IsProgressVisible = true;
                IsHintsVisible = false;
                ActionText = LocalizationResources.Analyzing_now_with_elipses;
                // The progress display is prepared on the calling thread before RunAnalyze moves
                // to the thread pool.
                PrepareAnalyzeMultiProgressBar();

                #endregion
            }
            else
            {
                return;
            }
            try
            {
                // Awaiting rethrows any exception from RunAnalyze, and the catch below logs it at
                // low priority.
                await Task.Run(new System.Action(RunAnalyze));
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Logging_category.Exception, Logging_priority.Low, true);
            }
        }

        async void RepairTool(ToolEnum toolId)
        {
            if (IsProgressVisible) return;
            try
            {
                // The definitions update runs before the blocked check, so it happens even when
                // the repair itself is blocked.
                if (AVDefsOutOfDateRepairSelect)
                {
                    UpdateAVDefsClick();
                }
                if (!IsRepairBlocked)
                {
                    IsProgressVisible = true;
                    IsHintsVisible = false;
                    ActionText = LocalizationResources.RepairingNow;
                    // The lambda captures toolId, so the background task repairs only the
                    // requested tool.
                    await Task.Run(new System.Action(() => PerformToolRepair(toolId)));
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Logging_category.Exception, Logging_priority.Low, true);
            }
        }
    }
}
