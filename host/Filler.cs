// Does Unity's scene and prefab loading for the host: creates the objects that the game's serialized fields would point at.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GALDARA.Jalvirio.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// One scene's table: "Class.field" or "Class.field.EnumMember" gives the component class for a slot
    /// (where it is not the class named after the enum member), the serialized value to set, or for a plain
    /// array the number of elements to create;
    /// "Class:label" gives the message key of a text label added to that class's object; "Class:child" a component
    /// class for a child object that the code finds by GetComponentInChildren (the label then goes under it);
    /// "Class.field:parent" the name of an object put between the class's object and the field's, for code that
    /// reaches the field's parent, or of a field of the class filled before it, whose object then holds it (a button's text).
    /// </summary>
    public sealed class SceneTable : Dictionary<string, object>
    {
    }

    public static class Filler
    {
        private static readonly Assembly GameAssembly = typeof(GameGlobalManagerBase).Assembly;
        private static Transform templates;
        private static SceneTable table;

        /// <summary>Creates one root object holding the given component, filling its fields and those of what it creates.</summary>
        public static T Root<T>(SceneTable sceneTable, string name = null) where T : Component
        {
            table = sceneTable;
            var holder = new GameObject("Templates");
            holder.SetActive(false);
            templates = holder.transform;
            return (T)Make(name ?? typeof(T).Name, null, typeof(T), false, 0);
        }

        public static Component Make(string name, Transform parent, Type type, bool template, int depth)
        {
            var go = new GameObject(name);
            go.transform.SetParent(template ? templates : parent, false);
            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type)) return go.transform;
            var c = go.AddComponent(type);
            Fill(c, depth);
            return c;
        }

        private static void Fill(Component c, int depth)
        {
            var type = c.GetType();
            if (c is UiBase)
            {
                if (c.GetComponent<Canvas>() == null) c.gameObject.AddComponent<Canvas>();
                if (c.GetComponent<CanvasGroup>() == null) c.gameObject.AddComponent<CanvasGroup>();
            }
            // A button or toggle as Unity creates it: with an Image as its target graphic.
            if (c is UnityEngine.UI.Selectable && c.GetComponent<UnityEngine.UI.Graphic>() == null) c.gameObject.AddComponent<UnityEngine.UI.Image>();
            var labelParent = c.transform;
            if (Lookup(type, "", ":child") is Type child) labelParent = Make(child.Name, c.transform, child, false, depth).transform;
            if (Lookup(type, "", ":label") is string key)
            {
                var label = Make("Label", labelParent, typeof(UiAutoReplaceText), false, depth);
                typeof(UiAutoReplaceText).GetField("messageKeyString", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(label, key);
            }
            foreach (var f in Fields(type))
            {
                var entry = Lookup(type, "." + f.Name, "");
                if (entry != null && !(entry is Type) && !(entry is int && f.FieldType.IsArray))
                {
                    f.SetValue(c, entry);
                    continue;
                }
                var value = f.GetValue(c);
                if (value == null) f.SetValue(c, value = Empty(f.FieldType));
                if (value is Object o && o || value is Array a && a.Cast<object>().Any(x => x != null) || depth > 8) continue;
                bool template = f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                if (f.FieldType.IsArray)
                {
                    var names = EnumNames(f, c) ?? Numbered(f.Name, entry as int? ?? ((Array)value).Length);
                    if (names == null) continue;
                    var element = f.FieldType.GetElementType();
                    var array = Array.CreateInstance(element, names.Length);
                    for (int i = 0; i < names.Length; i++)
                    {
                        if (!IsObject(element))
                        {
                            if (!element.IsValueType && element != typeof(string)) array.SetValue(Activator.CreateInstance(element), i);
                            continue;
                        }
                        var slot = Lookup(type, $".{f.Name}.{names[i]}", "") as Type ?? Concrete(element) ?? Find(names[i], element);
                        if (slot != null) array.SetValue(Ref(Make(names[i], c.transform, slot, template, depth + 1), element), i);
                    }
                    f.SetValue(c, array);
                }
                else if (IsObject(f.FieldType))
                {
                    var slot = entry as Type ?? Concrete(f.FieldType);
                    if (slot == null) continue;
                    if (f.Name.IndexOf("cache", StringComparison.OrdinalIgnoreCase) >= 0 && slot != typeof(GameObject))
                        f.SetValue(c, c.GetComponent(slot) ?? c.gameObject.AddComponent(slot));
                    else
                    {
                        var parent = Lookup(type, "." + f.Name, ":parent") is string holder
                            ? ((Fields(type).FirstOrDefault(h => h.Name == holder)?.GetValue(c) as Component)?.transform ?? Make(holder, c.transform, typeof(GameObject), false, depth) as Transform)
                            : c.transform;
                        f.SetValue(c, Ref(Make(f.Name, parent, slot, template, depth + 1), f.FieldType));
                    }
                }
            }
        }

        /// <summary>What Unity's loading leaves in a serialized field that holds nothing: never null but for object references.</summary>
        private static object Empty(Type t)
        {
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t == typeof(string)) return "";
            if (IsObject(t) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsSerializable)
                || t.Assembly == typeof(object).Assembly && !t.IsGenericType) return null;
            return Activator.CreateInstance(t, true);
        }

        private static object Ref(Component made, Type wanted) => wanted == typeof(GameObject) ? (object)made.gameObject : made;

        private static object Lookup(Type type, string member, string suffix)
        {
            for (var t = type; t != null && t.Assembly == GameAssembly; t = t.BaseType)
                if (table.TryGetValue(t.Name + member + suffix, out var v)) return v;
            return null;
        }

        /// <summary>The game's serialized fields (public or [SerializeField]) of the class and its game base classes.</summary>
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t.Assembly == GameAssembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)
                        yield return f;
        }

        private static bool IsObject(Type t) => typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject);

        private static Type Concrete(Type t) => t.IsAbstract ? null : t;

        private static Type Find(string name, Type baseType) =>
            GameAssembly.GetTypes().FirstOrDefault(t => t.Name == name && !t.IsAbstract && baseType.IsAssignableFrom(t));

        /// <summary>Names for a plain array's elements: its length comes from the table (an int) or from the field's initializer.</summary>
        private static string[] Numbered(string name, int count) => count == 0 ? null : Enumerable.Range(0, count).Select(i => name + i).ToArray();

        /// <summary>The enum that an [EnumArray] field is indexed by: given as a type, or as the name of a member returning it.</summary>
        private static string[] EnumNames(FieldInfo f, Component c)
        {
            var data = f.GetCustomAttributesData().FirstOrDefault(a => a.AttributeType.Name == "EnumArrayAttribute");
            if (data == null || data.ConstructorArguments.Count == 0) return null;
            var arg = data.ConstructorArguments[0].Value;
            if (arg is IReadOnlyCollection<CustomAttributeTypedArgument> list) arg = list.FirstOrDefault().Value;
            if (arg is string name)
            {
                var flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
                arg = c.GetType().GetProperty(name, flags)?.GetValue(c) ?? c.GetType().GetField(name, flags)?.GetValue(c);
            }
            return arg is Type e && e.IsEnum ? Enum.GetNames(e) : null;
        }
    }
}
