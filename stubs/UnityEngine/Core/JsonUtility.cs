// Stand-in for UnityEngine (JSONSerializeModule): JsonUtility, with Unity's serialization rules.
// Serialized: public or [SerializeField] instance fields (not static, readonly, const or
// [NonSerialized]) of the object's type and its base types, base fields first, whose type is a
// primitive, string, enum (written as its number), UnityEngine.Object reference (written as
// {"instanceID":N}, not read back), a [Serializable] class or struct of the game, or a T[] /
// List<T> of those. Dictionaries, properties, interfaces and abstract types are skipped.
// Null strings write "", null lists "[]", null [Serializable] objects their default values; a JSON
// null reads back as "" or a default object. A key missing from the JSON leaves its field as it is.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

// IsNotSerialized and TypeAttributes.Serializable read [NonSerialized]/[Serializable] as Unity does.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> s_Fields = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type type = obj.GetType();
            if (obj is Object && !(obj is MonoBehaviour) && !(obj is ScriptableObject))
                throw new ArgumentException("JsonUtility.ToJson does not support engine types.");
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions
            {
                Indented = prettyPrint,
                IndentSize = 4,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                SkipValidation = true
            }))
            {
                if (IsLeaf(type) || IsCollection(type, out _)) { w.WriteStartObject(); w.WriteEndObject(); }
                else WriteObject(w, obj, type, 0);
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (type.IsAbstract || type.IsInterface || typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            using var doc = Parse(json);
            object obj = CreateInstance(type);
            PopulateObject(obj, doc.RootElement, type);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (objectToOverwrite is Object && !(objectToOverwrite is MonoBehaviour) && !(objectToOverwrite is ScriptableObject))
                throw new ArgumentException("Engine types cannot be overwritten from JSON outside of the Editor.");
            using var doc = Parse(json);
            PopulateObject(objectToOverwrite, doc.RootElement, objectToOverwrite.GetType());
        }

        static JsonDocument Parse(string json)
        {
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (doc.RootElement.ValueKind != JsonValueKind.Object)
            {
                doc.Dispose();
                throw new ArgumentException("JSON must represent an object type.");
            }
            return doc;
        }

        // ---- which fields and types are serialized ----

        // The engine's own object base types hold no fields that JSON carries.
        static bool IsEngineBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

        internal static FieldInfo[] SerializedFields(Type type) => s_Fields.GetOrAdd(type, t =>
        {
            var levels = new List<Type>();
            for (Type c = t; c != null && c != typeof(object) && c != typeof(ValueType) && !IsEngineBase(c); c = c.BaseType)
                levels.Add(c);
            levels.Reverse();
            var result = new List<FieldInfo>();
            foreach (Type level in levels)
            {
                foreach (FieldInfo f in level.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSupported(f.FieldType)) continue;
                    result.Add(f);
                }
            }
            return result.ToArray();
        });

        static bool IsLeaf(Type t) =>
            t.IsEnum || t == typeof(string) || t == typeof(bool) || t == typeof(char) ||
            t == typeof(byte) || t == typeof(sbyte) || t == typeof(short) || t == typeof(ushort) ||
            t == typeof(int) || t == typeof(uint) || t == typeof(long) || t == typeof(ulong) ||
            t == typeof(float) || t == typeof(double);

        static bool IsCollection(Type t, out Type element)
        {
            element = null;
            if (t.IsArray) { if (t.GetArrayRank() != 1) return false; element = t.GetElementType(); return true; }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { element = t.GetGenericArguments()[0]; return true; }
            return false;
        }

        static bool IsCustomSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsAbstract || t.IsInterface || t.IsPointer || t.IsByRef) return false;
            if (t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System.", StringComparison.Ordinal))) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static bool IsSupported(Type t)
        {
            if (IsLeaf(t) || typeof(Object).IsAssignableFrom(t)) return true;
            if (IsCollection(t, out Type e))
                return !IsCollection(e, out _) && (IsLeaf(e) || typeof(Object).IsAssignableFrom(e) || IsCustomSerializable(e));
            return IsCustomSerializable(t);
        }

        static object CreateInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null) return RuntimeHelpers.GetUninitializedObject(t);
            try { return ctor.Invoke(null); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        // ---- writing ----

        static void WriteObject(Utf8JsonWriter w, object obj, Type type, int depth)
        {
            if (obj is ISerializationCallbackReceiver receiver) receiver.OnBeforeSerialize();
            w.WriteStartObject();
            foreach (FieldInfo f in SerializedFields(type))
            {
                Type ft = f.FieldType;
                // Past the depth limit nested objects are left out, as Unity does.
                if (depth >= MaxDepth && !IsLeaf(ft) && !typeof(Object).IsAssignableFrom(ft)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), ft, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object value, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)value ?? ""); return; }
            if (t.IsEnum) { WriteInteger(w, value, Enum.GetUnderlyingType(t)); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)value); return; }
            if (t == typeof(float)) { WriteReal(w, (float)value, true); return; }
            if (t == typeof(double)) { WriteReal(w, (double)value, false); return; }
            if (t == typeof(char)) { w.WriteNumberValue((int)(char)value); return; }
            if (IsLeaf(t)) { WriteInteger(w, value, t); return; }
            if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", value is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
                return;
            }
            if (IsCollection(t, out Type e))
            {
                w.WriteStartArray();
                if (value is IList list)
                    foreach (object item in list) WriteValue(w, item, e, depth);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, value ?? CreateInstance(t), t, depth);
        }

        static void WriteInteger(Utf8JsonWriter w, object value, Type t)
        {
            if (t == typeof(ulong)) w.WriteNumberValue(Convert.ToUInt64(value));
            else w.WriteNumberValue(Convert.ToInt64(value));
        }

        // Reals keep a decimal point (1 is written 1.0), as Unity writes them.
        static void WriteReal(Utf8JsonWriter w, double value, bool single)
        {
            if (double.IsNaN(value)) { w.WriteStringValue("NaN"); return; }
            if (double.IsInfinity(value)) { w.WriteStringValue(value > 0 ? "Infinity" : "-Infinity"); return; }
            string s = single ? ((float)value).ToString("R", CultureInfo.InvariantCulture) : value.ToString("R", CultureInfo.InvariantCulture);
            if (s.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) s += ".0";
            w.WriteRawValue(s, true);
        }

        // ---- reading ----

        static void PopulateObject(object obj, JsonElement el, Type type)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (!el.TryGetProperty(f.Name, out JsonElement v) && !TryOldName(el, f, out v)) continue;
                if (TryRead(v, f.FieldType, f.GetValue(obj), out object result)) f.SetValue(obj, result);
            }
            if (obj is ISerializationCallbackReceiver receiver) receiver.OnAfterDeserialize();
        }

        static bool TryOldName(JsonElement el, FieldInfo f, out JsonElement v)
        {
            foreach (var a in f.GetCustomAttributes<UnityEngine.Serialization.FormerlySerializedAsAttribute>(false))
                if (a.oldName != null && el.TryGetProperty(a.oldName, out v)) return true;
            v = default;
            return false;
        }

        // Returns false when the JSON value does not fit the type; the field then keeps its value.
        static bool TryRead(JsonElement v, Type t, object current, out object result)
        {
            result = null;
            if (t == typeof(string))
            {
                // Unity keeps no null strings: a JSON null reads as "".
                if (v.ValueKind == JsonValueKind.Null) { result = ""; return true; }
                if (v.ValueKind != JsonValueKind.String) return false;
                result = v.GetString();
                return true;
            }
            if (t == typeof(bool))
            {
                if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) { result = v.GetBoolean(); return true; }
                if (v.ValueKind == JsonValueKind.Number) { result = v.GetDouble() != 0; return true; }
                return false;
            }
            if (t.IsEnum)
            {
                if (v.ValueKind == JsonValueKind.Number && TryNumber(v, Enum.GetUnderlyingType(t), out object n)) { result = Enum.ToObject(t, n); return true; }
                if (v.ValueKind == JsonValueKind.String && Enum.TryParse(t, v.GetString(), true, out object named)) { result = named; return true; }
                return false;
            }
            if (IsLeaf(t)) return TryNumber(v, t, out result);
            if (typeof(Object).IsAssignableFrom(t)) return false;
            if (IsCollection(t, out Type e))
            {
                if (v.ValueKind != JsonValueKind.Array) return false;
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (JsonElement item in v.EnumerateArray())
                {
                    if (TryRead(item, e, null, out object r)) items.Add(r);
                    else items.Add(IsCustomSerializable(e) ? CreateInstance(e) : e.IsValueType ? Activator.CreateInstance(e) : (e == typeof(string) ? "" : null));
                }
                if (t.IsArray)
                {
                    Array arr = Array.CreateInstance(e, items.Count);
                    items.CopyTo(arr, 0);
                    result = arr;
                }
                else result = items;
                return true;
            }
            // Unity keeps no null [Serializable] objects: a JSON null reads as a default instance.
            if (v.ValueKind == JsonValueKind.Null) { result = CreateInstance(t); return true; }
            if (v.ValueKind != JsonValueKind.Object) return false;
            object target = current ?? CreateInstance(t);
            PopulateObject(target, v, t);
            result = target;
            return true;
        }

        static bool TryNumber(JsonElement v, Type t, out object result)
        {
            result = null;
            double d;
            if (v.ValueKind == JsonValueKind.Number) d = v.GetDouble();
            else if (v.ValueKind == JsonValueKind.String && double.TryParse(v.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed)) d = parsed;
            else return false;
            if (t == typeof(float)) { result = (float)d; return true; }
            if (t == typeof(double)) { result = d; return true; }
            if (v.ValueKind == JsonValueKind.Number)
            {
                if (t == typeof(ulong) && v.TryGetUInt64(out ulong ul)) { result = ul; return true; }
                if (v.TryGetInt64(out long l))
                {
                    try { result = Convert.ChangeType(l, t, CultureInfo.InvariantCulture); return true; }
                    catch (OverflowException) { return false; }
                }
            }
            if (double.IsNaN(d) || double.IsInfinity(d)) return false;
            try { result = Convert.ChangeType(Math.Truncate(d), t, CultureInfo.InvariantCulture); return true; }
            catch (OverflowException) { return false; }
        }
    }
}
