/*
 * Reads a driver-update JSON payload, which the base class keeps as RawData, into read-only
 * properties. The base Deserialize runs first. Each driver field is then copied by dynamic member
 * access on the JObject. The download size becomes display text through Utils.FormatBytes. Both
 * dates are re-parsed and reduced to short date strings, so PublishedDate is first taken raw and
 * then overwritten.
 */
using System;
using Newtonsoft.Json.Linq;
using talnenia.Controller;

namespace talnenia.SDKModels
{
    public class DriverUpdaterItem : BaseProblemItem
    {
        public int? Priority { get; private set; }
        public int? DeviceStatus { get; private set; }
        public string Identity { get; private set; }
        public bool? IsUninstallable { get; private set; }
        /// <summary>
        /// Set only inside the null-checked block below, so it stays null when the payload has no
        /// DriverDate.
        /// </summary>
        public string DriverDate { get; private set; }
        public string HardwareId { get; private set; }
        public string DriverClass { get; private set; }
        public string Manufacturer { get; private set; }
        public string DriverDescription { get; private set; }
        public string ClassGUID { get; private set; }
        public int? DeviceProblemNumber { get; private set; }
        public string DeviceType { get; private set; }
        public bool? IsDownloaded { get; private set; }
        public string PublishedDate { get; private set; }
        public string DriverModel { get; private set; }
        public bool? IsInstalled { get; private set; }
        public bool? Mandatory { get; private set; }
        public bool? IsBeta { get; private set; }
        public bool? RebootRequired { get; private set; }
        public string Provider { get; private set; }
        public string Title { get; private set; }
        /// <summary>
        /// Holds formatted text from Utils.FormatBytes rather than a raw byte count.
        /// </summary>
        public string DownloadSize { get; private set; }
        public int? Type { get; private set; }
        public string Eula { get; private set; }

        #region Ctor

        public DriverUpdaterItem(object item) : base(item)
        {
            
        }

        #endregion Ctor

        public override void Deserialize()
        {
            // Lets the base class read its own part of the payload before the driver-specific
            // fields are taken.
            base.Deserialize();

            // Any payload that is not a JObject leaves every property declared here at its default
            // of null.
            if (RawData is JObject)
            {
                Priority = RawData.Priority;
                DeviceStatus = RawData.DeviceStatus;
                Identity = RawData.Identity;
                IsUninstallable = RawData.IsUninstallable;
                HardwareId = RawData.HardwareId;
                DriverClass = RawData.DriverClass;
                Manufacturer = RawData.Manufacturer;
                DriverDescription = RawData.DriverDescription;
                ClassGUID = RawData.ClassGUID;
                DeviceProblemNumber = RawData.DeviceProblemNumber;
                DeviceType = RawData.DeviceType;
                IsDownloaded = RawData.IsDownloaded;
                // This raw value is replaced by the short date form below whenever the payload
                // holds a PublishedDate.
                PublishedDate = RawData.PublishedDate;
                DriverModel = RawData.DriverModel;
                IsInstalled = RawData.IsInstalled;
                Mandatory = RawData.Mandatory;
                IsBeta = RawData.IsBeta;
                RebootRequired = RawData.RebootRequired;
                Provider = RawData.Provider;
                Title = RawData.Title;
                // The size is cast to long? before formatting because FormatBytes takes a long?; a
                // missing or null size gives empty text.
                DownloadSize = Utils.FormatBytes((long?)RawData.DownloadSize);
                Type = RawData.Type;
                Eula = RawData.Eula;

                if (RawData.DriverDate != null)
                {
                    // Parsing and ToShortDateString both use the current culture, so the shown
                    // date follows the machine's regional settings.
                    DateTime driverDate = DateTime.Parse(RawData.DriverDate);
                    DriverDate = driverDate.ToShortDateString();
                }
                if (RawData.PublishedDate != null)
                {
                    DateTime publishedDate = DateTime.Parse(RawData.PublishedDate);
                    PublishedDate = publishedDate.ToShortDateString();
                }
            }
        }
    }
}
