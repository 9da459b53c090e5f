/*
 * Checks the firewall page's view model. The first test composes it through MEF with the internet
 * security module; the other two construct it directly. Publishing FirewallReportSelectedEvent
 * makes the page act on the stored monitoring setting. With monitoring off it shows the
 * not-monitored panel and an enable button; with it on, a check runs and then replaces the
 * scanning panel with the firewall's state. Each test writes the setting into the shared user
 * store before publishing.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using SM.InternetSecurity;
using SM.InternetSecurity.ViewModels;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using Xunit;
using R = talnenia.Resources.Resources.Resources;

namespace talnenia.Tests.InternetSecurity
{
    /// <summary>The firewall page as the menu reaches it: FirewallReportSelectedEvent, then its buttons.</summary>
    [Collection("ACController")]
    public class FirewallTests
    {
        private static UserDBController Store => UserDBController.Instance;

        private static void SetMonitoring(bool on)
        {
            // bool.ToString gives "True" or "False", which StoredMonitoring reads back as a bool.
            Store.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SMFirewallMonitor, on.ToString(), true);
        }

        private static bool StoredMonitoring => Store.SelectBoolValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SMFirewallMonitor);

        [Fact]
        public void WithMonitoringOffTheSelectedPageShowsNotMonitoredAndOffersToEnableMonitoring()
        {
            SetMonitoring(false);
            var events = new EventAggregator();
            var container = new CompositionContainer(new TypeCatalog(typeof(InternetSecurityModule), typeof(FirewallViewModel)));
            container.ComposeExportedValue<IEventAggregator>(events);
            Assert.IsType<InternetSecurityModule>(Assert.Single(container.GetExportedValues<IModule>()));
            var page = container.GetExportedValue<FirewallViewModel>();
            // Before any report is selected, the page starts on its scanning panel.
            Assert.True(page.FirewallScanningControl_Visibility);

            // Publishing is what makes the page read the setting and switch panels.
            events.GetEvent<FirewallReportSelectedEvent>().Publish(0);

            Assert.True(page.FirewallNotMonitoredControl_Visibility);
            Assert.False(page.FirewallScanningControl_Visibility);
            Assert.False(page.FirewallDetectedControl_Visibility);
            // The firewall control button stays disabled while the firewall is not monitored.
            Assert.False(page.Btn_FW_Control_Enabled);
            Assert.Equal(R.GeneralProperty_Enable, page.Btn_FW_Monitoring_Content);
            Assert.Equal(string.Format(R.Txt_WindowsFirewallMonitoring_Enable, AppProperties.ApplicationName), page.Txt_WindowsFirewallMonitoring);
        }

        [Fact]
        public void WithMonitoringOnTheCheckThroughTheEngineShowsTheFirewallOffAndOffersToEnableIt()
        {
            SetMonitoring(true);
            var events = new EventAggregator();
            // Built without MEF because the constructor needs only the aggregator.
            var page = new FirewallViewModel(events);

            events.GetEvent<FirewallReportSelectedEvent>().Publish(0);
            // Polls every 100 ms for at most 600 tries, 60 seconds, and leaves as soon as the
            // scanning panel hides. On timeout the assertions below fail instead of hanging.
            for (int i = 0; i < 600 && page.FirewallScanningControl_Visibility; i++)
                System.Threading.Thread.Sleep(100);

            // The engine stand-in reports no firewall on.
            Assert.True(page.FirewallDisabledControl_Visibility);
            Assert.False(page.FirewallNotMonitoredControl_Visibility);
            Assert.True(page.Btn_FW_Control_Enabled);
            Assert.Equal(R.GeneralProperty_Enable, page.Btn_FW_Control_Content);
            // Turns monitoring back off for the tests that share the store.
            SetMonitoring(false);
        }

        [Fact]
        public void TheMonitoringButtonFlipsTheStoredSettingBothWays()
        {
            SetMonitoring(false);
            var page = new FirewallViewModel(new EventAggregator());

            // Each execution flips the stored setting. The button text names the next action:
            // Disable while monitoring is on, Enable while it is off.
            page.Btn_FW_Monitoring_Command.Execute(null);
            Assert.True(StoredMonitoring);
            Assert.Equal(R.GeneralProperty_Disable, page.Btn_FW_Monitoring_Content);

            page.Btn_FW_Monitoring_Command.Execute(null);
            Assert.False(StoredMonitoring);
            Assert.Equal(R.GeneralProperty_Enable, page.Btn_FW_Monitoring_Content);
            // Switching monitoring off also returns the page to its not-monitored panel.
            Assert.True(page.FirewallNotMonitoredControl_Visibility);
        }
    }
}
