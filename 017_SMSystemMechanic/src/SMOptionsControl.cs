/*
 * MEF creates one shared instance, exported by name, and keeps the imported view model only as its
 * DataContext, so the markup's bindings have a source once composition finishes.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using talnenia.Infrastructure;

namespace SM.SystemMechanic
{
    /// <summary>
    /// Interaction logic for SMOptionsControl.xaml
    /// </summary>
    [Export("SMOptionsControl")]
    // Also the names that ActiveCare's Settings button and Program Accelerator's Options button open it by.
    [Export("Setting")]
    [Export("935")]
    [ViewExport(RegionName = "MainRegion")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class SMOptionsControl : UserControl
    {
        public SMOptionsControl()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this private property after construction. The getter returns null whenever
        /// DataContext holds anything other than an OptionsViewModel.
        /// </summary>
        [Import]
        private OptionsViewModel ViewModel
        {
            get { return DataContext as OptionsViewModel; }
            set { DataContext = value; }
        }

        
        public void ProxyPassword_GotFocus(object sender, RoutedEventArgs e)
        {
            // The cast throws if the handler is attached to a control that is not a TextBox.
            TextBox txtPassword = (TextBox)sender;
            txtPassword.Text = String.Empty;
        }

       

    }
}
