/*
 * Exposes the dashboard overview's buttons as ICommand properties and sends each press to one of
 * three places: a repair or analysis call, a Prism event published through
 * eventAggregator, or AppContext.DisplayFullView to switch screens.
 * ProblemsViewModel creates every DelegateCommand and subscribes to ReanalyzeSelectedToolEvent. It
 * must therefore run before the view binds to or invokes the commands, because until then each
 * command property returns its field's default. Bindable properties raise PropertyChanged only
 * when their value actually changes.
 */
using System;
using talnenia.Infrastructure;
using Microsoft.Practices.Prism.Commands;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.ViewModel;

namespace SM.Dashboard
{
    public partial class OverviewViewModel : NotificationObject
    {
        /// <summary>
        /// Although its name reads like a constructor, this is an ordinary method. The commands and
        /// the event subscription exist only after it has been called, and calling it again
        /// replaces every command object with a new one.
        /// </summary>
        public void ProblemsViewModel() {
            RepairCommand = new DelegateCommand(RepairClick);
            HideOKCommand = new DelegateCommand(HideOKClick);
            HideCancelCommand = new DelegateCommand(HideCancelClick);
            FixNowCommand = new DelegateCommand(FixNowClick);
            ActivateNowCommand = new DelegateCommand(ActivateNowClick);
            ReactivateNowCommand = new DelegateCommand(ReactivateNowClick);
            AddTimeCommand = new DelegateCommand(AddTimeClick);
            // Both the add-time and upgrade-time commands run AddTimeClick, so their buttons
            // behave the same.
            UpgradeTimeCommand = new DelegateCommand(AddTimeClick);
            RepairToolCommand = new DelegateCommand(RepairToolClick);
            DontRepairToolCommand = new DelegateCommand(DontRepairToolClick);
            SummaryCloseCommand = new DelegateCommand(SummaryCloseClick);
            // Prism's DelegateCommand<T> does not accept non-nullable value types, which is why
            // these commands take ToolEnum? and int?. The handlers below still need a non-null
            // CommandParameter.
            RepairSelectedToolCommand = new DelegateCommand<ToolEnum?>(RepairSelectedTool);
            StartWizardCommand = new DelegateCommand<ToolEnum?>(StartToolWizard);
            StartupOptimizerWizardCommand = new DelegateCommand<int?>(StartupOptimizerWizard);
            ActiveCareViewCommand = new DelegateCommand(ActiveCareView);
            LiveBoostViewCommand = new DelegateCommand(LiveBoostView); 
            // The stored-passwords command runs InstallBPClick rather than a handler of its own.
            StoredPasswordsViewCommand = new DelegateCommand(InstallBPClick);
            InternetJunkCannotCleanOverlayOKButtonCommand = new DelegateCommand(InternetJunkCannotCleanOverlayOKButtonClick);
            HistoryCommand = new DelegateCommand(HistoryCommandClick);
            PrivacyShieldWizardCommand = new DelegateCommand(PrivacyShieldWizardCommandClick);
            PCStatusCommand = new DelegateCommand(PCStatusCommandClick);
            InstallSystemShieldCommand = new DelegateCommand(InstallSSClick);

            LearnAboutAVCommand = new DelegateCommand(LearnAboutAVClick);
            DisableRTPMoreInfoCommand = new DelegateCommand(DisableRTPMoreInfoClick);
            UpdateAVDefsCommand = new DelegateCommand(UpdateAVDefsClick);
            NavToAVScreenCommand = new DelegateCommand(NavToAVScreenClick);
            
            LicenseAbusedOKCommand = new DelegateCommand(LicenseAbusedOKClick);

            InstallPrivacyGuardianCommand = new DelegateCommand(InstallPGClick);
            MKInstallCommand = new DelegateCommand(InstallMKClick);
            

            // Re-analysis requests arrive as an int tool id. With Prism's default subscription
            // options, AnalyzeSelectedTool runs on the thread that published the event.
            eventAggregator.GetEvent<ReanalyzeSelectedToolEvent>().Subscribe(AnalyzeSelectedTool);
        }
       
        void InternetJunkCannotCleanOverlayOKButtonClick()
        {
            // Only the overlay flag is cleared; no other state changes when the overlay is
            // dismissed.
            InternetJunkCannotCleanOverlayVisibility = false;
        }

        public ActiveCareViewModel ActiveCareVM
        {
            get
            {
                return activeCareVM;
            }
            set
            {
                // Compares references so that assigning the same view model again raises no
                // redundant PropertyChanged. The lambda form gives a property name that is checked
                // at compile time.
                if (activeCareVM != value)
                {
                    activeCareVM = value;
                    RaisePropertyChanged(() => ActiveCareVM);
                }
            }
        }

        /// <summary>
        /// Publishes menu index 0 before showing the "Advanced" full view, so subscribers receive
        /// the selection before the view is displayed.
        /// </summary>
        void PrivacyShieldWizardCommandClick()
        {
            // Load the PS default top-level menu item
            eventAggregator.GetEvent<PrivacyShieldSelectedEvent>().Publish(0);

            AppContext.DisplayFullView("Advanced"); 
        }

        public ICommand RepairCommand { get { return repairCommand; } set { repairCommand = value; } }
        /// <summary>
        /// Always passes ToolEnum.UnifiedRepair, whatever tool might be selected elsewhere.
        /// </summary>
        void RepairClick()
        {
            StartRepair(ToolEnum.UnifiedRepair);
        }

        void RepairSelectedTool(ToolEnum? toolId)
        {
                // Casting a null ToolEnum? throws InvalidOperationException, so the binding must
                // supply a tool; a supplied value goes straight to StartRepair.
                StartRepair((ToolEnum)toolId);
        }

        void StartToolWizard(ToolEnum? toolId)
        {
            // toolId.Value throws on null. The enum is sent as its underlying int because the
            // event payload is int; for example, a tool whose enum value is 3 publishes 3.
            eventAggregator.GetEvent<WizardSelectedEvent>().Publish((int)toolId.Value);
        }
        void AnalyzeSelectedTool(int toolId)
        {
            // Casts the int payload back to ToolEnum and wraps it in a one-element array. This
            // replaces any earlier contents of that field before AnalyzeNowClick runs, so whatever
            // that call reads from the field holds only this tool.
            toolIdsToSelect = new ToolEnum[] { (ToolEnum)toolId };
            AnalyzeNowClick();
        }

        void StartupOptimizerWizard(int? id)
        {
            // As with the privacy wizard, the event goes out before navigation, and (int)id throws
            // if the parameter is null.
            eventAggregator.GetEvent<StartupOptimizerSelectedEvent>().Publish((int)id);
            AppContext.DisplayFullView("StartupOptimizerPage"); 
        }

        #region Interface

        /// <summary>
        /// The setters are public. Assigning one replaces the command wired in ProblemsViewModel
        /// without raising PropertyChanged, so a button that is already bound keeps the old
        /// command.
        /// </summary>
        public ICommand FixNowCommand { get { return fixNowCommand; } set { fixNowCommand = value; } }
        public ICommand ActivateNowCommand { get { return activateNowCommand; } set { activateNowCommand = value; } }
        public ICommand ReactivateNowCommand { get { return reactivateNowCommand; } set { reactivateNowCommand = value; } }
        public ICommand AddTimeCommand { get { return addTimeCommand; } set { addTimeCommand = value; } }
        public ICommand UpgradeTimeCommand { get { return upgradeTimeCommand; } set { upgradeTimeCommand = value; } }
        public ICommand HideOKCommand { get { return hideOKCommand; } set { hideOKCommand = value; } }
        public ICommand HideCancelCommand { get { return hideCancelCommand; } set { hideCancelCommand = value; } }
        public ICommand RepairToolCommand { get { return repairToolCommand; } set { repairToolCommand = value; } }
        public ICommand DontRepairToolCommand { get { return dontRepairToolCommand; } set { dontRepairToolCommand = value; } }
        public ICommand SummaryCloseCommand { get { return summaryCloseCommand; } set { summaryCloseCommand = value; } }
        public ICommand RepairSelectedToolCommand { get { return repairSelectedToolCommand; } set { repairSelectedToolCommand = value; } }
        public ICommand StartWizardCommand { get { return startWizardCommand; } set { startWizardCommand = value; } }
        public ICommand StartupOptimizerWizardCommand { get { return startupOptimizerWizardCommand; } set { startupOptimizerWizardCommand = value; } }
        public ICommand ActiveCareViewCommand { get { return activeCareViewCommand; } set { activeCareViewCommand = value; } }
        public ICommand LiveBoostViewCommand { get { return liveBoostViewCommand; } set { liveBoostViewCommand = value; } }
        public ICommand StoredPasswordsViewCommand { get { return storedPasswordsViewCommand; } set { storedPasswordsViewCommand = value; } }
        public ICommand InternetJunkCannotCleanOverlayOKButtonCommand { get { return internetJunkCannotCleanOverlayOKButtonCommand; } set { internetJunkCannotCleanOverlayOKButtonCommand = value; } }
        public ICommand HistoryCommand { get { return historyCommand; } set { historyCommand = value; } }
        public ICommand PrivacyShieldWizardCommand { get { return privacyShieldWizardCommand; } set { privacyShieldWizardCommand = value; } }
        public ICommand PCStatusCommand { get { return pCStatusCommand; } set { pCStatusCommand = value; } }
        public ICommand InstallSystemShieldCommand { get { return installSystemShieldCommand; } set { installSystemShieldCommand = value; } }
        public ICommand LearnAboutAVCommand { get { return learnAboutAVCommand; } set { learnAboutAVCommand = value; } }
        public ICommand DisableRTPMoreInfoCommand { get { return disableRTPMoreInfoCommand; } set { disableRTPMoreInfoCommand = value; } }
        public ICommand UpdateAVDefsCommand { get { return updateAVDefsCommand; } set { updateAVDefsCommand = value; } }
        public ICommand NavToAVScreenCommand { get { return navToAVScreenCommand; } set { navToAVScreenCommand = value; } }
     
        public ICommand LicenseAbusedOKCommand { get { return licenseAbusedOKCommand; } set { licenseAbusedOKCommand = value; } }
     
        public ICommand InstallPrivacyGuardianCommand { get { return installPrivacyGuardianCommand; } set { installPrivacyGuardianCommand = value; } }
        public ICommand MKInstallCommand { get { return mKInstallCommand; } set { mKInstallCommand = value; } }
        #endregion

        /// <summary>
        /// Raises PropertyChanged only when the new text differs, since string != compares content
        /// rather than references.
        /// </summary>
        public string ReactivateText
        {
            get { return reactivateText; }
            set
            {
                if (reactivateText != value)
                {
                    reactivateText = value;
                    RaisePropertyChanged(() => ReactivateText);
                }
            }
        }
    }
}
