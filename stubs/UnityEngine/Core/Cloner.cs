// Stand-in for Unity's Instantiate: a deep clone of an object tree whose references inside the
// clone point into the clone; written for this project, not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    /// <summary>
    /// Builds the whole clone tree first, recording each original GameObject, Transform and
    /// Component against its copy in one map. It then copies component fields through that map, so
    /// Object references into the original tree point into the clone and all others stay shared.
    /// Only then does each new component go to Engine.ComponentAdded. A field is copied only if
    /// SerializedFields yields it, and plain values are copied deeply per field.
    /// </summary>
    internal static class Cloner
    {
        private static readonly Assembly standIn = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                AssetDatabase.Track(copy);
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CreateTree(sourceObject.transform, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
                else if (pair.Key is Transform t)
                {
                    CopyTransform(t, (Transform)pair.Value);
                }
            }
            clone.name = sourceObject.name + "(Clone)";

            Transform ct = clone.transform;
            if (parent != null)
            {
                Engine.RemoveRoot(clone);
                ct.m_Parent = parent;
                parent.children.Add(ct);
                if (worldPositionStays && !position.HasValue)
                {
                    // The source root's local position and rotation are applied as the clone's
                    // world pose. For a source without a parent these equal its world pose, as in
                    // Unity. For a child source they differ from Unity, which keeps the source's
                    // world pose.
                    Vector3 worldPos = ct.m_LocalPosition;
                    Quaternion worldRot = ct.m_LocalRotation;
                    ct.position = worldPos;
                    ct.rotation = worldRot;
                }
            }
            if (position.HasValue)
            {
                ct.position = position.Value;
            }
            if (rotation.HasValue)
            {
                ct.rotation = rotation.Value;
            }

            // The whole tree exists before any Awake runs, as in the engine.
            foreach (Transform t in ct.SelfAndDescendants())
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    Engine.ComponentAdded(c);
                }
            }
            if (original is Component originalComponent)
            {
                return map[originalComponent];
            }
            return clone;
        }

        private static GameObject CreateTree(Transform source, Dictionary<Object, Object> map)
        {
            GameObject src = source.gameObject;
            GameObject go = new GameObject(src.name, false, source.GetType());
            go.activeSelfFlag = src.activeSelfFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[source] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.children)
            {
                if (child.gameObject.destroyed)
                {
                    continue;
                }
                GameObject childCopy = CreateTree(child, map);
                Engine.RemoveRoot(childCopy);
                childCopy.transform.m_Parent = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyTransform(Transform from, Transform to)
        {
            to.m_LocalPosition = from.m_LocalPosition;
            to.m_LocalRotation = from.m_LocalRotation;
            to.m_LocalScale = from.m_LocalScale;
            if (from is RectTransform rf && to is RectTransform rt)
            {
                rt.m_AnchorMin = rf.m_AnchorMin;
                rt.m_AnchorMax = rf.m_AnchorMax;
                rt.m_Pivot = rf.m_Pivot;
                rt.m_SizeDelta = rf.m_SizeDelta;
            }
        }

        /// <summary>The fields the engine would serialize: all of a stand-in class, public or [SerializeField] of a game class.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly && t.Assembly != standIn)
                    {
                        continue;
                    }
                    if (t.Assembly == standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        yield return f;
                    }
                }
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object value = f.GetValue(from);
                if (!TryCloneValue(value, f.FieldType, f.DeclaringType.Assembly == standIn, map, out object copy))
                {
                    continue;
                }
                f.SetValue(to, copy);
            }
        }

        private static bool TryCloneValue(object value, Type declared, bool standInField, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            if (value == null)
            {
                return true;
            }
            if (value is Object obj)
            {
                copy = map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                return true;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return true;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == standIn || type.IsGenericType)
                {
                    return true;
                }
                object boxed = RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, boxed, map);
                copy = boxed;
                return true;
            }
            if (value is Delegate)
            {
                return standInField;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    TryCloneValue(source.GetValue(i), type.GetElementType(), standInField, map, out object element);
                    array.SetValue(element, i);
                }
                copy = array;
                return true;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                if (type.GetGenericTypeDefinition() == typeof(Dictionary<,>) && !standInField)
                {
                    return false;
                }
                IEnumerable source = (IEnumerable)value;
                object collection = Activator.CreateInstance(type);
                if (collection is IList list)
                {
                    foreach (object item in source)
                    {
                        TryCloneValue(item, type.GetGenericArguments()[0], standInField, map, out object element);
                        list.Add(element);
                    }
                }
                else
                {
                    IDictionary dict = (IDictionary)collection;
                    foreach (DictionaryEntry entry in (IDictionary)value)
                    {
                        TryCloneValue(entry.Value, typeof(object), standInField, map, out object element);
                        dict[entry.Key] = element;
                    }
                }
                copy = collection;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == standIn)
            {
                object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, instance, map);
                copy = instance;
                return true;
            }
            return standInField;
        }
    }
}
