// Engine stand-in: Instantiate's copy of a hierarchy, as Unity's serializer makes it. Serialized fields are
// copied, references into the original hierarchy point at the copies, [Serializable] class fields are filled.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, from.GetType(), typeof(Component), map, 0);
                    FillSerializable((Component)pair.Value);
                }
            }
            Transform t = copy.transform;
            if (parent != null)
            {
                t.Attach(parent);
                if (worldPositionStays)
                {
                    t.position = source.transform.position;
                    t.rotation = source.transform.rotation;
                }
            }
            else
            {
                copy.inScene = true;
                Engine.roots.Add(copy);
                t.localPosition = source.transform.position;
                t.localRotation = source.transform.rotation;
            }
            Engine.RefreshActive(copy);
            return (T)(original is GameObject ? copy : map[original]);
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            Transform st = source.transform;
            GameObject copy = new GameObject(source.name, false, st is RectTransform);
            copy.tag = source.tag;
            copy.activeSelfFlag = source.activeSelfFlag;
            Transform ct = copy.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            if (st is RectTransform sr) ((RectTransform)ct).sizeDelta = sr.sizeDelta;
            map[source] = copy;
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children)
            {
                if (!child.gameObject.destroyed) CopyHierarchy(child.gameObject, map).transform.Attach(ct);
            }
            return copy;
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(IEnumerable).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static bool Serialized(FieldInfo f, bool engineType)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            return engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                bool engineType = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!Serialized(f, engineType)) continue;
                    object value = CopyValue(f.GetValue(from), f.FieldType, map, depth, out bool ok);
                    if (ok) f.SetValue(to, value);
                }
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out bool ok)
        {
            ok = true;
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && IsEngineType(type))) return value;
            if (value is UnityEventBase e) return e.CloneFor(map);
            if (value is Array a)
            {
                Type et = type.GetElementType();
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), et, map, depth, out _), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, et, map, depth, out _));
                return copy;
            }
            // Nested [Serializable] objects are copied only below depth 7 here, while Unity's
            // serializer goes to 10 levels. A field past the cut keeps the value a fresh instance
            // gives it.
            if (IsSerializableClass(type) && depth < 7)
            {
                object copy = Activator.CreateInstance(type);
                CopyFields(value, copy, type, typeof(object), map, depth + 1);
                return copy;
            }
            ok = false;
            return null;
        }

        // Unity's serializer never leaves a serialized field of a [Serializable] class null.
        internal static void FillSerializable(Component c)
        {
            // Only the component's own fields are filled here. Null [Serializable] objects nested
            // deeper, null array or list entries, and null List or array fields all stay null,
            // while Unity's serializer leaves none of these null.
            for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (Serialized(f, false) && IsSerializableClass(f.FieldType) && f.GetValue(c) == null)
                    {
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                    }
                }
            }
        }
    }
}
