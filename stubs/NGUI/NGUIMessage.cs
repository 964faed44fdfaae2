// Stand-in helper for NGUI's message sending (OnClick, OnHover, ... sent to a GameObject's scripts, as Unity's SendMessage).
using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Calls the named method (public or not, the most derived one) on every MonoBehaviour of the
/// object, with no argument or with the one given; scripts without it are skipped.
/// </summary>
internal static class NGUIMessage
{
    internal static void Send(GameObject go, string methodName, object arg = null)
    {
        if (go == null || string.IsNullOrEmpty(methodName)) return;
        foreach (var mb in go.GetComponents<MonoBehaviour>())
        {
            if (mb == null) continue;
            var m = Find(mb.GetType(), methodName, arg);
            if (m == null) continue;
            var ps = m.GetParameters();
            try
            {
                m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    private static MethodInfo Find(Type t, string name, object arg)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var cur = t; cur != null && cur != typeof(MonoBehaviour); cur = cur.BaseType)
        {
            foreach (var m in cur.GetMethods(flags))
            {
                if (m.Name != name || m.IsGenericMethodDefinition) continue;
                var ps = m.GetParameters();
                if (ps.Length == 0) return m;
                if (ps.Length == 1 && arg != null && ps[0].ParameterType.IsInstanceOfType(arg)) return m;
            }
        }
        return null;
    }
}
