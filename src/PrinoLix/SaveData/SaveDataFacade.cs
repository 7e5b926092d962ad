/*
 * Routes typed reads, writes and deletes to a save-data group, using the global group whenever no
 * group is passed, and keeps a dictionary of extra groups by ID behind a one-entry lookup cache.
 * Before the first scene loads, InitOnLoad sets a PlayerPrefs default backend, creates the global
 * group and empties the group dictionary; until then the global group and dictionary are null and
 * any call on them throws NullReferenceException. Save and Load walk the global group first and
 * then every registered group, raising events around the walk so other code can write values
 * before saving and read them after loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix.SaveData {
    
    public static class SaveDataFacade {
        const string LOG_TAG = "[SaveDataFacade] ";
        public const string DEFAULT_GROUP_ID = "SDF_Global";
        static SaveDataGroup _globalData = null;
        static Dictionary<string, SaveDataGroup> _extGroups = null;
        /// <summary>
        /// Together with _cachedGroup, remembers the last ID found in _extGroups so repeated
        /// lookups of the same group skip the dictionary; both are cleared whenever a group is
        /// deleted or the dictionary is rebuilt.
        /// </summary>
        static string _cachedGroupID = null;
        static SaveDataGroup _cachedGroup = null;

        public static ISaveDataBackend _pDefaultBackend { get; private set; } = null;

        public static event Action _pOnSave;
        public static event Action _pOnLoaded;

        public static MirevexDebugMenu _pDebugMenu { get; private set; } = null;

        static SaveDataFacade() {}

        #region Backend
        public static void SetDefaultBackend(ISaveDataBackend backend) {
            _pDefaultBackend = backend;
        }
        
        /// <summary>
        /// Only the global group gets this backend; groups from CreateSaveDataGroup keep the
        /// backend chosen when they were made.
        /// </summary>
        public static void SetBackend(ISaveDataBackend backend) {
            _globalData._pNonDefaultBackend = backend;
        }
        #endregion
        
        #region Deal with data
        /// <summary>
        /// Every accessor below uses the same rule: a null group means the global group, so callers
        /// can omit the argument for shared settings.
        /// </summary>
        public static bool HasKey(string key, ISaveDataGroup group = null) {
            return (group ?? _globalData).HasKey(key);
        }
        
        public static bool GetBool(string key, bool defaultValue, ISaveDataGroup group = null) {
            return (group ?? _globalData).GetBool(key, defaultValue);
        }
        
        public static int GetInt(string key, int defaultValue, ISaveDataGroup group = null) {
            return (group ?? _globalData).GetInt(key, defaultValue);
        }
        
        public static long GetLong(string key, long defaultValue, ISaveDataGroup group = null) {
            return (group ?? _globalData).GetLong(key, defaultValue);
        }
        
        public static ulong GetULong(string key, ulong defaultValue, ISaveDataGroup group = null) {
            return (group ?? _globalData).GetULong(key, defaultValue);
        }
        
        public static float GetFloat(string key, float defaultValue, ISaveDataGroup group = null) {
            return (group ?? _globalData).GetFloat(key, defaultValue);
        }
        
        public static double GetDouble(string key, double defaultValue, ISaveDataGroup group = null) {
            return (group ?? _globalData).GetDouble(key, defaultValue);
        }
        
        public static string GetString(string key, string defaultValue, ISaveDataGroup group = null) {
            return (group ?? _globalData).GetString(key, defaultValue);
        }
        
        public static DateTime GetDateTime(string key, DateTime defaultValue, ISaveDataGroup group = null) {
            return (group ?? _globalData).GetDateTime(key, defaultValue);
        }

        public static void SetBool(string key, bool value, ISaveDataGroup group = null) {
            (group ?? _globalData).SetBool(key, value);
        }
        
        public static void SetInt(string key, int value, ISaveDataGroup group = null) {
            (group ?? _globalData).SetInt(key, value);
        }
        
        public static void SetLong(string key, long value, ISaveDataGroup group = null) {
            (group ?? _globalData).SetLong(key, value);
        }
        
        public static void SetULong(string key, ulong value, ISaveDataGroup group = null) {
            (group ?? _globalData).SetULong(key, value);
        }
        
        public static void SetFloat(string key, float value, ISaveDataGroup group = null) {
            (group ?? _globalData).SetFloat(key, value);
        }
        
        public static void SetDouble(string key, double value, ISaveDataGroup group = null) {
            (group ?? _globalData).SetDouble(key, value);
        }
        
        public static void SetString(string key, string value, ISaveDataGroup group = null) {
            (group ?? _globalData).SetString(key, value);
        }
        
        public static void SetDateTime(string key, DateTime value, ISaveDataGroup group = null) {
            (group ?? _globalData).SetDateTime(key, value);
        }
        
        public static void DeleteAll(ISaveDataGroup group = null) {
            (group ?? _globalData).DeleteAll();
        }
        
        public static void DeleteKey(string key, ISaveDataGroup group = null) {
            (group ?? _globalData).DeleteKey(key);
        }
        
        /// <summary>
        /// Listeners of _pOnSave write their values first; then every group and its backend are saved.
        /// </summary>
        public static void Save() {
            // Listeners run before any group is saved, so values they set in any group are written
            // in this same call.
            _pOnSave?.Invoke();
            _globalData.Save();
            foreach (SaveDataGroup group in _extGroups.Values)
                group.Save();
        }
        
        public static void Load() {
            _globalData.Load();
            foreach (SaveDataGroup group in _extGroups.Values)
                group.Load();
            // Raised only after the global group and every registered group have loaded, so
            // listeners see loaded values.
            _pOnLoaded?.Invoke();
        }
        #endregion

        #region External Group Methods
        /// <summary>
        /// Only groups created or found since the start; a group saved by an earlier run comes back
        /// through FindOrCreateSaveDataGroup.
        /// </summary>
        public static ISaveDataGroup FindSaveDataGroup(string groupID) {
            return FindExternalGroup(groupID);
        }

        /// <summary>
        /// The group shares the backend with the others, so its values are kept under prefixed keys.
        /// </summary>
        public static ISaveDataGroup CreateSaveDataGroup(string groupID, ISaveDataBackend nonDefaultBackend = null) {
            SaveDataGroup group = new SaveDataGroup(groupID, true, nonDefaultBackend);
            // The indexer replaces any group already registered under this ID rather than
            // throwing.
            _extGroups[groupID] = group;
            return group;
        }

        public static void DeleteSaveDataGroup(string groupID) {
            // Going through FindOrCreate means an ID not registered in this run still gets a
            // group, so its stored keys are cleared too.
            SaveDataGroup group = (SaveDataGroup) FindOrCreateSaveDataGroup(groupID);
            group.DeleteAll();
            // The group is flagged deleted so any reference a caller still holds can tell it was
            // removed.
            group._pIsDeleted = true;
            _extGroups.Remove(groupID);
            // Clearing the cache keeps FindExternalGroup from handing back the removed group.
            _cachedGroupID = null;
            _cachedGroup = null;
        }

        public static ISaveDataGroup FindOrCreateSaveDataGroup(string groupID, ISaveDataBackend nonDefaultBackend = null) {
            // When the group already exists, it is returned as is and nonDefaultBackend is
            // ignored.
            return FindSaveDataGroup(groupID) ?? CreateSaveDataGroup(groupID, nonDefaultBackend);
        }
        #endregion

        #region Init
        static void InitDefaultBackend() {
            SetDefaultBackend(new SaveDataBackend_PlayerPrefs());
        }

        static void InitGlobalData() {
            _globalData = new SaveDataGroup(DEFAULT_GROUP_ID);
        }

        static void InitExternalGroups() {
            _extGroups = new Dictionary<string, SaveDataGroup>();
            _cachedGroupID = null;
            _cachedGroup = null;
        }

        /// <summary>
        /// Runs after assemblies load and before the first scene's Awake, so scripts can use the
        /// facade from their own startup code.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void InitOnLoad() {
            InitDefaultBackend();
            InitGlobalData();
            // Also resets the lookup cache, so the cache never points at a group outside the new
            // dictionary.
            InitExternalGroups();
        }
        #endregion
        
        #region Private Helper Methods
        /// <summary>
        /// For example, a lookup of "A" fills the cache and a second lookup of "A" returns it
        /// without touching the dictionary; a lookup of an unknown ID leaves the cache as it was
        /// and returns null from the failed TryGetValue. A null ID matches the cache while it is
        /// empty and yields null without a dictionary lookup.
        /// </summary>
        static SaveDataGroup FindExternalGroup(string groupID) {
            if (groupID == _cachedGroupID)
                return _cachedGroup;
            if (_extGroups.TryGetValue(groupID, out SaveDataGroup group)) {
                _cachedGroupID = groupID;
                _cachedGroup = group;
            }
            return group;
        }
        #endregion
    }
}
