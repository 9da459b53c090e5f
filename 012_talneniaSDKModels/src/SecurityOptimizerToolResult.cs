/*
 * Builds a two-level result from raw output: the tool result adds one sub-tool result per array
 * entry, and each sub-tool adds one problem item per entry of its own array. Either level adds
 * nothing when its value is not a JArray.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class SecurityOptimizerToolResult : ToolResultModelBase
    {
        public SecurityOptimizerToolResult(object RawResult)
            : base(RawResult)
        {
        }

        public override void DeserializeTools()
        {
			// Null also fails this check, so missing output leaves Tools empty.
			if (!(RawData.JArrayAsEnumerableString is JArray))
				return;
            foreach (var SubToolResult in RawData.JArrayAsEnumerableString)
            {
                Tools.Add(new SecurityOptimizerSubToolResult(SubToolResult));
            }
        }
    }

    public class SecurityOptimizerSubToolResult : ToolResultModelBase
    {
        public SecurityOptimizerSubToolResult(object RawResult)
            : base(RawResult)
        {
        }

        public override void DeserializeItems()
        {
            base.DeserializeItems();
			if (!(RawData.JArrayAsEnumerableString is JArray))
				return;
            foreach (var Item in RawData.JArrayAsEnumerableString)
            {
                // An entry whose construction throws is skipped, so one bad entry does not stop
                // the rest.
                try
                {
                    var item = new SecurityOptimizerItem(Item);
                    Items.Add(item);
                }
                catch { }
            }
        }
    }

    public class SecurityOptimizerItem : BaseProblemItem
    {
        public SecurityOptimizerItem(object item)
            : base(item)
        {
        }

        public override void Deserialize()
        {
            base.Deserialize();
            // A JObject item counts as one finding; other tokens keep the value the base set.
            if (RawData is JObject)
            {
                ItemsFound = 1;
            }
        }
    }
}
