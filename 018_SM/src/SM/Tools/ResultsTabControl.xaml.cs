/*
 * Code-behind for a results view that hosts one tab control; it only loads markup.
 */
using System.Windows.Controls;

namespace SM.Tools
{
	/// <summary>
	/// Interaction logic for ResultsTabControl.xaml
	/// </summary>
	public partial class ResultsTabControl : UserControl
	{
		public ResultsTabControl() => this.InitializeComponent();
	}
}
