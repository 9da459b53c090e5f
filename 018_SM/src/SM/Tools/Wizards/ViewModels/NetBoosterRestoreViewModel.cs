/*
 * Drives a wizard screen that undoes internet speed tweaks by restoring either the original
 * settings or the Windows defaults. When a NetBoosterRestoreSelectedEvent arrives, it attaches to
 * the NetBooster tool model and resets the screen. Restore asks for confirmation, and OK records
 * the chosen mode in m_OptMode before starting the tool action. The tool's ActionBegin and
 * ActionEnd events then read that shared mode to switch among five mutually exclusive screen-state
 * flags that the view binds to.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using talnenia.Common;
using talnenia.Infrastructure;
using talnenia.SDK.Interop;
using talnenia.SDKModels;

namespace SM.Tools.Wizards.ViewModels
{
	/// <summary>
	/// NonShared makes MEF build a fresh instance for every import, so each wizard gets its own
	/// state flags and tool subscriptions.
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export(typeof(NetBoosterRestoreViewModel))]
	public class NetBoosterRestoreViewModel : NetBoosterViewModelBase
	{
		ICommand m_ExitButtonCommand;
		ICommand m_RestoreButtonCommand;
		ICommand m_RestoreOKButtonCommand;
		ICommand m_RestoreCancelButtonCommand;
		/// <summary>
		/// Of the five flags InitialState, RestoreResultsState, RestoreResultsWindowsState,
		/// RestoringWindowsState and OptimizingState, the Set...State methods always leave exactly
		/// one true.
		/// </summary>
		bool m_InitialState;
		bool m_RadioRestoreWindows;
		bool m_RadioRestoreOriginal;
		bool m_RestoreResultsState;
		bool m_RestoreResultsWindowsState;
		bool m_RestoringWindowsState;
		bool m_OptimizingState;
		bool m_NetBoosterConfirm;

        [ImportingConstructor]
        public NetBoosterRestoreViewModel(WizardParentViewModel wizardParentViewModel, IEventAggregator eventAggregator)
		: base()
		{
			// Any setup failure is logged and swallowed, which leaves the view model without its
			// commands or its event subscription.
			try
			{
				this.m_EventAggregator = eventAggregator;
				// Until this event fires, ToolModel is not fetched here and the screen stays in
				// its default all-false state.
				this.m_EventAggregator.GetEvent<NetBoosterRestoreSelectedEvent>().Subscribe( OnViewLoadedEvent );

				this.ExitButtonCommand = new DelegateCommand( ExitButtonClicked );
				this.RestoreButtonCommand = new DelegateCommand( RestoreButtonClicked );
				// The view binds the confirmation buttons under the Optimize... names, but they
				// run the restore handlers.
				this.OptimizeOKButtonCommand = new DelegateCommand( RestoreOKButtonClicked );
				this.OptimizeCancelButtonCommand = new DelegateCommand( RestoreCancelButtonClicked );

				this.NetBoosterConfirm = false;
			}
			catch ( Exception ex ) { Logging.Log( CommonUtil.GetCurrentMethodName(), ex ); }
		}

		#region "Command Properties"
		public ICommand ExitButtonCommand
		{
			get { return m_ExitButtonCommand; }
			set { m_ExitButtonCommand = value; }
		}
		public ICommand RestoreButtonCommand
		{
			get { return m_RestoreButtonCommand; }
			set { m_RestoreButtonCommand = value; }
		}
		public ICommand OptimizeOKButtonCommand
		{
			get { return m_RestoreOKButtonCommand; }
			set { m_RestoreOKButtonCommand = value; }
		}
		public ICommand OptimizeCancelButtonCommand
		{
			get { return m_RestoreCancelButtonCommand; }
			set { m_RestoreCancelButtonCommand = value; }
		}
		#endregion "Command Properties"

		private void OnViewLoadedEvent(int toolId)
		{
			// ReadCurrentSettings matches neither case in ToolModel_ActionBegin or
			// ToolModel_ActionEnd, so tool events raised before a restore is confirmed leave the
			// screen unchanged.
			m_OptMode = OptimizationMode.ReadCurrentSettings;

			ToolModel = null;
			ToolModel = (NetBoosterToolModel)SDKModel.Tools[ToolEnum.NetBooster];
			ToolModel.ActionBegin -= new ToolActionEventHandler( ToolModel_ActionBegin );
			ToolModel.ActionEnd -= new ToolActionEventHandler( ToolModel_ActionEnd );
			ToolModel.ActionBegin += new ToolActionEventHandler( ToolModel_ActionBegin );
			ToolModel.ActionEnd += new ToolActionEventHandler( ToolModel_ActionEnd );

			SetInitialState();
		}

		private void RestoreOKButtonClicked()
		{
			NetBoosterConfirm = false;

			m_OptMode = OptimizationMode.RestoreWindowsDefault;

			// Windows defaults is the fallback mode. For example, with RadioRestoreOriginal true
			// the mode becomes RestoreOriginal, ActionBegin then shows OptimizingState, and
			// ActionEnd shows RestoreResultsState.
			if ( RadioRestoreOriginal ) { m_OptMode = OptimizationMode.RestoreOriginal; }

			// m_OptMode must be set before this call because the begin and end handlers read it to
			// pick the screen.
			StartToolActionThread();
		}

		private void RestoreCancelButtonClicked()
		{
			NetBoosterConfirm = false;
		}

		private void RestoreButtonClicked()
		{
			NetBoosterConfirm = true;
		}

		private void ExitButtonClicked()
		{
			AppContext.ShowMainControl();
		}

		#region ToolModel Members
		/// <summary>
		/// Chooses the results screen that matches the mode the restore started with, and ignores
		/// any other mode.
		/// </summary>
		private void ToolModel_ActionEnd( ToolModelBase tool, talnenia.SDKModels.ActionEventArgs e )
		{
			switch ( m_OptMode )
			{
				case OptimizationMode.RestoreWindowsDefault:
					SetRestoreResultsWindowsState();
					break;

				case OptimizationMode.RestoreOriginal:
					SetRestoreResultsState();
					break;
			}
		}

		private void ToolModel_ActionBegin( ToolModelBase tool, talnenia.SDKModels.ActionEventArgs e )
		{
			switch ( m_OptMode )
			{
				case OptimizationMode.RestoreWindowsDefault:
					SetRestoringWindowsState();
					break;

				case OptimizationMode.RestoreOriginal:
					SetOptimizingState();
					break;
			}
		}
		#endregion ToolModel Members

		#region GUI State
		/// <summary>
		/// Preselects the restore-original option so that OK has a defined mode even if the user
		/// never touches the radio buttons.
		/// </summary>
		private void SetInitialState()
		{
			RadioRestoreOriginal = true;
			InitialState = true;
			OptimizingState = false;
			RestoringWindowsState = false;
			RestoreResultsState = false;
			RestoreResultsWindowsState = false;
		}

		private void SetRestoreResultsState()
		{
			InitialState = false;
			OptimizingState = false;
			RestoreResultsState = true;
			RestoringWindowsState = false;
			RestoreResultsWindowsState = false;
		}

		private void SetOptimizingState()
		{
			InitialState = false;
			OptimizingState = true;
			RestoreResultsState = false;
			RestoringWindowsState = false;
			RestoreResultsWindowsState = false;
		}

		private void SetRestoringWindowsState()
		{
			InitialState = false;
			OptimizingState = false;
			RestoreResultsState = false;
			RestoringWindowsState = true;
			RestoreResultsWindowsState = false;
		}

		private void SetRestoreResultsWindowsState()
		{
			InitialState = false;
			OptimizingState = false;
			RestoreResultsState = false;
			RestoringWindowsState = false;
			RestoreResultsWindowsState = true;
		}
		#endregion GUI State

		public bool RadioRestoreWindows
		{
			get { return m_RadioRestoreWindows; }
			set
			{
				// PropertyChanged is raised only on a real change, so repeated Set...State calls
				// do not cause redundant binding updates.
				if ( m_RadioRestoreWindows != value )
				{
					m_RadioRestoreWindows = value;

					RaisePropertyChanged( () => RadioRestoreWindows );
				}
			}
		}
		public bool RadioRestoreOriginal
		{
			get { return m_RadioRestoreOriginal; }
			set
			{
				if ( m_RadioRestoreOriginal != value )
				{
					m_RadioRestoreOriginal = value;

					RaisePropertyChanged( () => RadioRestoreOriginal );
				}
			}
		}
		public bool InitialState
		{
			get { return m_InitialState; }
			set
			{
				if ( m_InitialState != value )
				{
					m_InitialState = value;

					RaisePropertyChanged( () => InitialState );
				}
			}
		}
		public bool RestoreResultsState
		{
			get { return m_RestoreResultsState; }
			set
			{
				if ( m_RestoreResultsState != value )
				{
					m_RestoreResultsState = value;

					RaisePropertyChanged( () => RestoreResultsState );
				}
			}
		}
		public bool RestoreResultsWindowsState
		{
			get { return m_RestoreResultsWindowsState; }
			set
			{
				if ( m_RestoreResultsWindowsState != value )
				{
					m_RestoreResultsWindowsState = value;

					RaisePropertyChanged( () => RestoreResultsWindowsState );
				}
			}
		}
		public bool RestoringWindowsState
		{
			get { return m_RestoringWindowsState; }
			set
			{
				if ( m_RestoringWindowsState != value )
				{
					m_RestoringWindowsState = value;

					RaisePropertyChanged( () => RestoringWindowsState );
				}
			}
		}
		public bool OptimizingState
		{
			get { return m_OptimizingState; }
			set
			{
				if ( m_OptimizingState != value )
				{
					m_OptimizingState = value;

					RaisePropertyChanged( () => OptimizingState );
				}
			}
		}
		/// <summary>
		/// True while the confirmation prompt is shown. Restore sets it, and both OK and Cancel
		/// clear it before acting.
		/// </summary>
		public bool NetBoosterConfirm
		{
			get { return m_NetBoosterConfirm; }
			set
			{
				if ( m_NetBoosterConfirm != value )
				{
					m_NetBoosterConfirm = value;

					RaisePropertyChanged( () => NetBoosterConfirm );
				}
			}
		}
	}
}
