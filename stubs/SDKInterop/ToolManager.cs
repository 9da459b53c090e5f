/*
 * Stand-in for talnenia.SDK.Interop, the COM interface of the native engine that does the system
 * work (Windows only). A plain stand-in that lets the tree run: MetaData lists one tool entry per
 * ToolEnum value, each with one profile per talnenia.Common.ProfileEnum name, with no options and
 * no targets; the profiles of the home tools that run other tools hold every other tool as a
 * sub-tool. A tool's PerformAction tells each advised sink begin, asks whether to cancel, reports
 * progress and end, and leaves a Result JSON built from the request (tool, action and profile, one
 * sub-result per requested sub-tool, undo data for a repair) with no problems found, and whether
 * this machine has a network. The storage and memory profiles answer with this machine's drives
 * (root, sizes, file system, fixed or not) and memory figures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Newtonsoft.Json.Linq;

namespace talnenia.SDK.Interop
{
    public interface ToolManager
    {
        string Locale { get; set; }
        string MetaData { get; }
        object GetTool(int toolId);
    }

    public interface ITool
    {
        int SetActiveProfile(string profileName, string param);
        void PerformAction(int action, string text, object reserved);
        string Result { get; }
    }

    /// <summary>The connection point the engine's progress sinks are advised on.</summary>
    [Guid("5B0C3C5E-8F0E-4C55-9F60-2E1B3A7D4C11")]
    public interface ToolManagerEvents
    {
    }

    public interface IToolProgressSink
    {
        void ActionBegin(int Index, int Level, int ToolID, int Action, string Text);
        void ActionEnd(int Index, int Level, int ToolID, int Action, string Text, int ErrorCode);
        void ActionProgress(int Index, int Level, int ToolID, int Action, int Completed, int Total, string Text, int Reserved);
        void CustomData(int Index, int Level, int ToolID, int Action, CustomDataType DataType, string Text);
        void ItemFound(int Index, int Level, int ToolID, int Action, int ItemID, string ItemPath, int ErrorCode);
        bool QueryCancel(int Index, int Level, int ToolID);
        void ResetCancel(int Index, int Level, int ToolID);
        void UpdatePath(int Index, int Level, int ToolID, string Text);
    }

    public class ToolManagerClass : ToolManager
    {
        /// <summary>The tools that run other tools: each of their profiles holds every other tool.</summary>
        private static readonly ToolEnum[] HomeTools = { ToolEnum.All, ToolEnum.HomePage, ToolEnum.GuardMode, ToolEnum.SystemAV, ToolEnum.junkCleanup };

        public string Locale { get; set; }

        public string MetaData
        {
            get
            {
                var ids = (ToolEnum[])Enum.GetValues(typeof(ToolEnum));
                // "" is the default profile that the security callers ask for.
                var profileNames = Enum.GetNames(typeof(talnenia.Common.ProfileEnum)).Concat(new[] { "", Tool.StorageProfile, Tool.MemoryProfile });
                var tools = new JArray();
                foreach (var id in ids.Distinct())
                {
                    var subTools = new JArray();
                    if (HomeTools.Contains(id))
                        foreach (var sub in ids.Distinct().Where(s => !HomeTools.Contains(s)))
                            subTools.Add(new JObject { ["ToolID"] = (int)sub, ["IsEnabled"] = true, ["IsSelected"] = true });
                    var profiles = new JArray();
                    foreach (var name in profileNames)
                        profiles.Add(new JObject { ["Name"] = name, ["SubTools"] = subTools, ["Options"] = new JObject(), ["Profile"] = new JObject { ["Targets"] = new JArray() } });
                    tools.Add(new JObject
                    {
                        ["ToolID"] = (int)id,
                        ["Name"] = id.ToString(),
                        ["DisplayName"] = id.ToString(),
                        ["ShortName"] = id.ToString(),
                        ["Profiles"] = profiles
                    });
                }
                return new JObject { ["tools"] = tools }.ToString();
            }
        }

        public object GetTool(int toolId)
        {
            return new Tool(toolId);
        }
    }

    internal class Tool : ITool, IConnectionPointContainer, IConnectionPoint
    {
        /// <summary>The profiles the PC status page and Program Accelerator ask for drives and memory.</summary>
        internal const string StorageProfile = "_STORAGEINFO", MemoryProfile = "_MEMINFO";

        private readonly int toolId;
        private readonly Dictionary<int, IToolProgressSink> sinks = new Dictionary<int, IToolProgressSink>();
        private int nextCookie;
        private string profileName;
        private string param;

        internal Tool(int toolId)
        {
            this.toolId = toolId;
        }

        public string Result { get; private set; }

        public int SetActiveProfile(string profileName, string param)
        {
            this.profileName = profileName;
            this.param = param;
            return 0;
        }

        public void PerformAction(int action, string text, object reserved)
        {
            var error = ErrorEnum.ToolErrorNone;
            foreach (var sink in sinks.Values.ToList())
            {
                sink.ActionBegin(0, 0, toolId, action, profileName);
                if (sink.QueryCancel(0, 0, toolId))
                {
                    error = ErrorEnum.Failed;
                    sink.ResetCancel(0, 0, toolId);
                }
                else
                    sink.ActionProgress(0, 0, toolId, action, 1, 1, profileName, 0);
                sink.ActionEnd(0, 0, toolId, action, profileName, (int)error);
            }
            var request = string.IsNullOrEmpty(param) ? new JObject() : JObject.Parse(param);
            var result = BuildResult(toolId, request["ToolConfig"], action, error);
            result["ProfileName"] = profileName;
            if (profileName == StorageProfile)
                result["LDrives"] = new JArray(DriveInfo.GetDrives().Where(d => d.IsReady).Select(d => new JObject
                {
                    ["drive"] = d.Name,
                    ["totalSpace"] = d.TotalSize,
                    ["freeSpace"] = d.TotalFreeSpace,
                    ["isNTFS"] = d.DriveFormat == "NTFS",
                    ["fixed"] = d.DriveType == DriveType.Fixed
                }));
            else if (profileName == MemoryProfile)
            {
                // No framework API gives the page file's figures, so the result has none.
                var memory = new Microsoft.VisualBasic.Devices.ComputerInfo();
                result["physicalTotal"] = memory.TotalPhysicalMemory;
                result["physicalFree"] = memory.AvailablePhysicalMemory;
                result["virtualTotal"] = memory.TotalVirtualMemory;
                result["virtualFree"] = memory.AvailableVirtualMemory;
                result["memoryLoad"] = 100 - (int)(100 * memory.AvailablePhysicalMemory / memory.TotalPhysicalMemory);
            }
            Result = result.ToString();
        }

        private JObject BuildResult(int id, JToken config, int action, ErrorEnum error)
        {
            var subResults = new JArray();
            if ((config?["SubTools"] ?? config?["Tools"]) is JArray subTools)
                foreach (var sub in subTools.Where(t => t["ToolID"] != null))
                    subResults.Add(BuildResult((int)sub["ToolID"], sub, action, error));
            return new JObject
            {
                ["ToolID"] = id,
                ["ToolName"] = ((ToolEnum)id).ToString(),
                ["Action"] = action,
                ["ActionDescr"] = ((ActionEnum)action).ToString(),
                ["ErrorCode"] = (int)error,
                ["ElapsedTime"] = 0,
                ["TimeStamp"] = DateTime.Now,
                ["networkpresent"] = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable(),
                ["Tools"] = subResults,
                ["Problems"] = new JArray(),
                ["Items"] = new JArray(),
                ["UndoData"] = action == (int)ActionEnum.ToolActionRepair ? config?.DeepClone() : null
            };
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = riid == typeof(ToolManagerEvents).GUID ? this : null;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = typeof(ToolManagerEvents).GUID;
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            ppCPC = this;
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++nextCookie;
            sinks[pdwCookie] = (IToolProgressSink)pUnkSink;
        }

        public void Unadvise(int dwCookie)
        {
            sinks.Remove(dwCookie);
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotSupportedException();
        }
    }

    public class BitmapUpdate
    {
        public BitmapUpdate(int index, short value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; private set; }

        public short Value { get; private set; }
    }

    public class BitmapComplete
    {
        public BitmapComplete(string bitmap)
        {
            Bitmap = bitmap;
        }

        public string Bitmap { get; private set; }
    }

    public class FileFound
    {
    }
}
