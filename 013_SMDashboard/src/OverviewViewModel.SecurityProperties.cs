/*
 * Exposes the overview screen's state to WPF bindings as properties that raise PropertyChanged
 * through Prism's NotificationObject, so the view refreshes whenever a value is assigned. Most
 * setters only store and notify. The selected-index setters work as one-shot triggers: assigning 0
 * shows the hide dialog and records the matching ToolEnum value in hideDialogToolId, then the index
 * is reset to -1. AVDefsOutOfDateRepairSelect also forwards its value to ToolSelected. The
 * installed-state setters replace the incoming value with true whenever UseSavedToolResult reports
 * a saved result for that tool's number.
 */
using System.ComponentModel.Composition;
using System.Windows;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.ViewModel;


namespace SM.Dashboard
{
    public partial class OverviewViewModel : NotificationObject
    {
        public bool DisplayRepairSummary
        {
            set
            {
                this.displayRepairSummary = value;
                // The lambda overload lets Prism read the property name from the expression, so
                // renaming the property keeps the notification in step with it.
                base.RaisePropertyChanged(() => this.DisplayRepairSummary);
            }
            get { return this.displayRepairSummary; }
        }

        public bool IsDisplaySummaryOption
        {
            set { isDisplaySummaryOption = value;
                base.RaisePropertyChanged(() => this.IsDisplaySummaryOption);
            }
            get { return this.isDisplaySummaryOption; }
        }

        public string ServiceExpiryText
        {
            set
            {
                 serviceExpiryText = value;
                base.RaisePropertyChanged(() => this.ServiceExpiryText);
            }
            get { return this.serviceExpiryText; }
        }

        public string AddTimeText
        {
            set { addTimeText = value;
                base.RaisePropertyChanged(() => this.AddTimeText);
            }
            get { return this.addTimeText; }
        }

        public string ListOfConflictingAVs
        {
            set { listOfConflictingAVs = value;
                base.RaisePropertyChanged(() => this.ListOfConflictingAVs);
            }
            get { return this.listOfConflictingAVs; }
        }

        public bool AVDefsOutOfDateRepairSelect
        {
            get { return this.avDefsOutOfDateRepairSelect; }
            set
            {
                this.avDefsOutOfDateRepairSelect = value;
                this.RaisePropertyChanged(() => this.AVDefsOutOfDateRepairSelect);
                // Runs on every assignment, whether the value is true or false, so unchecking this
                // option is passed to ToolSelected as well as checking it; the first argument is
                // always null here.
                this.ToolSelected(null, value);
            }
        }

        public bool AVDefsUptodate
        {
            set { this.avDefsUptodate = value;
                base.RaisePropertyChanged(() => this.AVDefsUptodate);
            }
            get { return this.avDefsUptodate; }
        }

        /// <summary>
        /// Nothing here keeps this flag and OneConflictingAVFound mutually exclusive; whoever sets
        /// them must keep the pair consistent for the view.
        /// </summary>
        public bool MultipleAVsFound
        {
            set { multipleAVsFound = value;
                base.RaisePropertyChanged(() => this.MultipleAVsFound);
            }
            get { return this.multipleAVsFound; }
        }

        public bool OneConflictingAVFound
        {
            set { oneConflictingAVFound = value;
                base.RaisePropertyChanged(() => this.OneConflictingAVFound);
            }
            get { return this.oneConflictingAVFound; }
        }

        /// <summary>
        /// When UseSavedToolResult(540) is true, the assigned value is ignored and true is stored,
        /// so a later check reporting false cannot clear it; the notification is raised in both
        /// branches.
        /// </summary>
        public bool IsSystemShieldInstalled
        {
            set
            {
                 if (this.UseSavedToolResult(540))
                {
                     isSystemShieldInstalled = true;
                }

                else {
					 isSystemShieldInstalled = value;
                }
                base.RaisePropertyChanged(() => this.IsSystemShieldInstalled);
            }
            get { return this.isSystemShieldInstalled; }
        }

        /// <summary>
        /// Holds no selection of its own: assigning 0 opens the hide dialog for LabelMalwareKiller,
        /// and any other value only resets. For example, setting 0 or 3 leaves the getter returning
        /// -1 either way.
        /// </summary>
        public int MKSelectedIndex
        {
            set { 
                ToolEnum toolEnum = ToolEnum.LabelMalwareKiller;

                if (value == 0)
                {
                    // hideDialogToolId is assigned after IsHideDialogVisible, so anything triggered
                    // while the visibility changes still sees the previously recorded tool.
                    this.IsHideDialogVisible = true;

                    this.hideDialogToolId = (int)toolEnum;

                }
                // Resetting to -1 and notifying clears the selection in the view, so the same
                // option can be picked again and send 0 once more.
                this.mkSelectedIndex = -1;
                base.RaisePropertyChanged(() => this.MKSelectedIndex); }
            get { return this.mkSelectedIndex; }
        }

        /// <summary>
        /// Follows the same trigger pattern as MKSelectedIndex, with LabelSystemShield as the tool
        /// recorded for the hide dialog.
        /// </summary>
        public int SystemShieldInstallIndex
        {
            set { ToolEnum toolEnum = ToolEnum.LabelSystemShield;
                if (value == 0)
                {
                  this.IsHideDialogVisible = true;
                 
                  this.hideDialogToolId = (int)toolEnum;
                 
                }
                systemShieldInstallIndex = -1;
                base.RaisePropertyChanged(() => this.SystemShieldInstallIndex); }
            get { return systemShieldInstallIndex; }
        }

        /// <summary>
        /// Follows the same trigger pattern, recording LabelUninstallMissingAV for the hide dialog.
        /// </summary>
        public int MissingAVSelectedIndex
        {
            set
            {
                var missingAVTool = (int)ToolEnum.LabelUninstallMissingAV;
                if (value == 0)
                {
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = missingAVTool;

                }
                this.missingAVSelectedIndex = -1;
                base.RaisePropertyChanged(() => this.MissingAVSelectedIndex);
            }
            get { return this.missingAVSelectedIndex; }
        }

        /// <summary>
        /// Unlike AVDefsOutOfDateRepairSelect, this index only opens the hide dialog for
        /// LabelUpdateAntivirusAndScan and never calls ToolSelected.
        /// </summary>
        public int AVDefsOutOfDateSelectedIndex
        {
            set
            {
                int defsOutOfDateTool = (int)ToolEnum.LabelUpdateAntivirusAndScan;
                if (value == 0)
                {
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = defsOutOfDateTool;

                }
                this.avDefsOutOfDateSelectedIndex = -1;
                base.RaisePropertyChanged(() => this.AVDefsOutOfDateSelectedIndex);
            }
            get { return this.avDefsOutOfDateSelectedIndex; }
        }

        /// <summary>
        /// Follows the same trigger pattern, recording LabelUninstallInvalidAV; any nonzero value
        /// only resets the index to -1.
        /// </summary>
        public int UninstallAVSelectedIndex
        {
            set
            {
                int tool = (int)ToolEnum.LabelUninstallInvalidAV; 
                if (value == 0)
                {
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = tool;

                }
                this.uninstallAVSelectedIndex = -1;
                base.RaisePropertyChanged(() => this.UninstallAVSelectedIndex);
            }
            get { return this.uninstallAVSelectedIndex; }
        }

        public string ActivateButtonText
        {
            set { activateButtonText = value;
                base.RaisePropertyChanged(() => this.ActivateButtonText);
            }
            get { return this.activateButtonText; }
        }

        /// <summary>
        /// A plain flag; the abuse message and the error texts below are stored and shown exactly
        /// as callers assign them.
        /// </summary>
        public bool IsLicenseAbused
        {
            set { isLicenseAbused = value;
                base.RaisePropertyChanged(() => this.IsLicenseAbused);
            }
            get { return this.isLicenseAbused; }
        }

        public string ErrorCodeText
        {
            set { errorCodeText = value;
                base.RaisePropertyChanged(() => this.ErrorCodeText);
            }
            get { return this.errorCodeText; }
        }

        public string ErrorMessage
        {
            set { errorMessage = value;
                base.RaisePropertyChanged(() => this.ErrorMessage);
            }
            get { return this.errorMessage; }
        }

        public string ErrorMessageSuggestion
        {
            set { errorMessageSuggestion = value;
                base.RaisePropertyChanged(() => this.ErrorMessageSuggestion);
            }
            get { return this.errorMessageSuggestion; }
        }

        /// <summary>
        /// This property and IsPrivacyGuardianFreeInstalled both check UseSavedToolResult(570), so
        /// when that returns true both report installed together, whatever values are assigned.
        /// </summary>
        public bool IsPrivacyGuardianInstalled
        {
            set { 
                 if (this.UseSavedToolResult(570))
                {
                     isPrivacyGuardianInstalled = true;
                }

                else {
					isPrivacyGuardianInstalled = value;
                }
                base.RaisePropertyChanged(() => this.IsPrivacyGuardianInstalled); }
            get { return this.isPrivacyGuardianInstalled; }
        }

        /// <summary>
        /// Shares the 570 check with IsPrivacyGuardianInstalled but keeps its own backing field, so
        /// when there is no saved result the two can hold different values.
        /// </summary>
        public bool IsPrivacyGuardianFreeInstalled
        {
            set {
                 if (this.UseSavedToolResult(570))
                {
                     isPrivacyGuardianFreeInstalled = true;
                }

                else {
					 isPrivacyGuardianFreeInstalled = value;
                }
                base.RaisePropertyChanged(() => this.IsPrivacyGuardianFreeInstalled); }
            get { return this.isPrivacyGuardianFreeInstalled; }
        }

        /// <summary>
        /// Follows the same trigger pattern, but records ToolEnum.PrivacyGuardian rather than a
        /// Label value as the hide dialog's tool.
        /// </summary>
        public int PrivacyGuardianInstallIndex
        {
            set { ToolEnum toolEnum = ToolEnum.PrivacyGuardian;
                if (value == 0)
                {
                    this.IsHideDialogVisible = true;
                  
                   this.hideDialogToolId = (int)toolEnum;
                }
                this.privacyGuardianInstallIndex = -1;
                base.RaisePropertyChanged(() => this.PrivacyGuardianInstallIndex); }
            get { return this.privacyGuardianInstallIndex; }
        }
    }
}
