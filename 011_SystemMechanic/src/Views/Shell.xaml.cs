/*
 * Runs the borderless main window, which has a hand-drawn title bar and resize edges. A single
 * press on the title bar drags the window and a double press toggles maximize. When the window is
 * maximized, a press only arms _isMouseDowned, and the first mouse move then restores the window
 * under the cursor and starts the drag. Each edge and corner strip passes its direction to
 * NativeMethods.DragSize. Once the native handle exists, a window-procedure hook is attached, and
 * MEF fills DataContext with the imported ShellViewModel.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using talnenia.Infrastructure;
using talnenia.Resources;

using SystemMechanic.ViewModels;
using System.Windows.Controls;

namespace SystemMechanic.Views
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    [Export]
    public partial class Shell
    {
        /// <summary>
        /// activated after window is dragged and restored to normal height after
        /// being maximized
        /// </summary>
        private bool _isMouseDowned;
        private int titleTopMost;
        private int titleLeftMost;
        public Shell()
        {
            _isMouseDowned = false;
            // Convert.ToInt32 rounds the primary screen size in device-independent units to the
            // nearest integer, with halves going to the even value.
            titleTopMost = Convert.ToInt32(SystemParameters.PrimaryScreenHeight);
            titleLeftMost = Convert.ToInt32(SystemParameters.PrimaryScreenWidth);

            InitializeComponent();

            // Runs after InitializeComponent, so the culture is set once the XAML has loaded.
            CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;

            // MainWindow is this window's own x:Name. The native handle does not exist until
            // SourceInitialized, so the hook cannot be added here in the constructor.
            MainWindow.SourceInitialized +=new EventHandler(Shell_SourceInitialized);

        }

        void Shell_SourceInitialized(object sender, EventArgs e)
        {
            // The handle is valid at this point because SourceInitialized fires after the HWND is
            // created.
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            // From now on, every message sent to this window passes through
            // NativeMethods.MaximizedSizeFixWindowProc before WPF handles it.
            HwndSource.FromHwnd(handle).AddHook(NativeMethods.MaximizedSizeFixWindowProc);
        }

        /// <summary>
        /// Gets/sets ViewModel instance which is created and imported on application start-up.
        /// Imported by bootstrapper.
        /// </summary>
        [Import]
        private ShellViewModel ViewModel
        {
            get
            {
                // Returns null when DataContext holds anything other than a ShellViewModel.
                return DataContext as ShellViewModel;
            }
            set
            {
                // Data bindings in Shell.xaml resolve against this object.
                DataContext = value;
            }
        }

        /// <summary>
        /// Handles MouseDown on the bottom edge strip, and any mouse button starts it. It takes the
        /// HWND through WindowInteropHelper and hands it a SizingAction; the seven other handlers
        /// differ only in that direction.
        /// </summary>
        private void OnSizeSouth(object sender, MouseButtonEventArgs e)
        {
            Window window = this as Window;
            if (null == window)
            {
                return;
            }

            WindowInteropHelper win32Helper = new WindowInteropHelper(window);
            NativeMethods.DragSize(win32Helper.Handle, SizingAction.South);
        }

        /// <summary>
        /// Handles the top edge strip.
        /// </summary>
        private void OnSizeNorth(object sender, MouseButtonEventArgs e)
        {
            Window window = this as Window;
            if (null == window)
            {
                return;
            }

            WindowInteropHelper win32Helper = new WindowInteropHelper(window);
            NativeMethods.DragSize(win32Helper.Handle, SizingAction.North);
        }

        /// <summary>
        /// Handles the right edge strip.
        /// </summary>
        private void OnSizeEast(object sender, MouseButtonEventArgs e)
        {
            Window window = this as Window;
            if (null == window)
            {
                return;
            }

            WindowInteropHelper win32Helper = new WindowInteropHelper(window);
            NativeMethods.DragSize(win32Helper.Handle, SizingAction.East);
        }

        /// <summary>
        /// Handles the left edge strip.
        /// </summary>
        private void OnSizeWest(object sender, MouseButtonEventArgs e)
        {
            Window window = this as Window;
            if (null == window)
            {
                return;
            }

            WindowInteropHelper win32Helper = new WindowInteropHelper(window);
            NativeMethods.DragSize(win32Helper.Handle, SizingAction.West);
        }

        /// <summary>
        /// Handles the 6×6 top-left corner square, which lies on top of both edge strips.
        /// </summary>
        private void OnSizeNorthWest(object sender, MouseButtonEventArgs e)
        {
            Window window = this as Window;
            if (null == window)
            {
                return;
            }

            WindowInteropHelper win32Helper = new WindowInteropHelper(window);
            NativeMethods.DragSize(win32Helper.Handle, SizingAction.NorthWest);
        }

        /// <summary>
        /// Handles the top-right corner square.
        /// </summary>
        private void OnSizeNorthEast(object sender, MouseButtonEventArgs e)
        {
            Window window = this as Window;
            if (null == window)
            {
                return;
            }

            WindowInteropHelper win32Helper = new WindowInteropHelper(window);
            NativeMethods.DragSize(win32Helper.Handle, SizingAction.NorthEast);
        }

        /// <summary>
        /// Handles the bottom-right corner square.
        /// </summary>
        private void OnSizeSouthEast(object sender, MouseButtonEventArgs e)
        {
            Window window = this as Window;
            if (null == window)
            {
                return;
            }

            WindowInteropHelper win32Helper = new WindowInteropHelper(window);
            NativeMethods.DragSize(win32Helper.Handle, SizingAction.SouthEast);
        }

        /// <summary>
        /// Handles the bottom-left corner square.
        /// </summary>
        private void OnSizeSouthWest(object sender, MouseButtonEventArgs e)
        {
            Window window = this as Window;
            if (null == window)
            {
                return;
            }

            WindowInteropHelper win32Helper = new WindowInteropHelper(window);
            NativeMethods.DragSize(win32Helper.Handle, SizingAction.SouthWest);
        }
        
        /// <summary>
        /// Starts monitoring for window drag move function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The second press of a double-click arrives with ClickCount 2, so the first press
                // has already gone through the branches below.
                if (e.ClickCount == 2)
                {
                    this.WindowState = (this.WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
                }
                else if (this.WindowState == WindowState.Maximized)
                {
                    // A maximized window is not dragged at once; OnMouseMove does the restore on
                    // the first move while this flag is set.
                    _isMouseDowned = true;
                }
                else
                {
                    // DragMove blocks until the button is released and throws if the left button
                    // is not down; the empty catch swallows that.
                    this.DragMove();
                }
            }
            catch { }
        }

        /// <summary>
        /// Interrupts monitoring for window drag move function
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing without moving disarms the flag, so a later hover cannot restore the
            // window.
            _isMouseDowned = false;
        }

        /// <summary>
        /// Dragged and move the window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseDowned)
                return;

            // The flag is cleared before the work, so only the first move restores, even if the
            // code below throws.
            _isMouseDowned = false;

            try
            {
                // The ratios must be taken while the window is still maximized. For example, a
                // pointer at x=960 in a 1920-wide window gives 0.5, and with an 800-wide restore
                // bound popX is 400, so the cursor keeps the same relative spot in the restored
                // window.
                double xMagnify = e.GetPosition(this).X / this.ActualWidth;
                double popX = this.RestoreBounds.Width * xMagnify;
                double yMagnify = e.GetPosition(this).Y / this.ActualHeight;
                double popY = this.RestoreBounds.Height * yMagnify;

                this.WindowState = WindowState.Normal;
				NATIVE_POINT currPosPoint = new NATIVE_POINT();
				// Reads the pointer position in screen coordinates, because the window has just
				// changed size and position.
				WINAPI_P_Invoke.GetCursorPos(out currPosPoint);
				this.Left = currPosPoint.X - popX;
				this.Top = currPosPoint.Y - popY;
				// The button is still held, so the drag continues from the new position.
				this.DragMove();
			}
			catch { }
		}
	}
}
