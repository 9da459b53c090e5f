/*
 * Finds enabled antivirus and antispyware products through the SDK's security-info tool. It
 * records the conflicting ones in shared static properties and switches the real-time protection
 * user setting off when any are found. AntivirusInfoAnalyze runs the check on a worker thread,
 * which resets the shared flags, lets GetConflictingAntiViruses build the name list and then lets
 * IsAnySpywareEnabled append to it, so that order must hold. VerifyScheduledTasks creates,
 * refreshes or deletes the paid-feature scheduled tasks from entitlement flags and stored user
 * settings, and SetActiveCareTaskScheduledSettings edits the ActiveCare task's idle trigger and
 * power options. The remaining helpers report the product version, log failed navigation and start
 * installers for companion products that are missing.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Win32.TaskScheduler;
using EDPENTCRS = talnenia.EntitlementDefinitions.Entitlements.EntitlementCRSType;
using EDPENT = talnenia.EntitlementDefinitions.Entitlements.EntitlementType;
using EDPFEAT = talnenia.EntitlementDefinitions.Entitlements.EntitlementFeatureType;
using System.IO;
using System.Diagnostics;
using System.Reflection;

namespace talnenia.Infrastructure
{
   /// <summary>
   /// All state here is static and shared by every caller, so one analysis run overwrites the
   /// results of the previous one.
   /// </summary>
   public static class InfrastructureUtils
   {
      /// <summary>
      /// Cached results of the last install check; when the check throws, the previous value is
      /// returned unchanged, which is false until a check succeeds.
      /// </summary>
      private static bool IsPGInstalled;
      private static bool IsMKInstalled;

      /// <summary>
      /// IsAntiVirusFound is not set here and starts at the bool default of false.
      /// </summary>
      static InfrastructureUtils()
      {
         MultipleAVsFound = false;
         ListOfConflictingAVs = string.Empty;
      }

      /// <summary>
      /// Set only for enabled products outside the suite that count as conflicting; Windows
      /// Defender counts only on Windows 7.
      /// </summary>
      public static bool MultipleAVsFound { get; set; }

      /// <summary>
      /// Also set for an enabled Windows Defender on any Windows version, so it can be true while
      /// MultipleAVsFound is false.
      /// </summary>
      public static bool IsAntiVirusFound { get; set; }

      /// <summary>
      /// Semicolon-separated display names, for example "A;B" from the antivirus list, extended to
      /// "A;B;C" by the spyware pass.
      /// </summary>
      public static string ListOfConflictingAVs { get; set; }
      /// <summary>
      /// We do check in the SMFamily. This is for the first time launch of SS. We need to check whether
      /// any of the AV's enabled on the cust machine is conflicting with SS
      /// If yes, we need to display a message and set the RealTimeProtection flag to false
      /// </summary>
      public static async Task<string> AntivirusInfoAnalyze()
      {
         // Stays empty if the worker throws; the worker catches its own errors as well, so callers
         // get an empty string rather than an exception.
         string strConflicAV = "";

         try
         {
            strConflicAV = await System.Threading.Tasks.Task.Run(() => AntivirusInfoAnalyzeThread());
         }
         catch (Exception ex)
         {
            Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low);
         }
         return strConflicAV;
      }

      private static string AntivirusInfoAnalyzeThread()
      {
         string conflicAV = "";

         try
         {
            // The tool is called through dynamic, so PerformAction is bound at run time and a
            // binding failure lands in the catch below.
            object avProtectionTool = SDKModel.Tools[ToolEnum.AntivirusScanInformationTool];
            SecurityInfoToolResult retVal = ((dynamic)avProtectionTool).PerformAction(ActionEnum.None, "", false);
            // Reset before each run so flags and names from an earlier analysis do not carry over.
            MultipleAVsFound = false;
            IsAntiVirusFound = false;
            ListOfConflictingAVs = "";

            // Must run before IsAnySpywareEnabled, because the spyware pass appends to the list
            // this call starts.
            conflicAV = GetConflictingAntiViruses(retVal.AVList);

            if (!string.IsNullOrEmpty(conflicAV))
            {
               ListOfConflictingAVs = conflicAV;
            }
            // The return value is not used; the pass works only through the shared properties.
            IsAnySpywareEnabled(retVal.ASList);

            if (MultipleAVsFound)
            {
               // Stored as the string "False", since the settings table holds text values.
               UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable,
                  UserDataTableColumns.SSEnableRealTimeProtectionIsChecked, bool.FalseString);
            }
         }
         catch (Exception ex)
         {
            Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium);
         }
         return conflicAV;
      }

      /// <summary>
      /// Example on Windows 10 with enabled items "A", "B" and "Windows Defender": returns "A;B",
      /// sets MultipleAVsFound, and Defender sets only IsAntiVirusFound.
      /// </summary>
      private static string GetConflictingAntiViruses(AntivirusItemList avList)
      {
         string displayName = "";
         // A null or empty list returns an empty string and leaves the flags as the caller reset
         // them.
         if (avList == null || avList.Count <= 0)
         {
            return displayName;
         }

         // Starts empty so the first name gets no leading separator; it becomes ";" after the
         // first name is added.
         string semiColon = "";

         try
         {
            foreach (FirewallItem item in avList)
            {
               // Disabled items and items whose display name contains the suite's own name are
               // skipped.
               if (item.State == SecurityProductState.On && !item.DisplayName.Contains("talnenia"))
               {
                  // On Windows 7 every enabled outside product conflicts, Windows Defender
                  // included.
                  if (CommonUtil.IsWindows7())
                  {
                     MultipleAVsFound = true;
                     IsAntiVirusFound = true;
                     displayName += semiColon + item.DisplayName;
                     semiColon = ";";
                  }
                  else if (!item.DisplayName.Contains("Windows Defender"))
                  {
                     MultipleAVsFound = true;
                     IsAntiVirusFound = true;
                     displayName += semiColon + item.DisplayName;
                     semiColon = ";";
                  }
                  else if (item.DisplayName.Contains("Windows Defender"))
                  {
                     // On later Windows, Defender is noted as present but not listed as
                     // conflicting.
                     IsAntiVirusFound = true;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium);
         }
         return displayName;
      }

      /// <summary>
      /// Returns true once a conflicting enabled antispyware product is found; a null or empty list
      /// returns false.
      /// </summary>
      private static bool IsAnySpywareEnabled(AntiSpywareItemList asList)
      {
         bool foundAV = false;
         if (asList == null || asList.Count <= 0)
         {
            return foundAV;
         }

         // Starts as ";" because names are appended to a list the antivirus pass may already have
         // filled.
         string semiColon = ";";

         try
         {
            foreach (FirewallItem item in asList)
            {
               // Items with no Enabled value are treated as not enabled.
               if (item.Enabled.HasValue)
               {
                  if (item.Enabled.HasValue && item.Enabled.Value)
                  {
                     if (item.Enabled.Value && !item.DisplayName.Contains("talnenia"))
                     {
                        if (CommonUtil.IsWindows7())
                        {
                           Logging.Log(CommonUtil.GetCurrentMethodName() + " AS checking on Windows 7" + item.DisplayName, Category.Info, Priority.Low);
                           MultipleAVsFound = true;
                           IsAntiVirusFound = true;
                           foundAV = true;
                           // Example: with "A;B" already listed and item "C" found, the list
                           // becomes "A;B;C"; an empty list simply becomes "C".
                           if (!string.IsNullOrEmpty(ListOfConflictingAVs))
                           {
                              if (!ListOfConflictingAVs.Contains(item.DisplayName))
                              {
                                 ListOfConflictingAVs += semiColon + item.DisplayName;
                              }
                           }
                           else
                           {
                              ListOfConflictingAVs = item.DisplayName;
                           }
                           // Stops after the first conflicting spyware product, so at most one
                           // spyware name is added per run.
                           break;
                        }
                        else if (!item.DisplayName.Contains("Windows Defender"))
                        {
                           Logging.Log(CommonUtil.GetCurrentMethodName() + " AS indowsDefender checking on WindowsNonWindows 7" + item.DisplayName, Category.Info, Priority.Low);
                           MultipleAVsFound = true;
                           IsAntiVirusFound = true;
                           foundAV = true;
                           if (!string.IsNullOrEmpty(ListOfConflictingAVs))
                           {
                              if (!ListOfConflictingAVs.Contains(item.DisplayName))
                              {
                                 ListOfConflictingAVs += semiColon + item.DisplayName;
                              }
                           }
                           else
                           {
                              ListOfConflictingAVs = item.DisplayName;
                           }
                           break;
                        }
                        else if (item.DisplayName.Contains("Windows Defender"))
                        {
                           // Defender on later Windows only sets IsAntiVirusFound and does not end
                           // the loop.
                           IsAntiVirusFound = true;
                        }
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium);
         }
         return foundAV;
      }

      /// <summary>
      /// Callback for region navigation; it only logs failures and does not retry.
      /// </summary>
      public static void NavigationCallback(NavigationResult result)
      {
         if (result.Result != true)
         {
            Logging.Log("Navigation failed for region: " + result.Error, Category.Exception, Priority.Low);
         }
      }

      /// <summary>
      /// Reads ProductVersion from the version resource of the file that holds the executing
      /// assembly.
      /// </summary>
      public static string GetCurrentProductVersion()
      {
         Assembly currentAssembly = Assembly.GetExecutingAssembly();
         FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(currentAssembly.Location);
         return fileInfo.ProductVersion;
      }

      public static void VerifyScheduledTasks()
      {
         // All three entitlement flags must be true; otherwise every paid task is removed.
         if ((EntitlementController.IsPaidVersionProduct && EntitlementController.IsSMFamily
            && EntitlementController.ActiveCare) == true)
         {
            ScheduleActiveCare();

            ScheduleTUDsDownload();

            // The TUDs task is refreshed with the entitlement's interval after
            // ScheduleTUDsDownload has created it.
            int interval =
               EntitlementController.GetFeatureInt(EDPFEAT.SystemMechanic_TUDsDownload_Interval);

            TaskScheduleUtils.UpdateScheduledTask(TaskSchedulerConstants.TUDsDownloadScheduledTaskName, interval);

            if (EntitlementController.IsSystemShield)
            {
               ScheduleAVDefsDownload();

               ScheduleSystemShieldTray();

               // The stored update index plus one is passed as the interval for the definitions
               // task.
               int interval1 = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
               UserDataTableColumns.SSCheckForUpdatesIdx));

               TaskScheduleUtils.UpdateScheduledTask(TaskSchedulerConstants.AVDefsDownloadScheduledTaskName, interval1 + 1);
            }
            else
            {
               // Without SystemShield, both of its tasks are deleted so none are left over from an
               // earlier entitlement.
               TaskScheduleUtils.talneniaDeleteScheduledTask(TaskSchedulerConstants.AVDefsDownloadScheduledTaskName);
               TaskScheduleUtils.talneniaDeleteScheduledTask(TaskSchedulerConstants.SSScheduledTaskName);
            }
         }
         else
         {
            TaskScheduleUtils.DeleteUnPaidTasks();
         }
      }

      /// <summary>
      /// An interval of 0 or less keeps the default repetition; for example 6 gives every six
      /// hours. VerifyScheduledTasks calls this with the default.
      /// </summary>
      public static void ScheduleAVDefsDownload(int interval = 0)
      {
         string dirLocation = SMCommon.SMConstants.AppLocation;
         string execLocation = System.IO.Path.Combine(dirLocation, SMCommon.SMConstants.SystemShieldDefsExecutableName);

         TimeSpan ts = TaskSchedulerConstants.AVDefsDownloadScheduledTaskRepetitionInterval;

         if (interval > 0)
         {
            ts = TimeSpan.FromHours(interval);
         }

         TaskScheduleUtils.ScheduleATask(dirLocation, execLocation, TaskSchedulerConstants.AVDefsDownloadScheduledTaskName,
            TaskSchedulerConstants.AVDefsDownloadScheduledTaskDesc, ts, TaskSchedulerConstants.AVDefs,
            false, TimeSpan.MinValue, true);
      }

      private static void ScheduleTUDsDownload()
      {
         string dirLocation = TalneniaFolderPaths.AppLocation;
         // Arguments are three space-joined tokens: the app executable name, this product's
         // executable name and the TUDs marker.
         string arguments = CommonConstants.AppExecutableName + " " + AppProperties.Instance.ExecutableName
            + " " + TaskSchedulerConstants.TUDs;

         string execLocation = System.IO.Path.Combine(dirLocation, TalneniaFolderPaths.ActiveSyncExecutableName);

         TaskScheduleUtils.ScheduleATask(dirLocation, execLocation, TaskSchedulerConstants.TUDsDownloadScheduledTaskName,
            TaskSchedulerConstants.TUDsDownloadScheduledTaskDesc, TaskSchedulerConstants.TUDsDownloadScheduledTaskRepetitionInterval,
            arguments, false, TimeSpan.MinValue, true);
      }

      /// <summary>
      /// Unlike the other tasks, this one passes no arguments and false as the last scheduling
      /// flag.
      /// </summary>
      private static void ScheduleSystemShieldTray()
      {
         string dirLocation = SMCommon.SMConstants.AppLocation;
         string execLocation = System.IO.Path.Combine(dirLocation, TaskSchedulerConstants.SSActionExecutableName);

         TaskScheduleUtils.ScheduleATask(dirLocation, execLocation, TaskSchedulerConstants.SSScheduledTaskName,
            TaskSchedulerConstants.SSScheduledTaskDesc, TaskSchedulerConstants.SSScheduledTaskRepetitionInterval,
            null, false, TimeSpan.MinValue, false);
      }

      private static void ScheduleActiveCare()
      {
         string dirLocation = SMCommon.SMConstants.AppLocation;
         TimeSpan ts = TaskSchedulerConstants.ActiveCareScheduledTaskRepetitionInterval;

         // The stored index chooses an entry in ScheduleTimes; index 0 keeps the default interval.
         int hoursIndex = Convert.ToInt16(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable,
            UserDataTableColumns.TimeFrameFrequencyIndex));

         if (hoursIndex > 0)
         {
            // Example: with index 2, the repetition is ScheduleTimes[2] hours.
            ts = TimeSpan.FromHours(TaskScheduleUtils.TaskScheduledSettings.ScheduleTimes[hoursIndex]);

         }

         string execLocation = System.IO.Path.Combine(dirLocation, AppProperties.Instance.ExecutableName);

         // The only task scheduled with the idle flag set and an idle duration.
         TaskScheduleUtils.ScheduleATask(dirLocation, execLocation, TaskSchedulerConstants.ActiveCareScheduledTaskName,
            TaskSchedulerConstants.ActiveCareScheduledTaskDesc, ts, TaskSchedulerConstants.ActiveCareActionExecArgs,
            true, TaskSchedulerConstants.ActiveCareIdleDuration, true);
      }

      public static void SetActiveCareTaskScheduledSettings(TaskScheduleUtils.TaskScheduledSettings tss)
      {
         // The TaskService is disposed when the block ends, including on early return.
         using (TaskService ts = new TaskService())
         {
            try
            {
               Microsoft.Win32.TaskScheduler.Task tsk = ts.FindTask(TaskSchedulerConstants.ActiveCareScheduledTaskName);

               TaskDefinition td = null;
               // If the ActiveCare task does not exist, nothing is changed.
               if (tsk == null)
               {
                  tss = null;
                  return;
               }

               td = tsk.Definition;

               if (td == null)
               {
                  return;
               }

               IdleTrigger it = null;

               // The first trigger is edited in place when it is an idle trigger; otherwise an idle
               // trigger is added.
               if (td.Triggers.Count > 0 && td.Triggers[0] is IdleTrigger)
               {
                  it = td.Triggers[0] as IdleTrigger;
               }
               else
               {
                  it = new IdleTrigger();
                  td.Triggers.Add(it);
               }

               // Enabled by default and switched off only for index 0.
               it.Enabled = true;

               // "Never"
               if (tss.HoursIntervalIndex == 0)
               {
                  it.Enabled = false;
               }
               else
               {
                  // Example: with HoursIntervalIndex 3, the trigger repeats every ScheduleTimes[3]
                  // hours.
                  it.Repetition.Interval = TimeSpan.FromHours(TaskScheduleUtils.TaskScheduledSettings.ScheduleTimes[tss.HoursIntervalIndex]);
               }

               // The task keeps running when the machine leaves idle.
               td.Settings.IdleSettings.StopOnIdleEnd = false;

               td.Settings.DisallowStartIfOnBatteries = tss.DisallowStartIfOnBatteryPower;

               td.Settings.WakeToRun = tss.WakeToRun;

               // Changes on the definition take effect only after they are registered back with
               // the scheduler.
               tsk.RegisterChanges();
            }
            catch (Exception ex)
            {
               Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Medium);
            }
         }
      }

      public static bool IsPrivacyGuardianInstalled()
      {
         try
         {
            // The second argument is empty here, while the MalwareKiller check passes an uninstall
            // GUID.
            IsPGInstalled = CommonUtil.IsProductInstalled(CommonConstants.PrivacyGuardian, "");
         }
         catch
         {

         }
         return IsPGInstalled;
      }

      public static void InstallPrivacyGuardian()
      {
         // The installer starts only when the check reports the product missing; a thrown check
         // falls back to the cached value.
         if (IsPrivacyGuardianInstalled() == false)
         {
            Controller.Controller.Instance.StartSmartInstaller(SmartUpdaterConstants.InstallPG);
         }
      }

      public static bool IsMalwareKillerInstalled()
      {
         try
         {
            // The check uses the product name together with the uninstall GUID.
            IsMKInstalled = CommonUtil.IsProductInstalled(CommonConstants.MalwareKiller, SmartUpdaterConstants.MKUninstallGUID);
         }
         catch
         {

         }
         return IsMKInstalled;
      }

      public static void InstallMalwareKiller()
      {
         // Same pattern as InstallPrivacyGuardian, with the MalwareKiller installer argument.
         if (IsMalwareKillerInstalled() == false)
         {
            Controller.Controller.Instance.StartSmartInstaller(SmartUpdaterConstants.InstallMK);
         }
      }
   }
}
