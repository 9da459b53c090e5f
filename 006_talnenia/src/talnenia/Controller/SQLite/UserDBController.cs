/*
 * Keeps the user's settings tables, home-page rows and tool-run history in memory, and stores each
 * of the three in its own JSON file in the app data folder. The singleton is built lazily, and
 * building it loads the home page first, then user data, then history. That order matters because
 * loading user data moves safety-net rows out of the loaded home page. Each table is an array of
 * name/value rows, and every edit copies the array into a List, changes the List, writes the array
 * back and then saves the matching file. Rows are found by an exact Name match where the first
 * match wins, and most failures are swallowed, so callers see "", false, null or true instead of
 * an exception.
 */
#pragma warning disable CS1591
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using talnenia.Common;
using talnenia.Resources.Resources;

namespace talnenia.Controller.SQLite
{
    /// <summary>
    /// The three tables are public fields that callers may read or replace directly. A change
    /// reaches disk only when one of the Save methods, or a method that calls one, runs afterwards.
    /// </summary>
    public class UserDBController : DBController
    {
        #region Singleton Implementation
        ///<summary>
        ///Singleton Implementation
        ///</summary>
        private static readonly Lazy<UserDBController> instance = new Lazy<UserDBController>(CreateInstance);
        /// <summary>
        /// The first read runs CreateInstance, and every later read returns that same object.
        /// Lazy&lt;T&gt; built from a factory alone is thread-safe, so concurrent first reads still
        /// create one instance. If the factory throws, Lazy caches that exception and rethrows it
        /// on every later read.
        /// </summary>
        public static UserDBController Instance { get { return instance.Value; } }

        /// <summary>
        /// An explicit static constructor, even an empty one, stops the type from being marked
        /// beforefieldinit, so its static field is initialised when the type is first used rather
        /// than at a time the runtime picks.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static UserDBController()
        {
        }

        /// <summary>
        /// Builds the shared instance, makes sure the data folder exists, and then loads the three
        /// files in a fixed order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static UserDBController CreateInstance()
        {
            // The constructor has already put empty placeholder tables in place, and each Prepare
            // call below replaces its own table with what is on disk.
            UserDBController instance = new UserDBController();

            // Make sure the app data folder exists
            if (!Directory.Exists(AppProperties.Instance.AppDataFolder))
                Directory.CreateDirectory(AppProperties.Instance.AppDataFolder);

            // The home page must be loaded before user data. The safety-net migration in
            // PrepareUserData reads HomePage.Data. If user data were loaded first, the migration
            // would see only the constructor's placeholder, save an empty RegistrySafetyNet and
            // never run again, so the saved rows would stay on the home page.
            instance.PrepareHomePage();
            instance.PrepareUserData();
            // History is independent of the other two tables, so it is loaded last.
            instance.PrepareHistory();

            return instance;
        }
        #endregion

        #region private data and constructor

        /// <summary>
        /// All settings tables are kept on this one object, which is written whole to the
        /// UserDatabaseName file by SaveUserData.
        /// </summary>
        public UserData UserData;
        /// <summary>
        /// Rows here go to their own file. SelectValue and InsertValue reach them through the
        /// HomePageTable name, and PrepareUserData removes safety-net rows from them once.
        /// </summary>
        public HomePageTable HomePage;
        /// <summary>
        /// History entries are added through InsertHistory, which also limits their number before
        /// each save.
        /// </summary>
        public HistoryTable HistoryTable;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public UserDBController()
        {
            // A directly constructed controller gets only these empty placeholders and reads
            // nothing from disk. To see saved data, callers use Instance or call the three Prepare
            // methods in the same order CreateInstance uses.
            this.UserData = new UserData();
            HomePage = new HomePageTable();
            this.HistoryTable = new HistoryTable();
        }
        #endregion

        #region PrepareUserData
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveUserData()
        {
            // The path is rebuilt from AppProperties on every call. The whole UserData object
            // overwrites the file, and any exception from the write is not caught here but passes
            // to the caller.
            string fileName = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.UserDatabaseName);
            Utils.SaveJSONToFile(fileName, this.UserData);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveHistory()
        {
            // Writes the full history table over the history file, with the same rules as
            // SaveUserData.
            string fileName = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.HistoryFileName);
            Utils.SaveJSONToFile(fileName, this.HistoryTable);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveHomePage()
        {
            // Writes the home-page table over its own file. Callers that change HomePage.Data must
            // call this, not SaveUserData.
            string fileName = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.UserHomePageFileName);
            Utils.SaveJSONToFile(fileName, HomePage);
        }

        /// <summary>
        /// Loads user data, or starts empty and imports the legacy file. It then fills in any table
        /// that is null, runs two one-time migrations and appends missing default settings. isSave
        /// gathers every change so the file is written once at the end. A second guarded step then
        /// makes sure the settings table is not left empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrepareUserData()
        {
            // Resets first, so a failed or missing load leaves a fresh object rather than whatever
            // an earlier call had loaded. Calling this again also discards changes that were never
            // saved.
            this.UserData = new UserData();
            bool isSave = false;
            // Set only when deserialization returns without throwing. It decides whether the
            // tables are reset and legacy settings imported.
            bool isLoadSaved = false;

            try
            {
                string settingsPath = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.UserDatabaseName);
                if (File.Exists(settingsPath))
                {
                    // A null result is handled like a missing file: the method falls through to
                    // the fresh-start path.
                    string userDataOnFile = Utils.ReadJSONFromFile(settingsPath);
                    if (userDataOnFile != null)
                    {
                        try
                        {
                            this.UserData = JsonConvert.DeserializeObject<UserData>(userDataOnFile);
                            isLoadSaved = true;
                        }
                        catch (Exception ex)
                        {
                            // Parse errors are logged. UserData keeps the fresh object from the
                            // top, and isLoadSaved stays false.
                            Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
                        }
                    }
                }

                // Reached when there is no file, when the file could not be read, or when it
                // failed to parse. All tables except the safety net start empty, and older
                // settings are imported once. The safety net is filled by the migration below.
                if (!isLoadSaved)
                {
                    this.UserData.ExclusionTable = (new List<NameValueColumns>()).ToArray();
                    this.UserData.JunkFilePatternsTable = (new List<NameValueColumns>()).ToArray();
                    this.UserData.StartupOptimizerKeepOnTable = (new List<NameValueColumns>()).ToArray();
                    this.UserData.UserSettingsTable = (new List<NameValueColumns>()).ToArray();
                    this.UserData.ActiveCareInternetTools = (new List<NameValueColumns>()).ToArray();
                    this.UserData.ActiveCareWindowsTools = (new List<NameValueColumns>()).ToArray();
                    this.UserData.WizardToolSelection = (new List<NameValueColumns>()).ToArray();
                    this.UserData.RegistrySafetyNet = null;
                    this.UserData.SSExclusionFilePath = (new List<string>()).ToArray();
                    this.UserData.SSExclusionFolderPath = (new List<string>()).ToArray();
                    this.UserData.SSExclusionExtensionTable = (new List<NameValueColumns>()).ToArray();
                    // UserSettingsTable has just been set to an empty array, so imported rows are
                    // appended to nothing. The import saves the user data file itself, before the
                    // rest of this method has run.
                    ImportLegacySettings();
                    // Marks the reset for saving, whether or not any legacy file was found.
                    isSave = true;
                }

                // Each null check below replaces a missing table with an empty one and marks a
                // save. A table that is present but empty is left alone. The ExclusionTable check
                // must stay ahead of the internet-exclusion migration, which reads that table.
                if (this.UserData.WizardToolSelection == null)
                {
                    this.UserData.WizardToolSelection = (new List<NameValueColumns>()).ToArray();
                    isSave = true;
                }

                if (this.UserData.ActiveCareInternetTools == null)
                {
                    this.UserData.ActiveCareInternetTools = (new List<NameValueColumns>()).ToArray();
                    isSave = true;
                }

                if (this.UserData.ActiveCareWindowsTools == null)
                {
                    this.UserData.ActiveCareWindowsTools = (new List<NameValueColumns>()).ToArray();
                    isSave = true;
                }

                if (this.UserData.JunkFilePatternsTable == null)
                {
                    this.UserData.JunkFilePatternsTable = (new List<NameValueColumns>()).ToArray();
                    isSave = true;
                }

                if (this.UserData.StartupOptimizerKeepOnTable == null)
                {
                    this.UserData.StartupOptimizerKeepOnTable = (new List<NameValueColumns>()).ToArray();
                    isSave = true;
                }

                if (this.UserData.ExclusionTable == null)
                {
                    this.UserData.ExclusionTable = (new List<NameValueColumns>()).ToArray();
                    isSave = true;
                }

                if (this.UserData.SSExclusionFilePath == null)
                {
                    this.UserData.SSExclusionFilePath = (new List<string>()).ToArray();
                    isSave = true;
                }

                if (this.UserData.SSExclusionFolderPath == null)
                {
                    this.UserData.SSExclusionFolderPath = (new List<string>()).ToArray();
                    isSave = true;
                }

                if (this.UserData.SSExclusionExtensionTable == null)
                {
                    this.UserData.SSExclusionExtensionTable = (new List<NameValueColumns>()).ToArray();
                    isSave = true;
                }

                // A null InternetExclusionTable triggers a one-time split of ExclusionTable. Once
                // it has been saved as a non-null array, even an empty one, this branch never runs
                // again for that file.
                if (this.UserData.InternetExclusionTable == null)
                {
                    isSave = true;
                    this.UserData.InternetExclusionTable = (new List<NameValueColumns>()).ToArray();
                    if (this.UserData.ExclusionTable != null)
                    {
                        // move internet exclusions from ExclusionTable to InternetExclusionTable
                        List<NameValueColumns> exclusionTable = new List<NameValueColumns>(this.UserData.ExclusionTable);
                        // Picks rows whose Name equals the integer value of ExclusionType.Internet
                        // written as text. Those rows move to the internet table, and the rest
                        // stay.
                        List<NameValueColumns> internetExclusions = (from nv in exclusionTable where nv.Name == ((int)ExclusionType.Internet).ToString() select nv).ToList();
                        List<NameValueColumns> items = new List<NameValueColumns>();
                        if ((internetExclusions != null) && (internetExclusions.Count > 0))
                        {
                            // Each matched row is removed from the copy and renamed by position.
                            // Three matches become "1", "2" and "3" in their original order. The
                            // row objects are renamed in place, not cloned.
                            for (int i = 0; i < internetExclusions.Count; i++)
                            {
                                exclusionTable.Remove(internetExclusions[i]);
                                internetExclusions[i].Name = (i + 1).ToString();
                                items.Add(internetExclusions[i]);
                            }
                            if (items.Count > 0)
                            {
                                this.UserData.InternetExclusionTable = items.ToArray();
                            }
                        }
                        // The remaining rows are written back before renumbering, so the loop
                        // below indexes the reduced array.
                        UserData.ExclusionTable = exclusionTable.ToArray();

                        // renumber exclusionTable names (1, 2, 3 ... N)
                        items = new List<NameValueColumns>();
                        // The rows left behind are renumbered from 1 in their current order. Four
                        // remaining rows are named "1" to "4", so a lookup by a row's earlier Name
                        // no longer finds it.
                        for (int i = 0; i < UserData.ExclusionTable.Length; i++)
                        {
                            UserData.ExclusionTable[i].Name = (i + 1).ToString();
                            items.Add(UserData.ExclusionTable[i]);
                        }

                        UserData.ExclusionTable = items.ToArray();
                    }
                }

                // Guarantees a non-null list for the default-settings merge that follows.
                if (this.UserData.UserSettingsTable == null)
                {
                    this.UserData.UserSettingsTable = (new List<NameValueColumns>()).ToArray();
                    isSave = true;
                }

                {
                    // check for missing default settings and fill it out
                    List<NameValueColumns> currentSettingsList = new List<NameValueColumns>(this.UserData.UserSettingsTable);
                    // Returns only the defaults whose name has no non-empty value yet. For
                    // example, a stored IsOptimizeStartup of "False" is kept, and a missing
                    // ShowHintsAndTips is added as "True". The new rows are appended at the end,
                    // and no existing value is overwritten.
                    List<NameValueColumns> missedSettingsList = InsertDefaultSettings();
                    if ((missedSettingsList != null) && (missedSettingsList.Count > 0))
                    {
                        currentSettingsList.AddRange(missedSettingsList);
                        this.UserData.UserSettingsTable = currentSettingsList.ToArray();
                        isSave = true;
                    }
                }

                // A null RegistrySafetyNet triggers a one-time move of rows whose Name starts with
                // SafetyNetPrefix from the home page into this table. The move depends on
                // PrepareHomePage having run first.
                if (this.UserData.RegistrySafetyNet == null)
                {
                    this.UserData.RegistrySafetyNet = (new List<NameValueColumns>()).ToArray();
                    NameValueColumns[] safetyNet = HomePage.Data;
                    if ((safetyNet != null) && (safetyNet.Length > 0))
                    {
                        // move safetynet from HomePageTable to RegistrySafetyNet
                        List<NameValueColumns> homePage = new List<NameValueColumns>(safetyNet);
                        var safeTyNetItems = (from nv in homePage where nv.Name.StartsWith(ControllerConstants.SafetyNetPrefix) select nv).ToList();
                        if ((safeTyNetItems != null) && (safeTyNetItems.Count > 0))
                        {
                            List<NameValueColumns> items = new List<NameValueColumns>();
                            // Moved rows lose their prefixed names and are numbered from 1 in
                            // home-page order. For example, home rows A, prefix+x, B, prefix+y
                            // leave A and B on the home page and give the safety net rows "1" and
                            // "2".
                            int idx = 1;
                            foreach (NameValueColumns nv in safeTyNetItems)
                            {
                                homePage.Remove(nv);
                                nv.Name = idx.ToString();
                                items.Add(nv);
                                ++idx;
                            }
                            if (items.Count > 0)
                            {
                                this.UserData.RegistrySafetyNet = items.ToArray();
                            }
                        }
                        // The home page is written back and saved right away, even when no row
                        // matched, separately from the user data save at the end.
                        HomePage.Data = homePage.ToArray();
                        SaveHomePage();
                    }
                    // Set outside the inner checks, so an empty safety-net table is saved as well
                    // and the migration does not repeat.
                    isSave = true;
                }

                // One write covers every back-fill, migration and default added above.
                if (isSave)
                {
                    SaveUserData();
                }
            }
            catch (Exception ex)
            {
                // Any exception here skips all later steps, including the save, so changes made so
                // far stay in memory only.
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }

            try
            {
                // A second chance for a settings table that is still missing or empty after the
                // first block. With an empty table, InsertDefaultSettings returns every default
                // that has a non-empty value.
                if ((this.UserData == null) || (this.UserData.UserSettingsTable == null) || (this.UserData.UserSettingsTable.Length == 0))
                {
                    this.SaveUserSettingList(InsertDefaultSettings());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends the given rows as they are, with no duplicate check, and writes the user data
        /// file. Callers pass rows already filtered against the current table. A null list does
        /// nothing, and any exception is swallowed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveUserSettingList(List<NameValueColumns> settingsList)
        {
            try
            {
                if (settingsList == null)
                {
                    return;
                }
                List<NameValueColumns> nvColumns = new List<NameValueColumns>(this.UserData.UserSettingsTable);
                nvColumns.AddRange(settingsList);
                this.UserData.UserSettingsTable = nvColumns.ToArray();
                SaveUserData();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads history in the same pattern as PrepareHomePage. Parse errors are logged and leave
        /// a fresh table. Whenever the table or its Data ends up null, an empty history is saved,
        /// which replaces whatever was in the file.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrepareHistory()
        {
            this.HistoryTable = new HistoryTable();
            string datafile = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.HistoryFileName);
            try
            {
                if (File.Exists(datafile))
                {
                    string dataOnFile = Utils.ReadJSONFromFile(datafile);
                    if (dataOnFile != null)
                    {
                        // Deserializing the text "null" yields null, and the block below handles
                        // that.
                        this.HistoryTable = JsonConvert.DeserializeObject<HistoryTable>(dataOnFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }
            try
            {
                // Guarantees that HistoryTable.Data is non-null, which InsertHistory needs when it
                // copies the array into a List.
                if ((this.HistoryTable == null) || (this.HistoryTable.Data == null))
                {
                    this.HistoryTable = new HistoryTable();
                    this.HistoryTable.Data = (new List<HistoryColumns>()).ToArray();
                    SaveHistory();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Loads the home page, falling back to a fresh table. If the table or its Data is null
        /// after loading, it saves an empty array so the file and the field are usable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void PrepareHomePage()
        {
            HomePage = new HomePageTable();
            string datafile = Path.Combine(AppProperties.Instance.AppDataFolder, ControllerConstants.UserHomePageFileName);
            try
            {
                if (File.Exists(datafile))
                {
                    string dataOnFile = Utils.ReadJSONFromFile(datafile);
                    if (dataOnFile != null)
                    {
                        // A null result or null Data is repaired by the second try block.
                        HomePage = JsonConvert.DeserializeObject<HomePageTable>(dataOnFile);
                    }
                }
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }
            try
            {
                // Guarantees that HomePage.Data is non-null, which the List copies in InsertValue
                // and in the safety-net migration depend on.
                if ((HomePage == null) || (HomePage.Data == null))
                {
                    HomePage = new HomePageTable();
                    HomePage.Data = (new List<NameValueColumns>()).ToArray();
                    SaveHomePage();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empties the home page and history and writes both files. User data is left as it is. A
        /// failure in the first save stops the history reset.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RecreateAppDataFiles()
        {
            try
            {
                this.HomePage.Data = (new List<NameValueColumns>()).ToArray();
                SaveHomePage();

                this.HistoryTable.Data = (new List<HistoryColumns>()).ToArray();
                SaveHistory();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the list of default settings rows. InsertDefaultValue adds a default only when
        /// the current UserSettingsTable has no non-empty value for that name and the default
        /// itself is not empty. An exception stops the list early, and the rows gathered so far are
        /// still returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<NameValueColumns> InsertDefaultSettings()
        {
            List<NameValueColumns> nvList = new List<NameValueColumns>();
            try
            {
                InsertDefaultValue(UserDataTableColumns.IsPCCleanupRegistry, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.IsPCCleanupInternet, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.IsPCCleanupWindows, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.IsOptimizeStartup, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.IsOptimizeSystemDrive, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.ShowProgressACAnalysis, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.ShowProgressACRepairs, bool.TrueString, nvList);

                InsertDefaultValue(UserDataTableColumns.DontRunBetweenCheckbox, bool.FalseString, nvList);
                // Index settings are stored as the integer value of an enum member, written as
                // text.
                InsertDefaultValue(UserDataTableColumns.DontRunStartIdx, ((int)TimeFrameRanges.BeginDay).ToString(), nvList);
                InsertDefaultValue(UserDataTableColumns.DontRunEndIdx, ((int)TimeFrameRanges.BeginDay).ToString(), nvList);

                InsertDefaultValue(UserDataTableColumns.TimeFrameFrequencyIndex, ((int)TimeFrameFrequency.Week).ToString(), nvList);
                InsertDefaultValue(UserDataTableColumns.ACLastTimeRunTicks, ((int)TimeFrameRanges.BeginDay).ToString(), nvList);
                InsertDefaultValue(UserDataTableColumns.DontRunOnBatteryCheckBox, bool.TrueString, nvList);

                // wake up AC feature 
                InsertDefaultValue(UserDataTableColumns.WakeACCheckbox, bool.FalseString, nvList);

                InsertDefaultValue(UserDataTableColumns.PromptBeforeRepair, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.DisplaySummaryAfterRepair, bool.TrueString, nvList);

                // The key joins SaveUndo with the registry cleaner's tool ID, which gives that
                // tool its own undo setting in the same table.
                InsertDefaultValue(UserDataTableColumns.SaveUndo + ControllerToolEnum.RegCleanerToolID, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.ShowHintsAndTips, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.DisplayDesktopMessages, bool.TrueString, nvList);

                InsertDefaultValue(UserDataTableColumns.InternetFilesDelete, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.InternetFilesIncinerate, bool.TrueString, nvList);

                InsertDefaultValue(UserDataTableColumns.AutoExcludeRegistry, bool.TrueString, nvList);

                // These names come from ControllerConstants, not UserDataTableColumns, but they
                // are stored in the same settings table.
                InsertDefaultValue(ControllerConstants.Background, ControllerConstants.BackgroundColor, nvList);
                InsertDefaultValue(ControllerConstants.AppSize, ControllerConstants.AppSize_Classic, nvList);

                InsertDefaultValue(UserDataTableColumns.SSEnableRealTimeProtectionIsChecked, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSScanOnlyDangerousFilesIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSScanAllFilesIsChecked, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSUseArtificialIntelligenceIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSDetectMacroVariantsIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSIgnoreRemoteTemplatesIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSScanPackedExecutablesIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSDisplayMessageInfectionFoundIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSStartSSAtStartupIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSShowStatusIconInTrayIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSShowProgrsssDuringAVUpdatesIsChecked, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSAutoDownloadDefs, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.AutoDetectProxyIsChecked, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.DontUseProxyIsChecked, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.UseSpecificProxyIsChecked, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.ProxyRequiresAuthenticationChecked, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.SSFirstActionComboBoxIdx, ((int)SSActions.Pause).ToString(), nvList);
                InsertDefaultValue(UserDataTableColumns.SSSecondActionComboBoxIdx, ((int)SSActions.Disinfect).ToString(), nvList);
                InsertDefaultValue(UserDataTableColumns.SSThirdActionComboBoxIdx, ((int)SSActions.Quarantine).ToString(), nvList);
                InsertDefaultValue(UserDataTableColumns.SSFourthActionComboBoxIdx, ((int)SSActions.Delete).ToString(), nvList);
                InsertDefaultValue(UserDataTableColumns.SSCheckForUpdatesIdx, ((int)SSActions.Quarantine).ToString(), nvList);
                // An empty default is never added, so no row exists for this name and lookups on
                // it return "".
                InsertDefaultValue(UserDataTableColumns.SSSelectedDrivesList, "", nvList);
                InsertDefaultValue(UserDataTableColumns.RestoreDontPromptAgainChecked, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.DeleteDontPromptAgainChecked, bool.FalseString, nvList);
                InsertDefaultValue(UserDataTableColumns.ShowInstallSystemShieldDialog, bool.TrueString, nvList);
                InsertDefaultValue(UserDataTableColumns.IsAVInstalled, bool.FalseString, nvList);
            }
            catch (Exception ex)
            {
                Controller.Log(CommonUtil.GetCurrentMethodName(), ex, LogCategory.Exception, LogPriority.Low, true);
            }
            return nvList;
        }

        /// <summary>
        /// Copies twelve known properties from the legacy JSON settings file into the settings
        /// table, then deletes that file so the import runs only once. Two of them are renamed on
        /// the way: LastTimeRunTicks becomes ACLastTimeRunTicks, and DisplayProgress becomes
        /// ShowProgressACAnalysis.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ImportLegacySettings()
        {
            string legacySettingsPath = TalneniaFolderPaths.LegacySettingsFile;
            try
            {
                if (File.Exists(legacySettingsPath))
                {
                    // Deserializing to Object gives a JObject for a JSON object. Dynamic access to
                    // a missing property then returns null, and InsertLegacyValue skips null. A
                    // root that is not an object makes the member access throw, and the outer
                    // catch then leaves the file in place.
                    Object legacy_json = JsonConvert.DeserializeObject<Object>(File.ReadAllText(legacySettingsPath));
                    List<NameValueColumns> nvList = new List<NameValueColumns>();

                    dynamic settings = legacy_json;
                    InsertLegacyValue(UserDataTableColumns.TimeFrameFrequencyIndex, settings.TimeFrameFrequencyIndex, nvList);
                    InsertLegacyValue(UserDataTableColumns.IsPCCleanupWindows, settings.IsPCCleanupWindows, nvList);
                    InsertLegacyValue(UserDataTableColumns.DontRunStartIdx, settings.DontRunStartIdx, nvList);
                    InsertLegacyValue(UserDataTableColumns.DontRunEndIdx, settings.DontRunEndIdx, nvList);
                    InsertLegacyValue(UserDataTableColumns.ShowProgressACRepairs, settings.ShowProgressACRepairs, nvList);
                    InsertLegacyValue(UserDataTableColumns.IsOptimizeSystemDrive, settings.IsOptimizeSystemDrive, nvList);
                    InsertLegacyValue(UserDataTableColumns.IsPCCleanupRegistry, settings.IsPCCleanupRegistry, nvList);
                    InsertLegacyValue(UserDataTableColumns.IsOptimizeStartup, settings.IsOptimizeStartup, nvList);
                    InsertLegacyValue(UserDataTableColumns.ACLastTimeRunTicks, settings.LastTimeRunTicks, nvList);
                    InsertLegacyValue(UserDataTableColumns.DontRunBetweenCheckbox, settings.DontRunBetweenCheckbox, nvList);
                    InsertLegacyValue(UserDataTableColumns.IsPCCleanupInternet, settings.IsPCCleanupInternet, nvList);
                    InsertLegacyValue(UserDataTableColumns.ShowProgressACAnalysis, settings.DisplayProgress, nvList);

                    // The user data file is written before the legacy file is deleted. If anything
                    // throws before the delete, the legacy file stays and is imported again the
                    // next time no saved user data loads.
                    SaveUserSettingList(nvList);
                    CommonUtil.DeleteFile(legacySettingsPath);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Adds a default row only when the settings table has no non-empty value for the name and
        /// the default is not empty. Errors are ignored.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InsertDefaultValue(string name, string value, List<NameValueColumns> nvList)
        {
            try
            {
                if (string.IsNullOrEmpty(SelectValue(ControllerTables.UserSettingsTable, name)) && !string.IsNullOrEmpty(value))
                {
                    NameValueColumns rec = new NameValueColumns() { Name = name, Value = value };
                    nvList.Add(rec);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Like InsertDefaultValue, but takes any non-null dynamic value and stores its ToString()
        /// text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InsertLegacyValue(string name, dynamic data, List<NameValueColumns> nvList)
        {
            try
            {
                string exist = SelectValue(ControllerTables.UserSettingsTable, name);
                if (string.IsNullOrEmpty(exist) && (data != null))
                {
                    NameValueColumns rec = new NameValueColumns() { Name = name, Value = data.ToString() };
                    nvList.Add(rec);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region SelectValue
        /// <summary>
        /// Reads only five tables: user settings, junk file patterns, startup keep-on, exclusions
        /// and the home page. Any other table name, including tables that InsertValue can write,
        /// returns "".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string SelectValue(string tableName, string nameValue)
        {
            string retVal = "";
            try
            {
                if (tableName.Equals(ControllerTables.UserSettingsTable))
                    retVal = SelectNameValue(nameValue, this.UserData.UserSettingsTable);
                else if (tableName.Equals(ControllerTables.JunkFilePatternsTable))
                    retVal = SelectNameValue(nameValue, this.UserData.JunkFilePatternsTable);
                else if (tableName.Equals(ControllerTables.StartupOptimizerKeepOnTable))
                    retVal = SelectNameValue(nameValue, this.UserData.StartupOptimizerKeepOnTable);
                else if (tableName.Equals(ControllerTables.ExclusionTable))
                    retVal = SelectNameValue(nameValue, this.UserData.ExclusionTable);
                else if (tableName.Equals(ControllerTables.HomePageTable))
                    retVal = SelectNameValue(nameValue, HomePage.Data);
            }
            catch
            { }

            return retVal;
        }

        /// <summary>
        /// Returns false for a missing value, an empty value or one that Convert.ToBoolean cannot
        /// parse. Parsing ignores case and surrounding spaces, so " true " gives true and "yes"
        /// gives false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool SelectBoolValue(string tableName, string nameValue)
        {
            try
            {
                string data = SelectValue(tableName, nameValue);
                if (!string.IsNullOrEmpty(data))
                {
                    return Convert.ToBoolean(data);
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Unlike SelectBoolValue, this keeps "not set" apart from false. A missing, empty or
        /// unparsable value returns null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool? SelectNullableBoolValue(string tableName, string nameValue)
        {
            try
            {
                string data = SelectValue(tableName, nameValue);
                if (string.IsNullOrEmpty(data))
                {
                    return null;
                }
                return Convert.ToBoolean(data);
            }
            catch
            {
            }

            return null;
        }
        #endregion

        #region InsertValue
        /// <summary>InsertValue under the names other parts call it by.</summary>
        public bool InsertUpdateValue(string tableName, string nameValue, object value)
        {
            return InsertValue(tableName, nameValue, value);
        }

        /// <summary>
        /// Another name for InsertValue, which always saves.
        /// </summary>
        public bool InsertOrReplace(string tableName, string nameValue, object value)
        {
            return InsertValue(tableName, nameValue, value);
        }

        /// <summary>
        /// Inserts or updates one row in the named table by copying it into a List, applying
        /// UpdateTableList and writing the array back. With save set to false, callers can batch
        /// several changes and save once later. It returns true even when the table name is unknown
        /// or an error was swallowed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool InsertValue(string tableName, string nameValue, object value, bool save = true)
        {
            try
            {
                List<NameValueColumns> tempTable = null;
                if (tableName.Equals(ControllerTables.UserSettingsTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.UserSettingsTable);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.UserSettingsTable = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.WizardToolSelection))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.WizardToolSelection);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.WizardToolSelection = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.ActiveCareInternetTools))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.ActiveCareInternetTools);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.ActiveCareInternetTools = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.ActiveCareWindowsTools))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.ActiveCareWindowsTools);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.ActiveCareWindowsTools = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.JunkFilePatternsTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.JunkFilePatternsTable);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.JunkFilePatternsTable = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.StartupOptimizerKeepOnTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.StartupOptimizerKeepOnTable);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.StartupOptimizerKeepOnTable = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.ExclusionTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.ExclusionTable);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.ExclusionTable = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.InternetExclusionTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.InternetExclusionTable);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.InternetExclusionTable = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.HomePageTable))
                {
                    tempTable = new List<NameValueColumns>(HomePage.Data);
                    UpdateTableList(nameValue, value, tempTable);
                    HomePage.Data = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.RegistrySafetyNet))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.RegistrySafetyNet);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.RegistrySafetyNet = tempTable.ToArray();
                }
                else if (tableName.Equals(ControllerTables.SSExclusionFilePath))
                {
                    List<string> paths = new List<string>(this.UserData.SSExclusionFilePath);
                    this.UserData.SSExclusionFilePath = paths.ToArray();
                }
                else if (tableName.Equals(ControllerTables.SSExclusionFolderPath))
                {
                    List<string> paths = new List<string>(this.UserData.SSExclusionFolderPath);
                    this.UserData.SSExclusionFolderPath = paths.ToArray();
                }
                else if (tableName.Equals(ControllerTables.SSExclusionExtensionTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.SSExclusionExtensionTable);
                    UpdateTableList(nameValue, value, tempTable);
                    this.UserData.SSExclusionExtensionTable = tempTable.ToArray();
                }

                // Home-page changes go to the home page file, and every other table goes to the
                // user data file.
                if ((tempTable != null) && save)
                {
                    if (tableName.Equals(ControllerTables.HomePageTable))
                    {
                        SaveHomePage();
                    }
                    else
                    {
                        SaveUserData();
                    }
                }

            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Returns the Value of the first row whose Name equals nameValue with a case-sensitive
        /// ordinal match. An empty or null table gives "". No match makes First() throw, which is
        /// caught, so that also gives "". A row with a null Name throws during the scan and gives
        /// "" even when a later row matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string SelectNameValue(string nameValue, NameValueColumns[] tableList)
        {
            string retVal = "";
            try
            {
                if ((tableList != null) && (tableList.Length > 0))
                {
                    // First() never returns null here. A missing name is reported through the
                    // catch, not through the null check below.
                    NameValueColumns request = tableList.Where(nv => nv.Name.Equals(nameValue)).First();
                    if (request != null)
                    {
                        retVal = request.Value;
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }

        /// <summary>
        /// Upserts into the given list. The first row with a matching Name gets value.ToString(),
        /// so true becomes "True". Any later duplicates are left as they are. With no match, a new
        /// row is appended. A null value throws before anything changes, so the call does nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateTableList(string nameValue, object value, List<NameValueColumns> tableList)
        {
            try
            {
                NameValueColumns oldItem = null;
                if ((tableList != null) && (tableList.Count > 0))
                {
                    IEnumerable<NameValueColumns> items = tableList.Where(nv => nv.Name.Equals(nameValue));
                    if ((items != null) && (items.Any()))
                    {
                        oldItem = items.First();
                        oldItem.Value = value.ToString();
                    }
                }

                if (oldItem == null)
                {
                    NameValueColumns row = new NameValueColumns() { Name = nameValue, Value = value.ToString() };
                    oldItem = row;
                    tableList.Add(oldItem);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Empties one of three tables, junk file patterns, startup keep-on or extension
        /// exclusions, and saves. Any other name leaves the data alone and still returns true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool ClearTable(string tableName)
        {
            try
            {
                List<NameValueColumns> tempTable = null;

                if (tableName.Equals(ControllerTables.JunkFilePatternsTable))
                {
                    tempTable = new List<NameValueColumns>();
                    this.UserData.JunkFilePatternsTable = tempTable.ToArray();
                }
                if (tableName.Equals(ControllerTables.StartupOptimizerKeepOnTable))
                {
                    tempTable = new List<NameValueColumns>();
                    this.UserData.StartupOptimizerKeepOnTable = tempTable.ToArray();
                }

                if (tableName.Equals(ControllerTables.SSExclusionExtensionTable))
                {
                    tempTable = new List<NameValueColumns>();
                    this.UserData.SSExclusionExtensionTable = tempTable.ToArray();
                }

                if (tempTable != null)
                {
                    SaveUserData();
                }
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// Removes the first row with the given Name from one of the same three tables and saves.
        /// Other table names and missing rows change nothing, and the result is always true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool DeleteValue(string tableName, string nameValue)
        {
            try
            {
                List<NameValueColumns> tempTable = null;

                if (tableName.Equals(ControllerTables.JunkFilePatternsTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.JunkFilePatternsTable);
                    DeleteFromTableList(nameValue, tempTable);
                    this.UserData.JunkFilePatternsTable = tempTable.ToArray();
                }
                if (tableName.Equals(ControllerTables.StartupOptimizerKeepOnTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.StartupOptimizerKeepOnTable);
                    DeleteFromTableList(nameValue, tempTable);
                    this.UserData.StartupOptimizerKeepOnTable = tempTable.ToArray();
                }

                if (tableName.Equals(ControllerTables.SSExclusionExtensionTable))
                {
                    tempTable = new List<NameValueColumns>(this.UserData.SSExclusionExtensionTable);
                    DeleteFromTableList(nameValue, tempTable);
                    this.UserData.SSExclusionExtensionTable = tempTable.ToArray();
                }

                if (tempTable != null)
                {
                    SaveUserData();
                }
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Finds the first matching row and removes it from the list. Duplicates after it stay.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DeleteFromTableList(string nameValue, List<NameValueColumns> tableList)
        {
            try
            {
                NameValueColumns request = null;
                if ((tableList != null) && (tableList.Count > 0))
                {
                    IEnumerable<NameValueColumns> items = tableList.Where(nv => nv.Name.Equals(nameValue));
                    if ((items != null) && (items.Any()))
                    {
                        request = items.First();
                    }
                }

                if (request != null)
                {
                    tableList.Remove(request);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only the home page uses tableList. For history and every other name, the list is ignored
        /// and the current fields are written as they are, so callers must store their changes in
        /// the fields first.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SaveTable(string tableName, List<NameValueColumns> tableList)
        {
            try
            {
                if (tableName.Equals(ControllerTables.HistoryTable))
                {
                    SaveHistory();
                }
                else if (tableName.Equals(ControllerTables.HomePageTable))
                {
                    HomePage.Data = tableList.ToArray();
                    SaveHomePage();
                }
                else
                {
                    SaveUserData();
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Adds one history entry and saves. When the count goes over HistoryLimit, the ten oldest
        /// entries are dropped at a time. With a limit of L, adding entry L+1 leaves L-9 entries.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool InsertHistory(string toolId, string toolName, string itemsCount, string type, string timeStamp, string actionDescr)
        {
            try
            {
                if (string.IsNullOrEmpty(type))
                {
                    // An empty or null type is recorded as the localized Manual text.
                    type = talnenia.Resources.Resources.Resources.Manual;
                }
                // Needs a non-null Data, which PrepareHistory guarantees. With null Data the List
                // constructor throws, the error is swallowed and nothing is recorded.
                List<HistoryColumns> history = new List<HistoryColumns>(this.HistoryTable.Data);
                HistoryColumns entry = new HistoryColumns() { ToolID = toolId, ToolName = toolName, ActionDescr = actionDescr, ItemsCount = itemsCount, Type = type, TimeStamp = timeStamp };
                history.Add(entry);
                // Removing from the front keeps the newest entries, and the loop repeats until the
                // count is back within the limit.
                while (history.Count > ControllerConstants.HistoryLimit)
                {
                    history.RemoveRange(0, 10);
                }
                this.HistoryTable.Data = history.ToArray();

                SaveHistory();
            }
            catch
            {
            }

            // Returns true even when the entry could not be added or saved.
            return true;
        }
    }
}
