/*
 * Exposes the overview screen's state as bindable properties on a Prism NotificationObject, so a
 * WPF view can bind to them and refresh through the PropertyChanged events the setters raise. Most
 * properties store a value in a backing field and then notify. The tool results and the browser
 * list notify only when the new value differs from the stored one. The internet-junk "don't prompt
 * again" choice is the only value kept outside the object: it is read from the user settings table
 * on every get and written back on every set. No setter updates another property, so callers must
 * set related flags themselves.
 */
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;

namespace SM.Dashboard
{
    public partial class OverviewViewModel:NotificationObject
    {
        #region 属性

        /// <summary>
        /// Holds the latest memory defrag result. Unless MemoryDefragToolResult overloads !=, the
        /// check compares references, so assigning the same instance again raises no change event,
        /// even if its contents were modified.
        /// </summary>
        public MemoryDefragToolResult MemoryDefrag
        {
            get { return memoryDefrag; }
            set
            {
                if (memoryDefrag != value)
                {
                    memoryDefrag = value;
                    this.RaisePropertyChanged(() => this.MemoryDefrag);
                }
            }
        }

        /// <summary>
        /// Uses the same guard as MemoryDefrag, so re-assigning the current result object leaves
        /// bindings unrefreshed.
        /// </summary>
        public ConnectionRepairToolResult RepairConnection
        {
            get { return repairConnection; }
            set
            {
                if (repairConnection != value)
                {
                    repairConnection = value;
                    this.RaisePropertyChanged(() => this.RepairConnection);
                }
            }
        }

        /// <summary>
        /// Unlike the guarded properties, this setter and the plain bool setters below always raise
        /// PropertyChanged, even when the value is unchanged, so bound views re-read them on every
        /// assignment.
        /// </summary>
        public bool IsHideDialogVisible
        {
            get { return isHideDialogVisible; }
            set
            {
                isHideDialogVisible = value;
                this.RaisePropertyChanged(() => this.IsHideDialogVisible);
            }
        }

        public bool IsHintsVisible
        {
            get { return isHintsVisible; }
            set
            {
                isHintsVisible = value;
                this.RaisePropertyChanged(() => this.IsHintsVisible);
            }
        }

        /// <summary>
        /// The health level is spread over five independent flags. Setting one never clears the
        /// others, so whoever sets the level must also reset the rest; otherwise more than one
        /// state can be true at once.
        /// </summary>
        public bool IsGoodState
        {
            get { return isGoodState; }
            set
            {
                isGoodState = value;
                this.RaisePropertyChanged(() => this.IsGoodState);
            }
        }

        public bool IsLowState
        {
            get { return isLowState; }
            set
            {
                isLowState = value;
                this.RaisePropertyChanged(() => this.IsLowState);
            }
        }

        public bool IsFairState
        {
            get { return isFairState; }
            set
            {
                isFairState = value;
                this.RaisePropertyChanged(() => this.IsFairState);
            }
        }
        
        public bool IsCriticalState
        {
            get { return isCriticalState; }
            set
            {
                isCriticalState = value;
                this.RaisePropertyChanged(() => this.IsCriticalState);
            }
        }

        public bool IsUnknownState
        {
            get { return isUnknownState; }
            set
            {
                isUnknownState = value;
                this.RaisePropertyChanged(() => this.IsUnknownState);
            }
        }

        /// <summary>
        /// These feature switches only mirror values assigned from outside and start no action
        /// here.
        /// </summary>
        public bool IsActiveCareEnabled
        {
            get { return isActiveCareEnabled; }
            set
            {
                isActiveCareEnabled = value;
                this.RaisePropertyChanged(() => this.IsActiveCareEnabled);
            }
        }

        public bool IsOptiCoreEnabled
        {
            get { return isOptiCoreEnabled; }
            set
            {
                isOptiCoreEnabled = value;
                this.RaisePropertyChanged(() => this.IsOptiCoreEnabled);
            }
        }

        public  bool IsRAMJetEnabled
        {
            get { return isRAMJetEnabled; }
            set
            {
                isRAMJetEnabled = value;
                this.RaisePropertyChanged(() => this.IsRAMJetEnabled);
            }
        }

        /// <summary>
        /// The two installation flags are independent, so both can be true at the same time.
        /// </summary>
        public bool IsMKInstalled
        {
            get { return mkInstalled; }
            set
            {
                mkInstalled = value;
                this.RaisePropertyChanged(() => this.IsMKInstalled);
            }
        }

        public bool IsMKFreeInstalled
        {
            get { return isMKFreeInstalled; }
            set
            {
                isMKFreeInstalled = value;
                this.RaisePropertyChanged(() => this.IsMKFreeInstalled);
            }
        }

        public bool IsStoredPasswordsVisible
        {
            get { return storedPasswordsVisible; }
            set
            {
                storedPasswordsVisible = value;
                this.RaisePropertyChanged(() => this.IsStoredPasswordsVisible);
            }
        }

        /// <summary>
        /// These section visibility flags are not linked, so turning one on does not hide the
        /// others.
        /// </summary>
        public bool IsOverviewVisible
        {
            get { return isOverviewVisible; }
            set
            {
                isOverviewVisible = value;
                this.RaisePropertyChanged(()=>this.IsOverviewVisible);
            }
        }

        public bool IsProblemsVisible
        {
            get { return isProblemsVisible; }
            set
            {
                isProblemsVisible = value;
                this.RaisePropertyChanged(() => this.IsProblemsVisible);
            }
        }

       /// <summary>
       /// These values live only in the backing fields and are not persisted, unlike
       /// InternetJunkCannotCleanOverlayDontPromptAgainChecked below.
       /// </summary>
       public bool PromptRepairWarning
       {
            get { return promptRepairWarning; }
            set
            {
                promptRepairWarning = value;
                this.RaisePropertyChanged(() => this.PromptRepairWarning);
            }
        }

        public bool DontPromptAgain
        {
            get { return dontPromptAgain; }
            set
            {
                dontPromptAgain = value;
                this.RaisePropertyChanged(()=>this.DontPromptAgain);
            }
        }

        /// <summary>
        /// The != guard compares collection references, so only replacing the whole collection
        /// notifies through this property. Adding or removing items relies on
        /// ObservableCollection's own CollectionChanged events instead.
        /// </summary>
        public ObservableCollection<BrowserItem> BrowsersItems
        {
            get
            {
                return browsersItems;
            }
            set
            {   
                if (browsersItems != value)
                {
                    browsersItems = value;
                    this.RaisePropertyChanged(() => this.BrowsersItems);
                }
            }
        }

        /// <summary>
        /// Shows or hides the notice that internet junk cannot be cleaned. The flag itself is kept
        /// only in memory.
        /// </summary>
        public bool InternetJunkCannotCleanOverlayVisibility
        {
            get
            {
                return this.internetJunkCannotCleanOverlayVisibility;
            }
            set
            {
                this.internetJunkCannotCleanOverlayVisibility = value;
                this.RaisePropertyChanged(() => this.InternetJunkCannotCleanOverlayVisibility);
            }
        }

        public bool InternetJunkCannotCleanOverlayDontPromptAgainChecked
        {
            get
            {
                // Reads UserSettingsTable on every get and overwrites the backing field with the
                // result, so the database, not the field, is the source of truth. A value written
                // elsewhere appears on the next read, and each binding read costs a query.
                internetJunkCannotCleanOverlayDontPromptAgainChecked = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.InternetJunkCannotCleanOverlayDontPromptAgain);
                return internetJunkCannotCleanOverlayDontPromptAgainChecked;
            }
            set
            {
                internetJunkCannotCleanOverlayDontPromptAgainChecked = value;
                // The value is written to the settings table before the event is raised, so a
                // binding that re-reads the getter in response already finds the new value.
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.InternetJunkCannotCleanOverlayDontPromptAgain, value, true);
                this.RaisePropertyChanged(() => this.InternetJunkCannotCleanOverlayDontPromptAgainChecked);
            }
        }

        /// <summary>
        /// Stores and notifies on every set with no range check, so zero, negative and repeated ids
        /// are all accepted.
        /// </summary>
        public int RepairToolId
        {
            get { return repairToolId; }
            set
            {
                repairToolId = value;
                this.RaisePropertyChanged(() => this.RepairToolId);
            }
        }
        #endregion
    }
}
