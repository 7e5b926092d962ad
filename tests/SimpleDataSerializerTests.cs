/*
 * Checks the text format of SimpleDataSerializer. An object lists its fields as named string
 * properties, and each property is written as a key=value pair, with pairs joined by ';' and
 * objects in a list joined by '¬'. Overloads take separators for pairs, key/value and objects. The
 * records API works only through callbacks: writing asks for the record count, the pair count of
 * each record and each key and value, and reading reports counts before the pairs they cover.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class SimpleDataSerializerTests : EngineTest
{
    /// <summary>
    /// Exposes its two fields through getter and setter lambdas; the expected strings show that the
    /// order of this list is the order of pairs in the text.
    /// </summary>
    private class Item : SimpleDataSerializer.ISerializable
    {
        public int Version;
        public string Name;

        public IReadOnlyList<SimpleDataSerializer.SerializableProperty> GetKeySerializableProperties()
        {
            return new[]
            {
                new SimpleDataSerializer.SerializableProperty("Version", () => Version.ToString(), x => Version = int.Parse(x)),
                new SimpleDataSerializer.SerializableProperty("Name", () => Name, x => Name = x),
            };
        }
    }

    [Fact]
    public void ObjectsListsAndRecordsRoundTripThroughText()
    {
        // Version=3 is formatted by ToString and Name is copied as is, giving
        // "Version=3;Name=raft"; reading it back runs each setter with the text after '='.
        string text = SimpleDataSerializer.Serialize(new Item { Version = 3, Name = "raft" });
        Assert.Equal("Version=3;Name=raft", text);
        Item item = SimpleDataSerializer.Deserialize<Item>(text);
        Assert.Equal(3, item.Version);
        Assert.Equal("raft", item.Name);

        var items = new[] { new Item { Version = 1, Name = "a" }, new Item { Version = 2, Name = "b" } };
        Assert.Equal("Version=1;Name=a¬Version=2;Name=b", SimpleDataSerializer.SerializeList(items));
        // The separators are passed in the order pair, key/value, object, as the output
        // "Version:1|Name:a/Version:2|Name:b" shows.
        string custom = SimpleDataSerializer.SerializeList(items, '|', ':', '/');
        Assert.Equal("Version:1|Name:a/Version:2|Name:b", custom);
        Item[] back = SimpleDataSerializer.DeserializeList<Item>(custom, '|', ':', '/');
        Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(back, i => i.Version));
        Assert.Equal("b", back[1].Name);

        var records = new[] { new[] { "a", "1", "b", "2" }, new[] { "c", "3" } };
        // Two records; the pair count is Length/2, so record 0 ({a,1,b,2}) has 2 pairs and record
        // 1 has 1; keys sit at even indexes and values at odd ones, and records are joined by '#'.
        string recordText = new SimpleDataSerializer().SerializeRecords(2, r => records[r].Length / 2, (r, p) => records[r][2 * p], (r, p) => records[r][2 * p + 1]);
        Assert.Equal("a=1;b=2#c=3", recordText);
        var read = new List<string>();
        // Callbacks fire as the record total once, then for each record its index and pair count,
        // then each of its pairs; only key+value is logged here.
        new SimpleDataSerializer().DeserializeRecords(recordText, count => read.Add("records " + count), (r, count) => read.Add(r + " pairs " + count), (r, p, k, v) => read.Add(k + v));
        Assert.Equal(new[] { "records 2", "0 pairs 2", "a1", "b2", "1 pairs 1", "c3" }, read);
    }

    [Fact]
    public void MissingValuesReadAsNullAndExtraPairsThrow()
    {
        // A null Name is written as an empty value after '='.
        Assert.Equal("Version=4;Name=", SimpleDataSerializer.Serialize(new Item { Version = 4 }));
        // A key with no '=' reads as null, not as an empty string.
        Item item = SimpleDataSerializer.Deserialize<Item>("Version=5;Name");
        Assert.Equal(5, item.Version);
        Assert.Null(item.Name);

        // A pair beyond the object's two properties throws instead of being ignored.
        Assert.Throws<ArgumentOutOfRangeException>(() => SimpleDataSerializer.Deserialize<Item>("Version=1;Name=a;Extra=2"));
    }
}
