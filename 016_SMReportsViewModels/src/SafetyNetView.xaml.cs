/*
 * The full-window Safety Net view: the registry backups, undo or discard the selected one, exit.
 * The shell's Safety Net button opens it under the contract name SharedConstants.DefaultSafetynetcatID.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SM.Reports.ViewModels;
using talnenia.Infrastructure;

namespace SM.Reports
{
    [ViewExport(RegionName = RegionNames.AppWindowContent)]
    [ViewSortHint("900")]
    [Export("SafetyNetView")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SafetyNetView : UserControl
    {
        public SafetyNetView() => InitializeComponent();

        [Import]
        private SafetyNetViewModel ViewModel
        {
            get { return DataContext as SafetyNetViewModel; }
            set { DataContext = value; }
        }
    }
}
