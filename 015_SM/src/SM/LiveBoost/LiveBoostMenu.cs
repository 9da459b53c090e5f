/*
 * Defines a WPF menu control that MEF exports under the name LiveBoostMenu, tagged with region
 * MenuToolRegion and sort hint 200; NonShared gives each import its own instance.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using talnenia.Infrastructure;
using Microsoft.Practices.Prism.Regions;

namespace SM.LiveBoost
{
    /// <summary>
    /// Interaction logic for LiveBoostMenu.xaml
    /// </summary>
    [Export("LiveBoostMenu")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExport(RegionName = "MenuToolRegion")]
    [ViewSortHint("200")]    
    public partial class LiveBoostMenu : UserControl
    {
        public LiveBoostMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after the constructor has built the XAML tree, so bindings resolve against
        /// the view model; reading it returns null if DataContext holds another type.
        /// </summary>
        [Import]
        private LiveBoostMenuViewModel ViewModel
        {
            get
            {
                return this.DataContext as LiveBoostMenuViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
