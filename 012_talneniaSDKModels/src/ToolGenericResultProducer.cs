/*
 * Turns a tool's raw output into a ToolResultData tree. The constructor looks up the tool's
 * definition and parses string input into a JSON token. GetToolResultData then walks that token
 * with the definition, reading named text and integer fields from an object or from the first
 * element of an array. Child definitions are applied recursively to each entry of the named child
 * list, and any nested call may drop an entry by returning null. ErrorCode is stored alongside but
 * is not used by the parsing.
 */
using System.Linq;
using talnenia.SDK;
using Newtonsoft.Json;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;


namespace talnenia.SDKModels
{
    public class ToolGenericResultProducer
    {
        internal object toolResultData;
        private ToolDefinition toolDef;
        private ErrorEnum errorCode;

        public ToolGenericResultProducer(object toolResult, ToolEnum toolId)
        {
            this.toolResultData = toolResult;
            // If no definition exists for toolId, toolDef stays null and the input is left
            // unparsed, so GetToolResultData returns null.
            if (ToolDefinitionList.ToolDefinitions.TryGetValue(toolId, out toolDef))
            {
                if (toolResult != null && toolResult is string)
                {
                    toolResultData = JsonConvert.DeserializeObject<object>((string)toolResult);
                }
            }
        }

        public ErrorEnum ErrorCode
        {
            get
            {
                return errorCode;
            }
            set
            {
                errorCode = value;
            }
        }

        public ToolResultData GetToolResultData()
        {
            return this.GetToolResultData(toolDef, toolResultData);
        }

        /// <summary>
        /// Returns null when either argument is null, and also when the definition names a child
        /// list but no number read is above zero, e.g. numbers [0, 0]; a child that returns null is
        /// left out of its parent's list.
        /// </summary>
        private ToolResultData GetToolResultData(ToolDefinition toolDef, dynamic toolData)
        {
            if (toolDef == null || toolData == null)
            { 
                return null;
            }
            ToolResultData result = new ToolResultData();
            // Only the first array element is read; input that is neither an array nor an object
            // leaves Data and Number empty.
            if (toolData is JArray && toolData.Count > 0)
            {
                for (int i = 0; i < toolDef.DataItems.Length; i++)
                {
                    if (toolData[0][toolDef.DataItems[i]] != null)
                        result.Data.Add(toolData[0][toolDef.DataItems[i]].ToString());
                }
                for (int i = 0; i < toolDef.NumberItems.Length; i++)
                {
                    if (toolData[0][toolDef.NumberItems[i]] != null)
                    {
                        // A field whose text is not an integer makes long.Parse throw.
                        var number = long.Parse(toolData[0][toolDef.NumberItems[i]].ToString());
                        result.Number.Add(number);
                    }
                }
            } 
            else if (toolData is JObject)
            {
                for (int i = 0; i < toolDef.DataItems.Length; i++)
                {
                    if (toolData[toolDef.DataItems[i]] != null)
                    {
                        result.Data.Add(toolData[toolDef.DataItems[i]].ToString());
                    }
                }
                for (int i = 0; i < toolDef.NumberItems.Length; i++)
                {
                    if (toolData[toolDef.NumberItems[i]] != null)
                    {
                        var number = (long)long.Parse(toolData[toolDef.NumberItems[i]].ToString());
                        result.Number.Add(number);
                    }
                }
            }
            // Without a child list name the result is returned even if every number is zero.
            if (string.IsNullOrEmpty(toolDef.ChildListName))
            {
                return result;
            }
            if (result.Number.Any(num => num > 0))
            {
                dynamic children = null;
                if (toolData is JArray)
                {
                    children = toolData[0][toolDef.ChildListName];

                }
                else if (toolData is JObject)
                {
                    children = toolData[toolDef.ChildListName];
                }
                // Numbers above zero but no child list field still yield the result, just with no
                // children.
                if (children == null)
                {
                    return result;
                }
                // Every child definition is applied to every child entry, so two definitions and
                // three entries make up to six results, grouped by definition.
                foreach (ToolDefinition toolChildDef in toolDef.Children)
                {
                    foreach (dynamic childData in children)
                    {
                        ToolResultData childResultData = this.GetToolResultData(toolChildDef, childData);
                        if (childResultData != null)
                        {
                            result.ChildToolResultList.Add(childResultData);
                        }
                    }
                }
            }
            else
            {
                return null;
            }
            return result;
        }
    }
}
