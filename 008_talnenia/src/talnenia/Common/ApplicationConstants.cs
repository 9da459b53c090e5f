/*
 * Holds the identifiers, versions, registry paths and launch details that the suite's applications
 * read through static members. Application IDs are stored as Guid values, while product and SDK
 * IDs are kept as strings. The registry paths are built from the company folder name in
 * TalneniaFolderPaths, so the first read of this class also initializes that class and sets its
 * environment variable. Static fields are initialized in textual order, so the launch dictionary
 * at the end can use the application ID, version, product ID and entitlement path declared above
 * it. Moved higher, it would see null strings, and NU_ProductId.ToUpper() would throw during type
 * initialization.
 */
using System;
using System.Collections.Generic;

namespace talnenia.Common
{
    /// <summary>
    /// Apart from the two properties, every member is a writable static field rather than const or
    /// readonly. Any assignment therefore changes the value for every later reader in the process.
    /// Fields derived at initialization, such as AppRegistryRootPath and AppDataFolder, keep the
    /// value they were built with and do not follow later changes to CompanyNameFolder.
    /// </summary>
    public static class ApplicationConstants
    {
        #region Application Launch in onlyAPMode
        /// <summary>
        /// Returns a fixed pattern rather than a finished name. If it is used as a custom DateTime
        /// format, MM and dd become the two-digit month and day, and the other characters are
        /// copied literally, so 5 March gives LAB_0305.
        /// </summary>
        public static string LabName
        {
            get
            {
                // Each call returns the same literal, and there is no setter, so unlike the fields
                // below it this value cannot be reassigned.
                return "LAB_MMdd";
            }
        }
        /// <summary>
        /// Extends LabName's pattern with a time part. Formatted the same way, HH is the 24-hour
        /// hour, mm the minutes and ss the seconds, so 5 March at 14:07:09 gives LAB_0305_140709,
        /// and two launches within the same second produce the same name.
        /// </summary>
        public static string FullLabName
        {
            get
            {
                // Because it starts with LabName's pattern, both names formatted on the same day
                // share the LAB_MMdd prefix.
                return "LAB_MMdd_HHmmss";
            }
        }
        #endregion Application Launch in onlyAPMode    

        /* Below are the constants to provide interactivity between the applications and AutoPilot service. */

        #region AutoPilot Service Constants

        /// <summary>
        /// AutoPilot service host address
        /// </summary>
        public static string EntitlementServiceHost = "http://ep.talnenia.com/EntitlementTestService.svc";

        /// <summary>
        /// AutoPilot window position registry
        /// </summary>
        public static string APWindowPosition = @"SOFTWARE\Intel_PCCloud\AutoPilotWindowPosition";

        #endregion AutoPilot Service Constants

        /// <summary>
        /// Joins a settings column name to a tool id, e.g. CreditHideToolExpiryDate_1074.
        /// </summary>
        public static string Underscore = "_";

        #region Application ID Constants

        /// <summary>
        /// Application Id of Phoenix 360.
        /// Name of ApplicationID("Application") in DB(Reference)
        /// <table>
        /// Small Text: ee2fa43c-4566-431a-9007-ec3d93429a35
        /// Large Text: ee2fa43c-4566-431a-9007-ec3d93429a35
        /// Base Text: ee2fa43c-4566-431a-9007-ec3d93429a35
        /// </table>
        /// </summary>
        public static Guid P360_ApplicationId = new Guid("ee2fa43c-4566-431a-9007-ec3d93429a35");

        /// <summary>
        /// Application Id of System Mechanic Ultimate Defense/Internet Security/Professonal. 
        /// Name of ApplicationID("Application") in DB(Reference)
        /// <table>
        /// Small Text:302f147c-21b7-43b4-9b32-7d5f08a0b7cb
        /// Large Text:302f147c-21b7-43b4-9b32-7d5f08a0b7cb
        /// Base Text:302f147c-21b7-43b4-9b32-7d5f08a0b7cb
        /// </table>
        /// </summary>
        public static Guid SMX_ApplicationId = new Guid("302f147c-21b7-43b4-9b32-7d5f08a0b7cb");

        /// <summary>
        /// Application Id of Privacy Guardian. 
        /// Name of ApplicationID("Application") in DB(Reference)
        /// <table>
        /// Small Text: a7cf951e-1603-45ac-ae77-45becc172769
        /// Large Text: a7cf951e-1603-45ac-ae77-45becc172769
        /// Base Text: a7cf951e-1603-45ac-ae77-45becc172769
        /// </table>
        /// </summary>
        public static Guid PG_ApplicationId = new Guid("a7cf951e-1603-45ac-ae77-45becc172769");

        /// <summary>
        /// Application Id of Malware Killer. 
        /// Name of ApplicationID("Application") in DB(Reference)
        /// <table>
        /// Small Text: 18571d8b-7f56-4e65-a400-332da73c7e17
        /// Large Text: 18571d8b-7f56-4e65-a400-332da73c7e17
        /// Base Text: 18571d8b-7f56-4e65-a400-332da73c7e17
        /// </table>
        /// </summary>
        public static Guid MK_ApplicationId = new Guid("18571d8b-7f56-4e65-a400-332da73c7e17");

        /// <summary>
        /// Application Id of Selsarex Utility. 
        /// Name of ApplicationID("Application") in DB(Reference)
        /// <table>
        /// Small Text: a073f930-9a5b-4064-984e-cfb17dee6134
        /// Large Text: a073f930-9a5b-4064-984e-cfb17dee6134
        /// Base Text: a073f930-9a5b-4064-984e-cfb17dee6134
        /// </table>
        /// </summary>
        public static Guid NU_ApplicationId = new Guid("a073f930-9a5b-4064-984e-cfb17dee6134");

        #endregion Application ID Constants

        #region Product ID Constants

        /// <summary>
        /// Product Id in Entitlement for Phoenix 360
        /// Name of Phoenix_ProductId("Product") in DB(Entitlement)
        /// <table>
        /// Small Text: CF7E71BE-6BB5-44B9-8D61-0395CFB27FDC
        /// Large Text: CF7E71BE-6BB5-44B9-8D61-0395CFB27FDC
        /// Base Text: CF7E71BE-6BB5-44B9-8D61-0395CFB27FDC
        /// </table>
        /// </summary>
        public static string Phoenix360ProductId = "CF7E71BE-6BB5-44B9-8D61-0395CFB27FDC";

        /// <summary>
        /// Product Id in Entitlement for Selsarex Utility
        /// Name of Phoenix_ProductId("Product") in DB(Entitlement)
        /// <table>
        /// Small Text: B9756229-4078-4710-AF69-8561022FC2D5
        /// Large Text: B9756229-4078-4710-AF69-8561022FC2D5
        /// Base Text: B9756229-4078-4710-AF69-8561022FC2D5
        /// </table>
        /// </summary>
        public static string NU_ProductId = "B9756229-4078-4710-AF69-8561022FC2D5";

        #endregion Guid Constants

        #region SDK GUID Constants

        /// <summary>
        /// SDK GUID of System Mechanic's SDK
        /// <table>
        /// Small Text: C88B1C5B-C878-4302-AE95-28541E35EBFE
        /// Large Text: C88B1C5B-C878-4302-AE95-28541E35EBFE
        /// Base Text: C88B1C5B-C878-4302-AE95-28541E35EBFE
        /// </table>
        /// </summary>
        public static string SM_SDK_GUID = "C88B1C5B-C878-4302-AE95-28541E35EBFE";

        /// <summary>
        /// SDK GUID of Phoenix's SDK
        /// <table>
        /// Small Text: 1804CA15-D229-42BB-B43B-6EC0A7739364
        /// Large Text: 1804CA15-D229-42BB-B43B-6EC0A7739364
        /// Base Text: 1804CA15-D229-42BB-B43B-6EC0A7739364
        /// </table>
        /// </summary>
        public static string WL_SDK_GUID = "1804CA15-D229-42BB-B43B-6EC0A7739364";
        #endregion SDK GUID Constants

        #region Version Constants

        /// <summary>
        /// Version of System Mechanic Ultimate Defense/Internet Security/Professional
        /// </summary>
        public static string SMX_Version = "17.0.5.1";

        /// <summary>
        /// Version of Privacy Guardian
        /// </summary>
        public static string PG_Version = "1.5.0.4";

        /// <summary>
        /// Version of KillerMalware
        /// </summary>
        public static string MK_version = "3.4.1.10";

        /// <summary>
        /// Version of Selsarex Utility
        /// </summary>
        public static string NU_Version = "3.4.1.10";

        #endregion Version Constants

        #region Path Constants

        /// <summary>
        /// App registry root path
        /// </summary>
        public static string AppRegistryRootPath = @"Software\" + TalneniaFolderPaths.CompanyNameFolder;

        /// <summary>
        /// App registry root path
        /// </summary>
        public static string EntitlementRootPath = @"Software\" + TalneniaFolderPaths.CompanyNameFolder + @"\Entitlement";

        /// <summary>
        /// Unlike the two root paths above, this value and HomeLicenseInfo are bare names with
        /// spaces, with no Software prefix and no company folder.
        /// </summary>
        public static string CustomerCareInfo = @"Customer Care Info";

        /// <summary>
        /// Home Entitled product registry details.
        /// </summary>
        public static string HomeLicenseInfo = @"Product Maintenance Info";

        #endregion P     ath Constants

        #region Application Information for each application

        /// <summary>
        /// Collection of Applications and information to launch them
        /// </summary>
        public static Dictionary<string, ApplicationInfo> ApplicationIdList = new Dictionary<string, ApplicationInfo>(StringComparer.OrdinalIgnoreCase)
            {
                {
                    TalneniaFolderPaths.SelsarexUtilityExecutableName,
                    new ApplicationInfo
                    {
                        ExecutableName =TalneniaFolderPaths.SelsarexUtilityExecutableName,
                        ApplicationDisplayName = "Selsarex Utility",
                        ApplicationId = NU_ApplicationId,
                        AppFolderName = CommonConstants.SelsarexUtility,
                        TalneniaRegistryPath = EntitlementRootPath + CommonConstants.SelsarexUtility,
                        UninstallRegPath = SmartUpdaterConstants.NUUninstallGUID,
                        Version = NU_Version,
                        IsSDKRequired = false,
                        ECommId = "510",
                        ProductId = NU_ProductId.ToUpper()
                    }
                }
            };
        #endregion Application Information for each application
    }
}
