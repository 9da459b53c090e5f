/*
 * Result and item classes of single tools. Each reads, from the raw JSON the engine returns, the
 * members its callers use, under the camelCase of the member's name as MemInfoToolResult does.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json.Linq;
using talnenia.Common;
using talnenia.Controller;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class NetBoosterToolResult : ToolResultModelBase
    {
        public NetBoosterToolResult(object RawResult) : base(RawResult) { }

        public bool OptimalTCPConfiguration { get; private set; }

        /// <summary>The TCP settings now, as Windows ships them and as they were before the first change.</summary>
        public NetBoosterTCPSettings CurrentTCP { get; private set; }
        public NetBoosterTCPSettings DefaultTCP { get; private set; }
        public NetBoosterTCPSettings OriginalTCP { get; private set; }

        public string CurrentDNSServer { get; private set; }
        public string OriginalDNSServer { get; private set; }
        /// <summary>A DNS server faster than the current one; null when none was found.</summary>
        public string FasterDNSServerFound { get; private set; }

        /// <summary>
        /// Runs the base reading first, then fills this class's members from RawData.
        /// </summary>
        public override void Deserialize()
        {
            base.Deserialize();
            // Read only when RawData is a JObject and the value is a plain JValue. Otherwise the
            // flag keeps what it had, which is false on a new object.
            if (RawData is JObject && RawData.optimalTCPConfiguration is JValue)
                OptimalTCPConfiguration = (bool)RawData.optimalTCPConfiguration;
            // raw is null when RawData is not a JObject. Through ?. every read below then gives
            // null, so all three settings objects read zeros and the DNS strings are null. A
            // missing key also gives null.
            JObject raw = RawData as JObject;
            CurrentTCP = new NetBoosterTCPSettings(raw?["currentTCP"]);
            DefaultTCP = new NetBoosterTCPSettings(raw?["defaultTCP"]);
            OriginalTCP = new NetBoosterTCPSettings(raw?["originalTCP"]);
            CurrentDNSServer = (string)raw?["currentDNSServer"];
            OriginalDNSServer = (string)raw?["originalDNSServer"];
            FasterDNSServerFound = (string)raw?["fasterDNSServerFound"];
        }
    }

    /// <summary>
    /// One set of TCP settings, read under the names the net tuner writes them with
    /// (PerformNetTunerTCPAction); a missing value reads 0.
    /// </summary>
    public class NetBoosterTCPSettings
    {
        public NetBoosterTCPSettings(JToken settings)
        {
            // Gives 0 when settings is not a JObject (null included) and when the key is missing
            // or null, so 0 and "absent" look alike. For {"tcpMTU":1500}, MTU_Value is 1500 and
            // the other thirteen values are 0.
            Func<string, int> read = name => settings is JObject ? (int?)settings[name] ?? 0 : 0;
            MTU_Value = read("tcpMTU");
            ADD_ON_CONGESTION_PRV = read("tcpAddOnCongPrv");
            CHIMMEY_OFFLOAD_STATE = read("tcpChimneyOff");
            Non_Sack_RTT_Resiliency = read("tcpNonSackRTT");
            RCV_SEGMENT_COAL_STATE = read("tcpRcvSegment");
            NET_DMA_STATE = read("tcpNetDMAstate");
            InitialRTO = read("tcpInitialRTO");
            RCV_WIN_AUTO_TUN = read("tcpRcvWinAutoTun");
            RCV_SIDE_SCALING_STATE = read("tcpRcvSideScaling");
            MaxSYNRetransmissions = read("tcpSynRetrans");
            NaglesAlgorithmState = read("tcpNaglesAlgState");
            ECN_CAPABILITY = read("tcpEcn");
            DIRECT_DCA = read("tcpDirectDCA");
            RFC_1323_TIMESTAMPS = read("tcpRFC1323ts");
        }

        public int MTU_Value { get; private set; }
        public int ADD_ON_CONGESTION_PRV { get; private set; }
        public int CHIMMEY_OFFLOAD_STATE { get; private set; }
        public int Non_Sack_RTT_Resiliency { get; private set; }
        public int RCV_SEGMENT_COAL_STATE { get; private set; }
        public int NET_DMA_STATE { get; private set; }
        public int InitialRTO { get; private set; }
        public int RCV_WIN_AUTO_TUN { get; private set; }
        public int RCV_SIDE_SCALING_STATE { get; private set; }
        public int MaxSYNRetransmissions { get; private set; }
        public int NaglesAlgorithmState { get; private set; }
        public int ECN_CAPABILITY { get; private set; }
        public int DIRECT_DCA { get; private set; }
        public int RFC_1323_TIMESTAMPS { get; private set; }
    }

    /// <summary>
    /// The connection repair result; its ConnectionAvailable stands in InternetConnectionToolResult.
    /// </summary>
    public class ConnectionRepairToolResult : InternetConnectionToolResult
    {
        public ConnectionRepairToolResult(object RawResult) : base(RawResult) { }
    }

    public class PrivacyShieldToolResult : ToolResultModelBase
    {
        public PrivacyShieldToolResult(object RawResult) : base(RawResult) { }

        public bool? telemetry_enabled { get; private set; }
        public bool? wifisense_enabled { get; private set; }
        public bool? wudo_enabled { get; private set; }

        /// <summary>
        /// Each flag stays null when RawData is not a JObject and when its key is missing or null,
        /// because the dynamic JObject lookup returns null for an absent member and casts to bool?
        /// as null.
        /// </summary>
        public override void Deserialize()
        {
            base.Deserialize();
            if (RawData is JObject)
            {
                telemetry_enabled = (bool?)RawData.telemetry_enabled;
                wifisense_enabled = (bool?)RawData.wifisense_enabled;
                wudo_enabled = (bool?)RawData.wudo_enabled;
            }
        }
    }

    public class SoftwareInventoryItem : BaseProblemItem
    {
        public SoftwareInventoryItem(object item) : base(item)
        {
            // When the item is not a JObject, raw is null and all four values stay null. A missing
            // key also leaves its value null.
            JObject raw = item as JObject;
            Publisher = (string)raw?["publisher"];
            InstallDate = (DateTime?)raw?["installDate"];
            Size = (long?)raw?["size"];
            Version = (string)raw?["version"];
        }

        public string Publisher { get; private set; }
        public DateTime? InstallDate { get; private set; }
        public long? Size { get; private set; }
        public string Version { get; private set; }
    }

    public class SoftwareInventoryToolResult : ToolResultModelBase
    {
        public enum SortOrder { SortByName, SortByPublisher, SortByInstallDate, SortBySize, SortByVersion }

        public SoftwareInventoryToolResult(object RawResult) : base(RawResult) { }

        public ObservableCollection<SoftwareInventoryItem> InventoryItems { get; set; }

        /// <summary>The items in the order and direction asked for, as a new collection.</summary>
        public ObservableCollection<SoftwareInventoryItem> SortBy(ObservableCollection<SoftwareInventoryItem> itemsList, SortOrder sortOrder, SortDirection sortDirection)
        {
            // The direction is stored on Items and not passed to SortData, so it stays set on
            // Items after this call. SortBy sorts the list it is given, which need not be
            // InventoryItems.
            Items.SortingDirection = sortDirection;
            switch (sortOrder)
            {
                case SortOrder.SortByPublisher:
                    return Items.SortData(itemsList, x => x.Publisher);
                case SortOrder.SortByInstallDate:
                    return Items.SortData(itemsList, x => x.InstallDate);
                case SortOrder.SortBySize:
                    return Items.SortData(itemsList, x => x.Size);
                case SortOrder.SortByVersion:
                    return Items.SortData(itemsList, x => x.Version);
                // SortByName and any value outside the enum both fall here and sort by
                // DisplayName.
                default:
                    return Items.SortData(itemsList, x => x.DisplayName);
            }
        }

        /// <summary>
        /// InventoryItems is replaced by a new collection on each call, so it is empty when Items
        /// is missing or not an array. These items go only to InventoryItems, not to the base Items
        /// collection.
        /// </summary>
        public override void DeserializeItems()
        {
            base.DeserializeItems();
            InventoryItems = new ObservableCollection<SoftwareInventoryItem>();
            if (RawData.Items is JArray)
                foreach (var item in RawData.Items)
                    InventoryItems.Add(new SoftwareInventoryItem(item));
        }
    }

    public class MemoryDefragToolResult : ToolResultModelBase
    {
        public MemoryDefragToolResult(object RawResult) : base(RawResult) { }

        public int MemoryLoad { get; private set; }
        public long? TotalMemory { get; private set; }
        public long? AvailableMemory { get; private set; }
        public long? RecoveredMemory { get; private set; }
        public string TotalMemoryFmt { get; private set; }
        public string AvailableMemoryFmt { get; private set; }
        public string MemoryInUseFmt { get; private set; }
        public string RecoveredMemoryFmt { get; private set; }

        public override void Deserialize()
        {
            base.Deserialize();
            // When RawData is not a JObject, every value keeps its default: MemoryLoad 0 and the
            // rest null.
            if (!(RawData is JObject))
                return;
            if (RawData.memoryLoad is JValue)
                MemoryLoad = (int)RawData.memoryLoad;
            TotalMemory = (long?)RawData.totalMemory;
            AvailableMemory = (long?)RawData.availableMemory;
            RecoveredMemory = (long?)RawData.recoveredMemory;
            TotalMemoryFmt = Utils.FormatBytes(TotalMemory);
            AvailableMemoryFmt = Utils.FormatBytes(AvailableMemory);
            // Nullable subtraction gives null when either figure is null. With 8,000 total and
            // 3,000 available, 5,000 bytes in use are formatted.
            MemoryInUseFmt = Utils.FormatBytes(TotalMemory - AvailableMemory);
            // RecoveredMemoryFmt stays null when the result has no recovered figure.
            // OverviewViewModel's memory text tests it for empty to choose between its two texts.
            if (RecoveredMemory != null)
                RecoveredMemoryFmt = Utils.FormatBytes(RecoveredMemory);
        }
    }

    /// <summary>
    /// Adds nothing to ToolResultModelBase; the class only gives this tool's results their own
    /// type, like the registry compactor and registry cleaner sub-tool results.
    /// </summary>
    public class JunkCleanerToolResult : ToolResultModelBase
    {
        public JunkCleanerToolResult(object RawResult) : base(RawResult) { }
    }

    public class IncineratorResultModel : ToolResultModelBase
    {
        public IncineratorResultModel(object RawResult) : base(RawResult) { }

        public bool? IsInstalled { get; private set; }
        public bool? IsEnabled { get; private set; }

        public override void Deserialize()
        {
            base.Deserialize();
            // Both flags stay null when RawData is not a JObject or a key is missing.
            if (RawData is JObject)
            {
                IsInstalled = (bool?)RawData.isInstalled;
                IsEnabled = (bool?)RawData.isEnabled;
            }
        }
    }

    public class RegistryCompactorToolResult : ToolResultModelBase
    {
        public RegistryCompactorToolResult(object RawResult) : base(RawResult) { }
    }

    public class StoredPasswordsToolResult : ToolResultModelBase
    {
        public StoredPasswordsToolResult(object RawResult) : base(RawResult) { }

        /// <summary>How many stored passwords the result lists.</summary>
        public int StoredPasswords { get; private set; }

        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // Each raw item becomes a StoredPasswordItem. Nothing is added when Items is missing
            // or not an array.
            if (RawData.Items is JArray)
                foreach (var item in RawData.Items)
                    Items.Add(new StoredPasswordItem(item));
            // Counts all of Items after the loop, so the count includes anything
            // base.DeserializeItems left there.
            StoredPasswords = Items.Count;
        }
    }

    public class SearchRecoverItem : BaseProblemItem
    {
        public SearchRecoverItem(object item) : base(item) { }
    }

    public class SearchRecoverToolResult : ToolResultModelBase
    {
        public SearchRecoverToolResult(object RawResult) : base(RawResult) { }

        /// <summary>The scan session that a later Recover names under "Volume".</summary>
        public string SessionID { get; private set; }

        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // Read before the items and whether or not Items is an array; it is null when the key
            // is missing.
            SessionID = (string)RawData.sessionID;
            if (RawData.Items is JArray)
                foreach (var item in RawData.Items)
                    Items.Add(new SearchRecoverItem(item));
        }
    }

    /// <summary>A file the search and recover scan reports, as SearchRecoverModel parses it.</summary>
    public class SRFileFound
    {
        public SRFileFound(string virusName, string fileName, long size, DateTime dateModified, SRFileCondition condition, int virusType)
        {
            VirusName = virusName;
            FileName = fileName;
            Size = size;
            DateModified = dateModified;
            Condition = condition;
            VirusType = virusType;
        }

        public string VirusName { get; private set; }
        public string FileName { get; private set; }
        public long Size { get; private set; }
        public DateTime DateModified { get; private set; }
        public SRFileCondition Condition { get; private set; }
        public int VirusType { get; private set; }
    }

    public class AntivirusItemList : FirewallItemList
    {
        /// <summary>
        /// The dynamic argument is cast to object because C# cannot dynamically dispatch a
        /// constructor initializer. The cast binds the base constructor at compile time.
        /// </summary>
        public AntivirusItemList(dynamic items) : base((object)items) { }
    }

    public class AntiSpywareItemList : FirewallItemList
    {
        public AntiSpywareItemList(dynamic items) : base((object)items) { }
    }

    public class ReliabilityItemList : List<JToken>
    {
        public ReliabilityItemList(object items)
        {
            // Takes the array's tokens as they are. Anything but a JArray, null included, leaves
            // the list empty.
            if (items is JArray)
                AddRange((JArray)items);
        }
    }

    public class StabilityIndexValueList : List<JToken>
    {
        public StabilityIndexValueList(object values)
        {
            // Same rule as ReliabilityItemList: only a JArray fills the list, and any other value
            // leaves it empty.
            if (values is JArray)
                AddRange((JArray)values);
        }
    }

    /// <summary>A logical drive of a drive list; the list totals its sizes.</summary>
    public class LDriveItem : NotificationObject
    {
        /// <summary>
        /// Backing fields of the two properties that raise change notices.
        /// </summary>
        private bool isSelected;
        private int currentProgress;

        public LDriveItem(dynamic drive)
        {
            // Missing sizes read 0, missing flags read false, and a missing drive name stays null.
            // @fixed is needed because fixed is a C# keyword.
            TotalSpace = (long?)drive.totalSpace ?? 0;
            FreeSpace = (long?)drive.freeSpace ?? 0;
            Drive = (string)drive.drive;
            IsSSD = (bool?)drive.isSSD ?? false;
            IsNTFS = (bool?)drive.isNTFS ?? false;
            Fixed = (bool?)drive.@fixed ?? false;
        }

        public long TotalSpace { get; private set; }
        public long FreeSpace { get; private set; }
        /// <summary>The drive's root, e.g. "C:\".</summary>
        public string Drive { get; private set; }
        public bool IsSSD { get; private set; }
        public bool IsNTFS { get; private set; }
        /// <summary>A fixed (not removable or network) drive.</summary>
        public bool Fixed { get; private set; }
        /// <summary>The drive's kind as the PC status page shows it (SSD or regular).</summary>
        public string DriveTypeFmt { get; set; }

        /// <summary>Whether the user picked the drive in a drive list.</summary>
        public bool IsSelected
        {
            get { return isSelected; }
            // Raises the change notice on every set, even when the value does not change.
            set { isSelected = value; RaisePropertyChanged(() => IsSelected); }
        }

        /// <summary>How far a tool running on the drive has come.</summary>
        public int CurrentProgress
        {
            get { return currentProgress; }
            set { currentProgress = value; RaisePropertyChanged(() => CurrentProgress); }
        }
    }

    /// <summary>A physical drive of a drive list; the list totals its sizes.</summary>
    public class PDriveItem : LDriveItem
    {
        /// <summary>
        /// Casts to object for the same constructor-initializer reason as AntivirusItemList.
        /// </summary>
        public PDriveItem(dynamic drive) : base((object)drive) { }
    }

    public class MemSlotItem
    {
        public MemSlotItem(JToken slot) { }
    }

    public class PageFileItem
    {
        public PageFileItem(JToken file) { }
    }

    /// <summary>A fragmented file a defrag result lists for its drive.</summary>
    public class FragmentedFile
    {
        public FragmentedFile(object file) { }
    }

    public class RegistryCleanerSubToolResult : ToolResultModelBase
    {
        public RegistryCleanerSubToolResult(object RawResult) : base(RawResult) { }
    }

    /// <summary>
    /// One startup source of the startup optimizer (run keys, startup folder, tasks); its items are
    /// startup entries of the matching kind.
    /// </summary>
    public class StartupSubtoolResult : ToolResultModelBase
    {
        public StartupSubtoolResult(object RawResult) : base(RawResult) { }

        /// <summary>
        /// Hides the base Items with a new list built on each get. It keeps only StartupItemBase
        /// entries and is null when base.Items is null. Adding to the returned list does not change
        /// the stored items.
        /// </summary>
        public new List<StartupItemBase> Items => base.Items?.OfType<StartupItemBase>().ToList();

        /// <summary>
        /// Items are added through base.Items because the Items getter here returns a copy.
        /// </summary>
        public override void DeserializeItems()
        {
            base.DeserializeItems();
            if (!(RawData.Items is JArray))
                return;
            foreach (var item in RawData.Items)
            {
                // The item class follows ToolID. For example, StartupOptimizerServices gives
                // StartupServiceItem, and any ToolID not named here gives StartupTaskItem.
                if (ToolID == ToolEnum.StartupOptimizerStartupFolder)
                    base.Items.Add(new StartupFolderItem(item));
                else if (ToolID == ToolEnum.StartupOptimizerRunKeys)
                    base.Items.Add(new StartupFileItem(item));
                else if (ToolID == ToolEnum.StartupOptimizerServices)
                    base.Items.Add(new StartupServiceItem(item));
                else
                    base.Items.Add(new StartupTaskItem(item));
            }
        }
    }

    /// <summary>
    /// RestorePointItem, RecycleBinItem, CertificateItem and WindowsCleanerItem add nothing to
    /// BaseProblemItem; each only gives its tool's items their own type.
    /// </summary>
    public class RestorePointItem : BaseProblemItem
    {
        public RestorePointItem(object item) : base(item) { }
    }

    public class RecycleBinItem : BaseProblemItem
    {
        public RecycleBinItem(object item) : base(item) { }
    }

    public class CertificateItem : BaseProblemItem
    {
        public CertificateItem(object item) : base(item) { }
    }

    public class WindowsCleanerItem : BaseProblemItem
    {
        public WindowsCleanerItem(object item) : base(item) { }
    }
}
