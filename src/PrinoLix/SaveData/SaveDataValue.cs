using System;
using System.Runtime.InteropServices;

namespace PrinoLix.SaveData
{

    /// <summary>
    /// Being a struct, every copy carries its own _value and flags, so a change made through one
    /// copy is not seen by another.
    /// </summary>
    public struct SaveDataValue<ValueT>
    {
        /// <summary>
        /// A delegate defined explicitly for this class.
        /// </summary>
        /// <param name="key">Key to retrieve data with</param>
        /// <param name="defaultValue">Default value to return if data indicated by key is not present</param>
        /// /// <param name="group">Group containing the data</param>
        public delegate ValueT DGetValue( string key, ValueT defaultValue, ISaveDataGroup group );

        /// <summary>
        /// A delegate defined explicitly for this class.
        /// Delegate used to store data being managed by this class.
        /// </summary>
        /// <param name="key">Key to check if data with such key is available</param>
        /// <param name="value">Value to store under key</param>
        /// /// <param name="group">Group containing the data</param>
        public delegate void DSetValue( string key, ValueT value, ISaveDataGroup group );

        /// <summary>
        /// A delegate defined explicitly for this class.
        /// </summary>
        public delegate ValueT DGetDefaultValue();


        private const string LOG_TAG = "[SaveDataValue] ";

        private ISaveDataGroup  _group;
        private ValueT          _value;
        private ValueT          _defaultValue;
        private string          _key;
        private DGetValue       _getValue;
        private DSetValue       _setValue;
        private DGetDefaultValue _getDefaultValue;
        private bool            _hasValue;
        private bool            _saveOnSet;


        /// <summary>
        /// Get or set the value maintained by this class instance.
        /// </summary>
        public ValueT _pValue
        {
            get
            {
                return _value;
            }
            set
            {
                // The new value is stored before CheckSaveOnSet runs, so any save it triggers sees
                // the new value, not the old one.
                _value = value;

                CheckSaveOnSet();
            }
        }

        private ValueT _pDefaultValue
        {
            get
            {
                // When a default factory is given, it is called again on every read and overwrites
                // the cached default. Without one, the value passed to the constructor is
                // returned.
                if ( _getDefaultValue != null )
                {
                    _defaultValue = _getDefaultValue();
                }
                return _defaultValue;
            }
        }

        /// <summary>
        /// Every constructor starts with _hasValue false and _value at default(ValueT). Nothing is
        /// read from storage here.
        /// </summary>
        public SaveDataValue(string key, DGetValue getValue, DSetValue setValue, ValueT defaultValue, [Optional] ISaveDataGroup group, bool saveOnSet = false )
        {
            _group = group;
            _value = default( ValueT );
            _defaultValue = defaultValue;
            _key = key;
            _getValue = getValue;
            _setValue = setValue;
            _getDefaultValue = null;
            _hasValue = false;

            _saveOnSet = saveOnSet;
        }

        public SaveDataValue( string key, DGetValue getValue, DSetValue setValue, ValueT defaultValue, string groupID, bool saveOnSet = false )
        {
            _group = null;
            _value = default( ValueT );
            _defaultValue = defaultValue;
            _key = key;
            _getValue = getValue;
            _setValue = setValue;
            _getDefaultValue = null;
            _hasValue = false;

            _saveOnSet = saveOnSet;
        }

        /// <summary>
        /// The fixed default stays at default(ValueT) until the factory is first called through
        /// _pDefaultValue.
        /// </summary>
        public SaveDataValue( string key, DGetValue getValue, DSetValue setValue, DGetDefaultValue getDefaultValue, [Optional] ISaveDataGroup group, bool saveOnSet = false )
        {
            _group = group;
            _value = default( ValueT );
            _defaultValue = default( ValueT );
            _key = key;
            _getValue = getValue;
            _setValue = setValue;
            _getDefaultValue = getDefaultValue;
            _hasValue = false;

            _saveOnSet = saveOnSet;
        }

        public SaveDataValue( string key, DGetValue getValue, DSetValue setValue, DGetDefaultValue getDefaultValue, string groupID, bool saveOnSet = false )
        {
            _group = null;
            _value = default( ValueT );
            _defaultValue = default( ValueT );
            _key = key;
            _getValue = getValue;
            _setValue = setValue;
            _getDefaultValue = getDefaultValue;
            _hasValue = false;

            _saveOnSet = saveOnSet;
        }

        /// <summary>
        /// Call this to delete the data stored under given key.
        /// </summary>
        public void Delete()
        {
        }

        private void CheckSaveOnSet()
        {
        }
    }
}
