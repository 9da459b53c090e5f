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
                return JFIGJBNCFKAJNIAPBACIGLIJHLBIICIGKCHG;
            }
            set
            {
                // Compares references so that assigning the same view model again raises no
                // redundant PropertyChanged. The lambda form gives a property name that is checked
                // at compile time.
                if (JFIGJBNCFKAJNIAPBACIGLIJHLBIICIGKCHG != value)
                {
                    JFIGJBNCFKAJNIAPBACIGLIJHLBIICIGKCHG = value;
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

        public ICommand RepairCommand { get { return ECMIEHAOCOEBKCBICEAHCMLFILMLBBBEBBNG; } set { ECMIEHAOCOEBKCBICEAHCMLFILMLBBBEBBNG = value; } }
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
            GMOLIKNJBIGEHFICBLHIFBMCEANENNHAIAIG = new ToolEnum[] { (ToolEnum)toolId };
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
        public ICommand FixNowCommand { get { return JNKMKAIBAMJMCPIHBDKIHPFCGPHFFANDOGMK; } set { JNKMKAIBAMJMCPIHBDKIHPFCGPHFFANDOGMK = value; } }
        public ICommand ActivateNowCommand { get { return CKHPKPLJKPKHOOIPJGNADBBBCGKFEMEFMJJA; } set { CKHPKPLJKPKHOOIPJGNADBBBCGKFEMEFMJJA = value; } }
        public ICommand ReactivateNowCommand { get { return FOPCFFPLIADHBNIPCDCIGJIHKPJEFCBCHNPA; } set { FOPCFFPLIADHBNIPCDCIGJIHKPJEFCBCHNPA = value; } }
        public ICommand AddTimeCommand { get { return FFDJAEDKOCHIEDEMPOKKHICIFBNMHNADHOJA; } set { FFDJAEDKOCHIEDEMPOKKHICIFBNMHNADHOJA = value; } }
        public ICommand UpgradeTimeCommand { get { return GBGAPGJBMHGAADIIDFKCFJOBPLOLNCDNHAJB; } set { GBGAPGJBMHGAADIIDFKCFJOBPLOLNCDNHAJB = value; } }
        public ICommand HideOKCommand { get { return PEBLLHMDDHGDDLLHNEBLMDCIBPELCHCANKCK; } set { PEBLLHMDDHGDDLLHNEBLMDCIBPELCHCANKCK = value; } }
        public ICommand HideCancelCommand { get { return ABMKFCCLIPKICENOIBAIFGJDBOBIFJACEHNE; } set { ABMKFCCLIPKICENOIBAIFGJDBOBIFJACEHNE = value; } }
        public ICommand RepairToolCommand { get { return BLDHOFOAJGNKBKBMEJPNFEHOKLIKEDELNDPE; } set { BLDHOFOAJGNKBKBMEJPNFEHOKLIKEDELNDPE = value; } }
        public ICommand DontRepairToolCommand { get { return LFCADKEOIKFOKIAJOEIJFCJGBCBHNGEPMJIA; } set { LFCADKEOIKFOKIAJOEIJFCJGBCBHNGEPMJIA = value; } }
        public ICommand SummaryCloseCommand { get { return FMNPKABLFBJFKDBCGBLNFNKPJCNNACHPDLAK; } set { FMNPKABLFBJFKDBCGBLNFNKPJCNNACHPDLAK = value; } }
        public ICommand RepairSelectedToolCommand { get { return NIABDFHKGBFHFLFFPNDOCDCFLFPCBIFBNNNM; } set { NIABDFHKGBFHFLFFPNDOCDCFLFPCBIFBNNNM = value; } }
        public ICommand StartWizardCommand { get { return BDMHHEHFEDGJLLDDMNGLDLCILBNGJPOFHDLI; } set { BDMHHEHFEDGJLLDDMNGLDLCILBNGJPOFHDLI = value; } }
        public ICommand StartupOptimizerWizardCommand { get { return EELHENHNIMMAFPLGLPDHHNMEEJHEGMDOHAJA; } set { EELHENHNIMMAFPLGLPDHHNMEEJHEGMDOHAJA = value; } }
        public ICommand ActiveCareViewCommand { get { return MOKCLKBJNDCCJPDDEMGKGFPMPJMINEGFDBNI; } set { MOKCLKBJNDCCJPDDEMGKGFPMPJMINEGFDBNI = value; } }
        public ICommand LiveBoostViewCommand { get { return COHDOJKGDKMFMOBOINJIHNANADHMPBANGNKF; } set { COHDOJKGDKMFMOBOINJIHNANADHMPBANGNKF = value; } }
        public ICommand StoredPasswordsViewCommand { get { return KNEDGMECLLHHBCAMPBLKPIBCBODJMPIINONH; } set { KNEDGMECLLHHBCAMPBLKPIBCBODJMPIINONH = value; } }
        public ICommand InternetJunkCannotCleanOverlayOKButtonCommand { get { return DKMHFKIJFGBIEBGGKLBMEFBLMIEMJEINPJJO; } set { DKMHFKIJFGBIEBGGKLBMEFBLMIEMJEINPJJO = value; } }
        public ICommand HistoryCommand { get { return CEBGCBHIJIGMNGDNMOACEKAFODJNCNCHGCLF; } set { CEBGCBHIJIGMNGDNMOACEKAFODJNCNCHGCLF = value; } }
        public ICommand PrivacyShieldWizardCommand { get { return FDKEELKJEEGIIBIKFAAMCPIPOHIFFMDOPMEG; } set { FDKEELKJEEGIIBIKFAAMCPIPOHIFFMDOPMEG = value; } }
        public ICommand PCStatusCommand { get { return HCHPCDNFMNPGKNJADFHKIFACFCCFMMHGDLGN; } set { HCHPCDNFMNPGKNJADFHKIFACFCCFMMHGDLGN = value; } }
        public ICommand InstallSystemShieldCommand { get { return OFMJMPJBNEEKEHJCMDNGGDOBMKGMDCLNECHD; } set { OFMJMPJBNEEKEHJCMDNGGDOBMKGMDCLNECHD = value; } }
        public ICommand LearnAboutAVCommand { get { return BJALIINMIJHOFBFFNBBLEPPLGNGIIPHIAELB; } set { BJALIINMIJHOFBFFNBBLEPPLGNGIIPHIAELB = value; } }
        public ICommand DisableRTPMoreInfoCommand { get { return MJCEDOJMHIDMDGOBCFNEMDPEOCEMHNOOIIBG; } set { MJCEDOJMHIDMDGOBCFNEMDPEOCEMHNOOIIBG = value; } }
        public ICommand UpdateAVDefsCommand { get { return EJBGEAADLAEBKONONLACIGGDOEIALJPGBKNJ; } set { EJBGEAADLAEBKONONLACIGGDOEIALJPGBKNJ = value; } }
        public ICommand NavToAVScreenCommand { get { return GPCHMHNAFOBDKBKEFDEGJMDICHOPIHGLNOLO; } set { GPCHMHNAFOBDKBKEFDEGJMDICHOPIHGLNOLO = value; } }
     
        public ICommand LicenseAbusedOKCommand { get { return FDJGKKEDOAHJEBBKGGKEGLPDPLJKKPAFPICA; } set { FDJGKKEDOAHJEBBKGGKEGLPDPLJKKPAFPICA = value; } }
     
        public ICommand InstallPrivacyGuardianCommand { get { return DFFHCCJPMNGJIMCAHIKEKJDOIPFPKBIJCBOL; } set { DFFHCCJPMNGJIMCAHIKEKJDOIPFPKBIJCBOL = value; } }
        public ICommand MKInstallCommand { get { return NJMLJJDANMEAFNHNPAPFEABDPDNGPPFKJNNK; } set { NJMLJJDANMEAFNHNPAPFEABDPDNGPPFKJNNK = value; } }
        #endregion

        /// <summary>
        /// Raises PropertyChanged only when the new text differs, since string != compares content
        /// rather than references.
        /// </summary>
        public string ReactivateText
        {
            get { return DFBGPKMJLGMBOMJLMEMDPIHDJKMEMDGDHLNN; }
            set
            {
                if (DFBGPKMJLGMBOMJLMEMDPIHDJKMEMDGDHLNN != value)
                {
                    DFBGPKMJLGMBOMJLMEMDPIHDJKMEMDGDHLNN = value;
                    RaisePropertyChanged(() => ReactivateText);
                }
            }
        }
    }
}
