/*
 * The main menu: its buttons run MenuControlViewModel's commands and show as its entitlement
 * flags allow. It sits in MenuToolRegion above the modules' menus (LiveBoostMenu sorts at 200).
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;

namespace talnenia.Infrastructure
{
    [Export("MenuControl")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ViewExport(RegionName = "MenuToolRegion")]
    [ViewSortHint("100")]
    public partial class MenuControl : UserControl
    {
        public MenuControl()
        {
            InitializeComponent();
        }

        [Import]
        private MenuControlViewModel ViewModel
        {
            get { return DataContext as MenuControlViewModel; }
            set { DataContext = value; }
        }
    }
}
