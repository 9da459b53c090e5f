/*
 * Supplies the security optimizer's result type for raw output and narrows action results to that
 * type, so callers receive SecurityOptimizerToolResult directly.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class SecurityOptimizerToolModel : ToolModelBase
    {
        public SecurityOptimizerToolModel(object toolResult)
            : base(toolResult)
		{
		}

        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new SecurityOptimizerToolResult(RawResult);
        }

        public SecurityOptimizerToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            // The cast throws InvalidCastException if the base call returns any other result type.
            return (SecurityOptimizerToolResult)base.PerformAction(action, Profile, SaveResult, "");
        }
    }
}
