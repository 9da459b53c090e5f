/*
 * The real-time status page: the page the Live Boost menu navigates to by its view name. Its
 * controls bind to the shared RealTimeStatusViewModel that MEF hands in.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using talnenia.Infrastructure;

namespace SM.LiveBoost
{
    [Export(ViewNames.LiveBoostRTSView)]
    [Export("Utilities")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class RealTimeStatusView : UserControl
    {
        public RealTimeStatusView()
        {
            this.InitializeComponent();
        }

        [Import]
        private RealTimeStatusViewModel ViewModel
        {
            get
            {
                return this.DataContext as RealTimeStatusViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
