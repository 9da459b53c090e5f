/*
 * Holds one tool result that is read from a dynamic JSON object, and drives selection, progress,
 * storage and payload building from it. Deserialize lets the base read RawData and, only for a
 * JObject, copies the header fields. It then creates fresh Tools and Items lists and calls
 * DeserializeTools before DeserializeItems, which subclasses can override. Setting IsSelected
 * cascades through the whole tree of sub-results and items. GetSelectedItems and
 * GetToolProgressModel walk that same tree recursively, and both resolve each ToolID through
 * SDKModel.Tools.
 */
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq.Expressions;
using talnenia.Controller.SQLite;
using talnenia.Common;
using Newtonsoft.Json.Converters;
using System.Runtime.CompilerServices;
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class ToolResultModelBase : BaseProblemItem
    {
        private List<string> _itemKeys;
        /// <summary>
        /// Row currently chosen in the list view; the setter below only reacts to real changes.
        /// </summary>
        private BaseProblemItem _selectedListItem;

        public ActionEnum Action { get; set; }

        /// <summary>True when the result comes from a scan, the action whose counts show what was found.</summary>
        public bool IsScanned
        {
            get { return Action == ActionEnum.Scan; }
        }

        /// <summary>
        /// True only when ItemsFound is exactly zero.
        /// </summary>
        public bool NoItemsFound
        {
            get { return ItemsFound == 0L; }
        }

        public ErrorEnum ErrorCode { get; set; }

        public string ProfileName { get; set; }

        public int? ElapsedTime { get; set; }

        public string ActionDescr { get; set; }

        /// <summary>
        /// Set only by Deserialize; RecordHistory writes its Ticks as the history time.
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        public ToolResultList Tools { get; set; }

        public ProblemItemList Items { get; set; }

        public ListViewColumnList ColumnList { get; set; }

        /// <summary>
        /// What a repair changed, as the engine reports it; Rollback sends it back to undo the repair.
        /// </summary>
        public object UndoData { get; set; }

        public virtual string ResultsOutputText { get; set; }

        public BaseProblemItem SelectedListItem
        {
            get { return _selectedListItem; }
            set
            {
                // Reassigning the same item does nothing. Clearing the selection to null raises
                // the notification but calls no handler.
                if (_selectedListItem != value)
                {
                    _selectedListItem = value;
                    RaisePropertyChanged(() => SelectedListItem);
                    if (_selectedListItem != null)
                        _selectedListItem.ListItemSelectionHandle?.Invoke(ToolID);
                }
            }
        }

        public override string ItemsCount
        {
            get
            {
                // For Scan the count shown is ItemsRemoved, so RecordHistory also parses that
                // value for scans.
                if (Action == ActionEnum.Scan)
                    return ItemsRemoved.ToString();

                return base.ItemsCount;
            }
        }

        public override string TotalSize
        {
            get
            {
                // Every action other than Scan, None included, shows the freed-space text.
                if (Action == ActionEnum.Scan)
                    return SpaceOccupiedString;

                return SpaceFreedFmt;
            }
        }

        public override bool IsSelected
        {
            get { return base.IsSelected; }
            set
            {
                // There is no equality check, so assigning the current value still runs the
                // handler and re-cascades. Each child's IsSelected does the same, so the whole
                // tree below follows.
                base.IsSelected = value;
                ToolResultSelectionHandle?.Invoke(this, value);

                if (Tools != null)
                {
                    foreach (ToolResultModelBase tool in Tools)
                    {
                        if (tool != null)
                            tool.IsSelected = value;
                    }
                }

                if (Items != null)
                {
                    foreach (BaseProblemItem item in Items)
                    {
                        if (item != null)
                            item.IsSelected = value;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ToolResultModelBase(object RawResult) : base(RawResult)
        {
            // GetToolResultWrapper builds an instance with a null RawResult and never deserializes
            // it.
            _itemKeys = new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DeserializeItems()
        {
            // The base version only defines columns. It runs after DeserializeTools, so overrides
            // can see the sub-results already built.
            PopulateViewColumns();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DeserializeTools()
        {
            // Without a Tools array, Tools and Items stay as the empty lists Deserialize just
            // created.
            if (RawData.Tools == null)
                return;

            foreach (var tool in RawData.Tools)
            {
                ToolModelBase toolModel = SDKModel.Tools[(ToolEnum)tool.ToolID];
                // When SDKModel.Tools has no model for this ID, the sub-result is dropped, but its
                // problems below are still collected.
                if (toolModel != null)
                    Tools.Add(toolModel.GetResultModel(tool));

                // Problems are flattened into this result's Items. A sub-tool with Problems [a, b]
                // adds two BaseProblemItems here, alongside any the sub-result keeps itself.
                if (tool.Problems is JArray)
                {
                    foreach (var problem in tool.Problems)
                        Items.Add(new BaseProblemItem(problem));
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Deserialize()
        {
            // Preset so that a RawData that is not a JObject leaves the result reported as Failed.
            ErrorCode = ErrorEnum.Failed;
            base.Deserialize();

            if (RawData is JObject)
            {
                ToolID = (ToolEnum)RawData.ToolID;
                // On a fresh instance Tools and Items are still null here, so this only runs the
                // selection handler; nothing cascades yet.
                IsSelected = true;
                ErrorCode = RawData.ErrorCode;
                ToolName = RawData.ToolName;
                ActionDescr = RawData.ActionDescr;
                ProfileName = RawData.ProfileName;
                Action = RawData.Action;
                ElapsedTime = RawData.ElapsedTime;
                TimeStamp = RawData.TimeStamp;
                UndoData = RawData.UndoData;

                // New lists replace any earlier ones, so deserializing again does not duplicate
                // entries.
                Tools = new ToolResultList();
                Items = new ProblemItemList();

                DeserializeTools();
                DeserializeItems();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void StoreToolResult(string DBTable, string keyPrefix = "")
        {
            try
            {
                if (RawData == null)
                    return;

                // Key is prefix, ToolID enum name, underscore, profile. InsertOrReplace means a
                // later result for the same tool and profile overwrites the stored one. Any
                // failure is swallowed.
                string key = string.Format("{0}{1}_{2}", keyPrefix, ToolID, ProfileName);
                UserDBController.Instance.InsertOrReplace(DBTable, key, RawData.ToString());
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PopulateViewColumns()
        {
            // Each row binds to the item's DisplayName and Details properties.
            ColumnList = new ListViewColumnList()
            {
                new ListViewColumn() { Header = "Item", DataField = "DisplayName" },
                new ListViewColumn() { Header = "Details", DataField = "Details" }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual ToolProgressModel GetToolProgressModel(bool isWrapper = false)
        {
            // Don't provide progress for tools that are not selected
            if (!IsSelected)
                return null;

            // Only reached for selected results, so unselected sub-results return null and are
            // left out of their parent's list.
            ToolProgressModel tpm = new ToolProgressModel();
            
            // A ToolID with no registered model yields null rather than a progress entry.
            tpm.ToolModel = SDKModel.Tools[this.ToolID];
            if (tpm.ToolModel == null)
                return null;

            tpm.ToolModel.IsSelected = IsSelected;

            // Leaf results return the model without a sub-tool list.
            if (this.Tools == null)
                return tpm;
            
            try
            {
                // Add sub-tools (processor results, quarantine remdiation, etc.)
                List<ToolProgressModel> subToolProgList = new List<ToolProgressModel>();
                foreach (ToolResultModelBase tool in Tools)
                {
                    if (tool == null)
                        continue;

                    // Check for sub-tool results (quarantine remediation, bitdefender submit, rootkit cleanup tools, etc.)
                    ToolProgressModel subToolProgress = tool.GetToolProgressModel();
                    if (subToolProgress != null)
                        subToolProgList.Add(subToolProgress);
                }
                // SubToolProgressList is assigned only when at least one selected sub-result
                // produced a model.
                if (subToolProgList.Count > 0)
                    tpm.SubToolProgressList = new ObservableCollection<ToolProgressModel>(subToolProgList);
            }
            catch (Exception e)
            {
                // On failure the partly built model is still returned.
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
            }

            return tpm;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual ToolResultModelBase GetToolResultWrapper(ToolEnum toolId)
        {
            // The wrapper shares this result's Items and ColumnList instances rather than copying
            // them.
            ToolResultModelBase tr = new ToolResultModelBase(null);
            try
            {
                tr.Tools = new ToolResultList();

                tr.DisplayName = DisplayName;
                tr.ProfileName = ProfileName;
                tr.Items = Items;
                tr.ErrorCode = ErrorCode;
                tr.ColumnList = ColumnList;
                tr.ItemsFound = ItemsFound;
                tr.SpaceOccupied = SpaceOccupied;
                tr.SpaceOccupiedString = SpaceOccupiedString;
                // Tools is still empty and Items is this result's collection, so this selects
                // every item of this result as well.
                tr.IsSelected = true;
                tr.ResultsOutputText = ResultsOutputText;
                
                tr.ToolID = toolId;
                // This result becomes the wrapper's only sub-result, so later selection changes on
                // the wrapper cascade into it.
                tr.Tools.Add(this);
            }
            catch (Exception e)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
            }

            return tr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void RecordHistory(string historyType = "")
        {
            // Results with no action are never recorded.
            if (this.Action == ActionEnum.None)
                return;

            try
            {
                int itemCount = 0;
                // A count that is not numeric parses to 0, so nothing is written. For a Scan with
                // ItemsRemoved 12, "12" is recorded.
                int.TryParse(ItemsCount, out itemCount);

                if (itemCount > 0)
                {
                    UserDBController.Instance.InsertHistory(((int)ToolID).ToString(), ShortName, ItemsCount, historyType, TimeStamp.Ticks.ToString(), ActionDescr);
                }
            }
            catch
            {
                // Supress any error
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void CleanupRawData()
        {
            // Sub-results override this too, so cleanup recurses through the whole tree.
            base.CleanupRawData();

            if (Items != null)
            {
                foreach (BaseProblemItem problem in Items)
                {
                    if (problem == null)
                        continue;

                    problem.CleanupRawData();
                }
            }

            if (Tools != null)
            {
                foreach (BaseProblemItem tool in Tools)
                {
                    if (tool == null)
                        continue;

                    tool.CleanupRawData();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal virtual object GetSelectedItems()
        {
            // The converter turns nested JSON objects into ExpandoObjects instead of leaving
            // JObjects in the payload.
            ExpandoObjectConverter conv = new ExpandoObjectConverter();
            dynamic res = new ExpandoObject();

            res.ToolID = ToolID;
            res.Tools = new List<ExpandoObject>();
            res.Problems = new List<ExpandoObject>();

            // Kept only to name the failing sub-tool in the log message.
            ToolEnum lastToolId = 0;

            foreach (ToolResultModelBase tr in Tools)
            {
                // Sub-results with ToolID 0 are never sent.
                if (tr == null || tr.ToolID == 0)
                    continue;

                try
                {
                    lastToolId = tr.ToolID;
                    dynamic itm = tr.GetSelectedItems();

                    // A sub-result is kept if it is selected or has any selected descendant. For
                    // example, an unselected sub-result with one selected problem is still added.
                    if (!(tr.IsSelected || itm.Problems.Count > 0 || itm.Tools.Count > 0))
                        continue;

                    res.Tools.Add(itm);
                }
                catch (Exception e)
                {
                    // Deselecting also cascades to all of that sub-result's children.
                    tr.IsSelected = false;
                    Logging.Log(CommonUtil.GetCurrentMethodName() + "(ToolId=" + lastToolId.ToString(), e, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true);
                }
            }

            foreach (BaseProblemItem pi in Items)
            {
                if (pi == null)
                    continue;

                if (!pi.IsSelected)
                    continue;

                if (pi.RawData is JObject)
                {
                    // The flag is written only when the raw JSON already holds IsSelected as a
                    // value, and it changes RawData itself.
                    if (pi.RawData.IsSelected is JValue)
                        pi.RawData.IsSelected = true;

                    dynamic itmTmp = JsonConvert.DeserializeObject<ExpandoObject>(pi.RawData.ToString(), conv);
                    res.Problems.Add(itmTmp);
                }
                else if (pi.RawData is JValue)
                {
                    // Scalar raw data is wrapped as an object with a single Value member.
                    dynamic itmTmp = new ExpandoObject();
                    itmTmp.Value = pi.RawData;
                    res.Problems.Add(itmTmp);
                }
            }

            // The result has the shape { ToolID, Tools: [same shape], Problems: [...] }.
            return res;
        }
    }
}
