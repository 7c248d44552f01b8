// Stand-in for what Unity's serializer does to scripts at run time:
// - Fill (a new component, and each Instantiate copy): in the serialized fields (public or
//   [SerializeField]; not static, [NonSerialized], readonly or const) a null string becomes "", a null
//   array an empty array, a null List<T> an empty list, a null [Serializable] class (UnityEvent too) a
//   new instance, and null elements of arrays/lists of such classes new instances; it recurses into them.
// - Instantiate: copies the whole hierarchy (active state, local pose, every component with
//   its serialized fields; for the engine stand-in's own components all their fields but [NonSerialized]
//   ones), deep-copying [Serializable] classes, arrays and lists; references to objects inside the
//   copied hierarchy point at the copies; ISerializationCallbackReceiver components get
//   OnBeforeSerialize before the copy and their copies OnAfterDeserialize after it. Then the copies wake (Awake/OnEnable) when active.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        /// <summary>
        /// Past this depth the stub stops filling and returns the value as it is, without any
        /// message, unlike Unity, which logs a warning when the serialization depth limit is
        /// exceeded.
        /// </summary>
        const int MaxDepth = 10;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Assembly s_Engine = typeof(Object).Assembly;

        // ---- which fields ----

        static bool IsFrameworkType(Type t)
        {
            string a = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || a.StartsWith("System") || a == "mscorlib" || a == "netstandard";
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // A [Serializable] class or struct of the project or the engine stand-in (not Object, not .NET's).
        static bool IsSerializableClass(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && !t.IsArray && !typeof(Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !IsFrameworkType(t) && !t.IsAbstract && !t.IsGenericTypeDefinition;
        }

        /// <summary>
        /// This stub has no [SerializeReference] check, so a field of interface or abstract type is
        /// never serialized here. In Unity, such a field with [SerializeReference] is serialized,
        /// may stay null and is copied by Instantiate.
        /// </summary>
        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && t.Assembly == s_Engine) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (IsList(t)) return IsElementType(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        static bool IsElementType(Type t) { return !t.IsArray && !IsList(t) && IsSerializableType(t); }

        static readonly Dictionary<(Type, bool), FieldInfo[]> s_Fields = new Dictionary<(Type, bool), FieldInfo[]>();

        // The serialized fields of a type and its bases (below the engine's Component classes). For a copy,
        // the engine stand-in's own types count all their fields but [NonSerialized] ones.
        static FieldInfo[] Fields(Type type, bool forCopy)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue((type, forCopy), out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
                    if (forCopy && t.Assembly == s_Engine)
                    {
                        list.Add(f);
                        continue;
                    }
                    if (f.IsInitOnly) continue;
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType)) list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[(type, forCopy)] = result;
            return result;
        }

        static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // ---- fill ----

        internal static void Fill(object target) { Fill(target, 0); }

        static void Fill(object target, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(target.GetType(), false))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (ft == typeof(string))
                {
                    if (v == null) f.SetValue(target, "");
                }
                else if (ft.IsArray)
                {
                    if (v == null) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else FillElements((IList)v, ft.GetElementType(), depth);
                }
                else if (IsList(ft))
                {
                    if (v == null) f.SetValue(target, New(ft));
                    else FillElements((IList)v, ft.GetGenericArguments()[0], depth);
                }
                else if (IsSerializableClass(ft))
                {
                    if (v == null && ft.IsValueType) continue;
                    if (v == null) v = New(ft);
                    Fill(v, depth + 1);
                    f.SetValue(target, v);
                }
            }
        }

        static void FillElements(IList list, Type element, int depth)
        {
            if (!IsSerializableClass(element)) return;
            for (int i = 0; i < list.Count; i++)
            {
                object e = list[i] ?? New(element);
                Fill(e, depth + 1);
                list[i] = e;
            }
        }

        // ---- instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || !original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject;
            if (source == null && original is Component) source = ((Component)original).gameObject;
            if (source == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy = CloneTree(source, map, sources);
            foreach (Component c in sources)
            {
                Component d = (Component)map[c];
                if (c is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
                CopyFields(c, d, map, 0);
                if (c is Behaviour b) ((Behaviour)d).m_Enabled = b.m_Enabled;
                Fill(d);
                if (d is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
            }
            copy.name = source.name + "(Clone)";

            Transform t = copy.transform;
            Transform s = source.transform;
            copy.m_IsPrefab = false;
            copy.m_SceneHandle = SceneManagement.SceneManager.CreationHandle;
            if (parent != null) t.SetParentRaw(parent);
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent == null || worldSpace)
            {
                t.position = s.position;
                t.rotation = s.rotation;
            }
            copy.SyncTree();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform, true);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.isStatic = source.isStatic;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;

            Transform s = source.transform, t = copy.transform;
            map[s] = t;
            t.m_LocalRotation = s.m_LocalRotation;
            t.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform sr)
            {
                RectTransform tr = (RectTransform)t;
                tr.anchorMin = sr.anchorMin;
                tr.anchorMax = sr.anchorMax;
                tr.pivot = sr.pivot;
                tr.sizeDelta = sr.sizeDelta;
                tr.anchoredPosition3D = sr.anchoredPosition3D;
            }
            else
            {
                t.m_LocalPosition = s.m_LocalPosition;
            }

            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component d = (Component)Activator.CreateInstance(c.GetType(), true);
                d.m_GameObject = copy;
                copy.m_Components.Add(d);
                map[c] = d;
                sources.Add(c);
            }
            foreach (Transform child in s.m_Children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map, sources);
                childCopy.m_IsPrefab = false;
                childCopy.transform.SetParentRaw(t);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(source.GetType(), true))
                f.SetValue(target, Copy(f.GetValue(source), map, depth));
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Delegate d)
            {
                Object mapped;
                if (d.Target is Object target && map.TryGetValue(target, out mapped) && d.GetInvocationList().Length == 1)
                    return Delegate.CreateDelegate(t, mapped, d.Method);
                return d;
            }
            if (depth > MaxDepth) return value;
            if (value is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)New(t);
                foreach (object e in (IList)value) list.Add(Copy(e, map, depth + 1));
                return list;
            }
            if (t.IsValueType && t.Assembly == s_Engine) return value;
            if (IsSerializableClass(t))
            {
                object copy = New(t);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
