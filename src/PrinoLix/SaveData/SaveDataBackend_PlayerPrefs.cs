using System;
using System.Text;
using UnityEngine;

namespace PrinoLix.SaveData
{
    // An implementation of ISaveDataBackend that uses UnityEngine.PlayerPrefs to save and load persistent data.
    public class SaveDataBackend_PlayerPrefs : ISaveDataBackend
    {
        private const string LOG_TAG = "[SaveDataBackend_PlayerPrefs] ";

        /// <summary>
        /// PlayerPrefs has no storage directory of its own to expose.
        /// </summary>
        string ISaveDataBackend._pStorageDirectory
        {
            get { return null; }
        }

        void ISaveDataBackend.ClearValue(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        bool ISaveDataBackend.HasValue(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        void ISaveDataBackend.SaveToFile()
        {
            // Writes pending PlayerPrefs changes to persistent storage.
            PlayerPrefs.Save();
        }

        void ISaveDataBackend.SetValue(string key, bool value)
        {
            // Stored as 1 or 0. Reading treats any nonzero int as true.
            PlayerPrefs.SetInt(key, value ? 1 : 0);
        }

        /// <summary>
        /// Stored as a string. Reading the key with the int or float getter does not return this
        /// number.
        /// </summary>
        void ISaveDataBackend.SetValue(string key, double value)
        {
            // The bit pattern is saved as hex so that the exact same double can be reconstructed when it is fetched.
            ((ISaveDataBackend)this).SetValue(key, string.Format("{0:x}", BitConverter.DoubleToInt64Bits(value)));
        }

        void ISaveDataBackend.SetValue(string key, float value)
        {
            // Stored natively, unlike double, which goes through hex text.
            PlayerPrefs.SetFloat(key, value);
        }

        void ISaveDataBackend.SetValue(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }

        /// <summary>
        /// Negative values round-trip through two's complement: -1 becomes "ffffffffffffffff", and
        /// Convert.ToInt64 with base 16 reads it back as -1.
        /// </summary>
        void ISaveDataBackend.SetValue(string key, long value)
        {
            // Saved as 16 hex digits with leading zeros so that the full 64-bit range is restored exactly with Convert.ToInt64.
            ((ISaveDataBackend)this).SetValue(key, string.Format("{0:x16}", value));
        }

        void ISaveDataBackend.SetValue(string key, ulong value)
        {
            // same logic as written on long data types.
            ((ISaveDataBackend)this).SetValue(key, string.Format("{0:x16}", value));
        }

        void ISaveDataBackend.SetValue(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        bool ISaveDataBackend.GetValue(string key, bool defaultValue)
        {
            // The default is mapped to 1 or 0 so that a missing key returns the given bool.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        double ISaveDataBackend.GetValue(string key, double defaultValue)
        {
            // A missing key yields text that fails to parse, which falls through to defaultValue.
            string str = PlayerPrefs.GetString(key);
            try
            {
                return BitConverter.Int64BitsToDouble(Int64.Parse(str, System.Globalization.NumberStyles.HexNumber));
            }
            catch (Exception e)
            {
                // catch only expected exceptions because it uses the exception for flow control; assign a default value instead
                if (e is ArgumentNullException || e is FormatException || e is OverflowException)
                {
                    return defaultValue;
                }

                throw;
            }
        }

        float ISaveDataBackend.GetValue(string key, float defaultValue)
        {
            return PlayerPrefs.GetFloat(key, defaultValue);
        }

        int ISaveDataBackend.GetValue(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }

        long ISaveDataBackend.GetValue(string key, long defaultValue)
        {
            var val = PlayerPrefs.GetString(key);
            // A missing or empty value gives the default. Non-hex text throws, unlike the double
            // getter.
            return !String.IsNullOrEmpty(val) ? Convert.ToInt64(val, 16) : defaultValue;
        }

        ulong ISaveDataBackend.GetValue(string key, ulong defaultValue)
        {
            var val = PlayerPrefs.GetString(key);
            // ulong.MaxValue is stored as "ffffffffffffffff" and restored exactly.
            return !String.IsNullOrEmpty(val) ? Convert.ToUInt64(val, 16) : defaultValue;
        }

        string ISaveDataBackend.GetValue(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }
    }
}
