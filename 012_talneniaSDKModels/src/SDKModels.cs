/*
 * Wraps the results of the clutter and memory tools in typed models. Each tool model overrides
 * GetResultModel to pick its result wrapper, and its typed PerformAction calls the base
 * four-argument overload with an empty last string, then casts the result. The clutter sub-tool
 * result turns each element of a JSON results array into a SystemClutterItem.
 */
using System.Runtime.CompilerServices;
using talnenia.SDK.Interop;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
	#region SystemClutter

	public class SystemClutterToolModel : ToolModelBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SystemClutterToolModel(object toolResult) : base(toolResult)
		{
		}
	}

	public class SystemClutterSubToolModel : ToolModelBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SystemClutterSubToolModel(object toolResult) : base(toolResult)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override ToolResultModelBase GetResultModel(object RawResult)
		{
			// Wraps the raw result so that its entries are read as clutter items.
			return (ToolResultModelBase) new SystemClutterSubToolResult(RawResult);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SystemClutterSubToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
		{
			// The cast throws InvalidCastException if the base returns a result of any other
			// non-null type.
			return (SystemClutterSubToolResult) this.PerformAction(action, Profile, SaveResult, "");
		}
	}

	public class SystemClutterSubToolResult : ToolResultModelBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SystemClutterSubToolResult(object RawResult) : base(RawResult)
		{
		}

		#region Methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void DeserializeItems()
		{
			// The base runs first, and this loop then appends to the same Items list.
			base.DeserializeItems();
			// If Results is null or is not a JArray, no clutter items are added.
			if (!(this.RawData.Results is JArray))
				return;
			// Iterating a JArray yields JToken elements, and each one is handed to the
			// SystemClutterItem constructor.
			foreach (dynamic item in this.RawData.Results)
			{
				ProblemItemList items = this.Items;
				items.Add((BaseProblemItem) new SystemClutterItem(item));
			}
		}

		#endregion
	}

	public class SystemClutterItem : BaseProblemItem
	{
		#region Properties

		private string location;

		/// <summary>
		/// The setter is private, so Location can only be assigned from inside SystemClutterItem.
		/// </summary>
		public string Location
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.location;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				this.location = value;
			}
		}

		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SystemClutterItem(object item) : base(item)
		{
		}
	}


	#endregion

	#region MemoryInfo

	public class MemoryInfoToolModel : ToolModelBase
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MemoryInfoToolModel(object toolResult) : base(toolResult)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override ToolResultModelBase GetResultModel(object RawResult)
		{
			return (ToolResultModelBase) new MemInfoToolResult(RawResult);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MemInfoToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
		{
			// Same forwarding pattern as the clutter sub-tool, but the result is cast to
			// MemInfoToolResult.
			return (MemInfoToolResult) this.PerformAction(action, Profile, SaveResult, "");
		}
	}


	#endregion
}
