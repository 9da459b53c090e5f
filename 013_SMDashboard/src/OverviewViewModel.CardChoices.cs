/*
 * Turns each choice on an overview recommendation card into an action, then clears the choice so
 * the card can be picked again. Each card binds an integer index. In most cards index 0 publishes
 * an event on the shared event aggregator and opens a view through AppContext, while index 1 shows
 * the hide dialog and stores in hideDialogToolId which card that dialog is about. The power and
 * disk-write cards instead switch the matching AppMessangerModel flag off on index 1. The boolean
 * properties hold which maintenance tools apply and notify bindings on every write, and one
 * read-only flag follows the entitlement level.
 */
namespace SM.Dashboard
{
    using talnenia.Controller;
    using talnenia.Infrastructure;
    using talnenia.SDK.Interop;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.Prism.ViewModel;
    using System;
    using System.Runtime.CompilerServices;

    public partial class OverviewViewModel : NotificationObject
    {
        /// <summary>
        /// Index chosen on the security optimizer card. The setter acts on the incoming value, then
        /// always stores -1, so a read after any write returns -1.
        /// </summary>
        public int SecurityOptimizerSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return securityOptimizerSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // One ToolEnum value serves as both the wizard event payload and the hide dialog
                // id, so both paths refer to the same tool.
                ToolEnum tool = ToolEnum.SecurityOptimizer;
                // Any value other than 0 or 1 takes no action and only resets the index. That
                // includes the -1 a binding may write back after the reset.
                if (value == 0)
                {
                    this.eventAggregator.GetEvent<WizardSelectedEvent>().Publish((int) tool);
                }
                else if (value == 1)
                {
                    // The dialog is made visible before the id is stored. Both writes happen in
                    // this one setter call, so the id is set by the time the setter returns.
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = (int) tool;
                }
                // Resetting to -1 and raising the change clears the selection in the bound
                // control. Choosing the same entry again then produces a new set call instead of
                // being treated as an unchanged value.
                this.securityOptimizerSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.SecurityOptimizerSelectedIndex);
            }
        }

        /// <summary>
        /// Index 0 opens the startup optimizer in the full Workspace view. Index 1 asks to hide
        /// this card with id 90.
        /// </summary>
        public int StartupOptimizerSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return startupOptimizerSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == 0)
                {
                    // Payload 2 is all that separates this card's event from the recommendation
                    // card below, which publishes 1 on the same event before the same view switch.
                    this.eventAggregator.GetEvent<StartupOptimizerSelectedEvent>().Publish(2);
                    AppContext.DisplayFullView("Workspace");
                }
                else if (value == 1)
                {
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = 90;
                }
                this.startupOptimizerSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.StartupOptimizerSelectedIndex);
            }
        }

        /// <summary>
        /// Second startup card: it has the same two actions as the card above, with a different
        /// event payload and hide id.
        /// </summary>
        public int StartupOptimizerRecommendationSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return startupOptimizerRecommendationSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == 0)
                {
                    this.eventAggregator.GetEvent<StartupOptimizerSelectedEvent>().Publish(1);
                    AppContext.DisplayFullView("Workspace");
                }
                else if (value == 1)
                {
                    this.IsHideDialogVisible = true;
                    // This id differs from the 90 stored by the other startup card, so hiding
                    // either card records its own id.
                    this.hideDialogToolId = 8050;
                }
                this.startupOptimizerRecommendationSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.StartupOptimizerRecommendationSelectedIndex);
            }
        }

        /// <summary>
        /// Index 0 opens the ActiveCare view, index 1 asks to hide this card with id 1.
        /// </summary>
        public int ActiveCareSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return activeCareSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == 0)
                {
                    // The steps run in a fixed order: publish the selection event, request
                    // navigation to ActiveCare with AppContext.NavigationCallback as the
                    // completion handler, then publish 0 on MenuSelectedEvent.
                    this.eventAggregator.GetEvent<ActiveCareSelectedEvent>().Publish(4);
                    AppContext.DisplayView("ActiveCare", new Action<NavigationResult>(AppContext.NavigationCallback), true);
                    this.eventAggregator.GetEvent<MenuSelectedEvent>().Publish(0);
                }
                else if (value == 1)
                {
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = 1;
                }
                this.activeCareSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.ActiveCareSelectedIndex);
            }
        }

        /// <summary>
        /// Index 0 opens Utilities with the same payload as the RAMJet card. Only the hide id tells
        /// the two cards apart: 470 here, 480 there.
        /// </summary>
        public int OptiCoreSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return optiCoreSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == 0)
                {
                    // Here navigation to Utilities is requested before the event is published, the
                    // reverse of the ActiveCare order.
                    AppContext.DisplayView("Utilities", new Action<NavigationResult>(AppContext.NavigationCallback), true);
                    this.eventAggregator.GetEvent<LBRealTimeSelectedEvent>().Publish(0xb);
                }
                else if (value == 1)
                {
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = 470;
                }
                this.optiCoreSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.OptiCoreSelectedIndex);
            }
        }

        /// <summary>
        /// Same actions as the OptiCore card. Index 0 goes to Utilities with payload 0xb, and index
        /// 1 stores hide id 480.
        /// </summary>
        public int RAMJetSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ramJetSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == 0)
                {
                    AppContext.DisplayView("Utilities", new Action<NavigationResult>(AppContext.NavigationCallback), true);
                    this.eventAggregator.GetEvent<LBRealTimeSelectedEvent>().Publish(0xb);
                }
                else if (value == 1)
                {
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = 480;
                }
                this.ramJetSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.RAMJetSelectedIndex);
            }
        }

        /// <summary>
        /// The only action on this card is index 0, which shows the hide dialog. No view is opened,
        /// and index 1 does nothing beyond the reset.
        /// </summary>
        public int StoredPasswordsSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return storedPasswordsSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value == 0)
                {
                    this.IsHideDialogVisible = true;
                    this.hideDialogToolId = 0x127;
                }
                this.storedPasswordsSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.StoredPasswordsSelectedIndex);
            }
        }

        public int PowerSenseSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return powerSenseSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The condition reduces to value == 1. Index 1 turns the power feature off through
                // the shared AppMessangerModel flag, and index 0 or any other value leaves it
                // unchanged. Nothing here turns the feature back on.
                if ((value != 0) && (value == 1))
                {
                    AppMessangerModel.IsPowerSenseEnabled = false;
                }
                this.powerSenseSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.PowerSenseSelectedIndex);
            }
        }

        /// <summary>
        /// Same pattern as PowerSense, but applied to the disk-write feature flag.
        /// </summary>
        public int AcceleWriteSelectedIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return acceleWriteSelectedIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only index 1 switches the feature off, for example a card choice of 1 sets
                // IsAcceleWriteEnabled to false. A choice of 0 only resets the index.
                if ((value != 0) && (value == 1))
                {
                    AppMessangerModel.IsAcceleWriteEnabled = false;
                }
                this.acceleWriteSelectedIndex = -1;
                base.RaisePropertyChanged<int>(() => this.AcceleWriteSelectedIndex);
            }
        }

        /// <summary>
        /// Marks whether memory defrag applies. Every write raises a change, even when the new
        /// value equals the old one.
        /// </summary>
        public bool IsMemoryDefrag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isMemoryDefrag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isMemoryDefrag = value;
                base.RaisePropertyChanged<bool>(() => this.IsMemoryDefrag);
            }
        }

        /// <summary>
        /// Read-only and computed on every get from EntitlementController.IsUltimate. No change is
        /// raised here, so a binding sees a new entitlement only when it reads the property again.
        /// </summary>
        public bool IsAddTimeLinkVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return EntitlementController.IsUltimate;
            }
        }

        /// <summary>
        /// The tool flags from here to the end share one pattern: a plain backing field, and a
        /// change notification on every write with no equality check.
        /// </summary>
        public bool IsDiskDefrag
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isDiskDefrag;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isDiskDefrag = value;
                base.RaisePropertyChanged<bool>(() => this.IsDiskDefrag);
            }
        }

        public bool IsInternetCleaner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isInternetCleaner;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isInternetCleaner = value;
                base.RaisePropertyChanged<bool>(() => this.IsInternetCleaner);
            }
        }

        public bool IsWindowsCleaner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isWindowsCleaner;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isWindowsCleaner = value;
                base.RaisePropertyChanged<bool>(() => this.IsWindowsCleaner);
            }
        }

        public bool IsRegistryTuner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isRegistryTuner;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isRegistryTuner = value;
                base.RaisePropertyChanged<bool>(() => this.IsRegistryTuner);
            }
        }

        public bool IsRegistryCompactor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isRegistryCompactor;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isRegistryCompactor = value;
                base.RaisePropertyChanged<bool>(() => this.IsRegistryCompactor);
            }
        }

        /// <summary>
        /// Marks whether the net booster tool applies. Nothing in the card handlers above reads it.
        /// </summary>
        public bool IsNetBooster
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isNetBooster;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isNetBooster = value;
                base.RaisePropertyChanged<bool>(() => this.IsNetBooster);
            }
        }

        /// <summary>
        /// Kept apart from SecurityOptimizerSelectedIndex. That setter never reads this flag, so a
        /// card choice is handled whatever its value.
        /// </summary>
        public bool IsSecurityOptimizer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isSecurityOptimizer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isSecurityOptimizer = value;
                base.RaisePropertyChanged<bool>(() => this.IsSecurityOptimizer);
            }
        }

        /// <summary>
        /// Same for the startup cards: their setters act on any index 0 or 1 without consulting
        /// this flag.
        /// </summary>
        public bool IsStartupOptimizer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isStartupOptimizer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isStartupOptimizer = value;
                base.RaisePropertyChanged<bool>(() => this.IsStartupOptimizer);
            }
        }

        public bool IsPrivacyShield
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isPrivacyShield;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isPrivacyShield = value;
                base.RaisePropertyChanged<bool>(() => this.IsPrivacyShield);
            }
        }

        /// <summary>
        /// Last flag in the set. Like the others, it is only stored and announced, with no side
        /// effect on any card.
        /// </summary>
        public bool IsRepairBrokenInternet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.isRepairBrokenInternet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.isRepairBrokenInternet = value;
                base.RaisePropertyChanged<bool>(() => this.IsRepairBrokenInternet);
            }
        }
    }
}
