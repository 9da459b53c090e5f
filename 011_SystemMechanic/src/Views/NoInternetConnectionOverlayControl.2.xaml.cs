namespace SystemMechanic.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for NoInternetConnectionOverlayControl.xaml
    /// </summary>
    public partial class NoInternetConnectionOverlayControl : UserControl
    {
        #region Constructors
        /// <summary>
        /// Method for NoInternetConnectionOverlayControl
        /// </summary>
        public NoInternetConnectionOverlayControl()
        {
            // InitializeComponent loads the XAML and assigns the named elements such as OKbutton,
            // so nothing may touch those fields before this call.
            this.InitializeComponent();
        }
        #endregion
    }
}
