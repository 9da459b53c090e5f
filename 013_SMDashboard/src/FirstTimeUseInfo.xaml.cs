/*
 * Code-behind for the first-time-use information overlay; its layout, including two top-right
 * buttons, comes only from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace SM.Dashboard
{
    /// <summary>
    /// Interaction logic for FirstTimeUseInfo.xaml
    /// </summary>
    public partial class FirstTimeUseInfo : UserControl
    {
        public FirstTimeUseInfo()
        {
            this.InitializeComponent();
        }
    }
}
