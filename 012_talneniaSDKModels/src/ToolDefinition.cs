/*
 * Describes one tool by its data, number and conversion field names, and nests further definitions
 * as children to form a tree.
 */
namespace talnenia.SDKModels
{
    using talnenia.SDK.Interop;
    using System.Collections.Generic;

    public class ToolDefinition
    {
        /// <summary>
        /// Every array and the child list start empty rather than null, so callers can iterate them
        /// without checks.
        /// </summary>
        public ToolDefinition()
        {
            DataItems = new string[0];
            NumberItems = new string[0];
            ConvertItems = new string[0];
            Children = new List<ToolDefinition>();
        }

        public ToolEnum ToolId { get; set; }

        public string[] DataItems { get; set; }

        public string[] NumberItems { get; set; }

        public string[] ConvertItems { get; set; }

        public string ChildListName { get; set; }

        public List<ToolDefinition> Children { get; set; }
    }
}
