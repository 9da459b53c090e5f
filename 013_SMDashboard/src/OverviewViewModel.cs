/*
 * Wires the dashboard overview to its event sources and keeps its status display current. Init
 * subscribes to aggregator events for tool repair, UI culture change and protection install or
 * enable, and to the entitlement singleton's product-changed and update-finished events. It then
 * builds a multi-step bar for the GuardMode tool and feeds it by attaching the bar's callbacks to
 * the tool model's progress, begin, end, path, reset and cancel events. Culture and entitlement
 * updates both reach ShowProductStatusInfo through one dispatcher-queued path, so the refresh
 * always runs on the UI thread.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.Infrastructure.Utils;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using Command = Microsoft.Practices.Prism.Commands.DelegateCommand;
using HomePageToolResult = talnenia.SDKModels.HomePageToolResult;
using HomePageToolModel = talnenia.SDKModels.HomePageToolModel;
using EntitlementController = talnenia.Controller.EntitlementController;

namespace SM.Dashboard
{
    [Export(typeof(OverviewViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class OverviewViewModel : NotificationObject
    {
        /// <summary>
        /// Static, so these two belong to the type rather than to the MEF-shared instance and are
        /// common to every instance created in the process.
        /// </summary>
        static string profileName;
        static int profileIndex;
        HomePageToolResult ModelResult;
        int issueToolCount;

        bool isAllScanned,
        isThreatRepair,
        isFurtherActionNeeded,
        isDisplayingResult,
        checkRunningBrowsers;

        ToolEnum[] toolIdsToSelect;

        HomePageToolResult homePageToolResult2;
        HomePageToolModel homePageToolModel;
        ToolModelBase startupOptimizer;

        Thread startupOptimizerThread;
        bool isCloseApp;

        ICommand command1,
        command2;

        AppMessanger appMessangerModel;
        MultiProgressBarModel multiProgressBarModel;
        string lastAnalyzedMinutesAgo;
        string productExpiry;
        long totalProblems;
        string totalProblemsText;
        int closedDealsNotificationAvailable;
        string stringTemplateHPTunnecessaryDangerousStartup;
        string stringTemplateStoredPasswordsDetected;
        string stringTemplateHPTpotentiallyUnwantedStartup;
        string totalRecommendationsText;
        bool isPreScan;
        bool isIssueTabVisible;
        string issueTabHeaderText;
        int totalRecommendations;
        int selectedTabIndex;
        int startupOptimizerIssueCount;
        int storedPasswordsCount;
        string statusText;
        string statusTextColor;
        string statusBackgroundImagePath;
        string boostStatusHeading;
        string statusGaugeImagePath;
        bool isRecommendationVisible;
        bool isProgressVisible;
        bool isProgressNotVisible;
        string actionText;
        ActiveCareViewModel activeCareVM;
        string reactivateText;
        int startupOptimizerPotentialIssueCount;
        ICommand repairCommand;
        ICommand fixNowCommand;
        ICommand activateNowCommand;
        ICommand reactivateNowCommand;
        ICommand addTimeCommand;
        ICommand upgradeTimeCommand;
        ICommand hideOKCommand;
        ICommand hideCancelCommand;
        ICommand repairToolCommand;
        ICommand dontRepairToolCommand;
        ICommand summaryCloseCommand;
        ICommand repairSelectedToolCommand;
        ICommand startWizardCommand;
        ICommand startupOptimizerWizardCommand;
        ICommand activeCareViewCommand;
        ICommand liveBoostViewCommand;
        ICommand storedPasswordsViewCommand;
        ICommand internetJunkCannotCleanOverlayOKButtonCommand;
        ICommand historyCommand;
        ICommand privacyShieldWizardCommand;
        ICommand pCStatusCommand;
        ICommand installSystemShieldCommand;
        ICommand learnAboutAVCommand;
        ICommand disableRTPMoreInfoCommand;
        ICommand updateAVDefsCommand;
        ICommand navToAVScreenCommand;
        ICommand licenseAbusedOKCommand;
        ICommand installPrivacyGuardianCommand;
        ICommand mKInstallCommand;
        int hideSelectedIndex;
        int internetCleanerSelectedIndex = -1;
        int windowsCleanerSelectedIndex = -1;
        int registryCleanerSelectedIndex = -1;
        int registryCompactorSelectedIndex;
        int memoryDefragSelectedIndex = -1;
        int privacyShieldSelectedIndex = -1;
        int diskDefragSelectedIndex = -1;
        int repairBrokenInternetIndex = -1;
        int netBoosterSelectedIndex = -1;
        int securityOptimizerSelectedIndex = -1;
        int startupOptimizerSelectedIndex = -1;
        int startupOptimizerRecommendationSelectedIndex;
        int activeCareSelectedIndex;
        int optiCoreSelectedIndex;
        int ramJetSelectedIndex;
        int storedPasswordsSelectedIndex;
        int powerSenseSelectedIndex;
        int acceleWriteSelectedIndex;
        bool isFirstTimeUse;
        bool isMemoryDefrag;
        bool isDiskDefrag;
        bool isInternetCleaner;
        bool isWindowsCleaner;
        bool isRegistryTuner;
        bool isRegistryCompactor;
        bool isNetBooster;
        bool isSecurityOptimizer;
        bool isStartupOptimizer;
        bool isPrivacyShield;
        bool isRepairBrokenInternet;
        bool _isStartupOptimizerRecommendation;
        bool _isRepairAll;
        bool _isRepairSelected;
        bool _isRepairAllowed;
        bool _isScanOrExpired;
        bool _isFixNow;
        bool _isActivateNow;
        bool _isReactivateNow;
        bool _isFreeToUpgrade;
        bool _showUpgradeButton;
        string _memoryDefragToolResult;
        ToolResultModelBase _regCleaner;
        RegistryCompactorToolResult _regCompactor;
        SecurityOptimizerToolResult _securityOptimizer;
        StoredPasswordsToolResult _storedPasswords;
        PrivacyShieldToolResult _privacyShield;
        NetBoosterToolResult _netBooster;
        DiskDefragToolResult _diskDefrag;
        InternetCleanerToolModel.InternetCleanerToolResult _internetCleaner;
        ToolResultModelBase _windowsCleaner;
        StartupOptimizerToolResult _startupOptimizer;
        MemoryDefragToolResult memoryDefrag;
        ConnectionRepairToolResult repairConnection;
        bool _showUpgradeFreeButton;
        bool isHideDialogVisible;
        bool isHintsVisible;
        bool isGoodState;
        bool isLowState;
        bool isFairState;
        bool isCriticalState;
        bool isUnknownState;
        bool isActiveCareEnabled;
        bool isOptiCoreEnabled;
        bool isRAMJetEnabled;
        bool mkInstalled;
        bool isMKFreeInstalled;
        bool storedPasswordsVisible;
        bool isOverviewVisible;
        bool isProblemsVisible;
        bool promptRepairWarning;
        ObservableCollection<BrowserItem> browsersItems;
        bool dontPromptAgain;
        bool internetJunkCannotCleanOverlayVisibility;
        int repairToolId;
        bool internetJunkCannotCleanOverlayDontPromptAgainChecked;
        bool displayRepairSummary;
        string serviceExpiryText;
        string addTimeText;
        string listOfConflictingAVs;
        bool isDisplaySummaryOption;
        bool avDefsOutOfDateRepairSelect;
        bool avDefsUptodate;
        bool multipleAVsFound;
        bool oneConflictingAVFound;
        int mkSelectedIndex;
        int systemShieldInstallIndex;
        int missingAVSelectedIndex;
        int avDefsOutOfDateSelectedIndex;
        int uninstallAVSelectedIndex;
        string activateButtonText;
        bool isSystemShieldInstalled;
        string errorCodeText;
        string errorMessage;
        string errorMessageSuggestion;
        bool isLicenseAbused;
        bool isPrivacyGuardianInstalled;
        int privacyGuardianInstallIndex;
        int hideDialogToolId;
        bool isPrivacyGuardianFreeInstalled, isCommanlineActionIntiated;

        /// <summary>
        /// NoInlining keeps Init as its own stack frame, so stack traces and any stack-based method
        /// lookup report Init and not its caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Init()
        {
            // One try covers every step, so a failure stops all later steps but keeps what already
            // ran; if the cast on the tool model fails, the four subscriptions and both
            // entitlement handlers stay attached, but the bar callbacks, the messenger, the status
            // request and the thread are never set up.
            try
            {
                // Prism's plain Subscribe runs the handler on the publishing thread and keeps only
                // a weak reference to it; the shared export keeps this instance alive.
                eventAggregator.GetEvent<HomePageToolRepairedEvent>()
                    .Subscribe(ToolRepairedEvent);

                eventAggregator.GetEvent<UICultureChangeEvent>()
                    .Subscribe(OnUICultureChangedEvent);

                eventAggregator.GetEvent<SystemShieldInstalledEvent>()
                    .Subscribe(SSInstalledEvent);

                eventAggregator.GetEvent<SystemShieldEnableEvent>()
                    .Subscribe(SSEnableEvent);

                // These are CLR events on a singleton, so the singleton holds strong references to
                // this instance for as long as the handlers stay attached.
                EntitlementController.Instance.ProductChangedEvent += ProductChangedHandler;
                EntitlementController.Instance.EntitlementUpdateFinishedEvent += EntitlementUpdateFinishedHandler;

                // The bar must exist before the wiring below, because each += binds to the
                // instance present at that moment; assigning a new MultiProgressBarModel later
                // would leave the tool feeding the old bar.
                MultiProgressBarModel = new MultiProgressBarModel(ToolEnum.HomePage);
                // A direct cast, so a HomePage entry of any other model type throws and sends
                // control to the catch.
                homePageToolModel = (HomePageToolModel)SDKModel.Tools[ToolEnum.HomePage];

                homePageToolModel.ActionProgress += MultiProgressBarModel.ProgressCallback;
                homePageToolModel.ActionBegin += MultiProgressBarModel.ActionBeginCallback;
                homePageToolModel.ActionEnd += MultiProgressBarModel.ActionEndCallback;
                homePageToolModel.PathUpdate += MultiProgressBarModel.PathUpdateCallback;
                homePageToolModel.ResetCancel += MultiProgressBarModel.ResetCancelCallback;
                homePageToolModel.QueryCancel += MultiProgressBarModel.QueryCancelCallback;

                AppMessangerModel = AppMessanger.Instance;


                ProblemsViewModel();
                // Calling the handler directly with a null sender and null args applies the
                // current product at startup, so the handler has to accept nulls.
                ProductChangedHandler(null, null);
                // Conflicting antivirus products and the shield tray are looked at once, at start.
                AVInitialization();
                // This only queues the refresh, so the display changes when the UI thread reaches
                // it, after Init has returned if Init runs on that thread.
                GetProductStatusInfo();
                // Called last, so the thread starts only after the subscriptions, the bar and the
                // status request are in place.
                StartAPEventHandlingThread();
            }
            catch (Exception e)
            {
                // The same exception is logged twice; this entry, at medium priority, adds the
                // number of tools the SDK model holds.
                Logging.Log(
                    CommonUtil.GetCurrentMethodName() + "<unreadable>" + SDKModel.Tools.Count,
                    e, Category.Exception, Priority.Medium, true);

                // The second entry, at low priority, adds the home-page tool model's ID.
                Logging.Log(
                    CommonUtil.GetCurrentMethodName() +
                    "<unreadable>" + homePageToolModel?.ToolID,
                    e, Category.Exception, Priority.Low, true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void EntitlementUpdateFinishedHandler(object sender, EventArgs e)
        {
            // Routing through GetProductStatusInfo keeps the refresh on the UI thread, whichever
            // thread raises the event.
            GetProductStatusInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnUICultureChangedEvent(int _call)
        {
            // The argument is ignored, so any culture change triggers the same status refresh.
            GetProductStatusInfo();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetProductStatusInfo()
        {
            // BeginInvoke queues the work on the application's dispatcher and returns at once.
            // Calls are not merged, so a culture change followed by a finished entitlement update
            // queues two refreshes, which run in that order.
            Application.Current.Dispatcher.BeginInvoke(new Action(ShowProductStatusInfo));
        }
    }
}
