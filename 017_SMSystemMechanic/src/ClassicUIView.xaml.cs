/*
 * Exports one shared MEF instance of this control, tagged for ClassicRegion.
 */
namespace SM.SystemMechanic {
    using talnenia.Infrastructure;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;

    [ViewExport(RegionName = "ClassicRegion")]
    [Export("ClassicUIView")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ClassicUIView : UserControl {

        public ClassicUIView() {
            InitializeComponent();
        }

        /// <summary>
        /// MEF injects the view model here after construction, making it the DataContext; the
        /// getter yields null if DataContext holds another type.
        /// </summary>
        [Import]
        private MainUserControlViewModel ViewModel {
            get { return DataContext as MainUserControlViewModel; }
            set { DataContext = value; }
        }
    }
}
