/*
 * Backs the live status panel: it reads processor, memory, drive and write-fragment figures from a
 * native governor and a tool controller, and pushes the user's on/off choices back to them. The
 * click handlers share one pattern. Each returns at once if IsBusy is set, then holds processorInfolock
 * while it makes the native call. Each then queues UpdateRealTimeStatus, which re-reads the
 * processor-balancing flag on the dispatcher afterwards. RetrieveProcessorInfo is the periodic
 * read path. It starts the governor if needed, and on a pass where the governor is already running
 * it fans out to ReadGovernorSettings, ReadRamJetValues and the per-processor counters. Values
 * shown as text are set through BeginInvoke at Background priority so bound properties change on
 * the UI thread.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDKModels;
using SM.LiveBoost.Interop;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace SM.LiveBoost {
    public partial class RealTimeStatusViewModel : NotificationObject {
        /// <summary>
        /// Raises the change notification only when the value really changes, so repeated toggles
        /// to the same state cause no rebinding.
        /// </summary>
        public Visibility AutoSwitchVisibility {
            get => _AutoSwitchVisibility;
            set {
                if (_AutoSwitchVisibility != value) {
                    _AutoSwitchVisibility = value;
                    this.RaisePropertyChanged(() => AutoSwitchVisibility);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void OnAppCloseEvent(string appClose) {
            // The string argument is ignored; closing only stops and disposes the status timer,
            // and a null timer means there is nothing to stop.
            if (lbTimer != null) {
                lbTimer.Stop();
                lbTimer.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private bool ApplyEntitlement() {
            // When not entitled, the governor is stopped and false is returned before any flag is
            // read, so the toggles keep their previous values.
            if (!EntitlementController.LiveBoost) {
                GovernorNativeMethods.StopGovernor();
                return false;
            }

            // Once entitled, the method returns true even if one of these reads throws; the
            // exception is only logged, and the flags read before it stay set.
            try {
                IsLoaded = true;
                IsOptiCore = GovernorNativeMethods.IsProBalanceEnabled();
                IsRamJet = GovernorNativeMethods.IsMemMechanicEnabled();
                IsPowerSense = GovernorNativeMethods.IsEnergyBoosterEnabled();

                UpdateRealTimeStatus();
            } catch (Exception ex) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void UpdateRealTimeStatus() {
            // The read is queued at Background priority, so it runs after the caller has released
            // processorInfolock, and it refreshes only IsOptiCore, not the other toggles.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => IsOptiCore = GovernorNativeMethods.IsProBalanceEnabled()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void OptiCoreClick() {
            try {
                // IsBusy is checked outside the lock, so a second click during a running change is
                // dropped rather than queued behind it.
                if (IsBusy) {
                    return;
                }

                IsBusy = true;
                lock (processorInfolock) {
                    // IsOptiCore already holds the new toggle state from the binding, and
                    // InvokeOptiCore sends that value to the governor.
                    InvokeOptiCore();
                    UpdateRealTimeStatus();
                }

                IsBusy = false;
            } catch (Exception e) {
                IsBusy = false;
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void InvokeOptiCore() {
            try {
                // Failures are logged here and not rethrown, so OptiCoreClick always goes on to
                // queue the status refresh.
                GovernorNativeMethods.SetProBalanceEnabled(IsOptiCore);
            } catch (Exception ex) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void PowerSenseClick() {
            try {
                if (IsBusy) {
                    return;
                }

                IsBusy = true;
                lock (processorInfolock) {
                    GovernorNativeMethods.SetEnergyBoosterEnabled(IsPowerSense);
                    // Turning the feature off also disengages the active profile, and it sets the
                    // selected index to -1. UpdatePowerSense reads -1 as "leave the selection
                    // alone", so the periodic read does not reselect a profile while the feature
                    // is off.
                    if (!IsPowerSense) {
                        GovernorNativeMethods.DisengageEnergyBoosterProfile();
                        PowerSenseListSelectedIndex = -1;
                    }
                    UpdateRealTimeStatus();
                }

                IsBusy = false;
            } catch (Exception e) {
                IsBusy = false;
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private PowerProfile GetCurrentPowerProfileName() {
            // A 255-character buffer is handed to the native call with its length, and the text
            // comes back up to the terminating null.
            var profileNameBuffer = new StringBuilder(255);
            try {
                // The profile ID, not the display name, is what PowerProfileManager looks up; the
                // name is only a fallback label.
                GovernorNativeMethods.GetCurrentPowerProfileID(out string profileID);
                GovernorNativeMethods.GetCurrentPowerProfileName(profileNameBuffer, 255);
                //cut off at the terminating null
                string profileName = profileNameBuffer.ToString();

                //get rid of everything in front of the '-'
                if (profileName.IndexOf('-') > 0) {
                    profileName = profileName.Substring(profileName.IndexOf('-') + 1).Trim();
                }

                var profile = PowerProfileManager.GetProfile(profileID);
                // PowerSenseMode is set to the native name only when the ID matches no known
                // profile. For a known profile, PowerSenseMode is not changed here.
                if (profile is null) {
                    PowerSenseMode = profileName;
                }

                return profile;
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private string GetEnergySaverIdlePowerProfile() {
            var name = new StringBuilder(255);
            try {
                // Cut at the terminating null as GetCurrentPowerProfileName does.
                GovernorNativeMethods.GetEnergySaverIdlePowerProfile(name, 255);
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }

            return name.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void SetPowerSense(int psIndex) {
            try {
                // An unknown index gives an empty profile name, and that empty name is what gets
                // engaged below.
                var profileName = PowerProfileManager.GetProfile(psIndex)?.DisplayName ?? "";
                var indexStr = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.PowerSenseIndex);
                // A missing or unparsable stored value leaves val at 0. So for any psIndex other
                // than 0, the index and the profile settings are written again.
                _ = int.TryParse(indexStr, out var val);
                if (val != psIndex) {
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.PowerSenseIndex, psIndex, true);
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.PowerSense, PowerProfileManager.GetSettings(), true);
                }

                // When the feature is off, the choice is still saved above, but nothing is engaged
                // and the mode label is cleared.
                if (!IsPowerSense) {
                    UpdatePowerProfileModes("");
                    return;
                }

                // The profile is engaged and the label updated only when enabling the booster
                // reports success.
                if (GovernorNativeMethods.SetEnergyBoosterEnabled(true)) {
                    GovernorNativeMethods.EngageEnergyBoosterProfile(profileName);
                    UpdatePowerProfileModes(profileName);
                }
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void ConfigRamJetClick() {
            try {
                if (IsBusy) {
                    return;
                }

                IsBusy = true;
                lock (processorInfolock) {
                    // Same busy guard and lock pattern as OptiCoreClick; IsRamJet carries the new
                    // toggle state into the governor.
                    InvokeRamJet();
                    UpdateRealTimeStatus();
                }

                IsBusy = false;
            } catch (Exception e) {
                IsBusy = false;
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void InvokeRamJet() {
            try {
                GovernorNativeMethods.SetMemMechanicEnabled(IsRamJet);
            } catch (Exception ex) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void ConfigAcceleWriteClick() {
            try {
                // Without the driver, the click only raises the install prompt;
                // AcceleWriteInstallClick then installs it and applies the change.
                if (!isAcceleWriteDriverInstalled) {
                    ShowAcceleWriteMessage = true;
                } else {
                    UpdateAcceleWrite();
                }
            } catch (Exception ex) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void AcceleWriteInstallClick() {
            try {
                // The prompt is hidden first so it closes even if the install throws.
                ShowAcceleWriteMessage = false;

                InstallAcceleWriteDriver();
                UpdateAcceleWrite();
            } catch (Exception ex) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void UpdateAcceleWrite() {
            try {
                // Uses the same IsBusy guard, so an install click that arrives during another
                // toggle's change skips applying the write setting.
                if (IsBusy) {
                    return;
                }

                IsBusy = true;
                lock (processorInfolock) {
                    EnableDisableAcceleWrite();
                    UpdateRealTimeStatus();
                }

                IsBusy = false;
            } catch (Exception e) {
                IsBusy = false;
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void AutoSwitchDisplayClick() {
            // The bool flag and the Visibility are kept in step: true maps to Visible and false to
            // Collapsed, never Hidden.
            IsAutoSwitchVisible = !IsAutoSwitchVisible;
            if (IsAutoSwitchVisible) {
                AutoSwitchVisibility = Visibility.Visible;
            } else {
                AutoSwitchVisibility = Visibility.Collapsed;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayManagePowerSenseClick() {
            // Navigation is done by publishing the menu number on the shared event, not by
            // switching views directly.
            eventAggregator.GetEvent<talnenia.Infrastructure.MenuSelectedEvent>().Publish((int)talnenia.Infrastructure.MenuType.ManagePowerSense);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisplayRealTimeStatusClick() {
            eventAggregator.GetEvent<talnenia.Infrastructure.MenuSelectedEvent>().Publish((int)talnenia.Infrastructure.MenuType.Performance);
        }

        /// <summary>
        /// Starts Collapsed, so the auto-switch section is hidden until the first toggle click.
        /// </summary>
        private Visibility _AutoSwitchVisibility = Visibility.Collapsed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void RetrieveProcessorInfo() {
            // These are declared outside the loop, so cpuAdmin keeps its last value from the
            // previous processor until the native call overwrites it. powerIndex stays 0 for every
            // call.
            var present = false;
            uint powerIndex = 0;
            uint cpuIDOrMask = 0;
            uint cpuAdmin = 0;
            uint cpuAdmin2 = 0;
            uint cpuAdmin3 = 0;

            try {
                // The write-fragment figures are refreshed on every pass, even when the governor
                // is not running.
                ReadAcceleWriteInfo();

                bool detected = GovernorNativeMethods.IsGovernorRunning();
                // A governor that is not running is started, but nothing else is read on this
                // pass; the readings resume on the next call once the check succeeds.
                if (!detected) {
                    StartGovernor();
                }

                if (detected) {
                    double cpuBusy = 0;

                    ReadGovernorSettings();

                    ReadRamJetValues();

                    // Slots up to Environment.ProcessorCount get real counters. Any further slots
                    // up to cpuNoOfLogicalProc copy an earlier slot.
                    for (var i = 0; i < cpuNoOfLogicalProc; i++) {
                        if (i < Environment.ProcessorCount) {
                            cpuIDOrMask = (uint)i;
                            GovernorNativeMethods.RetrieveCPUCountersEx(powerIndex, cpuIDOrMask, ref cpuAdmin, ref cpuAdmin2, ref cpuAdmin3, ref present);
                            // The maximum is raised to the current value when the current value is
                            // higher, so the busy percentage is capped at 100.
                            if (cpuAdmin2 > cpuAdmin) {
                                cpuAdmin = cpuAdmin2;
                            }

                            // Counters are divided by 1000 and rounded to two places. Example:
                            // 3600 and 2400 give a max of 3.6 and a current of 2.4, and the label
                            // reads "2.4 / 3.6".
                            MaxFrequency = Math.Round(cpuAdmin / 1000.0, 2);
                            CurrentFrequency = Math.Round(cpuAdmin2 / 1000.0, 2);
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => CurrentSpeedGraphLabel = string.Concat(CurrentFrequency, " / ", MaxFrequency)));

                            // Per-processor load is applied only in the range 1 to 100, so a zero
                            // or out-of-range reading leaves the square's previous value.
                            if (i < CPUShapes.Count && (cpuAdmin3 > 0 && cpuAdmin3 <= 100)) {
                                CPUShapes[i].Percent = cpuAdmin3;
                            }

                            // Example: round(2400 × 100 / 3600) = 67. With a zero maximum the
                            // result is NaN or infinity, so the range check below leaves the graph
                            // point unchanged.
                            cpuBusy = Math.Round((double)(cpuAdmin2 * 100) / cpuAdmin);
                            if (cpuBusy > 0 && cpuBusy <= 100) {
                                CurrentSpeedGraphPoints = Convert.ToInt32(cpuBusy);
                            }
                        } else {
                            // Example: with 4 reported processors, slot 5 mirrors slot 1.
                            var fakeIndex = i % Environment.ProcessorCount;
                            if (i < CPUShapes.Count && fakeIndex < CPUShapes.Count) {
                                CPUShapes[i].Percent = CPUShapes[fakeIndex].Percent;
                            }
                        }
                    }
                }
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        /// <summary>
        /// gets the processor name we are running
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        private void GetProcessorName() {
            try {
                var searcher = new System.Management.ManagementObjectSearcher(ControllerConstants.SearchCPU);
                foreach (System.Management.ManagementObject info in searcher.Get()) {
                    // Each result overwrites the previous one, so on a machine with several
                    // processor entries the last one is shown.
                    ProcessorName = info[ControllerConstants.CPUName].ToString();
                }
            } catch {
                // If the management query throws, the name falls back to the value of an
                // environment variable instead.
                ProcessorName = Environment.GetEnvironmentVariable(ControllerConstants.NumberOf);
            }
        }

        /// <summary>
        /// determine the width of the CPU rectangle
        ///  total width of UI element / number of CPUs
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculateCPUWidth() {
            // Reset to 0 first so a processor count of zero or less shows no width rather than a
            // stale one.
            CPUWidth = 0;
            if (cpuNoOfLogicalProc > 0) {
                // Example: with 8 processors each bar gets 240 / 8 = 30.
                CPUWidth = 240 / cpuNoOfLogicalProc;
            }
        }

        /// <summary>
        /// create the squares 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateBitmapSquares() {
            CPUShapes.Clear();
            // Builds Rows × Columns squares in row-major order, so a square's index is y × Columns + x.
            Enumerable.Range(0, Rows).SelectMany(GetBitmapRow).ToList().ForEach(CPUShapes.Add);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void ReadRamJetValues() {
            try {
                var memoryStatus = new MEMORYSTATUSEX();
                // If the native memory query fails, nothing is changed, including the recovered
                // counter.
                if (!GovernorNativeMethods.GlobalMemoryStatusEx(memoryStatus)) {
                    return;
                }

                // 1073741824 bytes is one binary gigabyte. Example: 17179869184 bytes shows as 16.
                const ulong AdjustToGB = 1073741824;
                TotalMemory = Math.Round((double)memoryStatus.totalPhysicalMemoryBytes / AdjustToGB, 2);
                CurrentMemory = Math.Round((double)memoryStatus.availablePhysicalMemoryBytes / AdjustToGB, 2);
                CachedMemory = Math.Round((double)memoryStatus.totalPageFileBytes / AdjustToGB, 2);
                FreeMemory = Math.Round((double)memoryStatus.availablePageFileBytes / AdjustToGB, 2);

                // The counter is copied into MemoryRecovered unchanged, with no unit conversion.
                ulong gBRecovered = 0;
                GovernorNativeMethods.get_GvrCounters_MemMech_TotalMegabytesToday(ref gBRecovered);
                MemoryRecovered = gBRecovered;
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void GetDriveInfo() {
            try {
                // The list is built in a local and assigned once, so if reading any drive throws,
                // DriveList keeps its previous text.
                var driveList = "";
                foreach (System.IO.DriveInfo di in System.IO.DriveInfo.GetDrives()) {
                    // Only fixed drives are listed; each is formatted with its volume label and
                    // root name.
                    if (di.DriveType == System.IO.DriveType.Fixed) {
                        driveList += string.Format(ControllerConstants.DriveInfo, di.VolumeLabel, di.Name);
                    }
                }

                DriveList = driveList;
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void ReadGovernorSettings() {
            try {
                // UpdatePowerSense runs first. Each step has its own catch, so a failure in the
                // profile read does not stop the lag counters from being read.
                UpdatePowerSense();

                ReadCPULagPrevented();
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void UpdatePowerSense() {
            try {
                // -1 is the selection PowerSenseClick sets when the feature is turned off, and it
                // keeps the periodic read from replacing it.
                if (PowerSenseListSelectedIndex == -1) {
                    return;
                }

                var currentPowerProfile = GetCurrentPowerProfileName();
                // If the current profile cannot be matched or read, the selection falls back to
                // index 0.
                PowerSenseListSelectedIndex = currentPowerProfile?.Index ?? 0;
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        /// <summary>
        /// determine if Cpu Lag Prevention is installed and active
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void ReadCPULagPrevented() {
            try {
                ulong gBRecovered = 0;
                GovernorNativeMethods.get_GvrCounters_ProBalance_TotalRestraints(ref gBRecovered);
                // The 64-bit counter is narrowed to int before display. The text uses group
                // separators from the current culture, for example 12345 shows as "12,345" under
                // en-US.
                LagsPrevented = (int)gBRecovered;
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => TotalLagsPrevented = $"{(int)LagsPrevented:N0}"));

                var response = 0;
                var mem = 0;
                var process = 0;

                var time = new System.Runtime.InteropServices.ComTypes.FILETIME();
                // Only the responsiveness and memory figures are taken from this call.
                GovernorNativeMethods.GetLastSystemMetrics(ref response, ref mem, ref process, ref time);
                Responsiveness = response;
                MemoryGraphPoints = mem;
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }

        /// <summary>
        /// Initiates the AcceleWrite read to get the information for the interface
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        private void ReadAcceleWriteInfo() {
            try {
                // A missing tool controller gives null, and the method returns before touching any
                // figure.
                var toolResult = (AcceleWriteToolResult)acceleWriteMemberModel?.PerformAction(talnenia.SDK.Interop.ActionEnum.GetCurrentStatus, ProfileEnum.AcceleWrite.ToString(), false);
                if (toolResult is null) {
                    return;
                }

                // Each count is applied only when the result carries it, so absent values keep the
                // previous display.
                if (toolResult.FragmentsPreventedSinceReset.HasValue) {
                    AcceleWritePreventedSinceReset = toolResult.FragmentsPreventedSinceReset.Value;

                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => TotalFragmentsPreventedSinceReset = $"{(int)AcceleWritePreventedSinceReset:N0}"));
                }

                if (toolResult.FragmentsPreventedSinceInstall.HasValue) {
                    AcceleWritePreventedSinceInstall = toolResult.FragmentsPreventedSinceInstall.Value;

                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => UpdateStats()));
                }

                bool isActive = toolResult.Items.Any(t => t.ProblemID == AcceleWriteProblems.Active);
                // The status can switch the toggle on but never off here, so a user-set true is
                // not cleared by the periodic read.
                if (!IsAcceleWrite) {
                    IsAcceleWrite = isActive;
                }

                if (toolResult.IsDriverInstalled.HasValue) {
                    // The driver flag changes only when reported. Until then,
                    // ConfigAcceleWriteClick uses whatever value it last held.
                    isAcceleWriteDriverInstalled = toolResult.IsDriverInstalled.Value;
                }
            } catch (Exception e) {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e);
            }
        }
    }
}
