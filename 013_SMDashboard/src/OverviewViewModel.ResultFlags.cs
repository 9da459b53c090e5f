/*
 * Fills the home screen's activation error text and decides which of the repair-all,
 * repair-selected, activate, fix and reactivate flags are on, using the latest analysis result and
 * the antivirus state. ReadToolResult stores the newer of two saved analysis results in
 * ModelResult, which ToolSelected, SelectOneTool, ToolRepairedEvent and
 * PrepareRepairMultiProgressBar then read, so it has to run first. ProductChangedHandler and
 * CheckAVDefsUpdate set AVDefsUptodate and AVDefsOutOfDateRepairSelect, and
 * CheckAVDefsOutofDateSelection reads them when it picks a button. A background loop waits on
 * named system-wide events and calls DisplayResult each time one of them is signalled.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions.Entitlements;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Utils;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events; 
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace SM.Dashboard
{
    public partial class OverviewViewModel
    {
        /// <summary>
        /// Maps an entitlement code to three display strings, and IsLicenseAbused ends true only
        /// when a branch set ErrorCodeText. Several codes share one text: NoEndorsementFound,
        /// InvalidKey and EndorsementNotFound all produce the error-two text, and
        /// NoUseridAssociatedWithEndorsement and EmailNotFound both produce the error-nine text.
        /// </summary>
        private void ShowErrorMessage(int errorCode)
        {
            EntitlementErrorCode entitlementErrorCode = (EntitlementErrorCode)errorCode;
            // Only ErrorCodeText is cleared here, so the check at the end depends on this call
            // alone; ErrorMessage and ErrorMessageSuggestion keep their previous values when no
            // branch matches.
            ErrorCodeText = "";
            if (entitlementErrorCode == EntitlementErrorCode.NoEndorsementFound)
            {
                ErrorCodeText = Resources.Error_two_with_colon;
                ErrorMessage = Resources.Activation_Key_not_found_Please_try_again;
                ErrorMessageSuggestion = string.Format(Resources.Error_two_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if (entitlementErrorCode == EntitlementErrorCode.NoUseridAssociatedWithEndorsement)
            {
                ErrorCodeText = Resources.Error_nine_with_colon;
                ErrorMessage = Resources.E_mail_not_found_error;
                ErrorMessageSuggestion = string.Format(Resources.Error_nine_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if (entitlementErrorCode == EntitlementErrorCode.EndorsementExpired)
            {
                ErrorCodeText = Resources.Error_three_with_colon;
                ErrorMessage = Resources.This_Activation_Key_has_expired;
                ErrorMessageSuggestion = string.Format(Resources.Error_three_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if ((int)entitlementErrorCode == (int)EntitlementErrorCode.SuccessStandAlone)
            {
                errorCode = (int)entitlementErrorCode;
            }
            else if (entitlementErrorCode == EntitlementErrorCode.HomeLicenseMatchingFailed)
            {
                ErrorCodeText = Resources.Error_six_with_colon;
                ErrorMessage = String.Format(Resources.Error_six_msg, ApplicationConstants.HomeLicenseInfo);
                ErrorMessageSuggestion = string.Format(Resources.Error_six_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if (entitlementErrorCode == EntitlementErrorCode.NetworkError)
            {
                ErrorCodeText = Resources.Error_one_with_colon;
                // The message is two resource strings joined by a separator string between them.
                ErrorMessage = Resources.An_internet_connection_required + Strings.jaF3pdf1Vb(418) +
                               Resources.Please_connect_to_internet_and_try_again;
                ErrorMessageSuggestion = string.Format(Resources.Error_one_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if (entitlementErrorCode == EntitlementErrorCode.InvalidKey)
            {
                ErrorCodeText = Resources.Error_two_with_colon;
                ErrorMessage = Resources.Activation_Key_not_found_Please_try_again;
                ErrorMessageSuggestion = string.Format(Resources.Error_two_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if (entitlementErrorCode == EntitlementErrorCode.KeyAlreadyInUse)
            {
                ErrorCodeText = Resources.Error_seven_with_colon;
                ErrorMessage = Resources.Error_seven_msg;
                ErrorMessageSuggestion = string.Format(Resources.Error_seven_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if (entitlementErrorCode == EntitlementErrorCode.EndorsementNotFound)
            {
                ErrorCodeText = Resources.Error_two_with_colon;
                ErrorMessage = Resources.Activation_Key_not_found_Please_try_again;
                ErrorMessageSuggestion = string.Format(Resources.Error_two_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if (entitlementErrorCode == EntitlementErrorCode.EmailNotFound)
            {
                ErrorCodeText = Resources.Error_nine_with_colon;
                ErrorMessage = Resources.E_mail_not_found_error;
                ErrorMessageSuggestion = string.Format(Resources.Error_nine_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            else if (entitlementErrorCode == EntitlementErrorCode.ServerDown)
            {
                ErrorCodeText = Resources.Error_four_with_colon;
                ErrorMessage = Resources.activation_service_temporarily_down_wait_try_again;
                ErrorMessageSuggestion = string.Format(Resources.Error_four_customer_care_suggestion, ApplicationConstants.CustomerCareInfo);
            }
            // A non-empty code text is the only signal that an error was recognised; the message
            // fields are not checked.
            if (!string.IsNullOrEmpty(ErrorCodeText))
            {
                IsLicenseAbused = true;
                return;
            }
            IsLicenseAbused = false;
        }
        /// <summary>
        /// Rebuilds the button flags from the current tool results. If there is no result, or its
        /// tool list is null or empty, the method returns and leaves every flag unchanged.
        /// </summary>
        private void ToolSelected(object selectedItem, bool isSelected = false)
        {
            if (ModelResult == null || ModelResult.Tools == null || ModelResult.Tools.Count <= 0)
            {
                return;
            }
            // Copies the non-null tools other than Renew_License, so the licence tool never counts
            // toward the scanned or selected checks below.
            ToolResultList objecttoHomeTool = new ToolResultList();
            var toolResultList =
                ModelResult.Tools.Where(scan => scan.ToolID != ToolEnum.Renew_License).ToArray();
            if (toolResultList == null)
            {
                return;
            }
            foreach (var tool in toolResultList)
            {
                if (tool == null)
                {
                    continue;
                }
                objecttoHomeTool.Add(tool);

            }
            // All three flags are cleared before any branch can set one, so each call starts from
            // a clean state.
            IsRepairAll = false;
            IsRepairSelected = false;
            isAllScanned = false;
            // All returns true for an empty list, so a result that holds only Renew_License or
            // null tools also takes this branch.
            if (objecttoHomeTool.All(tool => tool.IsScanned))
            {
                isAllScanned = true;
                CheckAVDefsOutofDateSelection(false);
            }
            else if (IsActivateNow == false)
            {
                if (IsRepairCountAvailable())
                {
                    // For example, with a threshold of 5 in profileIndex,
                    // 3 selected tools enable repair-selected and 5 or more enable repair-all.
                    // Both are further limited by the Repair entitlement.
                    if (objecttoHomeTool.Where(tool => tool.IsSelected).ToList().Count < profileIndex)
                    {
                        IsRepairSelected = EntitlementController.Repair;
                    }
                    else
                    {
                        IsRepairAll = EntitlementController.Repair;
                        // The antivirus check can still override the repair-all choice made on the
                        // line above.
                        CheckAVDefsOutofDateSelection(true);
                    }
                }
            }
            // When either repair button is on, the activate, fix and reactivate buttons are hidden
            // and GetProductStatusInfo is skipped. Otherwise GetProductStatusInfo decides what is
            // shown.
            if (IsRepairSelected || IsRepairAll)
            {
                IsActivateNow = false;
                IsFixNow = false;
                IsReactivateNow = false;
                return;
            }
            GetProductStatusInfo();
        }
        /// <summary>
        /// Settles the two repair flags from the antivirus state. With SystemShield entitled,
        /// installed and up to date, and tools selected, an out-of-date selection forces repair-all
        /// and its absence gives repair-selected. An out-of-date selection without the first
        /// condition gives repair-selected. In every other case repair-all follows isToolsSelected
        /// and the Repair entitlement. ToolSelected passes false when every tool is scanned, so the
        /// first branch never applies to that call.
        /// </summary>
        private void CheckAVDefsOutofDateSelection(bool isToolsSelected)
        {
            if ((EntitlementController.IsSystemShield && IsSystemShieldInstalled && AVDefsUptodate) && isToolsSelected)
            {
                if (AVDefsOutOfDateRepairSelect)
                {
                    IsRepairSelected = false;
                    IsRepairAll = true;
                }
                else
                {
                    IsRepairSelected = EntitlementController.Repair;
                    IsRepairAll = false;
                }
            }
            else if (AVDefsOutOfDateRepairSelect && EntitlementController.IsSystemShield)
            {
                IsRepairSelected = AVDefsOutOfDateRepairSelect;
                IsRepairAll = false;
            }
            else
            {
                IsRepairSelected = false;
                IsRepairAll = isToolsSelected ? EntitlementController.Repair : false;
            }
        }

        /// <summary>
        /// Leaves exactly one tool selected: the one matching toolId, or none if there is no match.
        /// Null entries are skipped, but the result and its Tools list must already be set.
        /// </summary>
        private void SelectOneTool(ToolEnum toolId)
        {
            foreach (var tool in ModelResult.Tools)
            {
                if (tool == null)
                {
                    continue;
                }
                if (tool.ToolID == toolId)
                {
                    tool.IsSelected = true;
                }
                else
                {
                    tool.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// When the current result lists the tool, takes its home-page repair credit from that
        /// result. It hides the tool both in the shared utilities and on the home page, then
        /// publishes HistorySelectedEvent with 0 when the event aggregator is available.
        /// </summary>
        private void ToolRepairedEvent(int toolid)
        {
            if (ModelResult.Tools.Any(tool => tool != null && tool.ToolID == (ToolEnum)toolid))
            {
                int amount = ModelResult.GetHomePageRepairCredit(toolid);
                Utils.HideTool(toolid, amount, true);
                HideHomePageTools(toolid, true);
                if (eventAggregator != null)
                {
                    eventAggregator.GetEvent<HistorySelectedEvent>().Publish(0);
                }
            }
        }

        #region PrepareMultiProgressBar

        /// <summary>
        /// Builds the repair progress bar from the progress model of the current profile. It keeps
        /// only the subtools that appear in the current result (excluding Renew_License) and drops
        /// Blue_Screen_Protection on systems other than Windows 10. Any exception leaves
        /// ParentToolProgress unchanged.
        /// </summary>
        private void PrepareRepairMultiProgressBar()
        {
            try
            {
                ToolProgressModel toolProgressModel =
                        homePageToolModel.GetToolProgressModel(profileName, false, true);

                var subToolResult = new List<ToolProgressModel>();

                foreach (var subtool in toolProgressModel.SubToolProgressList)
                {
                    // This reads the tool list of the current result. If that result is null, the
                    // exception is caught below and the bar is not updated.
                    if (subtool != null && ModelResult.Tools.Any(tool => tool.ToolID != ToolEnum.Renew_License && tool.ToolID == subtool.ToolModel.ToolID))
                    {
                        if (subtool.ToolModel.ToolID == ToolEnum.Blue_Screen_Protection
                            && !CommonUtil.IsWindows10())
                        {
                            continue;
                        }
                        subToolResult.Add(subtool);
                    }
                }
                // A new collection replaces the list so that the bound progress bar receives a
                // fresh one.
                toolProgressModel.SubToolProgressList = new ObservableCollection<ToolProgressModel>(subToolResult);
                MultiProgressBarModel.ParentToolProgress = toolProgressModel;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the analysis progress bar. The cached subtool ids are filled from the profile
        /// when they are null, and Blue_Screen_Protection is removed on systems other than Windows
        /// 10. Those ids are then selected so that the progress model reflects them.
        /// </summary>
        private void PrepareAnalyzeMultiProgressBar()
        {
            try
            {
                if (toolIdsToSelect == null)
                {
                    toolIdsToSelect = homePageToolModel.GetSubToolIds(profileName);
                    if (toolIdsToSelect != null && toolIdsToSelect.Contains(ToolEnum.Blue_Screen_Protection)
                        && !CommonUtil.IsWindows10())
                    {
                        // The id array cannot shrink, so it is copied to a list, the item is
                        // removed, and the list is turned back into an array.
                        var tempList = new List<ToolEnum>(toolIdsToSelect);
                        tempList.Remove(ToolEnum.Blue_Screen_Protection);
                        toolIdsToSelect = tempList.ToArray();
                    }
                }
                homePageToolModel.SelectTools(profileName, toolIdsToSelect);
                ToolProgressModel toolProgressModel =
                        homePageToolModel.GetToolProgressModel(profileName, false, true);

                var subToolResult = new List<ToolProgressModel>();

                foreach (var subtool in toolProgressModel.SubToolProgressList)
                {
                    if (subtool != null)
                    {
                        subToolResult.Add(subtool);
                    }
                }
                toolProgressModel.SubToolProgressList = new ObservableCollection<ToolProgressModel>(subToolResult);
                MultiProgressBarModel.ParentToolProgress = toolProgressModel;
                // Clearing the cache makes the next call read the ids again. If an exception
                // occurs earlier, the cache stays filled and is reused on the next call.
                toolIdsToSelect = null;
            }
            catch
            {
            }
        }

        #endregion PrepareMultiProgressBar

        private void ExecuteFirstAction()
        {
            // This is analyze
            ReadAnalyzeData();
        }

        /// <summary>
        /// Navigates to the overview view by name and switches the two visibility flags so that
        /// only the overview is marked visible.
        /// </summary>
        private void DisplayOverviewScreen()
        {
            AppContext.DisplayView(Strings.jaF3pdf1Vb(424), AppContext.NavigationCallback, true);
            IsProblemsVisible = false;
            IsOverviewVisible = true;
        }

        /// <summary>
        /// Navigates to the problems view and sets the visibility flags so that only problems is
        /// marked visible.
        /// </summary>
        private void DisplayProblemsScreen()
        {
            AppContext.DisplayView(Strings.jaF3pdf1Vb(444), AppContext.NavigationCallback, true);
            IsOverviewVisible = false;
            IsProblemsVisible = true;
        }

        /// <summary>
        /// Resets the antivirus state to its defaults (a single antivirus product, definitions up
        /// to date, SystemShield treated as installed) before any checks. Without the SystemShield
        /// entitlement those defaults stay in place.
        /// </summary>
        private void ProductChangedHandler(object sender, EventArgs e)
        {
            MultipleAVsFound = false;
            AVDefsUptodate = true;
            IsSystemShieldInstalled = true;
            if (EntitlementController.IsSystemShield)
            {
                IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
                if (IsSystemShieldInstalled)
                {
                    // Once SystemShield is found installed, the stored show-install-dialog setting
                    // is switched off. The write is skipped when the setting is already off.
                    if (UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowInstallSystemShieldDialog))
                    {
                        UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.ShowInstallSystemShieldDialog, bool.FalseString, true);
                    }
                }
                CheckAVDefsUpdate();
            }
            AntivirusInfoAnalyze();
        }

        /// <summary>
        /// Only id 0 triggers a refresh. User data is reloaded first, so that the handler reads
        /// current settings.
        /// </summary>
        private void SSInstalledEvent(int id)
        {
            if (id == 0)
            {
                UserDBController.Instance.PrepareUserData();
                IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
                ProductChangedHandler(null, null);
            }
        }

        private void SSEnableEvent(int id)
        {
            AntivirusInfoAnalyze();
        }
        /// <summary>
        /// Runs the handler on a dedicated thread. A failure to create or start the thread is
        /// logged and not rethrown.
        /// </summary>
        private void StartAPEventHandlingThread()
        {
            try
            {
                Thread apEventsHandlingThread = new Thread(EventHandler);
                apEventsHandlingThread.Start();
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
            }
        }

        /// <summary>
        /// Loops forever and never exits. It opens auto-reset handles for a set of named
        /// system-wide events once, then on each pass blocks until any one of them is signalled and
        /// refreshes the display through DisplayResult.
        /// </summary>
        private void EventHandler()
        {
            var events = new[] { new EventWaitHandle(false,EventResetMode.AutoReset,Strings.jaF3pdf1Vb(472)),
                new EventWaitHandle(false,EventResetMode.AutoReset,Strings.jaF3pdf1Vb(566)),
                new EventWaitHandle(false,EventResetMode.AutoReset,Strings.jaF3pdf1Vb(660)),
                new EventWaitHandle(false,EventResetMode.AutoReset,Strings.jaF3pdf1Vb(754)),
                new EventWaitHandle(false,EventResetMode.AutoReset,Strings.jaF3pdf1Vb(848)),
                new EventWaitHandle(false,EventResetMode.AutoReset,Strings.jaF3pdf1Vb(942)),
                new EventWaitHandle(false,EventResetMode.AutoReset,Strings.jaF3pdf1Vb(1036)),
                new EventWaitHandle(false,EventResetMode.AutoReset,Strings.jaF3pdf1Vb(1130)),
                new EventWaitHandle(false,EventResetMode.AutoReset,talnenia.Common.CommonConstants.GLOBAL_ActivePanelRefreshEvent)};
            while (true)
            {
                //wait on all events till we dont recive any signal
                WaitHandle.WaitAny(events);
                DisplayResult();
            }
        }
        /// <summary>
        /// This function reads AV information from API.
        /// </summary>
        private async void AntivirusInfoAnalyze()
        {
            // GetProductStatusInfo runs on a pool thread. After the await, the rest of the method
            // continues on the calling context.
            ProductStatusInfo antivirusInfo = await Task.Factory.StartNew(CommonUtil.GetProductStatusInfo);
            LogUtil.WriteDebugLog(MethodBase.GetCurrentMethod().Name, Strings.jaF3pdf1Vb(1716));
            // Only more than one detected antivirus product sets the flag and pushes the status to
            // the controller. A null result or a single product clears the flag.
            if (antivirusInfo != null && antivirusInfo.AntiVirusQuantity > 1)
            {
                Controller.SetAVProductsStatus(antivirusInfo);
                MultipleAVsFound = true;
            }
            else
            {
                MultipleAVsFound = false;
            }
        }
        /// <summary>
        /// Definitions count as up to date unless SystemShield is both entitled and installed. In
        /// that case they are up to date only when the stored update time falls within the range
        /// Utils.IsDateWithinRange checks for 1.
        /// </summary>
        private void CheckAVDefsUpdate()
        {
            if (EntitlementController.IsSystemShield && SystemShieldUtil.IsAVInstalled())
            {
                AVDefsUptodate = Utils.IsDateWithinRange(ControllerConstants.AVDefsUpdateTime, 1);
            }
            else
            {
                AVDefsUptodate = true;
            }
            // While the upgrade button is shown, the out-of-date selection is always false.
            // Otherwise it is the inverse of AVDefsUptodate, so stale definitions with no upgrade
            // button set it to true.
            if (ShowUpgradeButton)
            {
                AVDefsOutOfDateRepairSelect = !ShowUpgradeButton;
            }
            else
            {
                AVDefsOutOfDateRepairSelect = !AVDefsUptodate;
            }
        }

        #region "Worker Thread"

        /// <summary>
        /// Read Tool result
        /// </summary>
        private void ReadToolResult()
        {
            // Picks the newer of the home and Problems profile analysis results. Problems wins
            // only when its timestamp is strictly later: with home at 10:00 and Problems at 10:05,
            // Problems is used, and equal timestamps keep home. If the home result is null, the
            // field stays null even when a Problems result exists.
            try
            {
                // The field is cleared first, so an exception during either read leaves it null
                // rather than stale. The exception is then logged at low priority.
                ModelResult = null;
                HomePageToolResult homePageResultsTemp = (HomePageToolResult)homePageToolModel.ReadToolResult(ActionEnum.Analyze, profileName);
                HomePageToolResult profileHomePageResults = (HomePageToolResult)homePageToolModel.ReadToolResult(ActionEnum.Analyze, ProfileEnum.Problems.ToString());
                if (homePageResultsTemp != null)
                {
                    if (profileHomePageResults != null)
                    {
                        if (DateTime.Compare(profileHomePageResults.TimeStamp, homePageResultsTemp.TimeStamp) > 0)
                        {
                            ModelResult = profileHomePageResults;
                        }
                    }
                    if (ModelResult == null)
                    {
                        ModelResult = homePageResultsTemp;
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        #endregion "Worker Thread"
    }
}
