/*
 * Exports an IModule through MEF so that Prism's host shell loads the dashboard assembly.
 */
using System.Windows;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;


namespace SM.Dashboard
{
    [ModuleExport(typeof(DashboardModule))]
    public class DashboardModule : IModule
    {
        [ImportingConstructor]
        public DashboardModule()
        {

        }
        /// <summary>
        /// Prism calls this once after construction, and it registers nothing.
        /// </summary>
        public void Initialize()
        {

        }


    }

}
