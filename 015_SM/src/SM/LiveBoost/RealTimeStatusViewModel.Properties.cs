/*
 * Publishes memory figures, drive activity and optimizer switches to a WPF view through
 * NotificationObject change notifications, and copies each optimizer toggle onto AppMessanger so
 * that model holds the same state. A power profile choice flows through
 * PowerSenseListSelectedIndex: index 0 turns automatic switching on, -1 (PowerSense off) selects
 * nothing, and any higher index selects that profile through PowerProfileManager and
 * SetPowerSense. Idle timeout and peak performance calls go to GovernorNativeMethods inside
 * handlers that log failures instead of throwing them. The peak performance choice is saved to
 * user settings only after StartGovernor has read or stored the saved one (obStatusChanged).
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDKModels;
using SM.LiveBoost.Interop;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.LiveBoost
{
    public partial class RealTimeStatusViewModel : NotificationObject
    {
        public double CachedMemory
        {
            get { return _CachedMemory; }
            set
            {
                // The equality guard keeps bindings from being notified when an identical value is
                // assigned; the comparison on double is exact.
                if (_CachedMemory != value)
                {
                    _CachedMemory = value;
                    RaisePropertyChanged(() => CachedMemory);
                }
            }
        }

        public double FreeMemory
        {
            get { return _FreeMemory; }
            set
            {
                if (_FreeMemory != value)
                {
                    _FreeMemory = value;
                    RaisePropertyChanged(() => FreeMemory);
                }
            }
        }

        public bool IsOptiCore
        {
            get { return _IsOptiCore; }
            set
            {
                if (_IsOptiCore != value)
                {
                    _IsOptiCore = value;
                    RaisePropertyChanged(() => IsOptiCore);
                    // AppMessanger is updated only after the local notification and only on a
                    // real change, so assigning the current value again leaves AppMessanger
                    // untouched.
                    msgClient.IsOptiCoreEnabled = value;
                }
            }
        }

        public bool IsPowerSense
        {
            get { return _IsPowerSense; }
            set
            {
                if (_IsPowerSense != value)
                {
                    _IsPowerSense = value;
                    RaisePropertyChanged(() => IsPowerSense);
                    msgClient.IsPowerSenseEnabled = value;
                }
            }
        }

        public bool IsRamJet
        {
            get { return _IsRamJet; }
            set
            {
                if (_IsRamJet != value)
                {
                    _IsRamJet = value;
                    RaisePropertyChanged(() => IsRamJet);
                    msgClient.IsRamJetEnabled = value;
                }
            }
        }

        public bool IsAcceleWrite
        {
            get { return _IsAcceleWrite; }
            set
            {
                if (_IsAcceleWrite != value)
                {
                    _IsAcceleWrite = value;
                    RaisePropertyChanged(() => IsAcceleWrite);
                    msgClient.IsAcceleWriteEnabled = value;
                }
            }
        }

        public bool IsAutoSwitchVisible
        {
            get { return _IsAutoSwitchVisible; }
            set
            {
                if (_IsAutoSwitchVisible != value)
                {
                    _IsAutoSwitchVisible = value;
                    RaisePropertyChanged(() => IsAutoSwitchVisible);
                }
            }
        }

        public ulong MemoryRecovered
        {
            get { return _MemoryRecovered; }
            set
            {
                if (_MemoryRecovered != value)
                {
                    _MemoryRecovered = value;
                    RaisePropertyChanged(() => MemoryRecovered);
                }
            }
        }

        /// <summary>
        /// This setter has no equality guard, so every assignment notifies and overwrites
        /// msgClient.FileFragmentsPrevented.
        /// </summary>
        public long AcceleWritePreventedSinceReset
        {
            get { return _AcceleWritePreventedSinceReset; }
            set
            {
                _AcceleWritePreventedSinceReset = value;
                RaisePropertyChanged(() => AcceleWritePreventedSinceReset);
                msgClient.FileFragmentsPrevented = value;
            }
        }

        public string AcceleWritePreventedSinceResetTxt
        {
            get { return _AcceleWritePreventedSinceResetTxt; }
            set
            {
                _AcceleWritePreventedSinceResetTxt = value;
                RaisePropertyChanged(() => AcceleWritePreventedSinceResetTxt);
            }
        }

        public long AcceleWritePreventedSinceInstall
        {
            get { return _AcceleWritePreventedSinceInstall; }
            set
            {
                _AcceleWritePreventedSinceInstall = value;
                RaisePropertyChanged(() => AcceleWritePreventedSinceInstall);
                // The since-reset setter writes the same AppMessanger field, so it holds
                // whichever of the two counters was assigned last.
                msgClient.FileFragmentsPrevented = value;
            }
        }

        public string AcceleWritePreventedSinceInstallTxt
        {
            get { return _AcceleWritePreventedSinceInstallTxt; }
            set
            {
                _AcceleWritePreventedSinceInstallTxt = value;
                RaisePropertyChanged(() => AcceleWritePreventedSinceInstallTxt);
            }
        }

        public string DriveList
        {
            get { return _DriveList; }
            set
            {
                if (_DriveList != value)
                {
                    _DriveList = value;
                    RaisePropertyChanged(() => DriveList);
                }
            }
        }

        public List<string> PowerSenseList
        {
            get { return _PowerSenseList; }
            set
            {
                // The comparison is by reference: a new list with the same items still notifies,
                // while changes made inside the current list raise nothing.
                if (_PowerSenseList != value)
                {
                    _PowerSenseList = value;
                    RaisePropertyChanged(() => PowerSenseList);
                }
            }
        }

        public int PowerSenseListSelectedIndex
        {
            get { return _PowerSenseListSelectedIndex; }
            set
            {
                // KnockOffTimer is stopped before the change and started afterwards whenever it is
                // not null, even when the value is unchanged or the timer was not running before.
                KnockOffTimer?.Stop();
                if (_PowerSenseListSelectedIndex != value)
                {
                    // The raw value passed the guard, but the stored index is clamped. -1 (no
                    // selection, set when PowerSense is turned off) is kept; other negative or
                    // too-large values become 0, meaning automatic switching. For example, with
                    // four entries, 7 is stored as 0. PowerSenseList is read only when value is
                    // above 0.
                    _PowerSenseListSelectedIndex = value == -1 || (value > 0 && value < PowerSenseList.Count) ? value : 0;
                    RaisePropertyChanged(() => PowerSenseListSelectedIndex);

                    // IsAutoSwitchPowerSense acts only on a change, so the controller is not
                    // called again if automatic switching is already on. Picking a specific
                    // profile here does not turn automatic switching off.
                    if (_PowerSenseListSelectedIndex == 0)
                    {
                        IsAutoSwitchPowerSense = true;
                    }
                    else if (_PowerSenseListSelectedIndex > 0)
                    {
                        // PowerSenseProfileNames is read with the list's index, so it must have at least
                        // as many entries as PowerSenseList and in the same order.
                        PowerSenseMode = PowerSenseProfileNames[_PowerSenseListSelectedIndex];
                        this.PowerProfileManager.SelectProfile(_PowerSenseListSelectedIndex);
                        SetPowerSense(_PowerSenseListSelectedIndex);
                    }
                }
                KnockOffTimer?.Start();
            }
        }

        public int IdleSecondsSelectedValue
        {
            get { return _IdleSecondsSelectedValue; }
            set
            {
                // Only the value is stored and announced; the booster controller's timeout is set
                // only through SetEnergySaverIdelTimeOut.
                if (_IdleSecondsSelectedValue != value)
                {
                    _IdleSecondsSelectedValue = value;
                    RaisePropertyChanged(() => IdleSecondsSelectedValue);
                }
            }
        }

        /// <summary>
        /// Converts seconds to milliseconds, so 30 becomes 30000. The int product wraps above
        /// 2147483 seconds. HandleProcessCorruptedStateExceptions together with SecurityCritical
        /// lets the catch block in .NET Framework 4.x also receive corrupted-state exceptions such
        /// as access violations, so these are logged too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        void SetEnergySaverIdelTimeOut(int idleSeconds)
        {
            try
            {
                GovernorNativeMethods.SetEnergySaverIdleTimeoutMS(idleSeconds * 1000);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        public bool PeakPerformance
        {
            get { return _PeakPerformance; }
            set
            {
                if (_PeakPerformance != value)
                {
                    try
                    {
                        // The field is set and announced before the save and the controller call.
                        // If the insert throws, the error is logged, SetPeakPerformance is
                        // skipped, and the field keeps the new value.
                        _PeakPerformance = value;
                        RaisePropertyChanged(() => PeakPerformance);
                        // While the settings table is not ready, the choice still reaches the
                        // controller but is not stored. value.ToString() saves "True" or "False".
                        if (obStatusChanged)
                        {
                            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                                ControllerConstants.PeakPerformance, value.ToString(), true);
                        }
                        
                        SetPeakPerformance(value);
                    }
                    catch (Exception ex)
                    {
                        Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SecurityCritical]
        [HandleProcessCorruptedStateExceptions]
        void SetPeakPerformance(bool peakPerformance)
        {
            try
            {
                // A direct call also refreshes the view. A call through the PeakPerformance setter
                // notifies bindings a second time.
                RaisePropertyChanged(() => PeakPerformance);
                GovernorNativeMethods.SetEnergyBoosterEnabled(peakPerformance);
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        public bool IsDetailVisible
        {
            get { return _IsDetailVisible; }
            set
            {
                if (_IsDetailVisible != value)
                {
                    _IsDetailVisible = value;
                    RaisePropertyChanged(() => IsDetailVisible);
                }
            }
        }

        public bool IsAutoSwitchPowerSense
        {
            get { return _IsAutoSwitchPowerSense; }
            set
            {
                if (_IsAutoSwitchPowerSense != value)
                {
                    _IsAutoSwitchPowerSense = value;
                    RaisePropertyChanged(() => IsAutoSwitchPowerSense);
                    // Every change, from the view or from PowerSenseListSelectedIndex, goes
                    // straight to SetEnergySaverEnabled. Setting false here turns the controller's
                    // energy saver off.
                    GovernorNativeMethods.SetEnergySaverEnabled(value);
                }
            }
        }


    }
}
