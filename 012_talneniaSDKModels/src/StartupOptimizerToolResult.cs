/*
 * Turns a raw scan result into startup entries grouped for display. DeserializeTools walks each
 * raw subtool in Result, wraps it in a StartupSubtoolResult added to Tools, and files every item
 * into AllItems. Enabled unnecessary or dangerous items also go into UnnecessaryDangerous, and
 * enabled user-choice items into UserChoiceUnknown unless a keep-on list, read lazily from the
 * user database on first need, names them. Categories is then rebuilt with only the non-empty
 * groups, in a fixed order. SortBy reorders a given list through the shared Items helper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Microsoft.Practices.Prism.Logging;

namespace talnenia.SDKModels
{
    public class StartupOptimizerToolResult : ToolResultModelBase
    {
        /// <summary>
        /// Names the user asked to keep enabled; stays null until IsKeepOn first needs it.
        /// </summary>
        public List<NameValueColumns> KeepOnList { get; set; }
        public List<TCategory> Categories { get; set; }
        public TCategory AllItems { get; set; }
        public TCategory UnnecessaryDangerous { get; set; }
        public TCategory UserChoiceUnknown { get; set; }

        /// <summary>
        /// Copies the stored keep-on table into a new list; any failure is swallowed and leaves
        /// KeepOnList empty.
        /// </summary>
        private void ReadKeepOnValues()
        {
            try
            {
                KeepOnList = new List<NameValueColumns>(UserDBController.Instance.UserData.StartupOptimizerKeepOnTable);
            }
            catch
            {
                KeepOnList = new List<NameValueColumns>();
            }
        }

        public StartupOptimizerToolResult(object RawResult)
            : base(RawResult)
        {
        }

        /// <summary>
        /// Sort data exposed in UI
        /// </summary>
        public enum SortOrder
        {
            Name,
            CommunityChoice,
            Category,
            Status,
            // The names the startup optimizer screen sorts by: its Importance column is the category.
            Community_Choice = CommunityChoice,
            Importance = Category
        }

        /// <summary>
        /// Sort Table data.
        /// </summary>
        public ObservableCollection<StartupItemBase> SortBy(ObservableCollection<StartupItemBase> ItemsList,
            SortOrder sortOrder, SortDirection sortDirection)
        {
            // The direction is set on the shared Items helper rather than passed in, so every sort
            // call sets it before sorting.
            Items.SortingDirection = sortDirection;
            switch (sortOrder)
            {
                case SortOrder.Name:
                    return Items.SortData(ItemsList, x => x.DisplayName);
                case SortOrder.Status:
                    return Items.SortData(ItemsList, x => x.Enabled);
                case SortOrder.Category:
                    return Items.SortData(ItemsList, x => x.Category);
                case SortOrder.CommunityChoice:
                    return Items.SortData(ItemsList, x => x.CommunityChoice);
                // Any other order value falls back to display name, the same as Name.
                default:
                    return Items.SortData(ItemsList, x => x.DisplayName);
            }
        }

        /// <summary>
        /// True when some keep-on entry's name equals ItemName exactly; string.Equals here is
        /// ordinal and case-sensitive, so "Skype" does not match "skype".
        /// </summary>
        private bool IsKeepOn(string ItemName)
        {
            if (KeepOnList == null)
            {
                ReadKeepOnValues();
            }

            NameValueColumns IsItemKeepOn = null;
            var EnN = KeepOnList.Where(nv => nv.Name.Equals(ItemName));
            if ((EnN != null) && EnN.Any())
            {
                IsItemKeepOn = EnN.First();
            }

            return IsItemKeepOn != null;
        }

        public override void DeserializeTools()
        {
            if (RawData.Tools == null)
            {
                return;
            }

            try
            {
                // Groups are created only when missing, so a second call keeps adding to the
                // groups already filled.
                if (AllItems == null)
                    AllItems = new TCategory(TUDCategory.tudCategoryAll);
                if (UnnecessaryDangerous == null)
                    UnnecessaryDangerous = new TCategory(TUDCategory.tudCategoryUnnecessary);
                if (UserChoiceUnknown == null)
                    UserChoiceUnknown = new TCategory(TUDCategory.tudCategoryUserChoiceUnknown);

                foreach (dynamic RawTool in RawData.Tools)
                {
                    StartupSubtoolResult Tool = new StartupSubtoolResult(RawTool);
                    Tools.Add(Tool);

                    if (Tool.Items != null)
                    {
                        foreach (var item in Tool.Items)
                        {
                            // Every item lands in AllItems whatever its category or state.
                            AllItems.Items.Add(item);

                            switch (item.Category)
                            {
                                default:
                                    break;

                                case TUDCategory.tudCategoryDangerous:
                                case TUDCategory.tudCategoryUnnecessary:
                                    // Only items whose Enabled is known and true qualify; an item
                                    // with Enabled null or false stays only in AllItems.
                                    if (item.Enabled.HasValue)
                                    {
                                        if (item.Enabled.Value)
                                        {
                                            UnnecessaryDangerous.Items.Add(item);
                                        }
                                    }
                                    break;
                                case TUDCategory.tudCategoryUserChoiceUnknown:
                                    // A user-choice item on the keep-on list is left out even when
                                    // enabled.
                                    if (IsKeepOn(item.DisplayName) == false)
                                    {
                                        if (item.Enabled.HasValue)
                                        {
                                            if (item.Enabled.Value)
                                            {
                                                UserChoiceUnknown.Items.Add(item);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }

                // Order is unnecessary/dangerous, then user-choice, then all; with no enabled
                // dangerous or unnecessary items, Categories holds just the user-choice group and
                // AllItems.
                Categories = new List<TCategory>();
                if (UnnecessaryDangerous.Items.Count > 0)
                    Categories.Add(UnnecessaryDangerous);
                if (UserChoiceUnknown.Items.Count > 0)
                    Categories.Add(UserChoiceUnknown);
                if (AllItems.Items.Count > 0)
                    Categories.Add(AllItems);
            }
            catch (System.Exception ex)
            {
                // An exception is logged and ends the pass, so the groups may be only partly
                // filled and Categories may not have been rebuilt.
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }
    }
}
