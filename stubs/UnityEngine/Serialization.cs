// Stand-in for Unity's serializer as the game meets it: which fields Unity serializes, Instantiate's copy of
// an object tree (references into the tree remapped), and the blank placeholders this stand-in puts in
// serialized fields that no scene file filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class UnitySerialization
    {
        private static readonly Assembly engineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new Dictionary<(Type, bool), FieldInfo[]>();

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == engineAssembly;
        }

        // public, or [SerializeField]; not static, readonly, const or [NonSerialized].
        internal static bool IsSerializedField(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        // Serialized fields, base classes first. Without includeEngine, fields declared by this stand-in's
        // own classes (e.g. Text's text) are left out.
        internal static FieldInfo[] Fields(Type type, bool includeEngine)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue((type, includeEngine), out result))
            {
                return result;
            }
            List<Type> levels = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                levels.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type level in levels)
            {
                if (!includeEngine && IsEngineType(level))
                {
                    continue;
                }
                foreach (FieldInfo f in level.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance
                    | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (IsSerializedField(f))
                    {
                        fields.Add(f);
                    }
                }
            }
            result = fields.ToArray();
            fieldCache[(type, includeEngine)] = result;
            return result;
        }

        // Types Unity stores by value or by reference; fields of other types keep their initializer on a copy.
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                return t.GetArrayRank() == 1 && !e.IsArray && IsSerializableType(e);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type e = t.GetGenericArguments()[0];
                // A List whose elements are Lists, or an array of Lists, passes this check here
                // and is copied as serialized, while Unity serializes no nested containers and
                // leaves such a field out.
                return !e.IsArray && IsSerializableType(e);
            }
            if (t.IsValueType && IsEngineType(t))
            {
                return true;    // Vector3, Color, Quaternion...
            }
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object))
            {
                return false;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return false;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }
    }

    internal static class Placeholders
    {
        // For each null serialized field of type GameObject, Transform or a concrete component, a blank child
        // named after the field is made under the component's object and assigned. A component type that is
        // already above in this chain of placeholders is left null. Null serialized arrays and lists become
        // empty ones, and null serialized strings "".
        internal static void Fill(Component c)
        {
            Fill(c, new List<Type> { c.GetType() });
        }

        private static void Fill(Component c, List<Type> chain)
        {
            if (c.placeholdersFilled || c.destroyed || (object)c.owner == null)
            {
                return;
            }
            c.placeholdersFilled = true;
            foreach (FieldInfo f in UnitySerialization.Fields(c.GetType(), false))
            {
                Type ft = f.FieldType;
                if (f.GetValue(c) == null && UnitySerialization.IsSerializableType(ft)
                    && (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))))
                {
                    // Unity never leaves a serialized array or list null: it is empty until content fills it.
                    f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                    continue;
                }
                if (ft == typeof(string) && f.GetValue(c) == null)
                {
                    // Nor a serialized string: it reads "" until content sets it.
                    f.SetValue(c, string.Empty);
                    continue;
                }
                bool isObject = ft == typeof(GameObject);
                bool isTransform = ft == typeof(Transform) || ft == typeof(RectTransform);
                bool isComponent = !isTransform && Engine.CanAdd(ft);
                if (!isObject && !isTransform && !isComponent)
                {
                    continue;
                }
                if (f.GetValue(c) != null || (isComponent && chain.Contains(ft)))
                {
                    continue;
                }
                GameObject child = new GameObject(f.Name);
                Engine.Attach(child.rectTransform, c.owner.rectTransform);
                if (isObject)
                {
                    f.SetValue(c, child);
                }
                else if (isTransform)
                {
                    f.SetValue(c, child.rectTransform);
                }
                else
                {
                    Component added = Engine.AddComponentRaw(child, ft);
                    f.SetValue(c, added);
                    chain.Add(ft);
                    Fill(added, chain);
                    chain.RemoveAt(chain.Count - 1);
                }
            }
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || !original.Alive)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.owner;
            if ((object)source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy;
            Engine.suspend++;
            try
            {
                copy = CloneTree(source, map, pairs);
                foreach ((Component from, Component to) in pairs)
                {
                    CopyFields(from, to, map);
                }
                copy.name = source.name + "(Clone)";
                Transform t = copy.rectTransform;
                if ((object)parent != null)
                {
                    Engine.Attach(t, parent);
                }
                else if (placed)
                {
                    t.localPos = position;
                    t.localRot = rotation;
                }
                else
                {
                    t.localPos = source.rectTransform.position;
                    t.localRot = source.rectTransform.rotation;
                }
            }
            finally
            {
                Engine.suspend--;
            }
            Engine.Reconcile(copy);
            return original is GameObject ? copy : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(source.name);
            map[source] = copy;
            copy.tag = source.tag;
            copy.activeFlag = source.activeFlag;
            RectTransform from = source.rectTransform;
            RectTransform to = copy.rectTransform;
            map[from] = to;
            to.localPos = from.localPos;
            to.localRot = from.localRot;
            to.localScl = from.localScl;
            to.size = from.size;
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component added = Engine.AddComponentRaw(copy, c.GetType());
                map[c] = added;
                pairs.Add((c, added));
            }
            foreach (Transform child in from.children.ToArray())
            {
                GameObject childCopy = CloneTree(child.owner, map, pairs);
                Engine.Attach(childCopy.rectTransform, to);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in UnitySerialization.Fields(from.GetType(), true))
            {
                object value;
                if (TryCopy(f.GetValue(from), f.FieldType, map, 0, out value))
                {
                    f.SetValue(to, value);
                }
            }
        }

        // False when Unity would not serialize the field (the copy keeps its initializer value).
        private static bool TryCopy(object value, Type declared, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = null;
            if (!UnitySerialization.IsSerializableType(declared))
            {
                return false;
            }
            // A null value stays null on the copy, for arrays and lists too; Unity's own
            // serializer keeps neither null and gives an empty array or list, or a new instance of
            // a [Serializable] class, instead.
            if (value == null)
            {
                return true;
            }
            Type type = value.GetType();
            if (value is Object unityObject)
            {
                object mapped;
                copy = map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
                return true;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal
                || (type.IsValueType && UnitySerialization.IsEngineType(type)))
            {
                copy = value;
                return true;
            }
            if (value is UnityEventBase unityEvent)
            {
                copy = unityEvent.CloneFor(map);
                return true;
            }
            if (depth > 10)
            {
                return true;    // Unity's depth limit: deeper values come out null
            }
            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array newArray = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    TryCopy(array.GetValue(i), element, map, depth + 1, out item);
                    newArray.SetValue(item, i);
                }
                copy = newArray;
                return true;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList newList = (IList)Activator.CreateInstance(type);
                foreach (object entry in list)
                {
                    object item;
                    TryCopy(entry, element, map, depth + 1, out item);
                    newList.Add(item);
                }
                copy = newList;
                return true;
            }
            object composite;
            try
            {
                composite = Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                composite = RuntimeHelpers.GetUninitializedObject(type);
            }
            foreach (FieldInfo f in UnitySerialization.Fields(type, true))
            {
                object item;
                if (TryCopy(f.GetValue(value), f.FieldType, map, depth + 1, out item))
                {
                    f.SetValue(composite, item);
                }
            }
            copy = composite;
            return true;
        }

        // Instantiate of an asset (Material, Sprite...): a shallow copy.
        private static Object CloneAsset(Object original)
        {
            Object copy = original.CloneShallow();
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
