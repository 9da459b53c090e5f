/*
 * Code-behind for the firewall page. MEF creates a new instance for every import and injects a
 * FirewallViewModel. The view model goes straight into DataContext, so the XAML bindings resolve
 * against it.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using talnenia.Infrastructure;
using talnenia.SDKModels;

using SM.InternetSecurity.ViewModels;

namespace SM.InternetSecurity
{
    /// <summary>
    /// Interaction logic for FirewallView.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("FirewallView")]
    [ViewExport(RegionName = "MainRegion")]
    public partial class FirewallView 
    {
        [Import]
        FirewallViewModel ViewModel
        {
            get
            {
                // Yields null when DataContext holds anything other than a FirewallViewModel.
                return DataContext as FirewallViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
        public FirewallView()
        {
            
            InitializeComponent();
        }
    }
}
