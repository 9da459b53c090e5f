using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace talnenia.SDKModels
{
    public static class SDKModel
    {
        #region Private members
        static Process talneniaToolService;
        #endregion
        #region Internal members
        #region Constants
        internal static string SessionIdentifier = SMCommon.SMConstants.RunningInstanceName;
        #endregion
        #region Fields

        internal static readonly Dictionary<talnenia.SDK.Interop.ToolEnum, Type> JobDictionary = new Dictionary<talnenia.SDK.Interop.ToolEnum, Type>
        {
            {talnenia.SDK.Interop.ToolEnum.ACR, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Acr.ACRReport>)},
            {talnenia.SDK.Interop.ToolEnum.DRAW, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Draw.DrawReport>)},
            {talnenia.SDK.Interop.ToolEnum.IBU, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Ibu.IBUReport>)},
            {talnenia.SDK.Interop.ToolEnum.UFA, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Ufa.UfaReport>)},
            {talnenia.SDK.Interop.ToolEnum.MRT, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.MRT.MRTReport>)},
            {talnenia.SDK.Interop.ToolEnum.CMD, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.CMD.CommandReport>)},
            {talnenia.SDK.Interop.ToolEnum.ACRG, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.ACRG.ACRGReport>)},
            {talnenia.SDK.Interop.ToolEnum.ASSET, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Asset.AssetReport>)},
            {talnenia.SDK.Interop.ToolEnum.PND, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Pnd.PNDReport>)},
            {talnenia.SDK.Interop.ToolEnum.BSM, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Bsm.BSMReport>)},
            {talnenia.SDK.Interop.ToolEnum.JIL, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Jil.JILReport>)},
            {talnenia.SDK.Interop.ToolEnum.ACRE, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Acre.ACREReport>)},
            {talnenia.SDK.Interop.ToolEnum.CKDSK, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.CKDsk.CkDskReport>)},
            {talnenia.SDK.Interop.ToolEnum.SAS, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Sas.SASReport>)},
            {talnenia.SDK.Interop.ToolEnum.MUP, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Mup.MUPReport>)},
            {talnenia.SDK.Interop.ToolEnum.SYNC095, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Sync095.Sync095Report>)},
            {talnenia.SDK.Interop.ToolEnum.CKFIT, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.CkFit.CkFitReport>)},
            {talnenia.SDK.Interop.ToolEnum.CKREG, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.CkReg.CkRegReport>)},
            {talnenia.SDK.Interop.ToolEnum.JTRN, typeof (ToolJob <talnenia.SDK.Data.ToolReportSchema.v10.Jtrn.JtrnReport>)},
            {talnenia.SDK.Interop.ToolEnum.MIGRCAFES, typeof (ToolJob<talnenia.SDK.Data.ToolReportSchema.v10.Migrate.MigrCafesReport>)},
            {talnenia.SDK.Interop.ToolEnum.DTU, typeof (ToolJob<talnenia.SDK.Data.ToolReportSchema.v10.Dtu.DTUReport>)},
            {talnenia.SDK.Interop.ToolEnum.PCScan, typeof (ToolJob<talnenia.SDK.Data.ToolReportSchema.v10.PCScan.PCScanReport>)},
            {talnenia.SDK.Interop.ToolEnum.FBM, typeof (ToolJob<talnenia.SDK.Data.ToolReportSchema.v10.Fbm.FbmReport>)}
        };
        /// <summary>
        /// The model class each tool is built as; a tool not listed here is a plain ToolModelBase.
        /// Names that share a number are listed once (ActionAccelerator is DISK_DEFRAG, NetBooster is
        /// NET_BOOSTER).
        /// </summary>
        internal static readonly Dictionary<talnenia.SDK.Interop.ToolEnum, Type> ToolKindMap = new Dictionary<talnenia.SDK.Interop.ToolEnum, Type>
        {
            {talnenia.SDK.Interop.ToolEnum.HomePage, typeof(HomePageToolModel)},
            {talnenia.SDK.Interop.ToolEnum.All, typeof(HomePageToolModel)},
            {talnenia.SDK.Interop.ToolEnum.GuardMode, typeof(HomePageToolModel)},
            {talnenia.SDK.Interop.ToolEnum.SystemAV, typeof(HomePageToolModel)},
            {talnenia.SDK.Interop.ToolEnum.junkCleanup, typeof(HomePageToolModel)},
            {talnenia.SDK.Interop.ToolEnum.AcceleWrite, typeof(AcceleWriteToolModel)},
            {talnenia.SDK.Interop.ToolEnum.AcceleWriteNew, typeof(AcceleWriteToolModel)},
            {talnenia.SDK.Interop.ToolEnum.DISK_DEFRAG, typeof(DiskDefragToolModel)},
            {talnenia.SDK.Interop.ToolEnum.DISK_DEFRAG_DLL, typeof(DiskDefragToolModel)},
            {talnenia.SDK.Interop.ToolEnum.NETBOOST, typeof(NetBoosterToolModel)},
            {talnenia.SDK.Interop.ToolEnum.NETBOOSTER, typeof(NetBoosterToolModel)},
            {talnenia.SDK.Interop.ToolEnum.NET_BOOSTER, typeof(NetBoosterToolModel)},
            {talnenia.SDK.Interop.ToolEnum.NET_BOOSTER_DLL, typeof(NetBoosterToolModel)},
            {talnenia.SDK.Interop.ToolEnum.Incinerator, typeof(IncineratorModel)},
            {talnenia.SDK.Interop.ToolEnum.REPAIR_CONNECTION_DLL, typeof(ConnectionRepairToolModel)},
            {talnenia.SDK.Interop.ToolEnum.REPAIR_INTERNET, typeof(ConnectionRepairToolModel)},
            {talnenia.SDK.Interop.ToolEnum.MEMORY_DEFRAG, typeof(MemoryDefragToolModel)},
            {talnenia.SDK.Interop.ToolEnum.MEMORY_DEFRAG_DLL, typeof(MemoryDefragToolModel)},
            {talnenia.SDK.Interop.ToolEnum.PRIVACY_SHIELD, typeof(PrivacyShieldToolModel)},
            {talnenia.SDK.Interop.ToolEnum.PRIVACY_SHIELD_DLL, typeof(PrivacyShieldToolModel)},
            {talnenia.SDK.Interop.ToolEnum.SecurityOptimizer, typeof(SecurityOptimizerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.SECURITY_OPTIMIZER_DLL, typeof(SecurityOptimizerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.REGISTRY_COMPACTOR, typeof(RegistryCompactorToolModel)},
            {talnenia.SDK.Interop.ToolEnum.RegistryCleaner, typeof(RegistryCleanerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.REGISTRY_CLEANER, typeof(RegistryCleanerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.REGISTRY_TUNER_DLL, typeof(RegistryCleanerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.INTERNET_CLEANER, typeof(InternetCleanerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.INTERNET_CLEANER_DLL, typeof(InternetCleanerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.WINDOWS_CLEANER, typeof(WindowsCleanerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.WINDOWS_CLEANER_DLL, typeof(WindowsCleanerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.SoftwareInventory, typeof(SoftwareInventoryToolModel)},
            {talnenia.SDK.Interop.ToolEnum.StorageInfo, typeof(StorageInfoToolModel)},
            {talnenia.SDK.Interop.ToolEnum.Mem, typeof(MemoryInfoToolModel)},
            {talnenia.SDK.Interop.ToolEnum.SecurityTool, typeof(SecurityInfoToolModel)},
            {talnenia.SDK.Interop.ToolEnum.AntivirusScanInformationTool, typeof(SecurityInfoToolModel)},
            {talnenia.SDK.Interop.ToolEnum.JunkCleaner, typeof(JunkCleanerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.Get_StarupItems, typeof(StartupOptimizerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.StartupOptimizer, typeof(StartupOptimizerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.STARTUP_OPTIMIZER_DLL, typeof(StartupOptimizerToolModel)},
            {talnenia.SDK.Interop.ToolEnum.OptimizeStartup, typeof(StartupOptimizerToolModel)}
        };

        /// <summary>
        /// The key under which an action's request carries the selected tools or items.
        /// </summary>
        internal const string ToolConfig = "ToolConfig";
        #endregion
        private static talnenia.SDK.Interop.ToolManager _tim = null;
        static ToolList tools;
        static readonly object objLock = new object();
        static int instanceCounter = 0;
        #endregion
        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        static SDKModel()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, eventArgs) => ReleaseInstance();
            tools = new ToolList();
            AppDomain.CurrentDomain.ProcessExit += ToolmanagerCleanup;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void ToolmanagerCleanup(object sender, EventArgs e)
        {

        }

        #endregion
        #region Properties
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static talnenia.SDK.Interop.ToolManager GetToolManagerInstance()
        {
            lock (objLock)
            {
                if (_tim == null)
                {
                    EventWaitHandle waitHandle = new EventWaitHandle(true, EventResetMode.ManualReset, SessionIdentifier);
                    waitHandle.Set();
                    try
                    {
                        _tim = new talnenia.SDK.Interop.ToolManagerClass();
                    }
                    catch (Exception)
                    {
#if DEBUG
                        Debug.WriteLine("Toolservice re-registration (from SDKModel) in progress");
#endif
                        RegisterSDK();
                        _tim = new talnenia.SDK.Interop.ToolManagerClass();
#if DEBUG
                        Debug.WriteLine("Toolservice re-registration (from SDKModel) complete");
#endif
                    }
                    finally
                    {
                        waitHandle.Reset();
                        waitHandle.Close();
                    }
                    AddRefInstance();
                }
            }
            return _tim;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddRefInstance()
        {
            if (_tim != null)
            {
                Interlocked.Increment(ref instanceCounter);
#if DEBUG
            Trace.WriteLine(string.Format("plugin count: {0}", instanceCounter));
#endif
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReleaseInstance()
        {
            try
            {
                lock (objLock)
                {
                    if (instanceCounter > 0)
                    {
                        Interlocked.Decrement(ref instanceCounter);
#if DEBUG
                    Trace.WriteLine(string.Format("plugin count: {0}", instanceCounter));
#endif
                        if (instanceCounter == 0)
                        {
                            Marshal.FinalReleaseComObject(_tim);
                            tools = new ToolList();
                            _tim = null;
                        }
                    }
                }
            }
            catch { }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLocale(string locale)
        {
            if (GetToolManagerInstance() != null)
                GetToolManagerInstance().Locale = locale;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetProfile(byte[] profiles)
        {

        }
        public static ToolList Tools
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!tools._bInitialized)
                {
                    tools.Init(GetToolManagerInstance().MetaData);
                    tools.ParseProfiles();
                }
                return tools;
            }
        }
        #endregion
        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RegisterSDK()
        {
            string exePath = SMCommon.SMConstants.TalneniaToolServiceExe;
            if (!File.Exists(exePath))
            {
                string message = (talnenia.Resources.Resources.Resources.Missing_File_Info_String + " " + exePath);
                string caption = talnenia.Resources.Resources.Resources.Missing_File_Info_Header;
                MessageBox.Show(message, caption, MessageBoxButton.OK);
                Environment.Exit(1);
            }

            talneniaToolService = Process.Start(exePath, SMCommon.SMConstants.TalneniaToolServiceArgs);

            if (talneniaToolService.HasExited == false)
            {
                talneniaToolService.WaitForInputIdle();
            }
        }
        #endregion
    }
}
