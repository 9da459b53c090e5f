/*
 * Turns the raw JSON result of the internet-cleaning tool into a tree of typed results. The tool
 * model creates a top-level result, which reads its "Tools" array into sub-results; each
 * sub-result can hold further sub-results and an "ItemList" of cleanup entries. Analyze sends the
 * protected cookie list as JSON parameters to the named profile's analyze action. Entries whose
 * display name appears in the user's internet exclusion table are dropped. Progress models can be
 * wrapped under one selected parent for display.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.SDK.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace talnenia.SDKModels
{
	public class InternetCleanerToolModel : ToolModelBase
	{
		#region [Constructors]
		public InternetCleanerToolModel(object toolResult) : base(toolResult) { }
		#endregion

		#region [Base Overrides]
		/// <summary>
		/// Gives the base class the top-level result type for this tool, so raw results become
		/// InternetCleanerToolResult objects.
		/// </summary>
		internal override ToolResultModelBase GetResultModel(object RawResult)
		{
			return (new InternetCleanerToolModel.InternetCleanerToolResult(RawResult));
		}
		#endregion

		#region [Public Methods]
		public InternetCleanerToolResult Analyze(string Profile, List<string> ProtectedCookies, bool SaveResult)
		{
			ToolProfile profile = this.Profiles[Profile];
			JObject JParams = new JObject();
			// The cookie list is serialized as a JSON array under "ProtectedCookies", and the
			// whole object is passed on as a string.
			JParams["ProtectedCookies"] = JToken.FromObject(ProtectedCookies);
			// The cast throws InvalidCastException if the profile returns any other result type.
			return (InternetCleanerToolResult)profile.PerformAction(ActionEnum.ANALYZE, JParams.ToString(), SaveResult, "");
		}

		public InternetCleanerToolResult PerformAction(ActionEnum action, string Profile, bool SaveResult)
		{
			return (InternetCleanerToolResult)this.PerformAction(action, Profile, SaveResult, "");
		}
		#endregion

		#region [Public Methods]
		public override ToolProgressModel GetToolProgressModel(string profileName, bool isWrapper, bool selectedOnly)
		{
			ToolProgressModel toolProgressModel = base.GetToolProgressModel(profileName, isWrapper, selectedOnly);
			if (!isWrapper)
			{
				return (toolProgressModel);
			}
			else
			{
				// The wrapper has exactly one child, the unwrapped progress model, and points back
				// at this tool.
				return (new ToolProgressModel { IsSelected = true, ToolModel = this, SubToolProgressList = new ObservableCollection<ToolProgressModel>(new List<ToolProgressModel> { toolProgressModel } ) } );
			}
		}
		#endregion

		#region [InternetCleanerToolResult]
		public class InternetCleanerToolResult : ToolResultModelBase
		{
			#region [Constructors]
			public InternetCleanerToolResult(object RawResult) : base(RawResult) { }
			#endregion

			#region [Public Properties]
			public bool IsFirefoxRunning { get; set; }
			public bool IsEdgeRunning { get; set; }
			public bool IsChromeRunning { get; set; }
			public bool IsIERunning { get; set; }
			public bool IsSafariRunning { get; set; }
			public bool IsOperaRunning { get; set; }
			#endregion

			#region [Base Overrides]
			public override void DeserializeTools()
			{
				// Returning here also leaves every browser-running flag at its default of false.
				if (this.RawData["Tools"] == null)
				{
					return;
				}
				foreach (dynamic item in this.RawData["Tools"])
				{
					// Each entry becomes a sub-result that reads its own nested tools and items.
					this.Tools.Add(new InternetCleanerSubToolResult(item));
				}
				// A flag is set only when its key holds a plain JSON value; a missing key or an
				// object or array under it leaves the flag false.
				if (this.RawData["IsEdgeRunning"] is JValue)
				{
					this.IsEdgeRunning = (this.RawData["IsEdgeRunning"] as JValue).Value<bool>();
				}
				if (this.RawData["IsFirefoxRunning"] is JValue)
				{
					this.IsFirefoxRunning = (this.RawData["IsFirefoxRunning"] as JValue).Value<bool>();
				}
				if (this.RawData["IsChromeRunning"] is JValue)
				{
					this.IsChromeRunning = (this.RawData["IsChromeRunning"] as JValue).Value<bool>();
				}
				if (this.RawData["IsIERunning"] is JValue)
				{
					this.IsIERunning = (this.RawData["IsIERunning"] as JValue).Value<bool>();
				}
				if (this.RawData["IsSafariRunning"] is JValue)
				{
					this.IsSafariRunning = (this.RawData["IsSafariRunning"] as JValue).Value<bool>();
				}
				if (this.RawData["IsOperaRunning"] is JValue)
				{
					this.IsOperaRunning = (this.RawData["IsOperaRunning"] as JValue).Value<bool>();
				}
			}
			#endregion

			#region [Public Methods]
			public override ToolProgressModel GetToolProgressModel(bool isWrapper)
			{
				// Passing false keeps the base from wrapping, so wrapping happens at most once,
				// here.
				ToolProgressModel toolProgressModel = base.GetToolProgressModel(false);
				if (!isWrapper)
				{
					return (toolProgressModel);
				}
				else
				{
					return (new ToolProgressModel { IsSelected = true, ToolModel = toolProgressModel.ToolModel, SubToolProgressList = new ObservableCollection<ToolProgressModel>(new List<ToolProgressModel> { toolProgressModel }) });
				}
			}
			#endregion
		}
		#endregion

		#region [InternetCleanerSubToolResult]
		public class InternetCleanerSubToolResult : ToolResultModelBase
		{
			#region [Constructors]
			public InternetCleanerSubToolResult(object RawResult) : base(RawResult) { }
			#endregion

			#region [Base Overrides]
			public override void DeserializeTools()
			{
				if (this.RawData["Tools"] == null)
				{
					return;
				}
				foreach (dynamic subTool in this.RawData["Tools"])
				{
					// Sub-results nest recursively to whatever depth the JSON has.
					InternetCleanerSubToolResult toolResult = new InternetCleanerSubToolResult(subTool);
					this.Tools.Add(toolResult);
				}
			}

			public override void DeserializeItems()
			{
				base.DeserializeItems();
				if (this.RawData["ItemList"] == null)
				{
					return;
				}
				// The exclusion list is built once per call and lowercased, so later matches
				// ignore case. For example, an exclusion of "Example.COM" removes an entry shown
				// as "example.com". It stays null when the table is missing or empty.
				List<string> ExclusionList = null;
				if ((UserDBController.Instance.UserData.InternetExclusionTable != null) && (UserDBController.Instance.UserData.InternetExclusionTable.Length > 0))
				{
					ExclusionList = UserDBController.Instance.UserData.InternetExclusionTable.Select(s => { return (s.Value.ToLower()); } ).ToList();
				}
				foreach (dynamic item in RawData["ItemList"])
				{
					// If building an entry or lowercasing its display name throws, that entry is
					// silently skipped and the loop goes on.
					try
					{
						var o = new InternetCleanerItem(item);
						if (o != null)
						{
							if ((ExclusionList == null) || (ExclusionList.Count <= 0) || (!ExclusionList.Contains(o.DisplayName.ToLower())))
							{
								Items.Add(o);
							}
						}
					}
					catch { }
				}
			}
			#endregion
		}
		#endregion

		#region [InternetCleanerItem]
		public class InternetCleanerItem : BaseProblemItem
		{
			#region [Constructors]
			public InternetCleanerItem(object item) : base(item) { }
			#endregion

			#region [Public Properties]
			public override string DisplayName { get { return (base.DisplayName); } }
			#endregion

			#region [Base Overrides]
			public override void Deserialize()
			{
				// Each entry counts as one found item; this is set before the base deserialization
				// runs.
				this.ItemsFound = 1;
				base.Deserialize();
				// The keys are checked in a fixed order and the first match wins, so an entry with
				// both "Url" and "CookieDomain" shows its Url. An entry with none of these keys
				// keeps the display name set by the base class.
				if (this.RawData is JObject)
				{
					if (this.RawData["BrowserName"] is JValue)
					{
						// This produces "browser: item". A missing "ItemName" formats as empty,
						// giving "browser: ".
						this.DisplayName = string.Format("{0}: {1}", this.RawData["BrowserName"], this.RawData["ItemName"]);
					}
					else if (this.RawData["Url"] is JValue)
					{
						this.DisplayName = this.RawData["Url"];
					}
					else if (this.RawData["CookieDomain"] is JValue)
					{
						this.DisplayName = this.RawData["CookieDomain"];
					}
					else if (this.RawData["Location"] is JValue)
					{
						this.DisplayName = this.RawData["Location"];
					}
					else if (this.RawData["FileName"] is JValue)
					{
						// A missing "Path" formats as empty, giving ": name".
						this.DisplayName = string.Format("{0}: {1}", this.RawData["Path"], this.RawData["FileName"]);
					}
					else if (this.RawData["Name"] is JValue)
					{
						this.DisplayName = this.RawData["Name"];
					}
				}
			}
			#endregion
		}
		#endregion
	}
}
