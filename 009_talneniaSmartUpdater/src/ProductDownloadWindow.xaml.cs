/*
 * Shows a WPF window that installs one product on a BackgroundWorker as soon as the window is
 * constructed. The constructor stores the ProductParam and installer argument, wires DoWork and
 * RunWorkerCompleted, shows the installing panel and starts the worker. DoWork builds a
 * ProductInstaller and puts a success flag in e.Result. RunWorkerCompleted then exits with code 1
 * on failure, or swaps to the up-to-date panel and closes and exits with code 0. The window is its
 * own data context, so Downloading_Product_Txt changes reach the XAML through PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using talnenia.Controller;
using static talnenia.Controller.Utils;
using System.Runtime.CompilerServices;


namespace talnenia.SmartUpdater
{
    public partial class ProductDownloadWindow : Window, INotifyPropertyChanged, IDisposable
    {
        private ProductInstaller mInstallController;
        private BackgroundWorker backgroundInstaller;
        private ProductParam productParameters;
        private string installerParameter;
        private string m_Downloading_Product_Txt = string.Empty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProductDownloadWindow(ProductParam productParam, string installerParam)
        {
            InitializeComponent();
            // XAML bindings resolve against this window's own properties, such as
            // Downloading_Product_Txt.
            base.DataContext = this;
            productParameters = productParam;
            installerParameter = installerParam;

            backgroundInstaller = new BackgroundWorker();
            backgroundInstaller.DoWork += backgroundInstaller_DoWork;
            backgroundInstaller.RunWorkerCompleted += backgroundInstaller_RunWorkerCompleted;
            backgroundInstaller.WorkerReportsProgress = true;

            InstallingUpdatesState.Visibility = Visibility.Visible;
            UpToDateState.Visibility = Visibility.Collapsed;

            // Work starts inside the constructor and runs off the UI thread, so installation
            // begins before the window is shown.
            backgroundInstaller.RunWorkerAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Rect workArea = SystemParameters.WorkArea;
            // Places the window in the bottom-right corner of the work area, which excludes the
            // taskbar; for example, with a right edge of 1920 and a width of 400, Left becomes
            // 1520.
            base.Left = workArea.Right - this.Width;
            base.Top = workArea.Bottom - this.Height;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(Close);
            // Closing also ends the whole process with code 0, so any install still running on the
            // worker is cut off; hiding is the only way to dismiss the window and let it finish.
            Environment.Exit(0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(Hide);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void backgroundInstaller_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // This setter runs on the worker thread and raises PropertyChanged from there.
                Downloading_Product_Txt = productParameters.ProductTxt;
                mInstallController = new ProductInstaller(productParameters, installerParameter);

                // Success is assumed first; when the first InstallProduct call returns false, it
                // is called once more and that second result is final, so there are at most two
                // full download-and-install attempts.
                e.Result = true;
                if (!mInstallController.InstallProduct())
                {
                    e.Result = mInstallController.InstallProduct();
                }
            }
            catch (Exception ex)
            {
                UpdaterUtil.Log("failed to download new tool version" + ex, 0, 0);
                e.Result = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void backgroundInstaller_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // true.Equals accepts only a boxed true, so a null or false result takes the failure
            // path just like an error.
            if (e.Error != null || !true.Equals(e.Result))
            {
                Dispatcher.Invoke(Close);
                // Exit(1) ends the process, so the lines below run only on success.
                Environment.Exit(1);
            }
            // The up-to-date panel is shown, then btnClose_Click immediately closes the window and
            // exits with code 0.
            Dispatcher.Invoke(enableWindow);
            btnClose_Click(null, null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void enableWindow()
        {
            InstallingUpdatesState.Visibility = Visibility.Collapsed;
            UpToDateState.Visibility = Visibility.Visible;
        }

        public string Downloading_Product_Txt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_Downloading_Product_Txt;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                m_Downloading_Product_Txt = value;
                OnPropertyChanged("Downloading_Product_Txt");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null dereference.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Only the worker is disposed; the installer object holds nothing that needs
            // disposing.
            if (backgroundInstaller != null)
            {
                backgroundInstaller.Dispose();
            }
        }
    }
}
