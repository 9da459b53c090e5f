#region [NameSpaces]
using talnenia.Infrastructure;
using talnenia.Resources.Resources;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
#endregion

namespace SM.LiveBoost
{
    /// <summary>
    /// Modules
    /// </summary>
    [ModuleExport(typeof(LiveBoostModule))]
    public class LiveBoostModule : IModule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        [ImportingConstructor]
        public LiveBoostModule()
        {
        }

        //Initializes the module
        public void Initialize()
        {
        }
    }
}
