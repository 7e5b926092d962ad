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
                // The first read loads from the group with the current default.
                if( !_hasValue )
                {
                    _value = _getValue( _key, _pDefaultValue, _group );
                    _hasValue = true;
                }
                return _value;
            }
            set
            {
                // The new value is stored before CheckSaveOnSet runs, so any save it triggers sees
                // the new value, not the old one.
                _value = value;
                _hasValue = true;

                CheckSaveOnSet();
            }
        }

        /// <summary>
        /// The same value under the name SafeTimer uses.
        /// </summary>
        public ValueT value
        {
            get { return _pValue; }
            set { _pValue = value; }
        }

        /// <summary>
        /// True once the value was read from the group or set.
        /// </summary>
        public bool _pIsLoaded => _hasValue;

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
        /// Reads and writes the key in the group with the SaveDataFacade call that fits the value's type.
        /// </summary>
        public SaveDataValue( string groupID, string key, ValueT defaultValue ) : this( key, GetTyped, SetTyped, defaultValue, groupID )
        {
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
            _group = SaveDataFacade.FindOrCreateSaveDataGroup( groupID );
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
            _group = SaveDataFacade.FindOrCreateSaveDataGroup( groupID );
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
            SaveDataFacade.DeleteKey( _key, _group );
            _hasValue = false;
        }

        /// <summary>
        /// Writes the value into its group.
        /// </summary>
        public void Save()
        {
            _setValue( _key, _pValue, _group );
        }

        /// <summary>
        /// Writes the value into its group and the backend to its file, without raising
        /// SaveDataFacade._pOnSave.
        /// </summary>
        public void SaveToDisk()
        {
            Save();
            SaveDataFacade._pDefaultBackend.SaveToFile();
        }

        private void CheckSaveOnSet()
        {
            _setValue( _key, _value, _group );

            if( _saveOnSet )
                SaveDataFacade.Save();
        }

        private static ValueT GetTyped( string key, ValueT defaultValue, ISaveDataGroup group )
        {
            object d = defaultValue;
            object value;
            if( d is bool b ) value = SaveDataFacade.GetBool( key, b, group );
            else if( d is int i ) value = SaveDataFacade.GetInt( key, i, group );
            else if( d is long l ) value = SaveDataFacade.GetLong( key, l, group );
            else if( d is ulong u ) value = SaveDataFacade.GetULong( key, u, group );
            else if( d is float f ) value = SaveDataFacade.GetFloat( key, f, group );
            else if( d is double db ) value = SaveDataFacade.GetDouble( key, db, group );
            else if( d is DateTime dt ) value = SaveDataFacade.GetDateTime( key, dt, group );
            else value = SaveDataFacade.GetString( key, (string) d, group );
            return (ValueT) value;
        }

        private static void SetTyped( string key, ValueT value, ISaveDataGroup group )
        {
            object v = value;
            if( v is bool b ) SaveDataFacade.SetBool( key, b, group );
            else if( v is int i ) SaveDataFacade.SetInt( key, i, group );
            else if( v is long l ) SaveDataFacade.SetLong( key, l, group );
            else if( v is ulong u ) SaveDataFacade.SetULong( key, u, group );
            else if( v is float f ) SaveDataFacade.SetFloat( key, f, group );
            else if( v is double db ) SaveDataFacade.SetDouble( key, db, group );
            else if( v is DateTime dt ) SaveDataFacade.SetDateTime( key, dt, group );
            else SaveDataFacade.SetString( key, (string) v, group );
        }
    }
}
