/*
 * The constructor loads the markup, which holds one named TextBlock, through InitializeComponent.
 */
namespace SM.LiveBoost
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ResponsivenessOnLiveBoostUserControl : UserControl
    {
        public ResponsivenessOnLiveBoostUserControl()
        {
            this.InitializeComponent();
        }
    }
}
