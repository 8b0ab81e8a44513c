// Plain stand-in for UnityEngine.JsonUtility with Unity's rules: only public fields (not static,
// readonly or [NonSerialized]) of serializable types count: primitives, strings, enums,
// [Serializable] classes and structs, arrays and List<T> of those; properties and dictionaries are
// ignored. Keys missing from the JSON keep the field's initial value, but a nested class or list
// that is missing or a JSON null comes back empty, as Unity never leaves those null (down to its
// serialization depth limit of 10 nested classes). The JSON itself is read and written by
// Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        const int max_depth = 10;

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            JObject data = parse(json) as JObject;
            if (data == null) throw new ArgumentException("JSON must represent an object type.");
            object target = create(typeof(T));
            populate(target, data, 0);
            return (T)target;
        }

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return to_token(obj, obj.GetType()).ToString(prettyPrint ? Formatting.Indented : Formatting.None);
        }

        static JToken parse(string json)
        {
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    return JToken.ReadFrom(reader);
                }
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        static object create(Type type)
        {
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return FormatterServices.GetUninitializedObject(type);
            }
            return Activator.CreateInstance(type, true);
        }

        /// The fields Unity serializes, base class fields first.
        static List<FieldInfo> fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
            List<FieldInfo> result = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                // Only public fields are read, so private fields marked [SerializeField] are
                // skipped; Unity's serializer includes them.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && !f.IsInitOnly && serializable(f.FieldType)) result.Add(f);
                }
            }
            return result;
        }

        static bool is_list(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static Type element_type(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        }

        static bool serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if ((t.IsArray && t.GetArrayRank() == 1) || is_list(t))
            {
                Type e = element_type(t);
                return !e.IsArray && !is_list(e) && serializable(e);
            }
            // UnityEngine.Object fields are skipped entirely here, where Unity's ToJson writes
            // such a reference as an instance ID.
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            if (t.Assembly == typeof(object).Assembly || t.Assembly == typeof(Uri).Assembly) return false;
            return t.IsSerializable || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        static void populate(object target, JObject data, int depth)
        {
            foreach (FieldInfo f in fields(target.GetType()))
            {
                JToken token;
                if (!data.TryGetValue(f.Name, out token) && (depth >= max_depth || f.FieldType == typeof(string) || f.GetValue(target) != null)) continue;
                try
                {
                    f.SetValue(target, convert(token, f.FieldType, depth));
                }
                catch (Exception)
                {
                    // A value of the wrong kind leaves the field as it was.
                }
            }
        }

        static object convert(JToken token, Type type, int depth)
        {
            bool is_null = token == null || token.Type == JTokenType.Null;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                if (is_null) return type == typeof(string) ? null : Activator.CreateInstance(type);
                return token.ToObject(type);
            }
            if (type.IsArray || is_list(type))
            {
                Type e = element_type(type);
                IList items = new List<object>();
                JArray array = token as JArray;
                if (array != null)
                {
                    foreach (JToken item in array) items.Add(convert(item, e, depth));
                }
                if (type.IsArray)
                {
                    Array result = Array.CreateInstance(e, items.Count);
                    items.CopyTo(result, 0);
                    return result;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            object instance = create(type);
            populate(instance, token as JObject ?? new JObject(), depth + 1);
            return instance;
        }

        static JToken to_token(object value, Type type)
        {
            if (type == typeof(string)) return new JValue(value == null ? "" : (string)value);
            if (type.IsEnum) return new JValue(Convert.ToInt64(value));
            if (type.IsPrimitive) return new JValue(value);
            if (type.IsArray || is_list(type))
            {
                JArray array = new JArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value) array.Add(to_token(item, element_type(type)));
                }
                return array;
            }
            if (value == null) value = create(type);
            JObject data = new JObject();
            foreach (FieldInfo f in fields(type)) data.Add(f.Name, to_token(f.GetValue(value), f.FieldType));
            return data;
        }
    }
}
