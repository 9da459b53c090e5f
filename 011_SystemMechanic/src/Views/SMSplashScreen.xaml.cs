/*
 * Borderless splash window holding one text block; its code only loads the XAML.
 */
using System.Windows;

namespace SystemMechanic.Views
{
	/// <summary>
	/// Interaction logic for SMSplashScreen.xaml
	/// </summary>
	public partial class SMSplashScreen
	{
		public SMSplashScreen()
		{
            InitializeComponent();
		}
	}
}
