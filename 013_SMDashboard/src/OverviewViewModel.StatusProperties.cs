/*
 * Holds the overview page's state as bindable properties and raises a change notification whenever
 * one is set, so bound WPF views refresh. Text, colour, image-path and count setters are private,
 * so only code inside this class fills them. Counts are clamped at zero, and most setters notify
 * only when the value really differs. Setting IsIssueTabVisible derives the tab selection, tab
 * header and recommendation flag from TotalProblems and TotalRecommendations, so those counts must
 * be set first. IsProgressVisible keeps IsProgressNotVisible as its inverse.
 */
using Microsoft.Practices.Prism.ViewModel;
using talnenia.Resources.Resources;

namespace SM.Dashboard
{
    public partial class OverviewViewModel : NotificationObject
    {
        /// <summary>
        /// Setters of this kind compare strings by value and raise PropertyChanged only on a real
        /// change, so assigning the same text twice causes no extra view refresh.
        /// </summary>
        public string TotalProblemsText
        {
            get { return this.totalProblemsText; }
            private set
            {
                if (this.totalProblemsText != value)
                {
                    this.totalProblemsText = value;
                    this.RaisePropertyChanged(() => this.TotalProblemsText);
                }
            }
        }

        /// <summary>
        /// The IsIssueTabVisible setter reads this count to pick the header and recommendation
        /// flag, so it must be current before that setter runs.
        /// </summary>
        public int TotalRecommendations
        {
            get { return this.totalRecommendations; }
            private set
            {
                if (this.totalRecommendations != value)
                {
                    // The inequality check runs before this clamp, so assigning -3 while the
                    // stored value is 0 still stores 0 and raises a notification for an unchanged
                    // value.
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.totalRecommendations = value;
                    this.RaisePropertyChanged(() => this.TotalRecommendations);
                }
            }
        }

        public string StringTemplateHPTunnecessaryDangerousStartup
        {
            get { return this.stringTemplateHPTunnecessaryDangerousStartup; }
            private set
            {
                if (this.stringTemplateHPTunnecessaryDangerousStartup != value)
                {
                    this.stringTemplateHPTunnecessaryDangerousStartup = value;
                    this.RaisePropertyChanged(() => this.StringTemplateHPTunnecessaryDangerousStartup);
                }
            }
        }

        public string StringTemplateStoredPasswordsDetected
        {
            get { return this.stringTemplateStoredPasswordsDetected; }
            private set
            {
                if (this.stringTemplateStoredPasswordsDetected != value)
                {
                    this.stringTemplateStoredPasswordsDetected = value;
                    this.RaisePropertyChanged(() => this.StringTemplateStoredPasswordsDetected);
                }
            }
        }

        public string StringTemplateHPTpotentiallyUnwantedStartup
        {
            get { return this.stringTemplateHPTpotentiallyUnwantedStartup; }
            private set
            {
                if (this.stringTemplateHPTpotentiallyUnwantedStartup != value)
                {
                    this.stringTemplateHPTpotentiallyUnwantedStartup = value;
                    this.RaisePropertyChanged(() => this.StringTemplateHPTpotentiallyUnwantedStartup);
                }
            }
        }

        /// <summary>
        /// Kept separate from the numeric TotalRecommendations, so code that changes the count must
        /// also set this text for the view to show it.
        /// </summary>
        public string TotalRecommendationsText
        {
            get { return this.totalRecommendationsText; }
            private set
            {
                if (this.totalRecommendationsText != value)
                {
                    this.totalRecommendationsText = value;
                    this.RaisePropertyChanged(() => this.TotalRecommendationsText);
                }
            }
        }

        /// <summary>
        /// Any assignment, true or false, recomputes the tab state in one pass and always notifies,
        /// even when the value is unchanged.
        /// </summary>
        public bool IsIssueTabVisible
        {
            get { return this.isIssueTabVisible; }
            private set
            {
                this.isIssueTabVisible = value;
                // True selects tab index 0 and false selects index 1, and the index is updated
                // before this flag's own notification is raised.
                this.SelectedTabIndex = this.isIssueTabVisible ? 0 : 1;
                // Cleared first so the flag ends true only when both problems and recommendations
                // are present, and a true left over from an earlier call cannot survive.
                IsRecommendationVisible = false;
                // Example: TotalProblems 3 and TotalRecommendations 2 give the Issues header with
                // recommendations visible, while 0 and 4 give the Recommendations header with the
                // flag left false.
                if (this.TotalProblems > 0)
                {
                    this.IssueTabHeaderText = Resources.Issues;

                    if (this.TotalRecommendations > 0)
                    {
                        IsRecommendationVisible = true;
                    }
                }
                else
                {
                    // When both counts are 0, neither branch assigns the header, so it keeps
                    // whatever text it last held.
                    if (this.TotalRecommendations > 0)
                    {
                        this.IssueTabHeaderText = Resources.Recommendations;
                    }
                }
                this.RaisePropertyChanged(() => this.IsIssueTabVisible);
            }
        }

        /// <summary>
        /// This property and the two below notify on every assignment with no equality check, so
        /// the IsIssueTabVisible setter always refreshes them in the view.
        /// </summary>
        public bool IsRecommendationVisible
        {
            get { return this.isRecommendationVisible; }
            private set
            {
                this.isRecommendationVisible = value;
                this.RaisePropertyChanged(() => this.IsRecommendationVisible);
            }
        }

        public string IssueTabHeaderText
        {
            get { return this.issueTabHeaderText; }
            private set
            {
                this.issueTabHeaderText = value;
                this.RaisePropertyChanged(() => this.IssueTabHeaderText);
            }
        }

        /// <summary>
        /// The IsIssueTabVisible setter maps its flag to 0 or 1 here, so the view's tab order must
        /// match that mapping.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return this.selectedTabIndex; }
            private set
            {
                this.selectedTabIndex = value;
                this.RaisePropertyChanged(() => this.SelectedTabIndex);
            }
        }

        /// <summary>
        /// Clamped at zero like TotalRecommendations, so a negative input is stored as 0. The same
        /// check-then-clamp order applies to the two counts below.
        /// </summary>
        public int StartupOptimizerIssueCount
        {
            get { return this.startupOptimizerIssueCount; }
            private set
            {
                if (this.startupOptimizerIssueCount != value)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.startupOptimizerIssueCount = value;
                    this.RaisePropertyChanged(() => this.StartupOptimizerIssueCount);
                }
            }
        }

        public int StoredPasswordsCount
        {
            get { return this.storedPasswordsCount; }
            private set
            {
                if (this.storedPasswordsCount != value)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.storedPasswordsCount = value;
                    this.RaisePropertyChanged(() => this.StoredPasswordsCount);
                }
            }
        }

        public int StartupOptimizerPotentialIssueCount
        {
            get { return this.startupOptimizerPotentialIssueCount; }
            private set
            {
                if (this.startupOptimizerPotentialIssueCount != value)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.startupOptimizerPotentialIssueCount = value;
                    this.RaisePropertyChanged(() => this.StartupOptimizerPotentialIssueCount);
                }
            }
        }

        /// <summary>
        /// Status text, colour and the two image paths are independent properties, so code that
        /// changes the status must set each one or the view will show a mix of old and new values.
        /// </summary>
        public string StatusText
        {
            get { return this.statusText; }
            private set
            {
                if (this.statusText != value)
                {
                    this.statusText = value;
                    this.RaisePropertyChanged(() => this.StatusText);
                }
            }
        }

        public string StatusTextColor
        {
            get { return this.statusTextColor; }
            private set
            {
                if (this.statusTextColor != value)
                {
                    this.statusTextColor = value;
                    this.RaisePropertyChanged(() => this.StatusTextColor);
                }
            }
        }

        public string StatusBackgroundImagePath
        {
            get { return this.statusBackgroundImagePath; }
            private set
            {
                if (this.statusBackgroundImagePath != value)
                {
                    this.statusBackgroundImagePath = value;
                    this.RaisePropertyChanged(() => this.StatusBackgroundImagePath);
                }
            }
        }

        public string BoostStatusHeading
        {
            get { return this.boostStatusHeading; }
            private set
            {
                if (this.boostStatusHeading != value)
                {
                    this.boostStatusHeading = value;
                    this.RaisePropertyChanged(() => this.BoostStatusHeading);
                }
            }
        }

        /// <summary>
        /// Like the other image path, this is held as a string, and any change to it notifies the
        /// view to reload the image.
        /// </summary>
        public string StatusGaugeImagePath
        {
            get { return this.statusGaugeImagePath; }
            private set
            {
                if (this.statusGaugeImagePath != value)
                {
                    this.statusGaugeImagePath = value;
                    this.RaisePropertyChanged(() => this.StatusGaugeImagePath);
                }
            }
        }

        /// <summary>
        /// The setter is public, so code outside this class can toggle the progress state, and it
        /// notifies on every assignment, even an unchanged one.
        /// </summary>
        public bool IsProgressVisible
        {
            get
            {
                return this.isProgressVisible;
            }
            set
            {
                this.isProgressVisible = value;
                this.RaisePropertyChanged(() => this.IsProgressVisible);
                // Keeps the paired flag as the exact inverse, so setting true here sets false
                // there within the same call.
                this.IsProgressNotVisible = !this.IsProgressVisible;
            }
        }

        /// <summary>
        /// Setting this property directly does not update IsProgressVisible, so the two stay
        /// inverse only when they are changed through IsProgressVisible.
        /// </summary>
        public bool IsProgressNotVisible
        {
            get
            {
                return this.isProgressNotVisible;
            }
            set
            {
                this.isProgressNotVisible = value;
                this.RaisePropertyChanged(() => this.IsProgressNotVisible);
            }
        }

        /// <summary>
        /// The setter is public and notifies on every assignment, with no equality check.
        /// </summary>
        public bool IsFirstTimeUse
        {
            get
            {
                return this.isFirstTimeUse;
            }
            set
            {
                this.isFirstTimeUse = value;
                this.RaisePropertyChanged(() => this.IsFirstTimeUse);
            }
        }

        /// <summary>
        /// The setter is public like the progress flags but, unlike them, notifies only when the
        /// text actually changes.
        /// </summary>
        public string ActionText
        {
            get { return this.actionText; }
            set
            {
                if (this.actionText != value)
                {
                    this.actionText = value;
                    this.RaisePropertyChanged(() => this.ActionText);
                }
            }
        }
    }
}
