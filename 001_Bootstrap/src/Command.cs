/*
 * Parses the bootstrap's command-line switches into settings, then audits the system and runs an
 * install, upgrade or uninstall, either through a setup window or silently. The constructor fills
 * static settings such as Mode, InstallationTarget, LogFile and AutoLaunch, and instance flags
 * such as GUI, and may print help instead. Process is then called to read those settings. It asks
 * the Cleanup plugin for installed products, decides whether the requested mode may go ahead, and
 * either opens MainWindow_SOLLATIA through InitializeGUI or drives Control directly. Progress
 * events raised by Control are routed to AppendToLog, which writes timestamped lines to LogFile
 * under a mutex.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading;
using Cleanup;
using Perceive;
using System.Windows;

using System.Diagnostics;

namespace Bootstrap
{
    class Command
    {
        /// <summary>
        /// Adapts a plain EventHandler so it can be subscribed to an event whose arguments are of
        /// the more specific type T. Handle forwards the sender and arguments unchanged. A null
        /// handler passed to the constructor only fails when Handle is invoked.
        /// </summary>
        public class HandlerHelper<T> where T : EventArgs
        {
            private readonly EventHandler m_HandlerToCall;
            public HandlerHelper(EventHandler handler_to_call)
            {
                m_HandlerToCall = handler_to_call;
            }
            public void Handle(object sender, T args)
            {
                m_HandlerToCall(sender, args);
            }

        }
        /// <summary>
        /// Perception is declared here but is not read or written anywhere in this class.
        /// </summary>
        public static Perception Perception;

        /// <summary>
        /// Receives the product and ecommerce IDs parsed from /EIPI= and /EIECI= when Process runs.
        /// </summary>
        public static BootstrapPlugin.Brand Brand;
        // OS Information
        public static OperatingSystem OS = System.Environment.OSVersion;
        /// <summary>
        /// OS and OSVersion are read once, when the type is initialized, so later changes to the
        /// environment are not seen here.
        /// </summary>
        public static System.Version OSVersion = OS.Version;
        /// <summary>
        /// This static LanguageCode is separate from the instance field languageCode, and
        /// --LANGUAGE only sets the instance field.
        /// </summary>
        public static string LanguageCode = System.Globalization.CultureInfo.CurrentCulture.ToString();
        public static BootstrapPlugin.Locale Locale = null;

        // Installation Overrides
        public static string InstallationTarget = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Selsarex Utilities Premium");
        /// <summary>
        /// AppendToLog checks only this static switch. The instance Log flag is passed to the setup
        /// window instead and has no effect on AppendToLog.
        /// </summary>
        public static bool LoggingEnabled = true;
        public static string LogFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Selsarex", "logs", "bootstrap.log");
        public static bool DebugMode = false;
        public static bool UninstallSCU = false;
        public static string InitializationKey = null;
        public static bool AutoLaunch = true;
        public static bool AutoLaunchOverride = false;
        /// <summary>
        /// Mode values used here are NONE, AUDIT, AUDITPATH, AUDITREG, INSTALL, UPGRADE, UNINSTALL
        /// and HANDLED. Process acts only on the six modes other than NONE and HANDLED.
        /// </summary>
        public static string Mode = "NONE";
        public static bool SelfDestruct = false;
        public string[] originalArgs;

        private bool SystemMechanic17Installed = false;
        private bool ActiveCoreInstalled = false;
        private bool SystemMechanicInstalled = false;
        private bool ThisSystemMechanicInstalled = false;
        /// <summary>
        /// Process sets SOLLATIAInstalled when any detected product name contains "Selsarex
        /// Utilities Premium". It sets ThisSOLLATIAInstalled when that product's version also
        /// equals Version.SOLLATIA.
        /// </summary>
        private bool SOLLATIAInstalled = false;
        private bool ThisSOLLATIAInstalled = false;
        /// <summary>
        /// Copied onto the setup window in InitializeGUI. --UNINSTALLP360 sets it.
        /// </summary>
        private bool UNINSTALLP360 = false;
        private bool shutdownProducts = false;
        public bool noReboot = false;

        /// <summary>
        /// Holds the uppercased path or registry key that follows --AUDITPATH or --AUDITREG.
        /// </summary>
        public string Arg = "";
        public bool Log = true;
        public string languageCode = System.Threading.Thread.CurrentThread.CurrentCulture.ToString();
        public string EIPI = "";
        public string EIECI = "";
        public string EIPI_P360 = "";

        public string ThisSystemMechanicVersion = Version.SystemMechanic;

        /// <summary>
        /// Arguments are read left to right, so later switches override earlier ones; for example,
        /// "-I -X" ends in UNINSTALL. Arguments that start with neither '/' nor '-' are ignored.
        /// </summary>
        public Command(string[] ArgList)
        {
            originalArgs = ArgList;
            bool printHelp = false;
            // This Control is used only to print help and to send its events to the log while the
            // arguments are parsed.
            Control cleanup = new Control();
            cleanup.ControlEvent += (sender, e) => ControlEventCallback(sender, e);
            for (int i = 0; i < ArgList.Length; i++)
            {
                // Slash arguments always turn on the GUI. /EIPI_P360=, /EIECI= and /EIPI= select
                // INSTALL, and any other slash argument selects UPGRADE.
                if (ArgList[i].Length > 0 && ArgList[i][0] == '/')
                {
                    string Arg1 = ArgList[i].Substring(1).ToUpper();
                    if (Arg1.StartsWith("EIPI_P360="))
                    {
                        // The Substring offset counts the leading slash as well as the key.
                        // "/EIPI_P360=" is 11 characters, so "/eipi_p360=abc" yields "ABC". The
                        // value is uppercased along with the key.
                        EIPI_P360 = ArgList[i].Substring(11).ToUpper();
                        GUI = true;
                        Command.Mode = "INSTALL";
                        continue;
                    }
                    if (Arg1.StartsWith("EIECI="))
                    {
                        // "/EIECI=" is 7 characters, so the offset drops the slash and key,
                        // leaving only the uppercased value.
                        EIECI = ArgList[i].Substring(7).ToUpper();
                        GUI = true;
                        Command.Mode = "INSTALL";
                        continue;
                    }
                    if (Arg1.StartsWith("EIPI="))
                    {
                        // "/EIPI=" is 6 characters. This check does not match "/EIPI_P360="
                        // arguments, because those do not start with "EIPI=".
                        EIPI = ArgList[i].Substring(6).ToUpper();
                        GUI = true;
                        Command.Mode = "INSTALL";
                        continue;
                    }
                    GUI = true;
                    Command.Mode = "UPGRADE";
                    continue;
                }

                if (ArgList[i].Length > 0 && ArgList[i][0] == '-')
                {
                    // Some commands have two dashes
                    if (ArgList[i].Length > 2 && ArgList[i][1] == '-')
                    {
                        // Double-dash names are matched without regard to case. Unknown names
                        // match no case and are skipped silently.
                        switch (ArgList[i].Substring(2).ToUpper())
                        {
                            case "NOREBOOT":
                                noReboot = true;
                                break;
                            // Hashes every file directly inside the folder given as the next
                            // argument with SHA1, SHA256 and MD5 in turn. Subfolders are not read.
                            // The time taken for each algorithm and the total time are written to
                            // the log.
                            case "TESTHASHING":
                                Stopwatch allTiming = Stopwatch.StartNew();
                                string srcFolder = null;
                                if (ArgList.Length > (i + 1))
                                {
                                    srcFolder = ArgList[++i];
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                // A missing folder argument has already set printHelp, so leaving
                                // here leads to the help output after the switch.
                                if (srcFolder == null)
                                {
                                    break;
                                }

                                Control.ControlEventArgs eArgs = null;
                                DirectoryInfo diSrc = new DirectoryInfo(srcFolder);
                                FileInfo[] fiArr = diSrc.GetFiles();

                                string[] types = new[] { "SHA1", "SHA256", "MD5" };

                                foreach (string type in types)
                                {
                                    Stopwatch currentTiming = Stopwatch.StartNew();
                                    eArgs = new Control.ControlEventArgs(string.Format("Preparing {0} Hash Test Of Folder {1}, {2} Files", type, srcFolder, fiArr.Length), 0, 10);
                                    ControlEventCallback(null, eArgs);
                                    foreach (FileInfo fi in fiArr)
                                    {
                                        STDHash.STDHashingControl.HashOfFile(fi.FullName, type);
                                    }
                                    currentTiming.Stop();
                                    eArgs = new Control.ControlEventArgs(string.Format("Execution Time: {0}ms", currentTiming.ElapsedMilliseconds), 0, 10);
                                    ControlEventCallback(null, eArgs);

                                }
                                allTiming.Stop();
                                eArgs = new Control.ControlEventArgs(string.Format("Total Execution Time: {0}ms", allTiming.ElapsedMilliseconds), 0, 10);
                                ControlEventCallback(null, eArgs);
                                
                                
                                // May be best to cancel this way since we are using a console application
                                Command.Mode = "HANDLED";
                                break;
                            case "LANGUAGE":
                                if (ArgList.Length > (i + 1))
                                {
                                    // Each switch that takes a value reads it with ++i, which
                                    // consumes the next argument so the loop does not parse it as
                                    // a switch.
                                    languageCode = ArgList[++i];
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                break;
                            case "KEY":
                                if (ArgList.Length > (i + 1))
                                {
                                    Command.InitializationKey = ArgList[++i];
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                break;
                            case "LAUNCH":
                                Command.AutoLaunch = true;
                                Command.AutoLaunchOverride = true;
                                break;
                            case "TARGET":
                                if (ArgList.Length > (i + 1))
                                {
                                    string testPath = ArgList[++i];
                                    // A target of 17 characters or fewer is consumed but ignored,
                                    // and the default under Program Files stays. For example,
                                    // "C:\Short\Path" has 13 characters and is dropped.
                                    if (testPath.Length > 17)
                                    {
                                        Command.InstallationTarget = ArgList[i];
                                    }
                                    // --TARGET selects INSTALL only when no mode has been chosen
                                    // yet, so "--UPGRADE --TARGET path" stays in UPGRADE. The
                                    // short form -T never changes the mode.
                                    if (Command.Mode == "NONE")
                                    {
                                        Command.Mode = "INSTALL";
                                    }
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                break;
                            case "SHUTDOWN":
                                shutdownProducts = true;
                                break;
                            case "DEBUG":
                                Command.DebugMode = true;
                                break;
                            case "LOG":
                                // This sets the instance Log flag, which is given to the setup
                                // window. Writing to the file depends on LoggingEnabled and
                                // LogFile.
                                this.Log = true;
                                if (ArgList.Length > (i + 1))
                                {
                                    Command.LogFile = ArgList[++i];
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                break;
                            case "GUI":
                                GUI = true;
                                break;
                            case "UNINSTALLP360":
                                UNINSTALLP360 = true;
                                break;
                            // Mode triggers
                            case "AUDIT":
                            case "INSTALL":
                            case "UPGRADE":
                            case "UNINSTALL":
                                // The mode name is the switch text itself, uppercased, so
                                // "--audit" gives AUDIT.
                                Command.Mode = ArgList[i].Substring(2).ToUpper();
                                break;
                            case "AUDITPATH":
                            case "AUDITREG":
                                Command.Mode = ArgList[i].Substring(2).ToUpper();
                                // AUDITPATH and AUDITREG also require a following argument, which
                                // is stored uppercased in Arg.
                                if (ArgList.Length > (i + 1))
                                {
                                    Arg = ArgList[++i].ToUpper();
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                break;
                        }
                    }
                    // Otherwise, it uses a single dash
                    else if (ArgList[i].Length == 2)
                    {
                        switch (ArgList[i].Substring(1).ToUpper())
                        {
                            case "G":
                                GUI = true;
                                break;
                            case "A":
                                Command.Mode = "AUDIT";
                                break;
                            case "K":
                                if (ArgList.Length > (i + 1))
                                {
                                    Command.InitializationKey = ArgList[++i];
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                break;
                            case "R":
                                Command.AutoLaunch = true;
                                Command.AutoLaunchOverride = true;
                                break;
                            case "I":
                                Command.Mode = "INSTALL";
                                break;
                            case "U":
                                Command.Mode = "UPGRADE";
                                break;
                            case "X":
                                Command.Mode = "UNINSTALL";
                                break;
                            case "D":
                                Command.DebugMode = true;
                                break;
                            case "L":
                                if (ArgList.Length > (i + 1))
                                {
                                    Command.LogFile = ArgList[++i];
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                break;
                            case "S":
                                shutdownProducts = true;
                                break;
                            case "T":
                                if (ArgList.Length > (i + 1))
                                {
                                    string testPath = ArgList[++i];
                                    if (testPath.Length > 17)
                                    {
                                        Command.InstallationTarget = ArgList[i];
                                    }
                                }
                                else
                                {
                                    printHelp = true;
                                }
                                break;
                            case "N":
                                {
                                    noReboot = true;
                                    break;
                                }
                            // Unknown single-letter switches are ignored and set no help flag.
                            default:
                                break;

                        }
                    }
                }
                // This is checked after each argument, so a switch with a missing value stops
                // parsing at once. It also clears Mode, so Process does nothing.
                if (printHelp)
                {
                    this.Log = false;
                    Command.Mode = "NONE";
                    cleanup.PrintHelp(originalArgs);
                    return;
                }

            }
            // With no mode chosen, help is printed but the constructor still returns normally.
            // Process then returns 0 without acting.
            if (Mode == "NONE")
            {
                cleanup.PrintHelp(originalArgs);
            }

        }

        /// <summary>
        /// Returns 1 only when the setup window was opened. Every other path returns 0, including
        /// refusals, completed silent operations and modes that are not handled.
        /// </summary>
        public int Process()
        {
            string PreviousVersion = "";
            string ConflictingProduct = null;


            // Product ID
            if (EIPI.Length > 0)
            {
                // The IDs reach Brand only if the matching slash arguments were given. Empty
                // strings leave Brand as it was.
                Brand.ProductID = EIPI;
            }

            // Ecomm ID
            if (EIECI.Length > 0)
            {
                Brand.EcommID = EIECI;
            }

            switch (Mode)
            {
                case "AUDIT":
                case "AUDITPATH":
                case "AUDITREG":
                case "INSTALL":
                case "UNINSTALL":
                case "UPGRADE":
                    {
                        Control cleanup = new Control();
                        cleanup.ControlEvent += (sender, e) => ControlEventCallback(sender, e);
                        BootstrapPlugin cleanupPlugin = new BootstrapPlugin("Cleanup");
                        // shutdownProducts, set by --SHUTDOWN or -S, is passed to the plugin's
                        // audit along with the request for the list of installed products.
                        var installedProducts = cleanupPlugin.invoke_Cleanup_auditSystem(shutdownProducts);
                        if (installedProducts.Count == 0) 
                        {
                            if (Mode == "AUDIT")
                            {
                                Console.WriteLine();
                                Console.WriteLine(string.Format("No Supported Products Were Detected On This System"));
                            }

                        }
                        else
                        {
                            
                            // Scans every detected product. ConflictingProduct ends up holding the
                            // last name that contains "SCU" or "SM". The match is case-sensitive.
                            foreach (Product product in installedProducts)
                            {
                                if (Mode == "AUDIT")
                                {
                                    Console.WriteLine(string.Format("Detected Installation: {0} v{1}", product.Name, product.Version.ToString()));
                                    Console.WriteLine(string.Format("Registry XML:\n{0}", product.RegistryXML));
                                }
                                if (product.Name.Contains("SCU") || product.Name.Contains("SM"))
                                {
                                    ConflictingProduct = product.Name;
                                }
                                if (product.Name.Contains("Selsarex Utilities Premium"))
                                {
                                    SOLLATIAInstalled = true;
                                    PreviousVersion = product.Version.ToString();
                                    // A detected version ending in "9999" never counts as this
                                    // version, even if it would otherwise equal Version.SOLLATIA.
                                    if (!PreviousVersion.EndsWith("9999") && product.Version.ToString() == Version.SOLLATIA)
                                    {
                                        ThisSOLLATIAInstalled = true;
                                    }
                                }
                                // Once the product has been seen, this product and every later one
                                // in the list with a non-null install location replaces
                                // InstallationTarget. The last such location is kept, and it is
                                // the path used for launching afterwards.
                                if (SOLLATIAInstalled && product.InstallLocation != null)
                                {
                                    InstallationTarget = product.InstallLocation;
                                }
                            }
                        }
                        if (Mode == "AUDITPATH")
                        {
                            cleanup.Audit(Arg);
                            Console.WriteLine();
                        }
                        if (Mode == "AUDITREG")
                        {
                            Console.WriteLine(CleanupControl.AuditRegistryKey(Arg));
                        }
                        // The plugin is unloaded after the audit output and before any install
                        // work begins.
                        cleanupPlugin.Unload();

                        // All three flags equal SOLLATIAInstalled; only upgradeAvailable depends on the
                        // exact version match.
                        bool upgradeAvailable = ThisSOLLATIAInstalled;
                        bool upgradePossible = SOLLATIAInstalled;
                        bool uninstallPossible = SOLLATIAInstalled;
                        bool installNotPossible = SOLLATIAInstalled;

                        // In GUI mode, each refusal records an event, shows a message box, clears
                        // Mode and returns 0 before any window is built. AUDIT modes with GUI go
                        // straight to InitializeGUI without these checks.
                        if (GUI)
                        {
                            switch (Mode)
                            {
                                case "UPGRADE":
                                    if (upgradeAvailable)
                                    {
                                        Command.RecordTelemetryEvent("CANCELLEDUPGRADE", "Upgrade Cannot Proceed, This Version Of The Application Is Already Installed");
                                        System.Windows.MessageBox.Show("Upgrade Cannot Proceed, This Version Of The Application Is Already Installed");
                                        this.Log = false;
                                        Command.Mode = "NONE";
                                        return 0;
                                    }
                                    // An upgrade in GUI mode needs the product installed in a
                                    // version other than this one.
                                    if (!uninstallPossible)
                                    {
                                        Command.RecordTelemetryEvent("CANCELLEDUPGRADE", "Upgrade Cannot Proceed, Application Is Not Installed");
                                        System.Windows.MessageBox.Show("Upgrade Cannot Proceed, Application Is Not Installed");
                                        this.Log = false;
                                        Command.Mode = "NONE";
                                        return 0;
                                    }
                                    break;
                                case "UNINSTALL":
                                    
                                    if (!uninstallPossible)
                                    {
                                        Command.RecordTelemetryEvent("CANCELLEDUNINSTALL", "Uninstall Cannot Proceed, Application Is Not Installed");
                                        System.Windows.MessageBox.Show("Uninstall Cannot Proceed, Application Is Not Installed");
                                        this.Log = false;
                                        Command.Mode = "NONE";
                                        return 0;
                                    }
                                    break;
                                case "INSTALL":
                                    // For an install, a conflicting product is checked before the
                                    // installed-version checks. Any installed copy, matching or
                                    // not, blocks the install.
                                    if (ConflictingProduct != null)
                                    {
                                        Command.RecordTelemetryEvent("CANCELLEDINSTALL", string.Format("Install Cannot Proceed, {0} Is Installed", ConflictingProduct));
                                        System.Windows.MessageBox.Show(string.Format("Install Cannot Proceed, {0} Is Installed", ConflictingProduct));
                                        this.Log = false;
                                        Command.Mode = "NONE";
                                        return 0;
                                    }

                                    if (upgradeAvailable)
                                    {
                                        Command.RecordTelemetryEvent("CANCELLEDINSTALL", "Install Cannot Proceed, This Version Of The Application Is Already Installed");
                                        System.Windows.MessageBox.Show("Install Cannot Proceed, This Version Of The Application Is Already Installed");
                                        this.Log = false;
                                        Command.Mode = "NONE";
                                        return 0;
                                    }
                                    if (upgradePossible)
                                    {
                                        Command.RecordTelemetryEvent("CANCELLEDINSTALL", "Install Cannot Proceed, Application Is Already Installed");
                                        System.Windows.MessageBox.Show("Install Cannot Proceed, Application Is Already Installed");
                                        this.Log = false;
                                        Command.Mode = "NONE";
                                        return 0;
                                    }
                                    break;
                            }

                            InitializeGUI(Mode);
                            return 1;
                        }
                        // Silent runs never auto-launch unless --LAUNCH or -R set
                        // AutoLaunchOverride.
                        if (!Command.AutoLaunchOverride)
                        {
                            Command.AutoLaunch = false;
                        }
                        // Silent install runs only when the product is not detected. The conflict
                        // check here still shows a message box, even on this silent path.
                        if (Mode == "INSTALL")
                        {
                            if (ConflictingProduct != null)
                            {
                                Command.RecordTelemetryEvent("CANCELLEDINSTALL", string.Format("Install Cannot Proceed, {0} Is Installed", ConflictingProduct));
                                System.Windows.MessageBox.Show(string.Format("Install Cannot Proceed, {0} Is Installed", ConflictingProduct));
                                this.Log = false;
                                Command.Mode = "NONE";
                                return 0;
                            }
                            if (!installNotPossible)
                            {
                                cleanup.Install(false, Command.InstallationTarget);
                                if (Command.AutoLaunch)
                                {
                                    // Starts the installed executable in InstallationTarget. It
                                    // then waits one second before calling SetForegroundWindow on
                                    // the new process.
                                    System.Diagnostics.Process p = cleanup.InstallTools.ExecuteProcess(Path.Combine(Command.InstallationTarget, "sollatia.exe"), String.Empty, false, 8, ProcessWindowStyle.Hidden);
                                    System.Threading.Thread.Sleep(1000);
                                    cleanup.InstallTools.SetForegroundWindow(p);
                                }
                                Command.RecordTelemetryEvent("INSTALL", "Silent Install Complete");
                            }
                            else
                            {
                                Command.RecordTelemetryEvent("CANCELLEDINSTALL", "INSTALL Cannot Proceed, Application Is Already Installed");
                                Console.WriteLine(string.Format("INSTALL Cannot Proceed, Application Is Already Installed"));
                            }
                        }
                        // UNINSTALL is run without checking whether the product was detected.
                        if (Command.Mode == "UNINSTALL")
                        {
                            cleanup.Uninstall();
                            Command.RecordTelemetryEvent("UNINSTALL", "Silent Uninstall Complete");
                        }
                        if (Command.Mode == "UPGRADE")
                        {
                            // Silent upgrade needs only that the product is detected. Unlike the
                            // GUI path, it does not refuse when the same version is installed.
                            // PreviousVersion holds the last detected version string.
                            if (uninstallPossible)
                            {
                                cleanup.Upgrade();
                                if (Command.AutoLaunch)
                                {
                                    System.Diagnostics.Process p = cleanup.InstallTools.ExecuteProcess(Path.Combine(Command.InstallationTarget, "sollatia.exe"), String.Empty, false, 8, ProcessWindowStyle.Hidden);
                                    System.Threading.Thread.Sleep(1000);
                                    cleanup.InstallTools.SetForegroundWindow(p);
                                }
                                Command.RecordTelemetryEvent("UPGRADE", "Silent Upgrade Complete", PreviousVersion);
                            }
                            else
                            {
                                Command.RecordTelemetryEvent("CANCELLEDUPGRADE", "UPGRADE Cannot Continue, Application Is Not Installed");
                                Console.WriteLine(string.Format("UPGRADE Cannot Continue, Application Is Not Installed"));
                            }
                        }


                        break;
                    }

            }
            return 0;
        }

        /// <summary>
        /// Routes every Control progress event to the log file. Only the event text is kept.
        /// </summary>
        private void ControlEventCallback(object sender, Control.ControlEventArgs e)
        {
            AppendToLog(e.Text);
        }

        /// <summary>
        /// An unnamed Mutex, so it serializes log writes among threads of this process only.
        /// </summary>
        private static Mutex logReadyMutex = new Mutex();
        /// <summary>
        /// Creates the log directory and a two-line header if they are missing, then appends one
        /// line such as "[time]: text". Any exception inside the outer try is swallowed, so a
        /// failed write never reaches the caller. The mutex is released after the catch in every
        /// case.
        /// </summary>
        public static void AppendToLog(string text)
        {
            logReadyMutex.WaitOne();
            try
            {
                if (Command.LoggingEnabled && Command.LogFile != null)
                {
                    string logDir = Path.GetDirectoryName(Command.LogFile);
                        
                    // A bare file name gives an empty directory name, so no directory is created
                    // and the file is written in the current directory.
                    if (logDir.Length > 0 && !Directory.Exists(logDir))
                    {
                        Directory.CreateDirectory(logDir);
                    }
                    
                    if (!File.Exists(Command.LogFile))
                    {
                        using (StreamWriter w = File.CreateText(Command.LogFile))
                        {
                            w.WriteLine("Bootstrap LogFile");
                            w.WriteLine("-----------------");
                        }
                    }

                    // File.AppendText is called on every line, so each call reopens and closes the
                    // file rather than holding it open.
                    using (StreamWriter w2 = File.AppendText(Command.LogFile))
                    {
                        try
                        {
                            w2.WriteLine(string.Format("[{0}]: {1}", System.DateTime.Now.ToString(), text));
                            w2.Flush();

                        }
                        catch
                        {
                            w2.Flush();
                            w2.Close();
                        }
                    }
                }
            }
            catch { }
            logReadyMutex.ReleaseMutex();
        }

        public static void RecordTelemetryEvent(string telemetryType, string message = "", string previousVersion = "", bool ChromeOffered = false, bool ChromeAccepted = false)
        {
        }

        /// <summary>
        /// Set by slash arguments, --GUI or -G. Process reads it to choose between the setup window
        /// and the silent paths.
        /// </summary>
        public bool GUI;
        /// <summary>
        /// Builds the setup window in a fixed order: brand with the Log flag and LogFile, then
        /// locale, then plugins, then the UNINSTALLP360 flag. Only after that is the starting
        /// screen chosen from Mode. Any other mode, such as AUDIT, shows the window without
        /// choosing a screen.
        /// </summary>
        private void InitializeGUI(string _mode = null)
        {
            if (_mode != null)
            {
                Command.Mode = _mode;
            }
            MainWindow_SOLLATIA SOLLATIA = new MainWindow_SOLLATIA();
            SOLLATIA.InitializeBrand(this.Log, Command.LogFile, null);
            SOLLATIA.InitializeLocale();
            SOLLATIA.Activate_Plugins(false);
            SOLLATIA.UNINSTALLP360 = UNINSTALLP360;

            switch (Command.Mode)
            {
                case "INSTALL":
                    // The install screen shows the current target in the folder box before the
                    // language selection screen opens.
                    SOLLATIA.BrowseFolderTextBlock.Text = Command.InstallationTarget;
                    SOLLATIA.InitializeLanguageSelectScreen(Command.Mode);
                    break;
                case "UPGRADE":
                    SOLLATIA.InitializeioloDefaultGUI();
                    SOLLATIA.InitializeTalneniaUpgradeScreen1(null, null);
                    break;
                case "UNINSTALL":
                    SOLLATIA.InitializeioloDefaultGUI();
                    SOLLATIA.InitializeTalneniaUninstallScreen1(null, null);
                    break;
            }
            SOLLATIA.Show();
        }
    }
}
