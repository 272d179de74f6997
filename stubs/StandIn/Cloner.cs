// The stand-in's Object.Instantiate: clones a GameObject hierarchy with its components, copying the
// fields Unity serializes (public or [SerializeField], not [NonSerialized] or readonly), deep for arrays,
// lists and [Serializable] classes, with references into the cloned hierarchy pointed at the clones.
// The clone's components then get Awake and OnEnable as the clone becomes active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    internal static class Cloner
    {
        public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original is GameObject go) return CloneGameObject(go, parent, position, rotation);
            if (original is Component c)
            {
                GameObject cloneGO = CloneGameObject(c.gameObject, parent, position, rotation);
                return cloneGO.m_components[c.gameObject.m_components.IndexOf(c)];
            }
            // A shallow memberwise copy: fields holding arrays, lists or class instances are
            // shared with the original, unlike Unity, which copies the serialized data into the
            // new object.
            Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            copy.NewInstanceId();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneGameObject(GameObject original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CreateCopies(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);

            if (parent != null) root.transform.SetParent(parent, false);
            else Engine.AddRoot(root);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;

            root.m_activeSelf = original.m_activeSelf;
            if (root.activeInHierarchy) Engine.OnHierarchyActiveChanged(root, true);
            return root;
        }

        // Builds the hierarchy, inactive and unparented, with components that have not been awoken
        private static GameObject CreateCopies(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform, false) { layer = original.layer, tag = original.tag };
            copy.m_activeSelf = original.m_activeSelf;
            map[original] = copy;
            Transform src = original.transform, dst = copy.transform;
            map[src] = dst;
            dst.localPosition = src.localPosition; dst.localRotation = src.localRotation; dst.localScale = src.localScale;
            if (src is RectTransform srcRect && dst is RectTransform dstRect)
            {
                // Only these two RectTransform values are copied; Unity's clone also keeps the
                // anchors and pivot.
                dstRect.anchoredPosition = srcRect.anchoredPosition; dstRect.sizeDelta = srcRect.sizeDelta;
            }
            foreach (Component c in original.m_components.Skip(1))
            {
                if (c.m_destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = copy;
                cc.name = copy.name;
                if (c is Behaviour b) ((Behaviour)cc).m_enabled = b.m_enabled;
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.m_children)
            {
                GameObject childCopy = CreateCopies(child.gameObject, map);
                childCopy.transform.m_parent = dst;
                dst.m_children.Add(childCopy.transform);
            }
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                if (!IsSerializable(f.FieldType)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth + 1));
            }
        }

        private static bool IsSerializable(Type t)
        {
            // Any struct counts as serializable here, unlike Unity, which copies only its built-in
            // structs and those marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType) return true;
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                // A null field stays null, unlike Unity, which fills a null field of a
                // [Serializable] class with a new instance.
                case null: return null;
                case Object obj: return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case string _: return value;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || depth > 7) return value;
            if (t.IsArray)
            {
                var src = (Array)value;
                Array arr = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsValueType)
            {
                object boxed = value;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) f.SetValue(boxed, CopyValue(f.GetValue(boxed), map, depth + 1));
                return boxed;
            }
            // The copy keeps the value's runtime type; Unity copies by the field's declared type,
            // so a derived instance comes back as the base type.
            object instance = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);
            CopyFields(value, instance, map, depth);
            return instance;
        }
    }
}
