/*
 * Connects a host application to a separate activation process and to the licence manager
 * singleton. Public calls work out an application name, build a delimited command line and start
 * the activation or sync executable with it. That name comes from the shared app properties, from
 * a GUID lookup or from the running process's file name. Entitlement and error-code queries go
 * straight to the manager and return 0 when it throws. The constructor starts two threads that
 * wait on named system events: one loops, refreshing user data and raising OnEntlitementChanged on
 * every licensing signal, while the other raises OnUpdateStart once.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;

namespace P360.ABController
{  
    #region Sealed Class: ABController

    /// <summary>
    /// Sealed class: ABController
    /// public class for communication with 3rd party application and to invoke their API for SLA enduser license management
    /// 
    /// Usage: Declare an instance of this class and call ShowAboutUI() 
    /// </summary>	
    public sealed class ABController : IDisposable
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// Manager singleton, fetched once in the constructor; every entitlement, error-code and
        /// browser call goes through it.
        /// </summary>
        ABManager abmanager_;
        /// <summary>
        /// Handle for the named licensing event. The background loop writes it before each wait,
        /// while EventReceived and Dispose clear it, so two threads touch this field.
        /// </summary>
        EventWaitHandle EventWaitHandleEvent_;
        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Raised on the background licensing thread, not the caller's thread, after user data has
        /// been refreshed; handlers run on that thread.
        /// </summary>
        public event ActivationEventHandler OnEntlitementChanged;
        /// <summary>
        /// Raised at most once per instance, on its own background thread, when the named
        /// update-started event is signalled.
        /// </summary>
        public event UpdateStartEventHandler OnUpdateStart;

        #endregion

        #region PUBLIC FUNCTIONS

        #region SLA : Service Licensing Application

        #region Constructor

        /// <summary>
        /// constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ABController()
        {
            //ensure event registration
            OnEntlitementChanged = null;
            OnUpdateStart = null;

            //get manager instance
            abmanager_ = ABManager.Instance;

            // Stays null until the licensing thread creates the handle, so a Dispose call before
            // that point does nothing.
            EventWaitHandleEvent_ = null;
            try
            {
                // Stores the lower-cased process file name in AppProperties, so later calls that
                // read ExecutableName normally find it already set.
                string executable = GetExecutableName();
                Controller.Log(CommonUtil.GetCurrentMethodName() + "Executable name: " + executable, LogCategory.Info, LogPriority.Critical);
                AppProperties.Instance.SetApplicationInfo(executable);

                //initial manager
                abmanager_.Initialize(AppProperties.Instance.ExecutableName);

                // Both threads start only after the manager is initialised. If any earlier step
                // throws, the catch below skips them, and this instance never raises either event.
                StartEventHandlingThread();

                StartUpdateStartThread();
            }
            catch (Exception ex)
            {
                // Constructor failures are logged, not thrown, so the object is always created
                // even when it is not initialised.
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowAboutUI()
        {
            try
            {
                string appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                // Falls back to the process file name when no name was stored, for example after
                // the constructor failed before SetApplicationInfo.
                if(string.IsNullOrEmpty(appName))
                {
                    appName = GetExecutableName();
                }
                // Command line is the app-name key, a delimiter and the name; RunProcess takes the
                // bridge executable and its working folder from AppProperties.
                ShowActiveBridge(CommonConstants.AppExecutableName + CommonConstants.AppNameDelimiter + appName);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }

        /// <summary>
        /// Maps either of two known application IDs to its executable name. Any other valid ID
        /// returns an empty string, and so does text the Guid constructor rejects, after the parse
        /// exception is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetExecutableNameByGUID(string appGuid)
        {
            string strfilename = string.Empty;
            try
            {
                Guid tmpAppId = new Guid(appGuid);
                if (tmpAppId.Equals(ApplicationConstants.MK_ApplicationId))
                {       
                    strfilename = TalneniaFolderPaths.MalwareKillerExecutableName;
                }

                if (tmpAppId.Equals(ApplicationConstants.PG_ApplicationId))
                {
                    strfilename = TalneniaFolderPaths.PrivacyGuardianExecutableName; 
                }
            }
            catch (Exception ex)
            { talnenia.Controller.Controller.Log(talnenia.Common.CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true); }

            return strfilename;
        }

        /// <summary>
        /// Unlike ShowAboutUI, this writes the resolved name back to AppProperties, so later calls
        /// that take no ID act on the app chosen here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowAboutUIEx(string AppID ="")
        {
            try
            {
                string appName = string.Empty;

                if (string.IsNullOrEmpty(AppID))
                {
                    appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                    if (string.IsNullOrEmpty(appName))
                    {
                        appName = GetExecutableName();
                    }
                }
                else
                {
                     // An unknown ID yields an empty name, which is still stored and sent on the
                     // command line.
                     appName = GetExecutableNameByGUID(AppID);                    
                }

                talnenia.Common.AppProperties.Instance.SetApplicationInfo(appName);

                ShowActiveBridge(CommonConstants.AppExecutableName + CommonConstants.AppNameDelimiter + appName);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }

        /// <summary>
        /// Same command line as ShowAboutUI plus a second delimiter, the IsFree flag and the
        /// selector for the activation purchase page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateFree()
        {
            try
            {
                string appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(appName))
                {
                    appName = GetExecutableName();
                }
                ShowActiveBridge(CommonConstants.AppExecutableName + CommonConstants.AppNameDelimiter + appName + CommonConstants.AppNameDelimiter + CommonConstants.IsFree + CommonConstants.OpenLogInActivationPurchasePage);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }

        /// <summary>
        /// Identical to ActivateFree except for the trailing page selector, OpenLoginDirectly; the
        /// IsFree flag is sent in both.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivatePaid()
        {
            try
            {
                string appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(appName))
                {
                    appName = GetExecutableName();
                }
                ShowActiveBridge(CommonConstants.AppExecutableName + CommonConstants.AppNameDelimiter + appName + CommonConstants.AppNameDelimiter + CommonConstants.IsFree + CommonConstants.OpenLoginDirectly);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }//ActivatePaid

        /// <summary>
        /// Resolves and stores the name the way ShowAboutUIEx does, then sends the ActivateFree
        /// command line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivateFreeEx(string AppID = "")
        {
            try
            {
                string appName = string.Empty;

                if (string.IsNullOrEmpty(AppID))
                {
                    appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                    if (string.IsNullOrEmpty(appName))
                    {
                        appName = GetExecutableName();
                    }
                }
                else
                {
                    appName = GetExecutableNameByGUID(AppID);
                }

                talnenia.Common.AppProperties.Instance.SetApplicationInfo(appName);

                ShowActiveBridge(CommonConstants.AppExecutableName + CommonConstants.AppNameDelimiter + appName + CommonConstants.AppNameDelimiter + CommonConstants.IsFree + CommonConstants.OpenLogInActivationPurchasePage);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }

        /// <summary>
        /// The manager call takes no argument, so the only app-specific step here is storing the
        /// resolved name just before it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetEntitlementStateEx(string AppID = "")
        {
            // Name resolution and SetApplicationInfo sit outside the try block, so an exception
            // thrown there reaches the caller, unlike in GetActivationErrorCodeEx.
            string appName = string.Empty;

            if (string.IsNullOrEmpty(AppID))
            {
                appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(appName))
                {
                    appName = GetExecutableName();
                }
            }
            else
            {
                appName = GetExecutableNameByGUID(AppID);
            }

            talnenia.Common.AppProperties.Instance.SetApplicationInfo(appName);

            // Returned unchanged when the manager throws, so a failure gives the same result as a
            // state whose int value is 0.
            int entitlementState = 0;
            try
            {
                entitlementState = (int)abmanager_.GetEntitlementState();
            }
            catch (Exception ex)
            { Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true); }
            return entitlementState;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetActivationErrorCodeEx(string AppID = "")
        {
            // Starts at 0, the value EventReceived treats as no error, so an exception anywhere
            // below returns the same value as a clean activation.
            int activationErrorCodeEx =0;
            try
            {
                string appName = string.Empty;

                if (string.IsNullOrEmpty(AppID))
                {
                    appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                    if (string.IsNullOrEmpty(appName))
                    {
                        appName = GetExecutableName();
                    }
                }
                else
                {
                    appName = GetExecutableNameByGUID(AppID);
                }

                talnenia.Common.AppProperties.Instance.SetApplicationInfo(appName);

                 activationErrorCodeEx = abmanager_.GetActivationErrorCode();
            }
            catch (Exception ex)
            { Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true); }
            
            return activationErrorCodeEx;
        }

        /// <summary>
        /// Resolves and stores the name the way ShowAboutUIEx does, then sends the ActivatePaid
        /// command line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ActivatePaidEx(string AppID = "")
        {
            try
            {
                string appName = string.Empty;

                if (string.IsNullOrEmpty(AppID))
                {
                    appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                    if (string.IsNullOrEmpty(appName))
                    {
                        appName = GetExecutableName();
                    }
                }
                else
                {
                    appName = GetExecutableNameByGUID(AppID);
                }

                talnenia.Common.AppProperties.Instance.SetApplicationInfo(appName);

                ShowActiveBridge(CommonConstants.AppExecutableName + CommonConstants.AppNameDelimiter + appName + CommonConstants.AppNameDelimiter + CommonConstants.IsFree + CommonConstants.OpenLoginDirectly);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }
        #endregion

        #endregion

        #region PRIVATE FUNCTIONS
        /// <summary>
        /// Reads the main module's full path, keeps the text after the last backslash and
        /// lower-cases it; a path ending in \Tool.EXE gives tool.exe. If reading the path throws,
        /// the result is an empty string and nothing is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        string GetExecutableName()
        {
            string executable = "";
            try
            {
                executable = Process.GetCurrentProcess().MainModule.FileName;

                // The cut is skipped when the path has no backslash, and also when its first
                // backslash is at index 0.
                if (executable.IndexOf('\\') > 0)
                {
                    int index = executable.LastIndexOf('\\');
                    executable = executable.Substring(index + 1);
                }

                executable = executable.ToLower();
            }
            catch
            {

            }

            return executable;
        }//GetExecutableName

        /// <summary>
        /// Every about and activation request ends here, starting the bridge executable named in
        /// AppProperties with the given command line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowActiveBridge(string param)
        {
            RunProcess(AppProperties.Instance.ActiveBridgeExecutable, param);
        }

        /// <summary>
        /// Starts the process and returns without waiting, so callers get no exit code or result.
        /// Start failures, such as a missing executable, are logged and swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RunProcess(string appName, string param)
        {
            try
            {
                ProcessStartInfo processWithParam = new ProcessStartInfo(appName, param);
                processWithParam.CreateNoWindow = false;
                processWithParam.UseShellExecute = true;
                // Runs the child in the core files folder from AppProperties, so relative paths it
                // uses resolve against that folder.
                processWithParam.WorkingDirectory = AppProperties.Instance.ActiveCoreFilesFolder;
                processWithParam.WindowStyle = ProcessWindowStyle.Normal;
                processWithParam.Verb = CommonConstants.VerbRunAsExecutable;
                Process.Start(processWithParam);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }
        /// <summary>
        /// Starts the sync executable rather than the bridge, with the app name and the
        /// update-status notify flag as its command line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckForUpdate()
        {
            string notify = CommonConstants.NotifyUpdateStatus;
            try
            {
                string appName = talnenia.Common.AppProperties.Instance.ExecutableName;
                if (string.IsNullOrEmpty(appName))
                {
                    appName = GetExecutableName();
                }

                string cmdLine = CommonConstants.AppExecutableName + CommonConstants.AppNameDelimiter + appName + CommonConstants.AppNameDelimiter + notify;
                RunProcess(AppProperties.Instance.ActiveSyncExecutable, cmdLine);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }

        /// <summary>
        /// Unlike GetEntitlementStateEx, stores no name first; it returns 0 when the manager
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetEntitlementState()
        {
            int entitlementState = 0;
            try
            {
                entitlementState = (int)abmanager_.GetEntitlementState();
            }
            catch (Exception ex)
            { Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true); }
            return entitlementState;
        }

        /// <summary>
        /// Like GetActivationErrorCodeEx but stores no name first; it returns 0 on an exception,
        /// the same as no error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetActivationErrorCode()
        {
            int errorCode = 0;
            try
            {
                errorCode = abmanager_.GetActivationErrorCode();
            }
            catch (Exception ex)
            { Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true); }

            return errorCode;
        }

        /// <summary>
        /// Passes both IDs to the manager without checking them; failures are only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OpenBrowser(string productId, string pageId)
        {
            try
            {
                abmanager_.OpenBrowser(productId, pageId);
            }
            catch (Exception ex)
            { Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true); }
        }

        #endregion

        #region UpdateStart

        /// <summary>
        /// Each constructed instance starts its own thread here. IsBackground stays false, so a
        /// thread that is still waiting keeps the process alive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartUpdateStartThread()
        {
            try
            {
                Thread updateStartThread = new Thread(UpdateStartedHandler);
                updateStartThread.Start();
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }//StartUpdateStartThread

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateStartedHandler()
        {

            // Opens or creates the system-wide manual-reset event by name. Nothing here resets it,
            // so once set it stays signalled, and any later waiter returns at once.
            EventWaitHandle ABSyncUpdateEvent = new EventWaitHandle(false, EventResetMode.ManualReset, CommonConstants.GLOBAL_UpdateStartedEvent);
            ABSyncUpdateEvent.WaitOne();
            // Event is triggered
            OnUpdateStart?.Invoke();
            Controller.Log("UpdateStartedHandler - OnUpdateStart event raised...", LogCategory.Info, LogPriority.Critical);
        }
        #endregion      

        #region EventHandler

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartEventHandlingThread()
        {
            try
            {
                // A second foreground thread per instance, also left with IsBackground false.
                Thread trd = new Thread(EventHandler);
                trd.Start();
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }//StartEventHandlingThread

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventHandler()
        {
            // Loops forever. Each pass opens the named auto-reset event, blocks until it is
            // signalled and handles the signal on this same thread. A signal that arrives during
            // EventReceived's delay and work stays pending, and the next pass returns at once.
            while (true)
            {
                // A new handle object is created on every pass and stored in the field, so Dispose
                // can reach the one currently being waited on.
                EventWaitHandleEvent_ = new EventWaitHandle(false, EventResetMode.AutoReset, CommonConstants.GLOBAL_ActiveBridgeLicensingEvent);
                EventWaitHandleEvent_.WaitOne();
                //Event is triggered
                EventReceived();
            }
        }//EventHandler

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EventReceived()
        {
            // Waits one second before refreshing user data and reading the error code.
            Thread.Sleep(1000);
            try
            {
                // With the field cleared, a Dispose call during handling finds null and does
                // nothing until the loop stores its next handle.
                EventWaitHandleEvent_ = null;
                UserDBController.Instance.PrepareUserData();
                // The error code is read before handlers run and is only logged, not passed to
                // them, so handlers must query state themselves.
                int errorcode = abmanager_.GetActivationErrorCode();

                OnEntlitementChanged?.Invoke();

                if (errorcode != 0)
                {
                    Controller.Log(CommonUtil.GetCurrentMethodName() + "Activation Error: " + errorcode, LogCategory.Info, LogPriority.Critical);
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true);
            }
        }

        #endregion

        #region EVENT DISPOSE      

        /// <summary>
        /// Same as calling Dispose directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            this.Dispose();
        }

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            try
            {
                // Set signals the shared named event. If it releases this instance's loop,
                // EventReceived runs, then the loop opens a new handle and waits again, so the
                // thread keeps running after Dispose returns.
                if (EventWaitHandleEvent_ != null)
                {
                    EventWaitHandleEvent_?.Set();
                    EventWaitHandleEvent_.Dispose();
                    EventWaitHandleEvent_ = null;
                }
            }
            catch (Exception ex)
            { Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Critical, true); }
        }
        #endregion EVENT DISPOSE

    }//class
    #endregion
}
