/*
 * Code-behind for a progress view that hosts one tab control; it only loads markup.
 */
using System.Windows.Controls;

namespace SM.Tools
{
	/// <summary>
	/// Interaction logic for ProgressTabControl.xaml
	/// </summary>
	public partial class ProgressTabControl : UserControl
	{
		public ProgressTabControl() => InitializeComponent();
	}
}
