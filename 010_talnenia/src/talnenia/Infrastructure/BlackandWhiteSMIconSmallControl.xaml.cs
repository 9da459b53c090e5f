/*
 * Code-behind for an empty icon user control; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace talnenia.Infrastructure
{
    /// <summary>
    /// Interaction logic for BlackandWhiteSMIconSmallControl.xaml
    /// </summary>
    public partial class BlackandWhiteSMIconSmallControl : UserControl
    {
        public BlackandWhiteSMIconSmallControl()
        {
            InitializeComponent();
        }
    }
}
