/*
 * Builds bindable drive lists from JSON arrays and totals their sizes once, when each list is
 * constructed. The home tool model reads every sub-tool's result for a profile and sums their
 * items found and space into one home result. Repair results are first rewritten so that their
 * skipped figures count as found. The home result passes storing and history logging on to each
 * sub-tool result, and after a run it trims its tool list down to the tools that were kept. The
 * internet connection model wraps a result that reads a network-present flag from the raw data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using talnenia.Common;
using talnenia.Controller;
using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace talnenia.SDKModels
{
    /// <summary>
    /// For LogicalDriveList Binding
    /// </summary>
    public class LogicalDriveList : ObservableCollection<LDriveItem>
    {

        private readonly long totalSpace;
        public long TotalSpace
        {
            get { return totalSpace; }
        }

        private readonly string totalSpaceFmt;
        public string TotalSpaceFmt
        {
            get { return totalSpaceFmt; }
        }
        private readonly long freeSpace;
        public long FreeSpace
        {
            get { return freeSpace; }
        }
        private readonly string freeSpaceFmt;
        public string FreeSpaceFmt
        {
            get { return freeSpaceFmt; }
        }
        private readonly int pctFreeSpace;
        public int PctFreeSpace
        {
            get { return pctFreeSpace; }
        }
        /// <summary>
        /// Totals build up while the drives are added. Input that is not a JArray, null included,
        /// leaves the list empty and both totals at zero.
        /// </summary>
        public LogicalDriveList(Object drives)
        {
            if (drives is JArray)
            {
                foreach (dynamic d in (JArray)drives)
                {
                    LDriveItem drive = new LDriveItem(d);
                    totalSpace = this.TotalSpace + drive.TotalSpace;
                    freeSpace = this.FreeSpace + drive.FreeSpace;
                    base.Add(drive);
                }
            }
            totalSpaceFmt = Utils.FormatBytes(this.TotalSpace);
            freeSpaceFmt = Utils.FormatBytes(this.FreeSpace);
            // The multiply uses long arithmetic and the integer division truncates, so free 250 of
            // total 1000 gives 25000 / 1000 = 25. A zero total gives 0 rather than dividing by
            // zero.
            pctFreeSpace = this.TotalSpace != 0 ? (int)((100L * this.FreeSpace) / this.TotalSpace) : 0;
        }
    }

    /// <summary>
    /// For PhysicalDriveList Binding
    /// </summary>
    public class PhysicalDriveList : ObservableCollection<PDriveItem>
    {
        private readonly long? totalSpace;
        public long? TotalSpace
        {
            get { return totalSpace; }
        }
        private readonly string totalSpaceFmt;
        public string TotalSpaceFmt
        {
            get { return totalSpaceFmt; }
        }

        /// <summary>
        /// When the input is not a JArray, totalSpace stays null and that null is what gets
        /// formatted.
        /// </summary>
        public PhysicalDriveList(Object drives)
        {
            if (drives is JArray)
            {
                foreach (dynamic d in (JArray)drives)
                {
                    PDriveItem drive = new PDriveItem(d);
                    // Because totalSpace starts out null, the ?? 0 seeds the sum with the first
                    // drive's size.
                    totalSpace = (this.TotalSpace ?? 0) + drive.TotalSpace;
                    base.Add(drive);
                }
            }
            totalSpaceFmt = Utils.FormatBytes(this.TotalSpace);
        }
    }

    /// <summary>
    /// For ToolModel Class
    /// </summary>
    public class HomePageToolModel : ToolModelBase
    {
        public HomePageToolModel(object tool)
            : base(tool)
        {
        }
        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new HomePageToolResult(RawResult);
        }

        /// <summary>
        /// The home result is rebuilt only when the base read returns a result with a Tools list.
        /// Each tool in the given profile is then re-read under its own active profile name, not
        /// under the home profile.
        /// </summary>
        public override ToolResultModelBase ReadToolResult(ActionEnum action, string profile)
        {
            ToolResultModelBase HomePageToolResult = base.ReadToolResult(action, profile);

            if (HomePageToolResult != null && HomePageToolResult.Tools != null)
            {
                ToolResultList toolResults = new ToolResultList();
                ToolResultModelBase readToolResult = null;
                foreach (ToolModelBase toolModel in Profiles[profile].Tools)
                {
                    readToolResult = toolModel.ReadToolResult(action, toolModel.ActiveProfileName);
                    UpdateRepairResult(readToolResult);
                    toolResults.Add(readToolResult);
                }

                HomePageToolResult.Tools.Clear();
                HomePageToolResult.Tools = toolResults;

                // The totals are reset before summing so that the figures from the base read are
                // not added twice. For example, sub-tools with 3 and 5 items give ItemsFound 8.
                HomePageToolResult.ItemsFound = 0;
                HomePageToolResult.SpaceOccupied = 0;

                foreach (ToolResultModelBase toolResult in HomePageToolResult.Tools)
                {
                    // Null sub-results stay in the list but add nothing to the totals.
                    if (toolResult == null)
                        continue;

                    HomePageToolResult.ItemsFound += toolResult.ItemsFound;
                    HomePageToolResult.SpaceOccupied += toolResult.SpaceOccupied;
                }
            }

            return HomePageToolResult;
        }

        /// <summary>
        /// Only repair results change here. Their found item count, space and space text are
        /// replaced by the skipped ones, so the home totals count what remained after the repair.
        /// </summary>
        private void UpdateRepairResult(ToolResultModelBase toolResult)
        {
            if (toolResult == null || toolResult.Action != ActionEnum.Repair)
                return;

            toolResult.ItemsFound = toolResult.ItemsSkipped;
            toolResult.SpaceOccupied = toolResult.SpaceSkipped;
            toolResult.SpaceOccupiedString = toolResult.SpaceSkippedFmt;
        }
    }

    /// <summary>
    /// For HomePageToolResult Class
    /// </summary>
    public class HomePageToolResult : ToolResultModelBase
    {
        public HomePageToolResult(object RawResult)
            : base(RawResult)
        {
        }

        /// <summary>
        /// Each sub-tool result is stored first, and then the home result itself is stored in the
        /// same table.
        /// </summary>
        public override void StoreToolResult(String DBTable, string keyPrefix = "")
        {
           
                foreach (ToolResultModelBase tr in this.Tools)
                {
                    tr.StoreToolResult(DBTable);
                }
            
                base.StoreToolResult(DBTable);
            
        }

        /// <summary>
        /// History is written only for each sub-tool result. The home result adds no entry of its
        /// own.
        /// </summary>
        public override void RecordHistory(String historyType)
        {
            foreach (ToolResultModelBase tr in this.Tools)
            {
                tr.RecordHistory(historyType);
            }
        }

        /// <summary>
        /// The repair credit comes from the home tool's Home profile, then the given tool, its
        /// active profile and its options. A null anywhere along this chain, or any exception,
        /// yields 0.
        /// </summary>
        public int GetHomePageRepairCredit(int toolId)
        {
            int? repairCredits = 0;
            try
            {
                HomePageToolModel tool = (HomePageToolModel)SDKModel.Tools[ToolEnum.HomePage];
                repairCredits = tool != null ? tool.Profiles[ProfileEnum.Home.ToString()]?.Tools[toolId]?.ActiveProfile?.Options?.RepairCredit : 0;
            } catch { }

            return repairCredits ?? 0;
        }

        /// <summary>
        /// Nothing happens when the home tool itself was cancelled. Otherwise each sub-tool result
        /// is either kept or hidden.
        /// </summary>
        public void UpdateHomePageResult(IList<ToolEnum> cancelledIds)
        {
            if (cancelledIds.Contains(ToolID))
            {
                return;
            }
            ToolResultList homePageToollist = new ToolResultList();

            try
            {
                foreach (ToolResultModelBase tool in Tools)
                {
                    // The duplicate check only looks at tools already kept, so a repeated ID of a
                    // hidden tool is processed again.
                    if (homePageToollist.Any(re => re.ToolID == tool.ToolID))
                        continue;

                    // Any nonzero error code is collapsed to COMPLETED_WITH_FAILURES.
                    if (tool.ErrorCode != 0)
                        tool.ErrorCode = ErrorEnum.COMPLETED_WITH_FAILURES;

                    var toolModel = Tools[tool.ToolID];
                    // Tools with no matching entry, or whose run was cancelled, are kept and
                    // marked selected. Every other tool is hidden with its repair credit.
                    if (toolModel == null || cancelledIds.Contains(toolModel.ToolID))
                    {
                        tool.IsSelected = true;
                        homePageToollist.Add(tool);
                        continue;
                    }

                    int repaircredit = GetHomePageRepairCredit((int)tool.ToolID);
                    Utils.HideTool((int)tool.ToolID, repaircredit, true);
                }

                // The list is replaced only when at least one tool was kept, so the original list
                // stays when every tool was hidden. An exception leaves any changes made so far in
                // place.
                if (homePageToollist.Count > 0)
                    Tools = homePageToollist;
            }
            catch { }
        }
    }

    public class InternetConnectionToolModel : ToolModelBase
    {
        public InternetConnectionToolModel(object toolResult) : base(toolResult)
        {
        }

        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new InternetConnectionToolResult(RawResult);
        }

        /// <summary>
        /// The new modifier hides the base method, so this typed wrapper runs only when it is
        /// called through this class. It passes an empty string as the fourth argument and casts
        /// the result.
        /// </summary>
        public new InternetConnectionToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            return (InternetConnectionToolResult)base.PerformAction(action, Profile, SaveResult, "");
        }

        
    }


    public class InternetConnectionToolResult : ToolResultModelBase
    {
        private bool connectionAvailable;

        public bool ConnectionAvailable
        {
            get { return connectionAvailable; }
            set { connectionAvailable = value; }
        }

        public InternetConnectionToolResult(object RawResult)
            : base(RawResult)
        {
        }

        public override void Deserialize()
        {
            base.Deserialize();

            // The networkpresent flag is read from the dynamic raw data after the base
            // deserialization has run; an empty record leaves it false.
            if (RawData is JObject)
                ConnectionAvailable = (bool)RawData.networkpresent;
        }
    }


}
