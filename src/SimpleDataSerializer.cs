using System;
using System.Collections.Generic;
using System.Text;


// usage: SimpleDataSerializer.Serialize(this)

// A serializable object must implement the interface method GetKeySerializableProperties() from the SimpleDataSerializer.ISerializable,
// and return an array of properties containing the name of the property, and delegates to Serialize() and Deserialize() from the field.

// Example: SerializableProperty[] GetKeySerializableProperties() { serializableProperty = new[] { new SerializableProperty("Version",                  () => VersionStr, (x) => { VersionStr = x; }) };

public class SimpleDataSerializer
{
    private const string LOG_TAG = "[SimpleDataSerializer] ";

    private const char DEFAULT_RECORD_SEPARATOR = '#';
    private const char DEFAULT_PAIR_SEPARATOR = ';';
    private const char DEFAULT_KEY_VALUE_SEPARATOR = '=';
    private const char DEFAULT_LIST_SEPARATOR = '¬';
    private const char INVALID_SEPARATOR = '\0';

    private char _recordSeparator;
    public char _pairSeparator;
    public char _keyValueSeparator;
    private string _nullValue;
    private StringBuilder _sb;

    /// <summary>
    /// 64 characters in ascending ASCII order, so that text made of them sorts as the numbers they
    /// encode.
    /// </summary>
    public const string Base64OrderPreservingChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";

    /// <summary>
    /// How many labels a read pair keeps after its key; the last one keeps the rest of the pair.
    /// </summary>
    public int _maxLabelsPerPair = 1;

    private readonly List<KeyValuePair<string, string[]>> _pairs = new List<KeyValuePair<string, string[]>>();

    public int _pairCount => _pairs.Count;

    public SimpleDataSerializer()
    {
        _recordSeparator = DEFAULT_RECORD_SEPARATOR;
        _pairSeparator = DEFAULT_PAIR_SEPARATOR;
        _keyValueSeparator = DEFAULT_KEY_VALUE_SEPARATOR;
        _nullValue = null;
        _sb = new StringBuilder();
    }

    private static void SerializeRecords(int recordCount, Func<int, int> getPairCount, Func<int, int, string> getKey, Func<int, int, string> getValue, 
        char recordSeparator, char pairSeparator, char keyValueSeparator, string nullValue, StringBuilder sb)
    {
        // The builder is reused across calls on this instance, so earlier output is cleared first.
        sb.Clear();
        for (int recordIndex = 0; recordIndex < recordCount; ++recordIndex)
        {
            // Copied so each closure holds this record's index instead of the shared loop
            // variable.
            var iCap = recordIndex;
            var pairCount = getPairCount(iCap);
            // Append returns the same builder, so this only writes the separator before every
            // record but the first. For example, two records give "a=1;b=2#c=3".
            var recordSeparatorSB = recordIndex > 0 ? sb.Append(recordSeparator) : sb;
            SerializePairs(pairCount, (int pairIndex) => getKey(iCap, pairIndex), (int pairIndex) => getValue(iCap, pairIndex), pairSeparator, keyValueSeparator, nullValue, recordSeparatorSB);
        }
    }    
    
    

    private static void SerializePairs(int pairCount, Func<int, string> getKey, Func<int, string> getValue,
        char pairSeparator, char keyValueSeparator, string nullValue, StringBuilder sb)
    {
        for (int pairIndex = 0; pairIndex < pairCount; ++pairIndex)
        {
            // Same pattern as for records. Pairs Version=3 and Level=7 give "Version=3;Level=7".
            var pairSeparatorSB = pairIndex > 0 ? sb.Append(pairSeparator) : sb;
            SerializeKeyValue(getKey(pairIndex), getValue(pairIndex), keyValueSeparator, nullValue, pairSeparatorSB);            
        }
    }

    private static void SerializeKeyValue(string key, string value, char keyValueSeparator, string nullValue, StringBuilder sb)
    {
        sb.Append(key).Append(keyValueSeparator).Append(value ?? nullValue);
    }

    private static void DeserializeRecords(string data, Action<int> setRecordCount, Action<int, int> setPairCount, Action<int, int, string, string> setPair, 
        char recordSeparator, char pairSeparator, char keyValueSeparator, string nullValue)
    {
        // Nothing is escaped, so keys and values must not contain any separator in use. An empty
        // string still splits into one record, so the record count is 1, not 0.
        var records = data.Split(recordSeparator);
        setRecordCount(records.Length);
        for (int recordIndex = 0; recordIndex < records.Length; ++recordIndex)
        {
            int recordI = recordIndex;
            DeserializePairs(records[recordIndex], (int pairCount) => setPairCount(recordI, pairCount), (int pairIndex, string key, string value) => setPair(recordI, pairIndex, key, value),
                pairSeparator, keyValueSeparator, nullValue);
        }
    }


    private static void DeserializePairs(string data, Action<int> setPairCount, Action<int, string, string> setPair, char pairSeparator, char keyValueSeparator, string nullValue)
    {
        var pairs = data.Split(pairSeparator);
        setPairCount(pairs.Length);
        for (int pairIndex = 0; pairIndex < pairs.Length; ++pairIndex)
        {
            int pairI = pairIndex;

            DeserializeKeyValue(pairs[pairIndex], (string key, string value) => setPair(pairI, key, value), keyValueSeparator, nullValue);
        }
    }


    private static void DeserializeKeyValue(string data, Action<string, string> setPair, char keyValueSeparator, string nullValue)
    {
        // Only the first two pieces are used, so a value containing the key-value separator is cut
        // off there. A pair with no separator gets nullValue as its value.
        var keyValue = data.Split(keyValueSeparator);
        setPair(keyValue[0], keyValue.Length > 1 ? keyValue[1] : nullValue);
    }

    // serialize an object implementing ISerializable interface
    public static string Serialize(ISerializable obj)
    {
        // A fresh instance per call, so separators set by SerializeProperties never carry over to
        // another call.
        return new SimpleDataSerializer().SerializeProperties(obj.GetKeySerializableProperties());
    }

    // create an object implementing ISerializable interface from a serialized data string
    public static T Deserialize<T>(string data) where T : ISerializable, new()
    {
        var obj = new T();
        new SimpleDataSerializer().DeserializeProperties(obj.GetKeySerializableProperties(), data);

        return obj;
    }

    // serialize a list of objects implementing ISerializable interface
    public static string SerializeList(IReadOnlyList<ISerializable> list, char? pairSeparator = null, char? keyValueSeparator = null, char? listSeparator = null)
    {
        var serializedArray = new string[list.Count];
        for (int i = 0; i < list.Count; ++i )
        {
            // One instance per item keeps each item's text in its own builder. Two items with
            // Version 3 and 4 join as "Version=3¬Version=4".
            serializedArray[i] = new SimpleDataSerializer().SerializeProperties(list[i].GetKeySerializableProperties(), pairSeparator, keyValueSeparator);
        }
        return string.Join((listSeparator ?? DEFAULT_LIST_SEPARATOR).ToString(), serializedArray);
    }

    // create a list of objects implementing ISerializable interface from a serialized data string
    public static T[] DeserializeList<T>(string data, char? pairSeparator = null, char? keyValueSeparator = null, char? listSeparator = null) where T : ISerializable, new()
    {
        // An empty string gives one item, not an empty array.
        var dataList = data.Split(listSeparator ?? DEFAULT_LIST_SEPARATOR);
        var itemArray = new T[dataList.Length];
        for (int i = 0; i < dataList.Length; ++i)
        {
            itemArray[i] = new T();
            new SimpleDataSerializer().DeserializeProperties(itemArray[i].GetKeySerializableProperties(), dataList[i], pairSeparator, keyValueSeparator);
        }
        return itemArray;
    }

    // serialize a serie of records, each record is a list of key-value pairs
    public string SerializeRecords(int recordCount, Func<int, int> getPairCount, Func<int, int, string> getKey, Func<int, int, string> getValue)
    {
        SerializeRecords(recordCount, getPairCount, getKey, getValue, _recordSeparator, _pairSeparator, _keyValueSeparator, _nullValue, _sb);
        return _sb.ToString();
    }

    // serialize a list of pairs of the format: key1=value1;key2=value2;key3=value3;...
    public string SerializePairs(int pairCount, Func<int, string> getKey, Func<int, string> getValue)
    {
        SerializePairs(pairCount, getKey, getValue, _pairSeparator, _keyValueSeparator, _nullValue, _sb);
        return _sb.ToString();
    }

    // serialize a list of properties
    public string SerializeProperties(IReadOnlyList<SerializableProperty> properties, char? pairSeparator = null, char? keyValueSeparator = null)
    {
        // The separators are stored on the instance, so they stay in effect for later
        // SerializePairs or DeserializePairs calls on it.
        _pairSeparator = pairSeparator ?? DEFAULT_PAIR_SEPARATOR;
        _keyValueSeparator = keyValueSeparator ?? DEFAULT_KEY_VALUE_SEPARATOR;
        SerializePairs(properties.Count, (int i) => properties[i]._key, (int i) => properties[i]._serialize());
        return _sb.ToString();
    }

    // forget the pairs added or read so far
    public void Clear()
    {
        _pairs.Clear();
        _sb.Clear();
    }

    // add a pair of a key and its label
    public void AddPair(string key, string label)
    {
        _pairs.Add(new KeyValuePair<string, string[]>(key, new[] { label }));
    }

    public string[] GetPairLabels(int pairIndex)
    {
        return _pairs[pairIndex].Value;
    }

    // serialize the pairs added: key1=label1;key2=label2;...
    public string Serialize()
    {
        return SerializePairs(_pairs.Count, (int i) => _pairs[i].Key, (int i) => string.Join(_keyValueSeparator.ToString(), _pairs[i].Value));
    }

    // read pairs back, each split into its key and at most _maxLabelsPerPair labels
    public void Deserialize(string data)
    {
        foreach (var pair in data.Split(_pairSeparator))
        {
            var parts = pair.Split(_keyValueSeparator, _maxLabelsPerPair + 1);
            _pairs.Add(new KeyValuePair<string, string[]>(parts[0], parts[1..]));
        }
    }

    // deserialize a serie of records, each record is a list of key-value pairs
    public void DeserializeRecords(string data, Action<int> setRecordCount, Action<int, int> setPairCount, Action<int, int, string, string> setPair)
    {
        DeserializeRecords(data, setRecordCount, setPairCount, setPair, _recordSeparator, _pairSeparator, _keyValueSeparator, _nullValue);
    }

    // deserialize a list of pairs
    public void DeserializePairs(string data, Action<int> setPairCount, Action<int, string, string> setPair)
    {
        DeserializePairs(data, setPairCount, setPair, _pairSeparator, _keyValueSeparator, _nullValue);
    }

    // deserialize an array of properties
    public void DeserializeProperties(IReadOnlyList<SerializableProperty> properties, string data, char? pairSeparator = null, char? keyValueSeparator = null)
    {
        _keyValueSeparator = keyValueSeparator ?? DEFAULT_KEY_VALUE_SEPARATOR;
        _pairSeparator = pairSeparator ?? DEFAULT_PAIR_SEPARATOR;
        // Pairs are matched to properties by position, not by key. The text must list them in the
        // order GetKeySerializableProperties() returns, and more pairs than properties throws an
        // index error. The pair count is ignored.
        DeserializePairs(data, (int pairCount) => { }, (int i, string key, string serializedValue) => properties[i]._deserialize(serializedValue));
    }

    /// <summary>
    /// Return the properties in the same order every time, because reading relies on position.
    /// </summary>
    public interface ISerializable
    {
        IReadOnlyList<SerializableProperty> GetKeySerializableProperties();
    }

    /// <summary>
    /// Binds a key to a getter and a setter. The key is written out but not checked when reading;
    /// only the setter at the same position is called.
    /// </summary>
    public readonly struct SerializableProperty
    {
        public readonly string _key;
        public readonly DSerialize _serialize;
        public readonly DDeserialize _deserialize;
        public delegate string DSerialize();
        public delegate void DDeserialize(string serializedValue);

        public SerializableProperty(string key, DSerialize serialize, DDeserialize deserialize)
        {
            _key = key;
            _serialize = serialize;
            _deserialize = deserialize;
        }
    }
}
