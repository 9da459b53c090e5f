/*
 * Code-behind for the no-connection overlay: it only loads the XAML layout with its message and OK
 * button.
 */
namespace SystemMechanic.Views
{
    /// <summary>
    /// Interaction logic for NoInternetConnectionOverlayControl.xaml
    /// </summary>
    public partial class NoInternetConnectionOverlayControl
    {
        public NoInternetConnectionOverlayControl()
        {
            InitializeComponent();
        }
    }
}
