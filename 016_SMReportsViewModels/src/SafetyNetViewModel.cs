/*
 * Lists saved registry-repair backups and lets the user roll one back or discard it. A subscribed
 * event rebuilds the list from the stored user data: each saved row's value is converted into a
 * tool result and kept under the row's name. The view's choice arrives through UndoSelectedIndex,
 * where 0 starts a rollback on a pool thread and 1 discards the backup. Both paths find the stored
 * row by the selected result and post its removal to the UI dispatcher, which also rewrites and
 * saves the stored array. After a successful rollback, the tool's hide setting is ended.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Logging;

namespace SM.Reports.ViewModels
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(SafetyNetViewModel))]
    public class SafetyNetViewModel : NotificationObject
    {
        /// <summary>
        /// Maps each stored row's name to its converted result, so the selected result can be
        /// traced back to the row to delete.
        /// </summary>
        Dictionary<string, ToolResultModelBase> _dicSafetyNetItems;

        ICommand _exitButtonCommand;

        ObservableCollection<ToolResultModelBase> _safetyNetItems;
        ToolResultModelBase _selectedResultModel;

        /// <summary>
        /// Stays -1 between choices, so the bound selector always returns to no selection.
        /// </summary>
        int _undoSelectedIndex = -1;

		#region Constructors

		[ImportingConstructor]
        public SafetyNetViewModel(IEventAggregator eventAggregator)
        {
            _dicSafetyNetItems = new Dictionary<string, ToolResultModelBase>();
            // The event handler ignores the id it receives and always loads the registry backups.
            eventAggregator.GetEvent<SafetyNetSelectedEvent>().Subscribe(OnViewLoadedEvent);
            ExitButtonCommand = new DelegateCommand(ExitButtonClick);
        }

		#endregion

		#region Binding Command Models

		public ICommand ExitButtonCommand
        {
            get => _exitButtonCommand;
            set => _exitButtonCommand = value;
        }

		#endregion

		#region Events Handling

		private void OnViewLoadedEvent(int toolId)
        {
            try
            {
                // A fresh dictionary on every load drops entries from earlier loads; if nothing
                // loads, SafetyNetItems and the selection keep their previous values.
                _dicSafetyNetItems = new Dictionary<string, ToolResultModelBase>();

                PrepareToolResultList(ToolEnum.RegistrySafetyNetTool);
                if (_dicSafetyNetItems.Count > 0)
                {
                    SafetyNetItems = new ObservableCollection<ToolResultModelBase>(_dicSafetyNetItems.Values);
                    SelectedResultModel = SafetyNetItems[0];
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

		#endregion

		#region Logic

		private void PrepareToolResultList(ToolEnum toolId)
        {
            try
            {
                var arrSafetyNetItems = UserDBController.Instance.UserData.RegistrySafetyNet;
                if (arrSafetyNetItems == null || arrSafetyNetItems.Length == 0)
                {
                    return;
                }

                // The loop works on a copy, so the stored array is only read here.
                var registrySafetyNetItems = new List<NameValueColumns>(arrSafetyNetItems);

                var toolModel = SDKModel.Tools[toolId];

                foreach (var item in registrySafetyNetItems)
                {
                    var itemValue = item.Value;
                    if (itemValue == null)
                    {
                        continue;
                    }

                    var actualResult = toolModel.ConvertToToolResult(itemValue.ToString());

                    if (actualResult != null)
                    {
                        // Add throws on a repeated row name; the catch below then ends the load,
                        // keeping the entries added before it.
                        _dicSafetyNetItems.Add(item.Name, actualResult);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        private void ExitButtonClick()
        {
            AppContext.ShowPreviousView();
        }

        #endregion

        #region Binding Models

        public ObservableCollection<ToolResultModelBase> SafetyNetItems
        {
            get => _safetyNetItems;
            set
            {
                if (_safetyNetItems != value)
                {
                    _safetyNetItems = value;
                    RaisePropertyChanged(() => SafetyNetItems);
                }
            }
        }

        public ToolResultModelBase SelectedResultModel
        {
            get => _selectedResultModel;
            set
            {
                _selectedResultModel = value;
                RaisePropertyChanged(() => SelectedResultModel);
            }
        }

        public int UndoSelectedIndex
        {
            get => _undoSelectedIndex;

			// Acts as a command rather than a stored value: 0 rolls back, 1 discards, and any
			// other value only resets.
			set
            {
                if (value == 0)
                {
                    StartUndoRepairThread();
                }

				else if (value == 1 && SelectedResultModel != null)
                {
                    RemoveSelectedItem();
                }

				// Resetting to -1 and raising the change lets the user pick the same option again,
				// because the bound value changes each time.
				_undoSelectedIndex = -1;

				RaisePropertyChanged(() => UndoSelectedIndex);
            }
        }

		#endregion

		#region Private Methods

		private void RemoveSelectedItem()
        {
            try
            {
                // Finds the row name by reference equality with the selected result; with no
                // match, Key is null and nothing is removed.
                var key = _dicSafetyNetItems.FirstOrDefault(z => z.Value == SelectedResultModel).Key;
                if (string.IsNullOrEmpty(key))
                {
                    return;
                }

				// The bound collection must change on the UI thread, and this method is also
				// reached from the pool thread in PerformUndoRepair. The queued action reads
				// the row name, not the current selection, when it runs.
				Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => RemoveUndoItems(key)));
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        private void RemoveUndoItems(string key)
        {
            if (_dicSafetyNetItems.TryGetValue(key, out var removedModel))
            {
                SafetyNetItems.Remove(removedModel);
            }

			// The stored array is read again rather than the loaded copy, so rows saved after
			// loading are kept.
			var arrSafetyNetItems = UserDBController.Instance.UserData.RegistrySafetyNet;
            if (arrSafetyNetItems == null || arrSafetyNetItems.Length == 0)
            {
                return;
            }

			var lSafetyNetItems = new List<NameValueColumns>(arrSafetyNetItems);

			foreach (var item in lSafetyNetItems)
            {
                // Only the first row with this name is removed.
                if(item.Name.Equals(key))
                {
                    // Removing from the list during the foreach is safe only because the method
                    // returns before the loop asks for the next item.
                    lSafetyNetItems.Remove(item);

                    UserDBController.Instance.UserData.RegistrySafetyNet = lSafetyNetItems.ToArray();

                    UserDBController.Instance.SaveUserData();
                    return;
                }
            }
        }

        private async void StartUndoRepairThread()
        {
            try
            {
                // Awaiting the task brings any exception back here, where it is logged; without
                // the await, the exception would not reach this catch.
                await Task.Run(() => PerformUndoRepair());
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        public void PerformUndoRepair()
        {
            try
            {
                // A non-null result from Rollback counts as success. Failure leaves the backup
                // listed and the hide setting unchanged.
                if (SelectedResultModel != null && SDKModel.Tools[SelectedResultModel.ToolID].Rollback(SelectedResultModel) != null)
                {
                    RemoveSelectedItem();
                    // The tool id is read while the item is still selected, because the removal
                    // queued above runs later on the UI thread.
                    UnHideToolResult(SelectedResultModel.ToolID);
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

        private void UnHideToolResult(ToolEnum toolId)
        {
            try
            {
                // The setting key is the expiry column name joined by the underscore constant to
                // the tool id's number, as every writer of the hide setting builds it.
                var expiryDate = UserDataTableColumns.CreditHideToolExpiryDate + ApplicationConstants.Underscore + (int)toolId;

                var hideResultExpiryDate = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, expiryDate);
                if (!string.IsNullOrEmpty(hideResultExpiryDate))
                {
                    var oExpiryDate = Utils.ConvertToDate(hideResultExpiryDate);
                    var ts = oExpiryDate - Utils.DateTimeNow;
                    // Only a hide that has not yet expired is changed. If it expires tomorrow, ts
                    // is positive and the expiry is overwritten with the current ticks, which ends
                    // the hide now. An expiry already in the past is left as it is.
                    if (ts.TotalSeconds > 0)
                    {
                        UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, expiryDate, Utils.DateTimeNow.Ticks.ToString(), true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Log(CommonUtil.GetCurrentMethodName(), ex, Category.Exception, Priority.Low, true);
            }
        }

		#endregion
	}
}
