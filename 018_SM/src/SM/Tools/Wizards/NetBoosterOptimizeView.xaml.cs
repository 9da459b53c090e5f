/*
 * The full-window view of the NetBooster board: optimise, or restore the original or Windows default settings, with a confirmation.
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
    [Export(WinSizeID.BoardNetBoosterNew_Default)]
    public partial class NetBoosterOptimizeView : UserControl
    {
        public NetBoosterOptimizeView() => InitializeComponent();

        [Import]
        private NetBoosterOptimizeViewModel ViewModel
        {
            get { return DataContext as NetBoosterOptimizeViewModel; }
            set { DataContext = value; }
        }
    }
}
