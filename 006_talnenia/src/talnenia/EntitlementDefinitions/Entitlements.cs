/*
 * The entitlement service's data types (talnenia.EntitlementDefinitions.Entitlements), which the
 * tree uses and no file holds: the request, the reply with its feature entitlements, the feature
 * and error codes, and the event argument that carries a reply.
 */
using System;
using System.Collections.Generic;

namespace talnenia.EntitlementDefinitions.Entitlements
{
    /// <summary>One feature of a licence and its value (a flag, a count, an interval or a URL).</summary>
    public class Entitlement
    {
        public Entitlement()
        {
        }

        public Entitlement(Entitlement other)
        {
            FeatureID = other.FeatureID;
            Value = other.Value;
        }

        public EntitlementFeatureType FeatureID { get; set; }

        public object Value { get; set; }
    }

    /// <summary>What the client asks the service about: the key, the e-mail and this machine.</summary>
    public class EntitlementRequest
    {
        public string SerialNumber { get; set; }
        public string EmailAddress { get; set; }
        public string MachineId { get; set; }
        public string ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public string ProductVersion { get; set; }
    }

    /// <summary>The service's reply. A positive ErrorCode (an EntitlementErrorCode) means it refused.</summary>
    public class EntitlementResponseMessage
    {
        public int ErrorCode { get; set; }
        public string SerialNumber { get; set; }
        public string EmailAddress { get; set; }
        public int ProductId { get; set; }
        public int BrandId { get; set; }
        public string RegistrationToken { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string BaseUpdateUrl { get; set; }
        public string AlvovioPSN { get; set; }
        /// <summary>Ticks or a date; empty when the licence does not expire.</summary>
        public string ExpiryDate { get; set; }
        public List<Entitlement> Entitlements { get; set; } = new List<Entitlement>();
    }

    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T item)
        {
            Item = item;
        }

        public T Item { get; private set; }
    }

    /// <summary>The service's codes (EC_*) and the activation codes that the dashboard shows.</summary>
    public enum EntitlementErrorCode
    {
        SuccessStandAlone = 0,
        NetworkError = 1,
        InvalidKey = 2,
        EndorsementExpired = 3,
        ServerDown = 4,
        NoEndorsementFound = 5,
        HomeLicenseMatchingFailed = 6,
        KeyAlreadyInUse = 7,
        EndorsementNotFound = 8,
        EmailNotFound = 9,
        NoUseridAssociatedWithEndorsement = 10,

        EC_SERVER_ERROR = 100,
        EC_SERVER_REJECTED = 101,
        EC_INVALID_KEY = 102,
        EC_EXPIRED_KEY = 103,
        EC_INACTIVE_KEY = 104,
        EC_ACTIVATION_COUNT_EXCEEDED = 105,
        EC_EMAIL_MISMATCH = 106,
        EC_NO_RECORD_FOUND = 107,
        EC_UNBILLED_ORDER = 108,
        EC_CUSTOMER_DATA_NOT_FOUND = 109
    }

    /// <summary>Kinds of licence that parts name (by alias) and read no member of.</summary>
    public enum EntitlementType
    {
    }

    public enum EntitlementCRSType
    {
    }

    /// <summary>The features a licence can carry, one for each that the tree reads.</summary>
    public enum EntitlementFeatureType
    {
        // products (the value is the product's installer URL)
        SystemMechanic,
        PrivacyGuardian,
        MalwareKiller,
        BM_PrivacyGuardianEntitlement,
        BM_MalwareKillerEntitlement,

        // intervals and limits
        EntitlementCheckUpdateInterval,
        UpdateCheckInterval,
        ActiveSyncProgramsUpdateInterval,
        ToasterCheckForNotificationInterval,
        SystemMechanic_TUDsDownload_Interval,
        RepairLimit,

        // web pages: the base address of the product's pages
        PageUrl,

        // licence kind
        FreeProduct,
        PaidVersionProduct,
        RetailProduct,
        ScanProduct,
        KeylessState,
        Ultimate,
        SMFamily,
        PaidByePass,
        CheckForSerialNumber,
        InstallOnAnotherComputer,
        SendBugReport,
        RunOnStart,

        // updates and notifications
        ProductUpdate,
        TUDsUpdate,
        TudsPost,
        Toaster,

        // screens
        Dashboard,
        Tools,
        ActiveCare,
        LiveBoost,
        InternetSecurity,
        Reports,
        Repair,
        ToolBoxClean,
        ToolBoxSpeedUp,
        ToolBoxProtect,
        ToolBoxRecover,
        ToolBoxManage,

        // recommendations
        ShowPGRecommendation,
        ShowPGFreeRecommendation,
        ShowMKRecommendation,
        ShowMKFreeRecommendation,
        ShowBPRecommendation,
        ShowBPFreeRecommendation,

        // tools
        SystemShield,
        RegistryCleanup,
        InternetCleanup,
        WindowsCleanup,
        ToolAllInOnePCCleanup,
        Advanceduninstaller,
        SuperControlPanel,
        DS,
        DriveScrubber,
        SearchRecovery,
        SecurityOptimizer,
        PrivacyShield,
        ConfigureSystemRestore,
        SystemRestore,
        SystemTrubleshooter,
        StartupOptimizer,
        MemoryMechanic,
        ProgramAccelerator,
        DiskDefrag,
        NetBooster
    }
}
