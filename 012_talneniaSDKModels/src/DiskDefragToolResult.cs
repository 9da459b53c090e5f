/*
 * Turns the raw per-drive defragmentation result into items and totals: each entry of
 * RawResult.items becomes a DiskDefragItem in Items, and the counts are summed into the three
 * properties that then set ItemsFound, ItemsRemoved and SpaceFreedFmt.
 */
using talnenia.Controller;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace talnenia.SDKModels
{
    public class DiskDefragToolResult : ToolResultModelBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DiskDefragToolResult(object RawResult) : base(RawResult)
        {
        }

        public long FragmentedFiles { get; set; }
        public long DeFragmentedFiles { get; set; }
        public long DeFragmentedFilesSize { get; set; }

        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // When items is not a JArray, nothing is added and the totals keep their current
            // values.
            if (RawData.items is JArray)
            {
                foreach (var item in RawData.items)
                {
                    DiskDefragItem invalidItem = new DiskDefragItem(item);
                    Items.Add(invalidItem);
                    // An item missing any of its three counts is still listed but adds nothing to
                    // any total.
                    if (invalidItem.FragmentedFiles.HasValue
                        && invalidItem.DeFragmentedFiles.HasValue
                        && invalidItem.DeFragmentedFilesSize.HasValue)
                    {
                        FragmentedFiles += invalidItem.FragmentedFiles.Value;
                        DeFragmentedFiles += invalidItem.DeFragmentedFiles.Value;
                        DeFragmentedFilesSize += invalidItem.DeFragmentedFilesSize.Value;
                    }
                }

            }

            ItemsRemoved = DeFragmentedFiles;
            ItemsFound = FragmentedFiles;
            // A total of zero or below gives "0 B" without calling FormatBytes.
            if (DeFragmentedFilesSize > 0)
                SpaceFreedFmt = Controller.Utils.FormatBytes(DeFragmentedFilesSize);
            else
                SpaceFreedFmt = "0 B";
        }
    }
}
