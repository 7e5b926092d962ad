/*
 * Declares the contract for one group of saved values: a presence check, typed getters that each
 * take a fallback, matching typed setters, and removal of one key or all of them.
 */
using System;

namespace PrinoLix.SaveData
{
    /// <summary>
    /// A named set of typed keys kept in a backend. SaveDataFacade, SaveSlotFacade and
    /// SaveDataValue reach a group through this.
    /// </summary>
    public interface ISaveDataGroup
    {
        bool HasKey(string key);

        /// <summary>
        /// Each getter pairs with the setter of the same type; which value comes back for an absent
        /// or differently typed key is left to the backend implementing this.
        /// </summary>
        bool GetBool(string key, bool defaultValue);
        int GetInt(string key, int defaultValue);
        long GetLong(string key, long defaultValue);
        ulong GetULong(string key, ulong defaultValue);
        float GetFloat(string key, float defaultValue);
        double GetDouble(string key, double defaultValue);
        string GetString(string key, string defaultValue);
        DateTime GetDateTime(string key, DateTime defaultValue);

        void SetBool(string key, bool value);
        void SetInt(string key, int value);
        void SetLong(string key, long value);
        void SetULong(string key, ulong value);
        void SetFloat(string key, float value);
        void SetDouble(string key, double value);
        void SetString(string key, string value);
        void SetDateTime(string key, DateTime value);

        void DeleteAll();
        void DeleteKey(string key);
    }
}
