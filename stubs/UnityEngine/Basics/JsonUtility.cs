// Stand-in for UnityEngine.JsonUtility: Unity's field rules, with the parsing handed to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : WriteObject(obj).ToString(prettyPrint ? Formatting.Indented : Formatting.None);

        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : Populate(Create(type), Parse(json));
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { if (!string.IsNullOrEmpty(json)) Populate(objectToOverwrite, Parse(json)); }

        internal static JObject Parse(string json) => JObject.Load(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });

        static object Create(Type t)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t);
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type Elem(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static IEnumerable<FieldInfo> Fields(Type type) => Object.SerializedFields(type).Where(f =>
        {
            var e = f.FieldType.IsArray || IsList(f.FieldType) ? Elem(f.FieldType) : f.FieldType;
            return e.Assembly != typeof(object).Assembly || e.IsPrimitive || e.IsEnum || e == typeof(string);
        });

        static JObject WriteObject(object obj)
        {
            if (obj is ISerializationCallbackReceiver r) r.OnBeforeSerialize();
            var jo = new JObject();
            foreach (var f in Fields(obj.GetType())) jo[f.Name] = Write(f.GetValue(obj), f.FieldType);
            return jo;
        }

        static JToken Write(object v, Type t)
        {
            // Writes an asset reference as its asset path string, or null when it is unset or
            // destroyed, and Read loads it back through Resources.Load. Unity's JsonUtility writes
            // an object holding an instanceID instead.
            if (typeof(Object).IsAssignableFrom(t)) return new JValue(v is Object o && o ? o.assetPath : null);
            if (t == typeof(string)) return new JValue((string)v ?? "");
            if (t.IsEnum) return new JValue(Convert.ToInt64(v));
            if (t.IsPrimitive) return new JValue(v);
            if (t.IsArray || IsList(t))
            {
                var a = new JArray();
                if (v != null) foreach (var x in (IList)v) a.Add(Write(x, Elem(t)));
                return a;
            }
            return v == null ? new JObject() : WriteObject(v);
        }

        static object Populate(object obj, JObject jo)
        {
            foreach (var f in Fields(obj.GetType()))
                if (jo.TryGetValue(f.Name, out var tok)) f.SetValue(obj, Read(tok, f.FieldType, f.GetValue(obj)));
            if (obj is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
            return obj;
        }

        static object Read(JToken tok, Type t, object old)
        {
            if (typeof(Object).IsAssignableFrom(t)) return tok.Type == JTokenType.String ? Resources.Load((string)tok, t) : null;
            if (tok.Type == JTokenType.Null) return t.IsValueType ? old : null;
            if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, (string)tok) : Enum.ToObject(t, (long)tok);
            if (t.IsPrimitive || t == typeof(string)) return Convert.ChangeType(((JValue)tok).Value, t, CultureInfo.InvariantCulture);
            if (tok is JArray ja)
            {
                var e = Elem(t);
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(e, ja.Count);
                    for (int i = 0; i < ja.Count; i++) arr.SetValue(Read(ja[i], e, null), i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in ja) list.Add(Read(x, e, null));
                return list;
            }
            return tok is JObject jo ? Populate(old ?? Create(t), jo) : old;
        }
    }
}
