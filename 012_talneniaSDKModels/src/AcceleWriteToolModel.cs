/*
 * Adapts the shared tool base to this tool by wrapping raw results as AcceleWriteToolResult and
 * offering a three-argument action call.
 */
using System.Runtime.CompilerServices;

using talnenia.SDK.Interop;

namespace talnenia.SDKModels
{
	public class AcceleWriteToolModel : ToolModelBase
	{
		#region constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AcceleWriteToolModel(object toolResult) : base(toolResult)
		{
		}

		#endregion constructor

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override ToolResultModelBase GetResultModel(object RawResult)
		{
			return new AcceleWriteToolResult(RawResult);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public new ToolResultModelBase PerformAction(ActionEnum action, string Profile, bool SaveResult)
		{
			// Passes an empty string as the fourth argument; the cast throws unless the base
			// returns an AcceleWriteToolResult.
			return (AcceleWriteToolResult)PerformAction(action, Profile, SaveResult, "");
		}
	}
}
