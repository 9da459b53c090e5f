/*
 * Turns a raw duplicate-file scan result into totals and display items. Deserialize calls the base
 * step first, then copies the scanned, duplicate and wasted-space counts through the properties
 * into private fields. DeserializeItems also calls its base step first, then adds one
 * DuplicateFilesItem per array element to the inherited Items list.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace talnenia.SDKModels
{
    public class DuplicateFilesToolResult : ToolResultModelBase
    {
        public long FilesScanned
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.filesScanned; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.filesScanned = value; }
        }

        public long WastedSpace
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.wastedSpace; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.wastedSpace = value; }
        }

        public int DuplicatesFound
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.duplicatesFound; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.duplicatesFound = value; }
        }

        /// <summary>
        /// Neither deserialize method fills this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<string> SearchLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.searchLocation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.searchLocation = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DuplicateFilesToolResult(object RawResult) : base(RawResult)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Deserialize()
        {
            base.Deserialize();
            // Only an object-shaped result yields counts; for any other shape the three totals
            // keep their default of zero.
            if (base.RawData is JObject)
            {
                this.FilesScanned = (long)base.RawData.FilesScanned;
                this.DuplicatesFound = (int)base.RawData.DuplicatesFound;
                this.WastedSpace = (long)base.RawData.WastedSpace;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeserializeItems()
        {
            base.DeserializeItems();
            // If the value is not a JArray, nothing is added here.
            if (base.RawData.Items is JArray)
            {
                // Elements are wrapped in array order, one problem item each.
                foreach (dynamic obj in base.RawData.Items)
                {
                    ProblemItemList items = this.Items;
                    items.Add(new DuplicateFilesItem(obj));
                }
            }
        }

        private long filesScanned;

        private long wastedSpace;

        private int duplicatesFound;

        private List<string> searchLocation;
    }
}
