/*
 * Code-behind for the power-profile management page, whose show/hide detail behaviour lives
 * entirely in XAML triggers, so this class only loads the markup.
 */
#region [NameSpaces]
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using talnenia.Infrastructure;
using Microsoft.Practices.Prism.Modularity;
using System.ComponentModel.Composition;
using System.Windows.Threading;
using System.Timers;
using System.Windows.Media.Animation;
using talnenia.Resources.Resources;
using Microsoft.Practices.Prism.Commands;
#endregion

namespace SM.LiveBoost
{
    /// <summary>
    /// Interaction logic for ManagePowerSenseView.xaml
    /// </summary>
    [Export(ViewNames.ManagePowerSenseView)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ManagePowerSenseView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ManagePowerSenseView()
        {
            // Once loaded, Show details starts a storyboard that swaps the buttons and reveals the
            // section header. Hide details stops it, restoring the base values.
            InitializeComponent();
        }
    }
}
