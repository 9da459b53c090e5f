/*
 * The PC status view: memory, storage and startup figures, refresh, PC clean-up and memory
 * optimise. Its view model is shared, so the one that IntelliStatusSelectedEvent reaches is the
 * one every instance of this view shows.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SM.Reports.ViewModels;
using talnenia.Infrastructure;

namespace SM.Reports
{
    [ViewExport(RegionName = RegionNames.AppContent)]
    [ViewSortHint("900")]
    [Export("PCStatusTabView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class PCStatusTabView : UserControl
    {
        public PCStatusTabView() => InitializeComponent();

        [Import]
        private PCStatusTabViewModel ViewModel
        {
            get { return DataContext as PCStatusTabViewModel; }
            set { DataContext = value; }
        }
    }
}
