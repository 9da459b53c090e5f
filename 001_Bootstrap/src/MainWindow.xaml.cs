/*
 * Drives a bootstrap installer window in one of two modes, chosen by the brand's ShortName. One
 * mode is a borderless branded wizard: language selection, then install, upgrade or uninstall
 * screens, then an optional browser offer. The other is a plain window with a single
 * Install/Uninstall/Upgrade button and a typed command box. The actual work is done by Control
 * objects; their ControlEvent callbacks send progress text and percentages back, and the wizard's
 * install, upgrade and uninstall run on pool tasks, so UI updates go through dispatchers. The
 * fields ChromeOffered, ChromeAccepted and TelemetryType record the outcome, so that ExitTelemetry
 * can send at most one completion event when the window closes. On close the window may wait for
 * the browser installer to finish, and then may schedule deletion of its own files through a batch
 * script.
 */
using Branding;
using Cleanup;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Bootstrap
{
    public partial class MainWindow : Window
    {
        readonly Random rnd = new Random();
        /// <summary>
        /// Set in the constructor from Application.Current.Dispatcher. UpdateInfoBox checks it to
        /// decide whether to run its action directly or marshal it, so it must be assigned before
        /// any UpdateInfoBox call.
        /// </summary>
        private readonly Dispatcher _uiDispatcher;

        //the control that handles browser installs
        GoogleChromeInstaller.GoogleChromeInstallerControl ChromeInstallerControl;

        //can chrome be installed?
        private bool CanInstallChrome = false;                    //the actual determination

        //has chrome been offered, and if so, accepted?
        private bool ChromeOffered = false;                       //was chrome offered
        /// <summary>
        /// Set only by the two accept handlers. It is sent with the install and upgrade completion
        /// events, but not with the uninstall event.
        /// </summary>
        private bool ChromeAccepted = false;                      //was chrome offered and accepted

        //the purpose of the actions performed
        private string TelemetryType = "";                        //the actual determination

        public bool UNINSTALLP360 = false;
        /// <summary>
        /// Threshold shared by every ControlEvent callback in this window: events whose DebugLevel
        /// is below 4 are dropped entirely, with no UI update and no log line. For example, level 3
        /// is ignored and level 4 is shown.
        /// </summary>
        private int VerboseDebug = 4;

        /// <summary>
        /// Guards ExitTelemetry. The uninstall Complete button and the Closed handler both call it,
        /// and this flag lets only the first call send an event.
        /// </summary>
        private bool ExitTelemetryComplete = false;

        /// <summary>
        /// Passed as the version argument of the upgrade and uninstall completion events. The
        /// install event sends an empty string in its place.
        /// </summary>
        private string installedVersion = "";

#pragma warning disable 0649

        /// <summary>
        /// When true, MainWindow_Closed blocks in a polling loop until
        /// ChromeInstallerControl.Finished() returns true, before any self-deletion runs.
        /// </summary>
        private bool WaitForChromeInstallBeforeExit = true;

        /// <summary>
        /// Appears in the window titles, the progress messages and the default install folder path.
        /// The constructor reads it when it builds BrowseFolderTextBlock's initial text.
        /// </summary>
        public string ProductName = "SOLLATIA Uses Mainwindow_SOLLATIA Not MainWindow !!";                   // Default if brand is unknown/wrong

#pragma warning restore 0649


        /// <summary>
        /// Receives Control events from the plain-window button and the command box, and routes
        /// only text at or above VerboseDebug into the info box and the log.
        /// </summary>
        void ControlEventCallback(object sender, Control.ControlEventArgs e)
        {
            //hide info based on the debug verbosity level
            if (e.DebugLevel >= VerboseDebug)
                UpdateInfoBox(e.Text);
        }

        /// <summary>
        /// Can be called from any thread, including the pool task started by NukeButtonClick. It
        /// appends one line to InfoBox, scrolls to the end and writes the same text to the log.
        /// </summary>
        void UpdateInfoBox(string rawData)
        {

            // The append is queued before the scroll, so ScrollToEnd runs after the new line
            // exists and the view lands on it. Both run at Background priority.
            Action invoke = delegate () {
                InfoBox.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                {
                    InfoBox.Text += string.Format("{0}\n", rawData);
                }));
                InfoBox.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                {
                    InfoBox.ScrollToEnd();
                }));
                // The log write sits inside the action, so each message is logged once, whichever
                // branch runs the action.
                Command.AppendToLog(rawData);
            };

            //determine if we have right to modify UI directly
            if (_uiDispatcher.CheckAccess())
            {
                invoke();  // Invoke it directly, given we have access
            }
            else
            {
                _uiDispatcher.Invoke(invoke);  // Have dispatcher invoke action, because we do not have access
            }


        }

        public void InitializeLocale()
        {
            // Only the branded mode localises its grid. The plain DEFAULT window keeps its
            // built-in text.
            if (Command.Brand.ShortName == "IOLODEFAULT")
            {
                // The traversal's return value is always null, because its only non-null return
                // would need a deeper call to return non-null first. It is kept only for its side
                // effects on every node.
                var obj = InitializeGridTreeForLocale(talneniaBrandGrid);
            }
        }

        /// <summary>
        /// Walks the visual tree depth first and sets text on TextBlocks, Buttons and CheckBoxes
        /// from Command.Locale, using a key built from the path. A named child restarts the key at
        /// its own Name. An unnamed child gets the current prefix plus "_", its type name and its
        /// child index. Starting from the root with a null prefix, a named child "Title" gets the
        /// key "Title", an unnamed Border at index 0 gets "Border0", and an unnamed TextBlock at
        /// index 2 under "Title" gets "Title_TextBlock2".
        /// </summary>
        DependencyObject InitializeGridTreeForLocale(DependencyObject obj, string prefix = null)
        {
            string name = null;
            if (obj != null)
            {

                // Matches on the exact runtime type name, so a subclass of TextBlock, Button or
                // CheckBox falls through to recursion untouched.
                switch (obj.GetType().Name)
                {
                    case "TextBlock":
                        if (((TextBlock)obj).Text != null)
                        {
                            // x numbers the top-level inlines and y numbers the inlines inside
                            // each Hyperlink, both counting from 1. So the first Run of a
                            // Hyperlink that is the second inline is looked up as "prefix_2_1".
                            var x = 0;
                            // Keyed by Run object. A null value marks a Run with no string; it
                            // still counts toward replacedruns.Count, which keeps the whole
                            // block's text from being overwritten further down.
                            var replacedruns = new Dictionary<object, string>();
                            foreach (var inner in ((TextBlock)obj).Inlines)
                            {
                                x++;
                                if (inner is Hyperlink)
                                {

                                    var y = 0;
                                    foreach (var inner2 in ((Hyperlink)inner).Inlines)
                                    {
                                        y++;
                                        if (inner2 is Run)
                                        {
                                            var hkey = $"{prefix}_{x}_{y}";
                                            var tstr = Command.Locale.GetString(hkey);
                                            if (tstr == "" || tstr == null)
                                            {
                                                // The first missing key inside a hyperlink stops the
                                                // scan of that hyperlink, so its later Runs keep
                                                // their text.
                                                replacedruns.Add(inner2, null);
                                                break;
                                            }
                                            else
                                            {
                                                replacedruns.Add(inner2, tstr);
                                            }
                                        }
                                    }
                                }
                            }
                            foreach (var run in replacedruns.Keys)
                            {
                                if (replacedruns[run] != null)
                                {
                                    ((Run)run).Text = replacedruns[run];
                                }
                            }
                            var str = Command.Locale.GetString(prefix);
                            // Setting TextBlock.Text replaces all its inlines. Any block where a
                            // hyperlink Run was visited is therefore left as is, and so is a block
                            // whose key maps to an empty string or has no string while it already
                            // shows text.
                            if ((str == null && ((TextBlock)obj).Text.Length > 0) || str == "" || replacedruns.Count != 0)
                            {
                                // just an empty text block, skip
                            }
                            else
                            {
                                ((TextBlock)obj).Text = str;
                            }
                        }
                        break;
                    case "Button":
                        if (((Button)obj).Content != null)
                        {
                            var str = Command.Locale.GetString(prefix);
                            // Same skip rule as TextBlock. When the string is applied it replaces
                            // the whole Content with plain text.
                            if ((str == null && ((Button)obj).Content.ToString().Length > 0) || str == "")
                            {
                                // just an empty text block, skip
                            }
                            else
                            {
                                ((Button)obj).Content = str;
                            }
                        }
                        break;
                    case "CheckBox":
                        if (((CheckBox)obj).Content != null)
                        {
                            var str = Command.Locale.GetString(prefix);
                            // No string plus existing content leaves the checkbox alone. An empty
                            // string is never applied.
                            if (((str == null && ((CheckBox)obj).Content.ToString().Length > 0)))
                            { }
                            else
                            {
                                if (str != "")
                                {
                                    // A TextBlock inside the CheckBox keeps its element and only
                                    // has its Text changed; any other content is replaced by the
                                    // string.
                                    if (((CheckBox)obj).Content.GetType().Name == "TextBlock")
                                    {
                                        ((TextBlock)((CheckBox)obj).Content).Text = str;
                                    }
                                    else
                                    {
                                        ((CheckBox)obj).Content = str;
                                    }
                                }

                            }
                        }
                        break;
                }
                // Every child is visited, because the recursive call never returns non-null.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    var child = VisualTreeHelper.GetChild(obj, i);
                    var elem = child as FrameworkElement;
                    // Adds the separator once, so a prefix "Header" becomes "Header_" before an
                    // unnamed child's type and index are appended.
                    if (prefix != null && !prefix.EndsWith("_"))
                        prefix += "_";
                    if (elem != null && elem.Name != "")
                    {
                        prefix = elem.Name;
                        name = "";
                    }
                    else
                    {
                        name = child.GetType().Name + i.ToString();
                    }
                    // A named child resets name to "", so its key is exactly its Name.
                    var gridobj = InitializeGridTreeForLocale(VisualTreeHelper.GetChild(obj, i), prefix + name);
                    if (gridobj != null)
                    {
                        return gridobj;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Returns true only when a checked radio button's label matches a "Language..." string
        /// resource. On false the Next click does nothing.
        /// </summary>
        bool InitializeSelectedLanguage()
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(LanguageSelectGrid); i++)
            {
                var child = VisualTreeHelper.GetChild(LanguageSelectGrid, i);
                // Relies on the layout built by InitializeLanguageSelectScreen: each child is a
                // Grid with the flag image at index 0 and the RadioButton at index 1.
                if (((RadioButton)((Grid)child).Children[1]).IsChecked == true)
                {
                    var resFields = typeof(Properties.Resources).GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    foreach (var res in resFields)
                    {
                        // The label is matched back to its resource name to recover the locale
                        // key.
                        if ((res.Name.StartsWith("Language")) && (Properties.Resources.ResourceManager.GetString(res.Name) == (string)((RadioButton)((Grid)child).Children[1]).Content))
                        {
                            var L = new BootstrapPlugin("Locale");
                            // Drops the 9-character "Language_" prefix and turns underscores into
                            // hyphens, so "Language_en_us" yields "en-us" for the Locale plugin.
                            Command.Locale = L.invoke_Locale_Initialize(res.Name.Substring(9).Replace('_', '-'));
                            // The locale is applied to the tree before the plugin is unloaded.
                            InitializeLocale();
                            L.Unload();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        void InitializeTalneniaInstallScreen1(object sender, RoutedEventArgs e)
        {
            // With no language resolved the wizard stays on the language screen.
            if (!InitializeSelectedLanguage())
                return;
            LaunchCheckbox2.IsChecked = false;
            LanguageSelectionScreen.Visibility = Visibility.Hidden;
            InstallScreen1.Visibility = Visibility.Visible;
            InstallScreen2.Visibility = Visibility.Hidden;
            InstallScreen4.Visibility = Visibility.Hidden;
            InstallScreen5.Visibility = Visibility.Hidden;

            // Each call adds another subscription to these buttons; they are not removed anywhere
            // in this class.
            InstallScreen1NextButton.Click += InitializeTalneniaInstallScreen2;
            BrowseFolderButton.Click += ShowBrowseFolderDialog;
        }

        /// <summary>
        /// Upgrade path after the language screen. It does not call InitializeSelectedLanguage.
        /// </summary>
        public void InitializeTalneniaUpgradeScreen1(object sender, RoutedEventArgs e)
        {
            LaunchCheckbox.IsChecked = false;
            LanguageSelectionScreen.Visibility = Visibility.Hidden;
            UpgradeScreen1.Visibility = Visibility.Visible;
            UpgradeScreen2.Visibility = Visibility.Hidden;
            UpgradeScreen3.Visibility = Visibility.Hidden;

            // Closing the window is what triggers MainWindow_Closed, with its telemetry and its
            // wait for the browser installer.
            UpgradeCompleteButton.Click += ExitAndLaunch;
        }

        /// <summary>
        /// Uninstall starts as soon as a language is chosen. It runs on a pool thread, and progress
        /// comes back through ControlEventTalneniaUninstallCallback.
        /// </summary>
        public void InitializeTalneniaUninstallScreen1(object sender, RoutedEventArgs e)
        {
            LanguageSelectionScreen.Visibility = Visibility.Hidden;
            UninstallScreen2.Visibility = Visibility.Visible;
            UninstallScreen3.Visibility = Visibility.Hidden;
            // ExitTelemetry runs before Close, and the Closed handler's second call is then a
            // no-op because of ExitTelemetryComplete.
            UninstallCompleteButton.Click +=
                    (s, t) =>
                    {
                        ExitTelemetry();
                        this.Close();
                    };

            var C = new Control();
            C.ControlEvent += (Csender, Ce) => { ControlEventTalneniaUninstallCallback(Csender, Ce); };
            // Because the uninstall runs on a pool thread, ControlEventTalneniaUninstallCallback
            // must marshal every control update.
            Task.Factory.StartNew(() => C.Uninstall());
        }
        /// <summary>
        /// Next is "INSTALL", "UNINSTALL" or "UPGRADE". Any other value leaves the title unchanged
        /// and wires no Next handler. A brand that is neither IOLODEFAULT nor DEFAULT ends the
        /// process.
        /// </summary>
        public void InitializeLanguageSelectScreen(string Next = "")
        {
            if (Command.Brand.ShortName == "IOLODEFAULT")
            {
                switch (Next)
                {
                    case "INSTALL":
                        LanguageSelectTitle.Text = "Select a language to proceed with installation";
                        break;
                    case "UNINSTALL":
                        LanguageSelectTitle.Text = "Select a language to proceed with uninstallation";
                        break;
                    case "UPGRADE":
                        LanguageSelectTitle.Text = "Select a language to proceed with upgrade";
                        break;
                }

                // A culture string such as "en-US". It is compared below after lowercasing and
                // replacing hyphens with underscores.
                string currentLang = Thread.CurrentThread.CurrentCulture.ToString();

                // Clearing first keeps a repeated call from stacking duplicate language rows.
                LanguageSelectGrid.Children.Clear();
                var resFields = typeof(Properties.Resources).GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                foreach (var res in resFields)
                {
                    // Each "Locale..." resource becomes one row, except names ending in "1".
                    // Substring(7) drops "Locale_", so "Locale_en_us" gives key "en_us". That key
                    // then names the flag "Flag_en_us" and the label "Language_en_us".
                    if ((res.Name.StartsWith("Locale")) && !(res.Name.EndsWith("1")))
                    {
                        var key = res.Name.Substring(7);

                        Grid languageRadioButtonGrid = new Grid();
                        languageRadioButtonGrid.HorizontalAlignment = HorizontalAlignment.Left;
                        languageRadioButtonGrid.Margin = new Thickness(0, 0, 10, 10);
                        ColumnDefinition column0 = new ColumnDefinition();
                        column0.Width = GridLength.Auto;
                        languageRadioButtonGrid.ColumnDefinitions.Add(column0);
                        ColumnDefinition column1 = new ColumnDefinition();
                        languageRadioButtonGrid.ColumnDefinitions.Add(column1);

                        Image image = new Image();
                        // Each listed locale needs a matching Flag_ bitmap resource; without one,
                        // bmap is null and Save throws.
                        var bmap = Properties.Resources.ResourceManager.GetObject("Flag_" + key) as System.Drawing.Bitmap;
                        BitmapImage biImg = new BitmapImage();
                        // Converts the GDI bitmap to a WPF image by encoding it as BMP into
                        // memory. The stream is rewound so the decoder reads from the start.
                        MemoryStream ms = new MemoryStream();
                        bmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                        ms.Position = 0;
                        biImg.BeginInit();
                        biImg.StreamSource = ms;
                        biImg.EndInit();
                        ImageSource imgSrc = biImg as ImageSource;
                        image.Source = imgSrc;
                        image.HorizontalAlignment = HorizontalAlignment.Left;
                        image.VerticalAlignment = VerticalAlignment.Top;
                        image.Width = 15;
                        image.Height = 10;
                        image.Margin = new Thickness(0, 2, 10, 0);
                        languageRadioButtonGrid.Children.Add(image);
                        // The radio button is added after the image, which puts it at Children[1],
                        // the index InitializeSelectedLanguage reads.
                        RadioButton rb = new RadioButton();
                        var rbnameKey = "Language_" + key;
                        var rbname = Properties.Resources.ResourceManager.GetString(rbnameKey);
                        if (rbname != null)
                        {
                            rb.Content = rbname;
                        }
                        else
                        {
                            // Without a label resource the button shows the raw resource key.
                            rb.Content = "Language_" + key;
                        }
                        rb.Foreground = new SolidColorBrush(Colors.White);
                        Grid.SetColumn(rb, 1);
                        rb.Height = 15;
                        rb.Width = 140;
                        // A shared GroupName keeps the buttons mutually exclusive even though each
                        // sits in its own Grid.
                        rb.GroupName = "LanguageSelect";
                        // With the culture "en-US", "en_us" matches and that language is
                        // preselected.
                        if (key == currentLang.ToLower().Replace('-', '_'))
                        {
                            rb.IsChecked = true;
                        }
                        languageRadioButtonGrid.Children.Add(rb);
                        LanguageSelectGrid.Children.Add(languageRadioButtonGrid);
                    }
                }
                // Switches to the borderless branded grid before the language screen is shown.
                InitializeioloDefaultGUI();

                LanguageSelectionScreen.Visibility = Visibility.Visible;

                switch (Next)
                {
                    case "INSTALL":
                        LanguageSelectNextButton.Click += InitializeTalneniaInstallScreen1;
                        break;
                    case "UPGRADE":
                        LanguageSelectNextButton.Click += InitializeTalneniaUpgradeScreen1;
                        break;
                    case "UNINSTALL":
                        LanguageSelectNextButton.Click += InitializeTalneniaUninstallScreen1;
                        break;
                }
            }
            else if (Command.Brand.ShortName == "DEFAULT")
            {
                // Plain mode has no language screen. It only shows IUButton and relabels it, and
                // SMStubClick later chooses its action from that label.
                IUButton.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                {
                    IUButton.Visibility = Visibility.Visible;
                }));
                switch (Next)
                {
                    case "UPGRADE":
                        IUButton.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                        {
                            IUButton.Content = "Upgrade";
                        }));
                        break;
                    case "UNINSTALL":
                        IUButton.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                        {
                            IUButton.Content = "Uninstall";
                        }));
                        break;
                }
            }
            else
            {
                // The event is recorded before the message box, and Environment.Exit follows
                // Shutdown so the process ends here instead of continuing after the dispatcher is
                // told to stop.
                Command.RecordTelemetryEvent("CRASH", "Invalid Brand Was Specified, Bootstrap Cannot Continue", "", false, false);
                MessageBox.Show("Invalid Brand Was Specified, Bootstrap Cannot Continue");
                Application.Current.Shutdown(-1);
                Environment.Exit(-1);
            }

        }
        /// <summary>
        /// Sets up the borderless branded frame. With WindowStyle.None there is no title bar, so
        /// HeaderGrid supplies dragging and closeButton supplies closing.
        /// </summary>
        public void InitializeioloDefaultGUI()
        {
            DefaultBrandGrid.Visibility = Visibility.Hidden;
            talneniaBrandGrid.Visibility = Visibility.Visible;
            this.MasterWindow.WindowStyle = WindowStyle.None;
            this.MasterWindow.Visibility = Visibility.Visible;
            this.CanceledOverlay.Visibility = Visibility.Hidden;

            // Same GDI-to-WPF conversion as the flag images.
            var bmap = Properties.Resources.ChromeBrowserImage;
            BitmapImage biImg = new BitmapImage();
            MemoryStream ms = new MemoryStream();
            bmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
            ms.Position = 0;
            biImg.BeginInit();
            biImg.StreamSource = ms;
            biImg.EndInit();
            ChromeBrowserImage.Source = biImg as ImageSource;

            // DragMove needs the left button to be down, which MouseLeftButtonDown guarantees.
            HeaderGrid.MouseLeftButtonDown += (e, s) => { this.DragMove(); };
            closeButton.Click += (e, s) => { this.Close(); };
            closeButton_Copy.Click += Uncancel;
            CancelNoButton.Click += Uncancel;
            // Cancel flow: CancelButton shows the overlay, No or the overlay's close button hides
            // it again, and Yes swaps in the cancelled screen.
            CancelYesButton.Click += InitializeInstallationCancelledScreen;
            CanceledCloseButton.Click += (e, s) => { this.Close(); };
            CancelButton.Click += InitializeCancelScreen;
            this.MasterWindow.Title = $"{ProductName} {Version.SystemMechanic} Installer";
        }
        /// <summary>
        /// Alternative frame that offers only the .NET install. Yes runs
        /// DotNetHelper.InstallDotNet462 and then closes; No just closes.
        /// </summary>
        public void InitializeDotNetInstaller()
        {
            talneniaBrandGrid.Visibility = Visibility.Visible;
            DefaultBrandGrid.Visibility = Visibility.Hidden;
            this.MasterWindow.WindowStyle = WindowStyle.None;
            this.MasterWindow.Visibility = Visibility.Visible;
            this.CanceledOverlay.Visibility = Visibility.Hidden;
            this.DotNetScreen.Visibility = Visibility.Visible;

            HeaderGrid.MouseLeftButtonDown += (e, s) => { this.DragMove(); };
            closeButton.Click += (e, s) => { this.Close(); };
            closeButton_Copy.Click += Uncancel;
            DotNetYesButton.Click += (e, s) => { DotNetHelper.InstallDotNet462(); this.Close(); };
            DotNetNoButton.Click += (e, s) => { this.Close(); };
            this.MasterWindow.Title = $"{ProductName} {Version.SystemMechanic} DotNet Installer";
        }

        /// <summary>
        /// Brand precedence: an explicitly passed brand, then one already on Command.Brand, then
        /// one loaded from the Branding plugin. DebugMode then forces ShortName to "DEFAULT" on
        /// whichever brand won.
        /// </summary>
        public void InitializeBrand(bool log = false, string logfile = null, object _activebrand = null)
        {
            if (_activebrand != null)
            {
                Command.Brand = (BootstrapPlugin.Brand)_activebrand;
            }
            if (Command.Brand == null)
            {
                var B = new BootstrapPlugin("Branding");
                Command.Brand = B.invoke_Branding_Initialize();
                B.Unload();
            }
            if (Command.DebugMode)
            {
                Command.Brand.ShortName = "DEFAULT";
            }

            // log with a file sets both flag and path, log alone only enables logging, and log
            // false leaves the existing settings untouched.
            if (log && logfile != null)
            {
                Command.LoggingEnabled = log;
                Command.LogFile = logfile;
            }
            else if (log)
            {
                Command.LoggingEnabled = log;
            }

            if (Command.Brand.ShortName == "DEFAULT")
            {
                talneniaBrandGrid.Visibility = Visibility.Hidden;
                DefaultBrandGrid.Visibility = Visibility.Visible;
                this.MasterWindow.WindowStyle = WindowStyle.SingleBorderWindow;
                this.MasterWindow.Visibility = Visibility.Visible;
            }

            // Can only narrow the constructor's result: a brand whose EcommID is not supported
            // turns the offer off, but nothing here turns it on.
            if (CanInstallChrome)
            {
                if (ChromeInstallerControl.OfferChromeAvailable(Command.Brand.EcommID, null))
                {
                    Command.AppendToLog("Checking If Chrome Installation Is Supported For This Country And Build: TRUE");
                }
                else
                {
                    Command.AppendToLog("Checking If Chrome Installation Is Supported For This Country And Build: FALSE");
                    CanInstallChrome = false;
                }
            }
        }

        void ShowBrowseFolderDialog(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            // Starts the dialog at the same default path the constructor put in
            // BrowseFolderTextBlock.
            dialog.SelectedPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "talnenia technologies", ProductName);
            var result = dialog.ShowDialog();

            // A drive root such as "C:\" is exactly 3 characters and is refused, while "D:\X" (4)
            // is accepted. Cancelling the dialog also shows the refusal message.
            if (result == System.Windows.Forms.DialogResult.OK && dialog.SelectedPath.Length > 3)
            {
                this.BrowseFolderTextBlock.Text = dialog.SelectedPath;
            }
            else
            {
                MessageBox.Show(Command.Locale.GetString("Root_Drive_Deny"));
            }
        }

        void Uncancel(object sender, RoutedEventArgs e)
        {
            this.CanceledOverlay.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Hides every install, upgrade and uninstall step, so the cancelled screen stands alone
        /// whichever flow was running.
        /// </summary>
        void InitializeInstallationCancelledScreen(object sender, RoutedEventArgs e)
        {
            this.InstallCanceled.Visibility = Visibility.Visible;
            this.CanceledOverlay.Visibility = Visibility.Hidden;
            this.InstallScreen1.Visibility = Visibility.Hidden;
            this.InstallScreen2.Visibility = Visibility.Hidden;
            this.InstallScreen4.Visibility = Visibility.Hidden;
            this.InstallScreen5.Visibility = Visibility.Hidden;
            this.UninstallScreen2.Visibility = Visibility.Hidden;
            this.UninstallScreen3.Visibility = Visibility.Hidden;
            this.UpgradeScreen1.Visibility = Visibility.Hidden;
            this.UpgradeScreen2.Visibility = Visibility.Hidden;
            this.UpgradeScreen3.Visibility = Visibility.Hidden;
        }
        void InitializeCancelScreen(object sender, RoutedEventArgs e)
        {
            this.CanceledOverlay.Visibility = Visibility.Visible;
            // The cancel event is recorded when the overlay appears, even if the user then chooses
            // No.
            Command.RecordTelemetryEvent("CANCELLED", "The User Clicked Cancel", "", false, false);
        }


        void InitializeTalneniaInstallScreen2(object sender, RoutedEventArgs e)
        {
            this.InstallScreen1.Visibility = Visibility.Hidden;
            this.InstallScreen2.Visibility = Visibility.Visible;
            this.InstallScreen4.Visibility = Visibility.Hidden;
        }

        void InitializeTalneniaInstallScreen3(object sender, RoutedEventArgs e)
        {
            this.InstallScreen2.Visibility = Visibility.Hidden;
            this.InstallScreen4.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Starts the install. The folder text is read here on the UI thread, before the pool task
        /// starts, because WPF elements cannot be read from another thread.
        /// </summary>
        void InitializeTalneniaInstallScreen4(object sender, RoutedEventArgs e)
        {
            this.InstallProgressDetail.Text = $"Preparing To Install {ProductName}";
            this.InstallScreen1.Visibility = Visibility.Hidden;
            this.InstallScreen2.Visibility = Visibility.Hidden;
            this.InstallScreen4.Visibility = Visibility.Visible;
            this.InstallScreen5.Visibility = Visibility.Hidden;
            this.InstallProgressBar.Maximum = 100;
            this.InstallProgressBar.Value = 0;
            // Each run gets its own Control; progress comes back through
            // ControlEventTalneniaCallback.
            var C = new Control();
            C.ControlEvent += (Csender, Ce) => { ControlEventTalneniaCallback(Csender, Ce); };
            string installFolder = BrowseFolderTextBlock.Text;
            Task.Factory.StartNew(() => C.Install(false, installFolder));
        }
        /// <summary>
        /// Called from the uninstall callback on a pool thread, so both visibility changes go
        /// through dispatchers.
        /// </summary>
        void InitializeTalneniaUninstallScreen3()
        {
            UninstallScreen2.Dispatcher.Invoke(
               DispatcherPriority.Background,
               new Action(() => UninstallScreen2.Visibility = Visibility.Hidden));

            UninstallScreen3.Dispatcher.Invoke(
               DispatcherPriority.Background,
               new Action(() => UninstallScreen3.Visibility = Visibility.Visible));
        }

        /// <summary>
        /// Starts the upgrade on a pool task; progress comes back through
        /// ControlEventTalneniaUpgradeCallback.
        /// </summary>
        void InitializeTalneniaUpgradeScreen2(object sender, RoutedEventArgs e)
        {
            this.UpgradeProgressDetail.Text = $"Preparing To Upgrade {ProductName}";
            this.UpgradeScreen1.Visibility = Visibility.Hidden;
            this.UpgradeScreen2.Visibility = Visibility.Visible;
            this.UpgradeScreen3.Visibility = Visibility.Hidden;
            this.UpgradeProgressBar.Maximum = 100;
            this.UpgradeProgressBar.Value = 0;
            var C = new Control();
            C.ControlEvent += (Csender, Ce) => { ControlEventTalneniaUpgradeCallback(Csender, Ce); };
            string installFolder = BrowseFolderTextBlock.Text;
            Task.Factory.StartNew(() => C.Upgrade());
        }
        /// <summary>
        /// Reports the refusal, then moves to the final screen with skipChromeOffer set so the
        /// offer is not shown again.
        /// </summary>
        void UpgradeSkipChromeOffer(object sender, RoutedEventArgs e)
        {
            this.ReportSkipChrome();
            InitializeTalneniaUpgradeScreen3(true);
        }

        void UpgradeAcceptChromeOffer(object sender, RoutedEventArgs e)
        {
            // Recorded before the install starts, so the upgrade telemetry reports acceptance.
            this.ChromeAccepted = true;
            this.InstallChrome();
            InitializeTalneniaUpgradeScreen3(true);
        }

        /// <summary>
        /// Runs on the pool thread when the upgrade reaches 100%. It shows the browser offer if one
        /// is allowed and not yet answered; otherwise it shows the upgrade-complete screen.
        /// </summary>
        void InitializeTalneniaUpgradeScreen3(bool skipChromeOffer = false)
        {
            UpgradeScreen2.Dispatcher.Invoke(
               DispatcherPriority.Background,
               new Action(() => UpgradeScreen2.Visibility = Visibility.Hidden));

            if (!skipChromeOffer && this.CanInstallChrome)
            {
                this.ChromeOffered = true;
                GoogleInstallScreen.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.GoogleInstallScreen.Visibility = Visibility.Visible));
                // Handlers are attached through the dispatcher because this method may run off the
                // UI thread.
                SkipButton.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.SkipButton.Click += this.UpgradeSkipChromeOffer));
                AcceptandInstallButton.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.AcceptandInstallButton.Click += this.UpgradeAcceptChromeOffer));
                this.ChromeInstallerControl.post_PresentOfferEvent();
            }
            else
            {
                GoogleInstallScreen.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.GoogleInstallScreen.Visibility = Visibility.Hidden));
                UpgradeScreen3.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.UpgradeScreen3.Visibility = Visibility.Visible));
            }


        }

        /// <summary>
        /// Upgrade progress handler. A Percent of 0 updates only the text, so text-only events do
        /// not reset the bar.
        /// </summary>
        void ControlEventTalneniaUpgradeCallback(object sender, Control.ControlEventArgs e)
        {
            //hide info based on the debug verbosity level
            if (e.DebugLevel >= VerboseDebug)
            {
                this.UpgradeProgressDetail.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.UpgradeProgressDetail.Text = e.Text));
                if (e.Percent != 0)
                {
                    this.UpgradeProgressBar.Dispatcher.Invoke(
                        DispatcherPriority.Background,
                        new Action(() => this.UpgradeProgressBar.Value = e.Percent));
                }
                // Reaching 100 selects the upgrade telemetry and moves on to the offer or
                // completion screen.
                if (e.Percent == 100)
                {
                    TelemetryType = "UPGRADE";
                    this.InitializeTalneniaUpgradeScreen3();
                }

                Command.AppendToLog(e.Text);
            }
        }

        /// <summary>
        /// Sends one completion event chosen by TelemetryType. If no flow reached 100%,
        /// TelemetryType is still "" and nothing is sent.
        /// </summary>
        void ExitTelemetry()
        {
            if (!this.ExitTelemetryComplete)
            {
                switch (TelemetryType)
                {
                    case "UPGRADE":
                        Command.RecordTelemetryEvent("UPGRADE", "Upgrade Complete", this.installedVersion, this.ChromeOffered, this.ChromeAccepted);
                        break;
                    case "UNINSTALL":
                        Command.RecordTelemetryEvent("UNINSTALL", "Uninstall Complete", this.installedVersion, false, false);
                        break;
                    case "INSTALL":
                        Command.RecordTelemetryEvent("INSTALL", "Install Complete", "", this.ChromeOffered, this.ChromeAccepted);
                        break;
                }
            }
            // Set outside the check, so later calls send nothing even when the first call sent
            // nothing.
            this.ExitTelemetryComplete = true;
        }

        /// <summary>
        /// Uninstall progress handler, following the same rules as the upgrade handler. Reaching
        /// 100 selects the uninstall telemetry and shows UninstallScreen3.
        /// </summary>
        void ControlEventTalneniaUninstallCallback(object sender, Control.ControlEventArgs e)
        {
            //hide info based on the debug verbosity level
            if (e.DebugLevel >= VerboseDebug)
            {
                this.UninstallProgressDetail.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.UninstallProgressDetail.Text = e.Text));
                if (e.Percent != 0)
                {
                    this.UninstallProgressBar.Dispatcher.Invoke(
                        DispatcherPriority.Background,
                        new Action(() => this.UninstallProgressBar.Value = e.Percent));
                }
                if (e.Percent == 100)
                {
                    TelemetryType = "UNINSTALL";
                    this.InitializeTalneniaUninstallScreen3();
                }
                Command.AppendToLog(e.Text);
            }

        }

        /// <summary>
        /// Install progress handler. Reaching 100 selects the install telemetry and goes to the
        /// offer or completion screen.
        /// </summary>
        void ControlEventTalneniaCallback(object sender, Control.ControlEventArgs e)
        {
            //hide info based on the debug verbosity level
            if (e.DebugLevel >= VerboseDebug)
            {
                this.InstallProgressDetail.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.InstallProgressDetail.Text = e.Text));
                if (e.Percent != 0)
                {
                    this.InstallProgressBar.Dispatcher.Invoke(
                        DispatcherPriority.Background,
                        new Action(() => this.InstallProgressBar.Value = e.Percent));
                }
                if (e.Percent == 100)
                {
                    TelemetryType = "INSTALL";
                    this.InitializeTalneniaInstallScreen5();
                }

                Command.AppendToLog(e.Text);
            }
        }
        /// <summary>
        /// Install-flow counterpart of UpgradeSkipChromeOffer.
        /// </summary>
        void InstallSkipChromeOffer(object sender, RoutedEventArgs e)
        {
            this.ReportSkipChrome();
            InitializeTalneniaInstallScreen5(true);
        }

        /// <summary>
        /// Install-flow counterpart of UpgradeAcceptChromeOffer.
        /// </summary>
        void InstallAcceptChromeOffer(object sender, RoutedEventArgs e)
        {
            this.ChromeAccepted = true;
            this.InstallChrome();
            InitializeTalneniaInstallScreen5(true);
        }

        void ReportSkipChrome()
        {
            this.ChromeInstallerControl.post_OfferResponseEvent(false);
        }

        /// <summary>
        /// The acceptance is posted before the browser install starts.
        /// </summary>
        void InstallChrome()
        {
            this.ChromeInstallerControl.post_OfferResponseEvent(true);
            this.ChromeInstallerControl.InstallGoogleChrome();
        }

        /// <summary>
        /// Install-flow counterpart of InitializeTalneniaUpgradeScreen3. It shows the browser offer
        /// when one is allowed and not yet answered; otherwise it shows InstallScreen5.
        /// </summary>
        void InitializeTalneniaInstallScreen5(bool skipChromeOffer = false)
        {
            InstallScreen4.Dispatcher.Invoke(
               DispatcherPriority.Background,
               new Action(() => InstallScreen4.Visibility = Visibility.Hidden));

            // ChromeOffered is set only on this path, so the telemetry reports an offer only when
            // the offer screen was actually shown.
            if (!skipChromeOffer && this.CanInstallChrome)
            {
                this.ChromeOffered = true;
                GoogleInstallScreen.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.GoogleInstallScreen.Visibility = Visibility.Visible));
                SkipButton.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.SkipButton.Click += this.InstallSkipChromeOffer));
                AcceptandInstallButton.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.AcceptandInstallButton.Click += this.InstallAcceptChromeOffer));
                this.ChromeInstallerControl.post_PresentOfferEvent();
            }
            else
            {
                GoogleInstallScreen.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.GoogleInstallScreen.Visibility = Visibility.Hidden));
                InstallScreen5.Dispatcher.Invoke(
                    DispatcherPriority.Background,
                    new Action(() => this.InstallScreen5.Visibility = Visibility.Visible));
            }

        }
        /// <summary>
        /// Only closes the window; the Closed handler does the telemetry and the waiting.
        /// </summary>
        void ExitAndLaunch(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void RestoreTalneniaInstallScreen1(object sender, RoutedEventArgs e)
        {
            this.InstallScreen1.Visibility = Visibility.Visible;
            this.InstallScreen2.Visibility = Visibility.Hidden;
            this.InstallScreen4.Visibility = Visibility.Hidden;
            this.InstallScreen5.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// InitializeComponent runs first, so the named elements used below exist.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            //get control for Chrome install
            ChromeInstallerControl = new GoogleChromeInstaller.GoogleChromeInstallerControl();
            // The browser installer's log output is routed into the same log file as the rest of
            // the bootstrap.
            ChromeInstallerControl.RaiseLogEvent = new GoogleChromeInstaller.GoogleChromeInstallerControl.GoogleChromeInstallerControlLogEventHandler(Command.AppendToLog);
            // Any exception from the browser installer setup is swallowed and CanInstallChrome
            // stays false. The check result is stored only after post_CheckOfferEvent succeeds, so
            // a failure there also leaves it false.
            try
            {
                ChromeInstallerControl.set_UserID(Command.Perception.UserID.ToString());
                bool canInstallChrome = ChromeInstallerControl.CanInstallChrome();
                if (canInstallChrome)
                    Command.AppendToLog("Checking If Chrome Installation May Be Offered: TRUE");
                else
                    Command.AppendToLog("Checking If Chrome Installation May Be Offered: FALSE");
                ChromeInstallerControl.post_CheckOfferEvent();
                this.CanInstallChrome = canInstallChrome;
            }
            catch { }

            this.Closed += new EventHandler(MainWindow_Closed);
            _uiDispatcher = Application.Current.Dispatcher;
            this.InfoBox.Text = "";
            // Default install folder under Program Files, built from ProductName.
            // InitializeTalneniaInstallScreen4 reads it unless the browse dialog changes it.
            this.BrowseFolderTextBlock.Text = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "talnenia technologies", ProductName);
            this.CommandBox.KeyDown += (s, e) => { CommandBox_Return(s, e); };
            this.CommandBox.Focus();
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Runs once the window has closed. Telemetry goes first, then the wait for the browser
        /// installer, then optional self-deletion.
        /// </summary>
        public void MainWindow_Closed(object sender, System.EventArgs args)
        {
            //record telemetry
            this.ExitTelemetry();

            //wait for chrome install then exit
            if (WaitForChromeInstallBeforeExit)
            {
                // The delay grows by one second per poll (1 s, 2 s, 3 s, ...), so after four
                // unfinished polls about 10 seconds have passed. This blocks the UI thread.
                int sleeptime = 1000;
                while (!ChromeInstallerControl.Finished())
                {
                    System.Threading.Thread.Sleep(sleeptime);
                    sleeptime += 1000;
                }
            }
            if (Command.SelfDestruct) { SelfDestruct(); }
        }
        /// <summary>
        /// Writes a batch script that waits until this process's PID has gone, then deletes the
        /// executable and the matching folders and moves the log to the temp directory. It then
        /// launches a hidden cmd that runs the script and deletes it. The script name is relative
        /// to the current directory.
        /// </summary>
        static void SelfDestruct()
        {
            string batchFileName = "PidDel.bat";
            FileInfo self = new System.IO.FileInfo(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            using (StreamWriter sw = File.AppendText(batchFileName))
            {
                sw.WriteLine(":Loop");
                // Once the PID has gone, tasklist prints an informational line that contains a
                // colon. Until then find matches nothing, sets errorlevel 1, and the script sleeps
                // one second and loops.
                sw.WriteLine("Tasklist /fi \"PID eq " + Process.GetCurrentProcess().Id.ToString() + "\" | find \":\"");
                sw.WriteLine("if Errorlevel 1 (");
                sw.WriteLine("  Timeout /T 1 /Nobreak");
                sw.WriteLine("  Goto Loop");
                sw.WriteLine(")");
                // The executable itself is removed first. The folder removals below are each gated
                // on a name suffix, so rmdir /s only ever targets a folder ending in "System
                // Mechanic", or a parent ending in "Phoenix360" or "talnenia technologies".
                sw.WriteLine("del /f /q \"" + self.FullName + "\"");
                if (self.Directory.FullName.EndsWith("System Mechanic"))
                {
                    // Files are force-deleted first, then the directory tree is removed.
                    sw.WriteLine("del /f /q /s \"" + self.Directory.FullName + "\\*.*\"");
                    sw.WriteLine("rmdir /q /s \"" + self.Directory.FullName + "\"");
                }
                if (self.Directory.Parent.FullName.EndsWith("Phoenix360") || self.Directory.Parent.FullName.EndsWith("talnenia technologies"))
                {
                    sw.WriteLine("del /f /q /s \"" + self.Directory.Parent.FullName + "\\*.*\"");
                    sw.WriteLine("rmdir /q /s \"" + self.Directory.Parent.FullName + "\"");
                }
                // The log is moved to the temp folder so it survives the folder removals.
                sw.WriteLine("move \"" + Command.LogFile + "\" \"" + Path.Combine(System.IO.Path.GetTempPath(), "talnenia_bootstrap.log") + "\"");
                // The shared application-data folder is removed whatever the executable's
                // location.
                sw.WriteLine("rmdir /q /s \"" + Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "talnenia technologies") + "\"");
            }

            Process process = new Process();
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.CreateNoWindow = true;
            startInfo.FileName = "cmd.exe";
            // cmd runs the script and then deletes it. The process is not waited on, so this
            // method returns immediately.
            startInfo.Arguments = "/C " + batchFileName + " & Del " + batchFileName;
            process.StartInfo = startInfo;
            process.Start();
        }

        /// <summary>
        /// Runs the Cleanup plugin's system audit and reports when no products are found. It then
        /// attaches SMStubClick to IUButton. Any exception is written to the info box as a stack
        /// trace, and the method returns false.
        /// </summary>
        public bool Activate_Plugins(bool initializeScreens = true)
        {
            try
            {
                BootstrapPlugin P = null;
                var Name = Version.SystemMechanic;

                P = new BootstrapPlugin("Cleanup");
                List<Product> products = P.invoke_Cleanup_auditSystem(false);
                if (products.Count == 0)
                {
                    UpdateInfoBox(string.Format($"No Supported Products Were Detected On This System"));
                }
                else
                {
                    foreach (var pr in products)
                    {
                    }
                }
                P.Unload();

                // Removing before adding keeps exactly one SMStubClick subscription, however many
                // times this runs.
                this.IUButton.Click -= SMStubClick;
                this.IUButton.Click += SMStubClick;

                return true;
            }
            catch (Exception E)
            {
                UpdateInfoBox(string.Format("Caught Exception While Invoking Plugin: {0}", E.StackTrace));
                return false;
            }
        }

        /// <summary>
        /// Chooses the action from the button's current label. After an action the label flips
        /// between Install and Uninstall, and the button is re-enabled.
        /// </summary>
        void SMStubClick(object sender, RoutedEventArgs e)
        {
            // UI thread: Set button enabled to be false - can't install/uninstall while running currently
            IUButton.Dispatcher.Invoke(
                DispatcherPriority.Background,
                new Action(() => IUButton.IsEnabled = false));

            // Cast and check button
            var btn = sender as Button;

            // Setup control methods
            var C = new Control();
            // Events from this Control go through ControlEventCallback into the info box.
            C.ControlEvent += (Csender, Ce) => { ControlEventCallback(Csender, Ce); };

            // Determine appropriate actions for current button context
            if ((string)btn.Content == "Uninstall")
            {
                UpdateInfoBox($"Preparing To Uninstall {ProductName}");
                IUButton.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                {
                    IUButton.Content = "Install";
                    IUButton.IsEnabled = true;
                }));
            }
            else if ((string)btn.Content == "Install")
            {
                UpdateInfoBox($"Preparing To Install {ProductName}");
                // Runs synchronously on the UI thread, unlike the wizard's pool-task install.
                C.Install();
                IUButton.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
               {
                   IUButton.Content = "Uninstall";
                   IUButton.IsEnabled = true;
               }));
            }
            else if ((string)btn.Content == "Upgrade")
            {
                UpdateInfoBox($"Preparing To Upgrade {ProductName}");
                // A return of -1 leaves the label as "Upgrade" and only re-enables the button, so
                // the upgrade can be tried again.
                if (C.Upgrade() != -1)
                {
                    IUButton.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                    {
                        IUButton.Content = "Uninstall";
                        IUButton.IsEnabled = true;
                    }));
                }
                else
                {
                    IUButton.Dispatcher.Invoke(
                        DispatcherPriority.Background,
                       new Action(() => IUButton.IsEnabled = true));
                }
            }
        }

        /// <summary>
        /// Command handler for Enter. The words are matched case-insensitively: HELP and AUDIT by
        /// prefix with the rest passed as an argument, INSTALL and UNINSTALL only as the whole
        /// text. Unknown text prints help and stays in the box for editing.
        /// </summary>
        void CommandBox_Return(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (!string.IsNullOrEmpty(CommandBox.Text))
                {
                    //create the control
                    var C = new Control();
                    C.ControlEvent += (Csender, Ce) => { ControlEventCallback(Csender, Ce); };

                    //parse the command and invoke
                    if (CommandBox.Text.ToUpper().StartsWith("HELP"))
                    {
                        // Passes everything after the four letters, leading space included; "HELP
                        // AUDIT" passes " AUDIT".
                        C.PrintCommandHelp(CommandBox.Text.Substring(4));
                        CommandBox.Text = "";
                        return;
                    }
                    if (CommandBox.Text.ToUpper().StartsWith("AUDIT"))
                    {
                        // "audit sm" becomes "SM".
                        var c = CommandBox.Text.Substring(5).ToUpper().Trim();

                        // 0 means success and clears the box; any other result keeps the text so
                        // it can be corrected.
                        if (C.Audit(c) == 0)
                        {
                            CommandBox.Text = "";
                        }
                        else
                        {
                            UpdateInfoBox($"Unable To Audit [{c}], try HELP AUDIT");
                        }
                        UpdateInfoBox("");
                        return;
                    }
                    if (CommandBox.Text.ToUpper() == "UNINSTALL")
                    {
                        // Compares against the plain-mode button label to decide which message to
                        // show.
                        if (IUButton.Content.Equals("Uninstall"))
                        {
                            UpdateInfoBox($"Preparing To Uninstall {ProductName}");
                        }
                        else
                        {
                            UpdateInfoBox($"{ProductName} Is Not Installed");
                        }
                        CommandBox.Text = "";
                        IUButton.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                        {
                            IUButton.Content = "Install";
                            IUButton.IsEnabled = true;
                        }));
                        return;
                    }
                    if (CommandBox.Text.ToUpper() == "INSTALL")
                    {
                        if (IUButton.Content.Equals("Install"))
                        {
                            UpdateInfoBox($"Preparing To Install {ProductName}");
                            // Installs only when the button says "Install"; either way the label
                            // then becomes "Uninstall".
                            C.Install();
                        }
                        else
                        {
                            UpdateInfoBox($"{ProductName} Is Already Installed");
                        }
                        CommandBox.Text = "";
                        IUButton.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate ()
                        {
                            IUButton.Content = "Uninstall";
                            IUButton.IsEnabled = true;
                        }));
                        return;
                    }
                    UpdateInfoBox($"Unknown Command: {CommandBox.Text}");
                    C.PrintCommandHelp("");
                    return;
                }
                return;
            }
            if (e.Key == Key.Tab)
            {
                UpdateInfoBox("Sorry, Tab Handler Not Yet Implemented Try: HELP");
                // Marking the key handled keeps Tab from moving focus out of the command box.
                e.Handled = true;
                return;
            }
        }

        void NukeButtonClick(object sender, RoutedEventArgs e)
        {
            // Runs the audit off the UI thread; Activate_Plugins reports through UpdateInfoBox,
            // which marshals back as needed.
            Task.Factory.StartNew(() => Activate_Plugins());
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the link's absolute URI through the shell.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Handled stops the hyperlink from also trying to navigate inside the window.
            e.Handled = true;
        }
    }
}
