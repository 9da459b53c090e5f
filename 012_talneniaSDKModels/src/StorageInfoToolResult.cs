/*
 * Turns the tool's raw result into lists of physical and logical drives. Deserialize lets the base
 * run first, then builds both lists from the raw JSON object.
 */
using System;
using System.Windows;

using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;
using talnenia.SDK.Interop;



namespace talnenia.SDKModels
{
    public class StorageInfoToolResult : ToolResultModelBase
    {
        /// <summary>
        /// Both lists stay null if the raw result is not a JObject or deserialization fails before
        /// they are set.
        /// </summary>
        public PhysicalDriveList			PDrives			;
        public LogicalDriveList				LDrives			;		
		
        public StorageInfoToolResult(System.Object RawResult)
			: base(RawResult)		
		{
		}

		public override void Deserialize()
		{	
			try
			{
				base.Deserialize();
				
				if (RawData is Newtonsoft.Json.Linq.JObject) 
				{
					PDrives = new PhysicalDriveList(RawData.PDrives);
					// If this line throws after PDrives is set, the result keeps PDrives and a
					// null LDrives.
					LDrives = new LogicalDriveList(RawData.LDrives);
				}				
			}
			catch( Exception ex )
			{
				// The error is logged and not rethrown.
				Logging.Log( talnenia.Common.CommonUtil.GetCurrentMethodName(), ex, Microsoft.Practices.Prism.Logging.Category.Exception, Priority.Low, true );
			}
		}		
    }
}
