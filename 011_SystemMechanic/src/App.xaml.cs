/*
 * The program's start: the single-instance check, the start-up checks and switches (which end an
 * unattended analyze/repair or a refused start here), then the splash while the composition builds
 * the shell, which is shown once the modules are initialised; an ActiveCare run shows only its
 * toaster. An exception the window thread does not catch is logged (AppUtils.HandleException) and
 * the program goes on.
 */
using System.Windows;
using SystemMechanic.Views;

namespace SystemMechanic
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherUnhandledException += (sender, args) =>
            {
                args.Handled = true;
                AppUtils.HandleException(args.Exception, args.Exception.Message, nameof(App));
            };
            AppUtils.AppStart();
            AppUtils.ValidateArgs(e);

            // Started with the ActiveCare command the pass runs alone: its toaster shows as the care
            // settings ask, and its close ends the program.
            if (talnenia.Controller.Controller.IsActiveCare)
            {
                Bootstrapper.Run();
                return;
            }
            SMSplashScreen splash = new SMSplashScreen();
            splash.Show();
            MainWindow = Bootstrapper.Run();
            MainWindow.Show();
            splash.Close();
        }
    }
}
