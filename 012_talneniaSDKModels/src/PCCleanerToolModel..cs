/*
 * Tool model for the PC cleaner, whose raw results are wrapped as PCCleanerToolResult objects.
 */

namespace talnenia.SDKModels
{
    public class PCCleanerToolModel : ToolModelBase
    {
        public PCCleanerToolModel(dynamic tool) : base((object)tool) { }

        internal override ToolResultModelBase GetResultModel(dynamic RawResult)
        {
            return new PCCleanerToolResult(RawResult);
        }
    }
}
