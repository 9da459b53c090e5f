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
            get { return this.PIIAEAGJHDCFOHBAPIMAIFBJOPCDAALKIJIN; }
            private set
            {
                if (this.PIIAEAGJHDCFOHBAPIMAIFBJOPCDAALKIJIN != value)
                {
                    this.PIIAEAGJHDCFOHBAPIMAIFBJOPCDAALKIJIN = value;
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
            get { return this.NLIGAHNGAGENBFIKGAOLFBCKEALCGEGCOOKI; }
            private set
            {
                if (this.NLIGAHNGAGENBFIKGAOLFBCKEALCGEGCOOKI != value)
                {
                    // The inequality check runs before this clamp, so assigning -3 while the
                    // stored value is 0 still stores 0 and raises a notification for an unchanged
                    // value.
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.NLIGAHNGAGENBFIKGAOLFBCKEALCGEGCOOKI = value;
                    this.RaisePropertyChanged(() => this.TotalRecommendations);
                }
            }
        }

        public string StringTemplateHPTunnecessaryDangerousStartup
        {
            get { return this.OLMIPFHMNGCBGNPBFNFCCAKMBPBMBDIIANEB; }
            private set
            {
                if (this.OLMIPFHMNGCBGNPBFNFCCAKMBPBMBDIIANEB != value)
                {
                    this.OLMIPFHMNGCBGNPBFNFCCAKMBPBMBDIIANEB = value;
                    this.RaisePropertyChanged(() => this.StringTemplateHPTunnecessaryDangerousStartup);
                }
            }
        }

        public string StringTemplateStoredPasswordsDetected
        {
            get { return this.DPOEMPHGOAKPMLIFNHHLGDEMIFOOMEBJLKOA; }
            private set
            {
                if (this.DPOEMPHGOAKPMLIFNHHLGDEMIFOOMEBJLKOA != value)
                {
                    this.DPOEMPHGOAKPMLIFNHHLGDEMIFOOMEBJLKOA = value;
                    this.RaisePropertyChanged(() => this.StringTemplateStoredPasswordsDetected);
                }
            }
        }

        public string StringTemplateHPTpotentiallyUnwantedStartup
        {
            get { return this.KIGPCCEMHJFJIKANCLNNGCIDBLFGHIONIBAE; }
            private set
            {
                if (this.KIGPCCEMHJFJIKANCLNNGCIDBLFGHIONIBAE != value)
                {
                    this.KIGPCCEMHJFJIKANCLNNGCIDBLFGHIONIBAE = value;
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
            get { return this.JOFHOCONNAIEFHMIGEAGJMEPPKGFAIMDGDGJ; }
            private set
            {
                if (this.JOFHOCONNAIEFHMIGEAGJMEPPKGFAIMDGDGJ != value)
                {
                    this.JOFHOCONNAIEFHMIGEAGJMEPPKGFAIMDGDGJ = value;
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
            get { return this.BFNNEHOCHMJBKNPHILDGOFNILIDFOGLHKDIE; }
            private set
            {
                this.BFNNEHOCHMJBKNPHILDGOFNILIDFOGLHKDIE = value;
                // True selects tab index 0 and false selects index 1, and the index is updated
                // before this flag's own notification is raised.
                this.SelectedTabIndex = this.BFNNEHOCHMJBKNPHILDGOFNILIDFOGLHKDIE ? 0 : 1;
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
            get { return this.OOKBPLPBPPJHNGFEDODBFKPAHLFCCOKOJCNA; }
            private set
            {
                this.OOKBPLPBPPJHNGFEDODBFKPAHLFCCOKOJCNA = value;
                this.RaisePropertyChanged(() => this.IsRecommendationVisible);
            }
        }

        public string IssueTabHeaderText
        {
            get { return this.MCOLLNHOKBLHHJJFOHOOJONAFIEFGCOJNMDD; }
            private set
            {
                this.MCOLLNHOKBLHHJJFOHOOJONAFIEFGCOJNMDD = value;
                this.RaisePropertyChanged(() => this.IssueTabHeaderText);
            }
        }

        /// <summary>
        /// The IsIssueTabVisible setter maps its flag to 0 or 1 here, so the view's tab order must
        /// match that mapping.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return this.HCBOLFGGMJPAMJNHFDJIOLOKOBDHFKJIPMJG; }
            private set
            {
                this.HCBOLFGGMJPAMJNHFDJIOLOKOBDHFKJIPMJG = value;
                this.RaisePropertyChanged(() => this.SelectedTabIndex);
            }
        }

        /// <summary>
        /// Clamped at zero like TotalRecommendations, so a negative input is stored as 0. The same
        /// check-then-clamp order applies to the two counts below.
        /// </summary>
        public int StartupOptimizerIssueCount
        {
            get { return this.DAIGCJFDOBCGMGBAEPNEBHJFJCMKCNFJKDKH; }
            private set
            {
                if (this.DAIGCJFDOBCGMGBAEPNEBHJFJCMKCNFJKDKH != value)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.DAIGCJFDOBCGMGBAEPNEBHJFJCMKCNFJKDKH = value;
                    this.RaisePropertyChanged(() => this.StartupOptimizerIssueCount);
                }
            }
        }

        public int StoredPasswordsCount
        {
            get { return this.CGDMLHDGOJKHGFPGCNNLLPLNJJJLPEJIHKHA; }
            private set
            {
                if (this.CGDMLHDGOJKHGFPGCNNLLPLNJJJLPEJIHKHA != value)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.CGDMLHDGOJKHGFPGCNNLLPLNJJJLPEJIHKHA = value;
                    this.RaisePropertyChanged(() => this.StoredPasswordsCount);
                }
            }
        }

        public int StartupOptimizerPotentialIssueCount
        {
            get { return this.FGCACOBOLECGKFMBLLIDLBHCKCEMCAFPJIBO; }
            private set
            {
                if (this.FGCACOBOLECGKFMBLLIDLBHCKCEMCAFPJIBO != value)
                {
                    if (value < 0)
                    {
                        value = 0;
                    }
                    this.FGCACOBOLECGKFMBLLIDLBHCKCEMCAFPJIBO = value;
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
            get { return this.EJACBGFCBNAFCODLAJBDPLKKBFOMAIKPLDHE; }
            private set
            {
                if (this.EJACBGFCBNAFCODLAJBDPLKKBFOMAIKPLDHE != value)
                {
                    this.EJACBGFCBNAFCODLAJBDPLKKBFOMAIKPLDHE = value;
                    this.RaisePropertyChanged(() => this.StatusText);
                }
            }
        }

        public string StatusTextColor
        {
            get { return this.AKMGKCKMEGLIBKFBGJMEOFOANGOCFGABBDDE; }
            private set
            {
                if (this.AKMGKCKMEGLIBKFBGJMEOFOANGOCFGABBDDE != value)
                {
                    this.AKMGKCKMEGLIBKFBGJMEOFOANGOCFGABBDDE = value;
                    this.RaisePropertyChanged(() => this.StatusTextColor);
                }
            }
        }

        public string StatusBackgroundImagePath
        {
            get { return this.MKEKIHIJHFCINFKIMANMGECPJHPAIIOMOGOD; }
            private set
            {
                if (this.MKEKIHIJHFCINFKIMANMGECPJHPAIIOMOGOD != value)
                {
                    this.MKEKIHIJHFCINFKIMANMGECPJHPAIIOMOGOD = value;
                    this.RaisePropertyChanged(() => this.StatusBackgroundImagePath);
                }
            }
        }

        public string BoostStatusHeading
        {
            get { return this.IILPAAGEOCEPBDEHBJIPFPANLAIJDKEIHKDG; }
            private set
            {
                if (this.IILPAAGEOCEPBDEHBJIPFPANLAIJDKEIHKDG != value)
                {
                    this.IILPAAGEOCEPBDEHBJIPFPANLAIJDKEIHKDG = value;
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
            get { return this.BCCJHJINKOLODIPEBIFPIOLDLCDKECHBCGBO; }
            private set
            {
                if (this.BCCJHJINKOLODIPEBIFPIOLDLCDKECHBCGBO != value)
                {
                    this.BCCJHJINKOLODIPEBIFPIOLDLCDKECHBCGBO = value;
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
                return this.JDPEELGKDPKMBJKGBHPFNFBKJNALMLDDPPDG;
            }
            set
            {
                this.JDPEELGKDPKMBJKGBHPFNFBKJNALMLDDPPDG = value;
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
                return this.LMKHEPPFKNNGJEEIODDADCOCGLHOCJKOMGHN;
            }
            set
            {
                this.LMKHEPPFKNNGJEEIODDADCOCGLHOCJKOMGHN = value;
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
                return this.LANFDGDIGAKBKHKKIEIPHELBEAJMIBIAKHGI;
            }
            set
            {
                this.LANFDGDIGAKBKHKKIEIPHELBEAJMIBIAKHGI = value;
                this.RaisePropertyChanged(() => this.IsFirstTimeUse);
            }
        }

        /// <summary>
        /// The setter is public like the progress flags but, unlike them, notifies only when the
        /// text actually changes.
        /// </summary>
        public string ActionText
        {
            get { return this.KJHKJBGNNJCGLNJJNCLHEAGMCKLHGPAOLHOA; }
            set
            {
                if (this.KJHKJBGNNJCGLNJJNCLHEAGMCKLHGPAOLHOA != value)
                {
                    this.KJHKJBGNNJCGLNJJNCLHEAGMCKLHGPAOLHOA = value;
                    this.RaisePropertyChanged(() => this.ActionText);
                }
            }
        }
    }
}
