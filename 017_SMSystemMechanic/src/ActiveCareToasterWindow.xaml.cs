/*
 * The ActiveCare toaster's window; WindowFactory gives it the toaster view model as DataContext.
 */
namespace SM.SystemMechanic
{
    using System.Windows;

    public partial class ActiveCareToasterWindow : Window
    {
        public ActiveCareToasterWindow()
        {
            InitializeComponent();
        }
    }
}
