/*
 * Wraps one tool's raw JSON description in a bindable model that holds its texts, its selection
 * state and a set of named profiles, where the active profile supplies the sub-tool list and
 * options. Analysis, repair and undo each build a JSON config and pass it to the chosen profile's
 * PerformAction. Repair reloads the stored analysis result keyed by tool ID and profile name, and
 * undo accepts only a repair result. Selection, GetSelectedTools and GetToolProgressModel all walk
 * the same tree of sub-tools recursively. Profiles stays null until ParseProfiles runs, so members
 * that read it rely on that call having been made.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using talnenia.Common;
using talnenia.SDK.Interop;
using talnenia.Controller.SQLite;
using talnenia.Controller;

namespace talnenia.SDKModels
{
	public class ToolModelBase : Microsoft.Practices.Prism.ViewModel.NotificationObject
	{
		/// <summary>
		/// Kept after construction because GetToolList builds sub-tools from each registered tool's
		/// RawData.
		/// </summary>
		protected internal object RawData;
		#region ACTION_EVENT
		/// <summary>
		/// The events below hold no handlers of their own; each add and remove forwards to the
		/// matching event on this module, which the constructor always creates.
		/// </summary>
		internal ToolSink ActionModule;
		/// <summary>
		/// Invoked with ToolID and the new value only when IsSelected actually changes.
		/// </summary>
		public ToolSelectionEvent ToolSelectionEvent
		{
			get;
			set;
		}
		public event ToolActionEventHandler ActionBegin
		{
			add { ActionModule.OnToolActionBegin += value; }
			remove { ActionModule.OnToolActionBegin -= value; }
		}
		public event ToolActionEventHandler ActionEnd
		{
			add { ActionModule.OnToolActionEnd += value; }
			remove { ActionModule.OnToolActionEnd -= value; }
		}
		public event ToolProgressEventHandler ActionProgress
		{
			add { ActionModule.OnToolProgress += value; }
			remove { ActionModule.OnToolProgress -= value; }
		}
		public event ToolCancelEventHandler QueryCancel
		{
			add { ActionModule.OnToolCancel += value; }
			remove { ActionModule.OnToolCancel -= value; }
		}
		public event ToolResetCancelEventHandler ResetCancel
		{
			add { ActionModule.OnToolResetCancel += value; }
			remove { ActionModule.OnToolResetCancel -= value; }
		}
		public event ToolItemFoundEventHandler ItemFound
		{
			add { ActionModule.OnToolItemFound += value; }
			remove { ActionModule.OnToolItemFound -= value; }
		}
		public event ToolCurrentPathEventHandler PathUpdate
		{
			add { ActionModule.OnToolCurrentPath += value; }
			remove { ActionModule.OnToolCurrentPath -= value; }
		}
		#endregion
		public ToolEnum ToolID
		{
			get;
			set;
		}
		public string Name
		{
			get;
			set;
		}
		public string ShortName
		{
			get;
			set;
		}
		public string Verb
		{
			get;
			private set;
		}
		public string Description
		{
			get;
			set;
		}
		public string ActiveProfileName
		{
			get;
			set;
		}
		public string ProblemDescription
		{
			get;
			set;
		}
		public bool SupportUndo
		{
			get;
			set;
		}
		public virtual string DisplayName
		{
			get;
			set;
		}

		/// <summary>
		/// Both are null while no profile is active.
		/// </summary>
		public ToolList Tools
		{
			get
			{
				return ActiveProfile?.Tools;
			}
		}
		public ToolOptionsBase Options
		{
			get
			{
				return ActiveProfile?.Options;
			}
		}
		public bool IsFromUI
		{
			get;
			set;
		}
		public bool ShowProgress
		{
			get;
			set;
		}
		/// <summary>
		/// Whether the tool's entry is shown expanded; GetToolList restores it from saved settings.
		/// </summary>
		public bool IsExpanded
		{
			get;
			set;
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			// Assigning the same value returns early, so it raises no notification and starts no
			// cascade. The value is pushed to sub-tools only when IsFromUI is set here; each child
			// then cascades further only if its own IsFromUI is set.
			set
			{
				if(_isSelected == value)
					return;
				_isSelected = value;
				RaisePropertyChanged(() => IsSelected);
				ToolSelectionEvent?.Invoke(ToolID, value);
				if(ActiveProfile != null && ActiveProfile.Tools != null && IsFromUI)
				{
					foreach(ToolModelBase tool in ActiveProfile.Tools)
					{
						if(tool != null)
							tool.IsSelected = IsSelected;
					}
				}
			}
		}
		bool _isSelected;
		public ProfileList Profiles
		{
			get;
			private set;
		}
		/// <summary>
		/// Null for an empty name or a name that is not in Profiles.
		/// </summary>
		public ToolProfile ActiveProfile
		{
			get
			{
				if(string.IsNullOrEmpty(ActiveProfileName))
					return null;
				if(Profiles.ContainsKey(ActiveProfileName))
					return Profiles[ActiveProfileName];
				return null;
			}
		}
		public virtual string DBTable
		{
			get { return ControllerTables.HomePageTable; }
		}
		public ToolProfile this[string profileName]
		{
			get { return Profiles[profileName]; }
		}
		/// <summary>
		/// With a null tool only ActionModule is created, so ToolID keeps its default and all texts
		/// stay null.
		/// </summary>
		public ToolModelBase(object tool)
		{
			if(tool != null)
			{
				RawData = tool;
				// Defaults to selected; a stored value replaces this only when it is present as a
				// JValue, so a missing property keeps the default.
				IsSelected = true;
				SupportUndo = false;
				if(((dynamic)RawData).IsSelected is JValue)
				{
					IsSelected = (bool)((dynamic)RawData).IsSelected;
				}
				ToolID = ToolEnum.ToolUnknown;
				if(((dynamic)RawData).ToolID is JValue)
				{
					ToolID = (ToolEnum)((dynamic)RawData).ToolID;
				}
				Name = ((dynamic)RawData).Name;
				DisplayName = ((dynamic)RawData).DisplayName;
				ProblemDescription = ((dynamic)RawData).ProblemDescription;
				ShortName = ((dynamic)RawData).ShortName;
				Verb = ((dynamic)RawData).Verb;
				ShowProgress = true;
				Description = ((dynamic)RawData).Description;
			}

			ActionModule = new ToolSink(this);
		}
		public void InvalidateProfiles()
		{
			foreach(var profile in Profiles.Values)
				profile.InvalidateProfile();
		}
		internal virtual void ParseProfiles()
		{
			Profiles = new ProfileList(this);
		}
		internal virtual ToolOptionsBase ParseOptions(object options)
		{
			if(options == null)
				return null;
			return new ToolOptionsBase(options);
		}
		internal virtual ToolResultModelBase GetResultModel(object RawResult)
		{
			return new ToolResultModelBase(RawResult);
		}
		public virtual ToolResultModelBase ReadToolResult(ActionEnum action, string profile)
		{
			// The key is the one StoreToolResult writes: the enum name and the profile, e.g.
			// ToolUnknown with profile "Default" gives "ToolUnknown_Default".
			var key = $"{ToolID}_{profile}";
			var toolResult = ConvertToToolResult(UserDBController.Instance.SelectValue(DBTable, key));
			return toolResult;
		}
		/// <summary>
		/// Any exception, from parsing or from a subclass's GetResultModel, is logged and turns
		/// into a null result.
		/// </summary>
		public ToolResultModelBase ConvertToToolResult(string rawData)
		{
			try
			{
				dynamic rawObject = JsonConvert.DeserializeObject<object>(rawData);
				var resultModel = GetResultModel(rawObject);
				return resultModel;
			}
			catch(Exception xe)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Category.Exception, Priority.Low, true);
			}
			return null;
		}
		/// <summary>
		/// Produces {ToolID, SubTools:[...]} with selected sub-tools only. A sub-tool with an
		/// active profile recurses; otherwise it becomes a bare {ToolID}. Example: A with B
		/// selected and C not selected gives {ToolID:A, SubTools:[{ToolID:B}]}.
		/// </summary>
		internal virtual object GetSelectedTools(ToolList tools)
		{
			dynamic config = new ExpandoObject();
			config.ToolID = ToolID;
			config.SubTools = new List<ExpandoObject>();
			if(tools != null)
			{
				foreach(var tool in tools)
				{
					if(tool != null && tool.IsSelected)
					{
						if(tool.ActiveProfile != null)
						{
							dynamic subTool = tool.GetSelectedTools(tool.ActiveProfile.Tools);
							config.SubTools.Add(subTool);
						}
						else
						{
							dynamic subTool = new ExpandoObject();
							subTool.ToolID = tool.ToolID;
							config.SubTools.Add(subTool);
						}
					}
				}
			}
			return config;
		}
		/// <summary>
		/// Rebuilds a profile's sub-tools from saved settings, skipping entries whose IsEnabled is
		/// false. Each tool comes from the registered tool's RawData through
		/// SDKModel.Tools.CreateInstance. Saved IsSelected, IsExpanded, DisplayName and Description then
		/// override it only where they are JValues.
		/// </summary>
		internal virtual ToolList GetToolList(dynamic RawProfile)
		{
			if(RawProfile == null)
				return null;
			ToolList tools = new ToolList();
			foreach(dynamic tool in RawProfile.SubTools)
			{
				if(null == tool)
					continue;
				if((bool)tool.IsEnabled)
				{
					// An exception while resolving or building an entry skips that entry silently,
					// so the list may be shorter than SubTools.
					try
					{
						var subToolID = (ToolEnum)tool.ToolID;
						var subTool = SDKModel.Tools[subToolID];
						if(subTool != null)
						{
							dynamic newTool = SDKModel.Tools.CreateInstance((dynamic)subTool.RawData);
							if(tool.IsSelected is JValue)
								newTool.IsSelected = (bool)tool.IsSelected;
							if(tool.IsExpanded is JValue)
								newTool.IsExpanded = (bool)tool.IsExpanded;
							if(tool.DisplayName is JValue)
								newTool.DisplayName = (string)tool.DisplayName;
							if(tool.Description is JValue)
								newTool.Description = (string)tool.Description;
							tools.Add(newTool);
						}
					}
					catch { }
				}
			}
			return tools;
		}
		internal virtual void SelectDeselectTools(bool selection)
		{
			foreach(ToolModelBase tool in ActiveProfile.Tools)
			{
				if(tool == null)
					continue;
				try
				{
					// Writes the backing field directly, so no PropertyChanged, no
					// ToolSelectionEvent and no cascade to deeper tools.
					tool._isSelected = selection;
				}
				catch { }
			}
		}
		public object PerformAction(ActionEnum action, string Profile, bool SaveResult, string historyType = "")
		{
			// Runs with no config, unlike analysis, repair and undo.
			return Profiles[Profile].PerformAction(action, null, SaveResult, historyType);
		}
		public object PerformAnalysis(string Profile, bool SaveResult, string historyType = "")
		{
			var profile = Profiles[Profile];
			var jConfig = new JObject();
			var config = GetSelectedTools(profile.Tools);
			// Serializing and reparsing turns the ExpandoObject tree into a JObject stored under
			// the SDKModel.ToolConfig key.
			jConfig[SDKModel.ToolConfig] = JObject.Parse(JsonConvert.SerializeObject(config));
			return profile.PerformAction(ActionEnum.ToolActionAnalyze, jConfig.ToString(), SaveResult, historyType);
		}
		/// <summary>
		/// Repairs only from a stored analysis whose ErrorCode is ToolErrorNone; a missing or
		/// failed analysis gives null and no action runs.
		/// </summary>
		public object PerformRepair(string ProfileName, bool SaveResult, string historyType = "")
		{
			var rollback = ReadToolResult(ActionEnum.ToolActionAnalyze, ProfileName);
			if(rollback != null && rollback.ErrorCode == ErrorEnum.ToolErrorNone)
				return PerformRepair(rollback, SaveResult, historyType);
			return null;
		}
		/// <summary>
		/// The profile comes from the result's ProfileName, not the active profile. A result from a
		/// different ToolID throws before anything runs.
		/// </summary>
		public object PerformRepair(ToolResultModelBase toolResult, bool SaveResult, string historyType = "")
		{
			var jConfig = new JObject();
			if(toolResult != null)
			{
				if(ToolID != toolResult.ToolID)
					throw new ArgumentException(
						string.Format("Trying to use {0} to perform a result from {1}. This is not allowed.",
							this.GetType().Name, toolResult.GetType().Name));
				var profile = Profiles[toolResult.ProfileName];
				var selectedItems = toolResult.GetSelectedItems();
				jConfig[SDKModel.ToolConfig] = JObject.Parse(JsonConvert.SerializeObject(selectedItems));
				return profile.PerformAction(ActionEnum.ToolActionRepair, jConfig.ToString(), SaveResult, historyType);
			}
			return null;
		}
		/// <summary>
		/// Undo needs a repair result carrying its UndoData, which is sent under the "UndoData"
		/// key. The undo run is never saved and has no history type.
		/// </summary>
		public object Rollback(ToolResultModelBase toolResult)
		{
			var jConfig = new JObject();
			if(toolResult != null)
			{
				if(ToolID != toolResult.ToolID)
					throw new ArgumentException(string.Format("Trying to use {0} to perform a result from {1}. This is not allowed.",
						GetType().Name, toolResult.GetType().Name));
				if(ActionEnum.ToolActionRepair != toolResult.Action)
					throw new ArgumentException("Action for rollback must be ActionType.Repair.");
				var profile = Profiles[toolResult.ProfileName];
				jConfig["UndoData"] = JObject.Parse(JsonConvert.SerializeObject(toolResult.UndoData));
				return profile.PerformAction(ActionEnum.ToolActionUndo, jConfig.ToString(), false, "");
			}
			return null;
		}
		/// <summary>
		/// Does nothing here; subclasses can override it.
		/// </summary>
		internal virtual void OnCustomData(int Index, int ToolID, int Level, int Action, CustomDataType DataType, string Data)
		{
		}
		/// <summary>
		/// Recurses through the sub-tools of the named profile, and each child uses its own
		/// ActiveProfileName. A null name gives a leaf with no SubToolProgressList. With
		/// selectedOnly, unselected sub-tools and their subtrees are left out. An exception is
		/// logged and the model is returned, possibly without its sub-list.
		/// </summary>
		public virtual ToolProgressModel GetToolProgressModel(string profileName, bool isWrapper = false, bool selectedOnly = true)
		{
			var toolProgressModel = new ToolProgressModel();
			toolProgressModel.ToolModel = this;
			toolProgressModel.IsSelected = IsSelected;
			if(profileName == null)
				return toolProgressModel;

			try
			{
				if(Profiles != null && Profiles.ContainsKey(profileName) && Profiles[profileName] != null)
				{
					var currentProfile = Profiles[profileName];
					var toolProgressModels = new List<ToolProgressModel>();
					foreach(ToolModelBase tool in currentProfile.Tools)
					{
						if(tool == null)
							continue;
						if(!tool.IsSelected && selectedOnly)
							continue;
						var toolProgressModel1 = tool.GetToolProgressModel(tool.ActiveProfileName, isWrapper, selectedOnly);
						if(toolProgressModel1 != null)
							toolProgressModels.Add(toolProgressModel1);
					}
					toolProgressModel.SubToolProgressList = new ObservableCollection<ToolProgressModel>(toolProgressModels);
				}
			}
			catch(Exception xe)
			{
				Logging.Log(CommonUtil.GetCurrentMethodName(), xe, Category.Exception, Priority.Low, true);
			}
			return toolProgressModel;
		}
		/// <summary>
		/// An unknown profile or any other failure returns null rather than throwing.
		/// </summary>
		public ToolEnum[] GetSubToolIds(string profile)
		{
			try
			{
				return Profiles[profile].Tools.Select(t => t.ToolID).ToList().ToArray();
			}
			catch { }
			return null;
		}
		/// <summary>
		/// Listed IDs become selected and every other sub-tool deselected, through the setter, so
		/// notifications and cascades apply. A null or empty list or an empty name changes nothing.
		/// </summary>
		public void SelectTools(string profileName, ToolEnum[] selectedTools)
		{
			if(selectedTools == null || selectedTools.Length == 0 || string.IsNullOrEmpty(profileName))
				return;
			foreach(ToolModelBase tl in Profiles[profileName].Tools)
			{
				if(tl == null)
					continue;
				if(selectedTools.Contains(tl.ToolID))
					tl.IsSelected = true;
				else
					tl.IsSelected = false;
			}
		}
	}
}
