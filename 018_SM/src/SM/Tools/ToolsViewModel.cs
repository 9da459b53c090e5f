/*
 * Holds the state and commands behind the tools hub screen. The constructor wires every command to
 * a private handler, subscribes to two aggregator events and the entitlement controller's
 * product-change event, then reads the entitlement flags at once. Most handlers do two things:
 * they switch the main window with AppContext.DisplayFullView and publish a Prism event that tells
 * the target view what to load. The rest start external helper processes, open folders, or turn
 * the incinerator on or off and then re-read its state. Entitlement flags refresh on every product
 * change. The incinerator buttons and Windows 10 visibility refresh only when WizardSelectedEvent
 * arrives.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Input;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure; 
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;
using SM.Tools.Wizards.ViewModels;

namespace SM.Tools
{
	/// <summary>
	/// Under the Shared creation policy MEF hands every importer the same instance, so the
	/// constructor's subscriptions are made once per container.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.Shared), Export(typeof(ToolsViewModel))]
	public class ToolsViewModel : NotificationObject
	{
		/// <summary>
		/// Given a tool id by ShowWizardParent before the generic wizard view is shown, for every
		/// tool except NetBooster.
		/// </summary>
		private WizardParentViewModel wizardParentViewModel;

		/// <summary>
		/// Given a tool id by ShowListWizardParent, which also shows the generic wizard view.
		/// </summary>
		private AdvancedUninstallerViewModel wizardParentListViewModel;

		/// <summary>
		/// Carries every publish that tells a target view what to load after the window switch, and
		/// is the source of the SystemShieldInstalledEvent and WizardSelectedEvent subscriptions.
		/// </summary>
		private IEventAggregator evAg;

		/// <summary>
		/// Supplies the folder and file pickers used by System Shield task ids 1 and 2.
		/// </summary>
		private IWindowsDialogs windowsDialogsService;

		/// <summary>
		/// These three incinerator flags are written together only by CheckIncineratorStatus, so
		/// the install and uninstall buttons are never both visible.
		/// </summary>
		private bool _Btn_InstallIncineratorVisibility;

		/// <summary>
		/// Written only by CheckWindows10Availability, so it stays false until the first
		/// WizardSelectedEvent.
		/// </summary>
		private bool _Windows10ToolVisible;

		private bool _Btn_UnInstallIncineratorVisibility;

		private bool _BtnViewFilesIncineratorEnabled;

		/// <summary>
		/// Each command field is assigned once in the constructor. The property setters raise no
		/// change notification, so a command replaced after the view has bound would not reach the
		/// binding.
		/// </summary>
		private ICommand _ToolActionCommand;

		private ICommand _ListToolActionCommand;

		private ICommand _SuperControlPanelOpenCommand;

		private ICommand _MemoryMechanicCommand;

		private ICommand _Install_IncineratorCommand;

		private ICommand _UnInstall_IncineratorCommand;

		private ICommand _BtnViewFilesIncineratorCommand;

		private ICommand _DiskDefragCommand;

		private ICommand _ProgramAcceleratorCommand;

		private ICommand _NetBoosterRestoreCommand;

		private ICommand _NetBoosterAdvSettingsCommand;

		private ICommand _StartPrivacyShieldButtonCommand;

		/// <summary>
		/// Unlike the other command fields this one is typed as DelegateCommand&lt;int?&gt;, so
		/// callers get the typed command; its parameter is a category id.
		/// </summary>
		private DelegateCommand<int?> _StartupOptimizerToolActionCommand;

		private ICommand _SystemTroubleshooterBackupCommand;

		private ICommand _SystemRestoreCommand;

		private ICommand _ResetComputerCommand;

		private ICommand _ConfigRestoreCommand;

		private ICommand _StartSystemShieldButtonCommand;

		/// <summary>
		/// IsSystemShield reflects the licence, while IsSystemShieldInstalled reflects whether the
		/// protection is actually installed; only the second is refreshed by SSInstalledEvent.
		/// </summary>
		private bool _IsSystemShield;

		private bool _IsSystemShieldInstalled;

		private ICommand _StartDSWipeDriveButtonCommand;

		private ICommand _StartDSBootableUSBButtonCommand;

		private ICommand _SearchNRecoveryCommand;

		private bool _IsDriveScrubber;

		private bool _IsSearchRecovery;

		/// <summary>
		/// This flag and the tool flags below are written only by ConfigureTools, each copied from
		/// the matching EntitlementController property.
		/// </summary>
		private bool _IsAllInOnePCCleanupToolExist;

		private bool _IsInternetCleanupToolExist;

		private bool _IsWindowsCleanupToolExist;

		private bool _IsRegistryCleanupToolExist;

		private bool _IsAdvanceduninstallerToolExist;

		private bool _IsSuperControlPanelToolExist;

		private bool _IsDSToolExist;

		private bool _IsSecurityOptimizerToolExist;

		private bool _IsPrivacyShieldToolExist;

		private bool _IsConfigureSystemRestoreToolExist;

		private bool _IsSystemRestoreToolExist;

		private bool _IsSystemTrubleshooterToolExist;

		private bool _IsStartupOptimizerToolExist;

		private bool _IsMemoryMechanicToolExist;

		private bool _IsProgramAcceleratorToolExist;

		private bool _IsDiskDefragToolExist;

		private bool _IsNetBoosterToolExist;

		public ICommand ToolActionCommand
		{
			get
			{
				return _ToolActionCommand;
			}
			set
			{
				_ToolActionCommand = value;
			}
		}

		public ICommand ListToolActionCommand
		{
			get
			{
				return _ListToolActionCommand;
			}
			set
			{
				_ListToolActionCommand = value;
			}
		}

		public ICommand SuperControlPanelOpenCommand
		{
			get
			{
				return _SuperControlPanelOpenCommand;
			}
			set
			{
				_SuperControlPanelOpenCommand = value;
			}
		}

		public ICommand MemoryMechanicCommand
		{
			get
			{
				return _MemoryMechanicCommand;
			}
			set
			{
				_MemoryMechanicCommand = value;
			}
		}

		public ICommand Install_IncineratorCommand
		{
			get
			{
				return _Install_IncineratorCommand;
			}
			set
			{
				_Install_IncineratorCommand = value;
			}
		}

		public ICommand UnInstall_IncineratorCommand
		{
			get
			{
				return _UnInstall_IncineratorCommand;
			}
			set
			{
				_UnInstall_IncineratorCommand = value;
			}
		}

		public ICommand BtnViewFilesIncineratorCommand
		{
			get
			{
				return _BtnViewFilesIncineratorCommand;
			}
			set
			{
				_BtnViewFilesIncineratorCommand = value;
			}
		}

		public ICommand DiskDefragCommand
		{
			get
			{
				return _DiskDefragCommand;
			}
			set
			{
				_DiskDefragCommand = value;
			}
		}

		public ICommand ProgramAcceleratorCommand
		{
			get
			{
				return _ProgramAcceleratorCommand;
			}
			set
			{
				_ProgramAcceleratorCommand = value;
			}
		}

		public ICommand NetBoosterRestoreCommand
		{
			get
			{
				return _NetBoosterRestoreCommand;
			}
			set
			{
				_NetBoosterRestoreCommand = value;
			}
		}

		public ICommand NetBoosterAdvSettingsCommand
		{
			get
			{
				return _NetBoosterAdvSettingsCommand;
			}
			set
			{
				_NetBoosterAdvSettingsCommand = value;
			}
		}

		public ICommand StartPrivacyShieldButtonCommand
		{
			get
			{
				return _StartPrivacyShieldButtonCommand;
			}
			set
			{
				_StartPrivacyShieldButtonCommand = value;
			}
		}

		/// <summary>
		/// Exposes the concrete DelegateCommand&lt;int?&gt; rather than ICommand, matching its
		/// backing field.
		/// </summary>
		public DelegateCommand<int?> StartupOptimizerToolActionCommand
		{
			get
			{
				return _StartupOptimizerToolActionCommand;
			}
			set
			{
				_StartupOptimizerToolActionCommand = value;
			}
		}

		public ICommand SystemTroubleshooterBackupCommand
		{
			get
			{
				return _SystemTroubleshooterBackupCommand;
			}
			set
			{
				_SystemTroubleshooterBackupCommand = value;
			}
		}

		public ICommand SystemRestoreCommand
		{
			get
			{
				return _SystemRestoreCommand;
			}
			set
			{
				_SystemRestoreCommand = value;
			}
		}

		public ICommand ResetComputerCommand
		{
			get
			{
				return _ResetComputerCommand;
			}
			set
			{
				_ResetComputerCommand = value;
			}
		}

		public ICommand ConfigRestoreCommand
		{
			get
			{
				return _ConfigRestoreCommand;
			}
			set
			{
				_ConfigRestoreCommand = value;
			}
		}

		public ICommand StartSystemShieldButtonCommand
		{
			get
			{
				return _StartSystemShieldButtonCommand;
			}
			set
			{
				_StartSystemShieldButtonCommand = value;
			}
		}

		public ICommand StartDSWipeDriveButtonCommand
		{
			get
			{
				return _StartDSWipeDriveButtonCommand;
			}
			set
			{
				_StartDSWipeDriveButtonCommand = value;
			}
		}

		public ICommand StartDSBootableUSBButtonCommand
		{
			get
			{
				return _StartDSBootableUSBButtonCommand;
			}
			set
			{
				_StartDSBootableUSBButtonCommand = value;
			}
		}

		public ICommand SearchNRecoveryCommand
		{
			get
			{
				return _SearchNRecoveryCommand;
			}
			set
			{
				_SearchNRecoveryCommand = value;
			}
		}

		/// <summary>
		/// Raises PropertyChanged only when the value really changes, so repeated
		/// CheckIncineratorStatus calls with the same state notify nothing.
		/// </summary>
		public bool Btn_InstallIncineratorVisibility
		{
			get
			{
				return _Btn_InstallIncineratorVisibility;
			}
			set
			{
				if (_Btn_InstallIncineratorVisibility != value)
				{
					_Btn_InstallIncineratorVisibility = value;
					RaisePropertyChanged(() => Btn_InstallIncineratorVisibility);
				}
			}
		}

		public bool Windows10ToolVisible
		{
			get
			{
				return _Windows10ToolVisible;
			}
			set
			{
				if (_Windows10ToolVisible != value)
				{
					_Windows10ToolVisible = value;
					RaisePropertyChanged(() => Windows10ToolVisible);
				}
			}
		}

		public bool Btn_UnInstallIncineratorVisibility
		{
			get
			{
				return _Btn_UnInstallIncineratorVisibility;
			}
			set
			{
				if (_Btn_UnInstallIncineratorVisibility != value)
				{
					_Btn_UnInstallIncineratorVisibility = value;
					RaisePropertyChanged(() => Btn_UnInstallIncineratorVisibility);
				}
			}
		}

		public bool BtnViewFilesIncineratorEnabled
		{
			get
			{
				return _BtnViewFilesIncineratorEnabled;
			}
			set
			{
				if (_BtnViewFilesIncineratorEnabled != value)
				{
					_BtnViewFilesIncineratorEnabled = value;
					RaisePropertyChanged(() => BtnViewFilesIncineratorEnabled);
				}
			}
		}

		/// <summary>
		/// Unlike the incinerator properties, this setter and the entitlement setters below raise
		/// PropertyChanged even when the value is unchanged, so every ProductChangedHandler run
		/// notifies for every flag.
		/// </summary>
		public bool IsSystemShield
		{
			get
			{
				return _IsSystemShield;
			}
			set
			{
				_IsSystemShield = value;
				RaisePropertyChanged(() => IsSystemShield);
			}
		}

		public bool IsSystemShieldInstalled
		{
			get
			{
				return _IsSystemShieldInstalled;
			}
			set
			{
				_IsSystemShieldInstalled = value;
				RaisePropertyChanged(() => IsSystemShieldInstalled);
			}
		}

		public bool IsDriveScrubber
		{
			get
			{
				return _IsDriveScrubber;
			}
			set
			{
				_IsDriveScrubber = value;
				RaisePropertyChanged(() => IsDriveScrubber);
			}
		}

		public bool IsSearchRecovery
		{
			get
			{
				return _IsSearchRecovery;
			}
			set
			{
				_IsSearchRecovery = value;
				RaisePropertyChanged(() => IsSearchRecovery);
			}
		}

		public bool IsAllInOnePCCleanupToolExist
		{
			get
			{
				return _IsAllInOnePCCleanupToolExist;
			}
			set
			{
				_IsAllInOnePCCleanupToolExist = value;
				RaisePropertyChanged(() => IsAllInOnePCCleanupToolExist);
			}
		}

		public bool IsInternetCleanupToolExist
		{
			get
			{
				return _IsInternetCleanupToolExist;
			}
			set
			{
				_IsInternetCleanupToolExist = value;
				RaisePropertyChanged(() => IsInternetCleanupToolExist);
			}
		}

		public bool IsWindowsCleanupToolExist
		{
			get
			{
				return _IsWindowsCleanupToolExist;
			}
			set
			{
				_IsWindowsCleanupToolExist = value;
				RaisePropertyChanged(() => IsWindowsCleanupToolExist);
			}
		}

		public bool IsRegistryCleanupToolExist
		{
			get
			{
				return _IsRegistryCleanupToolExist;
			}
			set
			{
				_IsRegistryCleanupToolExist = value;
				RaisePropertyChanged(() => IsRegistryCleanupToolExist);
			}
		}

		public bool IsAdvanceduninstallerToolExist
		{
			get
			{
				return _IsAdvanceduninstallerToolExist;
			}
			set
			{
				_IsAdvanceduninstallerToolExist = value;
				RaisePropertyChanged(() => IsAdvanceduninstallerToolExist);
			}
		}

		public bool IsSuperControlPanelToolExist
		{
			get
			{
				return _IsSuperControlPanelToolExist;
			}
			set
			{
				_IsSuperControlPanelToolExist = value;
				RaisePropertyChanged(() => IsSuperControlPanelToolExist);
			}
		}

		public bool IsDSToolExist
		{
			get
			{
				return _IsDSToolExist;
			}
			set
			{
				_IsDSToolExist = value;
				RaisePropertyChanged(() => IsDSToolExist);
			}
		}

		public bool IsSecurityOptimizerToolExist
		{
			get
			{
				return _IsSecurityOptimizerToolExist;
			}
			set
			{
				_IsSecurityOptimizerToolExist = value;
				RaisePropertyChanged(() => IsSecurityOptimizerToolExist);
			}
		}

		public bool IsPrivacyShieldToolExist
		{
			get
			{
				return _IsPrivacyShieldToolExist;
			}
			set
			{
				_IsPrivacyShieldToolExist = value;
				RaisePropertyChanged(() => IsPrivacyShieldToolExist);
			}
		}

		public bool IsConfigureSystemRestoreToolExist
		{
			get
			{
				return _IsConfigureSystemRestoreToolExist;
			}
			set
			{
				_IsConfigureSystemRestoreToolExist = value;
				RaisePropertyChanged(() => IsConfigureSystemRestoreToolExist);
			}
		}

		public bool IsSystemRestoreToolExist
		{
			get
			{
				return _IsSystemRestoreToolExist;
			}
			set
			{
				_IsSystemRestoreToolExist = value;
				RaisePropertyChanged(() => IsSystemRestoreToolExist);
			}
		}

		public bool IsSystemTrubleshooterToolExist
		{
			get
			{
				return _IsSystemTrubleshooterToolExist;
			}
			set
			{
				_IsSystemTrubleshooterToolExist = value;
				RaisePropertyChanged(() => IsSystemTrubleshooterToolExist);
			}
		}

		public bool IsStartupOptimizerToolExist
		{
			get
			{
				return _IsStartupOptimizerToolExist;
			}
			set
			{
				_IsStartupOptimizerToolExist = value;
				RaisePropertyChanged(() => IsStartupOptimizerToolExist);
			}
		}

		public bool IsMemoryMechanicToolExist
		{
			get
			{
				return _IsMemoryMechanicToolExist;
			}
			set
			{
				_IsMemoryMechanicToolExist = value;
				RaisePropertyChanged(() => IsMemoryMechanicToolExist);
			}
		}

		public bool IsProgramAcceleratorToolExist
		{
			get
			{
				return _IsProgramAcceleratorToolExist;
			}
			set
			{
				_IsProgramAcceleratorToolExist = value;
				RaisePropertyChanged(() => IsProgramAcceleratorToolExist);
			}
		}

		public bool IsDiskDefragToolExist
		{
			get
			{
				return _IsDiskDefragToolExist;
			}
			set
			{
				_IsDiskDefragToolExist = value;
				RaisePropertyChanged(() => IsDiskDefragToolExist);
			}
		}

		public bool IsNetBoosterToolExist
		{
			get
			{
				return _IsNetBoosterToolExist;
			}
			set
			{
				_IsNetBoosterToolExist = value;
				RaisePropertyChanged(() => IsNetBoosterToolExist);
			}
		}

		/// <summary>
		/// MEF resolves all four parameters. The dialog service arrives as the concrete
		/// WindowsDialogs type and is stored through the IWindowsDialogs interface.
		/// </summary>
		[ImportingConstructorAttribute]
		public ToolsViewModel(IEventAggregator eventAggregator, WizardParentViewModel wizardParentViewModel, AdvancedUninstallerViewModel wizardParentListViewModel, WindowsDialogs windowsDialogs)
		{
			evAg = eventAggregator;
			this.wizardParentViewModel = wizardParentViewModel;
			this.wizardParentListViewModel = wizardParentListViewModel;
			windowsDialogsService = windowsDialogs;
			// Both wizard commands take a nullable ToolEnum from the view's command parameter;
			// their handlers read .Value, so the binding must supply an id.
			ToolActionCommand = new DelegateCommand<ToolEnum?>(ShowWizardParent);
			ListToolActionCommand = new DelegateCommand<ToolEnum?>(ShowListWizardParent);
			MemoryMechanicCommand = new DelegateCommand(MemoryMechanicClick);
			SuperControlPanelOpenCommand = new DelegateCommand(SuperControlPanelOpenClicked);
			Install_IncineratorCommand = new DelegateCommand(Install_IncineratorCommandClicked);
			UnInstall_IncineratorCommand = new DelegateCommand(UnInstall_IncineratorCommandClicked);
			BtnViewFilesIncineratorCommand = new DelegateCommand(BtnViewFilesIncineratorClicked);
			DiskDefragCommand = new DelegateCommand(DiskDefragClick);
			ProgramAcceleratorCommand = new DelegateCommand(ProgramAcceleratorClick);
			NetBoosterRestoreCommand = new DelegateCommand(NetBoosterRestoreCommandClicked);
			NetBoosterAdvSettingsCommand = new DelegateCommand(NetBoosterAdvSettingsCommandClicked);
			StartPrivacyShieldButtonCommand = new DelegateCommand(StartPrivacyShieldButtonCommandClicked);
			// The property is declared as ICommand but built as a typed int? command; the integer
			// selects the System Shield task.
			StartSystemShieldButtonCommand = new DelegateCommand<int?>(StartSystemShieldButtonCommandClicked);
			StartupOptimizerToolActionCommand = new DelegateCommand<int?>(StartupOptimizerToolActionClicked);
			SystemTroubleshooterBackupCommand = new DelegateCommand(SystemTroubleshooterBackupClicked);
			SystemRestoreCommand = new DelegateCommand(SystemRestoreCommandClicked);
			ResetComputerCommand = new DelegateCommand(ResetComputerCommandClicked);
			ConfigRestoreCommand = new DelegateCommand(ConfigRestoreCommandClicked);
			StartDSWipeDriveButtonCommand = new DelegateCommand(StartDSWipeDriveButtonCommandClicked);
			StartDSBootableUSBButtonCommand = new DelegateCommand(StartDSBootableUSBButtonCommandClicked);
			SearchNRecoveryCommand = new DelegateCommand(SearchNRecoveryClicked);
			this.evAg.GetEvent<SystemShieldInstalledEvent>().Subscribe(SSInstalledEvent);
			eventAggregator.GetEvent<WizardSelectedEvent>().Subscribe(OnWizardLoadedEvent);
			// The controller keeps a reference to this instance through the handler, so
			// entitlement changes keep updating the flags for as long as the controller lives.
			EntitlementController.Instance.ProductChangedEvent += ProductChangedHandler;
			// Calling the handler directly fills the entitlement and install flags before the view
			// first binds. The handler reads neither argument, so both nulls are accepted.
			ProductChangedHandler(null, null);
		}

		/// <summary>
		/// Copies each entitlement flag into its bound property. Because these setters always
		/// notify, a product change refreshes every tool tile even where nothing changed.
		/// </summary>
		private void ConfigureTools()
		{
				IsAllInOnePCCleanupToolExist = (EntitlementController.IsToolAllInOnePCCleanup);
				IsInternetCleanupToolExist = (EntitlementController.IsInternetCleanup);
				IsWindowsCleanupToolExist = (EntitlementController.IsWindowsCleanup);
				IsRegistryCleanupToolExist = (EntitlementController.IsRegistryCleanup);
				IsAdvanceduninstallerToolExist = (EntitlementController.IsAdvanceduninstaller);
				IsSuperControlPanelToolExist = (EntitlementController.IsSuperControlPanel);
				IsDSToolExist = (EntitlementController.IsDS);
				IsSecurityOptimizerToolExist = (EntitlementController.IsSecurityOptimizer);
				IsPrivacyShieldToolExist = (EntitlementController.IsPrivacyShield);
				IsConfigureSystemRestoreToolExist = (EntitlementController.IsConfigureSystemRestore);
				IsSystemRestoreToolExist = (EntitlementController.IsSystemRestore);
				IsSystemTrubleshooterToolExist = (EntitlementController.IsSystemTrubleshooter);
				IsStartupOptimizerToolExist = (EntitlementController.IsStartupOptimizer);
				IsMemoryMechanicToolExist = (EntitlementController.IsMemoryMechanic);
				IsProgramAcceleratorToolExist = (EntitlementController.IsProgramAccelerator);
				IsDiskDefragToolExist = (EntitlementController.IsDiskDefrag);
				IsNetBoosterToolExist = (EntitlementController.IsNetBooster);
		}

		/// <summary>
		/// Switches the window to the drive-scrub size first and then publishes the wipe wizard
		/// event with payload 0.
		/// </summary>
		private void StartDSWipeDriveButtonCommandClicked()
		{
			AppContext.DisplayFullView(WinSizeID.DriveScrub_Default);
			evAg.GetEvent<DriveScrubberWipeWizardSelectedEvent>().Publish(0);
		}

		/// <summary>
		/// Same pattern as the wipe command, but with the larger bootable-to-USB window size and
		/// its own wizard event.
		/// </summary>
		private void StartDSBootableUSBButtonCommandClicked()
		{
			AppContext.DisplayFullView(WinSizeID.DriveScrubWipeToBootable_Large);
			evAg.GetEvent<DriveScrubberBootableUSBWizardSelectedEvent>().Publish(0);
		}

		/// <summary>
		/// Switches to the search-and-recovery view size, then publishes its selection event with
		/// payload 0.
		/// </summary>
		private void SearchNRecoveryClicked()
		{
			AppContext.DisplayFullView(WinSizeID.SearchRecovery_Default);
			evAg.GetEvent<SearchRecoverySelectedEvent>().Publish(0);
		}

		/// <summary>
		/// A missing category falls back to 0 so .Value cannot throw; for example, a button bound
		/// without a CommandParameter opens the optimizer with category 0.
		/// </summary>
		private void StartupOptimizerToolActionClicked(int? categoryId)
		{
			if (!categoryId.HasValue)
			{
				categoryId = 0;
			}
			AppContext.DisplayFullView(WinSizeID.StartupOptimizer_Default);
			evAg.GetEvent<StartupOptimizerSelectedEvent>().Publish(categoryId.Value);
		}

		/// <summary>
		/// Starts the tool at PCCToolPath with the backup launch parameters. The other process
		/// commands below pass an empty argument string.
		/// </summary>
		private void SystemTroubleshooterBackupClicked()
		{
			CommonUtil.ExecuteProcess(TalneniaToolPaths.PCCToolPath, Strings.Tool_LaunchParams_PCC_Backup, false, 5);
		}

		/// <summary>
		/// Starts the external system restore tool with no arguments; this screen does not wait for
		/// it or read a result.
		/// </summary>
		private void SystemRestoreCommandClicked()
		{
			CommonUtil.ExecuteProcess(TalneniaToolPaths.SystemRestoreToolPath, "", false, 5);
		}

		/// <summary>
		/// Starts the external reset tool with no arguments.
		/// </summary>
		private void ResetComputerCommandClicked()
		{
			CommonUtil.ExecuteProcess(TalneniaToolPaths.ResetPCToolPath, "", false, 5);
		}

		/// <summary>
		/// Starts the external system configuration tool with no arguments.
		/// </summary>
		private void ConfigRestoreCommandClicked()
		{
			CommonUtil.ExecuteProcess(TalneniaToolPaths.SysConfigToolPath, "", false, 5);
		}

		/// <summary>
		/// Switches to the large Privacy Shield view, then publishes its selection event.
		/// </summary>
		private void StartPrivacyShieldButtonCommandClicked()
		{
			AppContext.DisplayFullView(WinSizeID.PrivacyShield_Large);
			evAg.GetEvent<PrivacyShieldSelectedEvent>().Publish(0);
		}

		/// <summary>
		/// Mapping: 1 picks a folder and 2 picks a file, and both open the scanner on that path.
		/// Any id below 3, including 0 and negatives, opens the scanner with an empty path. 3 opens
		/// options, 4 quarantine and 5 history, and ids above 5 do nothing. .Value throws on null,
		/// so the binding must pass a task id.
		/// </summary>
		private void StartSystemShieldButtonCommandClicked(int? taskId)
		{
			int valueOrDefault = taskId.Value;
			string text = "";
			switch (valueOrDefault)
			{
			case 1:
				text = windowsDialogsService.OpenFolderDialog(evAg, "");
				break;
			case 2:
				text = windowsDialogsService.OpenFile(evAg, "");
				break;
			}
			// When the picker for task 1 or 2 returns null or empty, the handler returns without
			// switching the view. For example, a cancelled folder picker leaves text as "" and the
			// scanner never opens.
			if (string.IsNullOrEmpty(text) && (valueOrDefault == 1 || valueOrDefault == 2))
			{
				return;
			}
			// Reached with a picked path for ids 1 and 2, or with "" for ids of 0 or below, which
			// the scanner receives as its payload.
			if (valueOrDefault < 3)
			{
				AppContext.DisplayFullView(WinSizeID.SystemShieldScanner_XLarge);
				evAg.GetEvent<SSWizardScanSelectedEvent>().Publish(text);
				return;
			}
			switch (valueOrDefault)
			{
			// Unlike the other cases, this one publishes before switching the window; the number
			// 540 is passed through unchanged.
			case 3:
				evAg.GetEvent<OptionsSelectedEvent>().Publish(540);
				AppContext.DisplayFullView(WinSizeID.SystemShieldOpts_Large);
				break;
			case 4:
				AppContext.DisplayFullView(WinSizeID.SystemShieldQuarantine_XLarge);
				evAg.GetEvent<SSQuarantineSelectedEvent>().Publish(0);
				break;
			case 5:
				AppContext.DisplayFullView(WinSizeID.SystemShieldHistory_XLarge);
				evAg.GetEvent<SSHistorySelectedEvent>().Publish(0);
				break;
			}
		}

		/// <summary>
		/// Switches to the NetBooster view, then publishes NetTunerSelectedEvent with payload 0.
		/// </summary>
		private void NetBoosterAdvSettingsCommandClicked()
		{
			AppContext.DisplayFullView(WinSizeID.NetBooster_Default);
			evAg.GetEvent<NetTunerSelectedEvent>().Publish(0);
		}

		/// <summary>
		/// Switches to the NetBooster restore view, then publishes its restore selection event.
		/// </summary>
		private void NetBoosterRestoreCommandClicked()
		{
			AppContext.DisplayFullView(WinSizeID.NetBoosterRestore_Default);
			evAg.GetEvent<NetBoosterRestoreSelectedEvent>().Publish(0);
		}

		/// <summary>
		/// Leaves opening the incinerator folder entirely to ToolIncinerator; no button state
		/// changes here.
		/// </summary>
		private void BtnViewFilesIncineratorClicked()
		{
			ToolIncinerator.OpenIncineratorFolder();
		}

		private void Install_IncineratorCommandClicked()
		{
			// After the toggle, the state is read back from ToolIncinerator instead of assumed, so
			// the buttons match what it reports even if the change did not take effect.
			ToolIncinerator.SetIncinEnabled(true);
			CheckIncineratorStatus();
		}

		private void UnInstall_IncineratorCommandClicked()
		{
			ToolIncinerator.SetIncinEnabled(false);
			CheckIncineratorStatus();
		}

		/// <summary>
		/// When enabled, the install button is hidden, the uninstall button is shown and viewing
		/// files is allowed. When disabled, all three flip.
		/// </summary>
		private void CheckIncineratorStatus()
		{
			if (ToolIncinerator.IsIncinEnabled())
			{
				Btn_InstallIncineratorVisibility = false;
				Btn_UnInstallIncineratorVisibility = true;
				BtnViewFilesIncineratorEnabled = true;
			}
			else
			{
				Btn_InstallIncineratorVisibility = true;
				Btn_UnInstallIncineratorVisibility = false;
				BtnViewFilesIncineratorEnabled = false;
			}
		}

		/// <summary>
		/// Combines CommonApplicationData, the company folder constant and the helper file name
		/// into a path, then asks explorer.exe to open it through the shell. Any exception is
		/// logged at low priority and not rethrown, so a failed launch leaves the screen unchanged.
		/// </summary>
		private void SuperControlPanelOpenClicked()
		{
			try
			{
				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), TalneniaFolderPaths.CompanyNameFolder);
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer.exe", Path.Combine(path, Strings.SuperControlPanel_Helper_FileName))
				{
					UseShellExecute = true
				});
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
			}
		}

		/// <summary>
		/// Switches to the Memory Mechanic view, then publishes its selection event with payload 0.
		/// </summary>
		private void MemoryMechanicClick()
		{
			AppContext.DisplayFullView(WinSizeID.MemoryMechanic_Default);
			evAg.GetEvent<MemoryMechanicSelectedEvent>().Publish(0);
		}

		/// <summary>
		/// NetBooster is the one id that bypasses the generic wizard: it opens its own board view
		/// and publishes an optimize event. Every other id goes to wizardParentViewModel.Init
		/// before the wizard view is shown. A null id reaches the else branch, where .Value throws.
		/// </summary>
		private void ShowWizardParent(ToolEnum? toolId)
		{
			ToolEnum? toolEnum = toolId;
			if (toolEnum.HasValue && toolEnum.GetValueOrDefault() == ToolEnum.NetBooster)
			{
				AppContext.DisplayFullView(WinSizeID.BoardNetBoosterNew_Default);
				evAg.GetEvent<NetBoosterOptimizeSelectedEvent>().Publish(0);
			}
			else
			{
				wizardParentViewModel.Init(toolId.Value);
				AppContext.DisplayFullView(WinSizeID.Wizard_Default);
			}
		}

		/// <summary>
		/// Uses the same window size and ProgramAcceleratorSelectedEvent as
		/// ProgramAcceleratorClick; the two commands differ only in the payload, 0 here and 1
		/// there.
		/// </summary>
		private void DiskDefragClick()
		{
			AppContext.DisplayFullView(WinSizeID.ProgAccelerator_Default);
			evAg.GetEvent<ProgramAcceleratorSelectedEvent>().Publish(0);
		}

		private void ProgramAcceleratorClick()
		{
			AppContext.DisplayFullView(WinSizeID.ProgAccelerator_Default);
			evAg.GetEvent<ProgramAcceleratorSelectedEvent>().Publish(1);
		}

		/// <summary>
		/// Has no NetBooster special case: every id goes to the list wizard model, and a null id
		/// throws at .Value.
		/// </summary>
		private void ShowListWizardParent(ToolEnum? toolId)
		{
			wizardParentListViewModel.Init(toolId.Value);
			AppContext.DisplayFullView(WinSizeID.Wizard_Default);
		}

		/// <summary>
		/// Sets the flag from CommonUtil.IsWindows10 on every call; the setter notifies only when
		/// the result changes.
		/// </summary>
		private void CheckWindows10Availability()
		{
			if (CommonUtil.IsWindows10())
			{
				Windows10ToolVisible = true;
			}
			else
			{
				Windows10ToolVisible = false;
			}
		}

		/// <summary>
		/// Every WizardSelectedEvent refreshes the incinerator buttons and Windows 10 visibility. A
		/// positive id is then cast to ToolEnum and opened through ShowWizardParent. For example,
		/// payload 0 only refreshes, while a payload equal to ToolEnum.NetBooster opens the
		/// NetBooster board.
		/// </summary>
		private void OnWizardLoadedEvent(int toolId)
		{
			CheckIncineratorStatus();
			CheckWindows10Availability();
			if (toolId > 0)
			{
				ShowWizardParent((ToolEnum)toolId);
			}
		}

		/// <summary>
		/// Re-reads every entitlement, then asks SystemShieldUtil whether the protection is
		/// installed. That way a licence change also refreshes the install flag without waiting for
		/// SSInstalledEvent.
		/// </summary>
		private void ProductChangedHandler(object sender, EventArgs e)
		{
			ConfigureTools();
			IsSystemShield = EntitlementController.IsSystemShield;
			IsDriveScrubber = EntitlementController.IsDriveScrubber;
			IsSearchRecovery = EntitlementController.IsSearchRecovery;
			IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
		}

		/// <summary>
		/// Only id 0 triggers a fresh install check; every other id is ignored.
		/// </summary>
		private void SSInstalledEvent(int id)
		{
			if (id == 0)
			{
				IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
			}
		}
	}
}
