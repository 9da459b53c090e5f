/*
 * Empty Prism module exported through MEF so the module catalog can discover and load it; its
 * constructor and Initialize do nothing.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using System.ComponentModel.Composition;

namespace talnenia.Infrastructure
{
    [ModuleExport(typeof(InfrastructureModule))]
    public class InfrastructureModule : IModule
    {
        [ImportingConstructor]
        public InfrastructureModule()
        {
        }

        public void Initialize()
        {
        }
    }
}
