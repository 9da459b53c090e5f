/*
 * Shows the dashboard problems page as a WPF user control that MEF exports as one shared instance,
 * registered for the main region. MEF injects the overview view model through a private property
 * that stores it as the DataContext, so the markup's bindings read from it. All key presses aimed
 * at the hints-and-tips browser are swallowed.
 */
using System.ComponentModel.Composition;
using System.Resources;
using talnenia.Infrastructure;
using Microsoft.Practices.Prism.Regions;
using SM.Dashboard;

namespace SM.Dashboard
{
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Xml.Serialization;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;

    [Export("ProblemsView")]
    [ViewExportAttribute(RegionName = "MainRegion")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ProblemsView : UserControl
    {
        public ProblemsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF fills this after construction; the getter uses an as-cast, so it returns null
        /// whenever DataContext holds anything else.
        /// </summary>
        [Import]
        private OverviewViewModel dataContext
        {
            get
            {
                return this.DataContext as OverviewViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Handling the tunneling preview event stops every key before the browser or its children
        /// see it.
        /// </summary>
        private void ProblemPageHintsAndTipsBrowser_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
