/*
 * Starts the application: it registers a plugin assembly resolver and two crash handlers, loads
 * the locale plugin, and rejects Windows versions below 6.1. It then takes one of three paths.
 * Without .NET 4.6.2 support it shows MainWindow_SOLLATIA set up for the .NET installer. Otherwise
 * it refuses to run as a second instance and then either runs Command on the console when
 * arguments are given or shows the main window after activating plugins. Command.Locale is set
 * early and supplies the message text on every later path, and each early exit goes through
 * Bootstrap_Exit, which ends the process.
 */
using Branding;
using Perceive;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using System.IO;
using System.Text;

namespace Bootstrap
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Passing -1 attaches to the parent process's console, so console-mode output appears in
        /// the terminal that launched the app.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern bool AttachConsole(int processID);

        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        private void Bootstrap_Start(object sender, StartupEventArgs e)
        {
            AppDomain PLUGINS_APPDOMAIN = AppDomain.CurrentDomain;
            // Registered before any BootstrapPlugin is created, so assemblies the plugins depend
            // on can be resolved while they load.
            PLUGINS_APPDOMAIN.AssemblyResolve += new ResolveEventHandler(BootstrapPlugin.PluginResolveHandler);

            System.Windows.Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(DispatcherUnhandledExceptionCallback);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ExceptionHandler);

            BootstrapPlugin Locale = new BootstrapPlugin("Locale");
            // Loaded before any check because every message box below gets its text through
            // Command.Locale.
            Command.Locale=Locale.invoke_Locale_Initialize(null);

            if (Command.OSVersion.Major <= 6)
            {
                // Only versions below 6.1 are rejected: 6.0 fails the minor check, 6.1 passes it,
                // and 10.0 skips the whole block.
                if (Command.OSVersion.Major < 6 || Command.OSVersion.Minor < 1)
                {
                    MessageBox.Show(Command.Locale.GetString("OS_Not_Supported"));
                    // Bootstrap_Exit ends the process through Environment.Exit, so control never
                    // reaches the checks that follow.
                    Bootstrap_Exit(-1);
                }
            }

            if (DotNetHelper.SupportsDotNet462() == false)
            {
                MainWindow_SOLLATIA MainWindow = new MainWindow_SOLLATIA();
                MainWindow.InitializeBrand();
                MainWindow.InitializeLocale();
                MainWindow.InitializeDotNetInstaller();
                MainWindow.Show();
            }
            else
            {
                BootstrapPlugin Perceive = new BootstrapPlugin("Perceive");
                Perceive.invoke_Perceive_Initialize();
                 var AllProcesses=Process.GetProcesses();
                var curProc=Process.GetCurrentProcess();
                // Any process with the same name but a different Id counts as an instance that is
                // already running, and this one exits.
                foreach (var loopProc in AllProcesses)
                {
                    if(curProc.ProcessName==loopProc.ProcessName && curProc.Id != loopProc.Id)
                    {
                        MessageBox.Show(Command.Locale.GetString("Process_Already_Running"));
                        Bootstrap_Exit(-1);
                    }
                }
                bool LaunchSavedCrashEXE = false;
                // When the last argument ends in "exe" in any letter case, it is logged and
                // ignored, and startup falls through to the windowed path as if no arguments were
                // given.
                if(e.Args.Length!=0 && e.Args.Last().ToLower().EndsWith("exe"))
                {
                    Command.RecordTelemetryEvent("CRASH", string.Format("Saved Crash: \"{0}\" Passed As Arguments.  Ignoring.", String.Join("+", e.Args)));
                    LaunchSavedCrashEXE=true;
                }
                if (e.Args.Length != 0 && !LaunchSavedCrashEXE)
                {
                    Locale.Unload();

                    AttachConsole(-1);
                    Command Command = new Command(e.Args);

                    BootstrapPlugin Branding = new BootstrapPlugin("Branding");
                    Command.Brand = Branding.invoke_Branding_Initialize();
                    Branding.Unload();

                    // An exit code of 1 skips Bootstrap_Exit, so startup returns and the
                    // application keeps running.
                    int ExitCode = Command.Process();

                    // Regular Exit
                    if (ExitCode != 1)
                    {
                        Bootstrap_Exit(ExitCode);
                    }
                }
                else
                {
                    MainWindow_SOLLATIA MainWindow = new MainWindow_SOLLATIA();
                    MainWindow.InitializeBrand();
                    MainWindow.InitializeLocale();

                    // When plugin activation fails, the app exits with code 0 and never shows the
                    // window.
                    if (MainWindow.Activate_Plugins(true))
                    {
                        MainWindow.Show();
                    }
                    else
                    {
                        Bootstrap_Exit(0);
                    }
                }
            }
        }

        private void DispatcherUnhandledExceptionCallback(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            Exception e = args.Exception;
            // The report keeps roughly the last 1024 characters of the log and drops the partial
            // line at the cut. For a 3000-character log the tail starts at 1976 and begins after
            // its first newline. With no newline, IndexOf returns -1 and the whole tail is kept.
            string lastLines = "";
            if (File.Exists(Command.LogFile))
            {
                using (var stream = new StreamReader(Command.LogFile, Encoding.ASCII))
                {
                    string content = stream.ReadToEnd();
                    int tailStart = Math.Max(0, content.Length-(1024));
                    int firstLine= content.Substring(tailStart).IndexOf('\n');
                    lastLines = content.Substring(tailStart+firstLine+1);
                }
            }
            Command.RecordTelemetryEvent("CRASH", string.Format("{0}:\n{1}\n{2}\n{3}", e.Message, e.StackTrace, e.ToString(),lastLines));
            Command.AppendToLog(string.Format("CRASH {0}:\n{1}\n{2}\n{3}", e.Message, e.StackTrace, e.ToString(),lastLines));
            // Marking the exception handled stops WPF from ending the process with it, and
            // Bootstrap_Exit then exits with code -1.
            args.Handled = true;
            Bootstrap_Exit(-1);
        }

        /// <summary>
        /// Catches exceptions that the dispatcher callback does not. It cannot mark them handled,
        /// so it writes the same crash report and exits.
        /// </summary>
        private static void ExceptionHandler(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;
            string lastLines = "";
            if (File.Exists(Command.LogFile))
            {
                using (var stream = new StreamReader(Command.LogFile, Encoding.ASCII))
                {
                    string content = stream.ReadToEnd();
                    int tailStart = Math.Max(0, content.Length-(1024));
                    int firstLine= content.Substring(tailStart).IndexOf('\n');
                    lastLines = content.Substring(tailStart+firstLine+1);
                }
            }
            Command.RecordTelemetryEvent("CRASH", string.Format("{0}:\n{1}\n{2}\n{3}", e.Message, e.StackTrace, e.ToString(),lastLines));
            Command.AppendToLog(string.Format("CRASH {0}:\n{1}\n{2}\n{3}", e.Message, e.StackTrace, e.ToString(),lastLines));
            Bootstrap_Exit(-1);
        }

        /// <summary>
        /// Never returns to its caller: after a two-second pause and detaching the console,
        /// Environment.Exit ends the process with errorlevel.
        /// </summary>
        public static void Bootstrap_Exit(int errorlevel = 0)
        {
            Thread.Sleep(2000);
            FreeConsole();
            System.Windows.Application.Current.Shutdown(errorlevel);
            Environment.Exit(errorlevel);
        }

        /// <summary>
        /// While DotNetHelper.DotNetDetected is true, cancels a logoff or shutdown after showing
        /// the user a message box that explains why.
        /// </summary>
        private void Prevent_Shutdown(object sender, SessionEndingCancelEventArgs e)
        {
            if (DotNetHelper.DotNetDetected)
            {
                System.Windows.MessageBox.Show(string.Format("{0}. Please Press OK To Finish The Installation Before Rebooting.", e.ReasonSessionEnding), "Installation In Progress", MessageBoxButton.OK);
                e.Cancel = true;
            }
        }
    }
}
