// Stand-in for Unity's UnityEngine.Resources, TextAsset and ResourceRequest (plain, for running the game's scripts
// without the engine): prefabs load blank, text assets are read from the game's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        private string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; m_Bytes = Encoding.UTF8.GetBytes(m_Text); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => m_Text ??= DecodeText(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;

        private static string DecodeText(byte[] b)
        {
            using var r = new StreamReader(new MemoryStream(b), Encoding.UTF8, true);
            return r.ReadToEnd();
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(string, Type), Object> s_Assets = new Dictionary<(string, Type), Object>();
        private static Dictionary<string, Type> s_TypesByName;
        private static int s_AssemblyCount;

        /// <summary>
        /// Where text assets are read: the UNITY_RESOURCES_DIR environment variable, else the first folder
        /// "Resources" found going upward from the current directory, then from AppContext.BaseDirectory.
        /// </summary>
        internal static string ResourcesRoot
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("UNITY_RESOURCES_DIR");
                if (!string.IsNullOrEmpty(env)) return env;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        var candidate = Path.Combine(d.FullName, "Resources");
                        if (Directory.Exists(candidate)) return candidate;
                    }
                return null;
            }
        }

        public static Object Load(string path) => Load(path, null);

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            var type = systemTypeInstance;
            if (type == null || type == typeof(Object)) type = UnityHost.AssetTypeOf?.Invoke(path) ?? type;
            if (type == null || type == typeof(Object))
            {
                var named = FindType(LastPart(path));
                if (named != null && typeof(ScriptableObject).IsAssignableFrom(named)) type = named;
                else if (named == null && FindFile(path) != null) type = typeof(TextAsset);
                else type = typeof(GameObject);
            }
            // Any path that resolves to a GameObject or a component gives a blank prefab here,
            // even when no asset exists at that path, whereas Unity's Resources.Load returns null
            // when it finds no asset.
            if (type == typeof(GameObject)) return LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return LoadPrefab(path)?.GetComponent(type);
            if (s_Assets.TryGetValue((path, type), out var cached) && !Object.IsNull(cached)) return cached;
            Object asset;
            if (type == typeof(TextAsset))
            {
                var file = FindFile(path);
                if (file == null) return null;
                asset = new TextAsset(File.ReadAllBytes(file));
            }
            else if (type.IsAbstract) return null;
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // A ScriptableObject type always gives a new instance filled by Placeholders, so a
                // missing asset never yields null here as it would in Unity.
                asset = ScriptableObject.CreateInstance(type);
                Placeholders.FillAsset(asset);
            }
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = LastPart(path);
            s_Assets[(path, type)] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is there at once; the request reports isDone on the next frame.
            var req = new ResourceRequest { m_Asset = Load(path, type), progress = 0f };
            req.m_Finish = () => true;
            UnityHost.s_AsyncOps.Add(req);
            return req;
        }


        // A blank prefab: an object that runs nothing until instantiated, holding the component named like the path's last part.
        private static GameObject LoadPrefab(string path)
        {
            if (s_Prefabs.TryGetValue(path, out var go) && !Object.IsNull(go)) return go;
            string name = LastPart(path);
            go = new GameObject(name, true) { m_BlankDepth = 0 };
            var type = FindType(name);
            if (type != null && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) go.AddComponent(type);
            s_Prefabs[path] = go;
            UnityHost.RaiseBlankPrefabLoaded(path, go);
            return go;
        }

        private static string LastPart(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        private static string FindFile(string path)
        {
            var root = ResourcesRoot;
            if (root == null) return null;
            var dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(path);
            return Directory.GetFiles(dir, name + ".*")
                .Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta"))
                .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }

        // A class by its plain name in any loaded assembly; the game's own classes win over the stand-ins'.
        internal static Type FindType(string name)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (s_TypesByName == null || asms.Length != s_AssemblyCount)
            {
                s_AssemblyCount = asms.Length;
                var map = new Dictionary<string, Type>();
                foreach (var a in asms.OrderBy(a => a == SerializationRules.StubAssembly ? 1 : 0))
                {
                    if (a.IsDynamic) continue;
                    var an = a.GetName().Name ?? "";
                    if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "netstandard" || an == "mscorlib") continue;
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types)
                        if (typeof(Object).IsAssignableFrom(t) && !t.IsGenericTypeDefinition && !map.ContainsKey(t.Name)) map[t.Name] = t;
                }
                s_TypesByName = map;
            }
            return s_TypesByName.TryGetValue(name, out var found) ? found : null;
        }

        internal static void ResetCache()
        {
            s_Prefabs.Clear();
            s_Assets.Clear();
        }
    }
}
