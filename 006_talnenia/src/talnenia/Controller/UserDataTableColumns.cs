using System;

namespace talnenia.Controller
{
    /// <summary>
    /// Names of the stored user settings, one static field per setting. No field has an initializer
    /// here, so each stays null until something assigns it. A lookup that reads a field before that
    /// passes null as the name.
    /// </summary>
    public static class UserDataTableColumns
    {
        public static string HideToolExpiryDate;
        public static string CreditHideToolExpiryDate;
        public static string ToolID;
        public static string ToolName;
        public static string ItemsCount;
        public static string Type;
        public static string TimeStamp;
        public static string ActionDescr;
        public static string LastAnalyzeRunTime;
        public static string SMAVMonitor;
        public static string SMFirewallMonitor;
        /// <summary>
        /// ProxyPassword and ProxyPasswordTxt are separate fields, so they can name different
        /// stored settings.
        /// </summary>
        public static string ProxyPassword;
        public static string AutoDetectProxyIsChecked;
        public static string DontUseProxyIsChecked;
        public static string UseSpecificProxyIsChecked;
        public static string ProxyRequiresAuthenticationChecked;
        public static string ProxyServerTxt;
        public static string ProxyPortTxt;
        public static string ProxyUserNameTxt;
        public static string ProxyPasswordTxt;
        public static string IsPCCleanupRegistry;
        public static string IsPCCleanupInternet;
        public static string IsPCCleanupWindows;
        public static string IsOptimizeStartup;
        public static string IsOptimizeSystemDrive;
        public static string ShowProgressACRepairs;
        public static string ShowProgressACAnalysis;
        /// <summary>
        /// Together, the checkbox and the start and end indexes describe one time window. The
        /// indexes are stored values, not times.
        /// </summary>
        public static string DontRunBetweenCheckbox;
        public static string DontRunEndIdx;
        public static string DontRunStartIdx;
        public static string TimeFrameFrequencyIndex;
        /// <summary>
        /// The name says ticks, but the field itself only holds the setting name. Any tick
        /// conversion happens where the value is read.
        /// </summary>
        public static string ACLastTimeRunTicks;
        public static string DontRunOnBatteryCheckBox;
        public static string WakeACCheckbox;
        public static string PromptBeforeRepair;
        public static string DisplaySummaryAfterRepair;
        public static string SaveUndo;
        public static string ShowHintsAndTips;
        public static string DisplayDesktopMessages;
        public static string InternetFilesDelete;
        public static string InternetFilesIncinerate;
        public static string AutoExcludeRegistry;
        /// <summary>
        /// The pattern and description fields name the two halves of one junk file entry.
        /// </summary>
        public static string JunkFilePatternsPattern;
        public static string JunkFilePatternsDescription;
        public static string InternetJunkCannotCleanOverlayDontPromptAgain;
        public static string RestoreDontPromptAgainChecked;
        public static string DeleteDontPromptAgainChecked;
        public static string ShowInstallSystemShieldDialog;
        public static string SSEnableRealTimeProtectionIsChecked;
        public static string SSScanOnlyDangerousFilesIsChecked;
        public static string SSScanAllFilesIsChecked;
        public static string SSUseArtificialIntelligenceIsChecked;
        public static string SSDetectMacroVariantsIsChecked;
        public static string SSIgnoreRemoteTemplatesIsChecked;
        public static string SSScanPackedExecutablesIsChecked;
        public static string SSDisplayMessageInfectionFoundIsChecked;
        public static string SSStartSSAtStartupIsChecked;
        public static string SSShowStatusIconInTrayIsChecked;
        public static string SSShowProgrsssDuringAVUpdatesIsChecked;
        public static string SSAutoDownloadDefs;
        /// <summary>
        /// The four action fields name combo box positions stored as separate settings, not the
        /// actions themselves.
        /// </summary>
        public static string SSFirstActionComboBoxIdx;
        public static string SSSecondActionComboBoxIdx;
        public static string SSThirdActionComboBoxIdx;
        public static string SSFourthActionComboBoxIdx;
        public static string SSCheckForUpdatesIdx;
        public static string SSSelectedDrivesList;
        public static string SSFullScanDateTime;
        public static string IsAVInstalled;
        public static string AVEngineGUID;
        public static string DSFinalConfirmationOverlayDontPromptAgainChecked;
        public static string SOSnapshot;
        public static string PostUrlRequest;
        public static string PostUrlResponse;
        public static string TUDsDownloadDate;
        public static string ToasterDisplayDate;
    }
}
