using System;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
    public class WindowsCleanerToolResult : ToolResultModelBase
    {
        public WindowsCleanerToolResult(Object RawResult) : base(RawResult)
        {}

        public override void DeserializeTools()
        {
            if (this.RunResult.tool_result is JArray)
            {
                foreach (dynamic r in this.RunResult.tool_result)
                {
                    Tools.Add(new WindowsCleanerSubToolResult(r));
                }
            }
        }
    }
}
