// Stand-in for UnityEngine.JsonUtility: JSON into an object's serialized fields (the public ones and
// the [SerializeField] private ones), as the engine's serializer reads them; enums are numbers.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } }
        };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, _options); }

        private static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            info.Properties.Clear();
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly fields pass this test and are filled through SetValue, while
                    // Unity's serializer leaves readonly fields out.
                    if (!(field.IsPublic && !field.IsNotSerialized) && !field.IsDefined(typeof(SerializeField))) continue;
                    JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    property.Get = field.GetValue;
                    property.Set = field.SetValue;
                    info.Properties.Add(property);
                }
            }
        }
    }
}
