/*
 * Drives the main navigation menu as a single shared view model whose bindable flags decide which
 * menu sections and toolbox entries are shown. The eleven Exist flags are copied from
 * EntitlementController when the object is built, on every EntitlementUpdatedEvent and on unlock,
 * while a lock clears only the six section flags. Each command handler marks whether the dashboard
 * is on screen, asks AppContext to display a named view, and publishes a module-specific event
 * carrying a tool id, so other modules learn which tool was picked. The class also listens to
 * MenuSelectedEvent, so other modules can drive the same handlers by tool id through
 * MenuClickEventOccured.
 */
#region using

using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using talnenia.Common;
using talnenia.Controller;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

#endregion

namespace talnenia.Infrastructure
{
    /// <summary>
    /// The shared creation policy gives one instance per MEF container, so the constructor's three
    /// subscriptions are made once and every importer binds to the same flags and commands.
    /// </summary>
    [Export(typeof (MenuControlViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MenuControlViewModel : NotificationObject
    {
        #region Declarations

        /// <summary>
        /// Used by the click handlers for publishing; the constructor subscribes through its
        /// parameter, which is the same aggregator.
        /// </summary>
        private IEventAggregator _eventAggregator;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public MenuControlViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // RefreshMenuItems and MenuClickEventOccured take an int so they can match these
            // events' payload types; RefreshMenuItems never reads its argument.
            eventAggregator.GetEvent<MenuSelectedEvent>().Subscribe(MenuClickEventOccured);
            eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(RefreshMenuItems);
            eventAggregator.GetEvent<MenuLockUnlockEvent>().Subscribe(MenuLockUnlock);
            DashboardOverviewCommand = new DelegateCommand(OnOverviewClicked);
            ActiveCareAutomatedTasksCommand = new DelegateCommand(OnAutomatedTasksClicked);
            InternetSecurityAntiMalwareCommand = new DelegateCommand(OnAntiMalwareClicked);
            InternetSecurityFirewallCommand = new DelegateCommand(OnFirewallClicked);
            ReportsIntelliStatusCommand = new DelegateCommand(OnReportsIntelliStatusClicked);
            ToolsCleanCommand = new DelegateCommand(OnToolsCleanClicked);
            ToolsSpeedUpCommand = new DelegateCommand(OnToolsSpeedUpClicked);
            ToolsProtectCommand = new DelegateCommand(OnToolsProtectClicked);
            ToolsRecoverCommand = new DelegateCommand(OnToolsRecoverClicked);
            ToolsManageCommand = new DelegateCommand(OnToolsManageClicked);
            LiveBoostCommand = new DelegateCommand(OnLBRealTimeStatusClicked);
            ManagePowerSenseCommand = new DelegateCommand(OnLBManagePowerSenseClicked);
            GiveFeedbackCommand = new DelegateCommand(GiveFeedbackClicked);
            // Loads the entitlement state before any view binds, so the menu starts with the
            // allowed sections visible; the 0 is ignored.
            RefreshMenuItems(0);
        }

        #endregion

        #region Events

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MenuLockUnlock(bool isLock)
        {
            // Unlocking re-reads entitlements instead of restoring the flags held before the lock,
            // so an entitlement change made while the menu was locked shows up as soon as it
            // unlocks.
            if (isLock)
            {
                DisableMenu();
            }
            else
            {
                RefreshMenuItems(0);
            }
        }

        /// <summary>
        /// Has the same effect as MenuLockUnlock(true), and its partner below has the same effect
        /// as MenuLockUnlock(false).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModelBase_PerformActionStart()
        {
            DisableMenu();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ToolModelBase_PerformActionFinished()
        {
            RefreshMenuItems(0);
        }

        #endregion

        #region Properties

        public DelegateCommand DashboardOverviewCommand { get; private set; }
        public DelegateCommand ToolsCleanCommand { get; private set; }
        public DelegateCommand ToolsSpeedUpCommand { get; private set; }
        public DelegateCommand ToolsProtectCommand { get; private set; }
        public DelegateCommand ToolsRecoverCommand { get; private set; }
        public DelegateCommand ToolsManageCommand { get; private set; }
        public DelegateCommand ActiveCareAutomatedTasksCommand { get; private set; }
        public DelegateCommand InternetSecurityAntiMalwareCommand { get; private set; }
        public DelegateCommand InternetSecurityFirewallCommand { get; private set; }
        public DelegateCommand ReportsIntelliStatusCommand { get; private set; }
        public DelegateCommand ReportsHistoryCommand { get; private set; }
        public DelegateCommand LiveBoostCommand { get; private set; }
        public DelegateCommand ManagePowerSenseCommand { get; private set; }
        public DelegateCommand GiveFeedbackCommand { get; private set; }

        /// <summary>
        /// OnAutomatedTasksClicked is the only code in this class that sets this flag, and it
        /// always sets it to true.
        /// </summary>
        private bool isActiveCareFocused;

        public bool IsActiveCareFocused
        {
            get { return isActiveCareFocused; }
            set
            {
                if (isActiveCareFocused != value)
                {
                    isActiveCareFocused = value;
                    RaisePropertyChanged(() => IsActiveCareFocused);
                }
            }
        }

        private bool isLiveBoostFocused;

        public bool IsLiveBoostFocused
        {
            get { return isLiveBoostFocused; }
            set
            {
                if (isLiveBoostFocused != value)
                {
                    isLiveBoostFocused = value;
                    RaisePropertyChanged(() => IsLiveBoostFocused);
                }
            }
        }

        /// <summary>
        /// Every Exist pair below uses the same pattern: the setter compares first, so a refresh
        /// that reassigns an unchanged entitlement value raises no PropertyChanged.
        /// </summary>
        private bool isDashboardExist = false;

        public bool IsDashboardExist
        {
            get { return isDashboardExist; }
            set
            {
                if (isDashboardExist != value)
                {
                    isDashboardExist = value;
                    RaisePropertyChanged(() => IsDashboardExist);
                }
            }
        }

        private bool isToolsExist;

        public bool IsToolsExist
        {
            get { return isToolsExist; }
            set
            {
                if (isToolsExist != value)
                {
                    isToolsExist = value;
                    RaisePropertyChanged(() => IsToolsExist);
                }
            }
        }

        /// <summary>
        /// The five ToolBox flags are refreshed from entitlements but DisableMenu leaves them
        /// alone, so during a lock they keep their last values while their parent Tools section is
        /// hidden.
        /// </summary>
        private bool isToolBoxCleanExist = false;

        public bool IsToolBoxCleanExist
        {
            get { return isToolBoxCleanExist; }
            set
            {
                if (isToolBoxCleanExist != value)
                {
                    isToolBoxCleanExist = value;
                    RaisePropertyChanged(() => IsToolBoxCleanExist);
                }
            }
        }

        private bool isToolBoxSpeedUpExist = false;

        public bool IsToolBoxSpeedUpExist
        {
            get { return isToolBoxSpeedUpExist; }
            set
            {
                if (isToolBoxSpeedUpExist != value)
                {
                    isToolBoxSpeedUpExist = value;
                    RaisePropertyChanged(() => IsToolBoxSpeedUpExist);
                }
            }
        }

        private bool isToolBoxProtectExist = false;

        public bool IsToolBoxProtectExist
        {
            get { return isToolBoxProtectExist; }
            set
            {
                if (isToolBoxProtectExist != value)
                {
                    isToolBoxProtectExist = value;
                    RaisePropertyChanged(() => IsToolBoxProtectExist);
                }
            }
        }

        private bool isToolBoxRecoverExist = false;

        public bool IsToolBoxRecoverExist
        {
            get { return isToolBoxRecoverExist; }
            set
            {
                if (isToolBoxRecoverExist != value)
                {
                    isToolBoxRecoverExist = value;
                    RaisePropertyChanged(() => IsToolBoxRecoverExist);
                }
            }
        }

        private bool isToolBoxManageExist = false;

        public bool IsToolBoxManageExist
        {
            get { return isToolBoxManageExist; }
            set
            {
                if (isToolBoxManageExist != value)
                {
                    isToolBoxManageExist = value;
                    RaisePropertyChanged(() => IsToolBoxManageExist);
                }
            }
        }

        private bool isActiveCareExist = false;

        public bool IsActiveCareExist
        {
            get { return isActiveCareExist; }
            set
            {
                if (isActiveCareExist != value)
                {
                    isActiveCareExist = value;
                    RaisePropertyChanged(() => IsActiveCareExist);
                }
            }
        }

        private bool isInternetSecurityExist = false;

        public bool IsInternetSecurityExist
        {
            get { return isInternetSecurityExist; }
            set
            {
                if (isInternetSecurityExist != value)
                {
                    isInternetSecurityExist = value;
                    RaisePropertyChanged(() => IsInternetSecurityExist);
                }
            }
        }

        private bool isLiveBoostExist = false;

        public bool IsLiveBoostExist
        {
            get { return isLiveBoostExist; }
            set
            {
                if (isLiveBoostExist != value)
                {
                    isLiveBoostExist = value;
                    RaisePropertyChanged(() => IsLiveBoostExist);
                }
            }
        }

        private bool isReportsExist = false;

        public bool IsReportsExist
        {
            get { return isReportsExist; }
            set
            {
                if (isReportsExist != value)
                {
                    isReportsExist = value;
                    RaisePropertyChanged(() => IsReportsExist);
                }
            }
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOverviewClicked()
        {
            // The view is requested before OverviewSelectedEvent is published, so subscribers run
            // after navigation has started. OnMenuButtonClicked also sets the dashboard-displayed
            // flag for this view name.
            OnMenuButtonClicked(Strings.R.Overview_View_Name);
            _eventAggregator.GetEvent<OverviewSelectedEvent>().Publish((int) CSModuleTypes.Overview);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAutomatedTasksClicked()
        {
            // Unlike Overview, this publishes first and navigates second, then marks Active Care
            // as focused.
            _eventAggregator.GetEvent<ActiveCareSelectedEvent>().Publish((int) CSModuleTypes.AutomatedTasks);
            OnMenuButtonClicked(Strings.R.AO_View_Name);
            IsActiveCareFocused = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAntiMalwareClicked()
        {
            // The pro anti-malware view opens only when both checks pass. Otherwise the report
            // view opens, for example when the entitlement allows it but IsAVInstalled returns
            // false. Both paths publish the same AntiMalware tool id.
            if (EntitlementController.IsSystemShield && SystemShieldUtil.IsAVInstalled())
            {
                _eventAggregator.GetEvent<AntiMalwareProSelectedEvent>().Publish((int) InternetSecurityTools.AntiMalware);
                OnMenuButtonClicked(Strings.R.AMPro_View_Name);
            }
            else
            {
                _eventAggregator.GetEvent<AntiMalwareReportSelectedEvent>().Publish(
                    (int) InternetSecurityTools.AntiMalware);
                OnMenuButtonClicked(Strings.R.AMReport_View_Name);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFirewallClicked()
        {
            // Publishes the literal 0 rather than an InternetSecurityTools value.
            _eventAggregator.GetEvent<FirewallReportSelectedEvent>().Publish(0);
            OnMenuButtonClicked(Strings.R.FWReports_View_Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnReportsIntelliStatusClicked()
        {
            // Opens the PC status page first, so its view model is there to start its analysis.
            OnMenuButtonClicked("PCStatusTabView");
            _eventAggregator.GetEvent<IntelliStatusSelectedEvent>().Publish(0);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnToolsCleanClicked()
        {
            OnMenuButtonClicked(Strings.R.Clean_View_Name);
            // Clean is the only Tools entry that publishes a wizard event. The Speed Up, Protect,
            // Recover and Manage handlers below only navigate.
            _eventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)System_Tools.SysCleanTool);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnToolsSpeedUpClicked()
        {
            OnMenuButtonClicked(Strings.R.Speedup_View_Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnToolsProtectClicked()
        {
            OnMenuButtonClicked(Strings.R.Protect_View_Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnToolsRecoverClicked()
        {
            OnMenuButtonClicked(Strings.R.Recover_View_Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnToolsManageClicked()
        {
            OnMenuButtonClicked(Strings.R.Manage_View_Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMenuButtonClicked(string viewName)
        {
            // string.Equals is ordinal and case-sensitive, so only the exact Overview resource
            // string sets the flag. For example, Clean_View_Name sets it to false. A null viewName
            // would throw here, and every caller passes a resource string.
            if (viewName.Equals(Strings.R.Overview_View_Name))
            {
                Controller.Controller.IsDashBoardDisplayed = true;
            }
            else
            {
                Controller.Controller.IsDashBoardDisplayed = false;
            }
            // Every menu view except Live Boost goes through this call with the shared navigation
            // callback.
            AppContext.DisplayView(viewName, AppContext.NavigationCallback, true);
            // Every MenuSelectedEvent subscriber receives the id 0, including this class's
            // MenuClickEventOccured, which acts only when the id equals one of the four module ids
            // it checks.
            _eventAggregator.GetEvent<MenuSelectedEvent>().Publish(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLBRealTimeStatusClicked()
        {
            // Calls AppContext directly instead of OnMenuButtonClicked. As a result it leaves
            // Controller.IsDashBoardDisplayed unchanged and publishes no MenuSelectedEvent.
            AppContext.DisplayView(Strings.R.LiveBoost_View_Name, AppContext.NavigationCallback, true);
            _eventAggregator.GetEvent<LBRealTimeSelectedEvent>().Publish((int) CSModuleTypes.LiveBoostRealTimeStatus);
            IsLiveBoostFocused = true;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLBManagePowerSenseClicked()
        {
            OnMenuButtonClicked(Strings.R.ManagePowerSense_View_Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GiveFeedbackClicked()
        {
            // Opens the entitlement-supplied feedback address in an external browser process. No
            // view, flag or event in the menu changes.
            CommonUtil.StartBrowserProcess(EntitlementController.GetFeedbackUrl());
        }

        /// <summary>
        /// Public so it can serve as the MenuSelectedEvent handler for other modules. Ids other
        /// than the four checked are ignored. For example, the PowerSenseManager id runs
        /// OnLBManagePowerSenseClicked, which displays the ManagePowerSense view and publishes
        /// MenuSelectedEvent with 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MenuClickEventOccured(int toolId)
        {
            // These are separate ifs, not else-if, so every id that matches runs its handler in
            // this order.
            if (toolId == (int)CSModuleTypes.Overview)
            {
                OnOverviewClicked();
            }
            if (toolId == (int)CSModuleTypes.AutomatedTasks)
            {
                OnAutomatedTasksClicked();
            }
            if (toolId == (int)CSModuleTypes.LiveBoostRealTimeStatus)
            {
                OnLBRealTimeStatusClicked();
            }
            if (toolId == (int)CSModuleTypes.PowerSenseManager)
            {
                OnLBManagePowerSenseClicked();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RefreshMenuItems(int toolId)
        {
            // The six section flags are read first, then the five toolbox flags. Each setter
            // notifies bindings only when its value actually changes.
            IsDashboardExist = EntitlementController.Dashboard;
            IsToolsExist = EntitlementController.Tools;
            IsActiveCareExist = EntitlementController.ActiveCare;
            IsLiveBoostExist = EntitlementController.LiveBoost;
            IsInternetSecurityExist = EntitlementController.InternetSecurity;
            IsReportsExist = EntitlementController.Reports;
            IsToolBoxCleanExist = EntitlementController.IsToolBoxClean;
            IsToolBoxSpeedUpExist = EntitlementController.IsToolBoxSpeedUp;
            IsToolBoxProtectExist = EntitlementController.IsToolBoxProtect;
            IsToolBoxRecoverExist = EntitlementController.IsToolBoxRecover;
            IsToolBoxManageExist = EntitlementController.IsToolBoxManage;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisableMenu()
        {
            // A chained assignment runs right to left: IsReportsExist receives false first and the
            // same false value is passed leftward without re-reading getters. Each setter notifies
            // only if its flag was true.
            IsDashboardExist =
                IsToolsExist =
                IsActiveCareExist =
                IsLiveBoostExist =
                IsInternetSecurityExist =
                IsReportsExist = false;
        }
        #endregion
    }
}
