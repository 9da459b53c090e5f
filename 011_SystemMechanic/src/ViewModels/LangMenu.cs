/*
 * View model for one language menu entry; each setter stores its value and raises a change
 * notification under the property's name, so bound views update.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace SystemMechanic.ViewModels
{
	public class LangMenu : NotificationObject
	{
		string _header;
		string _cmdParameter;
		bool _isEnabled;
		bool _isChecked;
		public string Header { get => _header; set { _header = value; RaisePropertyChanged(nameof(Header)); } }

		public string CommandParameter
		{
			get => _cmdParameter;
			set
			{
				_cmdParameter = value; RaisePropertyChanged(nameof(CommandParameter));
			}
		}

		public bool IsEnabled
		{
			get => _isEnabled;
			set
			{
				_isEnabled = value; RaisePropertyChanged(nameof(IsEnabled));
			}
		}

		public bool IsChecked
		{
			get => _isChecked;
			set
			{
				_isChecked = value; RaisePropertyChanged(nameof(IsChecked));
			}
		}

		/// <summary>
		/// New entries start enabled and unchecked.
		/// </summary>
		public LangMenu()
		{
			this.IsEnabled = true;
			this.IsChecked = false;
		}
	}
}
