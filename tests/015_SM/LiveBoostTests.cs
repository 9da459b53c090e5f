/*
 * Checks Live Boost's menu view model and a native memory structure. The first test builds a MEF
 * container from the module, the menu and two empty exported pages. It also builds a region
 * manager over that container whose AppContent region reports each view it is given, and hands
 * that manager to AppContext. The test then drives the menu and checks which page was shown, which
 * id LBRealTimeSelectedEvent carried, and which entry has focus. The second test checks the
 * structure's marshalled size and its preset length.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Runtime.InteropServices;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using SM.LiveBoost;
using talnenia.Infrastructure;
using Xunit;
using AppContext = talnenia.Infrastructure.AppContext;

namespace talnenia.Tests.LiveBoost
{
    /// <summary>
    /// Live Boost's jobs that run without WPF. Its views, the real-time status view model and the
    /// power profiles hold WPF types (Visibility, FontWeight, the dispatcher), which Mono lacks, so
    /// the menu navigates here to stand-ins exported under the two pages' view names.
    /// </summary>
    [Collection("ACController")]
    public class LiveBoostTests
    {
        /// <summary>
        /// Navigation to this view name resolves to an empty type, which the test recognises by its
        /// type.
        /// </summary>
        [Export(ViewNames.LiveBoostRTSView)]
        public class StatusPage { }

        [Export(ViewNames.ManagePowerSenseView)]
        public class PowerSensePage { }

        [Fact]
        public void TheMenuOpensTheRealTimeStatusOnExpandOrClickAndPowerSenseOnItsClick()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(LiveBoostModule), typeof(LiveBoostMenuViewModel), typeof(StatusPage), typeof(PowerSensePage)));
            var events = new EventAggregator();
            container.ComposeExportedValue<IEventAggregator>(events);
            var regions = new RegionManager(container);
            object shown = null;
            // Captures each view the AppContent region receives; every assertion reads the most
            // recent one.
            regions.RegisterRegion(RegionNames.AppContent, view => shown = view);
            new AppContext(new LoggerAdapter(), regions);
            Assert.IsType<LiveBoostModule>(Assert.Single(container.GetExportedValues<IModule>()));
            var menu = container.GetExportedValue<LiveBoostMenuViewModel>();
            int selected = 0;
            events.GetEvent<LBRealTimeSelectedEvent>().Subscribe(id => selected = id);

            // Expanding the menu alone navigates to the status page, publishes 5 and focuses the
            // status entry.
            menu.LiveBoostExpanded = true;
            Assert.IsType<StatusPage>(shown);
            Assert.Equal(5, selected);
            Assert.True(menu.IsRealTimeStatusFocused);

            // Reset so that any publish from the PowerSense click would show up; the assertion
            // expects it to stay 0.
            selected = 0;
            menu.ManagePowerSenseCommand.Execute(null);
            Assert.IsType<PowerSensePage>(shown);
            Assert.Equal(0, selected);
            Assert.True(menu.IsManagePowerSenseFocused);

            menu.RealTimeStausCommand.Execute(null);
            Assert.IsType<StatusPage>(shown);
            Assert.Equal(5, selected);
        }

        [Fact]
        public void TheMemoryStatusPassedToWindowsCarriesItsLayoutAndSize()
        {
            // 64 bytes is the size of the Windows MEMORYSTATUSEX structure, so the marshalled
            // layout must match it.
            Assert.Equal(64, Marshal.SizeOf(typeof(MEMORYSTATUSEX)));
            // A new instance already carries that size in its length field, as the native call
            // requires.
            Assert.Equal(64u, new MEMORYSTATUSEX().length);
        }
    }
}
