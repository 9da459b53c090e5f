/*
 * The view model behind the main window shell exposes commands for the window buttons and menu
 * entries, the flags that enable or show them, and the product name. The constructor wires the
 * commands, subscribes to aggregator events and the SDK pending-action event, fills in product
 * info, builds the language menu and applies the stored language, and finally disables most
 * controls while Windows is updating. Most clicks just publish an aggregator event or open a full
 * view. Changing language is a two-step prompt flow through _oldlang and _newlang that ends by
 * scheduling a relaunch and exiting the process.
 */
using talnenia.Common;
using talnenia.Controller;
using talnenia.Controller.SQLite;
using talnenia.Infrastructure;
using talnenia.Resources;
using talnenia.Resources.Resources;
using talnenia.SDK.Interop;
using talnenia.SDKModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

using Phoenix360.Shared;
namespace SystemMechanic.ViewModels
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ShellViewModel))]
    public class ShellViewModel : NotificationObject
    {
        private IEventAggregator _eventAggregator;

        public DelegateCommand<Window> MinimizeCommand { get; set; }

        public DelegateCommand<Window> MaximizeCommand { get; set; }

        public DelegateCommand<Window> CloseCommand { get; set; }

        public DelegateCommand<Window> WindowsOrPhoneCommand { get; set; }

        public DelegateCommand HelpCommand { get; set; }

        public ICommand CheckForUpdateCommand { get; set; }

        public ICommand OptionsCommand { get; set; }

        public ICommand SafetyNetCommand { get; set; }

        public ICommand InstallOnAnotherComputerCommand { get; set; }

        public ICommand ActivationKeyCommand { get; set; }

        public DelegateCommand<Window> AboutCommand { get; set; }

        public ICommand LanguageSelectionCommand { get; set; }

        public ICommand ChangeLanguageCommand { get; set; }

        public ICommand DontChangeLanguageCommand { get; set; }

        public ICommand NoInternetConnectionOKCommand { get; set; }

        private int _screenWidth;

        private int _screenHeight;

        /// <summary>
        /// Language currently applied, set once SetLangMenu has resolved one; after construction it
        /// holds a non-empty name.
        /// </summary>
        private string _oldlang;

        /// <summary>
        /// Language picked in the menu and awaiting confirmation; it is empty whenever no prompt is
        /// open.
        /// </summary>
        private string _newlang;

        private bool _languageMenuEnabled;

        private bool _helpEnabled;

        private bool _minimizeEnabled;

        private bool _optionsEnabled;

        private bool _safetyNetEnabled;

        private bool _safetyNetAvailable;

        private bool _languageMenuAvailable;

        private bool _promptLanguageChangeMessage;

        private bool _noInternetConnectionDialog;

        private bool _menuAvailable;

        private string _productName;

        private string _productVersion;

        /// <summary>
        /// Stays null until SetLangMenu builds it, so SetLanguage can iterate it only after the
        /// menu has been built.
        /// </summary>
        private ObservableCollection<LangMenu> _menuItems;

        private bool _isEnglishLanguage;

        /// <summary>
        /// Tool/action pairs that the SDK reports as pending; OptionsEnabled is true only while
        /// this set is empty.
        /// </summary>
        private readonly HashSet<Tuple<ToolEnum, ActionEnum>> _pendingActions = new HashSet<Tuple<ToolEnum, ActionEnum>>();

        [ImportingConstructor]
        public ShellViewModel(IEventAggregator eventAggregator, AppContext menuController)
        {
            _eventAggregator = null;
            _screenHeight = Convert.ToInt32(SystemParameters.PrimaryScreenHeight);
            _screenWidth = Convert.ToInt32(SystemParameters.PrimaryScreenWidth);
            _oldlang = "";
            _newlang = "";
            _languageMenuEnabled = true;
            _helpEnabled = true;
            _minimizeEnabled = true;
            _optionsEnabled = true;
            _safetyNetEnabled = true;
            _safetyNetAvailable = true;
            _languageMenuAvailable = false;
            _promptLanguageChangeMessage = false;
            _noInternetConnectionDialog = false;
            _menuAvailable = true;
            _productName = "";
            _productVersion = "";
            _menuItems = null;
            _isEnglishLanguage = false;
            _eventAggregator = eventAggregator;
            MinimizeCommand = new DelegateCommand<Window>(OnMinimize);
            MaximizeCommand = new DelegateCommand<Window>(OnMaximize);
            CloseCommand = new DelegateCommand<Window>(OnClose);
            HelpCommand = new DelegateCommand(HelpClick);
            GlobalSDKEvents.PendingActionEvent += GlobalSDKEvents_PendingActionEvent;
            CheckForUpdateCommand = new DelegateCommand(CheckForUpdateClick);
            OptionsCommand = new DelegateCommand(OptionsClick);
            SafetyNetCommand = new DelegateCommand(SafetyNetButtonClicked);
            InstallOnAnotherComputerCommand = new DelegateCommand(InstallOnAnotherComputerClick);
            ActivationKeyCommand = new DelegateCommand(ActivationKeyCommandClick);

            AboutCommand = new DelegateCommand<Window>(AboutClick);
            // Takes a culture name as its parameter, in the same form that SetLangMenu stores in
            // each LangMenu.CommandParameter.
            LanguageSelectionCommand = new DelegateCommand<string>(LanguageSelectionClick);
            ChangeLanguageCommand = new DelegateCommand(LanguageChangeClick);
            DontChangeLanguageCommand = new DelegateCommand(DontLanguageChangeClick);
            NoInternetConnectionOKCommand = new DelegateCommand(NoInternetConnectionOKClick);

            // Published once during construction, before this instance subscribes to any
            // aggregator event, so this instance's own handlers do not receive it.
            _eventAggregator.GetEvent<OverviewSelectedEvent>().Publish(0);
            // RefreshProductInfo runs again on every entitlement update, so product name and
            // safety-net availability follow entitlement changes.
            eventAggregator.GetEvent<EntitlementUpdatedEvent>().Subscribe(RefreshProductInfo);

            eventAggregator.GetEvent<RepairSelectedEvent>().Subscribe(OnSetSafetyNetEnabled);
            eventAggregator.GetEvent<MenuLockUnlockEvent>().Subscribe(MenuLockUnlock);
            RefreshProductInfo(0);
            // SetLangMenu must run before anything reads MenuItems, because it creates the
            // collection that SetLanguage iterates.
            SetLangMenu();
            SetUserSettings();

            // Runs last so that its disabling overrides the enabled defaults set above.
            CheckWindowsUpdateRestartingState();
        }

        /// <summary>
        /// Adds or removes the pair and recomputes OptionsEnabled from the set size. Because a set
        /// ignores duplicates, repeated pending reports for the same pair count once. Example: two
        /// different pairs pending, then one cleared, leaves a count of 1, so Options stays
        /// disabled until the second is cleared.
        /// </summary>
        private void GlobalSDKEvents_PendingActionEvent(ToolEnum toolId, ActionEnum action, bool pending)
        {
            var key = Tuple.Create(toolId, action);
            // The lock keeps concurrent raises of the SDK event from updating the set and the
            // count at the same time.
            lock (_pendingActions)
            {
                if (pending) _pendingActions.Add(key); else _pendingActions.Remove(key);
                OptionsEnabled = _pendingActions.Count == 0;
            }
        }

        /// <summary>
        /// Disables the safety-net, language, options, help and minimize controls while a Windows
        /// update is in progress. Nothing here turns them back on, but a later pending-action event
        /// can re-enable Options when the pending set becomes empty.
        /// </summary>
        private void CheckWindowsUpdateRestartingState()
        {
            if(!CommonUtil.IsWindowsUpdating())
            {
                return;
            }
            SafetyNetEnabled = false;
            LanguageMenuEnabled = false;
            OptionsEnabled = false;
            HelpEnabled = false;
            MinimizeEnabled = false;
        }

        /// <summary>
        /// Publishes the culture-change event with an ignored-looking constant payload; SetLanguage
        /// calls this after it switches the UI culture.
        /// </summary>
        public void CallChangeUICulture()
        {
            _eventAggregator.GetEvent<UICultureChangeEvent>().Publish(0);
        }

        public bool LanguageMenuEnabled
        {
            get
            {
                return _languageMenuEnabled;
            }
            set
            {
                if (_languageMenuEnabled != value)
                {
                    _languageMenuEnabled = value;
                    RaisePropertyChanged(() => LanguageMenuEnabled);
                }
            }
        }

        public bool HelpEnabled
        {
            get
            {
                return _helpEnabled;
            }
            set
            {
                if (_helpEnabled != value)
                {
                    _helpEnabled = value;
                    RaisePropertyChanged(() => HelpEnabled);
                }
            }
        }

        public bool MinimizeEnabled
        {
            get
            {
                return _minimizeEnabled;
            }
            set
            {
                if (_minimizeEnabled != value)
                {
                    _minimizeEnabled = value;
                    RaisePropertyChanged(() => MinimizeEnabled);
                }
            }
        }

        public bool OptionsEnabled
        {
            get
            {
                return _optionsEnabled;
            }
            set
            {
                if (_optionsEnabled != value)
                {
                    _optionsEnabled = value;
                    RaisePropertyChanged(() => OptionsEnabled);
                }
            }
        }

        public bool SafetyNetEnabled
        {
            get
            {
                return _safetyNetEnabled;
            }
            set
            {
                if (_safetyNetEnabled != value)
                {
                    _safetyNetEnabled = value;
                    RaisePropertyChanged(() => SafetyNetEnabled);
                }
            }
        }

        public bool SafetyNetAvailable
        {
            get
            {
                return _safetyNetAvailable;
            }
            set
            {
                if (_safetyNetAvailable != value)
                {
                    _safetyNetAvailable = value;
                    RaisePropertyChanged(() => SafetyNetAvailable);
                }
            }
        }

        /// <summary>
        /// Unlike the enabled flags above, this and the other dialog and menu flags raise
        /// PropertyChanged on every set, even when the value has not changed.
        /// </summary>
        public bool LanguageMenuAvailable
        {
            get
            {
                return _languageMenuAvailable;
            }
            set
            {
                _languageMenuAvailable = value;
                RaisePropertyChanged(() => LanguageMenuAvailable);
            }
        }

        public bool PromptLanguageChangeMessage
        {
            get
            {
                return _promptLanguageChangeMessage;
            }
            set
            {
                _promptLanguageChangeMessage = value;
                RaisePropertyChanged(() => PromptLanguageChangeMessage);
            }
        }

        public bool NoInternetConnectionDialog
        {
            get
            {
                return _noInternetConnectionDialog;
            }
            set
            {
                _noInternetConnectionDialog = value;
                RaisePropertyChanged(() => NoInternetConnectionDialog);
            }
        }

        /// <summary>
        /// Opens the help link in Microsoft Edge when a connection is available. Otherwise it
        /// raises the no-connection dialog flag, which NoInternetConnectionOKClick clears.
        /// </summary>
        private void HelpClick()
        {
            if (CommonUtil.IsInternetAvailable())
            {
                CommonUtil.StartBrowserProcess(EntitlementController.GetHelpLink(), WebBrowsers.MicrosoftEdge);
            }
            else
            {
                NoInternetConnectionDialog = true;
            }
        }

        private void NoInternetConnectionOKClick()
        {
            NoInternetConnectionDialog = false;
        }

        private void CheckForUpdateClick()
        {
            talnenia.Controller.Controller.Instance.StartSmartInstaller(TaskSchedulerConstants.ManualCheckForUpdate);
        }

        /// <summary>
        /// Publishes the selection event first and then asks AppContext to show the full view for
        /// the default safety-net category.
        /// </summary>
        private void SafetyNetButtonClicked()
        {
            _eventAggregator.GetEvent<SafetyNetSelectedEvent>().Publish(0);
            AppContext.DisplayFullView(SharedConstants.DefaultSafetynetcatID);
        }
        private void OnSetSafetyNetEnabled(bool Enabled)
        {
            SafetyNetEnabled = Enabled;
        }

        private void OptionsClick()
        {
            _eventAggregator.GetEvent<OptionsSelectedEvent>().Publish(0);
            AppContext.DisplayFullView(SharedConstants.DefaultOptionscatID);
        }

        private void ActivationKeyCommandClick()
        {
            _eventAggregator.GetEvent<ActivationKeySelectedEvent>().Publish(0);
        }

        private void InstallOnAnotherComputerClick()
        {
            _eventAggregator.GetEvent<InstallOnAnotherComputerSelectedEvent>().Publish(0);
        }

        private void AboutClick(Window window)
        {
            _eventAggregator.GetEvent<AboutWindowSelectedEvent>().Publish(window);
        }

        /// <summary>
        /// The toolId argument is not used; the same refresh runs for the constructor call and for
        /// each entitlement update. ProductVersion is always reset to empty.
        /// </summary>
        private void RefreshProductInfo(int toolId)
        {
            ProductName = EntitlementController.GetProductName();
            ProductVersion = string.Empty;

            // SafetyNetAvailable only ever goes from true to false here; nothing in this class
            // sets it back to true.
            if(!EntitlementController.IsRegistryCleanup)
            {
                SafetyNetAvailable = false;
            }
        }

        private void OnMinimize(Window window)
        {
            window.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Forces a borderless style on every call, then toggles between Maximized and Normal.
        /// </summary>
        private void OnMaximize(Window window)
        {
            window.WindowStyle = WindowStyle.None;

            //// check if Maximized and change it to normal vice versa
            if (window.WindowState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Normal;

            }
            else
            {
                window.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// The window argument is never read, which is why LanguageChangeClick can pass null.
        /// </summary>
        private void OnClose(Window window)
        {
            //// Start Publishing Event when closing the product
            if (_eventAggregator != null)
            {
                _eventAggregator.GetEvent<AppCloseEvent>().Publish("1");
            }

            // Environment.Exit ends the process immediately after shutdown is requested, so no
            // further code in the caller runs.
            Application.Current.Shutdown();
            Environment.Exit(0);
        }

        public bool MenuAvailable
        {
            get
            {
                return _menuAvailable;
            }
            set
            {
                _menuAvailable = value;
                RaisePropertyChanged(() => MenuAvailable);
            }
        }
        /// <summary>
        /// The payload is inverted: a lock event hides the menu, and an unlock event shows it
        /// again.
        /// </summary>
        private void MenuLockUnlock(bool isLock)
        {
            MenuAvailable = !isLock;
        }
        public string ProductName
        {
            get
            {
                return _productName;
            }
            set
            {
                if (_productName != value)
                {
                    _productName = value;
                    RaisePropertyChanged(() => ProductName);
                }
            }
        }

        /// <summary>
        /// Rebuilt from the resource string on every read, so it follows the current UI culture,
        /// but no change notification is raised for it here.
        /// </summary>
        public string TxtLanguage_dialog_desc
        {
            get
            {
                return string.Format(talnenia.Resources.Resources.Resources.Language_dialog_desc, AppProperties.ApplicationName);
            }
        }

        public string TxtLanguage_dialog_confirmation
        {
            get
            {
                return string.Format(talnenia.Resources.Resources.Resources.Language_dialog_confirmation, AppProperties.ApplicationName);
            }
        }

        public string ProductVersion
        {
            get
            {
                return _productVersion;
            }
            set
            {
                if (_productVersion != value)
                {
                    _productVersion = value;
                    RaisePropertyChanged(() => ProductVersion);
                }
            }
        }

        /// <summary>
        /// A subfolder counts as a language folder only if it contains the Phoenix360 satellite
        /// resource assembly.
        /// </summary>
        private bool IsLangFileExist(string SubdirPath)
        {
            if (File.Exists((System.IO.Path.Combine(SubdirPath, "Phoenix360.resources.dll"))))
            {
                return true;
            }
            return false;
        }

        public ObservableCollection<LangMenu> MenuItems
        {
            get { return _menuItems; }
            set
            {
                _menuItems = value;
                RaisePropertyChanged(() => MenuItems);

            }
        }

        public bool IsEnglishLanguage
        {
            get { return _isEnglishLanguage; }
            set
            {
                _isEnglishLanguage = value;
                RaisePropertyChanged(() => IsEnglishLanguage);
            }
        }

        /// <summary>
        /// Builds the menu with the default language first, then adds one entry for each app
        /// subfolder that holds a resource assembly. It then resolves the language to use: first
        /// the installed locale, then the stored setting, then, when the menu has more than one
        /// entry, the OS UI culture, and finally the default language. The result becomes _oldlang
        /// and is applied with isChanged true.
        /// </summary>
        private void SetLangMenu()
        {

            string[] dirs = Directory.GetDirectories(SMCommon.SMConstants.AppLocation);
            string lang = "";
            ObservableCollection<LangMenu> items = new ObservableCollection<LangMenu>();
            CultureInfo culture = new CultureInfo(SharedConstants.DefaultLang);
            items.Add(new LangMenu { Header = culture.NativeName.ToString(), CommandParameter = culture.Name.ToString() });
           
            foreach (string dir in dirs)
            {
                if (IsLangFileExist(dir))
                {
                    // The folder name after the last separator is taken as the culture name, e.g.
                    // a path ending in fr-FR gives "fr-FR".
                    lang = dir.Remove(0, dir.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    try
                    {
                        // A folder whose name is not a valid culture makes the constructor throw;
                        // the empty catch skips it and leaves it out of the menu.
                        CultureInfo culture_ = new CultureInfo(lang);
                        items.Add(new LangMenu { Header = culture_.NativeName.ToString(), CommandParameter = culture_.Name.ToString() });
                    }
                    catch { }
                }
            }


            MenuItems = items;

            // An installed locale takes precedence over the stored setting and is not checked
            // against the menu entries.
            string language = SharedHelper.GeInstalledLocale();
            if (language == null || (language != null && language.Length == 0))
                language = UserDBController.Instance.SelectValue(ControllerTables.UserSettingsTable, ControllerConstants.Language);

            // More than one entry means at least one language folder was found besides the
            // default, so the menu is worth showing.
            if (items.Count > 1)
            {
                LanguageMenuAvailable = true;

                if (language == null || (language != null && language.Length == 0))
                {
                    try
                    {
                        // Falls back to the operating system UI culture, mapped to the menu entry
                        // it starts with, e.g. "de-de" matches "de-DE". When several entries
                        // match, the longest (most specific) one is taken.
                        language = CultureInfo.InstalledUICulture.Name.ToLower();
                        if (items.Any((l) => { return language.StartsWith(l.CommandParameter.ToLower()); }))
                            language = items.Where((l) => { return language.StartsWith(l.CommandParameter.ToLower()); }).OrderByDescending(l => l.CommandParameter.Length).First().CommandParameter;
                    }
                    catch { }
                    // Covers an empty OS culture name, and also the case where an exception inside
                    // the try left language unset.
                    if (string.IsNullOrEmpty(language))
                        language = SharedConstants.DefaultLang;
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.Language, language);
                }
            }
            else
            {
                LanguageMenuAvailable = false;
                // With only the default entry there is nothing to choose, so an unresolved
                // language falls back to the default, which is then stored.
                if (language == null || (language != null && language.Length == 0))
                {
                    language = SharedConstants.DefaultLang;
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.Language, language);
                }
                 
           }
            _oldlang = language;

            SetLanguage(language);
        }

        /// <summary>
        /// A different language only opens the confirmation prompt and remembers the choice.
        /// Picking the current language re-applies it with isChanged false, which just resets the
        /// check marks and IsEnglishLanguage.
        /// </summary>
        public virtual void LanguageSelectionClick(string language)
        {
            if (!_oldlang.Equals(language))
            {
                PromptLanguageChangeMessage = true;
                _newlang = language;
            }
            else
                SetLanguage(_oldlang, false);
        }

        /// <summary>
        /// Applies the new language and stores both the previous and new values. It then schedules
        /// the current executable (application folder plus AppDomain friendly name) to start again
        /// after a delay argument of 5, kills the process named by PhoenixRestart, and exits
        /// through OnClose. The swap of _oldlang and _newlang happens before the exit, but the
        /// process ends anyway.
        /// </summary>
        public virtual void LanguageChangeClick()
        {
            PromptLanguageChangeMessage = false;
            SetLanguage(_newlang);
            talnenia.Controller.SQLite.UserDBController.Instance.InsertValue(talnenia.Controller.ControllerTables.UserSettingsTable, talnenia.Controller.ControllerConstants.OldLanguage, _oldlang);
            talnenia.Controller.SQLite.UserDBController.Instance.InsertValue(talnenia.Controller.ControllerTables.UserSettingsTable, talnenia.Controller.ControllerConstants.Language, _newlang);
            _oldlang = _newlang;
            _newlang = "";
            string appLocation = Path.Combine(SMCommon.SMConstants.AppLocation, AppDomain.CurrentDomain.FriendlyName);
            CommonUtil.ExecuteDelayed(appLocation, 5);

            CommonUtil.KillProcess(SharedConstants.PhoenixRestart);
            OnClose(null);
        }
        /// <summary>
        /// Cancelling discards the pending choice and re-syncs the menu check marks to the language
        /// still in use.
        /// </summary>
        public virtual void DontLanguageChangeClick()
        {
            PromptLanguageChangeMessage = false;
            _newlang = "";
            SetLanguage(_oldlang, false);
        }

        /// <summary>
        /// With isChanged true it switches the UI culture and picks the date format, using the
        /// backup format for default-language cultures and the culture's own format otherwise. It
        /// also stores the setting, passes the locale to the SDK, and publishes the culture-change
        /// event. Any exception, for example from an invalid culture name, is swallowed, and the
        /// remaining steps, including the menu update, are skipped.
        /// </summary>
        private void SetLanguage(string language, bool isChanged = true)
        {
            try
            {
                if (isChanged)
                {
                    CultureManager.UICulture = new CultureInfo(language);
                    if (language.ToLower().StartsWith(SharedConstants.DefaultLang)) //english
                        talnenia.Controller.Controller.DateTimeFormat = talnenia.Controller.Controller.BackupDateTimeFormat;
                    else talnenia.Controller.Controller.DateTimeFormat = CultureManager.UICulture.DateTimeFormat;
                    UserDBController.Instance.InsertValue(ControllerTables.UserSettingsTable, ControllerConstants.Language, language);
                    SDKModel.SetLocale(language);
                    CallChangeUICulture();
                }
                foreach (var menu in MenuItems)
                {
                    menu.IsChecked = false;
                    // Matching is an exact, case-sensitive comparison, so only an entry whose
                    // CommandParameter equals the name exactly gets checked.
                    if (menu.CommandParameter.Equals(language)) menu.IsChecked = true;
                }
                // True only when the language starts with the default language code and the
                // InstallOnAnotherComputer entitlement is set.
                IsEnglishLanguage = (language.ToLower().StartsWith(SharedConstants.DefaultLang)) && (EntitlementController.InstallOnAnotherComputer);
            }
            catch { }

        }

        public void SetUserSettings()
        {

        }

    }
}
