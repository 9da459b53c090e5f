/*
 * Code-behind for a pre-analysis view that hosts one tab control; it only loads markup.
 */
using System.Windows.Controls;

namespace SM.Tools
{
	/// <summary>
	/// Interaction logic for PreAnalyzeTabControl.xaml
	/// </summary>
	public partial class PreAnalyzeTabControl : UserControl
	{
		public PreAnalyzeTabControl() => InitializeComponent();
	}
}
