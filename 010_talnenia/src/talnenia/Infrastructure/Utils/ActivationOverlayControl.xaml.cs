/*
 * Hosts the activation overlay view. Its data context is the view model that MEF injects through
 * the ViewModel property, and its hyperlinks open in the system browser.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Resources.Resources;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace talnenia.Infrastructure.Utils
{
    /// <summary>
    /// Interaction logic for ActivationOverlayControl.xaml
    /// </summary>
    [Export]
    public partial class ActivationOverlayControl : UserControl
    {
        #region Constructors
        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ActivationOverlayControl()
        {
            InitializeComponent();
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the hyperlink's absolute URI with CommonUtil.StartBrowserProcess. Marking the
            // event handled stops it from routing further, so no enclosing navigation host also
            // acts on the link.
            CommonUtil.StartBrowserProcess(e.Uri.AbsoluteUri);
            e.Handled = true;
        }

        #endregion

        #region Properties
        /// <summary>
        /// MEF sets this import after the constructor has run, so DataContext stays empty until
        /// composition finishes. The getter returns null whenever DataContext holds anything other
        /// than an ActivationOverlayControlViewModel.
        /// </summary>
        [Import]
        ActivationOverlayControlViewModel ViewModel
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return DataContext as ActivationOverlayControlViewModel;
            }
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                DataContext = value;
            }
        }
        #endregion
    }
}
