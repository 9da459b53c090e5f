/*
 * Binds managed code to a native governor library, GvrMgr.dll, and to two kernel32 functions, and
 * defines the class that receives global memory status. The extern methods cover installing and
 * starting the service, per-core CPU counters, the ProBalance and memory routines with their
 * statistics counters, energy saver and booster modes and profiles, the active power profile, and
 * sampled system metrics. Nothing is cached on the managed side: every call crosses into native
 * code, and the state it reads or changes lives in the native library or service. The static
 * constructor must run before the first GvrMgr.dll call so that the library is looked up in the
 * governor's folder for the process bitness beside the application (LBConstants).
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace SM.LiveBoost.Interop
{
    /// <summary>
    /// Every member is a static extern entry into native code and is internal to this assembly.
    /// Booleans marshal by default as the four-byte Win32 BOOL. The GvrMgr.dll entries use UTF-16
    /// text and StdCall, except GetCurrentEnergyBoosterProfile, which is declared Cdecl and must
    /// match its export. Calls that fill a buffer take a character count that must not exceed the
    /// buffer passed, with the terminating null included. A FILETIME arrives as two 32-bit halves
    /// of a count of 100-nanosecond ticks since 1601 UTC. Combine them as ((long)dwHighDateTime
    /// &lt;&lt; 32) | (uint)dwLowDateTime and pass the result to DateTime.FromFileTimeUtc. Only
    /// GlobalMemoryStatusEx sets SetLastError.
    /// </summary>
    class GovernorNativeMethods
    {
        /// <summary>
        /// Runs once per AppDomain, before any static member of the class is first used, and that
        /// includes the first extern call. The runtime binds a DllImport to its library only when
        /// the method is first called, so the search directory set here is already in effect when
        /// GvrMgr.dll is looked up. If the library is missing from every searched folder, the first
        /// GvrMgr.dll call throws DllNotFoundException; this constructor does not.
        /// </summary>
        static GovernorNativeMethods()
        {
            // Chooses a branch by process bitness, because a 64-bit process can load only a 64-bit
            // GvrMgr.dll and a 32-bit process only a 32-bit one. The check is on the process, not
            // the operating system, so a 32-bit process on 64-bit Windows takes the second branch.
            if (Environment.Is64BitProcess)
            {
                // SetDllDirectory adds the given folder to the LoadLibrary search order for the
                // whole process, right after the application's own folder and before the system
                // folders, and it also drops the current directory from that order. Each call
                // replaces any folder set by an earlier call, so a later call from another
                // component changes where GvrMgr.dll is found if it happens before the first
                // GvrMgr.dll call. A false result means the folder was not applied and the default
                // order remains.
                SetDllDirectory(AppDomain.CurrentDomain.BaseDirectory + LBConstants.EsGovernor_x64_Dll);
            }
            else
            {
                // Same call for a 32-bit process, with the 32-bit folder. For a desktop application,
                // AppDomain.CurrentDomain.BaseDirectory is usually the folder holding the
                // executable and ends with a directory separator, so text appended to it names a
                // path inside that folder.
                SetDllDirectory(AppDomain.CurrentDomain.BaseDirectory + LBConstants.EsGovernor_Win32_Dll);
            }
        }

        /*
        * SetDllDirectory 
        * Description : Add a folder (or more) to the DLL/EXE search folders.
        * Parametre(s): 
        *      lpPathName : Folder location
        */
        [DllImport("Kernel32.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool SetDllDirectory(string lpPathName);

        /*
        * GetGovernorInstalledPath 
        * Description : Retrieves the governor installation path if the governor is installed.
        * Parametre(s): 
        *      pwszGovernorPath : Contains the governor installation path if installed.
        *      nMaxCharCount    : Specifies the maximum number of characters including the NULL terminator to copy into *pwszGovernorPath
        */
        [DllImport("GvrMgr.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool GetGovernorInstalledPath([In][Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszGovernorPath,
            UInt32 nMaxCharCount);

        /*
        * RetrieveCPUCountersEx 
        * Description : Retrieves CPU core information
        * Parametre(s): 
        *      nCPUPackageIndex    : Specifies the zero base index of the desired processor physical package.
        *      nCoreIndex          : Specifies the zero based index of the CPU core within the processor package.
        *      pnMaxFreq           : Contains the maximum frequency supported by the CPU in MHz.
        *      pnCurrentFreq       : Contains the actual CPU core frequency in MHz.
        *      pnCurrentUtil       : Contains the utilization percentage of the CPU core.
        *      pbParked            : Indicates iff the CPU core is parked (1 = Parked, 0 = Unparked)
        */
        [DllImport("GvrMgr.dll", EntryPoint ="RetrieveCPUCountersEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool RetrieveCPUCountersEx(UInt32 nCPUPackageIndex, UInt32 nCoreIndex,
            ref UInt32 pnMaxFreq,
            ref UInt32 pnCurrentFreq,
            ref UInt32 pnCurrentUtil,
            ref bool pbParked);

        /*
        * InstallGovernor 
        * Description : Installs the energy booster service.
        * Parametre(s): 
        *      pwszContainingFolder    : Specifies the location of the folder containing the corresponding .sys file.
        *      bCurrentUserOnly        : Specify _TRUE iff the service will be installed for the administrator running it only.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "InstallGovernor", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool InstallGovernor(string pwszContainingFolder, bool bCurrentUserOnly);

        /*
        * UninstallGovernor 
        * Description : Uninstalles the energy booster service.
        * Parametre(s): 
        *      bClearConfig    : Specify _TRUE iff the driver configuration data will be removed.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "UninstallGovernor", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool UninstallGovernor(bool bClearConfig);

        /*
        * StartGovernor 
        * Description : Starts the energy booster service.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "StartGovernor", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool StartGovernor();

        /*
        * StopGovernor 
        * Description : Stops the energy booster service.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "StopGovernor", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool StopGovernor();

        /*
        * IsGovernorsRunning 
        * Description : Indicates whether the Governor is running.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "IsGovernorRunning", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool IsGovernorRunning();

        /*
        * _GetLocalizedProfiles 
        * Description : Retrieves the localized names of all the known windows default power profiles and energy booster profiles and stores the names persistently.
        *               This method has to be called once to obtain all localized power profile names at all. Due to the nature of the process this method is usually called during
        *               the driver installation process.
        * Parametre(s): 
        *      powerProfiles   : An allocated NULL terminated array all known power profiles (CCH=PATH_MAX)
        *      ebProfiles      : An allocated NULL terminated array all known energy booster profiles (CCH=PATH_MAX)
        */
        [DllImport("GvrMgr.dll", EntryPoint = "_GetLocalizedProfiles", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern void _GetLocalizedProfiles(
            [In][Out][MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] powerProfiles,
            [In][Out][MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] ebProfiles);

        /*
        * IsProBalanceEnabled 
        * Description : Indicates whether the process restraint routine (ProBalance) is enabled.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "IsProBalanceEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool IsProBalanceEnabled();

        /*
        * SetProBalanceEnabled 
        * Description : Enables/Disables the Energy Booster process restraint routine (ProBalance).
        * Parametre(s): 
        *      bProBalanceEnabled  : Specify _TRUE to enable and _FALSE to disable it.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "SetProBalanceEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool SetProBalanceEnabled(bool bProBalanceEnabled);

        /*
        * SetMemMechanicEnabled 
        * Description : Enables/Disables the Energy Booster memory defragmentation routine (MemoryMechanic).
        * Parametre(s): 
        *      bEnabled    : Specify _TRUE to enable and _FALSE to disable it.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "SetMemMechanicEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool SetMemMechanicEnabled(bool bEnabled);

        /*
        * IsMemMechanicEnabled 
        * Description : Indicates whether the memory mechanic routine (MemoryMechanic) is enabled.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "IsMemMechanicEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool IsMemMechanicEnabled();

        /*
        * gvrCounters_HaveCountersUpdated 
        * Description : Indicates whether the Energy Booster statistics counters (ProBalance, MemoryMechanic, Idle System Notification) have been updated
        *                since the last time this method or one of the update methods got called.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "gvrCounters_HaveCountersUpdated", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool gvrCounters_HaveCountersUpdated();

        /*
        * get_GvrCounters_ProBalance_TotalRestraints 
        * Description : Retrieves the totally number of thread restraints ProBalance has been applied.
        * Parametre(s): 
        *          pnTotalRestraints    : Pointer to the ULONGULONG variable that will later contain the total number of thread restraints ProBalance has applied.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "get_GvrCounters_ProBalance_TotalRestraints", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool get_GvrCounters_ProBalance_TotalRestraints(ref ulong pnTotalRestraints);

        /*
        * get_GvrCounters_ProBalance_TotalDuration 
        * Description : Retrieves the totally duration of thread in milliseconds restraints that ProBalance has been applied totally.
        * Parametre(s): 
        *          pnTotaDurationMs     : Pointer to the ULONGULONG variable that will later contain the total number of thread restraint durations ProBalance has applied (in ms).
        */
        [DllImport("GvrMgr.dll", EntryPoint = "get_GvrCounters_ProBalance_TotalDuration", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool get_GvrCounters_ProBalance_TotalDuration(ref ulong pnTotalDurationMs);


        /*
        * get_GvrCounters_ProBalance_TotalThreads 
        * Description : Retrieves the totally number of thread that have been affected by ProBalance restraints.
        * Parametre(s): 
        *          pnTotalThreads     : Pointer to the ULONGULONG variable that will later contain the total number of threads that ProBalance has restrained;
        */
        [DllImport("GvrMgr.dll", EntryPoint = "get_GvrCounters_ProBalance_TotalThreads", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool get_GvrCounters_ProBalance_TotalThreads(ref ulong pnTotalThreads);

        /*
        * get_GvrCounters_ProBalance_TotalCycles 
        * Description : Retrieves the totally number of cycles that ProBalance has completed since it has started.
        * Parametre(s): 
        *          pnTotalCycles     : Pointer to the ULONGULONG variable that will later contain the total number of cycles that ProBalance has completed since it has started.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "get_GvrCounters_ProBalance_TotalCycles", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool get_GvrCounters_ProBalance_TotalCycles(ref ulong pnTotalCycles);

        /*
        * GetLastSystemMetrics 
        * Description : Retrieves the most recent system metrics, response time, memory load (usage in percent), and CPU load (usage in percent)
        *                Response time is the time it took to capture and process the current system metrics including reading the performance counters in ms.
        * Parametre(s): 
        *          pnResp          : Contains the response time taken to capture the system metrics in ms
        *          pnMemoryLoad    : Contains the memory usage in percent.
        *          pnCPULoad       : Contains the CPU load in percent.
        *          pft             : FILETIME of the captured system metrics.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetLastSystemMetrics", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool GetLastSystemMetrics(ref int pnResp, ref int pnMemoryLoad, ref int pnCPULoad, ref System.Runtime.InteropServices.ComTypes.FILETIME pft);

        /*
        * GetSystemMetricsAtFileTime 
        * Description : Retrieves the system metrics at specified point in time. May return a previousy stored system metrics.
        * Return: 0 on success.
        * Parametre(s): 
        *          pft             : FILETIME representation of the SYSTEMTIME of a point in time in the past.
        *          pnResp          : Contains the response time taken to capture the system metrics in ms
        *          pnMemoryLoad    : Contains the memory usage in percent.
        *          pnCPULoad       : Contains the CPU load in percent.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetSystemMetricsAtFileTime", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern int GetSystemMetricsAtFileTime(ref System.Runtime.InteropServices.ComTypes.FILETIME pft, ref int pnResp, ref int pnMemoryLoad, ref int pnCPULoad);

        /*
        * IsEnergySaverEnabled 
        * Description : Indicates whether the energy saver service is enabled or not.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "IsEnergySaverEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool IsEnergySaverEnabled();

        /*
        * SetEnergySaverEnabled 
        * Description : En-/Disables the energy saver service temporarily.
        * Parametre(s): 
        *      bEnabled    : Specify _TRUE to enable and _FALSE to disable it.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "SetEnergySaverEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool SetEnergySaverEnabled(bool bEnabled);

        /*
        * GetEnergySaverIdleTimeoutMS 
        * Description : Returns the energy saver idle timeout in ms.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetEnergySaverIdleTimeoutMS", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern int GetEnergySaverIdleTimeoutMS();

        /*
        * SetEnergySaverIdleTimeoutMS 
        * Description : Sets the energy saver idle timeout in ms.
        * Parametre(s): 
        *      lTimeoutMS  : Specifies the new idle timeout in ms.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "SetEnergySaverIdleTimeoutMS", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern int SetEnergySaverIdleTimeoutMS(int lTimeoutMS);

        /*
        * GetEnergySaverIdlePowerProfile 
        * Description : Returns the energy saver idle power profile name in exiting CRLF format.
        * Parametre(s): 
        *      pwszIdlePowerProfile    : Receives the idle power profile name.
        *      nCCH                    : Specifies the size in characters of the output buffer (PATH_MAX)
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetEnergySaverIdlePowerProfile", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool GetEnergySaverIdlePowerProfile([In][Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszIdlePowerProfile, int nCCH);

        /*
        * SetEnergySaverIdlePowerProfile 
        * Description : Sets the energy saver idle power profile in exiting CRLF format.
        * Parametre(s): 
        *      pwszIdlePowerProfile    : Specifies the new idle power profile name.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "SetEnergySaverIdlePowerProfile", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool SetEnergySaverIdlePowerProfile(string pwszIdlePowerProfile);

        /*
        * IsEnergyBoosterEnabled 
        * Description : Indicates whether the energy booster service is enabled or not.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "IsEnergyBoosterEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool IsEnergyBoosterEnabled();

        /*
        * SetEnergyBoosterEnabled 
        * Description : En-/Disables the energy booster service temporarily.
        * Parametre(s): 
        *      bEnabled    : Specify _TRUE to enable and _FALSE to disable it.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "SetEnergyBoosterEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool SetEnergyBoosterEnabled(bool bEnabled);

        /*
        * EngageEnergyBoosterProfile 
        * Description : Starts a new booster profile from user code.
        * Parametre(s): 
        *      pwszProfileName : Specifies the name of the profile to engage.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "EngageEnergyBoosterProfile", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool EngageEnergyBoosterProfile(string pwszProfileName);

        /*
        * DisengageEnergyBoosterProfile 
        * Description : Stops the current user engaged energy booster profile.
        * Parametre(s): ----
        */
        [DllImport("GvrMgr.dll", EntryPoint = "DisengageEnergyBoosterProfile", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool DisengageEnergyBoosterProfile();

        /*
        * GetCurrentEnergyBoosterProfile 
        * Description : Retrieves the name of the currently engaged energy booster profile.
        * Parametre(s): 
        *          pwszProfileName : Pointer to the name of the profile currently engaged.
        *          nCCH            : Specifies the size in characters of the output buffer pwszProfileName ([CCH=PATH_MAX])
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetCurrentEnergyBoosterProfile", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        internal static extern bool GetCurrentEnergyBoosterProfile([Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszProfileName, int nCCH);

        /*
        * GetCurrentEnergyBoosterProfileDisplayName 
        * Description : Only applicable to user profiles which have no localized profile name in the language resource manager. Retrieves the display name verbatim from the profile.
        * Parametre(s): 
        *          pwszProfileDisplayName  : Receives the display profile name.
        *           nCCH                    : Specifies the size in characters of the output buffer pwszProfileDisplayName (NCCH=PATH_MAX)
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetCurrentEnergyBoosterProfileDisplayName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool GetCurrentEnergyBoosterProfileDisplayName([In][Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszProfileDisplayName, int nCCH);

        /*
        * GetCurrentlyEngagedTriggerEx 
        * Description : Retrieves information about the engaged power state and the specific time when it has been engaged.
        *              Data format is ropop:'Profile Name;Process Name'
        * Parametre(s): 
        *          pwszTriggerDesc     : Pointer to the textual decription of the power state.
        *          nCCH                : Specifies the size in characters of the output buffer pwszTriggerDesc (NCCH=PATH_MAX)
        *          pftTriggerTime      : Pointer to the FILETIME structure that contains the time all information is referring to.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetCurrentlyEngagedTriggerEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool GetCurrentlyEngagedTriggerEx([In][Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszTriggerDesc, int nCCH, ref System.Runtime.InteropServices.ComTypes.FILETIME pftTriggerTime);

        /*
        * GetEnergyBoosterProfileInfo 
        * Description : Retrieves information about the energy booster profiles.
        * Parametre(s): 
        *          bGetStockProfilesInsteadOfUserProfiles   : _TRUE means retrieve the information about the stock profiles, _FALSE means stock getter routines will be called instead
        *          pwszJSON                                 : Receives the JSON encoded representation of the energy booster profiles
        *          nCCH                                     : Specifies the size of the output buffer pwszJSON in number of characters.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetEnergyBoosterProfileInfo", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern int GetEnergyBoosterProfileInfo(bool bGetStockProfilesInsteadOfUserProfiles, 
            [In][Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszJSON, 
            int nCCH);

        /*
        * SetEnergyBoosterProfileInfo 
        * Description : Sets information about the energy booster profiles.
        * Parametre(s): 
        *          bSetStockProfilesInsteadOfUserProfiles   : _TRUE means sets the information about the stock profiles, _FALSE means stock setter routines will be called instead
        *          pwszJSON                                 : Contains the JSON encoded representation of the energy booster profiles.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "SetEnergyBoosterProfileInfo", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool SetEnergyBoosterProfileInfo(bool bSetStockProfilesInsteadOfUserProfiles, string pwszJSON);

        /*
        * GetCurrentPowerProfileID 
        * Description : Returns the power profile GUID.
        * Parametre(s): 
        *          strGuid          : Receives the power profile GUID. 
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetCurrentPowerProfileID", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool GetCurrentPowerProfileID([Out][MarshalAs(UnmanagedType.BStr)] out string strGuid);

        /*
        * GetCurrentPowerProfileName 
        * Description : Returns the power profile name.
        * Parametre(s): 
        *          pwszPowerProfileName          : Receives the power profile name.
        *          nCCH                          : Specifies the number of chars in output buffer.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "GetCurrentPowerProfileName", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool GetCurrentPowerProfileName([In][Out][MarshalAs(UnmanagedType.LPWStr)] StringBuilder pwszPowerProfileName , int nCCH);

        /*
        * IsEnergyBoosterProfileEnabled 
        * Description : Determines whether a given Energy Booster profile is enabled.
        * Parametre(s): 
        *          pwszProfileName       : Name of the profile who's state is going to be retrieved from the powersetting.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "IsEnergyBoosterProfileEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool IsEnergyBoosterProfileEnabled(string pwszProfileName);

        /*
        * SetEnergyBoosterProfileEnabled 
        * Description : Sets the on/off state (enabled=1 / disabled=0) of a given Energy Booster profile.
        * Parametre(s): 
        *          pwszProfileName       : Name of the profile who's state is going to be set.
        *          bEnabled              : _TRUE to enable and _FALSE to disable the profile in the registry.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "SetEnergyBoosterProfileEnabled", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool SetEnergyBoosterProfileEnabled(string pwszProfileName, bool bEnabled);

        /*
        * get_GvrCounters_MemMech_TotalRuns 
        * Description : Retrieves the number of run operations the Energy Booster MemMech has performed so far.
        * Parametre(s): 
        *          pnTotalRuns         : The result is stored in this parameter.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "get_GvrCounters_MemMech_TotalRuns", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool get_GvrCounters_MemMech_TotalRuns(ref ulong pnTotalRuns);

        /*
        * get_GvrCounters_MemMech_TotalMegabytes 
        * Description : Returns the total of Megabytes free'd by the EB MemMech since it has been installed.
        * Parametre(s): 
        *          pnTotalMegabytes    : Storage location for the result.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "get_GvrCounters_MemMech_TotalMegabytes", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool get_GvrCounters_MemMech_TotalMegabytes(ref ulong pnTotalMegabytes);

        /*
        * get_GvrCounters_MemMech_TotalMegabytesToday 
        * Description : Returns the total of Megabytes free'd by the EB MemMech today.
        * Parametre(s): 
        *          pnTotalMegabytesToday    : Storage location for the result.
        */
        [DllImport("GvrMgr.dll", EntryPoint = "get_GvrCounters_MemMech_TotalMegabytesToday", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        internal static extern bool get_GvrCounters_MemMech_TotalMegabytesToday(ref ulong pnTotalMegabytesToday);

        /*
        * GlobalMemoryStatusEx 
        * Description : Contains information about the current state of both physical and virtual memory, including extended memory. 
        *  The MEMORYSTATUSEX structure stores the memory-status data returned by the GlobalMemoryStatusEx function.
        *  GlobalMemoryStatusEx
        * Parametre(s): 
        *          info        :   Pointer to a MEMORYSTATUSEX structure that receives information about current memory availability.
        */
        [DllImport("Kernel32.dll", EntryPoint = "GlobalMemoryStatusEx", SetLastError = true)]
        internal static extern bool GlobalMemoryStatusEx([In, Out] MEMORYSTATUSEX buffer);
    }
}

namespace SM.LiveBoost
{
    /*
 * Contains the global memory structure that can be accessed through native method pinvoke interface.
 */
    [StructLayout(LayoutKind.Sequential)]
    public class MEMORYSTATUSEX
    {
        /// <summary>
        /// Must hold the byte size of the whole structure before GlobalMemoryStatusEx is called,
        /// because Win32 checks this value. Two 32-bit fields followed by seven 64-bit fields give
        /// 4 + 4 + 7 × 8 = 64 bytes. The fields follow the order and widths of the Win32
        /// MEMORYSTATUSEX members, so keep both matching when editing.
        /// </summary>
        public uint length = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX));
        /// <summary>
        /// Receives a whole percentage from 0 to 100 for physical memory in use. It is a native
        /// estimate, not computed from the byte fields below, so it need not equal used divided by
        /// total exactly.
        /// </summary>
        public uint memoryLoadPercent = 0;
        /// <summary>
        /// Total physical memory usable by Windows, in bytes; for 16 GiB this is 17,179,869,184,
        /// which would overflow a 32-bit field and is the reason for the ulong width.
        /// </summary>
        public ulong totalPhysicalMemoryBytes = 0;
        /// <summary>
        /// Physical memory available right now, in bytes. Total minus this gives the amount in use:
        /// 16 GiB total with 4 GiB available leaves 12 GiB used, close to 75 in memoryLoadPercent.
        /// </summary>
        public ulong availablePhysicalMemoryBytes = 0;
        /// <summary>
        /// Current commit limit, in bytes. Despite the name, it covers physical memory plus page
        /// files, not the page file alone.
        /// </summary>
        public ulong totalPageFileBytes = 0;
        /// <summary>
        /// Commit that can still be made before that limit is reached, in bytes.
        /// </summary>
        public ulong availablePageFileBytes = 0;
        /// <summary>
        /// Size of the user-mode part of the calling process's virtual address space, in bytes. It
        /// depends on process bitness, so the same machine reports a far larger value in a 64-bit
        /// process than in a 32-bit one.
        /// </summary>
        public ulong totalVirtualMemoryBytes = 0;
        /// <summary>
        /// Part of that address space that is neither reserved nor committed, in bytes.
        /// </summary>
        public ulong availableVirtualMemoryBytes = 0;
        /// <summary>
        /// Win32 reserves this member; it must stay declared so the structure keeps the size that
        /// the length field reports.
        /// </summary>
        public ulong availableExtendedVirtualMemoryBytes = 0;
    }

}
