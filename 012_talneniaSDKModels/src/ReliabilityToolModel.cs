/*
 * Ties the reliability tool to the shared tool-model base class. It turns every raw result into a
 * ReliabilityToolResult and adds a PerformAction overload that returns that result type.
 */
using talnenia.SDK.Interop;
using System.Linq;

namespace talnenia.SDKModels
{
    /// <summary>
    /// Holds information about the reliability tool
    /// </summary>
    public class ReliabilityToolModel : ToolModelBase
    {
        /// <summary>
        /// Initializes a new instance of the ReliabilityToolModel class
        /// </summary>
        /// <param name="toolResult"></param>
        public ReliabilityToolModel(dynamic toolResult)
            : base((object)toolResult)
        {
        }

        /// <summary>
        /// Get the appropriate ToolResultModel from the provided raw result
        /// </summary>
        internal override ToolResultModelBase GetResultModel(dynamic RawResult)
        {
            // Every raw result is wrapped as a ReliabilityToolResult, whatever its content.
            return new ReliabilityToolResult(RawResult);
        }

        /// <summary>
        /// Performs a ToolAction of the specified type and returns of the specified type.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="Profile"></param>
        /// <param name="SaveResult"></param>
        /// <returns></returns>
        public new ReliabilityToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
        {
            // This hides the inherited method with the same parameters. It passes an empty string
            // as the fourth argument to the base overload and casts the result, so it throws
            // InvalidCastException if that result is not a ReliabilityToolResult.
            return (ReliabilityToolResult)this.PerformAction(action, Profile, SaveResult, "");
        }
    }
}
