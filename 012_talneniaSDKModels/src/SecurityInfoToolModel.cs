/*
 * Wraps the security scan tool so its raw result is parsed as a SecurityInfoToolResult.
 */
namespace talnenia.SDKModels
{
	public class SecurityInfoToolModel : ToolModelBase
	{
		public SecurityInfoToolModel(object toolResult) : base(toolResult)
		{
		}

		internal override ToolResultModelBase GetResultModel(object RawResult)
		{
			return new SecurityInfoToolResult(RawResult);
		}

		public SecurityInfoToolResult PerformAction(talnenia.SDK.Interop.ActionEnum action, string Profile, bool SaveResult)
		{
			// The cast throws if the base returns any other result type.
			return (SecurityInfoToolResult)base.PerformAction(action, Profile, SaveResult, "");
		}
	}

}
