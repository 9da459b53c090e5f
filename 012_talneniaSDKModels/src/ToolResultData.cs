/*
 * Holds one tool's results as text values and 64-bit numbers, with nested child results forming a
 * tree.
 */
namespace talnenia.SDKModels
{
    using System.Collections.Generic;

    public class ToolResultData
    {
        /// <summary>
        /// Each list starts empty so results can be appended directly.
        /// </summary>
        public ToolResultData()
        {
            Data = new List<string>();
            Number = new List<long>();
            ChildToolResultList = new List<ToolResultData>();
        }

        public List<string> Data { get; set; }

        public List<long> Number { get; set; }

        public List<ToolResultData> ChildToolResultList { get; set; }
    }
}
