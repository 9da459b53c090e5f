/*
 * Turns the boost flags, counters and frequencies on this view model into localized display
 * strings and a status label, and switches power-profile details between shown and hidden. Each
 * Set… method reads existing properties and writes one text property, so it must run after the
 * values it formats are set. Bound views learn of changes through Prism's NotificationObject base.
 */
namespace SM.LiveBoost
{
    using talnenia;
    using talnenia.Common;
    using talnenia.Resources;
    using talnenia.Resources.Resources;
    using talnenia.SDKModels;
    using Microsoft.Practices.Prism.Logging;
    using Microsoft.Practices.Prism.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Management;
    using System.Runtime.ExceptionServices;
    using System.Security;
    using System.Windows;

    public partial class RealTimeStatusViewModel : NotificationObject
    {
        /// <summary>
        /// The setter raises PropertyChanged only when the value differs, so assigning the same
        /// value again does not notify bound views.
        /// </summary>
        public bool ShowAcceleWriteMessage
        {
            get
            {
                return this.showAcceleWriteMessage;
            }

            set
            {
                if (this.showAcceleWriteMessage != value)
                {
                    this.showAcceleWriteMessage = value;
                    base.RaisePropertyChanged(() => this.ShowAcceleWriteMessage);
                }
            }
        }

        public string EnableCPUOptimizerText
        {
            get
            {
                // LCID 0x411 is Japanese, where the feature name comes before the Enable word
                // ("{1} {0}"). Other cultures get Enable followed by the name. The culture is read
                // on every get, and no change event is raised for this property.
                if (CultureManager.UICulture.LCID == 0x411)
                {
                    return string.Format("{1} {0}", talnenia.Resources.Resources.Resources.LB_OptiCore, talnenia.Resources.Resources.Resources.GeneralProperty_Enable);
                }
                return string.Format("{0} {1}", talnenia.Resources.Resources.Resources.GeneralProperty_Enable, talnenia.Resources.Resources.Resources.LB_OptiCore);
            }
        }

        public string EnableRAMReleaserText
        {
            get
            {
                // Uses the same culture rule as the CPU label, applied to LB_RAMJet.
                if (CultureManager.UICulture.LCID == 0x411)
                {
                    return string.Format("{1} {0}", talnenia.Resources.Resources.Resources.LB_RAMJet, talnenia.Resources.Resources.Resources.GeneralProperty_Enable);
                }
                return string.Format("{0} {1}", talnenia.Resources.Resources.Resources.GeneralProperty_Enable, talnenia.Resources.Resources.Resources.LB_RAMJet);
            }
        }

        public string EnableAcceleWriteText
        {
            get
            {
                // Uses the same culture rule, applied to LB_AcceleWrite.
                if (CultureManager.UICulture.LCID == 0x411)
                {
                    return string.Format("{1} {0}", talnenia.Resources.Resources.Resources.LB_AcceleWrite, talnenia.Resources.Resources.Resources.GeneralProperty_Enable);
                }
                return string.Format("{0} {1}", talnenia.Resources.Resources.Resources.GeneralProperty_Enable, talnenia.Resources.Resources.Resources.LB_AcceleWrite);
            }
        }

        /// <summary>
        /// These attributes let the catch block below receive corrupted-state exceptions, which
        /// .NET 4 otherwise does not deliver to managed catch blocks.
        /// </summary>
        [SecurityCritical, HandleProcessCorruptedStateExceptions]
        private void DetailDisplayClick()
        {
            try
            {
                // The flag flips first so every profile gets the new state; if details were
                // hidden, this click makes them Visible.
                this.IsDetailVisible = !this.IsDetailVisible;
                // The same profile objects are copied into a new collection, and that collection
                // replaces ManagePowerSenseModeList.
                ObservableCollection<PowerProfile> list = new ObservableCollection<PowerProfile>();
                foreach (PowerProfile profile in this.ManagePowerSenseModeList)
                {
                    if (this.IsDetailVisible)
                    {
                        profile.DetailVisibility = Visibility.Visible;
                    }
                    else
                    {
                        profile.DetailVisibility = Visibility.Collapsed;
                    }
                    list.Add(profile);
                }
                this.ManagePowerSenseModeList = list;
            }
            catch (Exception exception)
            {
                // Failures are logged at low priority and swallowed, and the flag may already have
                // flipped.
                talnenia.SDKModels.Logging.Log(CommonUtil.GetCurrentMethodName(), exception, Category.Exception, Priority.Low, true);
            }
        }

        private void SetCPUUsageGridSource()
        {
            CreateBitmapSquares();
        }

        private void SetHyperThreadingMessage()
        {
            NumberOfCoresTxt = string.Format(talnenia.Resources.Resources.Resources.CoreUsage_Template_cores_available, NumberOfCores, NumberOfCores);
        }

        private void SetIndicatorStatus()
        {
            // OptiCore is checked first: when it is off, the status is Off whatever the other
            // flags are. The last branch is reached only when OptiCore is on and at least one
            // other feature is off, for example OptiCore and RamJet on with PowerSense off gives
            // partial ON.
            if (!IsOptiCore)
            {
                RuntimeStatus = talnenia.Resources.Resources.Resources.LB_RealTimeBoostingOff;
            }
            else if (IsOptiCore && IsRamJet && IsPowerSense && IsAcceleWrite)
            {
                RuntimeStatus = talnenia.Resources.Resources.Resources.LB_RealTimeBoostingON;
            }
            else if (IsOptiCore || IsRamJet || IsPowerSense || IsAcceleWrite)
            {
                RuntimeStatus = talnenia.Resources.Resources.Resources.LB_RealTimeBoostingPartialON;
            }
        }

        private void SetProcessorStatusMessage()
        {
            FrequencyTxt = string.Format(talnenia.Resources.Resources.Resources.CPUSpeed_Template_GHZ_frequency, CurrentFrequency, MaxFrequency);
        }

        private IEnumerable<Shape> GetBitmapRow(int y)
        {
            // This query is deferred and yields one Shape per column for row y; with Columns 4 and
            // y 2 it gives (2,0) through (2,3). Each enumeration creates new Shape objects.
            return from x in Enumerable.Range(0, this.Columns) select new Shape { Row = y, Column = x };
        }

        private void SetLagsPreventedMessage()
        {
            LagsPreventedTxt = string.Format(talnenia.Resources.Resources.Resources.CoreUsage_Template_lags_prevented, LagsPrevented);
        }

        private void SetAccleWritePreventedMessage()
        {
            AcceleWritePreventedSinceResetTxt = string.Format(talnenia.Resources.Resources.Resources.RealTimeStatus_Template_Prevented_since_last, AcceleWritePreventedSinceReset);
        }

        private void SetAccleWriteTotalPreventedMessage()
        {
            // The template gets the lifetime count in slot 0 and the application name in slot 1.
            AcceleWritePreventedSinceInstallTxt = string.Format(talnenia.Resources.Resources.Resources.RealTimeStatus_Template_total_prevented, AcceleWritePreventedSinceInstall, AppProperties.ApplicationName);
        }

        private void AddManagePowerSenseNoneText()
        {
            // Inserting at index 0 puts the None choice first, and each call adds another entry.
            PowerSenseList.Insert(0, talnenia.Resources.Resources.Resources.LB_Config_PowerSense_None);
        }
    }
}
