/*
 * Extends PlayerPrefs to bool, long, ulong, double, decimal and DateTime: bools go in as ints 1 or
 * 0, the rest as ToString text that GetStringAsValue parses back with the given TryParse,
 * returning the default when the key is missing, empty or unparsable.
 */
using System;
using UnityEngine;

namespace PrinoLix
{
    public static class PlayerPrefsUtils
    {
        /// <summary>
        /// Its shape matches the framework TryParse methods, so method groups such as long.TryParse
        /// convert to it directly.
        /// </summary>
        public delegate bool TryParseValue<ValueT>(string str, out ValueT valueOut);

        public static bool GetBool(string saveKey, bool defaultValue)
        {
            // Any nonzero int reads as true, so a stored 2 gives true.
            return PlayerPrefs.GetInt(saveKey, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string saveKey, bool value)
        {
            PlayerPrefs.SetInt(saveKey, value ? 1 : 0);
        }

        public static ValueT GetStringAsValue<ValueT>(string saveKey, ValueT defaultValue, TryParseValue<ValueT> tryParseFunc)
        {
            string savedStr = PlayerPrefs.GetString(saveKey, string.Empty);
            // An empty stored string counts as missing, since an absent key also comes back empty.
            if (!string.IsNullOrEmpty(savedStr) && tryParseFunc(savedStr, out ValueT valueOut))
            {
                return valueOut;
            }
            return defaultValue;
        }

        public static void SetValueAsString<ValueT>(string saveKey, ValueT value)
        {
            // Text is written and parsed with the current culture, so a double written under a
            // comma-decimal culture may not read back the same under a period-decimal one.
            PlayerPrefs.SetString(saveKey, value.ToString());
        }

        public static long GetLong(string saveKey, long defaultValue)
        {
            return GetStringAsValue<long>(saveKey, defaultValue, long.TryParse);
        }

        public static void SetLong(string saveKey, long value)
        {
            SetValueAsString(saveKey, value);
        }

        public static ulong GetULong(string saveKey, ulong defaultValue)
        {
            return GetStringAsValue<ulong>(saveKey, defaultValue, ulong.TryParse);
        }

        public static void SetULong(string saveKey, ulong value)
        {
            SetValueAsString(saveKey, value);
        }

        public static double GetDouble(string saveKey, double defaultValue)
        {
            return GetStringAsValue<double>(saveKey, defaultValue, double.TryParse);
        }

        public static void SetDouble(string saveKey, double value)
        {
            SetValueAsString(saveKey, value);
        }

        public static decimal GetDecimal(string saveKey, decimal defaultValue)
        {
            return GetStringAsValue<decimal>(saveKey, defaultValue, decimal.TryParse);
        }

        public static void SetDecimal(string saveKey, decimal value)
        {
            SetValueAsString(saveKey, value);
        }

        public static DateTime GetDateTime(string key, DateTime defaultValue)
        {
            return GetStringAsValue<DateTime>(key, defaultValue, DateTime.TryParse);
        }

        public static void SetDateTime(string key, DateTime value)
        {
            SetValueAsString(key, value);
        }

        public static void SetDate(string key, DateTime value)
        {
            // Only the date part is kept; GetDateTime reads it back as midnight of that day.
            SetValueAsString(key, value.ToShortDateString());
        }
    }
}
