/*
 * Fills the shared view model's power profile state from a JSON description supplied by the native
 * helper. The method first asks the helper for the buffer size, then fetches the text into a
 * buffer of that size and parses it as dynamic JSON. Each entry under Profiles.Profile becomes a
 * PowerProfile, which is added to PowerSenseList and registered with PowerProfileManager. After
 * the loop, the saved user setting is applied and the UI refresh work is queued on the dispatcher.
 */
namespace SM.LiveBoost
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Management;
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  using System.Security;
  using System.Text;
  using System.Windows;
  using System.Windows.Threading;
  using System.ComponentModel.Composition;
  using talnenia.SDKModels;
  using SM.LiveBoost.Interop;
  using Microsoft.Practices.Prism.ViewModel;
  using talnenia.Controller;
  using talnenia.Controller.SQLite;
  using talnenia.Common;
  using Newtonsoft.Json;
  using Microsoft.Practices.Prism.Logging;
  using System.Collections.Concurrent;

  public partial class RealTimeStatusViewModel : NotificationObject
  {
    /// <summary>
    /// powersense 리스트 준비
    /// </summary>
    [SecurityCritical]
    [HandleProcessCorruptedStateExceptions]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PreparePowerSenseList()
    {
      PowerSenseList = new List<string>();
      var pgc = this.gameListDictionary;

      ObservableCollection<PowerProfile> powerProfileList = new ObservableCollection<PowerProfile>();

      try
      {
        //1. json string size 가져오기
        Int32 sizeOfJson = GovernorNativeMethods.GetEnergyBoosterProfileInfo(true, null, 0);
        // The helper writes into this buffer, so its capacity must equal the size just reported.
        StringBuilder profileJson = new StringBuilder(sizeOfJson);
        Int32 filledBytes = GovernorNativeMethods.GetEnergyBoosterProfileInfo(true, profileJson, sizeOfJson);
        // The buffer's text already ends at the terminating null.
        string profileJsonString = profileJson.ToString();
        if (filledBytes > 2)
        {
          if (profileJsonString.Length <= 2)
            return;
        }
        dynamic scprofileJsonString = JsonConvert.DeserializeObject<dynamic>(profileJsonString);
        dynamic profiles = scprofileJsonString["Profiles"]["Profile"];

        int index = 0;
        string activateApp = string.Empty;
        // This is queued at Background priority before the loop, so it runs on the dispatcher once
        // higher-priority work there is done.
        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(OnPreparingPowerSenseList));

        //프로파일 분석 및 구조 만들기. 
        //powerProfile consolidation
        foreach (var singglefu1 in profiles)
        {
          PowerProfile powerProfile = new PowerProfile();
          powerProfile.DisplayName = singglefu1["Name"];
          powerProfile.Name = singglefu1["Header"]["PGCName"];
          powerProfile.Guid = "{" + singglefu1["Header"]["GUID"] + "}";
          // The counter is incremented before use, so the first profile gets Index 1 and reads
          // PowerSenseProfileNames[1].
          powerProfile.Index = ++index;
          powerProfile.PowerSenseLocale = PowerSenseProfileNames[index];

          PowerSenseList.Add(powerProfile.PowerSenseName);
          //process list consolidation
          var bound = singglefu1["Processes"];
          List<string> processNameList = new List<string>();
          var gcProcessName = string.Empty;
          // Slot 0 is a placeholder that will hold the joined summary of program names, and the
          // real names follow from slot 1.
          processNameList.Add(gcProcessName);
          foreach (var process in bound)
          {
            // The external process name is preferred, and a missing or empty one falls back to the
            // entry's own Process value.
            if (process.SelectToken("external") != null)
            {
              activateApp = process["external"]["Process"];
              if (string.IsNullOrEmpty(activateApp))
                activateApp = process["Process"];
            }
            else //외부 GC 프로그램 이름이 없을 경우.
            {
              activateApp = process["Process"];
            }

            activateApp = activateApp.Trim();
            if (activateApp.Length > 0)
            {
              processNameList.Add(activateApp);
              // With two programs, a.exe and b.exe, this gives "a.exe, b.exe, " (14 characters),
              // and the trailing separator is kept.
              gcProcessName = gcProcessName + activateApp + ", ";
            }
          }

          if (!string.IsNullOrEmpty(gcProcessName))
          {
            // Long summaries are cut to their first 90 characters, even in the middle of a name.
            if (gcProcessName.Length > 90)
              gcProcessName = gcProcessName.Substring(0, 90);

            processNameList[0] = gcProcessName;
          }

          if (!pgc.ContainsKey(powerProfile.DisplayName))
            pgc.Add(powerProfile.DisplayName, processNameList);

          powerProfile.ProcessList = processNameList;
          powerProfile.DetailVisibility = Visibility.Collapsed;
          powerProfileList.Add(powerProfile);
          this.PowerProfileManager.AddProfile(powerProfile);
        }
        this.ManagePowerSenseModeList = powerProfileList;

        // The saved setting is parsed only after every profile has been added to the manager.
        this.PowerProfileManager.ParseSettings(UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.PowerSense));

        // Both actions are queued on the dispatcher, so they run after this method returns and in
        // this order.
        Application.Current.Dispatcher.BeginInvoke(new Action(() => this.EndGamerMode()), new object[0]);
        Application.Current.Dispatcher.BeginInvoke(new Action(() => this.UpdatePowerSenseToolTip()), new object[0]);
      }
      catch (Exception ex)
      {
        // Any failure is logged and swallowed, and profiles registered before it stay in the
        // manager and in PowerSenseList.
        Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
      }
    }
  }
}
