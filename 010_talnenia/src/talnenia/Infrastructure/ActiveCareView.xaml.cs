/*
 * The ActiveCare (automated tasks) settings page that the menu's Automated Tasks item opens in
 * MainRegion: ActiveCareViewModel's task flags, the cleanup tools ActiveCare runs, and its
 * default / disable all / settings buttons.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace talnenia.Infrastructure
{
    [Export(Strings.R.AO_View_Name)]
    [Export("ActiveCare")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ActiveCareView : UserControl
    {
        public ActiveCareView()
        {
            InitializeComponent();
        }

        [Import]
        private ActiveCareViewModel ViewModel
        {
            get { return DataContext as ActiveCareViewModel; }
            set { DataContext = value; }
        }
    }
}
