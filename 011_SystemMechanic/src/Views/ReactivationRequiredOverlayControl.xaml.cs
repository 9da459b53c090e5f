/*
 * Code-behind for the reactivation overlay: it only loads the XAML layout with its title, message,
 * OK and Cancel buttons.
 */
namespace SystemMechanic.Views
{
    /// <summary>
    /// Interaction logic for ReactivationRequiredOverlayControl.xaml
    /// </summary>
    public partial class ReactivationRequiredOverlayControl
    {
        public ReactivationRequiredOverlayControl()
        {
            InitializeComponent();
        }
    }
}
