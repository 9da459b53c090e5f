/*
 * Code-behind for the progress control. It only builds the controls declared in the markup through
 * InitializeComponent and has no state or handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using talnenia.Infrastructure.Utils;
using System.Resources;
using System.Windows.Threading;
using System.Timers;
using talnenia.SDKModels;
using talnenia.SDK.Interop;
namespace talnenia.Infrastructure.Utils
{
    /// <summary>
    /// Interaction logic for ProgressBarUserControl.xaml
    /// </summary>
    public partial class ProgressBarUserControl : UserControl
    {
        public ProgressBarUserControl()
        {
            InitializeComponent();
        }
    }
}
