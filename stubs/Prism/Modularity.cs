/*
 * Stand-in for Prism 4's module contract (Microsoft.Practices.Prism.Modularity.IModule) and its MEF
 * export attribute (Microsoft.Practices.Prism.MefExtensions.Modularity.ModuleExportAttribute); Prism 4
 * is not served. A module class is exported under the IModule contract, with its type as metadata,
 * so the host can import every IModule and call Initialize.
 */
using System;
using System.ComponentModel.Composition;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute
    {
        public ModuleExportAttribute(Type moduleType)
            : base(typeof(Microsoft.Practices.Prism.Modularity.IModule))
        {
            ModuleType = moduleType;
        }

        public Type ModuleType { get; private set; }
    }
}
