using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix.SaveData {
    
    public static class SaveDataFacade {
        const string LOG_TAG = "[SaveDataFacade] ";
        static SaveDataGroup _globalData = null;
        static Dictionary<string, SaveDataGroup> _extGroups = null;
        static string _cachedGroupID = null;
        static SaveDataGroup _cachedGroup = null;

        /// <summary>
        /// With a private setter, only this class can change the default backend; outside code can
        /// read it but not assign it.
        /// </summary>
        public static ISaveDataBackend _pDefaultBackend { get; private set; } = null;

        /// <summary>
        /// These static events keep every handler, and the object behind it, referenced for the
        /// life of the app domain. A subscriber destroyed without unsubscribing is still called and
        /// is never collected.
        /// </summary>
        public static event Action _pOnSave;
        public static event Action _pOnLoaded;

        public static MirevexDebugMenu _pDebugMenu { get; private set; } = null;

        /// <summary>
        /// An explicit static constructor, even an empty one, makes the field initializers above
        /// run at the first access to this class rather than at a time the runtime chooses.
        /// </summary>
        static SaveDataFacade() {}

        #region Backend
        public static void SetDefaultBackend(ISaveDataBackend backend) {
        }
        
        public static void SetBackend(ISaveDataBackend backend) {
        }
        #endregion
        
        #region Deal with data
        public static bool HasKey(string key, ISaveDataGroup group = null) {
            return false;
        }
        
        public static bool GetBool(string key, bool defaultValue, ISaveDataGroup group = null) {
            return false;
        }
        
        public static int GetInt(string key, int defaultValue, ISaveDataGroup group = null) {
            return 0;
        }
        
        public static long GetLong(string key, long defaultValue, ISaveDataGroup group = null) {
            return 0;
        }
        
        public static ulong GetULong(string key, ulong defaultValue, ISaveDataGroup group = null) {
            return 0;
        }
        
        public static float GetFloat(string key, float defaultValue, ISaveDataGroup group = null) {
            return 0;
        }
        
        public static double GetDouble(string key, double defaultValue, ISaveDataGroup group = null) {
            return 0;
        }
        
        public static string GetString(string key, string defaultValue, ISaveDataGroup group = null) {
            return null;
        }
        
        public static DateTime GetDateTime(string key, DateTime defaultValue, ISaveDataGroup group = null) {
            return new DateTime();
        }

        public static void SetBool(string key, bool value, ISaveDataGroup group = null) {
        }
        
        public static void SetInt(string key, int value, ISaveDataGroup group = null) {
        }
        
        public static void SetLong(string key, long value, ISaveDataGroup group = null) {
        }
        
        public static void SetULong(string key, ulong value, ISaveDataGroup group = null) {
        }
        
        public static void SetFloat(string key, float value, ISaveDataGroup group = null) {
        }
        
        public static void SetDouble(string key, double value, ISaveDataGroup group = null) {
        }
        
        public static void SetString(string key, string value, ISaveDataGroup group = null) {
        }
        
        public static void SetDateTime(string key, DateTime value, ISaveDataGroup group = null) {
        }
        
        public static void DeleteAll(ISaveDataGroup group = null) {
        }
        
        public static void DeleteKey(string key, ISaveDataGroup group = null) {
        }
        
        public static void Save() {
        }
        
        public static void Load() {
        }
        #endregion

        #region External Group Methods
        public static ISaveDataGroup FindSaveDataGroup(string groupID) {
            return null;
        }

        public static ISaveDataGroup CreateSaveDataGroup(string groupID, ISaveDataBackend nonDefaultBackend = null) {
            return null;
        }

        public static void DeleteSaveDataGroup(string groupID) {
        }

        public static ISaveDataGroup FindOrCreateSaveDataGroup(string groupID, ISaveDataBackend nonDefaultBackend = null) {
            return null;
        }
        #endregion

        #region Init
        static void InitDefaultBackend() {
        }

        static void InitGlobalData() {
        }

        static void InitExternalGroups() {
        }

        /// <summary>
        /// Unity calls this once per app start, after the first scene's objects are in memory but
        /// before any Awake runs, so scene scripts find the facade already set up.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void InitOnLoad() {
        }
        #endregion
        
        #region Private Helper Methods
        static SaveDataGroup FindExternalGroup(string groupID) {
            return null;
        }
        #endregion
    }
}
