using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using talnenia.SDKModels;
using talnenia.Controller;
using talnenia.Common;
using System.IO;
using talnenia.Controller.SQLite;
using talnenia.Resources;
using talnenia.Infrastructure.Utils;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.Resources.Resources;


namespace SystemMechanic
{
	/// <summary>
	/// Startup sequencing for the app: single-instance check, argument handling, reboot gating and
	/// framework initialization. Every early stop goes through Environment.Exit(0), so callers
	/// never see a failure code.
	/// </summary>
	public static class AppUtils
	{
		/// <summary>
		/// Simple application start.
		/// Restore the App window, if the App is running already.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AppStart()
		{
			// A second launch never runs alongside the first; it only restores the first window
			// and exits with code 0.
			if (Phoenix360.Shared.SharedHelper.IsAppRunning(talnenia.Common.CommonConstants.ApplicationGuid))
			{
				// Find the App process
				Process[] runningInstances = Process.GetProcessesByName(SMCommon.SMConstants.RunningInstanceName).Where(p => p.Id != Process.GetCurrentProcess().Id).ToArray();
				// The process may have exited between the running check and this lookup, so an
				// empty array is possible and the window restore is skipped.
				if (runningInstances.Length > 0)
				{
					// 9 = restore the window
					NativeMethods.ShowWindow(runningInstances[0].MainWindowHandle, 9u);
				}
				// Exits even when no process was found, so a stale running check still ends this
				// launch.
				Environment.Exit(0);
			}
		}


		/// <summary>
		/// Validate the startup arguments.
		/// </summary>
		/// <param name="e"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ValidateArgs(StartupEventArgs e)
		{
			// Read before any argument handling so both the console path and the window path can
			// act on it.
			bool isRebootRequired = MessageIfRebootRequired();

			AppProperties.Instance.SetApplicationInfo(AppDomain.CurrentDomain.FriendlyName);
			talnenia.Controller.Controller.ExternalLogger = Logging.ExternalLog;
			talnenia.Controller.Controller.ExternalExceptionLogger = Logging.ExternalExceptionLog;
			// Both flags are reset to false on every call, so a previous value never carries over.
			talnenia.Controller.Controller.IsDebugLog = false;
			talnenia.Controller.Controller.IsMacAddress = false;

			if (e.Args.Length > 0)
			{
				foreach (String command in e.Args)
				{
					// The MAC address flag is matched at any position in the arguments, while the
					// debug flag is only honoured as the first argument.
					if (command.Equals(StartupCommands.MacAddressCommand, StringComparison.CurrentCultureIgnoreCase))
					{
						talnenia.Controller.Controller.IsMacAddress = true;
						break;
					}
				}

				if (e.Args[0].Equals(StartupCommands.DebugCommand, StringComparison.CurrentCultureIgnoreCase))
				{
					talnenia.Controller.Controller.IsDebugLog = true;
				}
			}

			// Any argument at all selects console mode; the reboot and update checks then print to
			// the console instead of showing a message box.
			if (e.Args.Length > 0)
			{
				if (isRebootRequired)
				{
					Console.WriteLine(Resources.Reboot_required_message);
					Environment.Exit(0);
				}

				if (CommonUtil.IsWindowsUpdating())
				{
					Console.WriteLine(Resources.WindowsUpdatedReboot_required_message);
					Environment.Exit(0);
				}

				// Called without entitlement, unlike the window path, so entitlement state comes
				// only from whatever Initialize sets up.
				Initialize();

				// Check if it is the ActiveCare command
				if (e.Args[0].Equals(StartupCommands.ActiveCareCommand, StringComparison.CurrentCultureIgnoreCase))
				{
					// if there is no screensaver running, enabled it
					if (!CommonUtil.IsScreenSaverRunning())
					{
						Controller.IsActiveCare = true;
					}
					else
					{
						// A running screensaver ends the ActiveCare launch at once with no further
						// work.
						Environment.Exit(0);
					}
				}
				else if (EntitlementController.ActiveCare)
				{
					// Auto analyze or repair runs only when ActiveCare is entitled; otherwise
					// these arguments fall through to the checks below.
					bool isAutoStart = e.Args[0].Equals(StartupCommands.AutoAnalyzeCommand, StringComparison.CurrentCultureIgnoreCase)
							|| e.Args[0].Equals(StartupCommands.AutoRepairCommand, StringComparison.CurrentCultureIgnoreCase);

					if (isAutoStart)
					{
						// perform Analyze or Repair
						CommandLineApp App = new CommandLineApp(e);
						// The command line run finishes inside the constructor, so the app exits
						// here without ever showing a window.
						Environment.Exit(0);
					}
				}

				// The debug and MAC address modes skip the expiry and serial check, so they keep
				// running on an expired or invalid licence.
				if (!Controller.IsMacAddress && !Controller.IsDebugLog)
				{
					if (EntitlementController.IsServiceExpired || !EntitlementController.IsSNValid)
					{
						Environment.Exit(0);
					}
				}
			}
			else if (isRebootRequired)
			{
				// Shows a message box and exits, so Initialize is never reached on this path.
				DisplayRebootRequiredMessage();
			}
			else
			{
				// Since there is only 1 transaction our policy is to get entitlement upon startup of the app
				Initialize(getEntitlement: true);
			}
		}


		/// <summary>
		/// Check if the pending update status registry value is set.
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool MessageIfRebootRequired()
		{
			// Reads the value from the 32-bit registry view of HKLM, so on 64-bit Windows it lands
			// under the redirected node.
			string CompanyRegPath = MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(0) + TalneniaFolderPaths.CompanyNameFolder;
			string PendingKey = CompanyRegPath + MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(22);
			int dUpdtStatus = 0;

			try
			{
				// Product folder
				using (RegistryKey rootKeyURL = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					// Opened writable, so a caller without write access to HKLM throws here; the
					// empty catch then reports no pending reboot.
					using (RegistryKey subKeyURL = rootKeyURL.OpenSubKey(PendingKey, true))
					{
						// A missing key, a missing value or a non-numeric value leaves the status
						// at 0, which means no reboot is pending.
						int.TryParse(subKeyURL?.GetValue(MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(66))?.ToString(), out dUpdtStatus);
					}
				}
			}
			catch { }

			// Any positive value counts as pending; zero or negative values do not.
			return dUpdtStatus > 0;
		}


		/// <summary>
		/// Cannot proceed any further. Display the message and then
		/// close the app.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void DisplayRebootRequiredMessage()
		{
			string format = Resources.Reboot_required_message;
			string header = Resources.Reboot_required_header;
			string message = String.Format(format, AppProperties.ApplicationName);
			string caption = header;

			// Cannot proceed any further. Display the message and then close the app.
			MessageBoxResult result;
			result = System.Windows.MessageBox.Show(message, caption, MessageBoxButton.OK);
			Environment.Exit(0);
		}


		/// <summary>
		/// Ops! Looks like we made a mistake somewhere.
		/// </summary>
		/// <param name="ex"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void HandleException(Exception ex, string message, string exceptionClass)
		{
			try
			{
				Logging.Log(message, ex, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High, false);
			}
			catch (Exception)
			{
				// We may have run out of disk space.
				// All we can write here is the message.
				string fullName = Path.Combine(AppProperties.Instance.AppDataFolder, MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(82));
				// Each entry is appended with a fixed prefix before the message and again before
				// the exception text, so repeated failures accumulate in one file.
				File.AppendAllText(fullName, MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(122) + message);

				if (ex != null)
					File.AppendAllText(fullName, MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(122) + ex.ToString());

				try
				{
					// Bug report failures are swallowed so exception handling itself never throws.
					ProductBugReport.CreateBugReport(ex, message, exceptionClass, false);
				}
				catch { }
			}

			// App continues despite the exception.
		}

		/// <summary>
		/// Initialize the framework.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Initialize(bool getEntitlement = false)
		{
			Controller controller = Controller.Instance;
			LoggerAdapter logger = new LoggerAdapter();
			// The logger is installed before the try block so failures inside it can still be
			// logged.
			Logging.Logger = logger;

			try
			{
				AppDBController appDBController = AppDBController.Instance;
				UserDBController userDBController = UserDBController.Instance;

				ResourceUtil.UpdateBytesStringResource();
				// if the product version changed then reinsert default values to Database
				string currentversionInfo = InfrastructureUtils.GetCurrentProductVersion();
				string versionInfo = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.ProductVersion);

				// Covers both a first run with no stored version and an upgrade; either one resets
				// the stored defaults and recreates the app data files.
				if ((!String.IsNullOrEmpty(versionInfo) && !versionInfo.Equals(currentversionInfo)) || (string.IsNullOrEmpty(versionInfo)))
				{
					UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.ProductVersion, currentversionInfo, true);
					UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, UserDataTableColumns.SSShowProgrsssDuringAVUpdatesIsChecked, bool.FalseString, true);
					UserDBController.Instance.RecreateAppDataFiles();
				}

				// instantiate entitlement controller to get machine info
				EntitlementController entitlementController = EntitlementController.Instance;
				// Any exception from here on is only logged at low priority, so startup continues
				// partly initialized.
				controller.Initialize(AppDomain.CurrentDomain.FriendlyName, getEntitlement);

				// Verify Automatic Tasks and set if not exist.
				InfrastructureUtils.VerifyScheduledTasks();

			} catch (Exception ex) {
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.Low, true);
			}

		}
	}
}

namespace SystemMechanic
{
	/// <summary>
	/// Encapsulate commands so that
	/// consuming classes need not worry about hardcoded literals
	/// </summary>
	internal static class StartupCommands
	{
		public static string AutoAnalyzeCommand;
		public static string AutoRepairCommand;
		public static string ActiveCareCommand;
		public static string DebugCommand;
		public static string MacAddressCommand;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static StartupCommands()
		{
			// Must run before the fields below are read; their values come only from this static
			// constructor.
			AFADBNNFGIEMJAKJOKMJKAPFINHAKFPMJDMH.GILDHMPEPAMPHDJCMAAJNJHADJEFCPMEHEPD.KBMBIBKMIJCIJLACGEACOJHGBNAMMOOCPIJP();
			AutoAnalyzeCommand = MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(154);
			AutoRepairCommand = MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(174);
			ActiveCareCommand = MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(192);
			DebugCommand = MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(218);
			MacAddressCommand = MGKBCNCGJBMBMCNDCPFDAIBGIANPOKNBJNPP.PMGHKJMFFJJOGAGDICELDLBMPBALANDDKCGB.jaF3pdf1Vb(240);
		}
	}
}
