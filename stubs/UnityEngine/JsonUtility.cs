// Stand-in for Unity's JsonUtility, built on System.Text.Json. As in Unity: public fields and
// [SerializeField] private fields, nested [Serializable] classes, arrays and List<T>; properties
// and dictionaries are skipped, fields missing from the text keep their values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Types derived from Object, such as a MonoBehaviour, are built here like any other class,
    /// whereas Unity's FromJson throws an ArgumentException for them.
    /// </summary>
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            using (var doc = JsonDocument.Parse(json))
            {
                return (T)Read(typeof(T), doc.RootElement, true);
            }
        }

        public static string ToJson(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream))
            {
                Write(writer, obj.GetType(), obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType));
        }

        internal static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (type.IsArray) return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
            // Fields whose type derives from Object are left out of both reading and writing here,
            // whereas Unity's ToJson writes such a reference as an instanceID.
            return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(type);
        }

        private static object Read(Type type, JsonElement e, bool top = false)
        {
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : null;
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return e.TryGetInt64(out long l) ? Convert.ChangeType(l, type) : Convert.ChangeType(e.GetDouble(), type);
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => Read(elementType, x)).ToList() : new List<object>();
                if (!type.IsArray)
                {
                    var list = (IList)Activator.CreateInstance(type);
                    items.ForEach(x => list.Add(x));
                    return list;
                }
                var array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            // As in Unity, a class without a parameterless constructor is made without running one.
            var obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) == null && !type.IsValueType
                ? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type) : Activator.CreateInstance(type, true);
            if (e.ValueKind != JsonValueKind.Object) return top ? throw new ArgumentException("JSON must represent an object type.") : obj;
            foreach (var f in Fields(type))
            {
                if (e.TryGetProperty(f.Name, out var value) && value.ValueKind != JsonValueKind.Null) f.SetValue(obj, Read(f.FieldType, value));
            }
            return obj;
        }

        private static void Write(Utf8JsonWriter w, Type type, object value)
        {
            if (type == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type == typeof(float)) w.WriteNumberValue((float)value);
            else if (type == typeof(double)) w.WriteNumberValue((double)value);
            else if (type.IsPrimitive || type.IsEnum) w.WriteNumberValue(Convert.ToInt64(value));
            else if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (var item in (IEnumerable)value ?? new object[0]) Write(w, elementType, item);
                w.WriteEndArray();
            }
            else
            {
                value = value ?? Activator.CreateInstance(type, true);
                w.WriteStartObject();
                foreach (var f in Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.FieldType, f.GetValue(value));
                }
                w.WriteEndObject();
            }
        }
    }
}
