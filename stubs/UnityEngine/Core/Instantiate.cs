// Stand-in for the engine's object cloning (Object.Instantiate) and its serialization rules: a script's
// public or [SerializeField] fields of serializable types are copied (references into the cloned hierarchy
// point at the clones; lists, arrays and [Serializable] classes are copied); the engine's own components
// copy all their fields. Also the engine's defaults for serialized fields (no null string, list, array or
// [Serializable] class) applied when a script is added.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class FieldCopier
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_All = new Dictionary<Type, FieldInfo[]>();

        internal static bool IsEngineType(Type t) { return t.Assembly == s_Engine; }

        static bool IsCoreBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject) || t == typeof(object) || t == typeof(ScriptableObject);
        }

        /// <summary>Fields the engine would serialize for a script type (walking up to the engine bases).</summary>
        internal static FieldInfo[] SerializedFields(Type type) { return Fields(s_Serialized, type, IsSerializedField); }

        static FieldInfo[] AllFields(Type type) { return Fields(s_All, type, f => !typeof(Delegate).IsAssignableFrom(f.FieldType)); }

        /// <summary>The fields of the type and its bases up to the engine's that `keep` accepts, cached per type.</summary>
        static FieldInfo[] Fields(Dictionary<Type, FieldInfo[]> cache, Type type, Func<FieldInfo, bool> keep)
        {
            lock (cache)
            {
                FieldInfo[] r;
                if (cache.TryGetValue(type, out r)) return r;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && !IsCoreBase(t); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Flags))
                        if (keep(f)) list.Add(f);
                return cache[type] = list.ToArray();
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) return false;
            if (f.IsDefined(typeof(SerializeReference), false)) return true;
            return IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (IsEngineType(t) && t.IsValueType) return true;
            if (t.IsAbstract) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsPlainSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !t.IsArray && !typeof(Object).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t, false);
        }

        /// <summary>The engine's defaults for serialized fields of a newly added script.</summary>
        internal static void FillDefaults(object target) { if (!IsEngineType(target.GetType())) FillDefaults(target, 0); }

        static void FillDefaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.IsDefined(typeof(SerializeReference), false) || f.GetValue(target) != null) continue;
                object v = DefaultFor(f.FieldType, depth);
                if (v != null) f.SetValue(target, v);
            }
        }

        static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (IsPlainSerializableClass(t) && depth < 7)
            {
                object o = NewInstance(t);
                if (o != null) FillDefaults(o, depth + 1);
                return o;
            }
            return null;
        }

        static object NewInstance(Type t)
        {
            try
            {
                if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return Activator.CreateInstance(t, true);
                return RuntimeHelpers.GetUninitializedObject(t);
            }
            catch (Exception) { return null; }
        }

        /// <summary>Copies the fields of src onto dst (same type), remapping references through map.</summary>
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            bool engine = IsEngineType(src.GetType());
            // SerializeReference fields go through the same copy as ordinary fields here. A null
            // one whose declared type is a [Serializable] class comes back as a new default
            // instance, and two fields that point at one object get separate copies. Unity keeps a
            // null SerializeReference field null and keeps such shared references shared in the
            // clone.
            foreach (FieldInfo f in engine ? AllFields(src.GetType()) : SerializedFields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map, engine, 0));
        }

        static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (v == null) return engine ? null : DefaultFor(declared, depth);
            Object uo = v as Object;
            if (uo != null)
            {
                Object mapped;
                return map != null && map.TryGetValue(uo, out mapped) ? mapped : v;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return v;
            // For scripts, nested values deeper than seven levels come back null here, and
            // FillDefaults and DefaultFor stop at about the same depth. Unity's serializer goes
            // down ten levels of nested serializable classes.
            if (depth > 7) return engine ? v : null;
            if (t.IsArray)
            {
                Array a = (Array)v;
                if (a.Rank != 1) return v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), t.GetElementType(), map, engine, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object e in src) copy.Add(CloneValue(e, et, map, engine, depth + 1));
                return copy;
            }
            if (engine && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary src = (IDictionary)v;
                IDictionary copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in src) copy[e.Key] = e.Value;
                return copy;
            }
            if (IsPlainSerializableClass(t))
            {
                object copy = NewInstance(t);
                if (copy == null) return engine ? v : null;
                foreach (FieldInfo f in SerializedFields(t))
                    f.SetValue(copy, CloneValue(f.GetValue(v), f.FieldType, map, false, depth + 1));
                return copy;
            }
            return v;
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsDead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
            if (srcRoot == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            Host.BeginDefer();
            GameObject clone;
            try
            {
                clone = CloneTree(srcRoot, null, map, pairs);
                foreach (KeyValuePair<Component, Component> p in pairs)
                {
                    ISerializationCallbackReceiver before = p.Key as ISerializationCallbackReceiver;
                    if (before != null) before.OnBeforeSerialize();
                    FieldCopier.CopyFields(p.Key, p.Value, map);
                    ISerializationCallbackReceiver after = p.Value as ISerializationCallbackReceiver;
                    if (after != null) after.OnAfterDeserialize();
                    Behaviour sb = p.Key as Behaviour;
                    if (sb != null) ((Behaviour)p.Value).m_Enabled = sb.m_Enabled;
                }
                clone.name = srcRoot.name + "(Clone)";
                Transform ct = clone.transform, st = srcRoot.transform;
                // When a position is given, the parent argument is never applied and the clone
                // stays at the root. Unity's Instantiate with position, rotation and parent makes
                // the clone a child of that parent, placed at the given world position and
                // rotation.
                if (position.HasValue)
                {
                    ct.position = position.Value;
                    ct.rotation = rotation.Value;
                }
                else if (parent != null)
                {
                    ct.SetParent(parent, false);
                }
                else
                {
                    ct.position = st.position; ct.rotation = st.rotation;
                }
            }
            finally { Host.EndDefer(); }
            Object result;
            return map.TryGetValue(original, out result) ? result : clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); go.m_SceneHandle = parent.m_GameObject.m_SceneHandle; }
            if (src.transform is RectTransform) pairs.Add(new KeyValuePair<Component, Component>(src.transform, go.transform));
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed || c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform ch in src.transform.m_Children)
                if (!ch.m_Destroyed) CloneTree(ch.m_GameObject, go.transform, map, pairs);
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour) Lifecycle.ComponentAdded(c);
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            try { copy = (Object)Activator.CreateInstance(original.GetType(), true); }
            catch (MissingMethodException) { copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType()); copy.NewInstanceID(); }
            FieldCopier.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            Host.RegisterAsset(copy);
            return copy;
        }
    }
}
