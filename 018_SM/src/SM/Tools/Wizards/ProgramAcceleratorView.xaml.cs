/*
 * The full-window view of Program Accelerator and Disk Defrag: the fixed drives to pick, analyze, optimise, cancel and their results.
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
    [Export(WinSizeID.ProgAccelerator_Default)]
    // Also the name its Start over button opens it by.
    [Export("934")]
    public partial class ProgramAcceleratorView : UserControl
    {
        public ProgramAcceleratorView() => InitializeComponent();

        [Import]
        private ProgramAcceleratorViewModel ViewModel
        {
            get { return DataContext as ProgramAcceleratorViewModel; }
            set { DataContext = value; }
        }
    }
}
