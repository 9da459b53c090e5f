/*
 * Code-behind for the confirmation overlay; it only loads its XAML, a dimmed backdrop under a
 * centred white panel.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using SM.Dashboard;
namespace SM.Dashboard
{
    /// <summary>
    /// Interaction logic for ConfirmHPTActionOverlayControl.xaml
    /// </summary>
    public partial class ConfirmHPTActionOverlayControl : UserControl
    {
        public ConfirmHPTActionOverlayControl()
        {
            // Named elements stay null until this runs.
            this.InitializeComponent();
         }
    }
}
