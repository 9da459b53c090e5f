/*
 * Turns the user's selected inventory items into an uninstall request and runs it through the tool
 * profile named by the result. GetResultModel wraps raw data as a SoftwareInventoryToolResult.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Dynamic;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Converters;

namespace talnenia.SDKModels
{
    public class SoftwareInventoryToolModel : ToolModelBase
    {
        public SoftwareInventoryToolModel(object toolResult) : base(toolResult)
        {
        }
        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new SoftwareInventoryToolResult(RawResult);
        }  
        public SoftwareInventoryToolResult PerformUninstallAction(SoftwareInventoryToolResult toolResult, bool SaveResult)
        {
            JObject jObject = new JObject();
            ExpandoObjectConverter converter = new ExpandoObjectConverter();
            dynamic raw = new ExpandoObject();

            raw.ToolID = ToolID;

            dynamic rawResult = new List<ExpandoObject>();
            raw.RawResult = rawResult;
            // A null result returns null before any item is read, and the request built above is
            // discarded.
            if (toolResult == null)
            {
                return null;
            }
            foreach (SoftwareInventoryItem selected in toolResult.InventoryItems)
            {
                if (selected?.IsSelected == true)
                {
                    // JObject data is copied field by field, JValue data is wrapped under a Value
                    // field, and any other data type is skipped.
                    if (selected.RawData is JObject)
                    {
                        dynamic t = JsonConvert.DeserializeObject<ExpandoObject>(selected.RawData.ToString(), converter);
                        rawResult.Add(t);
                    }
                    else if (selected.RawData is JValue)
                    {
                        dynamic x = new ExpandoObject();
                        x.Value = selected.RawData;
                        rawResult.Add(x);
                    }
                }
            }

            // The request goes out as JSON shaped {"Raw": {"ToolID": ..., "RawResult": [...]}},
            // and the profile's reply is cast, so it must be a SoftwareInventoryToolResult.
            jObject["Raw"] = JObject.Parse(JsonConvert.SerializeObject(raw));
            return (SoftwareInventoryToolResult)Profiles[toolResult.ProfileName].PerformAction(ActionEnum.Uninstall, jObject.ToString(), SaveResult);
        }
    }
}
