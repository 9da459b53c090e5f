/*
 * The members of the real-time status view model that its other parts use and none declares: the
 * backing fields of their properties, the busy flag of the switches, the texts the status view
 * shows, and the steps Initialize, PreparePowerSenseList, ReadAcceleWriteInfo and
 * UpdatePowerProfileModes queue on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SM.LiveBoost.Interop;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.LiveBoost
{
    public partial class RealTimeStatusViewModel : NotificationObject
    {
        private double _CachedMemory, _FreeMemory, _FrequencyPercentage, _MaxFrequency, _CurrentFrequency, _CurrentMemory, _TotalMemory;
        private bool _IsOptiCore, _IsPowerSense, _IsRamJet, _IsAcceleWrite, _IsAutoSwitchVisible, _PeakPerformance, _IsDetailVisible, _IsAutoSwitchPowerSense;
        private bool showAcceleWriteMessage;
        private ulong _MemoryRecovered;
        private long _AcceleWritePreventedSinceReset, _AcceleWritePreventedSinceInstall;
        private string _AcceleWritePreventedSinceResetTxt, _AcceleWritePreventedSinceInstallTxt, _DriveList, _FrequencyTxt, _RuntimeStatus, _PowerSenseMode, _ProcessorName;
        private string _CurrentSpeedGraphLabel, _TotalLagsPrevented, _TotalFragmentsPreventedSinceReset, _PowerSenseToolTip;
        private List<string> _PowerSenseList;
        private int _PowerSenseListSelectedIndex, _IdleSecondsSelectedValue, _LagsPrevented, _CurrentSpeedGraphPoints, _MemoryGraphPoints, _Responsiveness;

        /// <summary>
        /// Set while a switch's change is being applied; the click handlers drop a click that comes
        /// meanwhile.
        /// </summary>
        private bool IsBusy;

        /// <summary>
        /// Stopped and restarted around each power-profile selection; nothing creates it here.
        /// </summary>
        private System.Timers.Timer KnockOffTimer;

        /// <summary>True once the Live Boost entitlement has let the switches be read.</summary>
        public bool IsLoaded { get; private set; }

        public int TotalNoOfCpuCoresClicked { get; set; }

        public int TotalNoOfLogicalCoresClicked { get; set; }

        public int Proc1Activity { get; set; }

        public string CurrentSpeedGraphLabel
        {
            get => _CurrentSpeedGraphLabel;
            set { _CurrentSpeedGraphLabel = value; RaisePropertyChanged(() => CurrentSpeedGraphLabel); }
        }

        public string TotalLagsPrevented
        {
            get => _TotalLagsPrevented;
            set { _TotalLagsPrevented = value; RaisePropertyChanged(() => TotalLagsPrevented); }
        }

        public string TotalFragmentsPreventedSinceReset
        {
            get => _TotalFragmentsPreventedSinceReset;
            set { _TotalFragmentsPreventedSinceReset = value; RaisePropertyChanged(() => TotalFragmentsPreventedSinceReset); }
        }

        /// <summary>Each power profile with the programs that engage it, one line each.</summary>
        public string PowerSenseToolTip
        {
            get => _PowerSenseToolTip;
            set { _PowerSenseToolTip = value; RaisePropertyChanged(() => PowerSenseToolTip); }
        }

        /// <summary>
        /// Lays the processor squares out in one row, one per logical processor, as CalculateCPUWidth
        /// sizes them and RetrieveProcessorInfo indexes them.
        /// </summary>
        private void SetProcessorActivity()
        {
            Columns = cpuNoOfLogicalProc;
            SetCPUUsageGridSource();
        }

        /// <summary>Refreshes the status texts from the values just read.</summary>
        private void UpdateStats()
        {
            SetHyperThreadingMessage();
            SetIndicatorStatus();
            SetProcessorStatusMessage();
            SetLagsPreventedMessage();
            SetAccleWritePreventedMessage();
            SetAccleWriteTotalPreventedMessage();
        }

        /// <summary>
        /// Puts the None choice first in the profile list, so list positions match the profiles'
        /// indexes (from 1) and 0 stays automatic switching.
        /// </summary>
        private void OnPreparingPowerSenseList()
        {
            AddManagePowerSenseNoneText();
        }

        /// <summary>
        /// Ends a profile left engaged while PowerSense is off, as turning PowerSense off does.
        /// </summary>
        private void EndGamerMode()
        {
            try
            {
                if (!IsPowerSense)
                {
                    GovernorNativeMethods.DisengageEnergyBoosterProfile();
                }
            }
            catch (Exception e)
            {
                talnenia.SDKModels.Logging.Log(talnenia.Common.CommonUtil.GetCurrentMethodName(), e);
            }
        }

        /// <summary>Lists each profile with the summary of its programs (slot 0 of its game list).</summary>
        private void UpdatePowerSenseToolTip()
        {
            PowerSenseToolTip = string.Join(Environment.NewLine, gameListDictionary.Select(g => g.Key + ": " + g.Value[0]));
        }

        /// <summary>Shows a profile as not engaged.</summary>
        private void Disable_Buttons(PowerProfile profile)
        {
            profile.Status = talnenia.Resources.Resources.Resources.LB_MPS_CurrentlyInactive;
        }

        /// <summary>Shows the profile the energy booster has engaged.</summary>
        private void ToggleForEnergyBoosterMode(PowerProfile profile)
        {
            profile.Status = talnenia.Resources.Resources.Resources.LB_MPS_CurrentlyActive;
        }
    }
}
