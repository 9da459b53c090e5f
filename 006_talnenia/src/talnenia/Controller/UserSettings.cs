/*
 * Defines plain data holders for name/value rows, history rows and per-user option lists.
 * NameValueColumns is the row type shared by the UserData tables and HomePageTable, and
 * HistoryColumns rows are gathered in HistoryTable. Values are kept as strings or arrays, every
 * field starts null, and setters keep the given reference without checks or copies.
 */
namespace talnenia.Controller
{
	/// <summary>
	/// One key/value row; both parts are free text, so any parsing of Value is left to the caller.
	/// </summary>
	public class NameValueColumns
	{
		private string itemName;

		private string itemValue;

		public string Name
		{
			get
			{
				return this.itemName;
			}
			set
			{
				this.itemName = value;
			}
		}

		public string Value
		{
			get
			{
				return this.itemValue;
			}
			set
			{
				this.itemValue = value;
			}
		}
	}


	/// <summary>
	/// One history entry with every column kept as text; only DateTime derives a value from the
	/// others.
	/// </summary>
	public class HistoryColumns
	{
		private string toolId;

		private string toolName;

		/// <summary>
		/// The count is held as a string, so nothing here checks that it is numeric or in range.
		/// </summary>
		private string itemsCount;

		private string type;

		private string timeStamp;

		private string actionDescr;

		public string ToolID
		{
			get
			{
				return this.toolId;
			}
			set
			{
				this.toolId = value;
			}
		}

		public string ToolName
		{
			get
			{
				return this.toolName;
			}
			set
			{
				this.toolName = value;
			}
		}

		public string ItemsCount
		{
			get
			{
				return this.itemsCount;
			}
			set
			{
				this.itemsCount = value;
			}
		}

		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public string TimeStamp
		{
			get
			{
				return this.timeStamp;
			}
			set
			{
				this.timeStamp = value;
			}
		}

		public string ActionDescr
		{
			get
			{
				return this.actionDescr;
			}
			set
			{
				this.actionDescr = value;
			}
		}

		/// <summary>
		/// Has no setter and is recomputed on every read from the current TimeStamp through
		/// Utils.GetDateAndTimeString, so changing TimeStamp changes what it returns and nothing is
		/// cached. What it yields for a null or malformed TimeStamp depends on that helper.
		/// </summary>
		public string DateTime
		{
			get
			{
				return Utils.GetDateAndTimeString(this.TimeStamp);
			}
		}
	}

	/// <summary>
	/// Holds the history rows as one array; their order and length are whatever the setter
	/// received.
	/// </summary>
	public class HistoryTable
	{
		private HistoryColumns[] data;

		public HistoryColumns[] Data
		{
			get
			{
				return this.data;
			}
			set
			{
				this.data = value;
			}
		}
	}

	/// <summary>
	/// Groups the user's option lists. Each table is set independently, and any of them stays null
	/// until assigned, so readers must check for null before iterating.
	/// </summary>
	public class UserData
	{
		private NameValueColumns[] exclusionTable;

		private NameValueColumns[] internetExclusionTable;

		private NameValueColumns[] startupOptimizerKeepOnTable;

		private NameValueColumns[] junkFilePatternsTable;

		private NameValueColumns[] userSettingsTable;

		private NameValueColumns[] wizardToolSelection;

		private NameValueColumns[] activeCareInternetTools;

		private NameValueColumns[] activeCareWindowsTools;

		private NameValueColumns[] registrySafetyNet;

		/// <summary>
		/// The folder and file exclusions are plain path strings, unlike the extension exclusions,
		/// which use name/value rows.
		/// </summary>
		private string[] ssExclusionFolderPath;

		private string[] ssExclusionFilePath;

		private NameValueColumns[] ssExclusionExtensionTable;

		public NameValueColumns[] ExclusionTable
		{
			get
			{
				return this.exclusionTable;
			}
			set
			{
				this.exclusionTable = value;
			}
		}

		public NameValueColumns[] InternetExclusionTable
		{
			get
			{
				return this.internetExclusionTable;
			}
			set
			{
				this.internetExclusionTable = value;
			}
		}

		public NameValueColumns[] StartupOptimizerKeepOnTable
		{
			get
			{
				return this.startupOptimizerKeepOnTable;
			}
			set
			{
				this.startupOptimizerKeepOnTable = value;
			}
		}

		public NameValueColumns[] JunkFilePatternsTable
		{
			get
			{
				return this.junkFilePatternsTable;
			}
			set
			{
				this.junkFilePatternsTable = value;
			}
		}

		public NameValueColumns[] UserSettingsTable
		{
			get
			{
				return this.userSettingsTable;
			}
			set
			{
				this.userSettingsTable = value;
			}
		}

		public NameValueColumns[] WizardToolSelection
		{
			get
			{
				return this.wizardToolSelection;
			}
			set
			{
				this.wizardToolSelection = value;
			}
		}

		public NameValueColumns[] ActiveCareInternetTools
		{
			get
			{
				return this.activeCareInternetTools;
			}
			set
			{
				this.activeCareInternetTools = value;
			}
		}

		public NameValueColumns[] ActiveCareWindowsTools
		{
			get
			{
				return this.activeCareWindowsTools;
			}
			set
			{
				this.activeCareWindowsTools = value;
			}
		}

		public NameValueColumns[] RegistrySafetyNet
		{
			get
			{
				return this.registrySafetyNet;
			}
			set
			{
				this.registrySafetyNet = value;
			}
		}

		public string[] SSExclusionFolderPath
		{
			get
			{
				return this.ssExclusionFolderPath;
			}
			set
			{
				this.ssExclusionFolderPath = value;
			}
		}

		public string[] SSExclusionFilePath
		{
			get
			{
				return this.ssExclusionFilePath;
			}
			set
			{
				this.ssExclusionFilePath = value;
			}
		}

		public NameValueColumns[] SSExclusionExtensionTable
		{
			get
			{
				return this.ssExclusionExtensionTable;
			}
			set
			{
				this.ssExclusionExtensionTable = value;
			}
		}
	}
}
