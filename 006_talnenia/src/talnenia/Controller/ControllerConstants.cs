/*
 * Holds shared values as public static fields: database and file names, keys for stored settings,
 * column names, netsh arguments, a WMI query, a header line, event names and numeric tool ids.
 * Code reads them through the class name wherever they are needed. The fields are static and not
 * const, so each read takes the current value at run time, and any code can assign a new value.
 */
using System;

namespace talnenia.Controller {

    public static class ControllerConstants {

        public static string AppDatabaseName = "Database";
        public static string UserDatabaseName = "UserDb";
        public static string HistoryFileName = "UserHistory";
        public static string UserHomePageFileName = "UserData";
        /// <summary>
        /// The two argument strings below are netsh command lines: winsock reset restores the
        /// Winsock catalog, and int ip reset rewrites the TCP/IP settings.
        /// </summary>
        public static string NetshExe = "netsh";
        public static string Socket_Reset = @"winsock reset";
        public static string Socket_IPReset = @"int ip reset";

        public static string Background = @"Background";
        public static string BackgroundColor = @"BackgroundColor";

        /// <summary>
        /// Each stored key differs from its field name: OldLanguage holds Language, and Language
        /// holds ProductLanguage. Code that reads or writes the setting therefore depends on the
        /// value, not the field name.
        /// </summary>
        public static string OldLanguage = "Language";
        public static string Language = "ProductLanguage";
        public static string Entitlement = "Entitlement";
        public static string SDKProfile = "SDKProfile";
        public static string SDKProfileId = "SDKProfileId";
        public static string ProductUpdateDate = "ProductUpdateDate";
        public static string TUDsUploadDate = "TUDsUploadDate";
        public static int TudsDefaultFrequency = 7;
        public static string ECommId = "ECommId";
        public static string ProductId = "ProductId";
        public static string ProductName = "ProductName";
        public static string SerialNumber = "SerialNumber";
        public static string RegistrationToken = "RegistrationToken";
        public static string BrandId = "BrandId";

        public static string BaseUpdateUrl = "BaseUpdateUrl";
        public static string EmailAddress = "EmailAddress";
        public static string ProductVersion = "ProductVersion";
        public static string FirstTimeUse = "FirstTimeUse";
        public static string IsEmailActivation = "IsEmailActivation";
        public static string AVDefsUpdateTime = "AVDefsUpdateTime";
        public static string EntitlementUpdateTime = "EntitlementUpdateTime";
        public static string ActivationErrorCode = "ActivationErrorCode";

        public static string HostUrl = "AppHost";
        /// <summary>The licence host when the setting HostUrl names none: this machine.</summary>
        public static string DefaultHost = "127.0.0.1";
        public static string IsSNValid = "IsSNValid";
        public static string MACAddress = "MACAddress";

        public static string ActiveCareLastRun = "ActiveCareLastRun";
        public static string SmartUpdaterSchedulerTask = "SmartUpdaterSchedulerTask"; //key to store scheduler task string.
        public static string ActiveCareSchedulerTask = "ActiveCareSchedulerTask"; //key to stord ActiveCare scheduler task string.

        /// <summary>
        /// A digit kept as a string, like the tool ids below, so it matches only the text "4" and
        /// not the number 4.
        /// </summary>
        public static string CheckForUpdate = "4";

        public static string AppSize = "AppSize";
        public static string AppSize_Classic = "AppSizeClassic";
        public static string AppSize_Modern = "AppSizeModern";

        /// <summary>
        /// The three _Column fields give table column names by value; the two fields after them are
        /// setting keys.
        /// </summary>
        public static string Name_Column = "Name";
        public static string Value_Column = "Value";
        public static string Data_Column = "Data";
        public static string RepairCount = "RepairCount";
        public static string ToasterNextStartDateTimeString = "ToasterNextStartDateTimeString";

        /// <summary>
        /// Ends in two colons so that it can go in front of a name: joined to PowerSense it would
        /// give SafetyNet::PowerSense.
        /// </summary>
        public static string SafetyNetPrefix = "SafetyNet::";
        public static string PowerSense = "PowerSense";
        public static string PowerSenseIndex = "PowerSenseIndex";
        public static string PeakPerformance = "PeakPerformance";

        public static int HistoryLimit = 200;
        /// <summary>The item count of a history entry that the system made (an update).</summary>
        public static string Generic_DB_Value_System = "System";

        /// <summary>The processor's name: WMI query and property, and the environment variable read when WMI fails.</summary>
        public static string SearchCPU = "SELECT * FROM Win32_Processor";
        public static string CPUName = "Name";
        public static string NumberOf = "NUMBER_OF_PROCESSORS";
        /// <summary>A drive in a list: {0} its volume label, {1} its name.</summary>
        public static string DriveInfo = "{0} ({1})";

        /// <summary>
        /// A full header line in Name: value form rather than the media type alone, so it fits
        /// where a whole header string is expected.
        /// </summary>
        public static string PostUrlRequest = "Content-Type: text/xml";

        public static string CrossProcessEventName = "CrossProcessEvent";
        public static string SSTrayRTPEvent = "SSTrayRTPEvent";

        /// <summary>
        /// Tool ids are digit strings, so any comparison with them is a text comparison: "01040" or
        /// "1040 " would not match "1040".
        /// </summary>
        public static string SystemMechanicToolId = "1040";
        public static string AppUpdateToolId = "1055";
        public static string EntitlementToolId = "19";
        public static string AVDefsToolId = "1038";
        public static string TUDsDefsToolId = "1063";
        public static string SystemShieldToolId = "1031";
        public static string PrivacyGuardianToolId = "1062";
        public static string MalwareKillerToolId = "1001";
    }
}
