/*
 * The tools page: a tile for each tool the licence grants, opening the tool's screen or starting
 * the external tool. The menu's Clean, Speed Up, Protect, Recover and Manage entries all show it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using talnenia.Infrastructure;

namespace SM.Tools
{
    [ViewExport(RegionName = RegionNames.AppContent)]
    [ViewSortHint("900")]
    [Export(Strings.R.Clean_View_Name)]
    [Export(Strings.R.Speedup_View_Name)]
    [Export(Strings.R.Protect_View_Name)]
    [Export(Strings.R.Recover_View_Name)]
    [Export(Strings.R.Manage_View_Name)]
    public partial class ToolsView : UserControl
    {
        public ToolsView() => InitializeComponent();

        [Import]
        private ToolsViewModel ViewModel
        {
            get { return DataContext as ToolsViewModel; }
            set { DataContext = value; }
        }
    }
}
