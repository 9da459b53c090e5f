/*
 * Declares the loading view for the main area and the Prism event types that modules exchange
 * through the event aggregator. Each event class has no members of its own, so its type alone is
 * the key. A module calls GetEvent<T>() for a class and then Publish with a payload, and every
 * subscriber on the same aggregator receives that payload. A subscriber's action must take the
 * payload type the class declares, which is an int for most of them.
 */
namespace talnenia.Infrastructure
{
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    [Export, PartCreationPolicy(CreationPolicy.Shared), ViewExport(RegionName="MainRegion")]
    public partial class LoadingScreen : UserControl
    {
        /// <summary>
        /// Because the part is exported as Shared, MEF builds this control once and gives the same
        /// instance to every import, so this constructor runs once per container.
        /// </summary>
        public LoadingScreen()
        {
            // Loads the markup, a single TextBlock named textBlock with no text, so the view shows
            // nothing until text is set on it.
            this.InitializeComponent();
        }
    }

    /// <summary>
    /// Subscribers are told apart by class, not by payload type, so an Action&lt;int&gt; subscribed
    /// here never receives other int events such as OverviewSelectedEvent.
    /// </summary>
    public class MenuSelectedEvent : CompositePresentationEvent<int>
    {
    }

    /// <summary>
    /// Carries a string rather than an int, so its subscribers take an Action&lt;string&gt;.
    /// </summary>
    public class AppCloseEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// Carries a bool, and each subscriber receives whichever of true or false the publisher
    /// passed.
    /// </summary>
    public class RepairSelectedEvent : CompositePresentationEvent<bool>
    {

    }
    public class ActivateNowSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class OverviewSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class HideClearedEvent : CompositePresentationEvent<int>
    {

    }

    public class LBRealTimeSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class EntitlementUpdatedEvent : CompositePresentationEvent<int>
    {

    }

    public class WizardSelectedEvent : CompositePresentationEvent<int>
    {

    }
    public class ReanalyzeSelectedToolEvent : CompositePresentationEvent<int>
    {

    }

    public class IntelliStatusSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class HistorySelectedEvent : CompositePresentationEvent<int>
    {

    }
    public class SafetyNetSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class FirewallReportSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class AntiMalwareReportSelectedEvent : CompositePresentationEvent<int>
    {

    }
    public class AntiMalwareProSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class MemoryMechanicSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class ProgramAcceleratorSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class HomePageToolRepairedEvent : CompositePresentationEvent<int>
    {

    }

    public class NetTunerSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class NetBoosterOptimizeSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class NetBoosterRestoreSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class PrivacyShieldSelectedEvent : CompositePresentationEvent<int>
    {

    }


    public class ActiveCareSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class ActiveCareSchedulerEvent : CompositePresentationEvent<int>
    {

    }

    public class ActiveCareToasterEvent : CompositePresentationEvent<int>
    {

    }

    public class ActiveCareShowEvent : CompositePresentationEvent<int>
    {

    }

    public class ActiveCareHideEvent : CompositePresentationEvent<int>
    {

    }

    public class OptionsSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class OptionsClosedEvent : CompositePresentationEvent<int>
    {

    }

    /// <summary>
    /// Carries object, so any value, null included, may be published, and a subscriber must check
    /// and cast it before use.
    /// </summary>
    public class AboutWindowSelectedEvent : CompositePresentationEvent<object>
    {

    }

    public class InstallOnAnotherComputerSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class ActivationKeySelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class StartupOptimizerSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class UICultureChangeEvent : CompositePresentationEvent<int>
    {

    }

    /// <summary>
    /// Carries a bool, so this one type serves both states, and the value passed to Publish decides
    /// which one subscribers see.
    /// </summary>
    public class MenuLockUnlockEvent : CompositePresentationEvent<bool>
    {

    }
    public class SSSettingsSelectedEvent : CompositePresentationEvent<int>
    {

    }

    /// <summary>
    /// Unlike the other SS events, which carry an int, this one carries a string.
    /// </summary>
    public class SSWizardScanSelectedEvent : CompositePresentationEvent<string>
    {

    }

    public class SSQuarantineSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class SSHistorySelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class SSDefsUpdatedEvent : CompositePresentationEvent<int>
    {

    }

    public class InstallSystemShieldEvent : CompositePresentationEvent<int>
    {

    }

    /// <summary>
    /// Kept apart from InstallSystemShieldEvent and SystemShieldInstalledEvent as its own type, so
    /// publishing it reaches only this type's subscribers.
    /// </summary>
    public class FistTimeSystemShieldInstallEvent : CompositePresentationEvent<int>
    {

    }

    public class SystemShieldInstalledEvent : CompositePresentationEvent<int>
    {

    }

    public class SystemShieldAVConflictEvent : CompositePresentationEvent<int>
    {

    }

    public class SystemShieldEnableEvent : CompositePresentationEvent<int>
    {

    }

    public class SystemShieldUpdateEvent : CompositePresentationEvent<int>
    {

    }

    public class SearchRecoverySelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class DriveScrubberBootableUSBWizardSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class DriveScrubberWipeWizardSelectedEvent : CompositePresentationEvent<int>
    {

    }

    public class InstallPrivacyGuardianEvent : CompositePresentationEvent<int>
    {

    }

    public class InstallMalwareKillerEvent : CompositePresentationEvent<int>
    {

    }

    /// <summary>
    /// Carries the name of the browser item the dashboard added.
    /// </summary>
    public class BrowserItemAddedEvent : CompositePresentationEvent<string>
    {

    }
}
