using UnityEngine;

namespace PrinoLix
{
    /// <summary>
    /// Cached view of one preference key. It reads the store on the first get and writes only on
    /// change. Being a struct, each copy keeps its own cache.
    /// </summary>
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
                // The first read loads from the store using the current default. Later reads use
                // the cache.
                if (!_hasValue)
                {
                    _value = _getValue(_key, _pDefaultValue);
                    _hasValue = true;
                    return _value;
                }
                return _value;
            }
            set
            {
                // Skips the write when the value equals the cached one. Before any read or write,
                // the write always goes through.
                if (!_hasValue || !_value.Equals(value))
                {
                    _value = value;
                    _hasValue = true;
                    _setValue(_key, value);
                    // Save writes to disk now. Otherwise the write waits for Unity's own save,
                    // such as on quit.
                    if (_saveOnSet)
                    {
                        PlayerPrefs.Save();
                    }
                }
            }
        }

        private ValueT _pDefaultValue => _getDefaultValue();

        public PlayerPrefsValue(string key, DGetValue getValue, DSetValue setValue, ValueT defaultValue, bool saveOnSet = false)
        {
            _key = key;
            _getValue = getValue;
            _setValue = setValue;
            _value = defaultValue;
            _defaultValue = defaultValue;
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
            // The default function runs here and again on each uncached first read and on Delete,
            // so it may return a different value each time.
            _value = getDefaultValue();
            _defaultValue = _value;
            _getDefaultValue = getDefaultValue;
            _hasValue = false;
            _saveOnSet = saveOnSet;
        }

        public void Delete()
        {
            PlayerPrefs.DeleteKey(_key);
            // The next read reloads from the store, which no longer has the key, so it returns the
            // default.
            _value = _pDefaultValue;
            _hasValue = false;
        }
    }
}
