/*
 * Gives each stored user setting a single string key, so code that reads and writes settings can
 * name a field instead of repeating the text. Every value comes from nameof, which the compiler
 * turns into the field's own identifier, so the key text and the identifier always match. The
 * fields are static but neither const nor readonly. Code anywhere can reassign one at run time,
 * and none of them can be used where C# needs a constant, such as a switch case label or an
 * attribute argument.
 */
using System;

namespace talnenia.Controller
{
    /// <summary>
    /// Names of the stored user settings, one static field per setting; each field holds its own
    /// name, the name the setting is stored under.
    /// </summary>
    public static class UserDataTableColumns
    {
        /// <summary>
        /// Worked example: this field holds the text "HideToolExpiryDate". Renaming the field
        /// renames the key with it, so any text already stored or compared under the old name no
        /// longer matches this key.
        /// </summary>
        public static string HideToolExpiryDate = nameof(HideToolExpiryDate);
        public static string CreditHideToolExpiryDate = nameof(CreditHideToolExpiryDate);
        public static string ToolID = nameof(ToolID);
        public static string ToolName = nameof(ToolName);
        public static string ItemsCount = nameof(ItemsCount);
        /// <summary>
        /// Inside this class the simple name Type finds this field before System.Type. So
        /// nameof(Type) yields "Type" from the field, and any use of the framework type in this
        /// class needs the full name System.Type.
        /// </summary>
        public static string Type = nameof(Type);
        public static string TimeStamp = nameof(TimeStamp);
        public static string ActionDescr = nameof(ActionDescr);
        public static string LastAnalyzeRunTime = nameof(LastAnalyzeRunTime);
        public static string SMAVMonitor = nameof(SMAVMonitor);
        public static string SMFirewallMonitor = nameof(SMFirewallMonitor);
        /// <summary>
        /// ProxyPassword and ProxyPasswordTxt are separate keys with different text, so reading one
        /// never returns what was written under the other.
        /// </summary>
        public static string ProxyPassword = nameof(ProxyPassword);
        public static string AutoDetectProxyIsChecked = nameof(AutoDetectProxyIsChecked);
        public static string DontUseProxyIsChecked = nameof(DontUseProxyIsChecked);
        public static string UseSpecificProxyIsChecked = nameof(UseSpecificProxyIsChecked);
        public static string ProxyRequiresAuthenticationChecked = nameof(ProxyRequiresAuthenticationChecked);
        public static string ProxyServerTxt = nameof(ProxyServerTxt);
        public static string ProxyPortTxt = nameof(ProxyPortTxt);
        public static string ProxyUserNameTxt = nameof(ProxyUserNameTxt);
        public static string ProxyPasswordTxt = nameof(ProxyPasswordTxt);
        public static string IsPCCleanupRegistry = nameof(IsPCCleanupRegistry);
        public static string IsPCCleanupInternet = nameof(IsPCCleanupInternet);
        public static string IsPCCleanupWindows = nameof(IsPCCleanupWindows);
        public static string IsOptimizeStartup = nameof(IsOptimizeStartup);
        public static string IsOptimizeSystemDrive = nameof(IsOptimizeSystemDrive);
        public static string ShowProgressACRepairs = nameof(ShowProgressACRepairs);
        public static string ShowProgressACAnalysis = nameof(ShowProgressACAnalysis);
        public static string DontRunBetweenCheckbox = nameof(DontRunBetweenCheckbox);
        /// <summary>
        /// The end key is declared before the start key. Field order has no effect on the values,
        /// since no initializer here reads another field.
        /// </summary>
        public static string DontRunEndIdx = nameof(DontRunEndIdx);
        public static string DontRunStartIdx = nameof(DontRunStartIdx);
        public static string TimeFrameFrequencyIndex = nameof(TimeFrameFrequencyIndex);
        public static string ACLastTimeRunTicks = nameof(ACLastTimeRunTicks);
        public static string DontRunOnBatteryCheckBox = nameof(DontRunOnBatteryCheckBox);
        public static string WakeACCheckbox = nameof(WakeACCheckbox);
        public static string PromptBeforeRepair = nameof(PromptBeforeRepair);
        public static string DisplaySummaryAfterRepair = nameof(DisplaySummaryAfterRepair);
        public static string SaveUndo = nameof(SaveUndo);
        public static string ShowHintsAndTips = nameof(ShowHintsAndTips);
        public static string DisplayDesktopMessages = nameof(DisplayDesktopMessages);
        public static string InternetFilesDelete = nameof(InternetFilesDelete);
        public static string InternetFilesIncinerate = nameof(InternetFilesIncinerate);
        public static string AutoExcludeRegistry = nameof(AutoExcludeRegistry);
        public static string JunkFilePatternsPattern = nameof(JunkFilePatternsPattern);
        public static string JunkFilePatternsDescription = nameof(JunkFilePatternsDescription);
        public static string InternetJunkCannotCleanOverlayDontPromptAgain = nameof(InternetJunkCannotCleanOverlayDontPromptAgain);
        public static string RestoreDontPromptAgainChecked = nameof(RestoreDontPromptAgainChecked);
        public static string DeleteDontPromptAgainChecked = nameof(DeleteDontPromptAgainChecked);
        public static string ShowInstallSystemShieldDialog = nameof(ShowInstallSystemShieldDialog);
        public static string SSEnableRealTimeProtectionIsChecked = nameof(SSEnableRealTimeProtectionIsChecked);
        public static string SSScanOnlyDangerousFilesIsChecked = nameof(SSScanOnlyDangerousFilesIsChecked);
        public static string SSScanAllFilesIsChecked = nameof(SSScanAllFilesIsChecked);
        public static string SSUseArtificialIntelligenceIsChecked = nameof(SSUseArtificialIntelligenceIsChecked);
        public static string SSDetectMacroVariantsIsChecked = nameof(SSDetectMacroVariantsIsChecked);
        public static string SSIgnoreRemoteTemplatesIsChecked = nameof(SSIgnoreRemoteTemplatesIsChecked);
        public static string SSScanPackedExecutablesIsChecked = nameof(SSScanPackedExecutablesIsChecked);
        public static string SSDisplayMessageInfectionFoundIsChecked = nameof(SSDisplayMessageInfectionFoundIsChecked);
        public static string SSStartSSAtStartupIsChecked = nameof(SSStartSSAtStartupIsChecked);
        public static string SSShowStatusIconInTrayIsChecked = nameof(SSShowStatusIconInTrayIsChecked);
        /// <summary>
        /// The key text is exactly this identifier, letter for letter. Changing its spelling here
        /// changes the key, and text kept under the current spelling would then no longer match.
        /// </summary>
        public static string SSShowProgrsssDuringAVUpdatesIsChecked = nameof(SSShowProgrsssDuringAVUpdatesIsChecked);
        public static string SSAutoDownloadDefs = nameof(SSAutoDownloadDefs);
        public static string SSFirstActionComboBoxIdx = nameof(SSFirstActionComboBoxIdx);
        public static string SSSecondActionComboBoxIdx = nameof(SSSecondActionComboBoxIdx);
        public static string SSThirdActionComboBoxIdx = nameof(SSThirdActionComboBoxIdx);
        public static string SSFourthActionComboBoxIdx = nameof(SSFourthActionComboBoxIdx);
        public static string SSCheckForUpdatesIdx = nameof(SSCheckForUpdatesIdx);
        /// <summary>
        /// This class supplies only the name for the drive list; how the list is written into a
        /// string is up to the code that stores it.
        /// </summary>
        public static string SSSelectedDrivesList = nameof(SSSelectedDrivesList);
        public static string SSFullScanDateTime = nameof(SSFullScanDateTime);
        public static string IsAVInstalled = nameof(IsAVInstalled);
        public static string AVEngineGUID = nameof(AVEngineGUID);
        public static string DSFinalConfirmationOverlayDontPromptAgainChecked = nameof(DSFinalConfirmationOverlayDontPromptAgainChecked);
        public static string SOSnapshot = nameof(SOSnapshot);
        public static string PostUrlRequest = nameof(PostUrlRequest);
        public static string PostUrlResponse = nameof(PostUrlResponse);
        public static string TUDsDownloadDate = nameof(TUDsDownloadDate);
        /// <summary>
        /// Identifiers within one class must differ, and each key equals its identifier, so no two
        /// keys here can share the same text.
        /// </summary>
        public static string ToasterDisplayDate = nameof(ToasterDisplayDate);
        /// <summary>Stands in the password box for a stored proxy password.</summary>
        public static string UNIQUEPASSWORDPATTERN = nameof(UNIQUEPASSWORDPATTERN);
    }
}
