/*
 * Gives the registry cleaner its own result type: results are built as RegistryCleanerToolResult,
 * and a typed PerformAction runs an action through the base model without a key prefix.
 */
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class RegistryCleanerToolModel : ToolModelBase
    {
        public RegistryCleanerToolModel(object toolResult)
            : base(toolResult)
        {
        }

        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new RegistryCleanerToolResult(RawResult);
        }

        public RegistryCleanerToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            // The cast throws InvalidCastException if the base overload returns a result of any
            // other type.
            return (RegistryCleanerToolResult)PerformAction(action, Profile, SaveResult, "");
        }
    }
}
