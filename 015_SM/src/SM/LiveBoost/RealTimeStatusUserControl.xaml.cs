/*
 * A shared, MEF-exported view model holding the live status values that the status screen binds
 * to. Every setter compares the new value with its backing field and raises PropertyChanged only
 * on a real change, so bound controls refresh only when something differs. UpdatePowerProfileModes
 * walks the profile list on the calling thread, resetting each font weight and bolding the profile
 * whose display name matches. It queues the per-profile button work onto the UI dispatcher, where
 * it runs after the loop ends. LagsPrevented is the one value that is also copied into
 * AppMessanger, whose lag text the other screens show.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Runtime.Serialization.Json;
using Microsoft.Practices.Prism.Logging;
using System.Windows.Shapes;

namespace SM.LiveBoost
{
    public partial class RealTimeStatusViewModel : NotificationObject
    {
        private int _NumberOfCores;
        private string _NumberOfCoresTxt;
        private string _LagsPreventedTxt;
        private int _TabSelectedIndex;
        /// <summary>
        /// Rows and Columns start at 1 rather than 0, so a binding reads a one-by-one layout before
        /// the first update sets them.
        /// </summary>
        private int _Rows = 1;
        private int _Columns = 1;
        private int _CPUWidth;

        public PowerProfileManager PowerProfileManager { get; set; }

        public ObservableCollection<PowerProfile> ManagePowerSenseModeList { get; set; }

        /// <summary>
        /// Matching uses string.Equals, which is ordinal and case-sensitive, and a null argument
        /// matches nothing. For profiles A, B and C with "B" passed, A and C end Normal and B ends
        /// Bold. All three get Disable_Buttons queued, and B also gets ToggleForEnergyBoosterMode.
        /// </summary>
        private void UpdatePowerProfileModes(string energyBoosterProfile)
        {
            try
            {
                // Adding or removing items while this loop runs makes MoveNext throw
                // InvalidOperationException, which the catch below logs. Changing a property on an
                // item does not count as such a change.
                using (var modeList = ManagePowerSenseModeList.GetEnumerator())
                {
                    while (modeList.MoveNext())
                    {
                        var profile = modeList.Current;
                        // Every profile is reset first, so at most the matching ones end up bold.
                        profile.IsSelected = FontWeights.Normal;
                        var currentProfile = profile;
                        // BeginInvoke returns at once, and the action runs later on the UI thread
                        // at Background priority. Both calls for a profile share that priority, so
                        // they run in the order queued: Disable_Buttons first, then
                        // ToggleForEnergyBoosterMode.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                            new Action(() => Disable_Buttons(currentProfile)));
                        // A profile with a null DisplayName throws here, which ends the loop.
                        // Profiles after it keep their old weight and get nothing queued.
                        if (profile.DisplayName.Equals(energyBoosterProfile))
                        {
                            profile.IsSelected = FontWeights.Bold;
                            var currentProfile1 = profile;
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                                new Action(() => ToggleForEnergyBoosterMode(currentProfile1)));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown, and any dispatcher calls already
                // queued still run.
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Category.Exception, Priority.Low, true);
            }
        }

        /// <summary>
        /// Created once, in InitLiveBoost, so bindings always see the same collection instance.
        /// </summary>
        public ObservableCollection<Shape> CPUShapes { get; private set; }

        public int NumberOfCores
        {
            get => _NumberOfCores;

            // The private setter means only this class changes the value. The lambda lets Prism
            // take the property name for the notification from the expression.
            private set
            {
                if (_NumberOfCores != value)
                {
                    _NumberOfCores = value;
                    RaisePropertyChanged(() => NumberOfCores);
                }
            }
        }

        public string NumberOfCoresTxt
        {
            get => _NumberOfCoresTxt;

            private set
            {
                if (_NumberOfCoresTxt != value)
                {
                    _NumberOfCoresTxt = value;
                    RaisePropertyChanged(() => NumberOfCoresTxt);
                }
            }
        }

        public string LagsPreventedTxt
        {
            get => _LagsPreventedTxt;

            private set
            {
                if (_LagsPreventedTxt != value)
                {
                    _LagsPreventedTxt = value;
                    RaisePropertyChanged(() => LagsPreventedTxt);
                }
            }
        }

        public int TabSelectedIndex
        {
            get => _TabSelectedIndex;

            private set
            {
                if (_TabSelectedIndex != value)
                {
                    _TabSelectedIndex = value;
                    RaisePropertyChanged(() => TabSelectedIndex);
                }
            }
        }

        /// <summary>
        /// Besides notifying, each change assigns the value to AppMessanger's LagsPrevented.
        /// </summary>
        public int LagsPrevented
        {
            get => _LagsPrevented;

            private set
            {
                if (_LagsPrevented != value)
                {
                    _LagsPrevented = value;
                    RaisePropertyChanged(() => LagsPrevented);
                    msgClient.LagsPrevented = value;
                }
            }
        }

        public int Rows
        {
            get => _Rows;

            private set
            {
                if (_Rows != value)
                {
                    _Rows = value;
                    RaisePropertyChanged(() => Rows);
                }
            }
        }

        public int Columns
        {
            get => _Columns;

            private set
            {
                if (_Columns != value)
                {
                    _Columns = value;
                    RaisePropertyChanged(() => Columns);
                }
            }
        }

        public int CPUWidth
        {
            get => _CPUWidth;

            private set
            {
                if (_CPUWidth != value)
                {
                    _CPUWidth = value;
                    RaisePropertyChanged(() => CPUWidth);
                }
            }
        }

        /// <summary>
        /// Doubles are compared with !=, so even a tiny difference raises a notification. Since NaN
        /// != NaN is true, assigning NaN raises one every time.
        /// </summary>
        public double FrequencyPercentage
        {
            get => _FrequencyPercentage;

            set
            {
                if (_FrequencyPercentage != value)
                {
                    _FrequencyPercentage = value;
                    RaisePropertyChanged(() => FrequencyPercentage);
                }
            }
        }

        public double MaxFrequency
        {
            get => _MaxFrequency;

            set
            {
                if (_MaxFrequency != value)
                {
                    _MaxFrequency = value;
                    RaisePropertyChanged(() => MaxFrequency);
                }
            }
        }

        public double CurrentFrequency
        {
            get => _CurrentFrequency;

            set
            {
                if (_CurrentFrequency != value)
                {
                    _CurrentFrequency = value;
                    RaisePropertyChanged(() => CurrentFrequency);
                }
            }
        }

        /// <summary>
        /// The string != operator compares text, not references, so a new string with the same
        /// characters raises no notification.
        /// </summary>
        public string FrequencyTxt
        {
            get => _FrequencyTxt;

            set
            {
                if (_FrequencyTxt != value)
                {
                    _FrequencyTxt = value;
                    RaisePropertyChanged(() => FrequencyTxt);
                }
            }
        }

        /// <summary>
        /// The graph point values are whole numbers, so callers must convert any fractional reading
        /// before assigning it.
        /// </summary>
        public int CurrentSpeedGraphPoints
        {
            get => _CurrentSpeedGraphPoints;

            set
            {
                if (_CurrentSpeedGraphPoints != value)
                {
                    _CurrentSpeedGraphPoints = value;
                    RaisePropertyChanged(() => CurrentSpeedGraphPoints);
                }
            }
        }

        public int MemoryGraphPoints
        {
            get => _MemoryGraphPoints;

            set
            {
                if (_MemoryGraphPoints != value)
                {
                    _MemoryGraphPoints = value;
                    RaisePropertyChanged(() => MemoryGraphPoints);
                }
            }
        }

        public int Responsiveness
        {
            get => _Responsiveness;

            set
            {
                if (_Responsiveness != value)
                {
                    _Responsiveness = value;
                    RaisePropertyChanged(() => Responsiveness);
                }
            }
        }

        public string RuntimeStatus
        {
            get => _RuntimeStatus;
            set
            {
                if (_RuntimeStatus != value)
                {
                    _RuntimeStatus = value;
                    RaisePropertyChanged(() => RuntimeStatus);
                }
            }
        }

        /// <summary>
        /// No check ties this text to the profile bolded by UpdatePowerProfileModes; each is set on
        /// its own.
        /// </summary>
        public string PowerSenseMode
        {
            get => _PowerSenseMode;
            set
            {
                if (_PowerSenseMode != value)
                {
                    _PowerSenseMode = value;
                    RaisePropertyChanged(() => PowerSenseMode);
                }
            }
        }

        public string ProcessorName
        {
            get => _ProcessorName;
            set
            {
                if (_ProcessorName != value)
                {
                    _ProcessorName = value;
                    RaisePropertyChanged(() => ProcessorName);
                }
            }
        }

        /// <summary>
        /// No rule here keeps CurrentMemory at or below TotalMemory; either may be set first or
        /// alone.
        /// </summary>
        public double CurrentMemory
        {
            get => _CurrentMemory;
            set
            {
                if (_CurrentMemory != value)
                {
                    _CurrentMemory = value;
                    RaisePropertyChanged(() => CurrentMemory);
                }
            }
        }

        public double TotalMemory
        {
            get => _TotalMemory;
            set
            {
                if (_TotalMemory != value)
                {
                    _TotalMemory = value;
                    RaisePropertyChanged(() => TotalMemory);
                }
            }
        }
    }
}
