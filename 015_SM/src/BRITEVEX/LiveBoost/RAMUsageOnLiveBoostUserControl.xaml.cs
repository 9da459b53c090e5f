/*
 * Code-behind for a user control whose markup holds only an empty TextBlock; the constructor just
 * loads that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;

namespace BRITEVEX.LiveBoost
{
    /// <summary>
    /// Interaction logic for RAMUsageOnLiveBoostUserControl.xaml
    /// </summary>
    public partial class RAMUsageOnLiveBoostUserControl : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RAMUsageOnLiveBoostUserControl()
        {
            InitializeComponent();
        }
    }
}
