using System.ComponentModel.Composition.Hosting;
using System.IO;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Infrastructure;
using Xunit;
using AppContext = talnenia.Infrastructure.AppContext;
using Bootstrapper = global::SystemMechanic.Bootstrapper;

namespace talnenia.Tests.SystemMechanic
{
    /// <summary>
    /// The program's start through its own composition (Bootstrapper) over the parts that Mono loads:
    /// the program's and Infrastructure's assemblies hold WPF views, which Mono can't load, and the
    /// overview's first action reads WPF's Application, so the test stops at the event it runs on.
    /// </summary>
    [Collection("ACController")]
    public class StartTests
    {
        /// <summary>Stands for the Overview view that MainRegion holds once it is filled.</summary>
        public class Overview { }

        private static CompositionContainer Compose()
        {
            return Bootstrapper.Compose(new TypeCatalog(typeof(AppContext), typeof(MenuControlViewModel)));
        }

        [Fact]
        public void TheProgramFindsItselfInTheProductTable()
        {
            var properties = new AppProperties();
            properties.SetApplicationInfo(Path.GetFileName(typeof(Bootstrapper).Assembly.Location));

            Assert.Equal(ApplicationConstants.NU_ApplicationId, properties.ApplicationId);
            Assert.Equal(CommonConstants.SelsarexUtility, properties.ApplicationFolderName);
        }

        [Fact]
        public void TheStartOpensTheOverviewAndStartsItsFirstActionOnce()
        {
            var container = Compose();
            var regions = (RegionManager)container.GetExportedValue<IRegionManager>();
            object main = null;
            regions.RegisterRegion(RegionNames.AppContent, view => main = view);
            regions.AddToRegion(RegionNames.AppContent, new Overview());
            container.GetExportedValue<AppContext>();
            int firstActions = 0;
            container.GetExportedValue<IEventAggregator>().GetEvent<OverviewSelectedEvent>().Subscribe(id => firstActions++);

            Bootstrapper.Start(container);

            Assert.Equal(1, firstActions);
            Assert.IsType<Overview>(main);
            Assert.True(talnenia.Controller.Controller.IsDashBoardDisplayed);
        }

        [Fact]
        public void AFinishedEntitlementUpdateRefreshesTheShellAndTheMenu()
        {
            var container = Compose();
            var menu = container.GetExportedValue<MenuControlViewModel>();
            int updates = 0;
            container.GetExportedValue<IEventAggregator>().GetEvent<EntitlementUpdatedEvent>().Subscribe(id => updates++);
            menu.IsDashboardExist = true;
            int port = TestSupport.FreePort();
            using (new LicenceServer.LicenceServer(port))
                TestSupport.WithLicenceHost(port, () => EntitlementController.Instance.AutoUpdateEntitlement());

            Assert.Equal(1, updates);
            Assert.False(menu.IsDashboardExist);
        }
    }
}
