using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;
using System;

namespace talnenia.SDKModels
{
    public class WindowsCleanerToolModel : ToolModelBase
    {
        public WindowsCleanerToolModel(Object toolResult) : base (toolResult)
        {}

        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new WindowsCleanerToolResult(RawResult);
        }

        public WindowsCleanerToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            return (WindowsCleanerToolResult)this.PerformAction(action, Profile, SaveResult, "");
        }
    }
}
