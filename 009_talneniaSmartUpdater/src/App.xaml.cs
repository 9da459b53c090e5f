/*
 * Runs an updater process whose work is chosen entirely by command-line arguments. Args[0] may
 * name an uninstall, Args[1] names the executable, Args[2] picks the mode (update check, TUD
 * download or product installer download) and Args[3] optionally names a tool. OnStartup parses
 * these and sets up the controller singletons, language and entitlements before it opens a window
 * or uninstalls. A timer, the constructor's full-screen check and the unhandled-exception handlers
 * all end the process through Close, which logs a numbered reason before exiting.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.TUDs;
using talnenia.Resources;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Timer = System.Timers.Timer;

namespace talnenia.SmartUpdater
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IDisposable
    {
        /// <summary>
        /// Created only by UpdateTimer once valid arguments arrive. It is set to null after it
        /// fires, so Dispose and the Elapsed handler can both check it for null.
        /// </summary>
        private Timer updaterTimer;

        /// <summary>
        /// When installation files are not yet delivered when the App-process begins,
        /// the process shall be shut down after the backend timeout.
        /// </summary>
        private void UpdateTimer()
        {
            // The interval is in milliseconds, because this is a System.Timers.Timer. The timer
            // keeps running while any window opened by OnStartup is in use, and nothing in this
            // class stops it early except Dispose.
            updaterTimer = new Timer(SmartUpdaterConstants.UpdateWaitTime);
            updaterTimer.Elapsed += UpdaterTimer_Elapsed;
            updaterTimer.Start();
        }

        /// <summary>
        /// Called when updater timer is elapsed.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">Timer event object</param>
        private void UpdaterTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread. The handler is detached and the timer
            // disposed before exiting so that it cannot fire a second time.
            if (updaterTimer != null)
            {
                updaterTimer.Stop();
                updaterTimer.Elapsed -= UpdaterTimer_Elapsed;
                updaterTimer.Dispose();
                updaterTimer = null;
            }

            // Reason 1 is shared with HandleException, so the log line alone does not tell a
            // timeout from a crash.
            Close(1);

        }

        /// <summary>
        /// Handles the Startup event of the Application control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="StartupEventArgs"/> instance containing the event data.</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
        }

        /// <summary>
        /// Ends all active timers in the app so that the application can end
        /// </summary>
        public void Dispose()
        {
            // This does nothing after the timer has fired, because UpdaterTimer_Elapsed already
            // disposed the timer and set the field to null.
            if (updaterTimer != null)
                updaterTimer.Dispose();
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Constructs the App from the InitializeComponent
        /// </summary>
        public App()
        {
            // The process exits here from inside the constructor, before the error handlers are
            // attached and before OnStartup runs.
            if (CommonUtil.IsFullScreen())
            {
                UpdaterUtil.Log(SmartUpdater.Resources.Resources.FullScreenDetected);
                Close(2);
            }

            // Every handler routes to HandleException, which ends the process. An unhandled error
            // therefore never leaves the updater running.
            AddErrorHandlers();
        }

        /// <summary>
        /// Adds the error handlers.
        /// </summary>
        private void AddErrorHandlers()
        {
            //WPF unhandled exception
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            //AppDomain unhandled exception
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomainUnhandledException);
            //Dispatcher unhandled exception
            Dispatcher.UnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            //Application Current dispatch unhandled exception
            Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);
            //Task unhandled exception
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += new EventHandler<System.Threading.Tasks.UnobservedTaskExceptionEventArgs>(TaskScheduler_UnobservedTaskException);
        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="message">The message.</param>
        private void HandleException(Exception ex, string message)
        {
            try
            {
                // AppDomainUnhandledException passes null when ExceptionObject is not an
                // Exception. A placeholder is substituted so that the log and bug report still
                // have something to record.
                if (ex == null)
                {
                    ex = new Exception(SmartUpdater.Resources.Resources.Error_Unknown);
                }
                
                UpdaterUtil.Log(message);
                UpdaterUtil.Log(ex.ToString());
                
                // The final argument is false. The report carries the message and this class's
                // name as its context.
                ProductBugReport.CreateBugReport(ex, message, this.GetType().Name, false);
            }
            catch (Exception)
            {
                // If logging or the bug report throws, the exception is logged once more as a last
                // attempt. Close below still runs either way.
                if (ex != null)
                    UpdaterUtil.Log(ex.ToString());
            }
            // The process ends on every path through this method, including after the catch.
            Close(1);
        }

        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="ex">The ex.</param>
        private void HandleException(Exception ex)
        {
            // With the one-argument overload, an empty string is logged before the exception text.
            HandleException(ex, "");
        }

        /// <summary>
        /// Handles the App Domain unhandled exception
        /// </summary>
        private void AppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The as-cast yields null for non-Exception objects, and the two-argument overload
            // then replaces that null.
            HandleException(e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Handles the WPF unhandled exception
        /// </summary>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Setting Handled stops WPF's default crash behaviour. The shutdown then goes through
            // HandleException, so it is logged and reported first.
            e.Handled = true;
            HandleException(e.Exception);
        }

        /// <summary>
        /// Handles the Task unhandled exception
        /// </summary>
        private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            HandleException(e.Exception);
        }
        
        /// <summary>
        /// Handles the <see cref="E:System.Windows.Application.Startup" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.StartupEventArgs" /> that contains the event data.</param>
        protected override void OnStartup(StartupEventArgs e)
        { 
            
            // This is an initial culture only. SetLanguage later replaces it with the stored
            // language when a mode argument is present.
            CultureManager.UICulture = System.Threading.Thread.CurrentThread.CurrentCulture;

            // Insert the methods to handle the Log and Exception logging 
            talnenia.Controller.Controller.ExternalLogger = new Func<string, int, int, int>(CommonUtil.ExternalLog);
            talnenia.Controller.Controller.ExternalExceptionLogger = new Func<string, Exception, int, int, bool, int>(CommonUtil.ExternalExceptionLog);

            bool forceCheckForUpdate = false;
            bool appCheckForUpdate = false;
            bool isTUDsUpdate = false;
            bool isPGInstallerUpdate = false;
            bool isMKInstallerUpdate = false;
            bool isSMInstallerUpdate = false;
            string tool = "";
            try
            {
                // At least two arguments are required. For example, a single argument logs the
                // no-arguments message and exits with reason 3.
                if (e.Args.Length <= 1)
                {
                    //Updater not performed if no argument are available in the exe argument
                    UpdaterUtil.Log(SmartUpdater.Resources.Resources.Updater_NO_ARGUMENTS);
                    Close(3);
                }
                else
                {
                    // The timeout starts only after the arguments pass the check. From this point
                    // every path must finish before UpdateWaitTime elapses.
                    UpdateTimer();

                    string smartUpdaterArgs = "";
                    for (int i = 0; i < e.Args.Length; i++)
                        smartUpdaterArgs += e.Args[i] + SmartUpdater.Resources.Resources.MessageSeperator;
                    
                    // Both comparisons are culture-aware and case-insensitive.
                    bool isUninstall = e.Args[0].Equals(SmartUpdaterConstants.Uninstall, StringComparison.CurrentCultureIgnoreCase);
                    bool isPrimaryUnistall = e.Args[0].Equals(CommonConstants.AppExecutableName, StringComparison.CurrentCultureIgnoreCase);
                    string executableName = "";
                    // Args[1] is read only in these two cases. Any other first argument leaves
                    // executableName empty and skips SetApplicationInfo.
                    if (isUninstall | isPrimaryUnistall)
                    {
                        executableName = e.Args[1].Trim();
                    }

                    // SetApplicationInfo runs before the controller singletons are touched, so
                    // they see the chosen executable name.
                    if (!String.IsNullOrEmpty(executableName))
                        AppProperties.Instance.SetApplicationInfo(executableName);

                    // Initialize Controller
                    talnenia.Controller.Controller controller = talnenia.Controller.Controller.Instance;
                    talnenia.Controller.Controller.ExternalLogger = new Func<string, int, int, int>(UpdaterUtil.Log);
                    talnenia.Controller.Controller.ExternalExceptionLogger = new Func<string, Exception, int, int, bool, int>(CommonUtil.ExternalExceptionLog);
                    var dbControl = talnenia.Controller.SQLite.UserDBController.Instance;
                    EntitlementController entitlementController = EntitlementController.Instance;

                    // Product Parameters
                    var productParams = new ProductParam();

                    // Execute Uninstall
                    if (isUninstall)
                    {
                        UpdaterUtil.Log(SmartUpdater.Resources.Resources.ExecutableName + executableName);
                        // Call Backend for Uninstall record update and unregister 
                        Uninstall(executableName);

                        Close(5);
                    }
                    else if (e.Args.Length > 2)
                    {
                        // Args[2] is matched against each mode constant separately. For example,
                        // if it equals SchedulerCheckForUpdate, only appCheckForUpdate becomes
                        // true and forceCheckForUpdate stays false.
                        forceCheckForUpdate = e.Args[2].Equals(SmartUpdaterConstants.ManualCheckForUpdate, StringComparison.CurrentCultureIgnoreCase);
                        appCheckForUpdate = e.Args[2].Equals(SmartUpdaterConstants.AppCheckForUpdate, StringComparison.CurrentCultureIgnoreCase);
                        // appCheckForUpdate covers both the app and the scheduler check modes.
                        if (!appCheckForUpdate)
                            appCheckForUpdate = e.Args[2].Equals(SmartUpdaterConstants.SchedulerCheckForUpdate, StringComparison.CurrentCultureIgnoreCase);
                        isTUDsUpdate = e.Args[2].Equals(SmartUpdaterConstants.TUDs, StringComparison.CurrentCultureIgnoreCase);
                        isPGInstallerUpdate = e.Args[2].Equals(SmartUpdaterConstants.InstallPG, StringComparison.CurrentCultureIgnoreCase);
                        isMKInstallerUpdate = e.Args[2].Equals(SmartUpdaterConstants.InstallMK, StringComparison.CurrentCultureIgnoreCase);
                        isSMInstallerUpdate = e.Args[2].Equals(SmartUpdaterConstants.InstallSM, StringComparison.CurrentCultureIgnoreCase);
                        
                        //Set Language
                        SetLanguage();

                        // The argument passed is true only for the three update-check modes.
                        entitlementController.Initialize(forceCheckForUpdate | appCheckForUpdate);

                        // An expired service still continues for a TUD update while TUD updates
                        // are enabled, for any mode while product updates are enabled, and for any
                        // of the three installer modes. Because | binds tighter than ||, the
                        // installer flags form one operand.
                        if (EntitlementController.IsServiceExpired)
                        {
                            if (!((isTUDsUpdate && EntitlementController.IsTUDsUpdateEnabled) || EntitlementController.IsProductUpdateEnabled || isPGInstallerUpdate | isMKInstallerUpdate | isSMInstallerUpdate))
                            {
                                Close(6);
                            }
                        }

                        // The base Startup handling runs only after the expiry check, so an
                        // expired service that exits with reason 6 never raises Startup.
                        base.OnStartup(e);

                        // Main window
                        if (isTUDsUpdate)
                        {
                            string tudsSetupPath = Path.Combine(TUDConstants.TUDsFolderPath, TUDConstants._TUDCAB);
                            // The download is skipped only when both conditions hold: the stored
                            // download date passes IsDateWithinRange with 2, and the CAB file is
                            // present.
                            if (Utils.IsDateWithinRange(UserDataTableColumns.TUDsDownloadDate, 2) && File.Exists(tudsSetupPath))
                            {
                                Close(7);
                            }
                            else
                            {
                                //download and install the TUDs in remote deleted packages once the smart updater is started
                                //we are opening the window and closing once the process is completed
                                new TUDsDownloadWindow().Show();
                            }
                        }
                        else if (isPGInstallerUpdate | isMKInstallerUpdate | isSMInstallerUpdate)
                        {
                            // The tool name is optional. Without a fourth argument, tool stays an
                            // empty string.
                            if (e.Args.Length > 3)
                            {
                                tool = e.Args[3].Trim();
                                UpdaterUtil.Log(SmartUpdater.Resources.Resources.Updater_TOOL_NAME + tool);
                            }

                            // The mode flags come from equality against different constants, so at
                            // most one of these branches builds the parameters.
                            if (isPGInstallerUpdate)
                            {
                                productParams = new ProductParam()
                                {
                                    ProductToolId = ControllerConstants.PrivacyGuardianToolId,
                                    InstallerSetup_URL = EntitlementController.GetFeature(EntitlementDefinitions.Entitlements.EntitlementFeatureType.PrivacyGuardian),
                                    InstallerFile = SmartUpdaterConstants.PGInstallerFile,
                                    Installed = SmartUpdaterConstants.PGInstalled,
                                    ProductTxt = talnenia.Resources.Resources.Resources.Downloading_PrivacyGuardian_Installer,
                                    HistoryTxt = talnenia.Resources.Resources.Resources.History_Template_PG_Installed
                                };
                            }
                            else if (isMKInstallerUpdate)
                            {
                                productParams = new ProductParam()
                                {
                                    ProductToolId = ControllerConstants.MalwareKillerToolId,
                                    InstallerSetup_URL = EntitlementController.GetFeature(EntitlementDefinitions.Entitlements.EntitlementFeatureType.MalwareKiller),
                                    InstallerFile = SmartUpdaterConstants.MKInstallerFile,
                                    Installed = SmartUpdaterConstants.MKInstalled,
                                    ProductTxt = talnenia.Resources.Resources.Resources.Downloading_MalwareKiller_Installer,
                                    HistoryTxt = talnenia.Resources.Resources.Resources.History_Template_MK_Installed
                                };
                            }
                            else if (isSMInstallerUpdate)
                            {
                                productParams = new ProductParam()
                                {
                                    ProductToolId = ControllerConstants.SystemMechanicToolId,
                                    InstallerSetup_URL = EntitlementController.GetFeature(EntitlementDefinitions.Entitlements.EntitlementFeatureType.SystemMechanic),
                                    InstallerFile = SmartUpdaterConstants.SMInstallerFile,
                                    Installed = SmartUpdaterConstants.SMInstalled,
                                    ProductTxt = talnenia.Resources.Resources.Resources.Downloading_SystemMechanic_Installer,
                                    HistoryTxt = talnenia.Resources.Resources.Resources.History_Template_SM_Installed
                                };
                            }

                            // Each branch fills the same fields, and only the tool ID, the
                            // entitlement feature, the file names and the texts differ between
                            // products.
                            new ProductDownloadWindow(productParams, tool).Show();
                        }
                        else if (forceCheckForUpdate | appCheckForUpdate)
                        {
                            // Only the manual mode passes true. The app and scheduler modes both
                            // construct the window with false.
                            new MainWindow(forceCheckForUpdate);
                        }
                        else
                        {
                            // Reason 8 means Args[2] matched no known mode.
                            Close(8);
                        }
                    }
                    else
                    {
                        // Reason 9 covers exactly two arguments when Args[0] is not the uninstall
                        // keyword.
                        Close(9);
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex != null)
                    UpdaterUtil.Log(ex.ToString());
                // Any exception during startup parsing or window creation ends the process with
                // reason 10.
                Close(10);
            }
            if (e.Args.Length == 0)
                Close(11);
        }

        /// <summary>
        /// Close function for the application.
        /// </summary>
        /// <param name="fromPos">The closereason.</param> 
        private void Close(int fromPos, int errorCode = 0)
        {
            // fromPos appears only in this log line, so it is the only way to tell exit paths
            // apart.
            UpdaterUtil.Log("SmartUpdater Close with reason: " + fromPos);
            // The exit code is 0 whatever reason is passed. Callers of the process cannot read the
            // reason from the exit code.
            Environment.Exit(0);
        }

        /// <summary>
        /// Check the language stored in the db and set the same as the current culture.
        /// </summary>
        private void SetLanguage()
        {
            try
            {
                 // The language is read from the user settings table of the SQLite user database.
                 string language = talnenia.Controller.SQLite.UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.Language);
                // A missing or empty setting falls back to the thread's current culture, the same
                // value OnStartup set.
                if (string.IsNullOrEmpty(language))
                    CultureManager.UICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                else
                    CultureManager.UICulture = new System.Globalization.CultureInfo(language);
            }
            catch (Exception ex)
            {
                // An invalid culture name or a database error is only logged, and the UI culture
                // keeps its previous value.
                UpdaterUtil.Log(SmartUpdater.Resources.Resources.Language_Setting_Exception + ex.ToString());
            }
        }

        /// <summary>
        /// Perform the uninstallation activities like update the backend uninstall for record update and unregister the product with Altiris
        /// </summary>
        /// <param name="executableName">Executable name</param>
        private void Uninstall(string executableName)
        {
            // A single try covers every step, so a failure in any step skips all the ones after
            // it, including the event signal at the end.
            try
            {
                // Unregister with backend and get the product guids list
                string[] guidLists = EntitlementController.Instance.UnRegisterApplication(executableName);
                // When the list is null, the null-conditional yields null and the message is
                // logged with nothing appended.
                UpdaterUtil.Log(SmartUpdater.Resources.Resources.Unregister_Response + guidLists?.Length);

                // Scheduled tasks are removed whether or not other products remain registered.
                TaskScheduleUtils.InstallerRemoveScheduledTasks();

                //call the backend to update the product uninstalled
                BackendUninstallDecrement();

                // Check if other products are installed
                if (guidLists == null || guidLists.Length == 0)
                {
                    // The uninstaller below runs only when the backend returned no GUIDs and none
                    // of the three checked products is installed.
                    bool isProductInstalled = CommonUtil.IsProductInstalled(CommonConstants.PrivacyGuardian, "");
                    bool isSMInstalled = CommonUtil.IsProductInstalled(SmartUpdaterConstants.SMUninstallGUID, "");
                    bool isMKInstalled = CommonUtil.IsProductInstalled(SmartUpdaterConstants.MKUninstallGUID, "");
                    if (!isProductInstalled && !isSMInstalled && !isMKInstalled)
                    {
                        // Execute Altiris Uninstaller
                        string altirisUninstaller = CommonUtil.GetUninstallRegistryValue(CommonConstants.Talnenia_6_Key, SmartUpdaterConstants.AltirisUninstaller);
                        // The registry value holds a path followed by arguments, split at the
                        // first occurrence of the RBLACK marker.
                        UpdaterUtil.Log(SmartUpdater.Resources.Resources.Returned_Altiris_Uninstaller + altirisUninstaller);
                        if (!string.IsNullOrEmpty(altirisUninstaller))
                        {
                            UpdaterUtil.Log(SmartUpdater.Resources.Resources.Executing_Altiris_Uninstaller + altirisUninstaller);
                            // If the marker is missing, IndexOf returns -1 and Substring throws.
                            // The catch below then logs the error and the event is not signalled.
                            int splitPosition = altirisUninstaller.IndexOf(SmartUpdaterConstants.RBLACK);
                            string altirisPath = altirisUninstaller.Substring(0, splitPosition).Trim();
                            // The arguments keep the marker itself. For a value "P" + marker +
                            // "A", the path is "P" trimmed and the arguments are the marker
                            // followed by "A".
                            string altirisArguments = altirisUninstaller.Substring(splitPosition);
                            UpdaterUtil.Log(SmartUpdater.Resources.Resources.Executing_Altiris_Uninstaller_Path + altirisPath);
                            UpdaterUtil.Log(SmartUpdater.Resources.Resources.Executing_Altiris_Uninstaller_Args + altirisArguments);
                            CommonUtil.ExecuteProcess(altirisPath, altirisArguments, false, 5);
                        }
                    }
                }
                else
                {
                    // Only the first returned GUID is logged, and the uninstaller is not run.
                    UpdaterUtil.Log(SmartUpdater.Resources.Resources.Updater_UNINSTALL + guidLists[0]);
                }
                // Bring Watch Dog
                EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_ActivePanelRefreshEvent);
                // The named event is manual-reset, so once set it stays signalled for any process
                // waiting on the same global name.
                waitHandle.Set();
            }
            catch (Exception ex)
            {
                // Failures are only logged. The caller still exits with reason 5 afterwards.
                UpdaterUtil.Log(SmartUpdater.Resources.Resources.UninstallExceptionMessage + ex.ToString());
            }
        }

        /// <summary>
        /// Getting the serial number from the db and encrypt it and pass to the backend url for uninstall update
        /// </summary>
        public void BackendUninstallDecrement()
        {
            // This is called from Uninstall before the installed-products check, so a throw here
            // skips the uninstaller step.
            var dbControl = talnenia.Controller.SQLite.UserDBController.Instance;
            var serialNumber = EntitlementController.SerialNumber;
            // Nothing is sent without a serial number.
            if (!string.IsNullOrEmpty(serialNumber))
            {
                // The MAC address comes from the stored user settings, not from the network
                // adapter.
                var macAddress = dbControl.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.MACAddress);
                UninstallDecrement decremntPacket = new UninstallDecrement();
                decremntPacket.SerialNumber = serialNumber;
                decremntPacket.MACAddress = macAddress;
                // The packet is JSON of the serial number and MAC address, encrypted as a whole by
                // Controller.Utils.EncryptString.
                string packet = Controller.Utils.EncryptString(JsonConvert.SerializeObject(decremntPacket));
                // The encrypted string is posted with an octet-stream content type. Any response
                // from the backend is not examined here.
                Controller.Utils.PostToURL(BackendConstants.Uninstall_Record_URL, packet, "application/octet-stream");
            }
        }
    }
}
