/*
 * Stores typed values under string keys for one named group, keeping each value as text in an
 * ISaveDataBackend and recording per key its backend key and value type in a list and a dictionary
 * that must stay in step. Setters go through EnsureKeyData, which reuses or creates the KeyData
 * (with a time-stamped backend key when _isPrefixKeys is set), and then SetValue writes the text;
 * getters go through FindKeyData and GetValue and parse the text, accepting a few compatible
 * stored types. Adding or removing keys through AddKeyData and the RemoveKeyData family calls
 * SaveKeyList, unless a BeginKeyListChange/EndKeyListChange batch is open, in which case one save
 * happens at its end. The collections are built lazily through InitKeyData, which calls Load. The
 * key set can be written as a text list of "key:type:value" entries or in a binary form headed by
 * a save sequence and a time stamp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrinoLix.SaveData
{
    public partial class SaveDataGroup : ISaveDataGroup
    {
        /// <summary>
        /// Static rather than built from the group id, so that the static DeserializeEntry can log
        /// with it.
        /// </summary>
        private const string S_LOG_TAG = "[SaveDataGroup] ";

        private const string KEY_LIST_KEY = "SDGKLK";
        /// <summary>
        /// ValidateKey reports keys that contain this character or KEY_LIST_TYPE_SEPARATOR, and
        /// does so in editor builds only.
        /// </summary>
        private const char KEY_LIST_KEY_SEPARATOR = ';';
        /// <summary>
        /// Splits a key-list entry such as "coins:I:42". DeserializeEntry looks only for the first
        /// one, so a value may contain ':' but a key must not.
        /// </summary>
        private const char KEY_LIST_TYPE_SEPARATOR = ':';

        /// <summary>
        /// _key is the caller's key and the dictionary key. _fullKey is the name the value is
        /// stored under in the backend; it equals _key unless prefixing is on.
        /// </summary>
        private class KeyData
        {
            public string _key;
            public string _fullKey;
            public EValueType _valueType = EValueType.UNKNOWN;
        }

        /// <summary>
        /// Serialize writes these numbers as ushort and Deserialize casts them back. UNKNOWN has no
        /// entry in s_valueTypeData. NULL has one, but GetValue and SetValue reject it, so a
        /// NULL-typed key carries no value text.
        /// </summary>
        private enum EValueType
        {
            UNKNOWN = -1,
            NULL = 0,
            INT = 1,
            FLOAT = 2,
            STRING = 3,
            BOOL = 4,
            LONG = 5,
            ULONG = 6,
            DOUBLE = 7,
            DATE_TIME = 8
        }

        private class ValueTypeData
        {
            public EValueType _valueType;
            public string _serializedTypeId;
        }
        /// <summary>
        /// Maps each storable type to the one-letter id written between the separators of a
        /// key-list entry, for example INT to "I" in "coins:I:42". Both GetValueTypeData overloads
        /// scan this list linearly and return the first match, so the ids must stay unique.
        /// </summary>
        private static List<ValueTypeData> s_valueTypeData = new List<ValueTypeData>()
        {
            new ValueTypeData() { _valueType = EValueType.NULL, _serializedTypeId = "N" },
            new ValueTypeData() { _valueType = EValueType.INT, _serializedTypeId = "I" },
            new ValueTypeData() { _valueType = EValueType.FLOAT, _serializedTypeId = "F" },
            new ValueTypeData() { _valueType = EValueType.STRING, _serializedTypeId = "S" },
            new ValueTypeData() { _valueType = EValueType.BOOL, _serializedTypeId = "B" },
            new ValueTypeData() { _valueType = EValueType.LONG, _serializedTypeId = "L" },
            new ValueTypeData() { _valueType = EValueType.ULONG, _serializedTypeId = "U" },
            new ValueTypeData() { _valueType = EValueType.DOUBLE, _serializedTypeId = "D" },
            new ValueTypeData() { _valueType = EValueType.DATE_TIME, _serializedTypeId = "T" }
        };

        /// <summary>
        /// Static and shared by every group. SerializeKeyList and DeserializeKeyList clear it
        /// first, and ValidateKeyList reads what DeserializeKeyList left in it, so its contents
        /// hold only until the next such call from any instance.
        /// </summary>
        private static SimpleDataSerializer s_keyListSerializer = new SimpleDataSerializer()
        {
            _pairSeparator = '\n',
            _keyValueSeparator = '\t',
            _maxLabelsPerPair = 1,
        };

        /// <summary>
        /// Rebuilt on every use, so it always shows the current group id.
        /// </summary>
        private string LOG_TAG => S_LOG_TAG + _pGroupId + ": ";

        private string _groupId;
        /// <summary>
        /// A null _groupId falls back to the facade's default id.
        /// </summary>
        public string _pGroupId => _groupId ?? SaveDataFacade.DEFAULT_GROUP_ID;

        private bool _isPrefixKeys;

        /// <summary>
        /// When this is true, assigning _pNonDefaultBackend calls Load before it switches backends.
        /// </summary>
        public bool _pIsDeleted { get; set; } = false;

        private ISaveDataBackend _nonDefaultBackend;
        /// <summary>
        /// The setter reloads first if the group is marked deleted, then hands over to
        /// SetNonDefaultBackend. Assigning the instance already in use changes nothing.
        /// </summary>
        public ISaveDataBackend _pNonDefaultBackend
        {
            get => _nonDefaultBackend;
            set
            {
                if( _pIsDeleted )
                    Load();

                SetNonDefaultBackend( value );
            }
        }
        /// <summary>
        /// Resolved on each access. A group without its own backend therefore follows any change of
        /// SaveDataFacade._pDefaultBackend without going through OnBackendChanged.
        /// </summary>
        private ISaveDataBackend _pBackend => _nonDefaultBackend ?? SaveDataFacade._pDefaultBackend;

        /// <summary>
        /// The list and the dictionary below hold the same KeyData objects. List order is the order
        /// in which keys were added, and ValidateKeyList walks that order; the dictionary gives
        /// lookup by _key.
        /// </summary>
        private List<KeyData> _keyDataList;
        private Dictionary<string, KeyData> _keyDataDict;

        /// <summary>
        /// Non-null only between BeginKeyListChange and EndKeyListChange. While it is set, the add
        /// and remove paths skip SaveKeyList, and EndKeyListChange saves once at the end.
        /// </summary>
        private JobCounter _keyListChanges;

        /// <summary>
        /// Built in InitKeyData as a linear scan of _keyDataList by _key. RemoveKeyData uses it to
        /// test list membership separately from the dictionary.
        /// </summary>
        private Predicate<string> _hasKeyPred;
        /// <summary>
        /// Answers from the in-memory dictionary only, after lazy init; the backend is not queried.
        /// </summary>
        public bool HasKey( string key )
        {
            CheckInitKeyData();

            if( String.IsNullOrEmpty( key ) )
            {
                Debug.LogError( LOG_TAG + "HasKey: key is null or empty" );
                return false;
            }

            return _keyDataDict.ContainsKey( key );
        }

        /// <summary>
        /// A key that is not listed returns defaultValue without logging. A BOOL entry is parsed
        /// from the "True"/"False" text that SetBool writes. An INT entry counts as true when
        /// non-zero, so "0" gives false and "7" gives true. Any other stored type, or text that
        /// fails to parse (including null when the backend has no text), is logged and returns
        /// defaultValue.
        /// </summary>
        public bool GetBool(string key, bool defaultValue)
        {
            var kd = FindKeyData(key);

            if( kd == null )
                return defaultValue;
            else
            {
                switch( kd._valueType )
                {
                    case EValueType.BOOL:
                    {
                        var vtd = GetValueTypeData( EValueType.BOOL );
                        Debug.Assert( vtd != null );
                        if( !Boolean.TryParse( GetValue( key, vtd ), out var value ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + GetValue( key, vtd ) );
                            return defaultValue;
                        }

                        return value;
                    }

                    case EValueType.INT:
                    {
                        var vtd = GetValueTypeData( EValueType.INT );
                        Debug.Assert( vtd != null );
                        if( !Int32.TryParse( GetValue( key, vtd ), out var intValue ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + GetValue( key, vtd ) );
                            return defaultValue;
                        }

                        return intValue != 0;
                    }
                }
            }

            Debug.LogError( LOG_TAG + "Key " + key + " not " + EValueType.BOOL + " or " + EValueType.INT + " but " + kd._valueType );
            return defaultValue;
        }

        /// <summary>
        /// Mirrors GetBool: a BOOL entry of "True" gives 1 and "False" gives 0, an INT entry is
        /// parsed as it is, and anything else is logged and returns defaultValue.
        /// </summary>
        public int GetInt(string key, int defaultValue)
        {
            var kd = FindKeyData( key );
            
            if( kd == null )
                return defaultValue;
            else
            {
                switch( kd._valueType )
                {
                    case EValueType.BOOL:
                    {
                        var vtd = GetValueTypeData( EValueType.BOOL );
                        Debug.Assert( vtd != null );
                        bool valueBool;
                        string valueStr;
                        if( !Boolean.TryParse( valueStr = GetValue( key, vtd ), out valueBool ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + valueStr );
                            return defaultValue;
                        }

                        return valueBool ? 1 : 0;
                    }

                    case EValueType.INT:
                    {
                        var vtd = GetValueTypeData( EValueType.INT );
                        Debug.Assert( vtd != null );
                        string value;
                        if( !Int32.TryParse( value = GetValue( key, vtd ), out var result ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + value );
                            return defaultValue;
                        }

                        return result;
                    }
                }
            }

            Debug.LogError( LOG_TAG + "Key " + key + " not " + EValueType.BOOL + " or " + EValueType.INT + " but " + kd._valueType );
            return defaultValue;
        }

        /// <summary>
        /// Also reads keys stored as INT and widens the parsed int. A LONG entry must parse as
        /// Int64, or defaultValue is returned.
        /// </summary>
        public long GetLong(string key, long defaultValue)
        {
            var kd = FindKeyData(key);

            if( kd == null )
                return defaultValue;
            else
            {
                switch( kd._valueType )
                {
                    case EValueType.LONG:
                    {
                        var vtd = GetValueTypeData( EValueType.LONG );
                        Debug.Assert( vtd != null );
                        if( !Int64.TryParse( GetValue( key, vtd ), out var value ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + GetValue( key, vtd ) );
                            return defaultValue;
                        }

                        return value;
                    }

                    case EValueType.INT:
                    {
                        var vtd = GetValueTypeData( EValueType.INT );
                        Debug.Assert( vtd != null );
                        string value;
                        if( !Int32.TryParse( value = GetValue( key, vtd ), out var intValue ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + value );
                            return defaultValue;
                        }

                        return intValue;
                    }
                }
            }

            Debug.LogError( LOG_TAG + "Key " + key + " not " + EValueType.LONG + " or " + EValueType.INT + " but " + kd._valueType );
            return defaultValue;
        }
 
        /// <summary>
        /// Reads ULONG entries, or INT entries converted to ulong with a cast.
        /// </summary>
        public ulong GetULong(string key, ulong defaultValue)
        {
            var kd = FindKeyData(key);

            if( kd == null )
                return defaultValue;
            else
            {
                switch( kd._valueType )
                {
                    case EValueType.ULONG:
                    {
                        var vtd = GetValueTypeData( EValueType.ULONG );
                        Debug.Assert( vtd != null );
                        if( !UInt64.TryParse( GetValue( key, vtd ), out var value ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + GetValue( key, vtd ) );
                            return defaultValue;
                        }

                        return value;
                    }

                    case EValueType.INT:
                    {
                        var vtd = GetValueTypeData( EValueType.INT );
                        Debug.Assert( vtd != null );
                        string value;
                        if( !Int32.TryParse( value = GetValue( key, vtd ), out var intValue ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + value );
                            return defaultValue;
                        }

                        return (ulong) intValue;
                    }
                }
            }

            Debug.LogError( LOG_TAG + "Key " + key + " not " + EValueType.ULONG + " or " + EValueType.INT + " but " + kd._valueType );
            return defaultValue;
        }

        /// <summary>
        /// INT text is parsed directly as a float, so "42" gives 42f. This parse and the ToString
        /// in SetFloat both use the current culture.
        /// </summary>
        public float GetFloat(string key, float defaultValue)
        {
            var kd = FindKeyData( key );
            
            if( kd == null )
                return defaultValue;
            else
            {
                switch( kd._valueType )
                {
                    case EValueType.FLOAT:
                    {
                        var vtd = GetValueTypeData( EValueType.FLOAT );
                        Debug.Assert( vtd != null );
                        string value;
                        if( !Single.TryParse( value = GetValue( key, vtd ), out var result ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + value );
                            return defaultValue;
                        }

                        return result;
                    }

                    case EValueType.INT:
                    {
                        var vtd = GetValueTypeData( EValueType.INT );
                        Debug.Assert( vtd != null );
                        string valueStr;
                        if( !Single.TryParse( valueStr = GetValue( key, vtd ), out var floatValue ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + valueStr );
                            return defaultValue;
                        }

                        return floatValue;
                    }
                }
            }

            Debug.LogError( LOG_TAG + "Key " + key + " not " + EValueType.FLOAT + " or " + EValueType.INT + " but " + kd._valueType );
            return defaultValue;
        }
 
        /// <summary>
        /// INT text is parsed directly as a double. DOUBLE text is parsed in the current culture,
        /// the same culture SetDouble's ToString uses.
        /// </summary>
        public double GetDouble(string key, double defaultValue)
        {
            var kd = FindKeyData(key);
            
            if( kd == null )
                return defaultValue;
            else
            {
                switch( kd._valueType )
                {
                    case EValueType.DOUBLE:
                    {
                        var vtd = GetValueTypeData( EValueType.DOUBLE );
                        Debug.Assert( vtd != null );
                        string value;
                        if( !Double.TryParse( value = GetValue( key, vtd ), out var result ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + value );
                            return defaultValue;
                        }
 
                        return result;
                    }

                    case EValueType.INT:
                    {
                        var vtd = GetValueTypeData( EValueType.INT );
                        Debug.Assert( vtd != null );
                        string valueStr;
                        if( !Double.TryParse( valueStr = GetValue( key, vtd ), out var doubleValue ) )
                        {
                            Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + valueStr );
                            return defaultValue;
                        }

                        return doubleValue;
                    }
                }
            }

            Debug.LogError( LOG_TAG + "Key " + key + " not " + EValueType.DOUBLE + " or " + EValueType.INT + " but " + kd._valueType );
            return defaultValue;
        }
 
        /// <summary>
        /// Only STRING entries are accepted. When the key is listed but the backend holds no text
        /// under its full key, this returns GetValue's null rather than defaultValue.
        /// </summary>
        public string GetString(string key, string defaultValue)
        {
            var kd = FindKeyData(key);

            if( kd == null )
                return defaultValue;
            else if( kd._valueType != EValueType.STRING )
            {
                Debug.LogError( LOG_TAG + "Key " + key + " not " + EValueType.STRING + " but " + kd._valueType );
                return defaultValue;
            }

            var vtd = GetValueTypeData( EValueType.STRING );
            Debug.Assert( vtd != null );
            return GetValue( key, vtd );
        }

        /// <summary>
        /// Parses in the invariant culture to match SetDateTime. If the backend has no text,
        /// TryParse fails, which is logged and returns defaultValue.
        /// </summary>
        public DateTime GetDateTime(string key, DateTime defaultValue)
        {
            var kd = FindKeyData(key);
            
            if( kd == null )
                return defaultValue;
            else if( kd._valueType != EValueType.DATE_TIME )
            {
                Debug.LogError( LOG_TAG + "Key " + key + " not " + EValueType.DATE_TIME + " but " + kd._valueType );
                return defaultValue;
            }

            var vtd = GetValueTypeData( EValueType.DATE_TIME );
            Debug.Assert( vtd != null );
            if( !DateTime.TryParse( GetValue( key, vtd ), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var value ) )
            {
                Debug.LogError( LOG_TAG + "Failed to parse " + kd._valueType + " value " + GetValue( key, vtd ) );
                return defaultValue;
            }

            return value;
        }

        /// <summary>
        /// EnsureKeyData returns null, after logging, when the key already exists with another
        /// type, so a setter never changes an existing key's type. This one writes "True" or
        /// "False".
        /// </summary>
        public void SetBool(string key, bool value)
        {
            var kd = EnsureKeyData(key, EValueType.BOOL);
            if( kd == null )
                return;
            var vtd = GetValueTypeData( kd._valueType );
            if( !SetValue( key, value.ToString(), vtd ) )
                Debug.LogError( LOG_TAG + "Failed to SetValue(" + key + ", " + value + ", " + kd._valueType + ")" );
        }

        /// <summary>
        /// EnsureKeyData returns the KeyData typed INT, new or existing, and the decimal text goes
        /// to the backend under that entry's full key.
        /// </summary>
        public void SetInt(string key, int value)
        {
            var kd = EnsureKeyData(key, EValueType.INT);
            if( kd == null )
                return;

            if( kd._valueType == EValueType.BOOL )
                value = value != 0 ? 1 : 0;

            var vtd = GetValueTypeData( kd._valueType );
            if( !SetValue( key, value.ToString(), vtd ) )
                Debug.LogError( LOG_TAG + "Failed to SetValue(" + key + ", " + value + ", " + kd._valueType + ")" );
        }

        public void SetLong(string key, long value)
        {
            var kd = EnsureKeyData(key, EValueType.LONG);
            if( kd == null )
                return;
            var vtd = GetValueTypeData( kd._valueType );
            if( !SetValue( key, value.ToString(), vtd ) )
                Debug.LogError( LOG_TAG + "Failed to SetValue(" + key + ", " + value + ", " + kd._valueType + ")" );
        }

        public void SetULong(string key, ulong value)
        {
            var kd = EnsureKeyData(key, EValueType.ULONG);
            if( kd == null )
                return;
            var vtd = GetValueTypeData( kd._valueType );
            if( !SetValue( key, value.ToString(), vtd ) )
                Debug.LogError( LOG_TAG + "Failed to SetValue(" + key + ", " + value + ", " + kd._valueType + ")" );
        }

        /// <summary>
        /// Written with float.ToString in the current culture; GetFloat parses it back in the
        /// current culture.
        /// </summary>
        public void SetFloat(string key, float value)
        {
            var kd = EnsureKeyData(key, EValueType.FLOAT);
            if( kd == null )
                return;
            var vtd = GetValueTypeData( kd._valueType );
            if( !SetValue( key, value.ToString(), vtd ) )
                Debug.LogError( LOG_TAG + "Failed to SetValue(" + key + ", " + value + ", " + kd._valueType + ")" );
        }

        public void SetDouble(string key, double value)
        {
            var kd = EnsureKeyData(key, EValueType.DOUBLE);
            if( kd == null )
                return;
            var vtd = GetValueTypeData( kd._valueType );
            if( !SetValue( key, value.ToString(), vtd ) )
                Debug.LogError( LOG_TAG + "Failed to SetValue(" + key + ", " + value + ", " + kd._valueType + ")" );
        }

        /// <summary>
        /// The string is stored unchanged. When the key list is later built, everything after the
        /// second separator of the entry is taken as this value.
        /// </summary>
        public void SetString(string key, string value)
        {
            var kd = EnsureKeyData(key, EValueType.STRING);
            if( kd == null )
                return;
            var vtd = GetValueTypeData( kd._valueType );
            if( !SetValue( key, value, vtd ) )
                Debug.LogError( LOG_TAG + "Failed to SetValue(" + key + ", " + value + ", " + kd._valueType + ")" );
        }

        /// <summary>
        /// The invariant general format written here carries whole seconds and no time zone. A
        /// fraction of a second is therefore not kept, and GetDateTime returns a value of
        /// unspecified kind.
        /// </summary>
        public void SetDateTime(string key, DateTime value)
        {
            var kd = EnsureKeyData( key, EValueType.DATE_TIME );
            if( kd == null )
                return;
            var vtd = GetValueTypeData( kd._valueType );
            if( !SetValue( key, value.ToString( System.Globalization.CultureInfo.InvariantCulture ), vtd ) )
                Debug.LogError( LOG_TAG + "Failed to SetValue(" + key + ", " + value + ", " + kd._valueType + ")" );
        }

        /// <summary>
        /// Deletes the backend value of every listed key and empties both collections. Backend keys
        /// that were never listed are left alone.
        /// </summary>
        public void DeleteAll()
        {
            RemoveAllKeyData();
        }

        /// <summary>
        /// Removes one key from the backend and from both collections. An empty key, or one found
        /// in neither collection, is logged and nothing is removed.
        /// </summary>
        public void DeleteKey( string key )
        {
            RemoveKeyData( key );
        }

        // ############################### Implementation ###############################

        private static ValueTypeData GetValueTypeData( EValueType valueType )
        {
            // Returns null for UNKNOWN or any type without a table entry. Callers that pass a
            // known type only Debug.Assert the result.
            for( var i = 0; i < s_valueTypeData.Count; ++i )
            {
                var vtd = s_valueTypeData[ i ];
                if( vtd._valueType == valueType )
                    return vtd;
            }

            return null;
        }

        /// <summary>
        /// Reverse lookup from the one-letter id in a key-list entry. An unknown letter gives null,
        /// which DeserializeEntry reports as bad type data.
        /// </summary>
        private static ValueTypeData GetValueTypeData( string serializedValueTypeid )
        {
            for( var i = 0; i < s_valueTypeData.Count; ++i )
            {
                var vtd = s_valueTypeData[ i ];
                if( vtd._serializedTypeId == serializedValueTypeid )
                    return vtd;
            }

            return null;
        }

        /// <summary>
        /// Unlike SetNonDefaultBackend, this runs OnBackendChanged even when no non-default backend
        /// was set.
        /// </summary>
        private void SetDefaultBackend()
        {
            _nonDefaultBackend = null;
            OnBackendChanged();
        }

        /// <summary>
        /// Returning on the same instance avoids giving every prefixed key a new full key for
        /// nothing.
        /// </summary>
        private void SetNonDefaultBackend(ISaveDataBackend newBackend)
        {
            if( _nonDefaultBackend == newBackend )
                return;

            _nonDefaultBackend = newBackend;
            OnBackendChanged();
        }

        /// <summary>
        /// Only prefixed groups are touched, since unprefixed full keys are the plain keys. The
        /// work runs as one batch, so SaveKeyList runs once at EndKeyListChange rather than once
        /// per key. Each key gets a fresh time-stamped full key that is free in the backend, and
        /// the text under its old full key is moved across. Values held only in the previous
        /// backend are not carried over, which is what the warning counts.
        /// </summary>
        private void OnBackendChanged()
        {
            if( !_isPrefixKeys )
                return;

            CheckInitKeyData();

            BeginKeyListChange();

            if (_keyDataList.Count > 0)
                Debug.LogWarning( LOG_TAG + "There are keys that will get lost on backend change: " + _keyDataList.Count );

            for (var i = 0; i < _keyDataList.Count; ++i)
            {
                var kd = _keyDataList[ i ];
                var oldFullKey = kd._fullKey;
                // As in CreateKeyData, a time stamp the backend already holds is taken again.
                do
                    kd._fullKey = GetFullKey( kd._key );
                while( _pBackend.HasKey( kd._fullKey ) );
                // _pBackend is already the new backend here, so the old full key is read from it,
                // not from the previous backend.
                _pBackend.SetString( kd._fullKey, _pBackend.GetString( oldFullKey, null ) );
                _pBackend.DeleteKey( oldFullKey );
            }

            EndKeyListChange();
        }

        /// <summary>
        /// Compiled in only when UNITY_EDITOR is defined. In other builds every call to
        /// ValidateKey, including the one in GetFullKey, is removed, so bad keys pass without a
        /// report.
        /// </summary>
        [System.Diagnostics.Conditional( "UNITY_EDITOR" )]
        private void ValidateKey( string key )
        {
            var badChar = key.IndexOfAny(new char[]{ KEY_LIST_KEY_SEPARATOR, KEY_LIST_TYPE_SEPARATOR } );
            if( badChar > -1 )
                Debug.LogError( "Illegal character '" + key[ badChar ] + "' in key " + key );
        }

        /// <summary>
        /// Does not call CheckInitKeyData. It needs _keyDataDict to have been built already by
        /// HasKey, a setter or another init path.
        /// </summary>
        private KeyData FindKeyData( string key )
        {
            if( key == null )
            {
                Debug.LogError( LOG_TAG + "FindKeyData: key is null" );
                return null;
            }

            _keyDataDict.TryGetValue( key, out var kd );
            return kd;
        }

        /// <summary>
        /// Finds the key by scanning _keyDataList, and reuses the entry when its type matches. A
        /// key that is not found is created by CreateKeyData. An empty key is only logged, not
        /// refused.
        /// </summary>
        private KeyData EnsureKeyData(string key, EValueType valueType)
        {
            CheckInitKeyData();

            if( String.IsNullOrEmpty( key ) )
                Debug.LogError( LOG_TAG + "EnsureKeyData: key is null or empty" );

            for (var i = 0; i < _keyDataList.Count; ++i)
            {
                var kd = _keyDataList[ i ];
                if( kd._key != key )
                    continue;

                if( kd._valueType == valueType )
                    return kd;

                switch( kd._valueType )
                {
                    case EValueType.NULL:
                    case EValueType.INT:
                    case EValueType.FLOAT:
                    case EValueType.STRING:
                    case EValueType.BOOL:
                    case EValueType.LONG:
                    case EValueType.ULONG:
                    case EValueType.DOUBLE:
                    case EValueType.DATE_TIME:
                    {
                        // Of all mismatches, only a request for NULL succeeds: it retypes the
                        // entry to NULL without saving the key list. Every other mismatch fails
                        // here, including an existing NULL entry asked for a real type.
                        if( valueType != EValueType.NULL )
                        {
                            Debug.LogError( LOG_TAG + "EnsureKeyData: key " + key + " has unexpected type " + kd._valueType + " != " + valueType );
                            return null;
                        }

                        break;
                    }
                    
                    default: Debug.Assert( false ); return null;
                }

                kd._valueType = valueType;
                return kd;
            }

            return CreateKeyData( key, valueType );
        }

        /// <summary>
        /// With prefixing on, full keys are generated until the backend has no key of that name.
        /// With it off, GetFullKey returns the key itself and the loop ends after one pass even if
        /// the backend already holds that name, so any text stored there is taken over.
        /// </summary>
        private KeyData CreateKeyData(string key, EValueType valueType)
        {
            string fullKey = null;
            var pBackend = _pBackend;
            
            do  // Retry
            {
                fullKey = GetFullKey(key);
                // GetFullKey can return null or empty only when prefixing is off and the key
                // itself is null or empty.
                if( String.IsNullOrEmpty( fullKey ) )
                {
                    Debug.LogError( LOG_TAG + "CreateKeyData: fullKey is null or empty for key " + key );
                    return null;
                }
            }
            while( _isPrefixKeys && pBackend.HasKey( fullKey ) );

            var kd = NewKeyData(key, valueType);
            kd._fullKey = fullKey;
            AddKeyData( kd );
            return kd;
        }

        /// <summary>
        /// Encodes bits 16 to 63 of UtcNow.Ticks as eight 6-bit groups, most significant first,
        /// each mapped through Base64OrderPreservingChars, which must have at least 64 entries. The
        /// low 16 bits are dropped, so calls within 65536 ticks (about 6.55 ms at 100 ns per tick)
        /// give the same text. The callers retry until the backend lacks the name. The plain key is
        /// not part of the result.
        /// </summary>
        private string GetFullKey(string key)
        {
            ValidateKey( key );

            if (!_isPrefixKeys)
                return key;

            char[] encodedTimestamp = new char[8];
            var ticks = (ulong) DateTime.UtcNow.Ticks;
            // The first character takes bits 58 to 63: ticks >> 58 leaves six bits, and & 0x3f
            // keeps them; each following line steps down six bits.
            encodedTimestamp[ 0 ] = SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ticks >> 58 ) & 0x3f ) ];
            encodedTimestamp[ 1 ] = SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ticks >> 52 ) & 0x3f ) ];
            encodedTimestamp[ 2 ] = SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ticks >> 46 ) & 0x3f ) ];
            encodedTimestamp[ 3 ] = SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ticks >> 40 ) & 0x3f ) ];
            encodedTimestamp[ 4 ] = SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ticks >> 34 ) & 0x3f ) ];
            encodedTimestamp[ 5 ] = SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ticks >> 28 ) & 0x3f ) ];
            encodedTimestamp[ 6 ] = SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ticks >> 22 ) & 0x3f ) ];
            encodedTimestamp[ 7 ] = SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ticks >> 16 ) & 0x3f ) ];

            return new string( encodedTimestamp );
        }

        /// <summary>
        /// _fullKey is left null here; CreateKeyData fills it in before calling AddKeyData.
        /// </summary>
        private KeyData NewKeyData(string key, EValueType valueType)
        {
            return new KeyData {
                _key = key,
                _valueType = valueType,
            };
        }

        /// <summary>
        /// Dictionary.Add throws if _key is already present, so callers must check first, as
        /// EnsureKeyData does by scanning the list.
        /// </summary>
        private void AddKeyData( KeyData kd )
        {
            _keyDataList.Add( kd );
            _keyDataDict.Add( kd._key, kd );

            if( _keyListChanges == null )
                SaveKeyList();
        }

        /// <summary>
        /// Tests dictionary and list membership separately, so an entry held by only one of them is
        /// still cleared.
        /// </summary>
        private void RemoveKeyData(string key)
        {
            if( string.IsNullOrEmpty( key ) )
            {
                Debug.LogError( LOG_TAG + "RemoveKeyData: key is null or empty" );
                return;
            }

            RemoveKeyData( key, _keyDataDict.ContainsKey( key ), -1, _hasKeyPred( key ) );
        }

        /// <summary>
        /// The index comes from the caller, so list membership is taken as given.
        /// </summary>
        private void RemoveKeyData( int keyIdx )
        {
            var key = _keyDataList[ keyIdx ]._key;
            RemoveKeyData( key, _keyDataDict.ContainsKey( key ), keyIdx, true );
        }

        /// <summary>
        /// The backend delete is issued from whichever collection holds the entry; when both hold
        /// the same KeyData, the same full key is deleted twice. The key list is saved once
        /// afterwards unless a batch is open.
        /// </summary>
        private void RemoveKeyData( string key, bool dictContains, int keyIdx, bool listContains )
        {
            if( !dictContains && !listContains )
            {
                Debug.LogError( LOG_TAG + "RemoveKeyData: check contains error for key " + key );
                return;
            }

            var pBackend = _pBackend;
            
            if( dictContains )
            {
                pBackend.DeleteKey( _keyDataDict[ key ]._fullKey );
                _keyDataDict.Remove( key );
            }

            if( listContains )
            {
                // A keyIdx of -1 means the entry is found by its key.
                var idx = keyIdx > -1 ? keyIdx :  _keyDataList.FindIndex( keyData => keyData._key == key );
                pBackend.DeleteKey( _keyDataList[ idx ]._fullKey );
                _keyDataList.RemoveAt( idx );
            }

            if( _keyListChanges == null )
                SaveKeyList();
        }

        /// <summary>
        /// Deletes from the backend only the full keys that are listed.
        /// </summary>
        private void RemoveAllKeyData()
        {
            var pBackend = _pBackend;
            for (var i = 0; i < _keyDataList.Count; ++i)
            {
                var kd = _keyDataList[ i ];
                pBackend.DeleteKey( kd._fullKey );
            }

            _keyDataList.Clear();
            _keyDataDict.Clear();

            if( _keyListChanges == null )
                SaveKeyList();
        }

        /// <summary>
        /// Lazy entry point: the first HasKey or EnsureKeyData call builds the collections and
        /// loads the stored keys.
        /// </summary>
        private void CheckInitKeyData()
        {
            if (_keyDataList == null)
                InitKeyData();
        }

        /// <summary>
        /// The collections and _hasKeyPred must exist before Load runs, since Load may fill them.
        /// </summary>
        private void InitKeyData()
        {
            _keyDataList = new List<KeyData>();
            _keyDataDict = new Dictionary<string, KeyData>();

            _hasKeyPred = key => {
                for( var i = 0; i < _keyDataList.Count; ++i )
                {
                    if( _keyDataList[ i ]._key == key )
                        return true;
                }
                return false;
            };

            Load();
        }

        /// <summary>
        /// Starting a batch replaces any counter already open, so batches do not nest.
        /// </summary>
        private void BeginKeyListChange()
        {
            _keyListChanges = new JobCounter( "SaveDataGroup keyList changes" );
        }

        /// <summary>
        /// The counter is cleared first, so later adds and removes save at once again; then the
        /// batched changes are saved in one go.
        /// </summary>
        private void EndKeyListChange()
        {
            _keyListChanges.DecreaseAllJobs();
            _keyListChanges = null;

            OnKeyListChanged();
        }

        private void OnKeyListChanged()
        {
            SaveKeyList();
        }

        /// <summary>
        /// Builds one pair per listed key, with entry text such as "coins:I:42" from
        /// SerializeEntry. A key whose value cannot be read, such as a NULL-typed key or one with
        /// no backend text, is logged and left out.
        /// </summary>
        private string SerializeKeyList()
        {
            s_keyListSerializer.Clear();

            for (var i = 0; i < _keyDataList.Count; ++i)
            {
                var key = _keyDataList[ i ]._key;
                var valueStr = SerializeEntry( key );

                if( valueStr == null )
                {
                    Debug.LogError( LOG_TAG + "SerializeKeyList: valueStr is null for key " + key );
                    continue;
                }

                s_keyListSerializer.AddPair( key, valueStr );
            }

            return s_keyListSerializer.Serialize();
        }

        /// <summary>
        /// Empty input leaves the current keys untouched. Otherwise every current key and its
        /// backend value is removed, and each entry is recreated through EnsureKeyData and
        /// SetValue. That gives each entry a new full key (time-stamped when prefixing) and writes
        /// its value. Entries that fail are logged and skipped, and ValidateKeyList then checks the
        /// result against the same serializer contents.
        /// </summary>
        private void DeserializeKeyList(string serialized)
        {
            if( String.IsNullOrEmpty( serialized ) )
                return;

            RemoveAllKeyData();

            s_keyListSerializer.Clear();
            s_keyListSerializer.Deserialize( serialized );

            for (var i = 0; i < s_keyListSerializer._pairCount; ++i)
            {
                // The entry text is taken from the first label of each pair.
                var serializedEntry = s_keyListSerializer.GetPairLabels( i )[ 0 ];
                if( !DeserializeEntry( serializedEntry ) )
                    Debug.LogError( LOG_TAG + "DeserializeKeyList: Failed to deserialize entry " + serializedEntry );
            }

            ValidateKeyList();
        }

        /// <summary>
        /// Pairs list entry w with pair i, on the basis that the list was rebuilt in pair order,
        /// and removes an entry whose backend text is missing or differs from its pair's value. For
        /// example, with list a,b,c and pairs a,b,c where b is missing: at i=1 b is removed and w
        /// drops to 0, and the next step has i=2, w=1, so c in the list meets pair c.
        /// </summary>
        private void ValidateKeyList()
        {
            // w indexes the key list, which shrinks on each removal, and i the serialized pairs.
            var p = s_keyListSerializer._pairCount;
            var w = 0;
            for ( var i = 0; i < p && w < _keyDataList.Count; ++i, ++w)
            {
                var kd = _keyDataList[ w ];
                string val;
                if( !_pBackend.TryGetString( kd._fullKey, out val ) )
                {
                    Debug.LogError( LOG_TAG + "ValidateKeyList: Missing entry " + kd._fullKey );
                    RemoveKeyData(kd._key);
                    w--;
                    continue;
                }
                
                string serializedEntry = s_keyListSerializer.GetPairLabels( i )[ 0 ];

                // The parse result is not checked. A failed parse leaves val2 null, so the entry
                // counts as a mismatch unless val is null as well.
                DeserializeEntry( serializedEntry, out string key2, out ValueTypeData vtd2, out string val2 );
                if( val != val2 )
                {
                    Debug.LogError( LOG_TAG + "ValidateKeyList: Value mismatch " + val + " != " + val2 );
                    RemoveKeyData(kd._key);
                    w--;
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns null for an unlisted key, or when GetValue gives null: no backend text, or a
        /// NULL-typed key, which GetValue rejects.
        /// </summary>
        private string SerializeEntry(string key)
        {
            var kd = FindKeyData(key);
            if( kd == null )
                return null;

            var value = GetValue(key, GetValueTypeData(kd._valueType));
            if( value == null )
                return null;

            return SerializeEntry( kd._key, GetValueTypeData( kd._valueType ), value );
        }

        /// <summary>
        /// Succeeds only if parsing, EnsureKeyData and SetValue all succeed, and stops at the first
        /// failure, so a key whose type clashes with an existing entry is not written. An "N" entry
        /// creates the key before SetValue refuses the NULL type, so that key stays listed while
        /// the call reports failure.
        /// </summary>
        private bool DeserializeEntry( string serialized )
        {
            var kd = DeserializeEntry( serialized, out var key, out var vtd, out var value );
            if( kd && EnsureKeyData( key, vtd._valueType ) != null && SetValue( key, value, vtd ) )
                return true;

            return false;
        }

        /// <summary>
        /// Joins the key, a separator, the one-letter id, a separator and the value; for example
        /// "coins" with INT and "42" gives "coins:I:42".
        /// </summary>
        private static string SerializeEntry( string key, ValueTypeData valueTypeData, string valueStr )
        {
            return key + KEY_LIST_TYPE_SEPARATOR + valueTypeData._serializedTypeId + KEY_LIST_TYPE_SEPARATOR + valueStr;
        }

        /// <summary>
        /// Splits on the first ':' only, and fails when colonIdx is 0 (empty key) or -1 (no colon).
        /// The id is the single character after that colon, and the character after the id is
        /// skipped without being checked. For "coins:I:42", colonIdx is 5, the length 10 is at
        /// least 8, the id is "I" and the value starts at index 8, giving "42"; "coins:I:" passes
        /// with an empty value.
        /// </summary>
        private static bool DeserializeEntry( string serialized, out string keyOut, out ValueTypeData valueTypeDataOut, out string valueStrOut )
        {
            keyOut = default;
            valueTypeDataOut = default;
            valueStrOut = default;

            var colonIdx = serialized.IndexOf( KEY_LIST_TYPE_SEPARATOR );
            if( colonIdx <= 0 )
            {
                Debug.LogError( S_LOG_TAG + "DeserializeEntry: missing key " + serialized );
                return false;
            }

            var key = serialized.Substring( 0, colonIdx );

            if( serialized.Length < colonIdx + 3 ) // At least ':' and serialized value type and ':'
            {
                Debug.LogError( S_LOG_TAG + "DeserializeEntry: bad format for key " + key );
                return false;
            }

            const int idIdx = 1;
            var valueTypeStr = serialized.Substring( colonIdx + idIdx, 1 );
            var valueTypeData = GetValueTypeData( valueTypeStr );
            if( valueTypeData == null )
            {
                Debug.LogError( S_LOG_TAG + "DeserializeEntry: bad value type data for key " + key + ": " + valueTypeStr );
                return false;
            }

            const int valueIdx = 3;
            keyOut = key;
            valueTypeDataOut = valueTypeData;
            valueStrOut = serialized.Substring( colonIdx + valueIdx );

            return true;
        }

        /// <summary>
        /// The key must be listed, since FindKeyData's result is dereferenced. Returns the backend
        /// text unchanged for every storable type, or null when the backend has none. The type
        /// passed in picks the branch, not the key's own type, and NULL or UNKNOWN is logged and
        /// returns null.
        /// </summary>
        private string GetValue( string key, ValueTypeData valueTypeData )
        {
            var fullKey = FindKeyData( key )._fullKey;
            var serializedValue = _pBackend.GetString( fullKey, default );

            switch( valueTypeData._valueType )
            {
                case EValueType.BOOL:
                case EValueType.INT:
                case EValueType.FLOAT:
                case EValueType.STRING:
                case EValueType.DATE_TIME:
                {
                    return serializedValue ?? default;
                }

                case EValueType.LONG:
                {
                    if( serializedValue == null )
                        return default;

                    return serializedValue;
                }

                case EValueType.ULONG:
                {
                    if( serializedValue == null )
                        return default;

                    return serializedValue;
                }

                case EValueType.DOUBLE:
                {
                    if( serializedValue == null )
                        return default;

                    return serializedValue;
                }

                default:
                    Debug.LogError( LOG_TAG + "GetValue value type not supported: " + valueTypeData._valueType );
                    return default;
            }
        }

        /// <summary>
        /// The key must be listed here too. Every storable type is written as the given text under
        /// the key's full key. NULL and UNKNOWN are refused with false, and the collections are not
        /// changed.
        /// </summary>
        private bool SetValue(string key, string valueStr, ValueTypeData valueTypeData)
        {
            var fullKey = FindKeyData( key )._fullKey;

            switch( valueTypeData._valueType )
            {
                case EValueType.BOOL:
                case EValueType.INT:
                case EValueType.FLOAT:
                case EValueType.STRING:
                case EValueType.DATE_TIME:
                {
                    _pBackend.SetString( fullKey, valueStr );
                    break;
                }

                case EValueType.LONG:
                {
                    _pBackend.SetString( fullKey, valueStr );
                    break;
                }

                case EValueType.ULONG:
                {
                    _pBackend.SetString( fullKey, valueStr );
                    break;
                }

                case EValueType.DOUBLE:
                {
                    _pBackend.SetString( fullKey, valueStr );
                    break;
                }

                default:
                    Debug.LogError( LOG_TAG + "SetValue value type not supported: " + valueTypeData._valueType );
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Layout: two characters of save sequence, eight of time stamp (encoded as in GetFullKey),
        /// then Base64 of a binary block. The block holds a ushort count and, per key, the key and
        /// full key as BinaryWriter length-prefixed strings and the type as a ushort. The count is
        /// a ushort, so the format holds at most 65535 keys. Values are not included, only where to
        /// find them.
        /// </summary>
        private string Serialize()
        {
            var keyDataCount = (ushort) _keyDataList.Count;
            var keyData = _keyDataList.ToArray();

            string entries;
            using( var mso = new System.IO.MemoryStream() )
            using( var writer = new System.IO.BinaryWriter( mso ) )
            {
                writer.Write( keyDataCount );
                for (var i = 0; i < keyData.Length; ++i)
                {
                    var kd = keyData[ i ];
                    writer.Write( kd._key );
                    writer.Write( kd._fullKey );
                    writer.Write( (ushort) kd._valueType );
                }

                entries = Convert.ToBase64String( mso.ToArray() );
            }

            // Keeps only the low 12 bits of CurSaveLoadSequence. A sequence of 100 gives the
            // characters at indexes 1 and 36, and Deserialize restores 1*64+36 = 100; a sequence
            // of 4100 comes back as 4.
            var serializedSequence = new string( new[] {
                SimpleDataSerializer.Base64OrderPreservingChars[ ( SaveLoadHelperRunner.CurSaveLoadSequence >> 6 ) & 0x3f ],
                SimpleDataSerializer.Base64OrderPreservingChars[ ( SaveLoadHelperRunner.CurSaveLoadSequence >> 0 ) & 0x3f ],
            } );
            var ts = (ulong) DateTime.UtcNow.Ticks;
            var serializedTime = new[] {
                SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ts >> 58 ) & 0x3f ) ],
                SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ts >> 52 ) & 0x3f ) ],
                SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ts >> 46 ) & 0x3f ) ],
                SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ts >> 40 ) & 0x3f ) ],
                SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ts >> 34 ) & 0x3f ) ],
                SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ts >> 28 ) & 0x3f ) ],
                SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ts >> 22 ) & 0x3f ) ],
                SimpleDataSerializer.Base64OrderPreservingChars[ (int) ( ( ts >> 16 ) & 0x3f ) ],
            };

            return serializedSequence + new string( serializedTime ) + entries;
        }

        /// <summary>
        /// Restores CurSaveLoadSequence from the first two characters and reads the entries in
        /// Serialize's order. Entries are appended to the existing list and dictionary without
        /// clearing them and without calling SaveKeyList, and a key already present makes
        /// Dictionary.Add throw. Stored full keys are used as read, so values are looked up where
        /// they were saved.
        /// </summary>
        private void Deserialize(string serialized)
        {
            if( String.IsNullOrEmpty( serialized ) )
                return;

            SaveLoadHelperRunner.CurSaveLoadSequence =
                    (SimpleDataSerializer.Base64OrderPreservingChars.IndexOf( serialized[ 0 ] ) << 6)
                +         (SimpleDataSerializer.Base64OrderPreservingChars.IndexOf( serialized[ 1 ] ) << 0);

            // Skips 2 sequence characters and 8 time-stamp characters; the time stamp is never
            // read back.
            var serializedEntries = serialized.Substring( 2 + 8 );

            using( var msi = new System.IO.MemoryStream( Convert.FromBase64String( serializedEntries ) ) )
            using( var reader = new System.IO.BinaryReader( msi ) )
            {
                var keyDataCount = reader.ReadUInt16();
                for (var i = 0; i < keyDataCount; ++i)
                {
                    var key = reader.ReadString();
                    var fullKey = reader.ReadString();
                    var kvt = reader.ReadUInt16();

                    var kd = new KeyData() {
                        _key = key,
                        _fullKey = fullKey,
                        _valueType = (EValueType) kvt
                    };

                    _keyDataList.Add( kd );
                    _keyDataDict.Add( kd._key, kd );
                }
            }
        }

        /// <summary>
        /// The explicit interface members forward to the public methods, so both call paths behave
        /// the same.
        /// </summary>
        bool ISaveDataGroup.HasKey(string key) => HasKey(key);
        bool ISaveDataGroup.GetBool(string key, bool defaultValue) => GetBool(key, defaultValue);
        int ISaveDataGroup.GetInt(string key, int defaultValue) => GetInt(key, defaultValue);
        long ISaveDataGroup.GetLong(string key, long defaultValue) => GetLong(key, defaultValue);
        ulong ISaveDataGroup.GetULong(string key, ulong defaultValue) => GetULong(key, defaultValue);
        float ISaveDataGroup.GetFloat(string key, float defaultValue) => GetFloat(key, defaultValue);
        double ISaveDataGroup.GetDouble(string key, double defaultValue) => GetDouble(key, defaultValue);
        string ISaveDataGroup.GetString(string key, string defaultValue) => GetString(key, defaultValue);
        DateTime ISaveDataGroup.GetDateTime(string key, DateTime defaultValue) => GetDateTime(key, defaultValue);
        void ISaveDataGroup.SetBool(string key, bool value) => SetBool(key, value);
        void ISaveDataGroup.SetInt(string key, int value) => SetInt(key, value);
        void ISaveDataGroup.SetLong(string key, long value) => SetLong(key, value);
        void ISaveDataGroup.SetULong(string key, ulong value) => SetULong(key, value);
        void ISaveDataGroup.SetFloat(string key, float value) => SetFloat(key, value);
        void ISaveDataGroup.SetDouble(string key, double value) => SetDouble(key, value);
        void ISaveDataGroup.SetString(string key, string value) => SetString(key, value);
        void ISaveDataGroup.SetDateTime(string key, DateTime value) => SetDateTime(key, value);
        void ISaveDataGroup.DeleteAll() => DeleteAll();
        void ISaveDataGroup.DeleteKey(string key) => DeleteKey(key);
    }
}
