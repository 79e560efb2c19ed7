// Stand-in for the engine's UnityEngine.JsonUtility.FromJson: a JSON object read into a new instance of a
// plain [Serializable] class or struct by the engine's serialization rules (public or [SerializeField]
// fields; numbers, bool, string, enums as numbers, nested serializable types, arrays and lists). Unknown
// keys are skipped and missing ones keep the type's defaults; empty text gives null, malformed text
// throws ArgumentException ("JSON parse error").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            if (typeof(T).IsAbstract || typeof(Object).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                return (T)Read(doc.RootElement, typeof(T), null);
            }
        }

        static object Read(JsonElement e, Type t, object current)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return current;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return t == typeof(bool) ? e.GetBoolean() : current;
                case JsonValueKind.Number:
                    if (t.IsEnum) return Enum.ToObject(t, e.GetInt64());
                    if (t.IsPrimitive && t != typeof(bool) && t != typeof(char)) return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
                    return t == typeof(string) ? e.GetRawText() : current;
                case JsonValueKind.String:
                    return t == typeof(string) ? e.GetString() : current;
                case JsonValueKind.Array:
                    Type item = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
                    if (item == null) return current;
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                    foreach (JsonElement x in e.EnumerateArray()) list.Add(Read(x, item, item.IsValueType ? Activator.CreateInstance(item) : null));
                    if (!t.IsArray) return list;
                    Array array = Array.CreateInstance(item, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                case JsonValueKind.Object:
                    if (t.IsPrimitive || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || !(t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))) return current;
                    object target = current ?? (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                        ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t));
                    foreach (FieldInfo f in FieldCopier.SerializedFields(t))
                        if (e.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, Read(v, f.FieldType, f.GetValue(target)));
                    return target;
            }
            return current;
        }
    }
}
