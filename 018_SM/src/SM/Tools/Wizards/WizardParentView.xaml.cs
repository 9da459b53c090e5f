/*
 * The full-window wizard view that the tools page, the reports and the dashboard open (Wizard_Default,
 * UC_ShellItem_CleanupContent). It shows the cleanup wizard, or the uninstaller's program list when
 * the uninstaller was the one last set up (both view models are shared and set up before the view
 * is shown).
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using SM.Tools.Wizards.ViewModels;
using talnenia.Infrastructure;

namespace SM.Tools.Wizards
{
    [ViewExport(RegionName = RegionNames.AppWindowContent)]
    [ViewSortHint("900")]
    [Export(WinSizeID.Wizard_Default)]
    [Export("UC_ShellItem_CleanupContent")]
    public partial class WizardParentView : UserControl
    {
        public WizardParentView() => InitializeComponent();

        [Import]
        private WizardParentViewModel ViewModel
        {
            get { return DataContext as WizardParentViewModel; }
            set
            {
                DataContext = value;
                // Init gives the wizard a new progress model each time.
                value.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(WizardParentViewModel.MultiProgressBarModel)) ShowUninstaller(false); };
            }
        }

        [Import]
        private AdvancedUninstallerViewModel UninstallerViewModel
        {
            get { return UninstallerList.DataContext as AdvancedUninstallerViewModel; }
            set
            {
                UninstallerList.DataContext = value;
                // Init clears the list before it loads it again.
                value.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(AdvancedUninstallerViewModel.ToolResultModel) && value.ToolResultModel == null) ShowUninstaller(true); };
            }
        }

        private void ShowUninstaller(bool uninstaller)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UninstallerList.Visibility = uninstaller ? Visibility.Visible : Visibility.Collapsed;
                CleanupWizard.Visibility = uninstaller ? Visibility.Collapsed : Visibility.Visible;
            }));
        }
    }
}
