/*
 * Stand-in for talnenia.SDK.Interop, the COM interface of the native engine that does the system
 * work (Windows only): the enums the tree uses. ToolEnum values follow the number in an mk_ name,
 * which the names of the same tools share (INTERNET_CLEANER is 30, as the dashboard and Options read
 * it); 4030, 4200 and 5010 are the ids the tree tests by number (recycle bin and certificate results
 * of the windows cleaner, the junk cleaner); the rest are numbered from 1000 on.
 */
namespace talnenia.SDK.Interop
{
    public enum ToolEnum
    {
        None = 0,
        mk_ActiveCare_1 = 1,
        mk_SystemCleanup_10 = 10,
        mk_PCCleanup_20 = 20,
        mk_Toolbox_InternetCleaner_30 = 30,
        mk_Toolbox_WindowsCleaner_40 = 40,
        mk_Toolbox_RegistryRepair_60 = 60,
        mk_StartupProgramOptimization_90 = 90,
        mk_SecurityOptimizer_130 = 130,
        mk_Toolbox_MemoryMechanic_140 = 140,
        mk_Toolbox_DefragmentationStatus_190 = 190,
        mk_PrivacyShield_290 = 290,
        mk_Toolbox_StoredPasswords_295 = 295,
        mk_Toolbox_NetBooster_400 = 400,
        mk_Toolbox_RepairConnection_410 = 410,
        mk_Toolbox_OptiCore_470 = 470,
        mk_Toolbox_RAMJet_480 = 480,
        mk_SystemShield_540 = 540,
        mk_AntivirusDetection_PremiumNoAVDetected_541 = 541,
        mk_AntivirusDetection_DefsOutOfDateDetected_542 = 542,
        mk_AntivirusDetection_UninstallConflictingAV_543 = 543,
        mk_Toolbox_PrivacyGuardian_570 = 570,
        mk_Toolbox_MirrorMechanic_580 = 580,
        AcceleWrite = 1000,
        AcceleWriteNew = 1001,
        ACR = 1002,
        ACRE = 1003,
        ACRG = 1004,
        ActionAccelerator = 190,
        All = 1006,
        AntivirusScanInformationTool = 1007,
        ASSET = 1008,
        Blue_Screen_Protection = 1009,
        BSM = 1010,
        CKDSK = 1011,
        CKFIT = 1012,
        CKREG = 1013,
        CLEAN = 1014,
        Cleaner = 1015,
        clearNewsandWeather = 1016,
        CMD = 1017,
        Cureit = 1018,
        DISK_DEFRAG = 190,
        DISK_DEFRAG_DLL = 1020,
        DRAW = 1021,
        DTU = 1022,
        FBM = 1023,
        Get_StarupItems = 1024,
        GuardMode = 1025,
        HardDriveKeeper = 1026,
        HomePage = 1027,
        HotFix = 1028,
        IBU = 1029,
        Incinerator = 1030,
        INTERNET_CLEANER = 30,
        INTERNET_CLEANER_DLL = 1032,
        javaCookies = 1033,
        JIL = 1034,
        JTRN = 1035,
        junkCleanup = 1036,
        LabelMalwareKiller = 1037,
        LabelSystemShield = 1038,
        LabelUninstallInvalidAV = 1039,
        LabelUninstallMissingAV = 1040,
        LabelUpdateAntivirusAndScan = 1041,
        Mem = 1042,
        MEMORY_DEFRAG = 140,
        MEMORY_DEFRAG_DLL = 1044,
        MIGRCAFES = 1045,
        MRT = 1046,
        MUP = 1047,
        NET_BOOSTER = 400,
        NET_BOOSTER_DLL = 1049,
        NETBOOST = 1050,
        NETBOOSTER = 1051,
        NetBooster = 400,
        newsandweather = 1053,
        OneClickFix = 1054,
        OptimizeStartup = 1055,
        OptimizeSystemDrive = 1056,
        PCCleanupInternet = 1057,
        PCCleanupRegistry = 1058,
        PCCleanupWindows = 1059,
        PCScan = 1060,
        PND = 1061,
        Privacy = 1062,
        PRIVACY_SHIELD = 290,
        PRIVACY_SHIELD_DLL = 1064,
        PrivacyControl = 1065,
        PrivacyGuardian = 1066,
        recoveryFolder = 1067,
        REGISTRY = 1068,
        registry = 1069,
        REGISTRY_CLEANER = 60,
        REGISTRY_COMPACTOR = 1071,
        REGISTRY_TUNER_DLL = 1072,
        RegistryCleaner = 1073,
        RegistrySafetyNetTool = 1074,
        Renew_License = 1075,
        REPAIR_CONNECTION_DLL = 1076,
        REPAIR_INTERNET = 410,
        SAS = 1078,
        ScheduleRepair = 1079,
        SecureDelete = 1080,
        SECURITY = 1081,
        Security = 1082,
        SECURITY_OPTIMIZER_DLL = 1083,
        SecurityOptimizer = 130,
        SecurityTool = 1085,
        SMART_CARE_DLL = 1086,
        SoftwareInventory = 1087,
        STARTUP = 1088,
        STARTUP_OPTIMIZER_DLL = 1089,
        StartupOptimizer = 1090,
        StartupOptimizerRunKeys = 1091,
        StartupOptimizerServices = 1092,
        StartupOptimizerStartupFolder = 1093,
        StorageInfo = 1094,
        STORED_PASSWORDS_DLL = 1095,
        SUPER = 1096,
        SYNC095 = 1097,
        SystemAV = 1098,
        Threat = 1099,
        ToolsCommonInit = 1100,
        ToolUnknown = 1101,
        UFA = 1102,
        UnifiedRepair = 1103,
        Update = 1104,
        WINDOWS_CLEANER = 40,
        WINDOWS_CLEANER_DLL = 1106,
        windowsInternetCache = 1107,
        youtubevideos = 1108,
        mk_StartupOptimization_BG_8050 = 8050,
        RecycleBin = 4030,
        Certificates = 4200,
        JunkCleaner = 5010
    }

    /// <summary>Analyze and Repair name the same actions as ToolActionAnalyze and ToolActionRepair.</summary>
    public enum ActionEnum
    {
        None = 0,
        ToolActionAnalyze = 1,
        ToolActionRepair = 2,
        ToolActionUndo = 3,
        Analyze = ToolActionAnalyze,
        Repair = ToolActionRepair,
        Clean = ToolActionRepair,
        ANALYZE = 10, ATO_CMD_REPAIR, AcceleWriteDisable, AcceleWriteEnable, Accelerate, DEFAULT, DIAGNOSTIC,
        DisableIncinerator, EnableIncinerator, FirewallCheck, Fix, Full, GetCurrentStatus, GetIncineratorStatus,
        Get_Items, Measure, RESOLUTION, Recover, Remediate_DisabledFirewall, Remediate_InactiveFirewall,
        RetrieveProblems, Scan, Start, Stop, Uninstall
    }

    public enum ErrorEnum
    {
        ToolErrorNone = 0,
        SUCCESS = ToolErrorNone,
        Failed = 1,
        COMPLETED_WITH_FAILURES = 2
    }

    public enum CustomDataType
    {
        CDT_JSON = 0,
        Drive = 1
    }

    public enum BitmapHandlerType
    {
        BHT_BitmapUpdate = 0,
        BHT_BitmapComplete,
        BHT_DataBitmapUpdate,
        BHT_DataBitmapComplete
    }

    public enum TUDCategory
    {
        tudCategoryAll = 0,
        UDCategoryUnknown, UDCategoryProblem, UDCategoryUserChoice, UDCategoryReboot, UDCategoryPartnerSuggestions,
        tudCategoryDangerous, tudCategoryUnnecessary, tudCategoryUserChoiceUnknown, udcNotNeeded, udcOptional,
        Unknown, Dangerous, BenignNecessary, BenignOptional, Optional, Windows, Microsoft, StartupFolderDisablable
    }
}
