/*
 * Runs a single update check and then ends the process. The constructor wires a BackgroundWorker
 * and starts the check at once. If an update is found, the window offers Install. If not, it shows
 * the up-to-date panel when launched manually, or exits silently. Installing runs on the worker
 * thread, which switches panels through the dispatcher. When the worker finishes, the UI thread
 * pauses five seconds and then closes. Every path ends in btnClose_Click, whose
 * Environment.Exit(0) stops the process, and SetViewState keeps exactly one row-1 panel of the
 * XAML visible at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using talnenia.Common;
using Microsoft.Win32;
using System.Windows.Threading;
using talnenia.Resources;
using talnenia.Resources.Resources;

namespace talnenia.SmartUpdater
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window, IDisposable
	{
		#region Internal variables
		
		/// <summary>
		/// Created once in the constructor. btnInstall_Click disables the Install button before
		/// calling RunWorkerAsync, so a second click cannot start the worker while it is busy.
		/// </summary>
		private BackgroundWorker backgroundInstaller;
		/// <summary>
		/// True when the user asked for the check. It decides whether a "no update" result is shown
		/// or the process exits without ever showing the window.
		/// </summary>
		private bool launchFromUI;
        /// <summary>
        /// Stays null until CloseTimer runs, which happens only when the window is being closed.
        /// </summary>
        private System.Timers.Timer aTimer = null;

		#endregion

		#region View state enum

		/// <summary>
		/// Each value maps to one named panel Grid in the XAML, which SetViewState makes visible.
		/// </summary>
		private enum ViewState
		{
			CheckingForUpdatesState = 0,
			UpdatesAvailableState = 1,
			UpToDateState = 2,
            AlreadyUpToDateState = 3,
			DownloadingUpdatesState = 4,
			InstallingUpdatesState = 5,
            UpdateErrorState = 6,
            DownloadingTudState = 7,
            TudInstallered = 8
		}

		#endregion

		public MainWindow(bool isManualCheckForUpdate)
		{
			InitializeComponent();
			launchFromUI = isManualCheckForUpdate;
            this.Loaded += new RoutedEventHandler(MainWindow_Loaded);
			// Create the worker.
			backgroundInstaller = new BackgroundWorker();
			backgroundInstaller.DoWork += new DoWorkEventHandler(backgroundInstaller_DoWork);
			backgroundInstaller.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundInstaller_RunWorkerCompleted);
			backgroundInstaller.WorkerReportsProgress = true;

			// Runs inside the constructor, so the update check finishes, and may already end the
			// process, before the caller gets the window back. The worker handlers are attached
			// first so Install can use them as soon as the window is shown.
			RunUpdater();
		}

        /// <summary>
        /// Places the fixed 400x220 window in the bottom-right corner of the work area, which
        /// excludes the taskbar. For example, a 1920x1040 work area gives Left 1520 and Top 820.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
            this.Left = workingArea.Right - this.Width;
            this.Top = workingArea.Bottom - this.Height;
        }
        #region Implementation

        private void RunUpdater()
		{
			// The panel and texts are set before the check, which blocks the UI thread. Show is
			// only called once the result is known.
			SetViewState(ViewState.CheckingForUpdatesState);
			TxtUptoDate.Text = string.Format(talnenia.Resources.Resources.Resources.Smart_Updater_SM_is_up_to_date, AppProperties.Instance.ApplicationDisplayName);
			TxtUpdatesAvailable.Text = string.Format(talnenia.Resources.Resources.Resources.Smart_Updater_New_SM_updates_available, AppProperties.Instance.ApplicationDisplayName);
            TxtNowUptoDate.Text = string.Format(talnenia.Resources.Resources.Resources.Smart_Updater_System_Mechanic_is_now_up_to_date, AppProperties.Instance.ApplicationDisplayName);
			Titletext.Text = AppProperties.Instance.ApplicationDisplayName;

            // Synchronous check on the UI thread. Its result picks one of three outcomes.
            if (UpdaterUtil.IsNewVersionAvailable())
            {
                Show();
                UpdateAvailable();
            }
            else
            {
                // A background run with no update never calls Show and goes straight to the exit
                // path.
                if (launchFromUI)
                {
                    Show();
                    UpdateNotAvailable();
                }
                else
                    btnClose_Click(null, null);
            }
		}

		/// <summary>
		/// Writes only to the log; nothing here reaches the UI.
		/// </summary>
		private void UpdateStatusInfo(string info) 
		{
			UpdaterUtil.Log("Update status:" + info, 0, 0);
		}

		private void UpdateNotAvailable()
		{
            // Called from the UI thread, so Invoke runs the delegate synchronously before
            // returning.
            this.Dispatcher.Invoke(new Action(
                    delegate
                    {
                        SetViewState(ViewState.AlreadyUpToDateState);

                    }));
			
		}

		private void UpdateAvailable()
		{
            this.Dispatcher.Invoke(new Action(
                            delegate
                            {
                                btnInstall.Visibility = System.Windows.Visibility.Visible;
                                SetViewState(ViewState.UpdatesAvailableState);
                                this.Show();

                            }));
		}

		/// <summary>
		/// Disables Install before the worker starts. DoWork switches at once to the installing
		/// panel, so the downloading panel may only flash.
		/// </summary>
		private void btnInstall_Click(object sender, RoutedEventArgs e)
		{
			btnInstall.IsEnabled = false;

            this.Dispatcher.Invoke(new Action(
                            delegate
                            {
                                SetViewState(ViewState.DownloadingUpdatesState);

                            }));

			backgroundInstaller.RunWorkerAsync();
		}

		/// <summary>
		/// Runs on the worker thread, so panel changes go through Dispatcher.Invoke. info holds the
		/// last step reached, so the error log records where the update stopped.
		/// </summary>
		private void backgroundInstaller_DoWork(object sender, DoWorkEventArgs e)
		{
			string info = "None";
            try
            {
                info = "Starting to install Updates";
                this.Dispatcher.Invoke(new Action(
                                delegate
                                {
                                    UpdateStatusInfo(info);
                                    SetViewState(ViewState.InstallingUpdatesState);
                                }));
                InstallUpdates();
            }
            catch (Exception serror)
            {
                this.Dispatcher.Invoke(new Action(
                                delegate
                                {
                                    UpdateStatusInfo(info);
                                    SetViewState(ViewState.UpdateErrorState);
                                    ErrorMessage.Text = serror.Message;
                                }));
                
                UpdaterUtil.Log("Something went went wrong, aborting update", serror, 0, 0);
            }

		}

		private void backgroundInstaller_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
            // Runs after DoWork whether it finished normally or caught an exception. The
            // installing or error panel it left stays on screen during the pause below.
            this.Dispatcher.Invoke(new Action(
                            delegate
                            {
                                Thread.Sleep(5000);// Done to have some time for user to see message. Othewise as soon window gets closed user is not able to see message.
                                btnClose_Click(null, null);

                            }));
		}

		/// <summary>
		/// Any exception from Relocator is logged here and not rethrown, and the method returns
		/// true on every path.
		/// </summary>
		private bool InstallUpdates()
		{
			try
			{
				Relocator newRelocator = new Relocator(false);
				newRelocator.InstallUpdates();
			}
			catch (Exception e)
			{
				UpdaterUtil.Log("Something went went wrong, aborting update", e, 0, 0);
			}
			return true;
		}

		/// <summary>
		/// Shared by every Close, Cancel and X button, and also called directly with null
		/// arguments. It arms the exit timer, closes the window on the UI thread, then calls
		/// Environment.Exit(0). That exit runs even if Close threw and also ends the worker thread.
		/// </summary>
		private void btnClose_Click(object sender, RoutedEventArgs e)
		{
            try
            {
                CloseTimer();
                this.Dispatcher.Invoke(new Action(
                                delegate
                                {
                                    btnClose.IsEnabled = false;
                                    this.Close();
                                }));
                
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("Exception on btnClose_Click: ", ex, 0, 0);
            }
            UpdaterUtil.Log("Exiting the updater...", 0, 0);

            Environment.Exit(0);
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so this exit fires five
        /// seconds later even if the UI thread is blocked.
        /// </summary>
        private void CloseTimer()
        {
            aTimer = new System.Timers.Timer(5000);
            aTimer.Elapsed += new System.Timers.ElapsedEventHandler(UpdaterTimer_Elapsed);
            aTimer.Start();
           
        }

        private void UpdaterTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Unhooks, disposes and clears the timer before exiting, so a later Dispose skips it.
            if (aTimer != null)
            {
                aTimer.Stop();
                aTimer.Elapsed -= new System.Timers.ElapsedEventHandler(UpdaterTimer_Elapsed);

                aTimer.Dispose();
                aTimer = null;
            }
            UpdaterUtil.Log("Exiting the updater...", 0, 0);
            Environment.Exit(0);
        }

		/// <summary>
		/// Collapses all nine panels first, so only the one chosen below is visible afterwards.
		/// </summary>
		private void SetViewState(ViewState state)
		{
			CheckingForUpdates.Visibility = Visibility.Collapsed;
			UpdateErrorState.Visibility = Visibility.Collapsed;
			UpdatesAvailableState.Visibility = Visibility.Collapsed;
			UpToDateState.Visibility = Visibility.Collapsed;
			AlreadyUpToDateState.Visibility = Visibility.Collapsed;
			DownloadingUpdatesState.Visibility = Visibility.Collapsed;
			InstallingUpdatesState.Visibility = Visibility.Collapsed;
            DownloadingTUDs.Visibility = Visibility.Collapsed;
            TuneUpDefinitionsUpdatedState.Visibility = Visibility.Collapsed;
			UIElement ele = null;

			switch (state)
			{
				case ViewState.CheckingForUpdatesState:
					CheckingForUpdates.Visibility = Visibility.Visible;
					ele = CheckingForUpdates;
					break;
                case ViewState.UpdateErrorState:
					UpdateErrorState.Visibility = Visibility.Visible;
					ele = UpdateErrorState;
					break;
				case ViewState.UpdatesAvailableState:
					UpdatesAvailableState.Visibility = Visibility.Visible;
					ele = UpdatesAvailableState;
					break;
				case ViewState.UpToDateState:
					UpToDateState.Visibility = Visibility.Visible;
					ele = UpToDateState;
					break;
				case ViewState.AlreadyUpToDateState:
					AlreadyUpToDateState.Visibility = Visibility.Visible;
					ele = AlreadyUpToDateState;
					break;
				case ViewState.DownloadingUpdatesState:
					DownloadingUpdatesState.Visibility = Visibility.Visible;
					ele = DownloadingUpdatesState;
					break;
				case ViewState.InstallingUpdatesState:
					InstallingUpdatesState.Visibility = Visibility.Visible;
					ele = InstallingUpdatesState;
					break;
                case ViewState.DownloadingTudState:
                    DownloadingTUDs.Visibility = Visibility.Visible;
                    ele = DownloadingTUDs;
                    break;
                case ViewState.TudInstallered:
                    TuneUpDefinitionsUpdatedState.Visibility = Visibility.Visible;
                    ele = TuneUpDefinitionsUpdatedState;
                    break;
			}

			// Invoking an empty delegate at Render priority makes the dispatcher process queued
			// work at that priority and above before returning. The new panel is therefore drawn
			// before the caller goes on to blocking work such as the update check.
			ele.Dispatcher.Invoke(DispatcherPriority.Render, new System.Action(delegate { }));
		}

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the worker and the timer if they exist; the disposing flag does not change what
        /// is released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if(backgroundInstaller != null)
            {
                backgroundInstaller.Dispose();
            }
            if (aTimer != null)
            {
                aTimer.Dispose();
            }
        }

		#endregion
	}
}
