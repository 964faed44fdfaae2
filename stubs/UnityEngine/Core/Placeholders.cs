// Stand-in only: blank placeholders for what a prefab or scene with blank art would hold in a component's
// serialized fields (engine objects, and the never-null strings, lists and serializable classes of Unity's serializer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        internal const int MaxDepth = 8;
        // Blank art lists a few entries in an array or list of engine objects that a prefab or scene would fill in (the
        // game's two camps and its handful of tiers, grades and slots fit): this many, down to this depth.
        internal const int BlankListLength = 4, BlankListDepth = 3;

        // Once, when a component is added to a blank prefab/scene object (depth = how deep that object is among placeholders).
        internal static void Fill(Component c, GameObject owner, int depth)
        {
            if (depth > MaxDepth) return;
            FillObject(c, c.GetType(), owner, depth);
        }

        // A blank asset (a ScriptableObject loaded by path): its strings, lists and asset references, no objects.
        internal static void FillAsset(Object asset) => FillObject(asset, asset.GetType(), null, 0);

        private static void FillObject(object target, Type type, GameObject owner, int depth)
        {
            for (var t = type; !SerializationRules.IsCore(t) && t != typeof(ValueType); t = t.BaseType)
            {
                if (SerializationRules.IsStub(t)) continue;   // the stand-ins' own fields hold what the code sets
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!SerializationRules.IsSerializedField(f)) continue;
                    // Unity's serializer replaces what a field initializer put there, so an empty list is filled too.
                    var current = f.GetValue(target);
                    if (current != null && !(current is ICollection { Count: 0 })) continue;
                    object ph;
                    try { ph = Make(f.FieldType, f.Name, owner, depth); }
                    catch (Exception e) { Debug.LogWarning("No placeholder for " + t.Name + "." + f.Name + ": " + e.Message); ph = null; }
                    if (ph != null) f.SetValue(target, ph);
                }
            }
        }

        private static object Make(Type ft, string fieldName, GameObject owner, int depth)
        {
            if (ft == typeof(string)) return "";
            var element = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
            if (element == null) { }
            else if (depth > BlankListDepth || !typeof(Object).IsAssignableFrom(element) || element.IsAbstract)
                return ft.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(ft);
            else
            {
                var list = ft.IsArray ? Array.CreateInstance(element, BlankListLength) : (IList)Activator.CreateInstance(ft);
                for (int i = 0; i < BlankListLength; i++)
                {
                    var entry = Make(element, fieldName + i, owner, depth);
                    if (ft.IsArray) list[i] = entry; else list.Add(entry);
                }
                return list;
            }
            if (ft.IsAbstract) return null;
            if (ft == typeof(GameObject))
            {
                if (depth >= MaxDepth) return null;
                // A prefab reference named after a script (cloudFlowEffect, _vfxTileExpand) holds that script, as a prefab
                // path does.
                var go = Blank(owner, fieldName, depth + 1);
                var script = Resources.FindType(ScriptName(fieldName));
                if (script != null && typeof(Component).IsAssignableFrom(script) && !script.IsAbstract) go.AddComponent(script);
                return go;
            }
            if (ft == typeof(Transform)) return depth < MaxDepth ? Blank(owner, fieldName, depth + 1).transform : null;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (depth >= MaxDepth) return null;
                return Blank(owner, fieldName, depth + 1).AddComponent(ft);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                var so = ScriptableObject.CreateInstance(ft);
                so.name = fieldName;
                if (depth < MaxDepth) FillObject(so, ft, null, depth + 1);
                return so;
            }
            if (typeof(Object).IsAssignableFrom(ft))
            {
                var o = (Object)Activator.CreateInstance(ft, true);
                o.name = fieldName;
                return o;
            }
            if (!ft.IsValueType && depth < MaxDepth && ft.IsDefined(typeof(SerializableAttribute), false))
            {
                object inst;
                try { inst = Activator.CreateInstance(ft, true); } catch (MissingMethodException) { return null; }
                FillObject(inst, ft, owner, depth + 1);
                return inst;
            }
            return null;
        }

        private static string ScriptName(string fieldName)
        {
            var name = fieldName.TrimStart('_');
            return name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        // A blank child of the object, or, for an asset (no object), a blank prefab of its own.
        private static GameObject Blank(GameObject owner, string name, int depth) =>
            owner != null ? NewChild(owner, name, depth) : new GameObject(name, true) { m_BlankDepth = depth };

        internal static GameObject NewChild(GameObject owner, string name, int depth)
        {
            var g = new GameObject(name, true) { m_BlankDepth = depth };
            g.m_IsAsset = false;
            g.transform.m_Parent = owner.transform;
            owner.transform.m_Children.Add(g.transform);
            if (owner.IsLive) UnityHost.s_Objects.Add(g);
            return g;
        }
    }
}
