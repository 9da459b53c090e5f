/*
 * Tool model for the PC cleaner, whose raw results are wrapped as PCCleanerToolResult objects.
 */
using talnenia.TALNENIATrayService.Common;

namespace talnenia.SDKModels
{
    public class PCCleanerToolModel : ToolModelBase
    {
        public PCCleanerToolModel(dynamic tool) : base(tool) { }

        internal override ToolResultModelBase GetResultModel(dynamic RawResult)
        {
            return new PCCleanerToolResult(RawResult);
        }
    }
}
