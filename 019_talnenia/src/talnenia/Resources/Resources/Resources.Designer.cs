//------------------------------------------------------------------------------
// The suite's strings (Resources.resx). Each property reads its own key in the current culture.
//------------------------------------------------------------------------------
namespace talnenia.Resources.Resources
{
    using System.Globalization;
    using System.Resources;

    public class Resources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new ResourceManager("talnenia.Resources.Resources.Resources", typeof(Resources).Assembly));

        public static CultureInfo Culture { get; set; }

        private static string Get(string key) => ResourceManager.GetString(key, Culture);
        public static string Downloading_PrivacyGuardian_Installer => Get("Downloading_PrivacyGuardian_Installer");
        public static string Downloading_MalwareKiller_Installer => Get("Downloading_MalwareKiller_Installer");
        public static string Downloading_SystemMechanic_Installer => Get("Downloading_SystemMechanic_Installer");
        public static string History_Template_PG_Installed => Get("History_Template_PG_Installed");
        public static string History_Template_MK_Installed => Get("History_Template_MK_Installed");
        public static string History_Template_SM_Installed => Get("History_Template_SM_Installed");
        public static string History_Template_App_updated => Get("History_Template_App_updated");
        public static string History_Template_TUDs_updated => Get("History_Template_TUDs_updated");
        public static string Update => Get("Update");
        public static string Smart_Updater_SM_is_up_to_date => Get("Smart_Updater_SM_is_up_to_date");
        public static string Smart_Updater_New_SM_updates_available => Get("Smart_Updater_New_SM_updates_available");
        public static string Smart_Updater_System_Mechanic_is_now_up_to_date => Get("Smart_Updater_System_Mechanic_is_now_up_to_date");
        public static string Manual => Get("Manual");
        public static string DontShowToolAgain => Get("DontShowToolAgain");
        public static string Missing_File_Info_String => Get("Missing_File_Info_String");
        public static string Missing_File_Info_Header => Get("Missing_File_Info_Header");
        public static string Tool_Canceled => Get("Tool_Canceled");
        public static string Product_Not_Activated => Get("Product_Not_Activated");
        public static string SerialNumberValidation_To_enjoy_the_full_benefits => Get("SerialNumberValidation_To_enjoy_the_full_benefits");
        public static string SerialNumberValidation_SM_has_been_activated => Get("SerialNumberValidation_SM_has_been_activated");
        public static string To_Activate_SM_please_enter_your => Get("To_Activate_SM_please_enter_your");
        public static string E_mail_not_found_error => Get("E_mail_not_found_error");
        public static string re_activate_your_service_msg => Get("re_activate_your_service_msg");
    }
}
