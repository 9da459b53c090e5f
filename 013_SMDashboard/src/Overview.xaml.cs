/*
 * A MEF-exported, shared overview view placed in MainRegion. Its view model comes through a MEF
 * import and is stored as the DataContext, so XAML bindings resolve against it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using talnenia.Controller;
using SM.Dashboard;
using talnenia.Infrastructure;
namespace SM.Dashboard
{
    /// <summary>
    /// Interaction logic for Overview.xaml
    /// </summary>
    [Export("Overview")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [ViewExport(RegionName = "MainRegion")]
    public partial class Overview : System.Windows.Controls.UserControl
    {
        #region Constructors
        public Overview()
        {
            InitializeComponent();
        }
        #endregion Constructors
        #region Private_variables

        #endregion Private_variables

        #region Imports
        /// <summary>
        /// The setter stores the imported view model as the DataContext. The getter casts it back
        /// and returns null if the DataContext holds any other type.
        /// </summary>
        [Import]
        private OverviewViewModel viewModel
        {
            get
            {
                return this.DataContext as OverviewViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion Imports
    }
}
