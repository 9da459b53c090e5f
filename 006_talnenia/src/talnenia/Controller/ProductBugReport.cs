/*
 * Builds a bug report and posts it as JSON to the backend bug-report URL, unless the entitlement
 * flag turns reporting off. CreateBugReport trims long strings and gathers license and user
 * identifiers into a ProductInfo, which it serializes and passes through Utils.EncryptString. It
 * also builds a HeaderInfo holding the build, UI culture, OS name and user name, and wraps both
 * with the stack trace in a ProductBugModel. The OS name comes from the WMI Win32_OperatingSystem
 * caption, with the registry as a fallback. Errors while building or posting the report are
 * swallowed.
 */
using talnenia.Common;
using talnenia.Controller.SQLite;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.ServiceProcess;
using Microsoft.Win32;

namespace talnenia.Controller
{
    public static class ProductBugReport
    {
        /// <summary>
        /// Cap applied to the exception message, the exception class and the caller's message; a
        /// 600-character message keeps its first 510 characters.
        /// </summary>
        private const int MaxBugReportStringLength = 510;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CreateBugReport(Exception ex, string message, string exceptionClass, bool isSilent)
        {
            // When reporting is disabled, the method returns before any data is gathered or sent.
            if (!EntitlementController.SendBugReport)
                return;

            try
            {
                // Holds the raw stack trace, or the caller's message when there is no exception;
                // it is sent as BugInfo and is not truncated.
                string encryptCallStack = "";
                string exceptionMessage = "";
                if (ex != null)
                {
                    encryptCallStack = ex.StackTrace;
                    exceptionMessage = ex.Message;
                    if (!string.IsNullOrEmpty(exceptionMessage) && exceptionMessage.Length > MaxBugReportStringLength)
                    {
                        exceptionMessage = exceptionMessage.Substring(0, MaxBugReportStringLength);
                    }
                    // Appends the exception source to the caller's class, so "Sync" with source
                    // "talnenia" becomes "Sync/talnenia"; the trim runs after the append, so the
                    // combined string respects the cap.
                    exceptionClass += $"/{ex.Source}";
                    if (!string.IsNullOrEmpty(exceptionClass) && exceptionClass.Length > MaxBugReportStringLength)
                    {
                        exceptionClass = exceptionClass.Substring(0, MaxBugReportStringLength);
                    }
                }
                else
                {
                    // With no exception, the message text moves into BugInfo and the header's
                    // ExceptionMessage is left empty.
                    encryptCallStack = message;
                    message = "";
                }

                // This truncation applies in both branches.
                if (!string.IsNullOrEmpty(message) && message.Length > MaxBugReportStringLength)
                {
                    message = message.Substring(0, MaxBugReportStringLength);
                }

                ProductBugModel productBug = new ProductBugModel();
                ProductInfo prodInfo = new ProductInfo();
                string serialNumber = string.Empty;
                string macAddress = string.Empty;
                // A failed lookup leaves the serial number and MAC address empty, and the report
                // is still sent.
                try
                {
                    serialNumber = EntitlementController.SerialNumber;
                    if (string.IsNullOrEmpty(serialNumber))
                    {
                        // A null or empty serial number falls back to the registration token.
                        serialNumber = EntitlementController.RegistrationToken.ToString();
                    }

                    macAddress = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.MACAddress);
                }
                catch { }

                prodInfo.ActivationKey = serialNumber;
                prodInfo.InstallationID = macAddress;
                prodInfo.ProductCode = EntitlementController.ProductId.ToString();
                // License model and state are always sent as 0 from here.
                prodInfo.LicenseModel = 0;
                prodInfo.LicenseState = 0;
                prodInfo.UserEmail = EntitlementController.EmailAddress;

                // Only the product info is encrypted; the header below stays plain JSON, and both
                // end up as string fields nested inside the outer JSON.
                string prodInfoString = Utils.EncryptString(JsonConvert.SerializeObject(prodInfo));

                // CallstackCRC receives the truncated exception message, while ExceptionMessage
                // receives the caller's truncated message.
                string headerString = JsonConvert.SerializeObject(new HeaderInfo
                {
                    Build = Utils.GetCurrentProductVersion(),
                    CallstackCRC = exceptionMessage,
                    ExceptionMessage = message,
                    ExceptionClass = exceptionClass,
                    Language = CultureInfo.CurrentUICulture.ToString(),
                    OS = GetOSName(),
                    Silent = isSilent,
                    UserName = Environment.UserName
                });

                productBug.ProductInfo = prodInfoString;
                productBug.HeaderInfo = headerString;
                productBug.BugInfo = encryptCallStack;

                string jsonString = JsonConvert.SerializeObject(productBug);
                // ProcessList is never set here, so Newtonsoft's default settings serialize it as
                // null.
                Utils.PostToURL(BackendConstants.BugReport_URL, jsonString, "POST");
            }
            catch { }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetOSName()
        {
            // Staying empty triggers the registry fallback below.
            string operatingSystem = string.Empty;
            try
            {
                object name;
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
                using (var results = searcher.Get())
                {
                    // Materialized into a list so every ManagementObject can be disposed in the
                    // finally block, even if reading Caption throws.
                    var objects = results.OfType<ManagementObject>().ToList();
                    try
                    {
                        // Only the first result's Caption is used.
                        name = (from x in objects
                                select x.GetPropertyValue("Caption")).FirstOrDefault();
                    }
                    finally
                    {
                        foreach (var o in objects) o.Dispose();
                    }
                }

                if (name != null)
                {
                    operatingSystem = name.ToString();
                }
            }
            catch
            {
            }
            // Reached when WMI throws, returns no rows or has a null caption.
            if (string.IsNullOrEmpty(operatingSystem))
            {
                operatingSystem = GetOSNameFromRegistry();
            }

            return operatingSystem;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string HKLM_GetString(string path, string key)
        {
            try
            {
                // A missing key yields ""; a missing value yields null from GetValue; a non-string
                // value makes the cast throw, which the catch turns into "".
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(path))
                {
                    if (rk == null) return "";
                    return (string)rk.GetValue(key);
                }
            }
            catch { return ""; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetOSNameFromRegistry()
        {
            string ProductName = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
            string CSDVersion = HKLM_GetString(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
            // Adds "Microsoft " unless the name already starts with it, then appends the service
            // pack, so "Windows 7 Professional" with "Service Pack 1" gives "Microsoft Windows 7
            // Professional Service Pack 1".
            if (ProductName != "")
            {
                return (ProductName.StartsWith("Microsoft") ? "" : "Microsoft ") + ProductName +
                    (CSDVersion != "" ? " " + CSDVersion : "");
            }
            return "";
        }
    }

    /// <summary>
    /// Outer payload posted to the backend: encrypted product info, header JSON as a string, and
    /// the stack trace or message.
    /// </summary>
    public class ProductBugModel
    {
        public string ProductInfo { get; set; }
        public string HeaderInfo { get; set; }
        public string BugInfo { get; set; }
        public string ProcessList { get; set; }
    }

    /// <summary>
    /// Serialized to JSON and then encrypted before it is placed in ProductBugModel.ProductInfo.
    /// </summary>
    public class ProductInfo
    {
        public string ActivationKey { get; set; }
        public string UserEmail { get; set; }
        public int LicenseModel { get; set; }
        public int LicenseState { get; set; }
        public string InstallationID { get; set; }      // For Mac address
        public string ProductCode { get; set; }

    }

    /// <summary>
    /// Serialized to JSON and carried as a plain string in ProductBugModel.HeaderInfo.
    /// </summary>
    public class HeaderInfo
    {
        public bool Silent { get; set; }
        public string UserName { get; set; }
        public string CallstackCRC { get; set; }
        public string ExceptionClass { get; set; }
        public string ExceptionMessage { get; set; }
        public string Build { get; set; }
        public string Language { get; set; }
        public string OS { get; set; }
    }
}
