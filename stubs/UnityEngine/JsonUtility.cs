// Stand-in of the Unity engine's JsonUtility: public fields and [SerializeField] private ones, enums as numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : Write(obj).ToJsonString();
        }

        public static T FromJson<T>(string json)
        {
            return (T)Read(JsonNode.Parse(json), typeof(T), null);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Read(JsonNode.Parse(json), objectToOverwrite.GetType(), objectToOverwrite);
        }

        // Fields up to the engine's own base types; references to engine objects and dictionaries are not serialized.
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var types = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t.Namespace != "UnityEngine"; t = t.BaseType) types.Insert(0, t);
            // Nested class and struct fields are serialized whether or not their type is marked
            // [Serializable], which Unity requires.
            return types.SelectMany(t => t.GetFields(flags)).Where(f =>
                (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly &&
                !typeof(Object).IsAssignableFrom(f.FieldType) && !typeof(IDictionary).IsAssignableFrom(f.FieldType));
        }

        static JsonNode Write(object value)
        {
            if (value == null) return null;
            var type = value.GetType();
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (value is string || type.IsPrimitive) return JsonSerializer.SerializeToNode(value, type);
            var list = value as IList;
            if (list != null) return new JsonArray(list.Cast<object>().Select(Write).ToArray());
            var obj = new JsonObject();
            foreach (var field in Fields(type)) obj[field.Name] = Write(field.GetValue(value));
            return obj;
        }

        static object Read(JsonNode node, Type type, object existing)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<long>());
            if (type == typeof(string) || type.IsPrimitive) return node.Deserialize(type);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = node.AsArray().Select(item => Read(item, itemType, null)).ToList();
                var list = type.IsArray ? Array.CreateInstance(itemType, items.Count) : (IList)Activator.CreateInstance(type);
                for (var i = 0; i < items.Count; ++i)
                {
                    if (type.IsArray) list[i] = items[i];
                    else list.Add(items[i]);
                }
                return list;
            }
            // Like Unity, a class without a parameterless constructor is made without running one.
            var obj = existing ?? (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
            var fields = node.AsObject();
            foreach (var field in Fields(type))
            {
                JsonNode child;
                if (fields.TryGetPropertyValue(field.Name, out child)) field.SetValue(obj, Read(child, field.FieldType, field.GetValue(obj)));
            }
            return obj;
        }
    }
}
