/*
 * Declares the shared enumerations. ProfileEnum names the optimization profiles, and its members
 * take implicit values counting up from unknown = 0, so diskdefrag is 12 and the explicit
 * activecare = 13 carries on that run with no gap. The other enums give tool identifiers,
 * browsers, sort order, install mode and license state. Only activecare has an explicit number, so
 * a member inserted before it moves every later implicit value up one, and diskdefrag would then
 * share 13 with activecare.
 */
namespace talnenia.Common
{
    // PLEASE tell us about any new Profile names FIRST
    public enum ProfileEnum
    {
        /// <summary>
        /// let the machine figure out what should be run
        /// </summary>
        unknown = 0,

        /// <summary>
        /// a normal defrag sequence similar to recommended for UltraDefrag
        /// </summary>
        recommended,

        /// <summary>
        /// The current "recommended sequence"
        /// </summary>
        recommended_tcp,

        /// <summary>
        /// The original TCP Reg profile
        /// </summary>
        original_tcp,

        /// <summary>
        /// this doesn't exist - don't use it
        /// </summary>
        default_tcp,
        /// <summary>
        /// A recommended sequence for DNS moves of data
        /// </summary>
        recommended_dns,

        /// <summary>
        /// The exact _tcp format but "requires" Cloud Cover Premium
        /// </summary>
        premium_account,

        /// <summary>
        /// A defrag to make sure all defrag available drives or ascii defrag selected drives are run
        /// </summary>
        all_drives,

        /// <summary>
        /// Use this for setting up our own SETUP command to make sure all profiles are run here (NOT MEFT!!)
        /// </summary>
        system_drive,

        /// <summary>
        /// Run a machine then enter resource optimization then a volume optimization pass (internal only)
        /// </summary>
        deep,
        
        /// <summary>
        /// Initial start of Magic Wand
        /// </summary>
        wizard,

        /// <summary>
        /// Entering just the DataDefrag (pass1) portion of a full machine defrag (same as entering program 28)
        /// </summary>
        datadefrag,

        /// <summary>
        /// Entering a full defrag of the drives that are supported ("diskdefrag" is the recommended sequence, not possible inside MEFT)
        /// </summary>
        diskdefrag,

        /// <summary>
        /// (machine always logs in) Perform the recommended defrag sequence first (GDefrag first (OnMachine Only))
        /// (only) Add C: and D: and KB (except Backup and Recovery and SR) (pass2)
        /// Then (machine always logs out) Apply the AntiMalware updates.
        ///  Finally, perform the System Drive Only sequence. (use or requires MEFT 12.2)
        /// This code is built into each Plugin platform
        /// </summary>
        activecare = 13,

        ALL, AUTO_FIX, AcceleWrite, AcceleWriteEnable, AdmDefault, AdmPlusDefault, AdvancedUser, AllEntries,
        BootTimeItems, DETECTION_ONLY, Dashboard, Default, DefaultPlus, Defaults, GuardianActiveCare, Home,
        Optimized, Original, PROFILE_WINOPTIMIZEDDEFAULTS, Problems, Quick, SELECT_ALL, SlowStartup, System,
        WindowsDefault, advanced, disk_defrag_is_up_to_date, easy, pagev2_diskdefrag, pagev3_programaccelerator,
        program_accelerator_completed, typical
    };

    /// <summary>
    /// Antivirus tool identifiers with explicit, consecutive values from 541 to 543. An int outside
    /// that range still casts to this enum and gives an unnamed value.
    /// </summary>
    public enum ToolEnumExtension
    {
        AVMissingToolId = 541,
        AVDefsToolId = 542,
        AVUninstallToolId = 543

    }

    /// <summary>
    /// All takes 0, so a default or unset WebBrowsers value means All rather than Unknown, which is
    /// 1.
    /// </summary>
    public enum WebBrowsers
    {
        All = 0,
        Unknown = 1,
        FireFox = 2,
        Chrome = 3,
        Safari = 4,
        Opera = 5,
        MicrosoftEdge = 6,
        IExplore = 7,
        /// <summary>The browser Windows opens web links with.</summary>
        Default = 8
    }

    /// <summary>
    /// Sort direction
    /// </summary>
    public enum SortDirection
    {
        /// <summary>
        /// Ascending
        /// </summary>
        Ascending,

        /// <summary>
        /// Descending
        /// </summary>
        Descending
    }

    /// <summary>
    /// Numbering starts at 1, so default(InstallType) is 0 and matches neither install mode.
    /// </summary>
    public enum InstallType
    {
        InstallSilently = 1,
        InstallWithUI = 2
    }

    /// <summary>
    /// This enum is also numbered from 1, so a zero LicenseState from a default field names no
    /// state. A missing key has its own value, NoKey = 3.
    /// </summary>
    public enum LicenseState
    {
        Active = 1,
        Expired = 2,
        NoKey = 3,
        Unregistered = 4
    }

    /// <summary>The kind of an exclusion in the user's exclusion table.</summary>
    public enum ExclusionType
    {
        Internet
    }

    /// <summary>Index of an hour range in the ActiveCare "don't run" time-frame lists.</summary>
    public enum TimeFrameRanges
    {
        BeginDay
    }

    /// <summary>Index of the ActiveCare run frequency.</summary>
    public enum TimeFrameFrequency
    {
        Never,
        Week
    }

    /// <summary>The actions of the System Shield action lists, in their list order.</summary>
    public enum SSActions
    {
        Pause,
        Disinfect,
        Quarantine,
        Delete
    }
}
