// Stand-in for UnityEngine.JsonUtility: fills public and [SerializeField] fields from JSON.
using System;
using System.Collections;
using System.Globalization;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            var type = typeof(T);
            if (type.IsArray || EngineHost.IsList(type) || type.IsPrimitive || type == typeof(string)) throw new ArgumentException("JSON must represent an object type.");
            object o = Activator.CreateInstance(type, true);
            // Malformed JSON escapes from JsonDocument.Parse as a JsonException here, whereas
            // Unity's FromJson throws an ArgumentException for a parse error.
            using (var doc = JsonDocument.Parse(json)) Fill(o, doc.RootElement);
            return (T)o;
        }

        static void Fill(object o, JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in EngineHost.Fields(o.GetType()))
                // A list or array that the JSON lacks comes back empty, as from Unity's serializer.
                if (EngineHost.Serialized(f) && (e.TryGetProperty(f.Name, out var v)
                    || (f.GetValue(o) == null && (f.FieldType.IsArray || EngineHost.IsList(f.FieldType)))))
                {
                    var r = Read(f.FieldType, v, f.GetValue(o));
                    if (r != Skip) f.SetValue(o, r);
                }
        }

        static readonly object Skip = new object();
        static object Read(Type t, JsonElement v, object current)
        {
            var ci = CultureInfo.InvariantCulture;
            try
            {
                if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : Skip;
                if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True ? true : v.ValueKind == JsonValueKind.False ? (object)false : Skip;
                if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : Skip;
                if (t.IsPrimitive)
                {
                    if (v.ValueKind != JsonValueKind.Number) return Skip;
                    return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? (object)v.GetDouble() : v.GetDecimal(), t, ci);
                }
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return Skip;
                if (t.IsArray || EngineHost.IsList(t))
                {
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>).MakeGenericType(et));
                    if (v.ValueKind == JsonValueKind.Array)
                        foreach (var x in v.EnumerateArray())
                        {
                            var r = Read(et, x, null);
                            list.Add(r == Skip ? (et.IsValueType ? Activator.CreateInstance(et) : null) : r);
                        }
                    if (!t.IsArray) return list;
                    var a = Array.CreateInstance(et, list.Count);
                    list.CopyTo(a, 0);
                    return a;
                }
                if (t.IsValueType || EngineHost.SerializableClass(t))
                {
                    if (v.ValueKind != JsonValueKind.Object) return Skip;
                    var o = current ?? Activator.CreateInstance(t, true);
                    Fill(o, v);
                    return o;
                }
            }
            catch (FormatException) { }
            catch (OverflowException) { }
            catch (InvalidOperationException) { }
            catch (InvalidCastException) { }
            return Skip;
        }
    }
}
