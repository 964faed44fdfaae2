// Stand-in for Unity's UnityEngine.SceneManagement (plain, for running the game's scripts without the engine):
// scenes are blank; loading one makes it active and drops what is not DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene : IEquatable<Scene>
    {
        internal string m_Name;
        internal int m_Handle;
        public string name => m_Name;
        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public bool Equals(Scene o) => m_Handle == o.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        private static readonly List<string> s_BuildNames = new List<string>();
        private static Scene s_Active;
        private static int s_NextHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            if (s_Active.m_Handle == 0) s_Active = MakeScene("Untitled");
            return s_Active;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        // As in Unity, the load happens at the start of the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            op.m_Finish = () =>
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) return false;
                DoLoad(sceneName, mode);
                return true;
            };
            UnityHost.s_AsyncOps.Add(op);
            return op;
        }

        /// <summary>
        /// An index outside the list loads a scene named "Scene" plus the index, such as "Scene7";
        /// Unity logs an error and loads nothing.
        /// </summary>
        private static string NameOf(int index) => index >= 0 && index < s_BuildNames.Count ? s_BuildNames[index] : "Scene" + index;

        private static Scene MakeScene(string name)
        {
            int idx = s_BuildNames.IndexOf(name);
            // Any unknown name is appended and still loads; Unity refuses a scene that is not in
            // the build settings.
            if (idx < 0) { s_BuildNames.Add(name); idx = s_BuildNames.Count - 1; }
            return new Scene { m_Name = name, m_Handle = ++s_NextHandle };
        }

        private static void DoLoad(string sceneName, LoadSceneMode mode)
        {
            var scene = MakeScene(sceneName);
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in UnityHost.s_Roots.ToArray())
                    if (!root.m_Destroyed && !root.gameObject.m_DontDestroyOnLoad) UnityHost.DestroyNow(root.gameObject);
                s_Active = scene;
            }
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void ResetState()
        {
            s_BuildNames.Clear();
            s_Active = default;
            sceneLoaded = null;
        }
    }
}
