// Stand-in only: the deep copy behind Unity's Object.Instantiate (serialized fields copied, references inside the
// copied tree pointing into the copy) and the serialization rules the stand-in shares with blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class SerializationRules
    {
        internal static readonly Assembly StubAssembly = typeof(Object).Assembly;
        private static readonly HashSet<Type> s_CoreTypes = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform), typeof(ScriptableObject) };

        internal static bool IsCore(Type t) => t == null || t == typeof(object) || s_CoreTypes.Contains(t);
        internal static bool IsStub(Type t) => t.Assembly == StubAssembly;

        // The fields Unity would serialize: public or [SerializeField], not static/readonly/const/[NonSerialized].
        internal static bool IsSerializedField(FieldInfo f)
        {
#pragma warning disable SYSLIB0050 // [NonSerialized] is exactly what Unity's serializer honours
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
#pragma warning restore SYSLIB0050
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return CanSerialize(f.FieldType, 0);
        }

        internal static bool CanSerialize(Type t, int depth)
        {
            if (depth > 2) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t == typeof(object)) return false;
            // Nested containers other than a jagged array pass this check through the depth count:
            // List<List<int>>, List<int[]> and List<int>[] are all accepted, while Unity's
            // serializer skips every nested container type.
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && CanSerialize(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0], depth + 1);
            if (t.IsValueType && IsStub(t)) return true;
            if (t.IsAbstract) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Instance fields of the type and its bases, down to (not into) the core object model.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; !IsCore(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType) return RuntimeHelpers.GetUninitializedObject(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }
    }

    internal static class ObjectCloner
    {
        private const int MaxDepth = 10;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, (Vector3 pos, Quaternion rot)? placement)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)SerializationRules.NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, original.GetType(), map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            // Build the copy off-scene first, so that no Awake runs before every reference is in place.
            var pairs = new List<(Component src, Component dst)>();
            var root = CloneTree(srcGo, map, pairs);
            foreach (var (src, dst) in pairs) CopyFields(src, dst, src.GetType(), map, 0);
            root.name = srcGo.name + "(Clone)";

            Vector3 worldPos = srcGo.transform.position; Quaternion worldRot = srcGo.transform.rotation; Vector3 worldScale = srcGo.transform.lossyScale;
            UnityHost.GoLive(root, parent);
            var rt = root.transform;
            if (placement.HasValue) { rt.position = placement.Value.pos; rt.rotation = placement.Value.rot; }
            else if (parent != null && worldPositionStays)
            {
                rt.position = worldPos; rt.rotation = worldRot;
                var ps = parent.lossyScale;
                rt.localScale = new Vector3(ps.x != 0 ? worldScale.x / ps.x : 0, ps.y != 0 ? worldScale.y / ps.y : 0, ps.z != 0 ? worldScale.z / ps.z : 0);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, true)
            {
                m_ActiveSelf = src.m_ActiveSelf, m_Tag = src.m_Tag, layer = src.layer, m_BlankDepth = src.m_BlankDepth,
            };
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.CopyLocalFrom(src.transform);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)SerializationRules.NewInstance(c.GetType());
                copy.m_GameObject = dst;
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                dst.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var ch in src.transform.m_Children)
            {
                if (ch.gameObject.m_Destroyed) continue;
                var chCopy = CloneTree(ch.gameObject, map, pairs);
                chCopy.m_IsAsset = false;
                chCopy.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(chCopy.transform);
            }
            return dst;
        }

        // The game's types copy their serialized fields; the stand-ins' own types copy all their state.
        private static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializationRules.Fields(type))
            {
                bool stub = SerializationRules.IsStub(f.DeclaringType);
                if (stub)
                {
                    // [NonSerialized] marks a stand-in's runtime state, which a copy builds anew.
                    if (f.IsStatic || f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                }
                else if (!SerializationRules.IsSerializedField(f)) continue;
                var v = f.GetValue(src);
                if (TryClone(v, map, stub, depth, out var cloned)) f.SetValue(dst, cloned);
            }
        }

        // False: the value can't be copied (the copy keeps what its constructor gave it).
        private static bool TryClone(object v, Dictionary<object, object> map, bool stub, int depth, out object result)
        {
            result = v;
            if (v == null) return true;
            if (v is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
            if (t.IsValueType && SerializationRules.IsStub(t)) return true;
            if (depth >= MaxDepth) return false;
            if (map.TryGetValue(v, out var seen)) { result = seen; return true; }
            if (v is Array arr)
            {
                if (arr.Rank != 1) return false;
                if (typeof(Delegate).IsAssignableFrom(t.GetElementType())) return false;
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                map[v] = na;
                for (int i = 0; i < arr.Length; i++)
                {
                    var item = arr.GetValue(i);
                    na.SetValue(TryClone(item, map, stub, depth + 1, out var e) ? e : item, i);
                }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0])) return false;
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var item in (IList)v)
                    nl.Add(TryClone(item, map, stub, depth + 1, out var e) ? e : item);
                result = nl; return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            bool copyable = t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System")
                            || (stub && SerializationRules.IsStub(t));
            if (!copyable) return false;
            var copy = SerializationRules.NewInstance(t);
            if (!t.IsValueType) map[v] = copy;
            CopyPlain(v, copy, t, map, depth + 1);
            result = copy; return true;
        }

        private static void CopyPlain(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool stub = SerializationRules.IsStub(f.DeclaringType);
                    if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!stub && !SerializationRules.IsSerializedField(f)) continue;
                    if (TryClone(f.GetValue(src), map, stub, depth, out var c)) f.SetValue(dst, c);
                }
        }
    }
}
