/*
 * Binds the registry compaction tool to its own result type: GetResultModel wraps a raw result,
 * and the PerformAction wrapper casts what the base returns.
 */
using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
    /// <summary>
    /// A class representing the data sent by the client and received by the server in response
    /// </summary>
    public class RegistryCompactorToolModel : ToolModelBase
    {

        public RegistryCompactorToolModel(object toolResult)
            : base(toolResult)
        {
        }
        internal override ToolResultModelBase GetResultModel(object RawResult)
        {
            return new RegistryCompactorToolResult(RawResult);
        }

        /// <summary>
        /// Local wrapper around PerformAction, adding ResultsModel type
        /// </summary>
        /// <returns></returns>
        public new RegistryCompactorToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            // The downcast relies on the base result coming from GetResultModel, which here only
            // creates a RegistryCompactorToolResult.
            return (RegistryCompactorToolResult)base.PerformAction(action, Profile, SaveResult, "");
        }

    }
}
