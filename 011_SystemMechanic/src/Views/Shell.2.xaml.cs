namespace SystemMechanic.Views
{
    #region usings

    using talnenia.Infrastructure;
    using talnenia.Resources;
    using System;
    using System.ComponentModel.Composition;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using SystemMechanic.ViewModels;

    #endregion usings

    /// <summary>
    /// The main window of the system mechanic application
    /// </summary>
    /// <seealso cref="System.Windows.Window" />
    [Export]
    public partial class Shell : Window
    {
        #region Fields

        /// <summary>
        /// IsMouseDown is true if the mouse button is currently held down.
        /// </summary>
        private bool isMouseDown;

        /// <summary>
        /// height of display
        /// DisplayHeight is the screen resolution in pixels
        /// </summary>
        private int displayHeight;

        /// <summary>
        /// width of display
        /// DisplayWidth is the screen resolution in pixels
        /// </summary>
        private int displayWidth;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Shell"/> class.
        /// Constructor for Shell
        /// </summary>
        public Shell()
        {
            // Only the title bar handlers set this flag. It records a press made while maximized,
            // so the next mouse move can restore the window before dragging it.
            this.isMouseDown = false;

            // get display's width + height
            this.displayHeight = Convert.ToInt32(SystemParameters.PrimaryScreenHeight);
            this.displayWidth = Convert.ToInt32(SystemParameters.PrimaryScreenWidth);
            // Display size is read before InitializeComponent. It depends only on the primary
            // screen, not on any element.
            this.InitializeComponent();

            // This runs after InitializeComponent, so the UI culture is taken from the thread
            // culture that is current when the window is created.
            CultureManager.UICulture = Thread.CurrentThread.CurrentCulture;
            // The window handle does not exist until SourceInitialized fires, so the hook has to
            // be attached there and not in the constructor.
            this.MainWindow.SourceInitialized += this.Shell_SourceInitialized;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the view model.
        /// set view model here via data context
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        [Import]
        private ShellViewModel ViewModel
        {
            get { return this.DataContext as ShellViewModel; }
            set { this.DataContext = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Method for Shell_SourceInitialized
        /// </summary>
        /// <param name="sender">sender property</param>
        /// <param name="e">e argument</param>
        private void Shell_SourceInitialized(object sender, EventArgs e)
        {
            // Each call builds a fresh helper over the same native handle. The helper holds no
            // state of its own.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            // Every message sent to this window passes through the hook from now until the handle
            // is destroyed.
            HwndSource.FromHwnd(handle).AddHook(NativeMethods.MaximizedSizeFixWindowProc);
        }

        #region Dragging UI manipulation
        /// <summary>
        /// Naming convention 
        ///
        /// rectTop            rectSizeNorth         rectSizeNorthEast
        ///
        /// rectLeft                                 rectRight
        ///
        /// rectSizeNorthWest                        rectSizeEast
        ///
        /// rectSizeSouthWest  rectSizeSouth         rectSizeSouthEast
        ///
        ///                    rectBottom
        ///
        /// On<
        /// Direction
        ///        >
        /// On<
        /// Direction
        ///        >
        ///
        /// <param name="sender">sende arugment</param>
        /// <param name="e">event arugment</param>
        /// </summary>
        private void OnSizeSouth(object sender, MouseButtonEventArgs e)
        {
            // Every edge and corner handler follows the same pattern and differs only in the
            // SizingAction passed. The native call resizes the window in that direction using the
            // window handle.
            Window window = this;
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.South);
            }
        }

        /// <summary>
        /// Method for OnSizeNorth
        /// </summary>
        /// <param name="sender">sender argument</param>
        /// <param name="e">e argument</param>
        private void OnSizeNorth(object sender, MouseButtonEventArgs e)
        {
            Window window = this;
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.North);
            }
        }

        /// <summary>
        /// Method for OnSizeEast
        /// </summary>
        /// <param name="sender">sender argument</param>
        /// <param name="e">e argument</param>
        private void OnSizeEast(object sender, MouseButtonEventArgs e)
        {
            Window window = this;
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.East);
            }
        }

        /// <summary>
        /// Method for OnSizeWest
        /// </summary>
        /// <param name="sender">sender argument</param>
        /// <param name="e">e argument</param>
        private void OnSizeWest(object sender, MouseButtonEventArgs e)
        {
            Window window = this;
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.West);
            }
        }

        /// <summary>
        /// Method for OnSizeNorthWest
        /// </summary>
        /// <param name="sender">sender argument</param>
        /// <param name="e">e argument</param>
        private void OnSizeNorthWest(object sender, MouseButtonEventArgs e)
        {
            Window window = this;
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.NorthWest);
            }
        }

        /// <summary>
        /// Method for OnSizeNorthEast
        /// </summary>
        /// <param name="sender">sender argument</param>
        /// <param name="e">e argument</param>
        private void OnSizeNorthEast(object sender, MouseButtonEventArgs e)
        {
            Window window = this;
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.NorthEast);
            }
        }

        /// <summary>
        /// Method for OnSizeSouthEast
        /// </summary>
        /// <param name="sender">sender argument</param>
        /// <param name="e">e argument</param>
        private void OnSizeSouthEast(object sender, MouseButtonEventArgs e)
        {
            Window window = this;
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.SouthEast);
            }
        }

        /// <summary>
        /// Method for OnSizeSouthWest
        /// </summary>
        /// <param name="sender">sender argument</param>
        /// <param name="e">e argument</param>
        private void OnSizeSouthWest(object sender, MouseButtonEventArgs e)
        {
            Window window = this;
            if (window != null)
            {
                WindowInteropHelper helper = new WindowInteropHelper(window);
                NativeMethods.DragSize(helper.Handle, SizingAction.SouthWest);
            }
        }

        /// <summary>
        /// Adding the ability to drag this window around
        /// modifying code to allow dragging from any child of the grid
        /// <param name="sender">sender property</param>
        /// <param name="e">e argument</param>
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws if the left button is no longer down when it runs. The empty catch
            // drops that exception and any other, so a failed drag does nothing.
            try
            {
                // Double clicking bar should maximize window
                if (e.ClickCount == 2)
                {
                    // A double click toggles between Maximized and Normal and then returns, so
                    // this click starts no drag.
                    this.WindowState = this.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
                    return;
                }

                // if clicked on while maximized need to un-maximize
                if (this.WindowState == WindowState.Maximized)
                {
                    // DragMove is not called while maximized. The flag defers the restore to
                    // OnMouseMove, so a plain click on a maximized title bar leaves the window as
                    // it is.
                    this.isMouseDown = true;
                    return;
                }

                // This call blocks until the button is released and moves the window with the
                // cursor.
                this.DragMove();
            }
            catch
            {
            }
        }

        /// <summary>
        /// mouse button is released
        /// <param name="sender">sender property</param>
        /// </summary>
        /// <param name="e">e argument</param>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is cleared here, so a press and release without movement never restores the
            // window.
            this.isMouseDown = false;
        }

        /// <summary>
        /// if mouse button is pressed & dragged, check to see if window is maximized and un-maximize
        /// </summary>
        /// <param name="sender">sender property</param>
        /// <param name="e">e argument</param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!this.isMouseDown)
            {
                return;
            }

            // The flag is cleared before any work, so only the first move after the press restores
            // the window. If that attempt fails, later moves do nothing until the next press.
            this.isMouseDown = false;
            try
            {
                // get mouse positions & calculate ratio
                // us this ratio to reposition the mouse inside the screen since the window is longer being
                // sized based on Window.Width by Window.Height properties
                double widthRatio = e.GetPosition(this).X / this.ActualWidth;
                // Worked example: maximized width 1920 with the cursor at X 960 gives a ratio of
                // 0.5. With a restored width of 800, the offset is 400.
                double normalWidth = this.RestoreBounds.Width * widthRatio;

                double heightRatio = e.GetPosition(this).Y / this.ActualHeight;
                double normalHeight = this.RestoreBounds.Height * heightRatio;

                // Setting Normal makes the window take its RestoreBounds size, which the offsets
                // above were scaled to.
                this.WindowState = WindowState.Normal;

                // create variables to hold mouse cursor position & move the cursor position
                NATIVE_POINT point;

                // The cursor position is read in screen coordinates after the restore, because the
                // window has already moved under it.
                NativeMethods.GetCursorPos(out point);

                // This places the cursor at the same relative spot in the restored window. In the
                // example, a cursor at X 960 gives Left = 960 - 400 = 560.
                this.Left = point.X - normalWidth;
                this.Top = point.Y - normalHeight;

                // This works only while the button is still held. If it has been released,
                // DragMove throws and the catch below swallows it.
                this.DragMove();
            }
            catch
            {
            }
        }

        #endregion Dragging UI manipulation

        #endregion Methods
    }

    /// <summary>
    /// The Splash Screen for System Mechanic
    /// </summary>
    /// <seealso cref="System.Windows.Window" />
    public partial class SMSplashScreen : Window
    {
        #region Constructors

        /// <summary>
        /// Method for SMSplashScreen
        /// </summary>
        public SMSplashScreen()
        {
            // This loads the splash screen XAML and assigns textBlock.
            this.InitializeComponent();
        }

        #endregion Constructors
    }
}
