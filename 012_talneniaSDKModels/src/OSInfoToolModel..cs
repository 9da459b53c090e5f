/*
 * Tool model for OS information: raw results are wrapped as OSInfoToolResult, and a typed
 * PerformAction passes an empty final argument to the base PerformAction and casts what it
 * returns.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    public class OSInfoToolModel : ToolModelBase
    {
        public OSInfoToolModel(dynamic toolResult) : base((object)toolResult) { }

        internal override ToolResultModelBase GetResultModel(dynamic RawResult)
        {
            return new OSInfoToolResult(RawResult);
        }

        #region IToolModel

        public OSInfoToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            return (OSInfoToolResult)PerformAction(action, Profile, SaveResult, "");
        }
        #endregion
    }
}
