/*
 * Wraps a connection repair tool so its raw results become ConnectionRepairToolResult objects, and
 * offers a typed action call.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class ConnectionRepairToolModel : ToolModelBase
    {
        public ConnectionRepairToolModel(object toolResult) : base(toolResult)
        {
        }

        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new ConnectionRepairToolResult(RawResult);
        }

        public ConnectionRepairToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            // Passes an empty string as the last argument and casts the base overload's result to
            // the typed result.
            return (ConnectionRepairToolResult)PerformAction(action, Profile, SaveResult, "");
        }
    }
}
