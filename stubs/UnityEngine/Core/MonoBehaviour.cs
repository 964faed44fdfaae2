// Stand-in for Unity's UnityEngine.MonoBehaviour (plain, for running the game's scripts without the engine):
// life-cycle messages are found by reflection and run by UnityHost's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnableCalled, m_Started;
        internal Messages.Set m_Messages;

        internal Messages.Set Msgs => m_Messages ??= Messages.For(GetType());

        // Awake once, then OnEnable if enabled; called when the object is (or becomes) active in the hierarchy.
        internal void Activate()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Messages.Call(this, Msgs.Awake);
                if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
            }
            if (enabled && !m_OnEnableCalled)
            {
                m_OnEnableCalled = true;
                Messages.Call(this, Msgs.OnEnable);
            }
        }

        internal void Deactivate(bool objectInactive)
        {
            if (m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                Messages.Call(this, Msgs.OnDisable);
            }
            if (objectInactive) UnityHost.StopCoroutines(this, null);
        }

        internal override void OnEnabledChanged()
        {
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
            if (enabled) Activate(); else Deactivate(false);
        }

        internal void RunStart()
        {
            m_Started = true;
            var start = Msgs.Start;
            if (start == null) return;
            object r = Messages.Call(this, start);
            if (r is IEnumerator e) StartCoroutine(e);
        }

        // ---- coroutines ----
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return UnityHost.StartCoroutine(this, routine);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) UnityHost.StopCoroutine(routine); }
        public void StopCoroutine(IEnumerator routine) { if (routine != null) UnityHost.StopCoroutines(this, c => c.m_Root == routine); }
        public void StopAllCoroutines() => UnityHost.StopCoroutines(this, null);

        // ---- Invoke ----
        public void Invoke(string methodName, float time) => UnityHost.AddInvoke(this, methodName, time, -1f);
        public void CancelInvoke() => UnityHost.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => UnityHost.CancelInvoke(this, methodName);
    }

    // Finds and calls the game's (often private) message methods by name.
    internal static class Messages
    {
        internal sealed class Set
        {
            /// <summary>
            /// Only these eight life-cycle messages are cached per type, fewer than Unity sends,
            /// which also include messages such as OnApplicationQuit and OnValidate.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
        }
        private static readonly Dictionary<Type, Set> s_Sets = new Dictionary<Type, Set>();

        internal static Set For(Type t)
        {
            lock (s_Sets)
            {
                if (s_Sets.TryGetValue(t, out var s)) return s;
                s = new Set
                {
                    Awake = Find(t, "Awake", 0), OnEnable = Find(t, "OnEnable", 0), Start = Find(t, "Start", 0),
                    Update = Find(t, "Update", 0), LateUpdate = Find(t, "LateUpdate", 0), FixedUpdate = Find(t, "FixedUpdate", 0),
                    OnDisable = Find(t, "OnDisable", 0), OnDestroy = Find(t, "OnDestroy", 0),
                };
                s_Sets[t] = s;
                return s;
            }
        }

        // The most derived method of that name with that many parameters, public or not, below MonoBehaviour.
        internal static MethodInfo Find(Type t, string name, int paramCount)
        {
            for (var cur = t; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(object); cur = cur.BaseType)
            {
                foreach (var m in cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount) return m;
            }
            if (paramCount == 0)
            {
                for (var cur = t; cur != null && cur != typeof(MonoBehaviour) && cur != typeof(object); cur = cur.BaseType)
                    foreach (var m in cur.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 1 && m.GetParameters()[0].IsOptional) return m;
            }
            return null;
        }

        // Calls the method; an exception is logged (as Unity does) and the frame goes on.
        internal static object Call(object target, MethodInfo m, object arg = null)
        {
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                object[] args = ps.Length == 0 ? null : new[] { ps.Length == 1 && arg == null && ps[0].IsOptional ? ps[0].DefaultValue : arg };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                UnityHost.ReportException(e.InnerException ?? e);
                return null;
            }
        }
    }
}
