// Stand-in for the Unity engine (engine not available here): Instantiate's deep copy. The object tree is
// copied with its components; fields are copied as Unity serializes them (engine components: all their
// state; scripts: public and [SerializeField] fields of serializable types), and references to objects
// inside the copied tree are pointed at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.PlayerLoop;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly Engine = typeof(Object).Assembly;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
                return original.CloneAsset();

            var map = new Dictionary<object, object>(RefComparer.Instance);
            Runner.BeginLoad();
            try
            {
                GameObject copy = CopyTree(source, map);
                copy.name = source.name + "(Clone)";
                if (position.HasValue)
                    copy.transform.position = position.Value;
                if (rotation.HasValue)
                    copy.transform.rotation = rotation.Value;
                foreach (KeyValuePair<object, object> pair in map)
                    if (pair.Key is Component c && !(c is Transform))
                        CopyFields(c, pair.Value, typeof(Component), map, 0);
                return (Object)map[original];
            }
            finally
            {
                Runner.EndLoad();
            }
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.SetActive(source.activeSelf);
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            map[source] = go;
            map[from] = to;
            foreach (Component c in source._components)
                if (!(c is Transform) && !c._destroyed)
                    map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (Transform child in from._children)
                if (!child._destroyed)
                    CopyTree(child.gameObject, map).transform.SetParent(to, false);
            return go;
        }

        static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != stop && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Assembly == Engine;
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
                        continue;
                    f.SetValue(to, Copy(f.GetValue(from), map, depth));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            if (t.Assembly == Engine)
                return t.IsValueType;
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object Copy(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null:
                case string _:
                    return value;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++)
                        arr.SetValue(Copy(a.GetValue(i), map, depth), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                        copy.Add(Copy(item, map, depth));
                    return copy;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || (t.IsValueType && t.Assembly == Engine) || depth > 10)
                return value;
            object clone = t.IsValueType ? value
                : t.GetConstructor(Fields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true)
                : FormatterServices.GetUninitializedObject(t);
            CopyFields(value, clone, null, map, depth + 1);
            return clone;
        }
    }
}
