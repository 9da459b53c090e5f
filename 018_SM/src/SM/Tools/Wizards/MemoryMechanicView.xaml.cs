/*
 * The full-window view of the Memory Mechanic screen: memory figures, defragment, refresh and cancel.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SM.Tools.Wizards.ViewModels;
using talnenia.Infrastructure;

namespace SM.Tools.Wizards
{
    [ViewExport(RegionName = RegionNames.AppWindowContent)]
    [ViewSortHint("900")]
    [Export(WinSizeID.MemoryMechanic_Default)]
    [Export("Tools_MemoryOptimizer")]
    public partial class MemoryMechanicView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML first; MEF sets the imported view model only after
        /// construction.
        /// </summary>
        public MemoryMechanicView() => InitializeComponent();

        /// <summary>
        /// MEF fills this private import on composition, and the setter hands the view model to
        /// DataContext so the XAML bindings resolve against it.
        /// </summary>
        [Import]
        private MemoryMechanicViewModel ViewModel
        {
            // The "as" cast gives null when DataContext holds anything else.
            get { return DataContext as MemoryMechanicViewModel; }
            set { DataContext = value; }
        }
    }
}
