/*
 * The MEF composition: this program's parts, talnenia.Infrastructure's and the modules' (the
 * installer puts them in the Modules folder beside the program; the build copies them there too),
 * with the shared event aggregator, region manager and logger exported. The shell's regions fill
 * with the views exported for them, each module is initialised, the window starts on the overview,
 * and the shell is returned.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using talnenia.Infrastructure;
using SystemMechanic.Views;

namespace SystemMechanic
{
    public static class Bootstrapper
    {
        public const string ModulesFolder = "Modules";

        public static CompositionContainer CreateContainer(string appFolder)
        {
            AggregateCatalog catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(Bootstrapper).Assembly),
                new AssemblyCatalog(typeof(AppContext).Assembly));
            string modules = Path.Combine(appFolder, ModulesFolder);
            if (Directory.Exists(modules))
                catalog.Catalogs.Add(new DirectoryCatalog(modules));
            return Compose(catalog);
        }

        /// <summary>The container over the parts, with the shared event aggregator, region manager and logger.</summary>
        public static CompositionContainer Compose(ComposablePartCatalog catalog)
        {
            CompositionContainer container = new CompositionContainer(catalog);
            IEventAggregator events = new EventAggregator();
            container.ComposeExportedValue(events);
            container.ComposeExportedValue<IRegionManager>(new RegionManager(container));
            container.ComposeExportedValue<ILoggerFacade>(new LoggerAdapter());
            // The licence's periodic update and activations reach the shell and the menu.
            talnenia.Controller.EntitlementController.Instance.EntitlementUpdateFinishedEvent += (o, e) => events.GetEvent<EntitlementUpdatedEvent>().Publish(0);
            return container;
        }

        public static Shell Run()
        {
            CompositionContainer container = CreateContainer(AppDomain.CurrentDomain.BaseDirectory);
            RegionHost.Initialize((RegionManager)container.GetExportedValue<IRegionManager>(), container);
            Shell shell = container.GetExportedValue<Shell>();
            Start(container);
            return shell;
        }

        /// <summary>Initialises the modules, then starts the ActiveCare pass or the window's overview.</summary>
        public static void Start(CompositionContainer container)
        {
            foreach (IModule module in container.GetExportedValues<IModule>())
                module.Initialize();
            // Started with the ActiveCare command: the main module opens the toaster and runs the pass;
            // otherwise the window starts on the overview, as the menu's Overview item opens it.
            if (talnenia.Controller.Controller.IsActiveCare)
                container.GetExportedValue<IEventAggregator>().GetEvent<ActiveCareSchedulerEvent>().Publish(0);
            else
                container.GetExportedValue<MenuControlViewModel>().DashboardOverviewCommand.Execute(null);
        }
    }
}
