// Stand-in for the Unity engine: UnityEngine.JsonUtility. As Unity does, it reads and writes the
// public and [SerializeField] instance fields (not static, const, readonly or [NonSerialized]) of
// the given object, base class fields first; nested objects are [Serializable] classes or structs
// (or Unity's value types), with arrays and List<T> of serializable values. Fields missing from
// the JSON keep their values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            // Types derived from Object are not refused here, while Unity's FromJson throws for
            // MonoBehaviour and ScriptableObject types.
            object target = NewInstance(typeof(T));
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    ReadObject(document.RootElement, target, 0);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            return (T)target;
        }

        public static string ToJson(object obj)
        {
            if (obj == null) return string.Empty;
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    WriteObject(writer, obj, 0);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(field.FieldType, true)) yield return field;
                }
            }
        }

        private static bool IsSerializable(Type type, bool allowCollection)
        {
            if (type.IsPrimitive || type == typeof(string) || type.IsEnum) return true;
            if (allowCollection && type.IsArray && type.GetArrayRank() == 1) return IsSerializable(type.GetElementType(), false);
            if (allowCollection && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0], false);
            // A field that refers to an Object is left out of the JSON here, while Unity writes
            // such a field as an instance ID.
            if (type.IsAbstract || type.IsInterface || type.IsArray || typeof(Object).IsAssignableFrom(type)) return false;
            // List<T> is itself [Serializable], so a list of lists passes here and is written and
            // read, while Unity skips nested collections.
            return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && type.Namespace == "UnityEngine");
        }

        private static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        private static void ReadObject(JsonElement element, object target, int depth)
        {
            if (element.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                JsonElement value;
                if (!element.TryGetProperty(field.Name, out value)) continue;
                object current = field.GetValue(target);
                bool ok;
                object read = ReadValue(value, field.FieldType, current, depth, out ok);
                if (ok) field.SetValue(target, read);
            }
        }

        private static object ReadValue(JsonElement value, Type type, object current, int depth, out bool ok)
        {
            ok = true;
            if (type == typeof(string))
            {
                if (value.ValueKind == JsonValueKind.String) return value.GetString();
                if (value.ValueKind == JsonValueKind.Null) return null;
            }
            else if (type == typeof(bool))
            {
                if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False) return value.GetBoolean();
                if (value.ValueKind == JsonValueKind.Number) return value.GetDouble() != 0;
            }
            else if (type.IsEnum || type.IsPrimitive)
            {
                if (value.ValueKind == JsonValueKind.Number)
                {
                    Type numberType = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
                    object number = numberType == typeof(float) || numberType == typeof(double)
                        ? Convert.ChangeType(value.GetDouble(), numberType)
                        : Convert.ChangeType(value.TryGetInt64(out long whole) ? whole : (long)value.GetDouble(), numberType);
                    return type.IsEnum ? Enum.ToObject(type, number) : number;
                }
            }
            else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                if (value.ValueKind == JsonValueKind.Array && depth < MaxDepth)
                {
                    Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                    foreach (JsonElement item in value.EnumerateArray())
                    {
                        bool itemOk;
                        object read = ReadValue(item, elementType, null, depth + 1, out itemOk);
                        list.Add(itemOk ? read : (elementType.IsValueType ? Activator.CreateInstance(elementType) : null));
                    }
                    if (!type.IsArray) return list;
                    Array array = Array.CreateInstance(elementType, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
            }
            else if (value.ValueKind == JsonValueKind.Object && depth < MaxDepth)
            {
                object target = current ?? NewInstance(type);
                ReadObject(value, target, depth + 1);
                return target;
            }
            ok = false;
            return null;
        }

        private static void WriteObject(Utf8JsonWriter writer, object obj, int depth)
        {
            writer.WriteStartObject();
            foreach (FieldInfo field in Fields(obj.GetType()))
            {
                writer.WritePropertyName(field.Name);
                WriteValue(writer, field.GetValue(obj), field.FieldType, depth);
            }
            writer.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter writer, object value, Type type, int depth)
        {
            if (type == typeof(string)) writer.WriteStringValue((string)value ?? string.Empty);
            else if (type == typeof(bool)) writer.WriteBooleanValue((bool)value);
            else if (type == typeof(float)) writer.WriteNumberValue((float)value);
            else if (type == typeof(double)) writer.WriteNumberValue((double)value);
            else if (type == typeof(char)) writer.WriteNumberValue((char)value);
            else if (type.IsEnum || type.IsPrimitive)
            {
                if (type == typeof(ulong) || (type.IsEnum && Enum.GetUnderlyingType(type) == typeof(ulong))) writer.WriteNumberValue(Convert.ToUInt64(value));
                else writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (type.IsArray || type.IsGenericType)
            {
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                writer.WriteStartArray();
                if (value != null && depth < MaxDepth)
                {
                    foreach (object item in (IEnumerable)value) WriteValue(writer, item, elementType, depth + 1);
                }
                writer.WriteEndArray();
            }
            else if (depth < MaxDepth) WriteObject(writer, value ?? NewInstance(type), depth + 1);
            else writer.WriteNullValue();
        }
    }
}
