/*
 * Code-behind for the language-change overlay: it only loads the XAML layout; its text and its OK
 * and Cancel buttons bind to the shell's view model.
 */
namespace SystemMechanic.Views
{
    /// <summary>
    /// Interaction logic for ChangeLanguageOverlayControl.xaml
    /// </summary>
    public partial class ChangeLanguageOverlayControl
    {
        public ChangeLanguageOverlayControl()
        {
            InitializeComponent();
        }
    }
}
