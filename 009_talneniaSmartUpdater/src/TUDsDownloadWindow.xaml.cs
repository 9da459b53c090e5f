/*
 * Shows a small bottom-right window while TUDsDownloader.UpdateTUDs runs on a BackgroundWorker
 * started from the constructor. When the work finishes, the window switches to its up-to-date
 * panel and then ends the whole process through btnClose_Click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Controller.Upgrades;
using talnenia.Common;

namespace talnenia.SmartUpdater
{
    public sealed partial class TUDsDownloadWindow : Window, IDisposable
    {
        private TUDsDownloader tudsDownloader;
        private BackgroundWorker backgroundInstaller = null;

        public TUDsDownloadWindow()
        {            
            tudsDownloader = new TUDsDownloader();
            InitializeComponent();

            backgroundInstaller = new BackgroundWorker();
            backgroundInstaller.DoWork += new DoWorkEventHandler(backgroundInstaller_DoWork);
            backgroundInstaller.RunWorkerCompleted += backgroundInstaller_RunWorkerCompleted;
            backgroundInstaller.WorkerReportsProgress = true;

            this.InstallingUpdatesState.Visibility = Visibility.Visible;
            this.UpToDateState.Visibility = Visibility.Collapsed;
            backgroundInstaller.RunWorkerAsync();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Rect workingArea = System.Windows.SystemParameters.WorkArea;
            // Anchors the window to the work area's bottom-right corner. For example, a right edge
            // of 1920 and a Width of 400 give a Left of 1520.
            this.Left = workingArea.Right - this.Width;
            this.Top = workingArea.Bottom - this.Height;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.Invoke(() => this.Close());
            // Environment.Exit ends the process with code 0 right after the close, so the updater
            // stops here.
            System.Environment.Exit(0);
        }

        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            // Hiding leaves the worker running, and the process still exits when the worker
            // completes.
            this.Dispatcher.Invoke(() => this.Hide());
        }

        private void backgroundInstaller_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                tudsDownloader.UpdateTUDs();
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("Exception occured while updating TUDs" + ex);
            }
        }

        /// <summary>
        /// The worker was started on the UI thread, so this handler runs there and Invoke executes
        /// at once. The up-to-date panel is set just before the process exits, so it may never be
        /// drawn.
        /// </summary>
        private void backgroundInstaller_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Dispatcher.Invoke(() => ShowUpToDateState());
            btnClose_Click(null, null);            
        }

        private void ShowUpToDateState()
        {
            this.InstallingUpdatesState.Visibility = Visibility.Collapsed;
            this.UpToDateState.Visibility = Visibility.Visible;
        }

        public void Dispose()
        {
            if (backgroundInstaller != null)
            {
                backgroundInstaller.Dispose();
            }
        }
    }
}
