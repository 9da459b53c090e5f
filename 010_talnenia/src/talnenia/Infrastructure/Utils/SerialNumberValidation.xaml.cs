/*
 * A view exported through MEF for the region named MainRegion, with a fresh instance per import.
 * After construction, MEF injects the view model, which becomes the DataContext that the XAML
 * bindings read.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace talnenia.Infrastructure.Utils
{
    /// <summary>
    /// Interaction logic for SerialNumberValidation.xaml
    /// </summary>
    [ViewExport(RegionName = "MainRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("SerialNumberValidation")]
    public partial class SerialNumberValidation : UserControl
    {
        public SerialNumberValidation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after the constructor, so bindings see the view model only once the import
        /// is satisfied. The getter returns null while DataContext holds any other type.
        /// </summary>
        [Import]
        SerialNumberValidationViewModel ViewModel
        {
            get { return this.DataContext as SerialNumberValidationViewModel; }
            set { this.DataContext = value; }
        }
    }
}
