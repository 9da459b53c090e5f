/*
 * Reads one boolean user preference by name from the user settings table, treating it as on by
 * default.
 */
using talnenia.Common;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDKModels;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Logging;
using System;
using talnenia.Controller;
using System.Windows;

namespace SM.InternetSecurity
{
    public static class InternetSecurityUtils
    {
        public static bool GetUserSetting(string settingName)
        {
            // The default of true stays in place when the lookup throws, so a failed read counts
            // as enabled.
            bool setting = true;
            try
            {
                setting = UserDBController.Instance.SelectBoolValue(ControllerTables.UserSettingsTable, settingName);
            }
            catch (Exception ex)
            {
                // The exception is logged at low priority and swallowed rather than passed to the
                // caller.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
                return setting;
            }
            return setting;
        }
    }
}
