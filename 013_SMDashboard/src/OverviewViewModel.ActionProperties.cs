/*
 * Exposes the screen's state as properties. Each setter stores the value in a backing field and
 * then calls Prism's RaisePropertyChanged, which takes the property name from the lambda so that
 * WPF bindings refresh. The boolean flags notify on every assignment, even when the value is
 * unchanged. The tool-result properties notify only when a different object is assigned. The
 * memory text works differently: its setter builds the string from MemoryDefrag's current state
 * instead of storing what is passed, so MemoryDefrag should hold the latest figures before the
 * property is set.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.ComponentModel.Composition;
using talnenia.SDKModels;
using EntitlementStatus = talnenia.EntitlementDefinitions.EntitlementStatus;
using talnenia.Infrastructure;
using System.Windows;
using talnenia.Resources.Resources;
using System.ComponentModel.Composition.Hosting;

namespace SM.Dashboard
{
    public partial class OverviewViewModel : NotificationObject
    {
        /// <summary>
        /// Notifies on every set, so assigning the value it already holds still makes bound
        /// controls re-evaluate; the other boolean flags below follow the same pattern.
        /// </summary>
        public bool IsStartupOptimizerRecommendation
        {
            get {return _isStartupOptimizerRecommendation;}
            set
            {
                _isStartupOptimizerRecommendation = value;
                RaisePropertyChanged(() => IsStartupOptimizerRecommendation);
            }
        }

        /// <summary>
        /// IsRepairAll and IsRepairSelected are stored separately, and neither setter changes the
        /// other, so nothing here keeps them mutually exclusive.
        /// </summary>
        public bool IsRepairAll
        {
            get {return _isRepairAll;}
            set
            {
                _isRepairAll = value;
                RaisePropertyChanged(() => IsRepairAll);
            }
        }

        public bool IsRepairSelected
        {
            get {return _isRepairSelected;}
            set
            {
                _isRepairSelected = value;
                RaisePropertyChanged(() => IsRepairSelected);
            }
        }

        /// <summary>
        /// Stored on its own; no setter in this class derives it from the repair-mode flags or from
        /// any tool result.
        /// </summary>
        public bool IsRepairAllowed
        {
            get {return _isRepairAllowed;}
            set
            {
                _isRepairAllowed = value;
                RaisePropertyChanged(() => IsRepairAllowed);
            }
        }

        /// <summary>
        /// The setter does not compute this flag, so whoever assigns it decides which condition it
        /// reflects.
        /// </summary>
        public bool IsScanOrExpired
        {
            get {return _isScanOrExpired;}
            set
            {
                _isScanOrExpired = value;
                RaisePropertyChanged(() => IsScanOrExpired);
            }
        }

        public bool IsFixNow
        {
            get {return _isFixNow;}
            set
            {
                _isFixNow = value;
                RaisePropertyChanged(() => IsFixNow);
            }
        }

        /// <summary>
        /// IsActivateNow and IsReactivateNow are independent fields; setting one leaves the other
        /// as it was.
        /// </summary>
        public bool IsActivateNow
        {
            get {return _isActivateNow;}
            set
            {
                _isActivateNow = value;
                RaisePropertyChanged(() => IsActivateNow);
            }
        }

        public bool IsReactivateNow
        {
            get {return _isReactivateNow;}
            set
            {
                _isReactivateNow = value;
                RaisePropertyChanged(() => IsReactivateNow);
            }
        }

        /// <summary>
        /// None of the three upgrade-related setters updates the others, so whoever assigns them
        /// keeps the flag and the two button flags consistent.
        /// </summary>
        public bool IsFreeToUpgrade
        {
            get {return _isFreeToUpgrade;}
            set
            {
                _isFreeToUpgrade = value;
                RaisePropertyChanged(() => IsFreeToUpgrade);
            }
        }

        public bool ShowUpgradeButton
        {
            get {return _showUpgradeButton;}
            set
            {
                _showUpgradeButton = value;
                RaisePropertyChanged(() => ShowUpgradeButton);
            }
        }

        public bool ShowUpgradeFreeButton
        {
            get {return _showUpgradeFreeButton;}
            set
            {
                _showUpgradeFreeButton = value;
                RaisePropertyChanged(() => ShowUpgradeFreeButton);
            }
        }

        public string MemoryDefragToolResult
        {
            get {return _memoryDefragToolResult;}
            set
            {
                // Picks the text from MemoryDefrag at the moment of assignment and does not use
                // the assigned value. A non-empty RecoveredMemoryFmt gives the Optmized resource
                // text. Otherwise the format string returned by EncodedStrings.Decode is filled
                // with 100 minus MemoryLoad, so a MemoryLoad of 35 yields 65.
                _memoryDefragToolResult = !string.IsNullOrEmpty(MemoryDefrag.RecoveredMemoryFmt) ?
                    string.Format(Resources.Optmized) : 
                    string.Format(EncodedStrings.Decode("¤¦½µ¦¼½75´¦À­»75´·µÁ75¼»«­¦´67"), (100 - MemoryDefrag.MemoryLoad));
                // Raised unconditionally, so every assignment refreshes the text even when the
                // computed string is the same.
                RaisePropertyChanged(() =>MemoryDefragToolResult);
            }
        }

        /// <summary>
        /// Typed as the base result class, so any ToolResultModelBase subtype can be assigned here.
        /// </summary>
        public ToolResultModelBase RegCleaner
        {
            get {return _regCleaner;}
            set
            {
                // Skips notification when the same object is assigned again, so changes made
                // inside the current result object do not reach the view through this property;
                // the later result properties use the same check.
                if(_regCleaner != value)
                {
                    _regCleaner = value;
                    RaisePropertyChanged(() => RegCleaner);
                }
            }
        }

        public RegistryCompactorToolResult RegCompactor
        {
            get {return _regCompactor;}
            set
            {
                if(_regCompactor != value)
                {
                    _regCompactor = value;
                    RaisePropertyChanged(() => RegCompactor);
                }
            }
        }

        /// <summary>
        /// SecurityOptimizer, StoredPasswords and PrivacyShield each hold their own result object,
        /// and setting one does not touch the others.
        /// </summary>
        public SecurityOptimizerToolResult SecurityOptimizer
        {
            get {return _securityOptimizer;}
            set
            {
                if(_securityOptimizer != value)
                {
                    _securityOptimizer = value;
                    RaisePropertyChanged(() => SecurityOptimizer);
                }
            }
        }

        public StoredPasswordsToolResult StoredPasswords
        {
            get {return _storedPasswords;}
            set
            {
                if(_storedPasswords != value)
                {
                    _storedPasswords = value;
                    RaisePropertyChanged(() => StoredPasswords);
                }
            }
        }

        public PrivacyShieldToolResult PrivacyShield
        {
            get {return _privacyShield;}
            set
            {
                if(_privacyShield != value)
                {
                    _privacyShield = value;
                    RaisePropertyChanged(() => PrivacyShield);
                }
            }
        }

        /// <summary>
        /// Null passes the same check: replacing a result with null notifies, and assigning null
        /// again does not.
        /// </summary>
        public NetBoosterToolResult NetBooster
        {
            get {return _netBooster;}
            set
            {
                if(_netBooster != value)
                {
                    _netBooster = value;
                    RaisePropertyChanged(() => NetBooster);
                }
            }
        }

        public DiskDefragToolResult DiskDefrag
        {
            get {return _diskDefrag;}
            set
            {
                if(_diskDefrag != value)
                {
                    _diskDefrag = value;
                    RaisePropertyChanged(() => DiskDefrag);
                }
            }
        }

        /// <summary>
        /// Uses the result type nested inside InternetCleanerToolModel rather than a top-level
        /// result class.
        /// </summary>
        public InternetCleanerToolModel.InternetCleanerToolResult InternetCleaner
        {
            get {return _internetCleaner;}
            set
            {
                if(_internetCleaner != value)
                {
                    _internetCleaner = value;
                    RaisePropertyChanged(() => InternetCleaner);
                }
            }
        }

        /// <summary>
        /// Shares the base result type with RegCleaner, so either can hold any ToolResultModelBase
        /// subtype.
        /// </summary>
        public ToolResultModelBase WindowsCleaner
        {
            get {return _windowsCleaner;}
            set
            {
                if(_windowsCleaner != value)
                {
                    _windowsCleaner = value;
                    RaisePropertyChanged(() => WindowsCleaner);
                }
            }
        }

        /// <summary>
        /// This setter does not update IsStartupOptimizerRecommendation; that flag is set
        /// separately.
        /// </summary>
        public StartupOptimizerToolResult StartupOptimizer
        {
            get {return _startupOptimizer;}
            set
            {
                if(_startupOptimizer != value)
                {
                    _startupOptimizer = value;
                    RaisePropertyChanged(() => StartupOptimizer);
                }
            }
        }
    }
}
