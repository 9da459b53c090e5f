/*
 * Gives the storage tool a typed front end on the shared tool model. The constructor passes the
 * raw result to the base class. GetResultModel names StorageInfoToolResult as the result type
 * built from raw data. PerformAction runs an action with a profile and returns that typed result.
 */
using System;
using System.ComponentModel;
using System.Windows;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

/*Common Modules*/
using talnenia.Common;
using Newtonsoft.Json;


using talnenia.SDK.Interop;

using Category = Microsoft.Practices.Prism.Logging.Category;
namespace talnenia.SDKModels
{
	public class StorageInfoToolModel : ToolModelBase
	{

		public StorageInfoToolModel(System.Object toolResult)
		:base(toolResult)
		{
		}

		internal override ToolResultModelBase GetResultModel(Object RawResult)
		{
			return new StorageInfoToolResult(RawResult);
		}

		/// <summary>
		/// 수행 함수
		/// </summary>
		public StorageInfoToolResult PerformAction(
			talnenia.SDK.Interop.ActionEnum action,
			string Profile,
			bool SaveResult)
		{
			// The cast works only when the base overload returns the model made by GetResultModel;
			// any other type throws InvalidCastException. The empty string fills the base method's
			// last argument.
			return (StorageInfoToolResult)PerformAction(action, Profile, SaveResult, "");
		}
	}
}
