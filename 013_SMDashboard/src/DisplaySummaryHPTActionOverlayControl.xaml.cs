/*
 * Code-behind for the summary overlay; its layout and named elements come only from its XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace SM.Dashboard
{
    /// <summary>
    /// Interaction logic for DisplaySummaryHPTActionOverlayControl.xaml
    /// </summary>
    public partial class DisplaySummaryHPTActionOverlayControl : UserControl
    {
        public DisplaySummaryHPTActionOverlayControl()
        {
            // Loads the XAML and assigns the named fields.
            this.InitializeComponent();
        }
    }
}
