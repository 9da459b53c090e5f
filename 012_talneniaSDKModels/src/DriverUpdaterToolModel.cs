/*
 * Connects the driver updater tool to the shared tool model base. The base obtains a result model
 * from GetResultModel, and the typed PerformAction casts the base call's outcome to
 * DriverUpdaterToolResult. That result class declares six list columns, each pairing a header with
 * an item property. It also turns the dynamic raw result's Items collection into DriverUpdaterItem
 * entries and records how many there are.
 */
using talnenia.SDK.Interop;
using System.Management;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace talnenia.SDKModels
{
    public class DriverUpdaterToolModel : ToolModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriverUpdaterToolModel(object toolResult) : base(toolResult)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new DriverUpdaterToolResult(RawResult);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public new DriverUpdaterToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            // Forwards with an empty string as the fourth argument; the cast throws
            // InvalidCastException if the base call returns any other result type.
            return (DriverUpdaterToolResult)PerformAction(action, Profile, SaveResult, "");
        }
    }


    public class DriverUpdaterToolResult : ToolResultModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriverUpdaterToolResult(object RawResult) : 
                base(RawResult) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PopulateViewColumns()
        {
            // DataField is the item property each column binds to, so the Provider column reads
            // DriverProvider rather than a matching name.
            this.ColumnList = new ListViewColumnList()
            {
                new ListViewColumn()
                {
                    Header = "Name",
                    DataField = "Name"
                },
                new ListViewColumn()
                {
                    Header = "Version",
                    DataField = "Version"
                },
                new ListViewColumn()
                {
                    Header = "Date",
                    DataField = "Date"
                },
                new ListViewColumn()
                {
                    Header = "Provider",
                    DataField = "DriverProvider"
                },
                new ListViewColumn()
                {
                    Header = "Description",
                    DataField = "Description"
                },
                new ListViewColumn() { 
                    Header = "Signed",
                    DataField = "Signed"
                }
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // Resolved at run time, so a raw result with no Items member throws
            // RuntimeBinderException instead of reaching the null check.
            dynamic rawResult = this.RawData;
            if (rawResult.Items == null)
            {
                // Returning here skips the count update, so ItemsFound keeps its previous value.
                return;
            }
            foreach (dynamic current in rawResult.Items)
            {
                this.Items.Add(new DriverUpdaterItem(current));
            }
            // Counts everything in Items, including entries present before the loop; three raw
            // entries added to an empty list give 3.
            this.ItemsFound = this.Items.Count;
        }
    }
}
