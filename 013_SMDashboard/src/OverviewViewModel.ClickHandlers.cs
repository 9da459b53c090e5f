/*
 * Turns home-screen clicks and selector picks into navigation, browser launches and install
 * requests. Most handlers publish an event through GetEvent on the
 * eventAggregator field, ask AppContext to show a view, or do both. Purchase
 * and activation handlers open links built by EntitlementController. Two install handlers first
 * signal a named system-wide wait handle. Each per-tool index property works as a one-shot
 * command: 0 runs the tool, 1 opens the hide dialog and records the tool in
 * hideDialogToolId, and the stored index then returns to -1.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using SMCommon;
using talnenia.Infrastructure;

using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;

namespace SM.Dashboard
{
    public partial class OverviewViewModel : NotificationObject
    {
        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActiveCareView()
        {
            // Publishes ActiveCareSelectedEvent before the view is shown and MenuSelectedEvent
            // after it, so handlers of each see the switch in that order.
            this.eventAggregator.GetEvent<ActiveCareSelectedEvent>().Publish(4);
            AppContext.DisplayView(Constants.ActiveCareViewName, AppContext.NavigationCallback, true);
            this.eventAggregator.GetEvent<MenuSelectedEvent>().Publish(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LiveBoostView()
        {
            // Shows the view first and only then publishes the real-time selection event with
            // payload 11. This is the reverse of the order in ActiveCareView.
            AppContext.DisplayView(Constants.LiveBoostHomeViewName, AppContext.NavigationCallback, true);
            this.eventAggregator.GetEvent<LBRealTimeSelectedEvent>().Publish(11);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallBPClick()
		{
			// A named EventWaitHandle opens the existing system event with that name, or creates
			// it if there is none. Because it is manual-reset, Set leaves it signaled until
			// someone resets it, so a listener in another process that waits later still sees the
			// signal.
			EventWaitHandle refreshAccountsEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_ActivePanelBPRefreshEvent);
			refreshAccountsEvent.Set();
			refreshAccountsEvent.Close();

			// The browser receives whatever URL the entitlement controller builds, and
			// WebBrowsers.Unknown leaves the choice of browser to StartBrowserProcess.
			CommonUtil.StartBrowserProcess(EntitlementController.Instance.GetBPActivationURL(), WebBrowsers.Unknown);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FixNowClick()
        {
			// Without a stored email address the user is sent down the same activation path as
			// ActivateNowClick. With an address, the add-time page opens instead.
			if (string.IsNullOrEmpty(EntitlementController.EmailAddress))
			{
				this.eventAggregator.GetEvent<ActivateNowSelectedEvent>().Publish(0);

				AppContext.DisplayFullView(Constants.AddInviteCodeView);
			}
			else
			{
				CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(""), WebBrowsers.Unknown);

				// Entitlements are reinitialized with true right after the browser launch returns.
				// It does not wait for the purchase to finish.
				EntitlementController.Instance.Initialize(true);
			}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActivateNowClick()
        {
            this.eventAggregator.GetEvent<ActivateNowSelectedEvent>().Publish(0);

            AppContext.DisplayFullView(Constants.AddInviteCodeView);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReactivateNowClick()
        {
			// Does the same thing as AddTimeClick: both open the add-time link with an empty
			// argument.
			CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(""), WebBrowsers.Unknown);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddTimeClick()
        {
            CommonUtil.StartBrowserProcess(EntitlementController.GetAddTimeLink(""), WebBrowsers.Unknown);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideCancelClick()
        {
            // Only closes the hide dialog. hideDialogToolId keeps the last
            // tool recorded by an index setter.
            this.IsHideDialogVisible = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SummaryCloseClick()
        {
            // Stores the inverse of IsDisplaySummaryOption as text through bool.ToString. For
            // example, a checked option (true) is saved as "False" under
            // DisplaySummaryAfterRepair.
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.DisplaySummaryAfterRepair, (!this.IsDisplaySummaryOption).ToString(), true);

            // This flag is one-shot: it is cleared before OnAfterRepairControl is queued, so a
            // second close does not queue it again.
            if (isFurtherActionNeeded)
            {
                isFurtherActionNeeded = false;
                // BeginInvoke queues OnAfterRepairControl on the UI dispatcher, so it runs after
                // this handler returns, once DisplayRepairSummary has been cleared and
                // OverviewSelectedEvent has been published.
                Application.Current.Dispatcher.BeginInvoke(new Action(OnAfterRepairControl));
            }

            this.DisplayRepairSummary = false;

            this.eventAggregator.GetEvent<OverviewSelectedEvent>().Publish(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HistoryCommandClick()
        {
            this.eventAggregator.GetEvent<HistorySelectedEvent>().Publish(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PCStatusCommandClick()
        {
            this.eventAggregator.GetEvent<IntelliStatusSelectedEvent>().Publish(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LearnAboutAVClick()
        {
            // The URL comes from EntitlementController.NoAntivirusInstalled, and its return value
            // is handed straight to the browser.
            CommonUtil.StartBrowserProcess(EntitlementController.NoAntivirusInstalled(), WebBrowsers.Unknown);
        }
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisableRTPMoreInfoClick()
		{
			CommonUtil.StartBrowserProcess(EntitlementController.GetHelpLink(), WebBrowsers.Unknown);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateAVDefsClick()
        {
            // The executable path is the application folder joined with the defs executable name.
            // Path.Combine adds the separator if needed.
            string file = Path.Combine(SMConstants.AppLocation, SMConstants.SystemShieldDefsExecutableName);
            // Launches through the controller with the AVDefs scheduler constant and a normal,
            // visible window.
            talnenia.Controller.Controller.Instance.StartAnApp(file, TaskSchedulerConstants.AVDefs, ProcessWindowStyle.Normal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NavToAVScreenClick()
        {
            // Follows the same publish, show, publish order as ActiveCareView, but without a
            // navigation callback.
            eventAggregator.GetEvent<AntiMalwareProSelectedEvent>().Publish(0);
            AppContext.DisplayView(Constants.AntiMalwareProViewName);
            eventAggregator.GetEvent<MenuSelectedEvent>().Publish(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LicenseAbusedOKClick()
        {
            this.IsLicenseAbused = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAVDefsUpdate(int id)
        {
            // The id argument is ignored. Results are redrawn only while the dashboard is on
            // screen, so updates that arrive elsewhere change nothing here.
            if (talnenia.Controller.Controller.IsDashBoardDisplayed)
            {
                this.DisplayResult();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InstallSSClick()
        {
            // Unlike the other install handlers, this one signals no wait handle and only
            // publishes the install event.
            this.eventAggregator.GetEvent<InstallSystemShieldEvent>().Publish(0);
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallPGClick()
		{
			// Signals the named PG refresh handle before publishing, so an external listener is
			// woken before the installer event is handled.
			EventWaitHandle refreshAccountsEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_ActivePanelPGRefreshEvent);
			refreshAccountsEvent.Set();
			refreshAccountsEvent.Close();

			this.eventAggregator.GetEvent<InstallPrivacyGuardianEvent>().Publish(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InstallMKClick()
		{
			// Signals the same named handle as InstallPGClick, then publishes the install request
			// for its own product.
			EventWaitHandle refreshAccountsEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_ActivePanelPGRefreshEvent);
			refreshAccountsEvent.Set();
			refreshAccountsEvent.Close();

			this.eventAggregator.GetEvent<InstallMalwareKillerEvent>().Publish(0);
		}

        public int HideSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.hideSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // A plain stored value with a change notification. Unlike the tool index setters
                // below, it is not reset.
                this.hideSelectedIndex = value; this.RaisePropertyChanged(() => this.HideSelectedIndex);
            }
        }

        public int InternetCleanerSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.internetCleanerSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
	            // The set value is an action index, not a selection: 0 opens the tool's wizard by
	            // publishing the tool enum as an int, and 1 asks to hide the tool. Any other
	            // value, such as -1, does nothing.
	            ToolEnum currentTool = ToolEnum.INTERNET_CLEANER;

	            if (value == 0)
	            {
		            this.eventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)currentTool);
	            }
	            else if (value == 1)
	            {
		            this.IsHideDialogVisible = true;
		            // Records which tool the open hide dialog refers to. Every index setter writes
		            // this shared field, so the latest pick wins.
		            hideDialogToolId = (int) currentTool;
	            }

				// Resetting to -1 and raising the change makes the bound selector show no choice,
				// so picking the same entry again sets the value again. The getter therefore
				// returns -1 after any set.
				this.internetCleanerSelectedIndex = -1;
	            this.RaisePropertyChanged(() => this.InternetCleanerSelectedIndex);
            }
        }

        public int WindowsCleanerSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.windowsCleanerSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
	            ToolEnum currentTool = ToolEnum.WINDOWS_CLEANER;

	            if (value == 0)
	            {
		            // Same wizard route as the internet cleaner, with WINDOWS_CLEANER as the
		            // payload.
		            this.eventAggregator.GetEvent<WizardSelectedEvent>().Publish((int) currentTool);
	            }
	            else if (value == 1)
	            {
		            this.IsHideDialogVisible = true;
		            hideDialogToolId = (int) currentTool;
	            }

				this.windowsCleanerSelectedIndex = -1;
	            this.RaisePropertyChanged(() => this.WindowsCleanerSelectedIndex);
            }
        }

        public int RegistryCleanerSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.registryCleanerSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
	            ToolEnum currentTool = ToolEnum.REGISTRY_CLEANER;

	            if (value == 0)
	            {
		            // Uses the wizard route with REGISTRY_CLEANER as the payload.
		            this.eventAggregator.GetEvent<WizardSelectedEvent>().Publish((int) currentTool);
	            }
	            else if (value == 1)
	            {
		            this.IsHideDialogVisible = true;
		            hideDialogToolId = (int) currentTool;
	            }

	            this.registryCleanerSelectedIndex = -1;
	            this.RaisePropertyChanged(() => this.RegistryCleanerSelectedIndex);
            }
        }

        public int RegistryCompactorSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.registryCompactorSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
	            ToolEnum currentTool = ToolEnum.REGISTRY_COMPACTOR;

	            if (value == 0)
	            {
		            // Runs the repair directly through StartRepair rather than through a wizard
		            // event.
		            this.StartRepair(currentTool);
	            }
	            else if (value == 1)
	            {
		            this.IsHideDialogVisible = true;
		            hideDialogToolId = (int) currentTool;
	            }

	            this.registryCompactorSelectedIndex = -1;
	            this.RaisePropertyChanged(() => this.RegistryCompactorSelectedIndex);
            }
        }

        public int MemoryDefragSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.memoryDefragSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
	            ToolEnum currentTool = ToolEnum.MEMORY_DEFRAG;
	            if(value == 0)
                {
                    // Shows the full view first and only then publishes the selection event. Its
                    // payload is always 0; the tool enum is not sent.
                    AppContext.DisplayFullView(Constants.MemoryMechanicViewName);
		            this.eventAggregator.GetEvent<MemoryMechanicSelectedEvent>().Publish(0);
	            }
	            else if (value == 1)
	            {
		            // Hiding behaves as in the other setters: the dialog is shown and
		            // MEMORY_DEFRAG is recorded as the pending tool.
		            this.IsHideDialogVisible = true;
		            hideDialogToolId = (int) currentTool;
	            }

	            this.memoryDefragSelectedIndex = -1;
	            this.RaisePropertyChanged(() => this.MemoryDefragSelectedIndex);
            }
        }

        public int PrivacyShieldSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.privacyShieldSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
	            ToolEnum currentTool = ToolEnum.PRIVACY_SHIELD;

	            if(value == 0)
                {
		            // Opens the performance view, not a privacy view, for the privacy shield
		            // entry, and then publishes PrivacyShieldSelectedEvent.
		            AppContext.DisplayFullView(Constants.PerformanceViewName);

		            this.eventAggregator.GetEvent<PrivacyShieldSelectedEvent>().Publish(0);
	            }
	            else if (value == 1)
	            {
		            this.IsHideDialogVisible = true;
		            hideDialogToolId = (int) currentTool;
	            }

	            this.privacyShieldSelectedIndex = -1;
	            this.RaisePropertyChanged(() => this.PrivacyShieldSelectedIndex);
            }
        }

        public int DiskDefragSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.diskDefragSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
	            ToolEnum currentTool = ToolEnum.DISK_DEFRAG;

	            if(value == 0)
                {
                    // The disk defrag entry opens the program accelerator view and publishes its
                    // event.
                    AppContext.DisplayFullView(Constants.ProgramAcceleratorViewName);

	                this.eventAggregator.GetEvent<ProgramAcceleratorSelectedEvent>().Publish(0);
                }
	            else if (value == 1)
	            {
		            this.IsHideDialogVisible = true;
		            hideDialogToolId = (int) currentTool;
	            }

	            // Resets to -1 like every tool selector, so the next pick of any entry fires
	            // again.
	            this.diskDefragSelectedIndex = -1;
	            this.RaisePropertyChanged(() => this.DiskDefragSelectedIndex);
            }
        }

        public int RepairBrokenInternetIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.repairBrokenInternetIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
	            ToolEnum currentTool = ToolEnum.REPAIR_INTERNET;

	            if(value == 0)
                {
		            // Like the registry compactor, this runs through StartRepair with the tool
		            // enum.
		            this.StartRepair(currentTool);
	            }
	            else if (value == 1)
	            {
		            this.IsHideDialogVisible = true;
		            hideDialogToolId = (int) currentTool;
	            }

	            this.repairBrokenInternetIndex = -1;
	            this.RaisePropertyChanged(() => this.RepairBrokenInternetIndex);
            }
        }

        public int NetBoosterSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.netBoosterSelectedIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
				ToolEnum currentTool = ToolEnum.NET_BOOSTER;

				if (value == 0)
				{
					// Uses the wizard route with NET_BOOSTER as the payload.
					this.eventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)currentTool);
				}
				else if (value == 1)
				{
					this.IsHideDialogVisible = true;
					hideDialogToolId = (int)currentTool;
				}

	            // The reset and change notification happen whatever the value, including values
	            // other than 0 or 1.
	            this.netBoosterSelectedIndex = -1;
                this.RaisePropertyChanged(() => this.NetBoosterSelectedIndex);
            }
        }
		#endregion
	}
}
