/*
 * Reads and changes the state of the secure-deletion shell feature through the incinerator model
 * taken from SDKModel.Tools. Both status checks fetch a fresh status and return false on a null
 * result, a missing value or any exception, so a failure reads as not installed or disabled.
 * SetIncinEnabled builds on IsIncinInstalled: it re-registers a missing component with regsvr32,
 * checks again, and only then switches the feature and refreshes the shell through the Shell32
 * calls. Every method logs its exceptions instead of throwing them.
 */
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Logging;
using SMCommon;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using talnenia.Common;
using talnenia.Controller;

namespace SM.Tools
{
	public static class ToolIncinerator
	{
		private const int SHCNE_ASSOCCHANGED = 0x8000000;
		private const int SHCNF_FLUSH = 4096; // 0x00001000
		/// <summary>
		/// Shared by all methods, and every use is preceded by a fresh lookup in SDKModel.Tools.
		/// </summary>
		private static IncineratorModel ToolModel;

		/// <summary>The folder the incinerator keeps what it is given, in the suite's data folder.</summary>
		private static readonly string INCINERATOR_FOLDER_PATH = System.IO.Path.Combine(TalneniaFolderPaths.AppDataFolder, "Incinerator");

		public static bool IsIncinInstalled()
		{
			try
			{
				ToolModel = (IncineratorModel)SDKModel.Tools[ToolEnum.Incinerator];

				IncineratorResultModel model = ToolModel.GetStatus();
				if (model != null && model.IsInstalled.HasValue)
					return model.IsInstalled.Value;

				return false;
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
				return false;
			}
		}

		public static bool IsIncinEnabled()
		{
			bool toReturn = false;
			try
			{
				ToolModel = (IncineratorModel)SDKModel.Tools[ToolEnum.Incinerator];

				IncineratorResultModel model = ToolModel.GetStatus();
				if (model != null && model.IsEnabled.HasValue)
					toReturn = model.IsEnabled.Value;
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
			}
			return toReturn;
		}

		/// <summary>
		/// Sets whether the Incinerator is enabled or disabled.
		/// </summary>
		/// <param name="value"></param>
		public static void SetIncinEnabled(bool value)
		{
			// For example, if value is true and the second check finds the component installed, a
			// report is filed; if value is false, no report is ever filed.
			bool showBugreport = value;  //we only send a bugreport if the user is enabling incin
			try
			{
				if (!IsIncinInstalled())
				{
					Logging.Log("Incinerator is not installed.", Category.Info, Priority.Low);
					CommonUtil.ExecuteProcess(SMConstants.RegSvr32Exe, SMConstants.RegisterIncinerator, true, 5);
				}

				//check again if it's installed
				if (!IsIncinInstalled())
				{
					showBugreport = false;  //if this happened, it is already being fixed in APC so no need to send another bugreport
				}
				else
				{
					// The switch is applied only after the second check confirms the install, and
					// the shell is refreshed afterwards so the change shows up.
					ToolModel = (IncineratorModel)SDKModel.Tools[ToolEnum.Incinerator];
					ToolModel.EnableIncinerator(value);
					RefreshDesktop();
				}

				if (showBugreport)
				{
					ProductBugReport.CreateBugReport(new Exception("Incinerator is installed."), "Incinerator is installed.", "SetIncineratorStatus", true);
				}
			}
			catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
			}
		}

		[DllImport("Shell32.dll")]
		private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

		[DllImport("Shell32.dll")]
		private static extern int SHFlushSFCache();

		public static void RefreshDesktop()
		{
			// Flushes the shell folder cache, then sends an association-change notice; SHCNF_FLUSH
			// makes the call wait until the notice is handled.
			SHFlushSFCache();
			SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);//SHCNE_ASSOCCHANGED
		}

		public static void OpenIncineratorFolder()
		{
            try
            {
                RefreshDesktop();
                // Shell execution lets the system open the path with its default handler; a
                // failure is logged, not thrown.
                ProcessStartInfo startInfo = new ProcessStartInfo(INCINERATOR_FOLDER_PATH);
                startInfo.UseShellExecute = true;
                Process.Start(startInfo);
            }
            catch (Exception ex)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
			}
		}
		private static class Constants
		{
			public static string iolosuiteName;
			public static string safekeyName;

			static Constants()
			{
				iolosuiteName = "\\iolosuite\\";
				safekeyName = "SafeKeyClient\\";
			}
		}
	}
}
