/*
 * Wraps one PlayerPrefs key in a struct that caches its value: the first read loads it through a
 * getter delegate with a default from a default delegate, and a set writes through a setter
 * delegate only when the value changes, calling PlayerPrefs.Save when save-on-set is on.
 * Constructors take custom delegates or the type dispatch in GetTyped and SetTyped. As a struct,
 * each copy keeps its own cache, so reading or setting a copy leaves the original's _hasValue and
 * _value as they were.
 */
using System;
using UnityEngine;

namespace PrinoLix
{
    public struct PlayerPrefsValue<ValueT>
    {
        public delegate ValueT DGetDefaultValue();

        public delegate ValueT DGetValue(string key, ValueT defaultValue);

        public delegate void DSetValue(string key, ValueT value);

        private const string LOG_TAG = "[PlayerPrefsValue] ";

        private ValueT _value;

        private ValueT _defaultValue;

        private string _key;

        private DGetValue _getValue;

        private DSetValue _setValue;

        private DGetDefaultValue _getDefaultValue;

        private bool _hasValue;

        private bool _saveOnSet;

        public ValueT _pValue
        {
            get
            {
                if (!_hasValue)
                {
                    // The default delegate is called on every load, so a custom one can give a
                    // different default each time.
                    _value = _getValue(_key, _pDefaultValue);
                    _hasValue = true;
                    return _value;
                }
                return _value;
            }
            set
            {
                // A value never read or set always writes, even when it equals what is stored;
                // after that, Equals skips writes of an equal value.
                if (!_hasValue || !Equals(_value, value))
                {
                    _value = value;
                    _hasValue = true;
                    _setValue(_key, value);
                    if (_saveOnSet)
                    {
                        PlayerPrefs.Save();
                    }
                }
            }
        }

        /// <summary>
        /// A default-constructed struct holds no delegates, so reading or setting it throws
        /// NullReferenceException; a constructor must be used.
        /// </summary>
        private ValueT _pDefaultValue => _getDefaultValue();

        /// <summary>
        /// A volatile value is written to the store on set but left for Unity's own save; a
        /// non-volatile one is saved to disk at once.
        /// </summary>
        public bool _pIsVolatile
        {
            get { return !_saveOnSet; }
            set { _saveOnSet = !value; }
        }

        /// <summary> True once this copy has read its value from the store or been set. </summary>
        public bool _pIsValueSet => _hasValue;

        /// <summary>
        /// The argument is a copy, so the value this conversion loads is cached in that copy only,
        /// and each conversion of an unread value reads the store again.
        /// </summary>
        public static implicit operator ValueT(PlayerPrefsValue<ValueT> value) => value._pValue;

        public PlayerPrefsValue(string key) : this(key, default(ValueT))
        {
        }

        /// <summary> Reads and writes the key with the PlayerPrefsUtils call that fits the value's type. </summary>
        public PlayerPrefsValue(string key, ValueT defaultValue, bool saveOnSet = false) : this(key, GetTyped, SetTyped, defaultValue, saveOnSet)
        {
        }

        /// <summary> Null-free creation for a type the store can hold; logs an error for any other. </summary>
        public static PlayerPrefsValue<ValueT> TryCreate(string key, ValueT defaultValue)
        {
            // An unsupported type is still created: reads then give the default and sets write
            // nothing.
            if (!IsSupported)
            {
                Debug.LogError(LOG_TAG + "Type " + typeof(ValueT) + " cannot be kept in PlayerPrefs, key: " + key);
            }
            return new PlayerPrefsValue<ValueT>(key, defaultValue);
        }

        private static bool IsSupported => Array.IndexOf(new[] { typeof(bool), typeof(int), typeof(float), typeof(string), typeof(long), typeof(ulong), typeof(double), typeof(decimal), typeof(DateTime) }, typeof(ValueT)) >= 0;

        private static ValueT GetTyped(string key, ValueT defaultValue)
        {
            // Dispatch goes by the runtime type of the boxed default; string is tested by typeof
            // because a null string default matches no pattern, and any other type returns the
            // default unchanged.
            object d = defaultValue;
            object value;
            if (d is bool b) value = PlayerPrefsUtils.GetBool(key, b);
            else if (d is int i) value = PlayerPrefs.GetInt(key, i);
            else if (d is float f) value = PlayerPrefs.GetFloat(key, f);
            else if (d is long l) value = PlayerPrefsUtils.GetLong(key, l);
            else if (d is ulong u) value = PlayerPrefsUtils.GetULong(key, u);
            else if (d is double db) value = PlayerPrefsUtils.GetDouble(key, db);
            else if (d is decimal dc) value = PlayerPrefsUtils.GetDecimal(key, dc);
            else if (d is DateTime dt) value = PlayerPrefsUtils.GetDateTime(key, dt);
            else if (typeof(ValueT) == typeof(string)) value = PlayerPrefs.GetString(key, (string)d);
            else value = d;
            return (ValueT)value;
        }

        private static void SetTyped(string key, ValueT value)
        {
            object v = value;
            // A null string likewise matches no pattern and is caught by the typeof test;
            // unsupported types write nothing and raise no error.
            if (v is bool b) PlayerPrefsUtils.SetBool(key, b);
            else if (v is int i) PlayerPrefs.SetInt(key, i);
            else if (v is float f) PlayerPrefs.SetFloat(key, f);
            else if (v is long l) PlayerPrefsUtils.SetLong(key, l);
            else if (v is ulong u) PlayerPrefsUtils.SetULong(key, u);
            else if (v is double db) PlayerPrefsUtils.SetDouble(key, db);
            else if (v is decimal dc) PlayerPrefsUtils.SetDecimal(key, dc);
            else if (v is DateTime dt) PlayerPrefsUtils.SetDateTime(key, dt);
            else if (typeof(ValueT) == typeof(string)) PlayerPrefs.SetString(key, (string)v);
        }

        public PlayerPrefsValue(string key, DGetValue getValue, DSetValue setValue, ValueT defaultValue, bool saveOnSet = false)
        {
            _key = key;
            _getValue = getValue;
            _setValue = setValue;
            _value = defaultValue;
            _defaultValue = defaultValue;
            // The lambda captures defaultValue, so each load returns that same value.
            _getDefaultValue = delegate
            {
                return defaultValue;
            };
            _hasValue = false;
            _saveOnSet = saveOnSet;
        }

        public PlayerPrefsValue(string key, DGetValue getValue, DSetValue setValue, DGetDefaultValue getDefaultValue, bool saveOnSet = false)
        {
            _key = key;
            _getValue = getValue;
            _setValue = setValue;
            // The default delegate runs here once to seed _value, and again on each load and
            // Delete.
            _value = getDefaultValue();
            _defaultValue = _value;
            _getDefaultValue = getDefaultValue;
            _hasValue = false;
            _saveOnSet = saveOnSet;
        }

        public void Delete()
        {
            // No PlayerPrefs.Save follows, whatever save-on-set says, and the next read loads the
            // key through the getter again.
            PlayerPrefs.DeleteKey(_key);
            _value = _pDefaultValue;
            _hasValue = false;
        }
    }
}
