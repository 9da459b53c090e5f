/*
 * Builds the overview's state from the latest scan in ModelResult: counts problems,
 * recommendations, repairable tools and a health score, and sets the visibility and selection
 * flags the view binds to. Each tool result gets a threshold or state check. A passing tool has
 * ToolSelected attached as its selection handler and adds to TotalProblems or
 * TotalRecommendations; a failing tool is deselected and its Is... flag cleared.
 * UseSavedToolResult(id) lets a check be skipped and treated as healthy. Companion-product,
 * antivirus, running-browser and entitlement checks adjust the counts and upgrade or reactivation
 * offers. The summed health score then picks exactly one of four rating flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.Dashboard
{
	public partial class OverviewViewModel : NotificationObject
	{
		/// <summary>
		/// Cached runtime-binder call site that explicitly converts the dynamic result of the
		/// connection repair call to ConnectionRepairToolResult; it is created on first use and
		/// shared by all instances.
		/// </summary>
		private static CallSite<Func<CallSite, object, ConnectionRepairToolResult>> convertConnectionRepairSite;

		/// <summary>
		/// Cached call site that invokes the member named by ProtectedStrings.Get(1390) on the SDK
		/// tool object with an action, a profile string and a bool. It is created lazily once and
		/// reused on later calls.
		/// </summary>
		private static CallSite<Func<CallSite, object, ActionEnum, string, bool, object>> runConnectionRepairSite;

		/// <summary>
		/// Recomputes every overview count and flag from ModelResult; it does nothing when a run is
		/// already in progress or when there are no tool results.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DisplayResult()
		{
			// The context carries the browser protection decision and the state that ApplyState
			// later pushes on the dispatcher.
			DisplayResultContext context = new DisplayResultContext();
			context.Owner = this;
			// Reentrancy guard: isDisplayingResult is set once the inputs pass and cleared at the
			// very end, so a call made while another is in progress returns at once.
			if (isDisplayingResult)
			{
				return;
			}
			if (ModelResult == null || ModelResult.Tools == null || ModelResult.Tools.Count <= 0)
			{
				return;
			}
			isDisplayingResult = true;
			context.IsBrowserProtectionRecommended = false;
			IsHintsVisible = false;
			bool useSavedResult = false;
			// Cleaner thresholds: a cleaner counts only with more than 20 items and, when it
			// reports any space, at least 5,242,880 (5 × 1024 × 1024) of it.
			int minItemsFound = 20;
			long minSpaceOccupied = 5242880L;
			// healthScore sums the issue tools' scores; cleanerHealthScore collects both cleaners
			// first so their share can be capped at 6.
			long healthScore = 0L;
			long cleanerHealthScore = 0L;
			int repairableToolCount = 0;
			IsFreeToUpgrade = false;
			issueToolCount = 0;
			bool isPGInstalled = true;
			bool isMKInstalled = true;
			TotalProblems = 0L;
			IsUnknownState = true;
			TotalRecommendations = 0;
			// Lets each tool's saved result decide whether its home page entry is hidden; only the
			// last value of useSavedResult survives the loop.
			foreach (ToolResultModelBase tool in ModelResult.Tools)
			{
				if (tool != null)
				{
					useSavedResult = UseSavedToolResult((int)tool.ToolID);
					HideHomePageTools((int)tool.ToolID, useSavedResult);
				}
			}
			// Id 8050 is not a tool in ModelResult.Tools, so its home page entry is handled
			// separately; the same id later gates the startup recommendation.
			useSavedResult = UseSavedToolResult(8050);
			HideHomePageTools(8050, useSavedResult);
			// Both companion products start as installed, which hides their offers unless the
			// checks below find them missing.
			IsPrivacyGuardianInstalled = true;
			IsPrivacyGuardianFreeInstalled = true;
			IsMKInstalled = true;
			IsMKFreeInstalled = true;
			// isPGInstalled stays true unless the check is not covered by a saved result and a
			// paid or free recommendation is enabled, so the registry-level query runs only when
			// an offer could be shown.
			if (!UseSavedToolResult(570))
			{
				if (EntitlementController.ShowPGRecommendation || EntitlementController.ShowPGFreeRecommendation)
				{
					isPGInstalled = InfrastructureUtils.IsPrivacyGuardianInstalled();
				}
			}
			if (!isPGInstalled)
			{
				// No offer is made while the product's installer process is already running. The
				// process name is the installer file name with a suffix removed.
				Process[] installerProcesses = Process.GetProcessesByName(SmartUpdaterConstants.PGInstallerFile.Replace(ProtectedStrings.Get(1262), ""));
				if (installerProcesses == null || installerProcesses.Length == 0)
				{
					// The paid offer wins over the free one; each path adds exactly one
					// recommendation and clears the matching installed flag.
					if (EntitlementController.ShowPGRecommendation)
					{
						TotalRecommendations++;
						IsPrivacyGuardianInstalled = false;
						IsPrivacyGuardianFreeInstalled = true;
					}
					else if (EntitlementController.ShowPGFreeRecommendation)
					{
						TotalRecommendations++;
						IsPrivacyGuardianInstalled = true;
						IsPrivacyGuardianFreeInstalled = false;
					}
				}
			}
			if (!UseSavedToolResult(580))
			{
				if (EntitlementController.ShowMKRecommendation || EntitlementController.ShowMKFreeRecommendation)
				{
					isMKInstalled = InfrastructureUtils.IsMalwareKillerInstalled();
				}
			}
			if (!isMKInstalled)
			{
				Process[] installerProcesses = Process.GetProcessesByName(SmartUpdaterConstants.MKInstallerFile.Replace(ProtectedStrings.Get(1262), ""));
				if (installerProcesses == null || installerProcesses.Length == 0)
				{
					if (EntitlementController.ShowMKRecommendation)
					{
						TotalRecommendations++;
						IsMKInstalled = false;
						IsMKFreeInstalled = true;
					}
					else if (EntitlementController.ShowMKFreeRecommendation)
					{
						TotalRecommendations++;
						IsMKInstalled = true;
						IsMKFreeInstalled = false;
					}
				}
			}
			// Antivirus checks run only under the IsSystemShield entitlement. A missing antivirus
			// adds a recommendation, and outdated definitions later force a critical rating.
			if (EntitlementController.IsSystemShield)
			{
				if (UseSavedToolResult(540))
				{
					IsSystemShieldInstalled = true;
				}
				else
				{
					IsSystemShieldInstalled = SystemShieldUtil.IsAVInstalled();
				}
				if (!IsSystemShieldInstalled)
				{
					TotalRecommendations++;
				}
				if (UseSavedToolResult(542))
				{
					AVDefsUptodate = true;
				}
				else
				{
					CheckAVDefsUpdate();
				}
				// A non-empty ListOfConflictingAVs sets MultipleAVsFound; a saved result for 543
				// clears it instead.
				if (UseSavedToolResult(543))
				{
					MultipleAVsFound = false;
				}
				else if (!string.IsNullOrEmpty(ListOfConflictingAVs))
				{
					MultipleAVsFound = true;
				}
			}
			// Any exception in the tool checks is logged, and the tools after the failing one keep
			// whatever state they already had.
			try
			{
				ToolSelected(ToolEnum.SMART_CARE_DLL, false);
				if (ModelResult.Tools[ToolEnum.INTERNET_CLEANER_DLL] != null)
				{
					InternetCleaner = (InternetCleanerToolModel.InternetCleanerToolResult)ModelResult.Tools[ToolEnum.INTERNET_CLEANER_DLL];
					InternetCleaner.IsSelected = IsRepairAllowed;
					// Example: 15 items is excluded whatever the space; 100 items in 1,000,000 of
					// space is excluded; 100 items reporting 0 space passes, since zero space
					// skips the size test.
					if ((InternetCleaner.SpaceOccupied > 0L && InternetCleaner.SpaceOccupied < minSpaceOccupied) || InternetCleaner.ItemsFound <= minItemsFound)
					{
						IsInternetCleaner = false;
					}
					else if (checkRunningBrowsers)
					{
						// When a running-browser check is pending, the cleaner is excluded for
						// this pass. The check runs once, because checkRunningBrowsers is cleared
						// below.
						BrowserCheckContext browserContext = new BrowserCheckContext();
						browserContext.Parent = context;
						IsInternetCleaner = false;
						browserContext.IsBrowserRunning = false;
						// Existing items are cleared at background priority on the UI thread, so
						// the collection the view binds to is only changed there.
						if (BrowsersItems == null)
						{
							BrowsersItems = new ObservableCollection<BrowserItem>();
						}
						else
						{
							Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(ClearBrowsersItems));
						}
						if (BrowserHelper.IsChromeRunning)
						{
							browserContext.IsBrowserRunning = true;
							AddBrowserItem(ProtectedStrings.Get(1274));
						}
						if (BrowserHelper.IsFireFoxRunning)
						{
							browserContext.IsBrowserRunning = true;
							AddBrowserItem(ProtectedStrings.Get(1304));
						}
						if (BrowserHelper.IsIERunning)
						{
							browserContext.IsBrowserRunning = true;
							AddBrowserItem(ProtectedStrings.Get(1322));
						}
						if (BrowserHelper.IsOperaRunning)
						{
							browserContext.IsBrowserRunning = true;
							AddBrowserItem(ProtectedStrings.Get(1360));
						}
						if (BrowserHelper.IsSafariRunning)
						{
							browserContext.IsBrowserRunning = true;
							AddBrowserItem(ProtectedStrings.Get(1374));
						}
						// The overlay listing the running browsers is queued only when the user
						// has not ticked its don't-prompt-again option.
						if (!InternetJunkCannotCleanOverlayDontPromptAgainChecked)
						{
							Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(browserContext.ShowCannotCleanOverlay));
						}
						checkRunningBrowsers = false;
					}
					// Inclusion also needs the IsInternetCleaner flag, which this method only ever
					// clears, so a cleaner hidden earlier stays out.
					if (InternetCleaner != null && InternetCleaner.ItemsFound > 0L && IsInternetCleaner)
					{
						// The handler is attached only while the delegate is null, so repeated
						// runs never subscribe ToolSelected twice.
						if (InternetCleaner.ToolResultSelectionHandle == null)
						{
							InternetCleaner.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(InternetCleaner.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						TotalProblems += InternetCleaner.ItemsFound;
						cleanerHealthScore += InternetCleaner.HealthScore;
						repairableToolCount++;
						issueToolCount++;
					}
					else
					{
						if (InternetCleaner != null)
						{
							InternetCleaner.IsSelected = false;
						}
						IsInternetCleaner = false;
					}
				}
				else
				{
					IsInternetCleaner = false;
				}
				if (ModelResult.Tools[ToolEnum.WINDOWS_CLEANER_DLL] != null)
				{
					WindowsCleaner = ModelResult.Tools[ToolEnum.WINDOWS_CLEANER_DLL];
					WindowsCleaner.IsSelected = IsRepairAllowed;
					// Same thresholds as the internet cleaner, without the running-browser check.
					if ((WindowsCleaner.SpaceOccupied > 0L && WindowsCleaner.SpaceOccupied < minSpaceOccupied) || WindowsCleaner.ItemsFound <= minItemsFound)
					{
						IsWindowsCleaner = false;
					}
					if (WindowsCleaner != null && WindowsCleaner.ItemsFound > 0L && IsWindowsCleaner)
					{
						if (WindowsCleaner.ToolResultSelectionHandle == null)
						{
							WindowsCleaner.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(WindowsCleaner.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						TotalProblems += WindowsCleaner.ItemsFound;
						cleanerHealthScore += WindowsCleaner.HealthScore;
						repairableToolCount++;
						issueToolCount++;
					}
					else
					{
						if (WindowsCleaner != null)
						{
							WindowsCleaner.IsSelected = false;
						}
						IsWindowsCleaner = false;
					}
				}
				else
				{
					IsWindowsCleaner = false;
				}
				// Example: cleaner scores 4 and 5 sum to 9 but add only 6; a sum of 3 adds 3.
				if (cleanerHealthScore > 6L)
				{
					healthScore += 6L;
				}
				else
				{
					healthScore += cleanerHealthScore;
				}
				// The registry result is used only under the IsRegistryCleanup entitlement; its
				// score adds to healthScore uncapped.
				if (ModelResult.Tools[ToolEnum.REGISTRY_TUNER_DLL] != null && EntitlementController.IsRegistryCleanup)
				{
					RegCleaner = ModelResult.Tools[ToolEnum.REGISTRY_TUNER_DLL];
					RegCleaner.IsSelected = IsRepairAllowed;
					if (RegCleaner != null && RegCleaner.ItemsFound > 0L && IsRegistryTuner)
					{
						if (RegCleaner.ToolResultSelectionHandle == null)
						{
							RegCleaner.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(RegCleaner.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						TotalProblems += RegCleaner.ItemsFound;
						healthScore += RegCleaner.HealthScore;
						repairableToolCount++;
						issueToolCount++;
					}
					else
					{
						if (RegCleaner != null)
						{
							RegCleaner.IsSelected = false;
						}
						IsRegistryTuner = false;
					}
				}
				else
				{
					IsRegistryTuner = false;
				}
				if (ModelResult.Tools[ToolEnum.STARTUP_OPTIMIZER_DLL] != null)
				{
					StartupOptimizer = (StartupOptimizerToolResult)ModelResult.Tools[ToolEnum.STARTUP_OPTIMIZER_DLL];
					// The startup tool counts as recommendations, never as problems or repairable
					// tools, and it is always left deselected at the end.
					if (StartupOptimizer != null && StartupOptimizer.ItemsFound > 0L && (IsStartupOptimizer || IsStartupOptimizerRecommendation))
					{
						StartupOptimizer.IsSelected = IsRepairAllowed;
						if (StartupOptimizer.ToolResultSelectionHandle == null)
						{
							StartupOptimizer.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(StartupOptimizer.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						if (StartupOptimizer.Categories != null && StartupOptimizer.Categories.Count > 0)
						{
							TCategory issueCategory = null;
							TCategory recommendationCategory = null;
							int recommendationCount = 0;
							int issueCount = 0;
							// Enabled items in not-needed categories count as issues, and enabled
							// optional ones as potential issues. Counts add up across categories
							// of the same kind, and the category variables only record that one
							// was found.
							foreach (TCategory category in StartupOptimizer.Categories)
							{
								if (category.Category == TUDCategory.udcNotNeeded && category.Items.Count > 0)
								{
									foreach (StartupItemBase item in category.Items)
									{
										if (item.Enabled.HasValue && item.Enabled.Value)
										{
											issueCount++;
										}
									}
									if (issueCount > 0)
									{
										issueCategory = category;
									}
								}
								else if (category.Category == TUDCategory.udcOptional && category.Items.Count > 0)
								{
									foreach (StartupItemBase item in category.Items)
									{
										if (item.Enabled.HasValue && item.Enabled.Value)
										{
											recommendationCount++;
										}
									}
									if (recommendationCount > 0)
									{
										recommendationCategory = category;
									}
								}
							}
							// Each kind adds at most one recommendation however many items it
							// holds; the optional kind is also suppressed by saved result 8050.
							if (issueCategory != null && issueCount > 0 && IsStartupOptimizer)
							{
								StartupOptimizer.IsSelected = false;
								StartupOptimizerIssueCount = issueCount;
								IsStartupOptimizer = true;
								TotalRecommendations++;
							}
							else
							{
								IsStartupOptimizer = false;
							}
							if (recommendationCategory != null && recommendationCount > 0 && IsStartupOptimizerRecommendation)
							{
								if (!UseSavedToolResult(8050))
								{
									StartupOptimizer.IsSelected = false;
									StartupOptimizerPotentialIssueCount = recommendationCount;
									IsStartupOptimizerRecommendation = true;
									TotalRecommendations++;
								}
							}
							else
							{
								IsStartupOptimizerRecommendation = false;
							}
						}
						else
						{
							IsStartupOptimizer = false;
							IsStartupOptimizerRecommendation = false;
						}
					}
					else
					{
						IsStartupOptimizer = false;
						IsStartupOptimizerRecommendation = false;
					}
					// Whatever the branch, the startup tool ends deselected, overriding the
					// IsRepairAllowed set above.
					if (StartupOptimizer != null)
					{
						StartupOptimizer.IsSelected = false;
					}
				}
				else
				{
					IsStartupOptimizer = false;
					IsStartupOptimizerRecommendation = false;
				}
				if (ModelResult.Tools[ToolEnum.SECURITY_OPTIMIZER_DLL] != null)
				{
					SecurityOptimizer = (SecurityOptimizerToolResult)ModelResult.Tools[ToolEnum.SECURITY_OPTIMIZER_DLL];
					// A security result with items adds one recommendation; like the startup tool
					// it is deselected afterwards.
					if (SecurityOptimizer != null && SecurityOptimizer.ItemsFound > 0L && IsSecurityOptimizer)
					{
						SecurityOptimizer.IsSelected = IsRepairAllowed;
						if (SecurityOptimizer.ToolResultSelectionHandle == null)
						{
							SecurityOptimizer.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(SecurityOptimizer.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						TotalRecommendations++;
					}
					else
					{
						IsSecurityOptimizer = false;
					}
					if (SecurityOptimizer != null)
					{
						SecurityOptimizer.IsSelected = false;
					}
				}
				else
				{
					IsSecurityOptimizer = false;
				}
				// Browser protection is recommended only when a paid or free offer is enabled and
				// CommonUtil.IsByePassInstalled reports it missing for IE.
				if (!EntitlementController.ShowBPRecommendation && !EntitlementController.ShowBPFreeRecommendation)
				{
					context.IsBrowserProtectionRecommended = false;
				}
				else
				{
					context.IsBrowserProtectionRecommended = !CommonUtil.IsByePassInstalled(WebBrowsers.IExplore);
				}
				// Stored passwords are read only when protection is recommended; visibility is
				// decided again after the try block.
				if (ModelResult.Tools[ToolEnum.STORED_PASSWORDS_DLL] != null && context.IsBrowserProtectionRecommended)
				{
					StoredPasswords = (StoredPasswordsToolResult)ModelResult.Tools[ToolEnum.STORED_PASSWORDS_DLL];
					if (StoredPasswords != null)
					{
						StoredPasswords.IsSelected = false;
						if (StoredPasswords.ToolResultSelectionHandle == null)
						{
							StoredPasswords.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(StoredPasswords.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						StoredPasswordsCount = StoredPasswords.StoredPasswords;
					}
					else
					{
						IsStoredPasswordsVisible = false;
					}
					if (StoredPasswords != null)
					{
						StoredPasswords.IsSelected = false;
					}
				}
				else
				{
					IsStoredPasswordsVisible = false;
				}
				if (ModelResult.Tools[ToolEnum.PRIVACY_SHIELD_DLL] != null)
				{
					PrivacyShield = (PrivacyShieldToolResult)ModelResult.Tools[ToolEnum.PRIVACY_SHIELD_DLL];
					// Privacy issues are looked for only on Windows 10, where any of telemetry,
					// Wi-Fi Sense or WUDO explicitly enabled counts; null flags count as off.
					bool hasPrivacyIssue = CommonUtil.IsWindows10();
					if (hasPrivacyIssue)
					{
						hasPrivacyIssue = false;
						if (PrivacyShield.telemetry_enabled.HasValue && PrivacyShield.telemetry_enabled.Value)
						{
							hasPrivacyIssue = true;
						}
						if (PrivacyShield.wifisense_enabled.HasValue && PrivacyShield.wifisense_enabled.Value)
						{
							hasPrivacyIssue = true;
						}
						if (PrivacyShield.wudo_enabled.HasValue && PrivacyShield.wudo_enabled.Value)
						{
							hasPrivacyIssue = true;
						}
					}
					// One privacy recommendation at most; the tool ends deselected either way.
					if (PrivacyShield != null && hasPrivacyIssue)
					{
						PrivacyShield.IsSelected = IsRepairAllowed;
						if (PrivacyShield.ToolResultSelectionHandle == null)
						{
							PrivacyShield.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(PrivacyShield.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						TotalRecommendations++;
					}
					else
					{
						IsPrivacyShield = false;
					}
					if (PrivacyShield != null)
					{
						PrivacyShield.IsSelected = false;
					}
				}
				else
				{
					IsPrivacyShield = false;
				}
				if (ModelResult.Tools[ToolEnum.MEMORY_DEFRAG_DLL] != null)
				{
					MemoryDefrag = (MemoryDefragToolResult)ModelResult.Tools[ToolEnum.MEMORY_DEFRAG_DLL];
					MemoryDefrag.IsSelected = IsRepairAllowed;
					// Memory counts as one problem when load is over 50 and RecoveredMemoryFmt is
					// empty. It adds to the score but not to repairableToolCount.
					if (MemoryDefrag.MemoryLoad > 50 && string.IsNullOrEmpty(MemoryDefrag.RecoveredMemoryFmt) && IsMemoryDefrag)
					{
						if (MemoryDefrag.ToolResultSelectionHandle == null)
						{
							MemoryDefrag.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(MemoryDefrag.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						TotalProblems += 1L;
						healthScore += MemoryDefrag.HealthScore;
						issueToolCount++;
						MemoryDefragToolResult = "";
						// Free products and those offering an upgrade keep the issue listed but
						// deselected, so it is not included in a repair.
						if (EntitlementController.IsFreeProduct || ShowUpgradeButton)
						{
							MemoryDefrag.IsSelected = false;
						}
					}
					else
					{
						if (MemoryDefrag != null)
						{
							MemoryDefrag.IsSelected = false;
						}
						IsMemoryDefrag = false;
					}
				}
				else
				{
					IsMemoryDefrag = false;
				}
				if (ModelResult.Tools[ToolEnum.DISK_DEFRAG_DLL] != null)
				{
					DiskDefrag = (DiskDefragToolResult)ModelResult.Tools[ToolEnum.DISK_DEFRAG_DLL];
					if (DiskDefrag != null)
					{
						DiskDefrag.IsSelected = IsRepairAllowed;
					}
					// Only the first item's Overdue is read. Null, -1 or any positive value makes
					// one problem; for example, Overdue 0 clears IsDiskDefrag and 3 counts.
					if (DiskDefrag != null && DiskDefrag.Items.Count > 0 && IsDiskDefrag)
					{
						DiskDefragItem diskDefragItem = (DiskDefragItem)DiskDefrag.Items[0];
						int? overdue = diskDefragItem.Overdue;
						if (!overdue.HasValue || overdue == -1 || overdue > 0)
						{
							DiskDefrag.IsSelected = IsRepairAllowed;
							if (DiskDefrag.ToolResultSelectionHandle == null)
							{
								DiskDefrag.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(DiskDefrag.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
							}
							TotalProblems += 1L;
							healthScore += DiskDefrag.HealthScore;
							repairableToolCount++;
							issueToolCount++;
						}
						else
						{
							DiskDefrag.IsSelected = false;
							IsDiskDefrag = false;
						}
					}
					else
					{
						if (DiskDefrag != null)
						{
							DiskDefrag.IsSelected = false;
						}
						IsDiskDefrag = false;
					}
				}
				else
				{
					IsDiskDefrag = false;
				}
				// Net booster runs only under its entitlement and adds a recommendation when the
				// TCP configuration is not optimal; it is never selected.
				if (ModelResult.Tools[ToolEnum.NET_BOOSTER_DLL] != null && EntitlementController.IsNetBooster)
				{
					NetBooster = (NetBoosterToolResult)ModelResult.Tools[ToolEnum.NET_BOOSTER_DLL];
					if (NetBooster != null)
					{
						NetBooster.IsSelected = false;
					}
					if (NetBooster != null && !NetBooster.OptimalTCPConfiguration && IsNetBooster)
					{
						if (NetBooster.ToolResultSelectionHandle == null)
						{
							NetBooster.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(NetBooster.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
						}
						TotalRecommendations++;
					}
					else
					{
						IsNetBooster = false;
					}
				}
				else
				{
					IsNetBooster = false;
				}
				// A broken connection needs both the SDK repair tool and
				// CommonUtil.IsInternetAvailable to report no connection, so a single failed probe
				// does not flag it.
				if (ModelResult.Tools[ToolEnum.REPAIR_CONNECTION_DLL] != null)
				{
					RepairConnection = (ConnectionRepairToolResult)ModelResult.Tools[ToolEnum.REPAIR_CONNECTION_DLL];
					if (RepairConnection != null && IsRepairBrokenInternet)
					{
						RepairConnection.IsSelected = IsRepairAllowed;
						object repairConnectionTool = SDKModel.Tools[ToolEnum.REPAIR_CONNECTION_DLL];
						if (convertConnectionRepairSite == null)
						{
							convertConnectionRepairSite = CallSite<Func<CallSite, object, ConnectionRepairToolResult>>.Create(Binder.Convert(CSharpBinderFlags.ConvertExplicit, typeof(ConnectionRepairToolResult), typeof(OverviewViewModel)));
						}
						if (runConnectionRepairSite == null)
						{
							runConnectionRepairSite = CallSite<Func<CallSite, object, ActionEnum, string, bool, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, ProtectedStrings.Get(1390), null, typeof(OverviewViewModel), new CSharpArgumentInfo[]
							{
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
								CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.Constant, null)
							}));
						}
						// Runs the SDK tool through the cached call sites with ActionEnum.DEFAULT,
						// the default profile name and false, then converts the dynamic result.
						ConnectionRepairToolResult connectionResult = convertConnectionRepairSite.Target(convertConnectionRepairSite, runConnectionRepairSite.Target(runConnectionRepairSite, repairConnectionTool, ActionEnum.DEFAULT, ProfileEnum.Default.ToString(), false));
						if (connectionResult != null && !connectionResult.ConnectionAvailable && !CommonUtil.IsInternetAvailable())
						{
							if (RepairConnection.ToolResultSelectionHandle == null)
							{
								RepairConnection.ToolResultSelectionHandle = (ToolResultSelectionHandler)Delegate.Combine(RepairConnection.ToolResultSelectionHandle, new ToolResultSelectionHandler(ToolSelected));
							}
							healthScore += RepairConnection.HealthScore;
							issueToolCount++;
							TotalProblems += 1L;
							if (EntitlementController.IsFreeProduct || ShowUpgradeButton)
							{
								RepairConnection.IsSelected = false;
							}
						}
						else
						{
							RepairConnection.IsSelected = false;
							IsRepairBrokenInternet = false;
						}
					}
					else
					{
						if (RepairConnection != null)
						{
							RepairConnection.IsSelected = false;
						}
						IsRepairBrokenInternet = false;
					}
				}
				else
				{
					IsRepairBrokenInternet = false;
				}
			}
			catch (Exception e)
			{
				// The log entry is given low priority; the flags below are still applied after a
				// failure.
				Logging.Log(CommonUtil.GetCurrentMethodName() + ProtectedStrings.Get(1224), e, Category.Exception, Priority.Low, true);
			}
			IsUnknownState = false;
			// With no problems, all repair and fix actions and both cleaner entries are hidden.
			if (TotalProblems == 0L)
			{
				IsInternetCleaner = false;
				IsWindowsCleaner = false;
				IsRepairAll = false;
				IsRepairSelected = false;
				IsFixNow = false;
			}
			// Active care, stored passwords, OptiCore and RAMJet each add one recommendation when
			// found off, unless a saved result covers them.
			IsActiveCareEnabled = true;
			if (!UseSavedToolResult(1))
			{
				IsActiveCareEnabled = ActiveCareVM.IsActiveCareSettingEnabled();
				if (!IsActiveCareEnabled)
				{
					TotalRecommendations++;
				}
			}
			// Visibility is reset here, which overrides any value set inside the try block.
			IsStoredPasswordsVisible = false;
			if (context.IsBrowserProtectionRecommended && !UseSavedToolResult(295))
			{
				IsStoredPasswordsVisible = true;
				TotalRecommendations++;
			}
			IsOptiCoreEnabled = true;
			IsRAMJetEnabled = true;
			if (!UseSavedToolResult(470) && !AppMessangerModel.IsOptiCoreEnabled)
			{
				IsOptiCoreEnabled = false;
				TotalRecommendations++;
			}
			if (!UseSavedToolResult(480) && !AppMessangerModel.IsRamJetEnabled)
			{
				IsRAMJetEnabled = false;
				TotalRecommendations++;
			}
			// A free product with nothing repairable is offered reactivation when its service has
			// expired, or otherwise an upgrade.
			if (repairableToolCount == 0 && EntitlementController.IsFreeProduct)
			{
				if (EntitlementController.IsServiceExpired)
				{
					IsFreeToUpgrade = false;
					IsReactivateNow = true;
				}
				else
				{
					IsFreeToUpgrade = true;
					IsReactivateNow = false;
				}
			}
			else if (repairableToolCount > 0 && EntitlementController.IsServiceExpired && EntitlementController.Repair)
			{
				// An expired service that still has the Repair entitlement keeps repair of the
				// selected items available and hides the upgrade offer.
				IsFreeToUpgrade = false;
				IsRepairSelected = true;
				IsRepairAll = false;
				IsReactivateNow = false;
			}
			// Outdated antivirus definitions override the summed score with 14, forcing the
			// critical rating, and add one problem.
			if (EntitlementController.IsSystemShield && IsSystemShieldInstalled && !AVDefsUptodate)
			{
				healthScore = 14L;
				TotalProblems += 1L;
			}
			// Both updates are queued on the UI dispatcher instead of being run inline.
			Application.Current.Dispatcher.BeginInvoke(new Action(context.ApplyState), new object[0]);
			Application.Current.Dispatcher.BeginInvoke(new Action(RefreshDashboard), new object[0]);
			IsGoodState = false;
			IsLowState = false;
			IsFairState = false;
			IsCriticalState = false;
			// Example: 6 from cleaners plus 3 from the registry is 9, rated fair; 10 to 13 is low
			// and 14 or more is critical.
			if (healthScore <= 5L)
			{
				IsGoodState = true;
			}
			else if (healthScore <= 9L)
			{
				IsFairState = true;
			}
			else if (healthScore <= 13L)
			{
				IsLowState = true;
			}
			else if (healthScore >= 14L)
			{
				IsCriticalState = true;
			}
			// Releases the guard so the next call runs; a return before the try block or an
			// exception outside it leaves the guard set.
			isDisplayingResult = false;
		}
	}
}
