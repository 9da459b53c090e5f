/*
 * Keeps one drive's figures for a grid row: nullable counts, sizes and flags, two display strings,
 * a progress value and an array of chart values. Each public setter stores into its own private
 * field. All of them except the file list's then call the base class's expression-based
 * notification so bound views refresh. The constructor hands the wrapped item to the base class
 * before giving the two display strings their start value.
 */
using System.Collections.Generic;

namespace talnenia.SDKModels
{
	/// <summary>
	/// 문제.디스크최적화 에 사용될 선택항목용 GridView의 행 데이터
	/// </summary>
	public partial class DiskDefragItem : BaseProblemItem
	{
		private bool? systemDrive;
		private string drive;
		private string volumeName;
		private long? totalFilesSize;
		private long? excessFragment;
		private long? pagefileFragments;
		private int? overdue;
		private int currentProgress;

		/// <summary>
		/// The two formatted-size strings start as empty rather than null, so bound text shows
		/// nothing before a value arrives. The nullable numbers and flags stay null, and the
		/// progress stays 0, until they are set.
		/// </summary>
		public DiskDefragItem(object item) : base(item)
		{
			this.deFragmentedFilesSizeFmt = string.Empty;
			this.dataDeFragmentedFilesSizeFmt = string.Empty;
		}

		/// <summary>
		/// Like most setters here, this notifies on every assignment, even when the new value
		/// equals the old one. The property name is taken from the lambda, so it follows a rename.
		/// </summary>
		public long? DeFragmentedFolders
		{
			get
			{
				return this.deFragmentedFoldersCount;
			}
			set
			{
				this.deFragmentedFoldersCount = value;
				base.RaisePropertyChanged(() => this.DeFragmentedFolders);
			}
		}

		public long? DeFragmentedFilesSize
		{
			get
			{
				return this.deFragmentedFilesSize;
			}
			set
			{
				this.deFragmentedFilesSize = value;
				base.RaisePropertyChanged(() => this.DeFragmentedFilesSize);
			}
		}

		/// <summary>
		/// This display text is kept apart from the numeric size above, and setting one never
		/// updates the other, so callers must assign both.
		/// </summary>
		public string DeFragmentedFilesSizeFmt
		{
			get
			{
				return this.deFragmentedFilesSizeFmt;
			}
			set
			{
				this.deFragmentedFilesSizeFmt = value;
				base.RaisePropertyChanged(() => this.DeFragmentedFilesSizeFmt);
			}
		}

		public string DataDeFragmentedFilesSizeFmt
		{
			get
			{
				return this.dataDeFragmentedFilesSizeFmt;
			}
			set
			{
				this.dataDeFragmentedFilesSizeFmt = value;
				base.RaisePropertyChanged(() => this.DataDeFragmentedFilesSizeFmt);
			}
		}

		public long? Capacity
		{
			get
			{
				return this.totalSpace;
			}
			set
			{
				this.totalSpace = value;
				base.RaisePropertyChanged(() => this.Capacity);
			}
		}

		public bool? SystemDrive
		{
			get
			{
				return this.systemDrive;
			}
			set
			{
				this.systemDrive = value;
				base.RaisePropertyChanged(() => this.SystemDrive);
			}
		}

		public long? TotalFolders
		{
			get
			{
				return this.totalFolders;
			}
			set
			{
				this.totalFolders = value;
				base.RaisePropertyChanged(() => this.TotalFolders);
			}
		}

		public string Drive
		{
			get
			{
				return this.drive;
			}
			set
			{
				this.drive = value;
				base.RaisePropertyChanged(() => this.Drive);
			}
		}

		public string VolumeName
		{
			get
			{
				return this.volumeName;
			}
			set
			{
				this.volumeName = value;
				base.RaisePropertyChanged(() => this.VolumeName);
			}
		}

		public long? FreeSpace
		{
			get
			{
				return this.freeSpace;
			}
			set
			{
				this.freeSpace = value;
				base.RaisePropertyChanged(() => this.FreeSpace);
			}
		}

		public long? TotalFilesSize
		{
			get
			{
				return this.totalFilesSize;
			}
			set
			{
				this.totalFilesSize = value;
				base.RaisePropertyChanged(() => this.TotalFilesSize);
			}
		}

		public long? TotalFiles
		{
			get
			{
				return this.totalFiles;
			}
			set
			{
				this.totalFiles = value;
				base.RaisePropertyChanged(() => this.TotalFiles);
			}
		}

		public long? ExcessFragment
		{
			get
			{
				return this.excessFragment;
			}
			set
			{
				this.excessFragment = value;
				base.RaisePropertyChanged(() => this.ExcessFragment);
			}
		}

		public long? PagefileFragments
		{
			get
			{
				return this.pagefileFragments;
			}
			set
			{
				this.pagefileFragments = value;
				base.RaisePropertyChanged(() => this.PagefileFragments);
			}
		}

		public int? Overdue
		{
			get
			{
				return this.overdue;
			}
			set
			{
				this.overdue = value;
				base.RaisePropertyChanged(() => this.Overdue);
			}
		}

		/// <summary>
		/// Only this class can replace the list, and doing so raises no notification. Outside code
		/// can still add or remove entries through the returned reference, and List&lt;T&gt; tells
		/// no view about that.
		/// </summary>
		public List<FragmentedFile> Files
		{
			get
			{
				return this.fragmentedFileList;
			}
			private set
			{
				this.fragmentedFileList = value;
			}
		}

		/// <summary>
		/// A plain int, so it starts at 0 rather than null, and no range is enforced here.
		/// </summary>
		public int CurrentProgress
		{
			get
			{
				return this.currentProgress;
			}
			set
			{
				this.currentProgress = value;
				base.RaisePropertyChanged(() => this.CurrentProgress);
			}
		}

		public int[] ChartValues
		{
			get
			{
				return this.clusterMap;
			}
			set
			{
				// Arrays are compared by reference, not by content. Assigning a new array {1,2,3}
				// over an older {1,2,3} still notifies. Changing elements of the current array and
				// assigning that same array again notifies nothing.
				if (this.clusterMap != value)
				{
					this.clusterMap = value;
					base.RaisePropertyChanged(() => this.ChartValues);
				}
			}
		}
	}
}
