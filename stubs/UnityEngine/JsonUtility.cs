// Stand-in for UnityEngine.JsonUtility: fills public and [SerializeField] fields from JSON and writes them back.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type.IsArray || EngineHost.IsList(type) || type.IsPrimitive || type == typeof(string)) throw new ArgumentException("JSON must represent an object type.");
            var o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Activator.CreateInstance(type, true);
            using (var doc = JsonDocument.Parse(json)) Fill(o, doc.RootElement);
            return o;
        }

        static void Fill(object o, JsonElement e)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in EngineHost.Fields(o.GetType()))
                if (EngineHost.Serialized(f) && e.TryGetProperty(f.Name, out var v))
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

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void Write(Utf8JsonWriter w, object o, int depth)
        {
            w.WriteStartObject();
            foreach (var f in EngineHost.Fields(o.GetType()))
            {
                if (!EngineHost.Serialized(f) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var v = f.GetValue(o);
                if (!Writable(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                Value(w, f.FieldType, v, depth);
            }
            w.WriteEndObject();
        }
        static bool Writable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || EngineHost.IsList(t) || (t.IsValueType && t.Namespace == "UnityEngine") || EngineHost.SerializableClass(t);
        static void Value(Utf8JsonWriter w, Type t, object v, int depth)
        {
            switch (v)
            {
                case null when t == typeof(string): w.WriteStringValue(""); return;
                case null when t.IsArray || EngineHost.IsList(t): w.WriteStartArray(); w.WriteEndArray(); return;
                case null: if (depth < 7) Write(w, Activator.CreateInstance(t, true), depth + 1); else w.WriteNullValue(); return;
                case string s: w.WriteStringValue(s); return;
                case bool b: w.WriteBooleanValue(b); return;
                case float f: w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double d: w.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case Enum e: w.WriteNumberValue(Convert.ToInt64(e)); return;
                case IList l:
                    var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                    w.WriteStartArray();
                    foreach (var x in l) Value(w, et, x, depth + 1);
                    w.WriteEndArray();
                    return;
            }
            if (t.IsPrimitive) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (depth < 7) Write(w, v, depth + 1);
            else w.WriteNullValue();
        }
    }
}
