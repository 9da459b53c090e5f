/*
 * Code-behind that loads the wizard header, with its pre-analysis, progress and results panels.
 */
using System.Windows.Controls;

namespace SM.Tools
{
	/// <summary>
	/// Interaction logic for WizardHeaderControl.xaml
	/// </summary>
	public partial class WizardHeaderControl : UserControl
	{
		public WizardHeaderControl() => this.InitializeComponent();
	}
}
