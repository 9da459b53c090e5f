/*
 * Holds app-wide feature flags and prevention counters in one lazily created shared instance, and
 * exposes them with status texts for binding. Each flag or counter setter stores its value and
 * raises a change notification. Some of these setters then assign an empty string to a dependent
 * text property, whose setter ignores the value and only raises a notification, so bound views
 * re-read the getter. The text getters build their message on every read from the current flags
 * and counters.
 */
using Microsoft.Practices.Prism.ViewModel;
using System;

namespace talnenia.Infrastructure
{
    public class AppMessanger : NotificationObject
    {
        /// <summary>
        /// Lazy with a factory creates the single instance on the first read of Instance, and by
        /// default only one thread runs the factory.
        /// </summary>
        private static readonly Lazy<AppMessanger> __instance = new Lazy<AppMessanger>(() => new AppMessanger());

        private bool isLiveBoostExist;
        private bool isOptiCoreEnabled;
        private bool isPowerSenseEnabled;
        private bool isRamJetEnabled;
        private bool isAcceleWriteEnabled;
        private int lagsPrevented;
        private long fileFragmentsPrevented;

        public static AppMessanger Instance
        {
            get
            {
                return __instance.Value;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to obtain an object.
        /// </summary>
        private AppMessanger()
        {
        }

        public bool IsLiveBoostExist
        {
            get
            {
                return this.isLiveBoostExist;
            }
            set
            {
                this.isLiveBoostExist = value;
                this.RaisePropertyChanged(() => this.IsLiveBoostExist);
            }
        }

        public bool IsOptiCoreEnabled
        {
            get
            {
                return this.isOptiCoreEnabled;
            }
            set
            {
                this.isOptiCoreEnabled = value;
                this.RaisePropertyChanged(() => this.IsOptiCoreEnabled);
                this.CpuLagsPrevented = "";
                this.FileFragmentsPreventedInfo = "";
            }
        }

        public bool IsPowerSenseEnabled
        {
            get
            {
                return this.isPowerSenseEnabled;
            }
            set
            {
                this.isPowerSenseEnabled = value;
                this.RaisePropertyChanged(() => this.IsPowerSenseEnabled);
            }
        }

        public bool IsRamJetEnabled
        {
            get
            {
                return this.isRamJetEnabled;
            }
            set
            {
                this.isRamJetEnabled = value;
                this.RaisePropertyChanged(() => this.IsRamJetEnabled);
                // Assigning any string only triggers a change notification for RAMBoostInfo, whose
                // text depends on this flag.
                this.RAMBoostInfo = "";
            }
        }

        public bool IsAcceleWriteEnabled
        {
            get
            {
                return this.isAcceleWriteEnabled;
            }
            set
            {
                this.isAcceleWriteEnabled = value;
                this.RaisePropertyChanged(() => this.IsAcceleWriteEnabled);
            }
        }

        public int LagsPrevented
        {
            get
            {
                return this.lagsPrevented;
            }
            set
            {
                // Unlike the other setters, this one raises no notifications when the value is
                // unchanged.
                if (this.lagsPrevented != value)
                {
                    this.lagsPrevented = value;
                    this.RaisePropertyChanged(() => this.LagsPrevented);
                    // Refreshes the bound lag text; the assigned value is discarded.
                    this.CpuLagsPrevented = "";
                }
            }
        }

        public long FileFragmentsPrevented
        {
            get
            {
                return this.fileFragmentsPrevented;
            }
            set
            {
                this.fileFragmentsPrevented = value;
                this.RaisePropertyChanged(() => this.FileFragmentsPrevented);
                // Same refresh for the fragment text.
                this.FileFragmentsPreventedInfo = "";
            }
        }

        public string CpuLagsPrevented
        {
            get
            {
                // Both counter texts depend on IsOptiCoreEnabled: for example, enabled with
                // LagsPrevented 12 gives "12 CPU Lags Prevented Successfully", and disabled gives
                // the prompt regardless of the count.
                if (!this.IsOptiCoreEnabled)
                {
                    return "See what OptiCore has done for you.";
                }
                return this.LagsPrevented + " CPU Lags Prevented Successfully";
            }
            // The incoming value is ignored; this setter exists only to raise a notification so
            // bindings recompute the getter.
            set
            {
                this.RaisePropertyChanged(() => this.CpuLagsPrevented);
            }
        }

        public string FileFragmentsPreventedInfo
        {
            get
            {
                if (!this.IsOptiCoreEnabled)
                {
                    return "Check out what OptiCore is doing for you.";
                }
                return this.FileFragmentsPrevented + " File Fragments Prevented Successfully";
            }
            set
            {
                this.RaisePropertyChanged(() => this.FileFragmentsPreventedInfo);
            }
        }

        public string RAMBoostInfo
        {
            get
            {
                if (!this.IsRamJetEnabled)
                {
                    return "Check Now how much RAM you have.";
                }
                // When enabled, the text is empty.
                return "";
            }
            set
            {
                this.RaisePropertyChanged(() => this.RAMBoostInfo);
            }
        }
    }
}
