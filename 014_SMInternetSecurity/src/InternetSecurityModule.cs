/*
 * Prism module exported through MEF. Its constructor and Initialize are both empty, so loading it
 * runs no setup of its own.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

namespace SM.InternetSecurity
{
    [ModuleExport(typeof(InternetSecurityModule))]
    public class InternetSecurityModule : IModule
    {
        [ImportingConstructor]
        public InternetSecurityModule()
        {
        }

        public void Initialize()
        {
        }
    }
}
