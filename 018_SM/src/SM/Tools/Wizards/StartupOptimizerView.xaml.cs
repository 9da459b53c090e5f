/*
 * The full-window view of the Startup Optimizer: the startup items by category to switch on or off, sorting, the expert view and the revert.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SM.Tools.Wizards.ViewModels;
using talnenia.Infrastructure;

namespace SM.Tools.Wizards
{
    [ViewExport(RegionName = RegionNames.AppWindowContent)]
    [ViewSortHint("900")]
    [Export(WinSizeID.StartupOptimizer_Default)]
    [Export("StartupOptimizerPage")]
    [Export("Workspace")]
    public partial class StartupOptimizerView : UserControl
    {
        public StartupOptimizerView() => InitializeComponent();

        [Import]
        private StartupOptimizerViewModel ViewModel
        {
            get { return DataContext as StartupOptimizerViewModel; }
            set { DataContext = value; }
        }
    }
}
