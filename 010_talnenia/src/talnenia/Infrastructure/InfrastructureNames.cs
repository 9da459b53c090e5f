/*
 * The names the shell and the modules share: regions, view names (a view name is the MEF contract
 * name its view is exported under, which AppContext's navigation looks up), menu and module ids
 * carried by the Prism events, and the wizard steps. A name whose view is in the tree points at
 * that view's export; the others are their own name.
 */
namespace talnenia.Infrastructure
{
    /// <summary>
    /// AppContext shows partial views in AppContent, which is the MainRegion the modules' partial
    /// views are exported for, and full-window views in AppWindowContent, the WorkspaceRegion.
    /// </summary>
    public static class RegionNames
    {
        public const string AppContent = "MainRegion";
        public const string AppWindowContent = "WorkspaceRegion";
    }

    /// <summary>
    /// Module ids that MenuSelectedEvent carries; MenuControlViewModel acts on them. 0 is what a
    /// menu click itself publishes, so no id is 0.
    /// </summary>
    public enum CSModuleTypes
    {
        Overview = 1,
        AutomatedTasks,
        /// <summary>The live-tune id that 015's LiveBoost menu publishes and its status page starts its timer for.</summary>
        LiveBoostRealTimeStatus = 5,
        PowerSenseManager
    }

    /// <summary>The menu entries other modules select through MenuSelectedEvent.</summary>
    public enum MenuType
    {
        Performance = CSModuleTypes.LiveBoostRealTimeStatus,
        ManagePowerSense = CSModuleTypes.PowerSenseManager
    }

    public enum InternetSecurityTools
    {
        AntiMalware
    }

    /// <summary>WizardSelectedEvent's payload: 0 refreshes the tools page without opening a wizard.</summary>
    public enum System_Tools
    {
        SysCleanTool
    }

    /// <summary>The startup optimizer's steps; 0 is the first step.</summary>
    public enum WizardNavigationStepsId
    {
        InitializeImpactAsone,
        StartupOptimizerBasicView,
        StartupOptimizerExpertView,
        ShowHomePageAfterOptimized
    }

    /// <summary>HomePageToolRepairedEvent's payload: the home page tool that a tool screen repaired.</summary>
    public enum HomePageMessages
    {
        SOCleaned = (int)talnenia.SDK.Interop.ToolEnum.OptimizeStartup
    }

    /// <summary>The full-window views of the tools, each in the size it opens in.</summary>
    public static class WinSizeID
    {
        public const string BoardNetBoosterNew_Default = "BoardNetBoosterNew_Default";
        public const string DriveScrubWipeToBootable_Large = "DriveScrubWipeToBootable_Large";
        public const string DriveScrub_Default = "DriveScrub_Default";
        public const string MemoryMechanic_Default = "MemoryMechanic_Default";
        public const string NetBoosterRestore_Default = "NetBoosterRestoreView";
        public const string NetBooster_Default = "NetBooster_Default";
        public const string PrivacyShield_Large = "PrivacyShield_Large";
        public const string ProgAccelerator_Default = "ProgAccelerator_Default";
        public const string SearchRecovery_Default = "SearchRecovery_Default";
        public const string StartupOptimizer_Default = "StartupOptimizer_Default";
        public const string SystemShieldHistory_XLarge = "SystemShieldHistory_XLarge";
        public const string SystemShieldOpts_Large = "SystemShieldOpts_Large";
        public const string SystemShieldQuarantine_XLarge = "SystemShieldQuarantine_XLarge";
        public const string SystemShieldScanner_XLarge = "SystemShieldScanner_XLarge";
        public const string Wizard_Default = "Wizard_Default";
    }

    public static class ViewNames
    {
        public const string LiveBoostRTSView = "LiveBoostRTSView";
        public const string ManagePowerSenseView = "ManagePowerSenseView";
    }

    /// <summary>The views the menu opens.</summary>
    public static class Strings
    {
        public const string Tool_LaunchParams_PCC_Backup = "Tool_LaunchParams_PCC_Backup";
        public const string SuperControlPanel_Helper_FileName = "SuperControlPanel_Helper_FileName";

        public static class R
        {
            public const string Overview_View_Name = "Overview";
            public const string AO_View_Name = "AO_View_Name";
            public const string AMPro_View_Name = "AMPro_View_Name";
            public const string AMReport_View_Name = "AMReport_View_Name";
            public const string FWReports_View_Name = "FirewallView";
            public const string Clean_View_Name = "Clean_View_Name";
            public const string Speedup_View_Name = "Speedup_View_Name";
            public const string Protect_View_Name = "Protect_View_Name";
            public const string Recover_View_Name = "Recover_View_Name";
            public const string Manage_View_Name = "Manage_View_Name";
            public const string LiveBoost_View_Name = ViewNames.LiveBoostRTSView;
            public const string ManagePowerSense_View_Name = ViewNames.ManagePowerSenseView;
        }
    }

    /// <summary>Asks the host of a panel to close it.</summary>
    public delegate void OnCloseRequestEvent();
}
