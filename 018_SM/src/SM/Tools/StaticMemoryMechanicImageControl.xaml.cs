/*
 * Code-behind for a gauge view with two stacked progress bars; it only loads the view's markup.
 */
using System.Windows.Controls;

namespace SM.Tools
{
	/// <summary>
	/// Interaction logic for StaticMemoryMechanicImageControl.xaml
	/// </summary>
	public partial class StaticMemoryMechanicImageControl : UserControl
	{
		public StaticMemoryMechanicImageControl() => this.InitializeComponent();
	}
}
