// Stand-in for the engine's message dispatch: Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate,
// OnDisable, OnDestroy, OnApplicationQuit... found by name through reflection (private ones too; the
// most-derived declaration wins), cached per type; and the activation/destruction rules that call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_NoArg = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        /// <summary>The most-derived method `name` with no parameters, or null.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            lock (s_NoArg)
            {
                if (!s_NoArg.TryGetValue(type, out byName)) s_NoArg[type] = byName = new Dictionary<string, MethodInfo>();
                MethodInfo found;
                if (byName.TryGetValue(name, out found)) return found;
                found = null;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                        if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) { found = m; break; }
                    if (found != null) break;
                }
                byName[name] = found;
                return found;
            }
        }

        /// <summary>Calls message `name` on a behaviour if it declares one; exceptions are logged like the engine does.</summary>
        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return null;
            return Invoke(m, mb, null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Host.ReportException(e.InnerException ?? e); }
            catch (Exception e) { Host.ReportException(e); }
            return null;
        }

        /// <summary>Calls a method by name with zero or one argument (Invoke).</summary>
        internal static object InvokeByName(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindWithArg(mb.GetType(), name, value);
            if (m == null) return null;
            return Invoke(m, mb, m.GetParameters().Length == 1 ? new[] { value } : null);
        }

        static MethodInfo FindWithArg(Type type, string name, object value)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                MethodInfo noArg = null, oneArg = null;
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) oneArg = m;
                    if (ps.Length == 0) noArg = m;
                }
                if (value == null && noArg != null) return noArg;
                if (oneArg != null) return oneArg;
                if (noArg != null) return noArg;
            }
            return null;
        }

        /// <summary>SendMessage to every script of the object; true when one had the method.</summary>
        internal static bool Send(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed) continue;
                MethodInfo m = FindWithArg(mb.GetType(), name, value);
                if (m == null) continue;
                received = true;
                Invoke(m, mb, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            return received;
        }
    }

    internal static class Lifecycle
    {
        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();

        internal static int ExecutionOrder(Type t)
        {
            lock (s_Order)
            {
                int o;
                if (s_Order.TryGetValue(t, out o)) return o;
                // Only the [DefaultExecutionOrder] attribute, searched on base classes too, sets
                // the order here. Types without it get 0. Unity also takes orders from the
                // project's Script Execution Order settings, which this stub does not read.
                DefaultExecutionOrder a = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
                o = a != null ? a.order : 0;
                s_Order[t] = o;
                return o;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            FieldCopier.FillDefaults(mb);
            Host.RegisterBehaviour(mb);
            if (Host.s_DeferDepth > 0) { Host.s_PendingAwake.Add(mb); return; }
            if (c.gameObject.activeInHierarchy) Activate(mb);
        }

        /// <summary>Awake (once) then OnEnable when enabled.</summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake");
                if (mb.m_Destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_EnableCalled)
            {
                mb.m_EnableCalled = true;
                Messages.Call(mb, "OnEnable");
            }
        }

        internal static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            Messages.Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.m_Awoken) return;
            if (mb.m_Enabled && mb.gameObject.activeInHierarchy) Activate(mb);
            else if (!mb.m_Enabled) Deactivate(mb);
        }

        internal static void Subtree(GameObject go, List<GameObject> into, bool onlyActiveSelf)
        {
            into.Add(go);
            foreach (Transform ch in go.transform.m_Children.ToArray())
                if (!onlyActiveSelf || ch.m_GameObject.m_ActiveSelf) Subtree(ch.m_GameObject, into, onlyActiveSelf);
        }

        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            List<GameObject> gos = new List<GameObject>();
            Subtree(root, gos, true);
            foreach (GameObject go in gos)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    if (active)
                    {
                        if (Host.s_DeferDepth > 0) { Host.s_PendingAwake.Add(mb); continue; }
                        if (go.activeInHierarchy) Activate(mb);
                    }
                    else
                    {
                        Coroutines.StopAll(mb);
                        Deactivate(mb);
                    }
                }
            }
        }

        /// <summary>Destroys a GameObject and its children now: OnDisable, then OnDestroy, then they read as null.</summary>
        internal static void DestroyGameObject(GameObject root)
        {
            if (root.m_Destroyed) return;
            List<GameObject> gos = new List<GameObject>();
            Subtree(root, gos, false);
            foreach (GameObject go in gos)
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed) { Coroutines.StopAll(mb); Deactivate(mb); }
                }
            foreach (GameObject go in gos)
                foreach (Component c in go.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed && mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                }
            Transform rt = root.transform;
            if (rt.m_Parent != null) { rt.m_Parent.m_Children.Remove(rt); rt.m_Parent = null; }
            foreach (GameObject go in gos)
            {
                foreach (Component c in go.m_Components) { c.m_Destroyed = true; MonoBehaviour mb = c as MonoBehaviour; if (mb != null) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); } }
                go.m_Destroyed = true;
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                Coroutines.StopAll(mb);
                Deactivate(mb);
                if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                Invokes.Cancel(mb, null);
            }
            c.m_Destroyed = true;
            if (c.gameObject != null) c.gameObject.m_Components.Remove(c);
        }
    }
}
