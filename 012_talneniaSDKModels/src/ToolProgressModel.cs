/*
 * Setters store a value and raise a change notification only when it differs, so bindings refresh
 * on real changes. CurrentProgress also sets IsToolRunning, and the cancel command sets
 * ProgressText and IsToolRunning. ToolModel must be assigned before ShowProgress, IsSelected,
 * EnumItems or cancel are used, because each reads it directly.
 */
using System.Collections.Generic;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;

namespace talnenia.SDKModels
{
	/// <summary>
	/// 단위기능의 상태/결과 등을 표시하기 위한 클래스
	/// </summary>
	public class ToolProgressModel : NotificationObject
	{
		/// <summary>
		/// Cancel does nothing unless a handler is attached; the handler receives this step's
		/// ToolID.
		/// </summary>
		public ToolCancelEvent ToolCancelEvent = null;
		ToolModelBase _toolModel;
		int _currentProgress;
		string _progressText;
		string _actionText;
		bool _isToolRunning = true;
		bool _isSelected = true;
		ObservableCollection<ToolProgressModel> _subToolProgressList = null;
		DelegateCommand _toolCancelCommand;


		public ToolProgressModel()
		{
			_subToolProgressList = new ObservableCollection<ToolProgressModel>();
			ToolCancelCommand = new DelegateCommand(ToolCancelClick);
		}

		public void EnumItems(Dictionary<talnenia.SDK.Interop.ToolEnum, ToolProgressModel> dic)
		{
			// The walk is depth-first, and the first step found for a ToolID wins; later steps
			// with the same ID are skipped.
			if (!dic.ContainsKey(ToolModel.ToolID))
			{
				dic.Add(ToolModel.ToolID, this);
			}
			foreach (ToolProgressModel item in _subToolProgressList)
			{
				item.EnumItems(dic);
			}
		} // method EnumItems

		private void ToolCancelClick()
		{
			if (ToolCancelEvent != null)
			{
				ToolCancelEvent(ToolModel.ToolID);
				ProgressText = LocalString.Tool_Canceled;

				// Cancel sets the step to not running, but a later progress value below 100 sets
				// it back to running.
				IsToolRunning = false;
			}
		} // method ToolCancelClick

		public ToolModelBase ToolModel
		{
			get { return _toolModel; }
			set
			{
				if (_toolModel != value)
				{
					_toolModel = value;
					RaisePropertyChanged(() => ToolModel);
				}
			}
		}

		public bool ShowProgress
		{
			get { return ToolModel.ShowProgress; }
		}

		public int CurrentProgress
		{
			get { return _currentProgress; }
			set
			{
				if (_currentProgress != value)
				{

					_currentProgress = value;
					RaisePropertyChanged(() => CurrentProgress);
					// For example, 100 sets IsToolRunning to false, and a later 40 sets it back to
					// true.
					if (_currentProgress >= 100)
					{
						IsToolRunning = false;
					}
					else
					{
						IsToolRunning = true;
					}
				}
			}
		}

		public string ProgressText
		{
			get { return _progressText; }
			set
			{
				if (_progressText != value)
				{
					_progressText = value;
					RaisePropertyChanged(() => ProgressText);
				}
			}
		}

		public string ActionText
		{
			get { return _actionText; }
			set
			{
				if (_actionText != value)
				{
					_actionText = value;
					RaisePropertyChanged(() => ActionText);
				}
			}
		}

		public bool IsToolRunning
		{
			get { return _isToolRunning; }
			set
			{
				if (_isToolRunning != value)
				{
					_isToolRunning = value;
					RaisePropertyChanged(() => IsToolRunning);
				}
			}
		}

		public bool IsSelected
		{
			get
			{
				// Every read copies the local flag into ToolModel, so a null ToolModel throws
				// here.
				ToolModel.IsSelected = _isSelected;
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					// This flag is set on ToolModel before _isSelected changes, and nothing here
					// clears it.
					ToolModel.IsFromUI = true;

					_isSelected = value;
					RaisePropertyChanged(() => IsSelected);
				}
			}
		}
		public ObservableCollection<ToolProgressModel> SubToolProgressList
		{
			get { return _subToolProgressList; }
			set
			{
				// There is no equality check here, so every assignment raises a notification.
				_subToolProgressList = value;
				RaisePropertyChanged(() => SubToolProgressList);
			}
		}

		public DelegateCommand ToolCancelCommand
		{
			get
			{
				return _toolCancelCommand;
			}
			set
			{
				_toolCancelCommand = value;
			}
		}
	}
}
