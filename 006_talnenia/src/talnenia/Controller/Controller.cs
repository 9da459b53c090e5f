/*
 * Runs one lazily created controller that, once Initialize is called, starts two System.Timers
 * timers that each fire once and then dispose themselves. The entitlement timer hooks up error
 * logging, initializes entitlements and then brings the scheduled tasks in line with the
 * entitlement features. The updater timer launches the update executable with a fixed argument
 * string. Static Log overloads send messages either to an external delegate or to a
 * ControllerLogging instance, and High priority entries can also file bug reports. Dispose stops
 * whichever timers are still alive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Timers;
using talnenia.Common;
using talnenia.Controller.EntitlementLib;
using talnenia.EntitlementDefinitions.Entitlements;
using Timer = System.Timers.Timer;
using MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP;

namespace talnenia.Controller
{
    #region Controller
    public sealed class Controller : IDisposable
    {
        /// <summary>
        /// Runs on the first read of Instance. It sets the static IsHintsSupported to true only
        /// when the installed UI culture name, lower-cased, equals a fixed string and the browser
        /// emulation version is above 9000.
        /// </summary>
        private Controller()
        {
            int embVersion = BrowserHelper.GetEmbVersion();
            IsHintsSupported = CultureInfo.InstalledUICulture.Name.ToLower().Equals(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(632)) && embVersion > 9000;
        }

        /// <summary>
        /// Joins every key and value with fixed separator strings. It logs at Info/Low, so the text
        /// is written only when ExternalLogger is set or IsDebugLog is true.
        /// </summary>
        private void EntitlementErrorResponse(object o, EventArgs<Dictionary<string, string>> errors)
        {
            string msg = "";
            foreach (var error in errors.Item.Keys)
            {
                msg += error + MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(646) + errors.Item[error] + MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(654);
            }

            Controller.Log(CommonUtil.GetCurrentMethodName() + msg, LogCategory.Info, LogPriority.Low);
        }

        /// <summary>
        /// Any exception is logged and swallowed, so a failure partway can leave one timer started
        /// and the other not. Intervals come from entitlement features in seconds. For example, a
        /// feature value of 0 falls back to 20, which gives a 20000 ms timer.
        /// </summary>
        public void Initialize(string applicationName, bool getEntitlement = false)
        {
            try
            {
                EntitlementController.Instance.ReadLegacyRegisterApplication();
                EntitlementController.Instance.RegisterApplication(applicationName);
                int entitlementInterval = EntitlementController.GetFeatureInt(EntitlementFeatureType.EntitlementCheckUpdateInterval);
                if (entitlementInterval <= 0)
                {
                    entitlementInterval = 20;
                }

                // Calling Initialize again replaces the pending entitlement timer instead of
                // leaving two running.
                if (this.entitlementTimer != null)
                {
                    this.entitlementTimer.Stop();
                    this.entitlementTimer.Dispose();
                }
                this.entitlementTimer = new Timer(entitlementInterval * 1000);
                // A closure carries getEntitlement into the handler, because ElapsedEventArgs has
                // no room for it.
                this.entitlementTimer.Elapsed += delegate(object sender, ElapsedEventArgs e)
                {
                    this.EntitlementTimer_Elapsed(sender, e, getEntitlement);
                };
                this.entitlementTimer.Start();

                int updaterTimerInterval = EntitlementController.GetFeatureInt(EntitlementFeatureType.UpdateCheckInterval);
                if (updaterTimerInterval <= 0)
                {
                    updaterTimerInterval = 60;
                }

                this.updaterTimer = new Timer(updaterTimerInterval * 1000);
                this.updaterTimer.Elapsed += this.UpdaterTimer_Elapsed;
                this.updaterTimer.Start();
                BrowserHelper.FixBrowserVersion();
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Stopping and disposing the timer first makes the
        /// entitlement work happen once per Initialize.
        /// </summary>
        private void EntitlementTimer_Elapsed(object sender, ElapsedEventArgs e, bool getEntitlement)
        {
            try
            {
                this.entitlementTimer.Stop();
                this.entitlementTimer.Elapsed -= delegate(object sender1, ElapsedEventArgs e1) {
                    this.EntitlementTimer_Elapsed(sender1, e1, getEntitlement);
                };
                this.entitlementTimer.Dispose();
                this.entitlementTimer = null;
                // Removing the handler before adding it keeps exactly one subscription when this
                // runs more than once.
                EntitlementController.Instance.EntitlementErrorEvent -= this.EntitlementErrorResponse;
                EntitlementController.Instance.EntitlementErrorEvent += this.EntitlementErrorResponse;

                EntitlementController.Instance.Initialize(getEntitlement);
                // Runs only after EntitlementController.Instance.Initialize returns, so the
                // toaster flag and intervals read there come from the freshly initialized
                // entitlements.
                VerifyScheduledTasks();
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
            }
        }

        /// <summary>
        /// Creates the scheduled tasks, then sets the ActiveSync task interval from its feature.
        /// The messenger task is updated when the toaster is enabled and deleted otherwise.
        /// </summary>
        private void VerifyScheduledTasks()
        {
            TaskScheduleUtils.InstallerCreateScheduledTasks(EntitlementController.IsToasterEnabled);

            int interval = EntitlementController.GetFeatureInt(EntitlementFeatureType.ActiveSyncProgramsUpdateInterval);
            TaskScheduleUtils.UpdateScheduledTask(AppProperties.Instance.ActiveSyncScheduledTaskName, interval, 0);

            if (EntitlementController.IsToasterEnabled)
            {
                int toasterInterval = EntitlementController.GetFeatureInt(EntitlementFeatureType.ToasterCheckForNotificationInterval);
                TaskScheduleUtils.UpdateScheduledTask(AppProperties.Instance.ActiveMessengerScheduledTaskName, toasterInterval, 0);
            }
            else {
                TaskScheduleUtils.talneniaDeleteScheduledTask(AppProperties.Instance.ActiveMessengerScheduledTaskName);
            }
        }

        private void UpdaterTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed can still arrive after Dispose or an earlier firing has set the field to
            // null. This guard makes such late calls do nothing.
            if (this.updaterTimer == null)
            {
                return;
            }

            try
            {
                this.updaterTimer.Stop();
                
                this.updaterTimer.Elapsed -= this.UpdaterTimer_Elapsed;
                this.updaterTimer.Dispose();
                this.updaterTimer = null;
                // Passes the fixed update-check parameter through StartSmartInstaller, so the
                // updater runs once per Initialize.
                Instance.StartSmartInstaller(TaskSchedulerConstants.AppCheckForUpdate);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low);
            }
        }

        /// <summary>
        /// ExternalLogger takes precedence and receives every message unfiltered. Without it, a
        /// message is written only if it is non-empty and is High priority, IsDebugLog is on, or
        /// the category is Exception. A High entry also files a silent bug report.
        /// </summary>
        public static void Log(string message, LogCategory category, LogPriority priority)
        {
            if (ExternalLogger != null)
            {
                ExternalLogger(message, (int)category, (int)priority);
                return;
            }
            if (Logger == null)
            {
                return;
            }

            if (priority == LogPriority.High || IsDebugLog || category == LogCategory.Exception)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    Logger.Log(message, category, priority);
                    if (priority == LogPriority.High)
                    {
                        ProductBugReport.CreateBugReport(new Exception(message), message, MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(662), true);
                    }
                }
            }
        }

        /// <summary>
        /// A null exception is replaced by a placeholder. An exception whose message contains a
        /// fixed text is dropped entirely. Otherwise the message, exception text and stack trace
        /// each pass through the first overload's filter.
        /// </summary>
        public static void Log(string message, Exception ex, LogCategory category, LogPriority priority, bool isSilent = true)
        {
            if (ExternalLogger != null)
            {
                ExternalLogger(message, (int)category, (int)priority);
                if (ex != null)
                {
                    ExternalLogger(ex.Message, (int)category, (int)priority);
                    ExternalLogger(ex.StackTrace, (int)category, (int)priority);
                }
                return;
            }
            if (Logger == null)
            {
                return;
            }

            if (ex == null)
            {
                ex = new Exception(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(688));
            }

            if (ex.Message.Contains(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(726)))
            {
                return;
            }

            // At High priority, each of these three calls also files its own report through the
            // first overload, in addition to the one filed below.
            Log(message, category, priority);

            Log(ex.Message, category, priority);
            Log(ex.StackTrace, category, priority);

            if (priority == LogPriority.High)
            {
                StackTrace st = new StackTrace(ex, true);
                // ReflectedType is null for module-level methods, so the method signature text
                // names the source instead. An exception that was never thrown has no frame: its
                // type names the source.
                if (st.GetFrame(0) == null)
                {
                    ProductBugReport.CreateBugReport(ex, message, ex.GetType().FullName, isSilent);
                }
                else if (st.GetFrame(0).GetMethod().ReflectedType != null)
                {
                    ProductBugReport.CreateBugReport(ex, message, st.GetFrame(0).GetMethod().ReflectedType.FullName, isSilent);
                }
                else
                {
                    ProductBugReport.CreateBugReport(ex, message, st.GetFrame(0).GetMethod().ToString(), isSilent);
                }
            }
        }

        public void StartSmartLauncher(string executable, string appParam)
        {
            StartAnApp(executable, appParam, ProcessWindowStyle.Normal);
        }

        public void StartSmartInstaller(string param)
        {
            // The executable is resolved inside the core files folder. The argument string is the
            // app executable name, the current AppDomain friendly name and param, joined by the
            // same fixed separator.
            string executable2 = Path.Combine(AppProperties.Instance.ActiveCoreFilesFolder, TalneniaFolderPaths.ActiveSyncExecutableName);
            string appParam = CommonConstants.AppExecutableName + MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(766) + AppDomain.CurrentDomain.FriendlyName + MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(766) + param;
            StartAnApp(executable2, appParam, ProcessWindowStyle.Normal);
        }

        /// <summary>
        /// The static lock serializes launches from every caller. A failed start is logged with the
        /// executable and parameters and is not rethrown.
        /// </summary>
        public void StartAnApp(string executable, string param, ProcessWindowStyle style = ProcessWindowStyle.Normal)
        {
            lock (startAppLock)
            {
                try
                {
                    ProcessStartInfo appInfo = new ProcessStartInfo(executable, param);
                    appInfo.WindowStyle = style;
                    appInfo.Verb = MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(772);
                    Process.Start(appInfo);
                }
                catch (Exception ex)
                {
                    Controller.Log(CommonUtil.GetCurrentMethodName() + MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(646) + executable + MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(786) + param, ex, LogCategory.Exception, LogPriority.Low);
                }
            }
        }

        /// <summary>
        /// Each timer is handled in its own try block, so a failure on the updater timer does not
        /// stop the entitlement timer from being disposed. All errors are ignored.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.updaterTimer != null)
                {
                    this.updaterTimer.Stop();
                    this.updaterTimer.Dispose();
                    this.updaterTimer = null;
                }
            }
            catch
            {
            }
            try
            {
                if (this.entitlementTimer != null)
                {
                    this.entitlementTimer.Stop();
                    this.entitlementTimer.Dispose();
                    this.entitlementTimer = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The getter is private, so other code can install a logger but only this class reads it.
        /// </summary>
        public static ControllerLogging Logger
        {
            private get
            {
                return logger;
            }
            set
            {
                logger = value;
            }
        }

        public static bool IsDebugLog = false;

        public static bool IsActiveCare = false;

        public static bool IsMacAddress = false;

        public static bool IsBetaVersion = false;

        public static bool IsHintsSupported = false;

        public static bool IsDashBoardDisplayed = true;

        /// <summary>The antivirus products last found when more than one was installed.</summary>
        private static ProductStatusInfo avProductsStatus;

        public static void SetAVProductsStatus(ProductStatusInfo status)
        {
            avProductsStatus = status;
        }

        /// <summary>
        /// Both formats are taken from the culture current at type initialization, and they do not
        /// follow later culture changes.
        /// </summary>
        public static DateTimeFormatInfo BackupDateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;
        public static DateTimeFormatInfo DateTimeFormat = CultureInfo.CurrentCulture.DateTimeFormat;

        /// <summary>
        /// When set, takes over both Log overloads. Its arguments are the text and the category and
        /// priority cast to int.
        /// </summary>
        public static Func<string, int, int, int> ExternalLogger = null;
        public static Func<string, Exception, int, int, bool, int> ExternalExceptionLogger = null;

        private Timer updaterTimer;

        private Timer entitlementTimer;

        private static ControllerLogging logger;

        private static object startAppLock = new object();

        /// <summary>
        /// Lazy's default thread-safe mode builds exactly one Controller even when the first reads
        /// of Instance happen at the same time.
        /// </summary>
        private static readonly Lazy<Controller> instance = new Lazy<Controller>(() => new Controller());

        public static Controller Instance
        {
            get
            {
                return Controller.instance.Value;
            }
        }
    }
    #endregion
}
