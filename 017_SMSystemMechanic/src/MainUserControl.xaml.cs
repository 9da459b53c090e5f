/*
 * Exports one shared MEF instance of the main control, tagged for WorkspaceRegion; unlike the
 * classic view, it imports no view model.
 */
namespace SM.SystemMechanic {
    using talnenia.Infrastructure;
    using System.ComponentModel.Composition;
    using System.Windows.Controls;

    [ViewExport(RegionName = "WorkspaceRegion")]
    [Export("MainUserControl")]
    [Export("/Views/Home/Dashboard.xaml")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class MainUserControl : UserControl {

        public MainUserControl() {
            InitializeComponent();
        }
    }
}
