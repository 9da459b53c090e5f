/*
 * Gathers static helpers for the controller: a hashed machine identifier built from network
 * adapter data, timestamp handling for values kept as tick strings in the user settings table,
 * request-string building, compressed JSON file storage, byte-size formatting and Windows service
 * control. Most time logic reads DateTimeNow, which passes the current tick count through
 * ConvertToDate, and stores times as Ticks.ToString(). ConvertToDate turns those long digit
 * strings back into a DateTime, so a value written by one method can be read by another.
 * GetMACAddress tries the enabled-adapter lookup first, falls back to listing every adapter
 * configuration, and then hashes whatever text it collected. Where exceptions are caught, they are
 * logged through Controller.Log and the method returns the value it already holds, often empty,
 * null or false.
 */
using talnenia.Common;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using talnenia.Controller.SQLite;
using talnenia.EntitlementDefinitions;
using talnenia.Resources;
using talnenia.Resources.Resources;

namespace talnenia.Controller
{
    public static class Utils
    {
        private static string postResult = String.Empty;

        /// <summary>
        /// Round-trips DateTime.Now through its tick string and ConvertToDate. A digit string
        /// longer than ten characters fails plain parsing and is rebuilt by the ticks branch, so
        /// the result carries the same tick count as Now.
        /// </summary>
        public static DateTime DateTimeNow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Utils.ConvertToDate((DateTime.Now.Ticks.ToString()));
            }
        }
        #region Mac ADDR Related

        private static readonly object macLock = new object();
        /// <summary>
        /// Serializes writes in SaveJSONToFile so two callers in this process don't write at the
        /// same moment. ReadJSONFromFile does not take this lock.
        /// </summary>
        private static readonly object fileLock = new object();

        /// <summary>
        /// Takes the MACAddress of the first IP-enabled adapter WMI returns. If that throws, for
        /// example when the property is null, it falls back to NetworkInterface. The two paths
        /// format the address differently: WMI gives colon-separated pairs and
        /// PhysicalAddress.ToString gives bare hex digits, so the hash in GetMACAddress depends on
        /// which path succeeded. It returns null when WMI finds no adapters, and empty when both
        /// paths throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetNetworkMACAddress()
        {
            string macAddress = string.Empty;
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = true");
                macAddress = searcher.Get().Cast<ManagementObject>().OrderBy(o => o["IPEnabled"]).Select(o => o["MACAddress"].ToString()).FirstOrDefault();
            }
            catch
            {
                try
                {
                    // Picks the interface with the highest reported Speed among those that are up
                    // and not loopback. First throws when none qualify, which lands in the catch
                    // and leaves macAddress empty.
                    macAddress = NetworkInterface.GetAllNetworkInterfaces().Where(ni => ni != null && ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback).OrderByDescending(ni => ni.Speed).First().GetPhysicalAddress().ToString();
                }
                catch (Exception e)
                {
                    Controller.Log(CommonUtil.GetCurrentMethodName(), e, LogCategory.Exception, LogPriority.Low, true);
                }
            }
            return macAddress;
        }

        /// <summary>
        /// Concatenates Description, a colon and MacAddress for every adapter configuration,
        /// enabled or not, with no separator between adapters. For example, two adapters give
        /// "A:mac1B:mac2". Convert.ToString turns missing values into empty text. The result is
        /// partial if the loop fails midway and empty if the query fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetWMIMACAddress()
        {
            StringBuilder sMacAddress = new StringBuilder();
            try
            {
                ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
                foreach (ManagementObject mo in query.Get())
                {
                    object description = mo["Description"];
                    sMacAddress.Append(Convert.ToString(description));
                    sMacAddress.Append(':');
                    object macAddress = mo["MacAddress"];
                    sMacAddress.Append(Convert.ToString(macAddress));
                }
                Controller.Log("WMI: " + sMacAddress.ToString(), LogCategory.Info, LogPriority.None);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }
            return sMacAddress.ToString();
        }

        /// <summary>
        /// Returns the Base64 of a SHA-256 taken over the UTF-8 identifier text with the salt bytes
        /// appended. A 32-byte hash always becomes a 44-character Base64 string, and hashedString
        /// stays empty only if hashing throws. An empty lookup still yields a hash of the salt
        /// bytes alone, not an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMACAddress()
        {
            string hashedString = string.Empty;
            StringBuilder sMacAddress = new StringBuilder();
            try
            {
                //Try to network address if it fails try get with WMI..
                sMacAddress.Append(GetNetworkMACAddress());
                // Appending a null or empty string leaves the builder at length 0, which triggers
                // the full WMI listing.
                if (sMacAddress == null || sMacAddress.Length <= 0)
                {
                    sMacAddress.Append(GetWMIMACAddress());
                }

            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
                // If anything above throws, the WMI listing is appended after whatever the builder
                // already holds.
                sMacAddress.Append(GetWMIMACAddress());
            }


            //Convert the MAC address into its hashed value using the SHA-256 if it is a valid non-empty MAC address
            if (sMacAddress != null)
            {
                byte[] macByteArray = Encoding.UTF8.GetBytes(sMacAddress.ToString());
                // GenerateSaltedHash appends these bytes after the text bytes, so changing them
                // changes every identifier this method produces.
                byte[] salt = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
                
                try
                {
                    hashedString = Convert.ToBase64String(GenerateSaltedHash(macByteArray, salt));
                }
                catch (Exception ex)
                {
                    Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
                }
            }

            return hashedString;
        }
        
        /// <summary>
        /// Copies the text bytes and then the salt bytes into one array of their combined length
        /// and hashes it. For example, a 17-character "00:11:22:AA:BB:CC" plus a 6-byte salt hashes
        /// 23 bytes. A null argument throws on Length, and GetMACAddress catches that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] GenerateSaltedHash(byte[] toHashText, byte[] salt)
        {
            // Create a hashing provider
            HashAlgorithm hashingProvider = new SHA256Managed();

            // Prepare the text string with salt appended
            var saltedText = new byte[toHashText.Length + salt.Length];
            for (var i = 0; i < toHashText.Length; i++)
            {
                saltedText[i] = toHashText[i];
            }

            for (var j = 0; j < salt.Length; j++)
            {
                saltedText[toHashText.Length + j] = salt[j];
            }

            // Compute the hash
            var hash = hashingProvider.ComputeHash(saltedText);
            return hash;
        }
        #endregion

        #region CommLayer

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PostToURL(string url, string data, string contentType)
        {
            return CommLayer.PostRequest(url, data, contentType);
        }

        /// <summary>
        /// Stores a hide-until value for each tool in the user settings table. The key is the
        /// column name, "_" and toolId, with a separate key family for credit hides.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HideTool(int toolId, int hours, bool isCreditHide)
        {
            var dateTimeNow = Utils.DateTimeNow;
            string dateString = "";
            // Any value above 1000 stores the resource text rather than ticks, so the stored value
            // in this case is not a time.
            if (hours > 1000)
            {
                dateString = talnenia.Resources.Resources.Resources.DontShowToolAgain;
            }
            else if (hours > 0)//hours == 0 will do show the tool again...
            {
                // For example, hours 24 stores the tick count 24 hours from now. Negative hours
                // fall through to the empty string, the same as 0.
                dateTimeNow = dateTimeNow.AddHours(hours);
                dateString = dateTimeNow.Ticks.ToString();
            }

            var toolIdString = UserDataTableColumns.HideToolExpiryDate + "_" + toolId;
            if (isCreditHide)
            {
                toolIdString = UserDataTableColumns.CreditHideToolExpiryDate + "_" + toolId;
            }
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, toolIdString, dateString, true);
        }

        /// <summary>
        /// Returns true when the stored next-start time is missing or has passed, and then stores
        /// now plus blackoutMinues. A stored time still in the future returns false and is left
        /// unchanged. A blackout of 0 always returns false and overwrites the stored time with now
        /// plus three days.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ToasterNextStart(int blackoutMinues)
        {
            if (blackoutMinues != 0)
            {
                var nextScanStr = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.ToasterNextStartDateTimeString);
                if (string.IsNullOrEmpty(nextScanStr) == false)
                {
                    var nextScanDateTime = Utils.ConvertToDate(nextScanStr);
                    if (Utils.DateTimeNow >= nextScanDateTime)
                    {
                        UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.ToasterNextStartDateTimeString,
                            Utils.DateTimeNow.AddMinutes(blackoutMinues).Ticks.ToString(), true);
                        return true;
                    }
                    //else
                    return false;
                }
                //else

                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.ToasterNextStartDateTimeString,
                    Utils.DateTimeNow.AddMinutes(blackoutMinues).Ticks.ToString(), true);
                return true;

            }

            // 3 * 24 * 60 = 4320 minutes.
            int defaultDeviceScanMinutes = 3 * 24 * 60;
            UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.ToasterNextStartDateTimeString,
               Utils.DateTimeNow.AddMinutes(defaultDeviceScanMinutes).Ticks.ToString(), true);
            return false;
        }

        /// <summary>
        /// Builds a positional, pipe-separated string from the priority entitlement, app version,
        /// stored language, UTC offset and scanType, ending in "|TS". The registration token is
        /// followed by an empty field, for example "...|token||2|TS" for scanType 2. Nothing here
        /// catches, so a null PriorityEntitlement throws NullReferenceException to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRequest(Int32 scanType)
        {
            var entitlementSerialnumber = EntitlementController.PriorityEntitlement.SerialNumber;
            var brandId = EntitlementController.PriorityEntitlement.BrandId.ToString();
            var productVersion = AppProperties.Instance.Version;
            var productId = EntitlementController.PriorityEntitlement.ProductId.ToString();
            var language = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.Language);
            var registrationToken = EntitlementController.PriorityEntitlement.RegistrationToken.ToString();
            if (String.IsNullOrEmpty(language)) language = "ENU";
            return "REQUEST=" + productId + "|" +
                brandId + "|" +
                productVersion + "|" +
                entitlementSerialnumber + "|" +
                language + "|" +
                Utils.GetTimeZone() + "|" +
                registrationToken + "|" +
                "|" + scanType.ToString() + "|TS";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string EncryptString(string requestStr)
        {
            return LockBoxFactory.EncryptStringToString(requestStr);
        }

        /// <summary>
        /// Uses the ProductVersion of the installed executable, found through the InstallLocation
        /// uninstall registry value. It falls back to the running assembly's version when the
        /// location is missing, the file does not exist or its ProductVersion is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCurrentProductVersion()
        {
            var productVersion = "";
            var productPath = CommonUtil.GetUninstallRegistryValue(AppProperties.Instance.UninstallRegPath, "InstallLocation");
            if (String.IsNullOrEmpty(productPath) == false)
            {
                var productFileFullPath = Path.Combine(productPath, AppProperties.Instance.ExecutableName);
                if (File.Exists(productFileFullPath))
                {
                    productVersion = FileVersionInfo.GetVersionInfo(productFileFullPath).ProductVersion;
                }
            }
            if (string.IsNullOrEmpty(productVersion))
            {
                productVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            }
            return productVersion;
        }

        /// <summary>
        /// Returns the first IPv4 address DNS lists for this host's name, in resolver order. IPv6
        /// entries are skipped, and the result is empty when no IPv4 entry exists or resolution
        /// throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetIPAddress()
        {
            var strManyHosts = "";

            try
            {
                var strHostName = Dns.GetHostName();
                IPHostEntry iphostentry = Dns.GetHostEntry(strHostName);
                foreach (IPAddress ipaddress in iphostentry.AddressList)
                {
                    if (ipaddress.AddressFamily == AddressFamily.InterNetwork)
                    {
                        strManyHosts = ipaddress.ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }
            return strManyHosts;
        }

        /// <summary>
        /// Formats the local UTC offset as a TimeSpan string, for example "-05:00:00" for five
        /// hours behind UTC. Because it is taken at DateTimeNow, the current daylight-saving state
        /// is reflected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTimeZone()
        {
            return System.TimeZone.CurrentTimeZone.GetUtcOffset(Utils.DateTimeNow).ToString();
        }

        /// <summary>
        /// Parses the input through ConvertToDate, so null or empty input renders the current time
        /// rather than failing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDateString(string anyCultureDate)
        {
            return ConvertToDate(anyCultureDate).ToString(ResourceUtil.DateTimeFormatStr, Controller.DateTimeFormat);
        }

        /// <summary>
        /// Shares ConvertToDate's fallbacks with GetDateString and differs only in the format
        /// string from ResourceUtil.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDateAndTimeString(string anyCultureDate)
        {
            return ConvertToDate(anyCultureDate).ToString(ResourceUtil.DateAndTimeFormatStr, Controller.DateTimeFormat);
        }

        /// <summary>
        /// Returns DateTime.Now for null or empty input. Otherwise it tries, in order:
        /// current-culture parsing, a tick count, exact yyyyMMdd in Controller.DateTimeFormat,
        /// general parsing with Controller.DateTimeFormat, and then en-US. When every attempt
        /// fails, the last TryParse leaves result at DateTime.MinValue, so unparseable text yields
        /// MinValue, not now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime ConvertToDate(string dateStr)
        {
            var result = DateTime.Now;
            if (string.IsNullOrEmpty(dateStr)) 
                return result;

            try
            {
                //both the current culture and invariant culture don't work if the input is "06/17/2013 09:34:22 PM"
                var ret = DateTime.TryParse(dateStr, out result);
                if (ret == false)
                {
                    long ticks = 0L;
                    // Length > 10 keeps short digit strings such as "20130617" out of this branch
                    // and sends them to the yyyyMMdd attempt, while present-day tick counts run to
                    // 18 digits. Ticks beyond DateTime.MaxValue make the constructor throw; the
                    // catch logs it and result stays MinValue.
                    if (dateStr.Length > 10 && Int64.TryParse(dateStr, out ticks))
                    {
                        result = new DateTime(ticks);
                    }
                    else if (DateTime.TryParseExact(dateStr, "yyyyMMdd", Controller.DateTimeFormat, DateTimeStyles.None, out result) == false)
                    {
                        if (DateTime.TryParse(dateStr, Controller.DateTimeFormat, DateTimeStyles.None, out result) == false)
                            DateTime.TryParse(dateStr, new CultureInfo("en-US"), DateTimeStyles.None, out result);
                    }                    
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }

            return result;
        }
        #endregion

        #region JSON Handlers
        /// <summary>
        /// Serializes with Json.NET's default settings and delegates to the string overload. A null
        /// object serializes to the text "null", which is then saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveJSONToFile(string fileName, Object contentObj)
        {
            try
            {
                string content = JsonConvert.SerializeObject(contentObj);
                Utils.SaveJSONToFile(fileName, content);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }
        }

        /// <summary>
        /// Returns without writing when fileName or content is null or empty, leaving any existing
        /// file untouched. Compression runs outside the lock so only the write is serialized, and
        /// the file is overwritten whole.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveJSONToFile(string fileName, string content)
        {
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(content))
                return;

            try
            {
                var compressedContent = CompressionUtils.StringCompressor.Compress(content);
                lock (fileLock)
                {
                    File.WriteAllText(fileName, compressedContent);
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }
        }

        /// <summary>
        /// Reverses SaveJSONToFile by reading the whole file and decompressing it into JSON text,
        /// not an object. It returns null for an empty file, and also, after logging, for a missing
        /// file or a failed decompression.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadJSONFromFile(string fileName)
        {
            try
            {
                string filecontent = File.ReadAllText(fileName);

                if (string.IsNullOrEmpty(filecontent) == false)
                    return CompressionUtils.StringCompressor.Decompress(filecontent);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }

            return null;
        }

        /// <summary>
        /// Returns true when the stored time is at most daysRange whole days old. Days truncates,
        /// so 7 days 23 hours counts as 7 and is within a range of 7. A missing setting is set to
        /// now and returns false, so later calls return true until the range passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsDateWithinRange(string settingsName, int daysRange)
        {
            var lastDataStr = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, settingsName);
            if (!string.IsNullOrEmpty(lastDataStr))
            {
                var lastDate = ConvertToDate(lastDataStr);
                if ((DateTimeNow - lastDate).Days > daysRange)
                    return false;                
            }
            else
            {
                var updatedTimeStr = DateTimeNow.Ticks.ToString();
                UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, settingsName, updatedTimeStr, true);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares fractional TotalHours, so 2.5 hours against a range of 2 is outside. Unlike
        /// IsDateWithinRange, a missing setting returns false without storing anything, so this
        /// keeps returning false until the setting is written elsewhere.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsHoursWithinRange(string settingsName, int hoursRange)
        {
            var lastDataStr = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, settingsName);
            if (!string.IsNullOrEmpty(lastDataStr))
            {
                var lastDate = ConvertToDate(lastDataStr);
                if ((DateTimeNow - lastDate).TotalHours > hoursRange)
                    return false;
            }
            else
            {
                return false;
            }

            return true;
        }
        #endregion
        private static readonly long KB_SIZE = 1024L;
        private static readonly long MB_SIZE = KB_SIZE * KB_SIZE;
        private static readonly long GB_SIZE = MB_SIZE * KB_SIZE;
        private static readonly long TB_SIZE = GB_SIZE * KB_SIZE;
        private static readonly long PB_SIZE = TB_SIZE * KB_SIZE;

        /// <summary>
        /// Divisors run from largest to smallest. The trailing 2 and 1 entries only choose labels
        /// by index from ResourceUtil.ByteStringFormats, so that array must line up with these
        /// seven entries.
        /// </summary>
        private static readonly long[] byteSizes = { PB_SIZE, TB_SIZE, GB_SIZE, MB_SIZE, KB_SIZE, 2L, 1L };

        /// <summary>
        /// Uses the first divisor the size reaches and rounds to two decimals. For example, 1536
        /// gives 1.5 with the label at index 4, and 1 gives 1 with the last label. Null returns
        /// empty, and so do zero and negative sizes, which match no entry.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormatBytes(Int64? size)
        {
            string result = "";
            if (!size.HasValue)
                return result;

            for (int i = 0; i < byteSizes.Length; i++)
            {
                if (size >= byteSizes[i])
                {
                    // The last two sizes (2 and 1) only pick "Bytes" or "Byte": the count is not divided.
                    double value = Math.Round(((double)size.Value) / (i < byteSizes.Length - 2 ? byteSizes[i] : 1L), 2);
                    result = String.Format("{0} {1}", value, ResourceUtil.ByteStringFormats[i]);
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the named service reports Running; pending states return false.
        /// Reading Status for a service that does not exist throws InvalidOperationException, which
        /// is logged, and the result stays false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsServiceRunning(string serviceName)
        {
            bool result = false;

            try
            {
                var serviceController = new ServiceController(serviceName);
                if (serviceController != null)
                {
                    result = serviceController.Status.Equals(ServiceControllerStatus.Running);
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }

            return result;
        }

        /// <summary>
        /// Calls NativeMethods.ChangeStartMode with Disabled before requesting the stop, so if that
        /// call throws, Stop is never reached. Stop only issues the request and this method does
        /// not wait for Stopped. It returns true when the service is already stopped or cannot
        /// stop, and false only when something throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StopWindowsService(string serviceName)
        {
            try
            {
                var serviceController = new ServiceController(serviceName);
                if (serviceController != null)
                {
                    if (!serviceController.Status.Equals(ServiceControllerStatus.Stopped) && serviceController.CanStop)
                    {
                        NativeMethods.ChangeStartMode(serviceController, ServiceStartMode.Disabled);
                        serviceController.Stop();
                        serviceController.Refresh();
                        serviceController.Close();
                    }
                }
            }
            catch(Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
                return false;
            }

            return true;
        }
    }
}
