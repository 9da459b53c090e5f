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
            if (this.RawData.tool_result is JArray)
            {
                foreach (dynamic r in this.RawData.tool_result)
                {
                    Tools.Add(new WindowsCleanerSubToolResult(r));
                }
            }
        }
    }
}
