/*
 * The full-window view of the NetBooster advanced settings: the TCP values now, as Windows ships them and as they were, the DNS choice, apply and the restores.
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
    [Export(WinSizeID.NetBooster_Default)]
    public partial class NetTunerView : UserControl
    {
        public NetTunerView() => InitializeComponent();

        [Import]
        private NetTunerViewModel ViewModel
        {
            get { return DataContext as NetTunerViewModel; }
            set { DataContext = value; }
        }
    }
}
