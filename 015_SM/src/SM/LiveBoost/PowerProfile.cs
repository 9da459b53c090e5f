/*
 * Holds one power profile for binding: identifiers, names, a status line, an enabled flag, a
 * process list, a selection expressed as a font weight, and a detail visibility. The notifying
 * properties raise PropertyChanged only when the new value differs. Guid, Index and
 * PowerSenseLocale are plain setters that never notify. PowerSenseName is rebuilt from Name and
 * DisplayName on every read. A new instance starts unselected (normal weight), enabled and with
 * the inactive status text.
 */
#region [NameSpaces]
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Resources;
using talnenia.Resources.Resources;
#endregion

namespace SM.LiveBoost
{
    /// <summary>
    /// Represents a power profile with its status and the processes it applies to.
    /// </summary>
    public class PowerProfile : Microsoft.Practices.Prism.ViewModel.NotificationObject
    {
        #region [Properties]

        private string _guid;
        private int _index;
        private string _powerSenseLocale;
        private string _name;
        private string _displayName;
        private string _status;
        private System.Windows.FontWeight _isSelected;
        private bool _isEnabled;
        private System.Collections.Generic.List<string> _processList;
        private Visibility _detailVisibility;
              
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public PowerProfile()
            : base()
        {
            // Defaults go through the setters. _detailVisibility is never set here, so it stays at
            // the enum default, Visibility.Visible, and ProcessList stays null until assigned.
            this.IsSelected = FontWeights.Normal;
            Status = Resources.LB_MPS_CurrentlyInactive;
            IsEnabled = true;
        }

        /// <summary>
        /// Raises no change notification, so a binding won't see later assignments; the same holds
        /// for Index and PowerSenseLocale.
        /// </summary>
        public string Guid
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_guid); }
            set
            {
               _guid = value;
            }
        }

        public int Index
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_index); }
            set
            {
              _index = value;
            }
        }

        public string PowerSenseLocale
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_powerSenseLocale); }
            set
            {
               _powerSenseLocale = value;
            }
        }

        public string PowerSenseName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                // Built on each read. For example, Name "Gaming" and DisplayName "Max" give
                // "Gaming_Max", and a null Name concatenates as empty, giving "_Max". No
                // notification is raised for this property when either part changes.
                return Name + "_" + DisplayName;
            }           
        }
        
        public string Name
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_name); }
            set
            {
                // Strings compare by value, so assigning an equal string raises nothing.
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged(() => this.Name);
                }
            }
        }

        public string DisplayName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_displayName); }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    RaisePropertyChanged(() => this.DisplayName);
                }
            }
        }

        public string Status
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_status); }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    RaisePropertyChanged(() => this.Status);
                }
            }
        }

        /// <summary>
        /// Font weight that marks this profile as selected.
        /// </summary>
        public FontWeight IsSelected
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return (_isSelected);
            }
            set
            {
                // FontWeight compares by weight, so assigning FontWeights.Normal to an unselected
                // profile is a no-op.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => this.IsSelected);
                }
            }
        }

        /// <summary>
        /// Determines if this profile is enabled.
        /// </summary>
        public bool IsEnabled
        {

            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return (_isEnabled);
            }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    RaisePropertyChanged(() => this.IsEnabled);
                }
            }
        }

        public List<string> ProcessList
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return (_processList); }
            set
            {
                // Compares by reference: adding or removing items in the current list raises no
                // notification, so a new list instance must be assigned for bindings to refresh.
                if (_processList != value)
                {
                    _processList = value;
                    RaisePropertyChanged(() => this.ProcessList);
                }
            }
        }

        /// <summary>
        /// Visibility of this profile's details.
        /// </summary>
        public Visibility DetailVisibility
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return (_detailVisibility);
            }
            set
            {
                // Compares enum values; a profile stays Visible until something assigns another
                // value.
                if (_detailVisibility != value)
                {
                    _detailVisibility = value;
                    RaisePropertyChanged(() => this.DetailVisibility);
                }
            }
        }
    }
}
