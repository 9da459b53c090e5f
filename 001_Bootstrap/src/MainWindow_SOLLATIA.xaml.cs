/*
 * Drives a WPF installer window for an install, upgrade or uninstall of the product, and tidies up
 * when the window closes. Activate_Plugins runs first: it audits installed products through the
 * Cleanup plugin and picks the first screen, or stops on a conflicting or already installed
 * product. Each flow moves between screens by wiring the next screen's initializer to the current
 * screen's button. The install, upgrade and uninstall work runs in a Task on a Control object,
 * whose ControlEvent callbacks push text and percent onto the UI through the dispatcher. A
 * callback reaching 100 percent sets TelemetryType, which ExitTelemetry reports once when the
 * window is closed, before the optional self-deletion and the process exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace Bootstrap
{
    /// <summary>
    /// Interaction logic for MainWindow_SOLLATIA.xaml
    /// </summary>
    public partial class MainWindow_SOLLATIA : Window
    {
        private Random rnd = new Random();
        /// <summary>
        /// Threshold for ControlEvent messages: only events whose DebugLevel is 4 or higher reach
        /// the progress text, the progress bar and the log. An event at level 3 is dropped
        /// entirely, even one carrying Percent 100, so its screen would not advance.
        /// </summary>
        int VerboseDebug = 4;
        /// <summary>
        /// Taken from the application in the constructor; UpdateInfoBox uses it to tell whether it
        /// is already on the UI thread.
        /// </summary>
        private readonly Dispatcher _uiDispatcher;
        /// <summary>
        /// Left null until a progress callback sees 100 percent; ExitTelemetry switches on it, so a
        /// run that never completes sends no completion event.
        /// </summary>
        private string TelemetryType;
        /// <summary>
        /// Filled from the audited product's version in Activate_Plugins and sent with the upgrade
        /// and uninstall completion events; it stays empty when nothing matching was found.
        /// </summary>
        private string installedVersion = "";
        public bool UNINSTALLP360;
        /// <summary>
        /// Used for the default install folder, the progress captions and the window titles.
        /// SelfDestruct compares against the same text as a literal, so the two must change
        /// together.
        /// </summary>
        public string ProductName = "Selsarex Utilities Premium";
        /// <summary>
        /// Set by the first ExitTelemetry call. Both the uninstall Complete button and the Closed
        /// handler call ExitTelemetry, and this flag keeps the event from being sent twice.
        /// </summary>
        private bool ExitTelemetryComplete = false;

        public MainWindow_SOLLATIA()
        {
            // The named controls used below exist only after InitializeComponent, so the wiring
            // that follows must come after it.
            InitializeComponent();

            Closed += new EventHandler(MainWindow_Closed);
            PrintButton.Click += new RoutedEventHandler(InvokePrint);
            // This is the application's dispatcher, not necessarily the window's own; for a window
            // created on the main UI thread the two are the same.
            _uiDispatcher = System.Windows.Application.Current.Dispatcher;

            // Starting value of the install folder: Program Files joined with the product name.
            // Activate_Plugins replaces it with a found install location, and the folder dialog
            // replaces it with the user's choice.
            BrowseFolderTextBlock.Text = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), ProductName);
        }

        void InvokePrint(object sender, RoutedEventArgs e)
        {

            PrintDialog dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                // Prints the FlowDocument shown in EULABox by way of its paginator, with "EULA" as
                // the print job description. The cast relies on EULABox holding a document that
                // implements IDocumentPaginatorSource.
                dialog.PrintDocument(((IDocumentPaginatorSource)EULABox.Document).DocumentPaginator, "EULA");
            }
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            return;
        }

        #region General Event Listeners
        /// <summary>
        /// Runs once the window is closed by any path: the Close buttons, ExitAndLaunch or the
        /// system close. It sends telemetry, optionally schedules self-deletion, then ends the
        /// whole process.
        /// </summary>
        public void MainWindow_Closed(object sender, EventArgs args)
        {
            try
            {
                // Any failure is swallowed so that shutdown and self-deletion still happen.
                ExitTelemetry();
            }
            catch
            {
                // Not much we can do here.
            }  

            if (Command.SelfDestruct){
                SelfDestruct();
            }

            // Blocks the closing thread for two seconds before shutdown; any background install
            // Task is still running during this pause.
            Thread.Sleep(2000);

            //Close the application
            Application.Current.Shutdown(0);
            // Environment.Exit ends the process even if other threads are still busy, which
            // Application.Shutdown alone does not guarantee.
            Environment.Exit(0);            
        }

        /// <summary>
        /// Deletes the running installer after it exits. The process cannot remove its own
        /// executable while it runs, so it writes a batch file that waits for this process ID to
        /// vanish, then deletes, moves and removes files, and starts it in a hidden cmd.exe.
        /// </summary>
        static void SelfDestruct()
        {
            // A relative name, so the batch file is created in the current working directory.
            // AppendText adds to any file already there rather than replacing it.
            string bat = "PidDel.bat";

            // CodeBase is a file URI; converting it through Uri.LocalPath gives an ordinary path
            // to the running assembly.
            System.IO.FileInfo selfFile = new System.IO.FileInfo(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            // Create the batch file that removes the installer once this process has exited
            using (StreamWriter outfile = File.AppendText(bat))
            {
                outfile.WriteLine(":Loop");
                // Tasklist prints its "INFO:" line, which contains a colon, only when no task has
                // this PID. While the process is still listed, find matches nothing and sets
                // errorlevel 1, so the script waits a second and checks again.
                outfile.WriteLine("Tasklist /fi \"PID eq " + Process.GetCurrentProcess().Id.ToString() + "\" | find \":\"");
                outfile.WriteLine("if Errorlevel 1 (");
                outfile.WriteLine("  Timeout /T 1 /Nobreak");
                outfile.WriteLine("  Goto Loop");
                outfile.WriteLine(")");
                // This runs only after the loop ends, when the process has exited and its file is
                // no longer locked.
                outfile.WriteLine("del /f /q \"" + selfFile.FullName + "\"");

                // The whole folder is wiped only when its name ends with the product name. An
                // installer run from any other folder, such as Downloads, removes only itself.
                if (selfFile.Directory.FullName.EndsWith("Selsarex Utilities Premium"))
                {
                    outfile.WriteLine("del /f /q /s \"" + selfFile.Directory.FullName + "\\*.*\"");
                    outfile.WriteLine("rmdir /q /s \"" + selfFile.Directory.FullName + "\"");
                }
                // Keeps the bootstrap log by moving it into the temp folder as
                // Selsarex_bootstrap.log before the ProgramData logs folder is removed.
                outfile.WriteLine("move \"" + Command.LogFile + "\" \"" + System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Selsarex_bootstrap.log") + "\"");
                outfile.WriteLine("rmdir /q /s \"" + System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Selsarex", "logs") + "\"");
            }

            ProcessStartInfo startinfo = new ProcessStartInfo();
            // cmd runs the batch and then deletes the batch file itself. Both the batch name and
            // the cmd working directory are taken from this process's current directory.
            startinfo.Arguments = "/C " + bat + " & Del " + bat;
            startinfo.WindowStyle = ProcessWindowStyle.Hidden;
            startinfo.CreateNoWindow = true;
            startinfo.FileName = "cmd.exe";

            Process.Start(startinfo);
        }

        /// <summary>
        /// Sets up the shared Command state. A brand passed in wins; otherwise an existing
        /// Command.Brand is kept; only when neither exists is the Branding plugin loaded, asked for
        /// a brand and unloaded. Logging is switched on only when log is true, and the log file
        /// changes only when a file name is also given. Passing log=false leaves any earlier
        /// logging settings untouched.
        /// </summary>
        public void InitializeBrand(bool log = false, string logfile = null, object _activebrand = null)
        {
            if (_activebrand != null)
            {
                // The parameter is typed object, so anything that is not a BootstrapPlugin.Brand
                // throws InvalidCastException here.
                Command.Brand = (BootstrapPlugin.Brand)_activebrand;
            }
            if (Command.Brand == null)
            {
                BootstrapPlugin C;
                C = new BootstrapPlugin("Branding");
                Command.Brand = C.invoke_Branding_Initialize();
                C.Unload();
            }
            if (log && logfile != null)
            {
                Command.LoggingEnabled = log;
                Command.LogFile = logfile;
            }
            else if (log)
            {
                Command.LoggingEnabled = log;
            }
        }

        /// <summary>
        /// Applies the current Command.Locale to the window, and only for the IOLODEFAULT brand: it
        /// loads that language's EULA into EULABox and relocalizes the texts under
        /// talneniaBrandGrid. It is called again each time Command.Locale changes.
        /// </summary>
        public void InitializeLocale()
        {
            if (Command.Brand.ShortName == "IOLODEFAULT")
            {
                string DisplayString;
                string eulaResourceString = Command.LanguageCode;
                // These two codes keep their region, and all others use the two-letter prefix. For
                // example, pt-br becomes LANVELIOEula_pt_br and de-de becomes LANVELIOEula_de. The
                // match is case-sensitive.
                if (eulaResourceString == "pt-br" || eulaResourceString == "zh-cn")
                {
                    DisplayString = "LANVELIOEula_" + Command.LanguageCode;
                }
                else
                {
                    DisplayString = "LANVELIOEula_" + Command.LanguageCode.Substring(0, 2);
                }

                // Resource names use underscores, so the region dash is swapped, for example pt-br
                // to pt_br.
                DisplayString = DisplayString.Replace('-', '_');
                // The resource holds RTF text. It is turned into ASCII bytes and loaded through
                // the selection, so it is inserted at the caret rather than replacing the whole
                // document. A missing resource returns null, which makes GetBytes throw.
                MemoryStream rtfStream = new MemoryStream(Encoding.ASCII.GetBytes((string)Bootstrap.Properties.Resources.ResourceManager.GetObject(DisplayString)));
                EULABox.Selection.Load(rtfStream, DataFormats.Rtf);

                InitializeGridTreeForLocale(talneniaBrandGrid);
            }
        }

        /// <summary>
        /// Walks the visual tree depth first and sets TextBlock, Button and CheckBox text from
        /// Command.Locale, using keys built from element names and positions. Every call ends by
        /// returning null, so the candidate check never stops the loop and the whole tree is
        /// visited.
        /// </summary>
        DependencyObject InitializeGridTreeForLocale(DependencyObject obj, string prefix = null)
        {
            string getObjName = null;

            if (obj != null)
            {
                string type = obj.GetType().Name;
                switch (type)
                {
                    case "TextBlock":
                        // Text is never null on a WPF TextBlock, so in practice every TextBlock
                        // goes through the inline pass.
                        if (((TextBlock)obj).Text != null || ((TextBlock)obj).Inlines.Count > 1)
                        {
                            // Inline positions count from 1. The Nth inline is looked up as
                            // prefix_N, and the Mth run inside a hyperlink at position N as
                            // prefix_N_M. For prefix "Title" the keys are Title_1, Title_2, then
                            // Title_3_1 for a link's first run.
                            int iPrefixInline = 0;
                            Dictionary<object, string> stringPieces = new Dictionary<object, string>();

                            int change = 0;
                            foreach (Inline inline in ((TextBlock)obj).Inlines)
                            {
                                iPrefixInline++;
                                if (inline is System.Windows.Documents.Hyperlink)
                                {
                                    int iPrefixLink = 0;

                                    foreach (Inline hpInline in ((Hyperlink)inline).Inlines)
                                    {
                                        iPrefixLink++;
                                        if (hpInline is Run)
                                        {
                                            string prefixLink = string.Format("{0}_{1}_{2}", prefix, iPrefixInline, iPrefixLink);
                                            string lpText = Command.Locale.GetString(prefixLink);
                                            if (lpText == "" || lpText == null)
                                            {
                                                // A missing piece is recorded as null and ends the
                                                // scan of this hyperlink. This break leaves only the
                                                // inner loop, so later inlines of the TextBlock are
                                                // still looked up.
                                                stringPieces.Add(hpInline, null);
                                                break;
                                            }
                                            else
                                            {
                                                stringPieces.Add(hpInline, lpText);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    string itemPrefix = string.Format("{0}_{1}", prefix, iPrefixInline);
                                    string itemText = Command.Locale.GetString(itemPrefix);
                                    if (itemText == "" || itemText == null)
                                    {
                                        stringPieces.Add(inline, null);
                                        // A missing string for a plain inline ends the whole scan,
                                        // so inlines after it are never looked up.
                                        break;
                                    }
                                    else
                                    {
                                        stringPieces.Add(inline, itemText);
                                    }

                                }
                            }
                            // Pieces are written until the first one recorded as null, and change
                            // counts how many were written. Each key is cast to Run, so a non-Run
                            // inline reached here throws.
                            foreach (object key in stringPieces.Keys)
                            {
                                if (stringPieces[key] == null)
                                    break;
                                ((Run)key).Text = stringPieces[key];
                                change++;
                            }
                            var tString = Command.Locale.GetString(prefix);

                            // The whole-element key is used only when no inline piece was applied.
                            // Setting Text replaces all inlines, links included.
                            if (tString != null && tString != "" && change == 0)
                                ((TextBlock)obj).Text = tString;
                        }
                        break;
                    case "Button":
                        if (((Button)obj).Content != null)
                        {
                            string cString = Command.Locale.GetString(prefix);
                            // && binds tighter than ||, so the button is left alone when the
                            // string is empty, or when it is missing and the caption already has
                            // text. A missing string on an empty caption is still assigned, giving
                            // null content.
                            if (cString == null && ((Button)obj).Content.ToString().Length > 0 || cString == "")
                                break;
                            ((Button)obj).Content = cString;
                        }
                        break;
                    case "CheckBox":
                        if (((CheckBox)obj).Content != null)
                        {
                            string cString = Command.Locale.GetString(prefix);
                            if (cString == null && ((CheckBox)obj).Content.ToString().Length > 0 || cString == "")
                                break;
                            // Checkbox captions built from a TextBlock keep that TextBlock and
                            // only have its text replaced, so its styling survives; any other
                            // content is replaced by the plain string.
                            if (((CheckBox)obj).Content.GetType().Name == "TextBlock")
                                ((TextBlock)((CheckBox)obj).Content).Text = cString;
                            else
                                ((CheckBox)obj).Content = cString;
                        }
                        break;
                }


                // prefix is changed inside this loop and carries over between siblings. Below a
                // child named Header, the next unnamed sibling at index 1 gets Header_Border1, not
                // the parent's prefix.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
                {
                    object item = VisualTreeHelper.GetChild(obj, i);
                    FrameworkElement fe = item as FrameworkElement;
                    if (prefix != null && !prefix.EndsWith("_"))
                        prefix = prefix + "_";
                    if (fe != null && fe.Name != "")
                    {
                        // A named element restarts the key from its own name, so localization keys
                        // for named controls do not depend on where they sit in the tree.
                        prefix = fe.Name;
                        getObjName = "";
                    }
                    else
                        getObjName = item.GetType().Name + i.ToString();

                    DependencyObject candidate = InitializeGridTreeForLocale(VisualTreeHelper.GetChild(obj, i), prefix + getObjName);
                    if (candidate != null)
                        return candidate;
                }
            }

            return null;
        }
        #endregion
        
        #region PlugIn Initialize
        /// <summary>
        /// Writes a line to the shared log, first moving onto the UI thread when called from
        /// elsewhere.
        /// </summary>
        private void UpdateInfoBox(string rawData)
        {
            Action act = () =>
            {
                Command.AppendToLog(rawData);                
            };

            if (_uiDispatcher.CheckAccess())
            {
                // We're on the UI thread, just call the delegate
                act();
            }
            else
            {
                // We're not on the UI thread, call Invoke()
                // This will block execution until the delegate is executed.
                _uiDispatcher.Invoke(act);
            }            
        }
        /// <summary>
        /// Audits installed products and chooses the first screen. It returns false when the
        /// install must stop (already installed, nothing to upgrade, or an exception) and true
        /// otherwise, including when the conflict screen has been shown. With initializeScreens
        /// false, only the audit, the folder and language updates, and the conflict check happen.
        /// </summary>
        public bool Activate_Plugins(bool initializeScreens = true)
        {
            try
            {
                BootstrapPlugin C = null;
                bool DifferentVersionInstalled = false;
                bool Installed = false;
                bool currentVersionInstalled = false;
                // The bootstrap's own build version; an installed product whose version string
                // equals it counts as this version.
                string currentInstallVersion = Version.SOLLATIA;
                bool versionMisMatch = false;

                // Cleanup Initialization
                C = new BootstrapPlugin("Cleanup");
                // The Cleanup plugin reports the installed products it knows about; the argument's
                // meaning belongs to that plugin.
                List<Cleanup.Product> products = C.invoke_Cleanup_auditSystem(false);

                if (products.Count == 0)
                {
                    UpdateInfoBox(string.Format("No Supported Products Were Detected On This System"));
                }
                else
                {
                    foreach (Cleanup.Product p in products)
                    {
                        UpdateInfoBox(string.Format("Detected Installation: {0} v{1}", p.Name, p.Version.ToString()));

                        // Finding an ActiveCore product is treated as a version mismatch, which
                        // leads to the upgrade screens later.
                        if (p.Name.Contains("ActiveCore"))
                        {
                            versionMisMatch = true;
                            DifferentVersionInstalled = true;
                        }

                        if (p.Name.Contains("Selsarex Utilities Premium"))
                        {
                            Installed = true;
                            installedVersion = p.Version.ToString();

                            // Versions are compared as strings, so "1.2.0" and "1.2" are different
                            // here.
                            if (p.Version.ToString() == currentInstallVersion)
                            {
                                currentVersionInstalled = true;
                            }
                            else
                            {
                                versionMisMatch = true;
                            }

                            //set last used path
                            if (p.InstallLocation != null)
                            {
                                // An upgrade reuses the existing install folder, which
                                // ExitAndLaunch then uses to find the executable.
                                BrowseFolderTextBlock.Text = p.InstallLocation;
                            }

                            //auto set installer to same language as install
                            string currentLanguage = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
                            // The culture name is lowercased, for example en-US to en-us, so the
                            // stored install language must be lowercase to match. On a mismatch
                            // the locale plugin is loaded for the product's language and the
                            // window is relocalized.
                            if (p.InstallLanguage != currentLanguage.ToLower())
                            {
                                BootstrapPlugin C2 = new BootstrapPlugin("Locale");
                                Command.Locale = C2.invoke_Locale_Initialize(p.InstallLanguage);
                                InitializeLocale();
                                C2.Unload();
                            }
                        }

                        // Matches any product name containing SM or SCU. It runs after the checks
                        // above on the same product, so that product's flags are already set when
                        // the conflict screen returns.
                        if (p.Name.Contains("SM") || p.Name.Contains("SCU"))
                        {
                            string i360Desc = p.Name;

                            if (p.Name.Contains("SM"))
                            {
                                 i360Desc = "System Mechanic Product Family";
                            }
                            else if (p.Name.Contains("SCU"))
                            {
                                i360Desc = "System Checkup";
                            }

                            Command.RecordTelemetryEvent("CANCELLEDINSTALL", string.Format("Install Cannot Proceed, {0} Is Installed", i360Desc), "", false, false);

                            ConflictDesc.Text = string.Format("You must uninstall {0} before you can install Selsarex Utilities Premium.", i360Desc);
                            
                            talneniaBrandGrid.Visibility = Visibility.Visible;
                            MasterWindow.WindowStyle = WindowStyle.None;
                            MasterWindow.Visibility = Visibility.Visible;
                            ConflictDetected.Visibility = Visibility.Visible;
                            
                            // These handlers end the process directly instead of relying on the
                            // Closed handler alone.
                            closeButton.Click += (object se, RoutedEventArgs s) =>
                            {
                                Close();
                                Application.Current.Shutdown(0);
                                Environment.Exit(0);
                            };

                            ConflictCloseButton.Click += (object se, RoutedEventArgs s) =>
                            {
                                Close();
                                Application.Current.Shutdown(0);
                                Environment.Exit(0);
                            };
                            // Returns true, so the caller carries on, with only the conflict view
                            // shown.
                            return true;
                        }
                    }
                }

                C.Unload();

                // Decision table. With a mismatch the run offers an upgrade, unless the current
                // version is also present, in which case it stops. With only the matching version
                // installed, the DEFAULT brand uninstalls; other brands stop, unless the build
                // version ends in 9999, which allows a reinstall as an upgrade. With nothing
                // found, the language screen opens for a new install.
                if (initializeScreens)
                {
                   if (versionMisMatch)
                   {
                        if (currentVersionInstalled)
                        {
                            Command.RecordTelemetryEvent("CANCELLEDUPGRADE", "Upgrade Cannot Proceed, This Version Of The Application Is Already Installed", "", false, false);
                            MessageBox.Show(Command.Locale.GetString("Upgrade_Already_Installed"));
                            return false;
                        }
                        else if (!Installed && !DifferentVersionInstalled)
                        {
                            Command.RecordTelemetryEvent("CANCELLEDUPGRADE", "Upgrade Cannot Proceed, Application Is Not Installed", "", false, false);
                            MessageBox.Show(Command.Locale.GetString("Upgrade_Not_Installed"));
                            return false;
                        }
                        else
                        {
                            InitializeioloDefaultGUI();
                            InitializeTalneniaUpgradeScreen1();
                        }
                    }
                    else if (Installed)
                    {
                        if (Command.Brand.ShortName == "DEFAULT")
                        {
                            InitializeioloDefaultGUI();
                            InitializeTalneniaUninstallScreen1();
                        }
                        else
                        {
                            // Example: when the build version is 5.0.0.9999 and the same version
                            // is installed, this goes to the upgrade screens instead of stopping.
                            if (currentVersionInstalled && !Version.SOLLATIA.EndsWith("9999"))
                            {
                                Command.RecordTelemetryEvent("CANCELLEDINSTALL", "Install Cannot Proceed, This Version Of The Application Is Already Installed", "", false, false);
                                MessageBox.Show(Command.Locale.GetString("Install_Already_Installed"));
                                return false;
                            }
                            else
                            {
                                InitializeioloDefaultGUI();
                                InitializeTalneniaUpgradeScreen1();
                            }
                        }
                    }
                    else
                    {
                        InitializeLanguageSelectScreen("INSTALL");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                UpdateInfoBox(string.Format("Caught Exception While Invoking Plugin: {0}\n{1}", e, e.StackTrace));
                return false;
            }
        }
#endregion

        #region Upgrade Initialize
        /// <summary>
        /// First upgrade screen. Its optional parameters let it be called directly or used as the
        /// language screen's Next handler.
        /// </summary>
        public void InitializeTalneniaUpgradeScreen1(object sender = null, RoutedEventArgs e = null)
        {
            LanguageSelectionScreen.Visibility = Visibility.Hidden;

            UpgradeScreen1.Visibility = Visibility.Visible;
            UpgradeScreen2.Visibility = Visibility.Hidden;
            UpgradeScreen3.Visibility = Visibility.Hidden;

            // Each call adds another subscription, so calling this twice would run screen 2, and
            // so start the upgrade, twice per click.
            UpgradeScreen1NextButton1.Click += new RoutedEventHandler(InitializeTalneniaUpgradeScreen2);
        }

        private void InitializeTalneniaUpgradeScreen2(object sender, RoutedEventArgs e)
        {
            UpgradeProgressDetail.Text = "Preparing To Install " + ProductName;
            
            UpgradeScreen1.Visibility = Visibility.Hidden;
            UpgradeScreen2.Visibility = Visibility.Visible;
            UpgradeScreen3.Visibility = Visibility.Hidden;

            UpgradeProgressBar.Maximum = 100;
            UpgradeProgressBar.Value = 0;

            // This is the installer's own Control class from this namespace, whose events report
            // progress; it is not the WPF Control.
            Control C = new Control();
            C.ControlEvent += delegate(object Csender, Control.ControlEventArgs Ce)
            {
                ControlEventTalneniaUpgradeCallback(Csender, Ce);
            };

            string installFolder = BrowseFolderTextBlock.Text;

            // The upgrade runs on a thread pool task, so the UI stays responsive. Its result is
            // not observed, and progress arrives only through ControlEvent.
            var t = Task.Factory.StartNew(() =>
            {
                return C.Upgrade();
            });
        }

        /// <summary>
        /// Handles upgrade progress. Each UI change is marshaled with Dispatcher.Invoke, which
        /// waits until the UI thread has applied it, so the updates apply in order when events come
        /// from the background task.
        /// </summary>
        private void ControlEventTalneniaUpgradeCallback(object sender, Bootstrap.Control.ControlEventArgs e)
        {
            if (e.DebugLevel >= VerboseDebug)
            {
                UpgradeProgressDetail.Dispatcher.Invoke(DispatcherPriority.Background,
                            new Action(() =>
                            {
                                UpgradeProgressDetail.Text = e.Text;
                            }));

                // A Percent of 0 leaves the bar where it is, so text-only messages don't reset the
                // progress.
                if (e.Percent != 0)
                {
                    UpgradeProgressBar.Dispatcher.Invoke(DispatcherPriority.Background,
                                new Action(() =>
                                {
                                    UpgradeProgressBar.Value = e.Percent;
                                }));
                }

                // Reaching exactly 100 marks the upgrade as done for telemetry and switches to the
                // finish screen; a value past 100 never triggers it.
                if (e.Percent == 100)
                {
                    TelemetryType = "UPGRADE";
                    InitializeTalneniaUpgradeScreen3();
                }

                // Called on the event's own thread, not marshaled like UpdateInfoBox.
                Command.AppendToLog(e.Text);
            }
        }

        private void InitializeTalneniaUpgradeScreen3()
        {
            UpgradeScreen2.Dispatcher.Invoke(DispatcherPriority.Background,
                        new Action(() =>
                        {
                            UpgradeScreen2.Visibility = Visibility.Hidden;
                        }));

            UpgradeScreen3.Dispatcher.Invoke(DispatcherPriority.Background,
                        new Action(() =>
                        {
                            UpgradeScreen3.Visibility = Visibility.Visible;
                        }));
        }
        #endregion

        #region Language Select Initialize
        ///////////////////////////
        //Language Selection Screen
        ///////////////////////////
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

                string currentInstallerLanguage = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();

                // Clearing first keeps repeated calls from stacking duplicate rows;
                // InitializeSelectedLanguage relies on each child being one of these row grids.
                LanguageSelectGrid.Children.Clear();

                foreach (PropertyInfo pi in typeof(Properties.Resources).GetProperties(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public))
                {
                    // Resource properties named Locale followed by one separator and a language
                    // code each yield a row; names ending in 1 are skipped.
                    if (pi.Name.StartsWith("Locale") && !pi.Name.EndsWith("1"))
                    {
                        // Drops "Locale" and the separator, so a resource named Locale_pt_br gives
                        // the code pt_br, later used for the Flag_ and Language_ resource names.
                        string countryCode = pi.Name.Substring(7);
                        Grid CountryGrid = new Grid();

                        CountryGrid.HorizontalAlignment = HorizontalAlignment.Left;
                        CountryGrid.Margin = new Thickness(0, 0, 10, 10);

                        ColumnDefinition cd1 = new ColumnDefinition();
                        cd1.Width = GridLength.Auto;
                        CountryGrid.ColumnDefinitions.Add(cd1);

                        CountryGrid.ColumnDefinitions.Add(new ColumnDefinition());

                        Image flag = new Image();

                        // The flag resource is a GDI+ bitmap. WPF cannot show it directly, so it
                        // is saved as BMP into a stream and loaded as a BitmapImage. A missing
                        // Flag_ resource gives null here and throws on Save.
                        System.Drawing.Bitmap bitmap = Properties.Resources.ResourceManager.GetObject("Flag_" + countryCode) as System.Drawing.Bitmap;
                        BitmapImage bitmapImage = new BitmapImage();
                        MemoryStream stream = new MemoryStream();
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                        // The stream must be rewound after Save, or BitmapImage would read from
                        // its end and find no data.
                        stream.Position = 0;
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = stream;
                        bitmapImage.EndInit();
                        flag.Source = bitmapImage;

                        flag.HorizontalAlignment = HorizontalAlignment.Left;
                        flag.VerticalAlignment = VerticalAlignment.Top;
                        flag.Width = 15;
                        flag.Height = 10;
                        flag.Margin = new Thickness(0,2, 10, 0);

                        CountryGrid.Children.Add(flag);

                        RadioButton cb = new RadioButton();

                        string lookFor = "Language_" + countryCode;

                        string countryName = Properties.Resources.ResourceManager.GetString(lookFor);
                        if (countryName != null)
                        {
                            cb.Content = countryName;
                        }
                        else
                        {
                            // Without a display name the raw resource key is shown.
                            // InitializeSelectedLanguage matches on resource text, so such a row
                            // cannot be chosen successfully.
                            cb.Content = "Language_" + countryCode;
                        }
                        cb.Foreground = new SolidColorBrush(Colors.Black);

                        // Column 1 holds the radio button and column 0 the flag;
                        // InitializeSelectedLanguage reads Children[1], so this child order must
                        // stay.
                        Grid.SetColumn(cb, 1);

                        cb.Height = 15;
                        cb.Width = 140;

                        // A shared group name makes the radio buttons exclusive across rows even
                        // though each sits in its own grid.
                        cb.GroupName = "LanguageSelect";

                        //fix for chinese culture info
                        if (countryCode == currentInstallerLanguage.ToLower().Replace('-','_'))
                        {
                            cb.IsChecked = true;
                        }

                        CountryGrid.Children.Add(cb);
                        LanguageSelectGrid.Children.Add(CountryGrid);
                    }
                }

                // Must run before the screen is shown, because it makes the branded grid and the
                // window visible.
                InitializeioloDefaultGUI();
                
                LanguageSelectionScreen.Visibility = Visibility.Visible;

                switch (Next)
                {
                    case "INSTALL":
                        LanguageSelectNextButton.Click += new RoutedEventHandler(InitializeTalneniaInstallScreen1);
                        break;
                    case "UPGRADE":
                        LanguageSelectNextButton.Click += new RoutedEventHandler(InitializeTalneniaUpgradeScreen1);
                        break;
                    case "UNINSTALL":
                        LanguageSelectNextButton.Click += new RoutedEventHandler(InitializeTalneniaUninstallScreen1);
                        break;
                }
            }
            else
            {
                Command.RecordTelemetryEvent("CRASH", "Invalid Brand Was Specified, Bootstrap Cannot Continue", "", false, false);
                MessageBox.Show("Invalid Brand Was Specified, Bootstrap Cannot Continue");
                Application.Current.Shutdown(-1);
                Environment.Exit(-1);
            }
        }
        #endregion

        #region Install Initialize
        /// <summary>
        /// First install screen, reached from the language screen's Next. It stays on the language
        /// screen when no row is selected or its text matches no resource.
        /// </summary>
        private void InitializeTalneniaInstallScreen1(object sender, RoutedEventArgs e)
        {
            if (!InitializeSelectedLanguage())
                return;

            LanguageSelectionScreen.Visibility = Visibility.Hidden;

            InstallScreen1.Visibility = Visibility.Visible;
            EULAScreen.Visibility = Visibility.Hidden;
            InstallScreen2.Visibility = Visibility.Hidden;
            InstallScreen4.Visibility = Visibility.Hidden;
            InstallScreen5.Visibility = Visibility.Hidden;

            // Removing before adding keeps exactly one subscription, since EULA Back returns here
            // and this method runs again.
            SOLLATIAInstallScreen1NextButton.Click -= new RoutedEventHandler(InitializeTalneniaEULAScreen);
            SOLLATIAInstallScreen1NextButton.Click += new RoutedEventHandler(InitializeTalneniaEULAScreen);
            BrowseFolderButton.Click -= new RoutedEventHandler(ShowBrowseFolderDialog);
            BrowseFolderButton.Click += new RoutedEventHandler(ShowBrowseFolderDialog);           
        }

        /// <summary>
        /// Shows the license screen. Its Next button stays disabled until the EULA check box
        /// handlers in InitializeioloDefaultGUI enable it.
        /// </summary>
        private void InitializeTalneniaEULAScreen(object sender, RoutedEventArgs e)
        {
            InstallScreen1.Visibility = Visibility.Hidden;
            EULAScreen.Visibility = Visibility.Visible;
            InstallScreen2.Visibility = Visibility.Hidden;
            InstallScreen4.Visibility = Visibility.Hidden;

            EULABackButton.Click -= new RoutedEventHandler(InitializeTalneniaInstallScreen1);
            EULABackButton.Click += new RoutedEventHandler(InitializeTalneniaInstallScreen1);
            EULANextButton.Click -= new RoutedEventHandler(InitializeTalneniaInstallScreen2);
            EULANextButton.Click += new RoutedEventHandler(InitializeTalneniaInstallScreen2);
        }

        /// <summary>
        /// Folder picker for the install location. It always opens at the default Program Files
        /// path, not at the current choice.
        /// </summary>
        private void ShowBrowseFolderDialog(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.SelectedPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), ProductName);
            System.Windows.Forms.DialogResult result = folderDialog.ShowDialog();
            // The length check rejects drive roots: "C:\" has 3 characters and is refused, while
            // "D:\Apps" has 7 and is accepted. Cancel changes nothing silently, and any other
            // result that is not accepted shows the Root_Drive_Deny message.
            if (result == System.Windows.Forms.DialogResult.OK && folderDialog.SelectedPath.Length > 3)
            {
                BrowseFolderTextBlock.Text = folderDialog.SelectedPath;
            }
            else if (result != System.Windows.Forms.DialogResult.Cancel)
            {
                MessageBox.Show(Command.Locale.GetString("Root_Drive_Deny"));
            }
        }

        private void InitializeTalneniaInstallScreen2(object sender, RoutedEventArgs e)
        {
            InstallScreen1.Visibility = Visibility.Hidden;
            EULAScreen.Visibility = Visibility.Hidden;
            InstallScreen2.Visibility = Visibility.Visible;
            InstallScreen4.Visibility = Visibility.Hidden;
            // Added without a prior removal, so each visit to this screen adds one more handler
            // for screen 3.
            SOLLATIAInstallNextButton.Click += new RoutedEventHandler(InitializeTalneniaInstallScreen3);
        }

        private void InitializeTalneniaInstallScreen3(object sender, RoutedEventArgs e)
        {
            InstallScreen2.Visibility = Visibility.Hidden;
            InstallScreen3.Visibility = Visibility.Visible;
            InstallScreen4.Visibility = Visibility.Hidden;
            SOLLATIAInstallNowButton.Click += new RoutedEventHandler(InitializeTalneniaInstallScreen4);
        }

        /// <summary>
        /// Starts the install. It sets up the progress screen, then runs Control.Install on a
        /// background task with the chosen folder.
        /// </summary>
        private void InitializeTalneniaInstallScreen4(object sender, RoutedEventArgs e)
        {
            InstallProgressDetail.Text = "Preparing To Install " + ProductName;

            InstallScreen1.Visibility = Visibility.Hidden;
            InstallScreen2.Visibility = Visibility.Hidden;
            InstallScreen3.Visibility = Visibility.Hidden;
            InstallScreen4.Visibility = Visibility.Visible;
            InstallScreen5.Visibility = Visibility.Hidden;

            InstallProgressBar.Maximum = 100;
            InstallProgressBar.Value = 0;

            Control C = new Control();
            C.ControlEvent += delegate(object Csender, Control.ControlEventArgs Ce)
            {
                ControlEventTalneniaCallback(Csender, Ce);
            };
           
                // The folder is read here on the UI thread because WPF controls can't be read from
                // the task's thread.
                string installFolder = BrowseFolderTextBlock.Text;
                
                var t = Task.Factory.StartNew(() =>
                {
                    return C.Install(false, installFolder);
                });
        }

        /// <summary>
        /// Same pattern as the upgrade callback, for the install screens: marshaled text and bar
        /// updates, and at 100 the INSTALL telemetry type and the finish screen.
        /// </summary>
        private void ControlEventTalneniaCallback(object sender, Bootstrap.Control.ControlEventArgs e)
        {
            if (e.DebugLevel >= VerboseDebug)
            {
                InstallProgressDetail.Dispatcher.Invoke(DispatcherPriority.Background,
                            new Action(() =>
                            {
                                InstallProgressDetail.Text = e.Text;
                            }));

                if (e.Percent != 0)
                {
                    InstallProgressBar.Dispatcher.Invoke(DispatcherPriority.Background,
                                new Action(() =>
                                {
                                    InstallProgressBar.Value = e.Percent;
                                }));
                }
               
                if (e.Percent == 100)
                {
                    TelemetryType = "INSTALL";
                    InitializeTalneniaInstallScreen5();
                }

                Command.AppendToLog(e.Text);                
            }
        }

        private void InitializeTalneniaInstallScreen5()
        {
            InstallScreen4.Dispatcher.Invoke(DispatcherPriority.Background,
                        new Action(() =>
                        {
                             InstallScreen4.Visibility = Visibility.Hidden;
                        }));

             InstallScreen5.Dispatcher.Invoke(DispatcherPriority.Background,
                        new Action(() =>
                        {
                            InstallScreen5.Visibility = Visibility.Visible;
                        }));
         }
        #endregion

        #region DotNet Repair
        /// <summary>
        /// Maps the checked radio button back to a locale and loads it through the Locale plugin.
        /// It returns true once the locale is applied and false when nothing is checked or the
        /// label matches no Language resource.
        /// </summary>
        bool InitializeSelectedLanguage()
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(LanguageSelectGrid); i++)
            {
                object item = VisualTreeHelper.GetChild(LanguageSelectGrid, i);
                // Relies on the row layout built in InitializeLanguageSelectScreen: every child is
                // a Grid whose second child is the RadioButton.
                if (((RadioButton)((Grid)item).Children[1]).IsChecked == true)
                {
                    foreach (PropertyInfo pi in typeof(Properties.Resources).GetProperties(BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public))
                    {
                        if (pi.Name.StartsWith("Language") && Properties.Resources.ResourceManager.GetString(pi.Name) == (string)((RadioButton)((Grid)item).Children[1]).Content)
                        {
                            BootstrapPlugin C;
                            C = new BootstrapPlugin("Locale");
                            // Substring(9) drops "Language_", and the underscores become dashes:
                            // Language_pt_br gives the locale code pt-br.
                            Command.Locale = C.invoke_Locale_Initialize(pi.Name.Substring(9).Replace('_', '-'));
                            InitializeLocale();
                            C.Unload();
                            return true;
                        }
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Alternative entry point that shows only the .NET prompt. Yes runs the .NET 4.6.2 install
        /// and then closes, and No or the close button just closes, which ends the process through
        /// the Closed handler.
        /// </summary>
        public void InitializeDotNetInstaller()
        {
            talneniaBrandGrid.Visibility = Visibility.Visible;

            MasterWindow.WindowStyle = WindowStyle.None;
            MasterWindow.Visibility = Visibility.Visible;
            CanceledOverlay.Visibility = Visibility.Hidden;

            DotNetScreen.Visibility = Visibility.Visible;

            HeaderGrid.MouseLeftButtonDown += (object se, MouseButtonEventArgs d) =>
            {
                DragMove();
            };

            closeButton.Click += (object se, RoutedEventArgs s) =>
            {
                Close();
            };

            DotNetYesButton.Click += (object se, RoutedEventArgs s) =>
            {
                DotNetHelper.InstallDotNet462();
                Close();
            };

            DotNetNoButton.Click += (object se, RoutedEventArgs s) =>
            {
                Close();
            };

            MasterWindow.Title = string.Format("{0} {1} DotNet Installer", ProductName, Version.SOLLATIA);
        }
        #endregion

        #region Uninstall Initialize
        ///////////////////
        //Uninstall Screens
        ///////////////////
        
        public void InitializeTalneniaUninstallScreen1(object sender = null, RoutedEventArgs e = null)
        {
            LanguageSelectionScreen.Visibility = Visibility.Hidden;

            UninstallScreen2.Visibility = Visibility.Visible;
            UninstallScreen3.Visibility = Visibility.Hidden;

            UninstallCompleteButton.Click += (object se, RoutedEventArgs s) =>
            {
                // Sends the completion event before closing; the Closed handler's second call is
                // then skipped by ExitTelemetryComplete.
                ExitTelemetry();
                Close();
            };

            Control C = new Control();
            C.ControlEvent += delegate(object Csender, Control.ControlEventArgs Ce)
            {
                ControlEventTalneniaUninstallCallback(Csender, Ce);
            };
            var t = Task.Factory.StartNew(() =>
            {
                return C.Uninstall();
            });
        }

        /// <summary>
        /// Uninstall version of the progress callback; at 100 it records UNINSTALL for telemetry
        /// and shows the final screen.
        /// </summary>
        private void ControlEventTalneniaUninstallCallback(object sender, Bootstrap.Control.ControlEventArgs e)
        {
            if (e.DebugLevel >= VerboseDebug)
            {
                UninstallProgressDetail.Dispatcher.Invoke(DispatcherPriority.Background,
                            new Action(() =>
                            {
                                UninstallProgressDetail.Text = e.Text;
                            }));

                if (e.Percent != 0)
                {
                    UninstallProgressBar.Dispatcher.Invoke(DispatcherPriority.Background,
                                new Action(() =>
                                {
                                    UninstallProgressBar.Value = e.Percent;
                                }));
                }

                if (e.Percent == 100)
                {
                    TelemetryType = "UNINSTALL";
                    InitializeTalneniaUninstallScreen3();
                }

                Command.AppendToLog(e.Text);
            }
        }

        private void InitializeTalneniaUninstallScreen3()
        {
            UninstallScreen2.Dispatcher.Invoke(DispatcherPriority.Background,
                        new Action(() =>
                        {
                            UninstallScreen2.Visibility = Visibility.Hidden;
                        }));

            UninstallScreen3.Dispatcher.Invoke(DispatcherPriority.Background,
                        new Action(() =>
                        {
                            UninstallScreen3.Visibility = Visibility.Visible;
                        }));
        }
        #endregion
        
        #region Common Screens Initialize
        /// <summary>
        /// Shared chrome for all flows: shows the branded window without the system frame, makes
        /// the header drag the window, and wires the close, cancel, finish and EULA handlers. Every
        /// call adds these subscriptions again.
        /// </summary>
        public void InitializeioloDefaultGUI()
        {
            talneniaBrandGrid.Visibility = Visibility.Visible;

            MasterWindow.WindowStyle = WindowStyle.None;
            MasterWindow.Visibility = Visibility.Visible;
            CanceledOverlay.Visibility = Visibility.Hidden;

            HeaderGrid.MouseLeftButtonDown += (object se, MouseButtonEventArgs d) =>
            {
                DragMove();
            };

            closeButton.Click += (object se, RoutedEventArgs s) =>
            {
                Close();
            };

            CancelNoButton.Click += new RoutedEventHandler(Uncancel);
            CancelYesButton.Click += new RoutedEventHandler(InitializeInstallationCancelledScreen);

            CanceledCloseButton.Click += (object senders, RoutedEventArgs sd) =>
            {
                Close();
            };

            // All six cancel buttons open the same confirmation overlay. Confirming only switches
            // screens; the running Control task is not touched here.
            CancelButton.Click += new RoutedEventHandler(InitializeCancelScreen);
            CancelButton1.Click += new RoutedEventHandler(InitializeCancelScreen);
            CancelButton2.Click += new RoutedEventHandler(InitializeCancelScreen);
            CancelButton3.Click += new RoutedEventHandler(InitializeCancelScreen);
            CancelButton4.Click += new RoutedEventHandler(InitializeCancelScreen);
            CancelButton5.Click += new RoutedEventHandler(InitializeCancelScreen);
          
            SOLLATIAFinishButton.Click += new RoutedEventHandler(ExitAndLaunch);
            UpgradeFinishButton.Click += new RoutedEventHandler(ExitAndLaunch);
         
            // The EULA Next button follows the check box, so the install can't go on until the
            // license is accepted.
            EULACheckBox.Checked += (object se, RoutedEventArgs s) =>
            {
                EULANextButton.IsEnabled = true;
            };

            EULACheckBox.Unchecked += (object se, RoutedEventArgs s) =>
            {
                EULANextButton.IsEnabled = false;
            };

            MasterWindow.Title = string.Format("{0} {1} Installer", ProductName, Version.SOLLATIA);
        }

        /// <summary>
        /// Launch the installed application and exit the installer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitAndLaunch(object sender, RoutedEventArgs e)
        {
            MasterWindow.Visibility = Visibility.Hidden;
            if (Command.AutoLaunch)
            {
                String myArgsStr = string.Empty;
                // Uses the folder shown in the UI, so for an upgrade it is the existing install
                // location found by Activate_Plugins.
                String theAppPath = System.IO.Path.Combine(BrowseFolderTextBlock.Text, "sollatia.exe");
                Control C = new Control();
                C.ControlEvent += delegate(object Csender, Control.ControlEventArgs Ce)
                {
                    ControlEventCallback(Csender, Ce);
                };

                Process p = C.InstallTools.ExecuteProcess(theAppPath, myArgsStr, false, 8, ProcessWindowStyle.Hidden);

                // A fixed one-second wait gives the new process time to create its window before
                // it is brought to the front.
                System.Threading.Thread.Sleep(1000);
                C.InstallTools.SetForegroundWindow(p);
            }

            Close();
        }
        
        /// <summary>
        /// Event handler for logger
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Object</param>        
        private void ControlEventCallback(object sender, Bootstrap.Control.ControlEventArgs e)
        {
            if (e.DebugLevel >= VerboseDebug)
            {
                UpdateInfoBox(e.Text);
            }
        }

        private void InitializeCancelScreen(object sender, RoutedEventArgs e)
        {
            CanceledOverlay.Visibility = Visibility.Visible;
            // Recorded when the overlay opens, so it is sent even if the user then chooses No.
            Command.RecordTelemetryEvent("CANCELLED", "The User Clicked Cancel", "", false, false);
        }

        /// <summary>
        /// Confirmed cancel: hides every flow screen and shows the cancelled view, whose close
        /// button ends the process.
        /// </summary>
        private void InitializeInstallationCancelledScreen(object sender, RoutedEventArgs e)
        {
            InstallCanceled.Visibility = Visibility.Visible;
            CanceledOverlay.Visibility = Visibility.Hidden;

            LanguageSelectionScreen.Visibility = Visibility.Hidden;
            InstallScreen1.Visibility = Visibility.Hidden;
            EULAScreen.Visibility = Visibility.Hidden;
            InstallScreen2.Visibility = Visibility.Hidden;
            InstallScreen3.Visibility = Visibility.Hidden;
            InstallScreen4.Visibility = Visibility.Hidden;
            InstallScreen5.Visibility = Visibility.Hidden;

            UninstallScreen2.Visibility = Visibility.Hidden;
            UninstallScreen3.Visibility = Visibility.Hidden;

            UpgradeScreen1.Visibility = Visibility.Hidden;
            UpgradeScreen2.Visibility = Visibility.Hidden;
            UpgradeScreen3.Visibility = Visibility.Hidden;
        }

        private void Uncancel(object sender, RoutedEventArgs e)
        {
            CanceledOverlay.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Sends one completion event chosen by TelemetryType. The upgrade and uninstall events
        /// carry the version found by the audit. The flag is set even when no event matched, so
        /// later calls send nothing.
        /// </summary>
        private void ExitTelemetry()
        {
            if (!ExitTelemetryComplete)
            {
                switch (TelemetryType)
                {
                    case "UPGRADE":
                            Command.RecordTelemetryEvent("UPGRADE", "Upgrade Complete", installedVersion, false, false);
                        break;
                    case "UNINSTALL":
                            Command.RecordTelemetryEvent("UNINSTALL", "Uninstall Complete", installedVersion, false, false);
                        break;
                    case "INSTALL":
                        Command.RecordTelemetryEvent("INSTALL", "Install Complete", "", false, false);
                        break;
                }
            }
            ExitTelemetryComplete = true;
        }
        #endregion

    }
}
