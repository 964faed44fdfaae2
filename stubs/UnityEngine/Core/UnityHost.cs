// Stand-in only (no Unity counterpart): the host's entry point that runs the engine's frames for the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames of the stand-in engine. One frame: pending scene loads and async operations, pending Starts,
    /// FixedUpdate steps (by accumulated time), Update, Invokes, coroutines, LateUpdate, then the destroys that
    /// fall due. Nothing runs by itself on a thread.
    /// </summary>
    public static class UnityHost
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Transform> s_Roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<(Object obj, float due)> s_Destroys = new List<(Object, float)>();
        internal static readonly List<AsyncOperation> s_AsyncOps = new List<AsyncOperation>();
        private static readonly List<Exception> s_Exceptions = new List<Exception>();
        private static float s_FixedAccumulator;
        private static bool s_InFrame;

        /// <summary>Stand-ins elsewhere in this assembly drop their own static state here on Reset.</summary>
        internal static event Action ResetHooks;

        /// <summary>Exceptions thrown by the game's callbacks (logged and caught, as Unity does) since the last Reset.</summary>
        public static IReadOnlyList<Exception> Exceptions => s_Exceptions;

        /// <summary>True once Application.Quit was called (since the last Reset).</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>Raised when Application.Quit is called, with its exit code.</summary>
        public static event Action<int> QuitCalled;

        public static void RunFrames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++) RunFrame(deltaTime);
        }

        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            if (s_InFrame) throw new InvalidOperationException("UnityHost.RunFrame called from inside a frame.");
            if (deltaTime < 0f) throw new ArgumentOutOfRangeException(nameof(deltaTime));
            s_InFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledDeltaTime = deltaTime;
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.time += Time.deltaTime;
                Time.unscaledTime += deltaTime;
                Time.realtimeSinceStartup += deltaTime;

                ProcessAsyncOperations();
                RunPendingStarts();

                // Fixed steps catch up with the frame's time, at most maximumDeltaTime of it (as Unity does).
                s_FixedAccumulator += Math.Min(Time.deltaTime, Time.maximumDeltaTime);
                float fdt = Time.fixedDeltaTime;
                while (fdt > 0f && s_FixedAccumulator >= fdt - 1e-6f)
                {
                    s_FixedAccumulator -= fdt;
                    foreach (var mb in s_Behaviours.ToArray())
                        if (Runs(mb) && mb.Msgs.FixedUpdate != null) Messages.Call(mb, mb.Msgs.FixedUpdate);
                }

                RunPendingStarts();
                foreach (var mb in s_Behaviours.ToArray())
                    if (Runs(mb) && mb.Msgs.Update != null) Messages.Call(mb, mb.Msgs.Update);
                RunInvokes();
                ResumeCoroutines();
                foreach (var mb in s_Behaviours.ToArray())
                    if (Runs(mb) && mb.Msgs.LateUpdate != null) Messages.Call(mb, mb.Msgs.LateUpdate);
                RunDestroys();
                Compact();
            }
            finally { s_InFrame = false; }
        }

        /// <summary>Drops every object, coroutine, invoke, loaded asset and scene state, and restarts Time.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray()) MarkDestroyed(go);
            foreach (var go in Resources.s_Prefabs.Values) if (go != null) MarkDestroyed(go);
            s_Objects.Clear(); s_Roots.Clear(); s_Behaviours.Clear();
            foreach (var c in s_Coroutines) c.m_Done = true;
            s_Coroutines.Clear(); s_Invokes.Clear(); s_Destroys.Clear(); s_AsyncOps.Clear(); s_Exceptions.Clear();
            s_FixedAccumulator = 0f;
            QuitRequested = false;
            Time.Reset();
            Resources.ResetCache();
            SceneManagement.SceneManager.ResetState();
            Application.ResetState();
            PlayerPrefs.ResetState();
            Screen.ResetState();
            ResetHooks?.Invoke();
        }

        /// <summary>
        /// Makes a root object of the active scene holding a component of the given type, as a scene with blank art
        /// would hold it: its serialized references to engine objects get blank placeholders. Awake/OnEnable run now.
        /// </summary>
        public static T AddSceneObject<T>(string name = null) where T : Component => (T)AddSceneObject(typeof(T), name);
        public static Component AddSceneObject(Type componentType, string name = null)
        {
            var go = new GameObject(name ?? componentType.Name, true) { m_BlankDepth = 0 };
            var c = go.AddComponent(componentType);
            GoLive(go, null);
            return c;
        }

        /// <summary>
        /// Raised when a component is added to a blank prefab or scene object (after its placeholders), so the host can
        /// add what the prefab or scene file would hold beside it.
        /// </summary>
        public static event Action<Component> BlankComponentAdded;

        internal static void RaiseBlankComponentAdded(Component c) => BlankComponentAdded?.Invoke(c);

        /// <summary>
        /// What asset type a Resources path holds, where the host knows it (the project's asset files would tell); null
        /// leaves it to the path's name.
        /// </summary>
        public static Func<string, Type> AssetTypeOf;

        /// <summary>Raised when Resources makes a blank prefab for a path, so the host can give it what the prefab file holds.</summary>
        public static event Action<string, GameObject> BlankPrefabLoaded;

        internal static void RaiseBlankPrefabLoaded(string path, GameObject prefab) => BlankPrefabLoaded?.Invoke(path, prefab);

        /// <summary>
        /// Adds a blank child to a prefab or scene object, as the prefab or scene file would hold it (for the host's
        /// part of what those files contain); components added to it get blank placeholders too.
        /// </summary>
        public static GameObject AddBlankChild(GameObject parent, string name) =>
            Placeholders.NewChild(parent, name, Math.Max(parent.m_BlankDepth, 0) + 1);

        // ---------------------------------------------------------------- registry and hierarchy

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
            s_Roots.Add(go.transform);
        }

        // Puts a tree built off-scene (an instantiated copy, a blank scene object) into the scene, then Awake/OnEnable.
        internal static void GoLive(GameObject root, Transform parent)
        {
            var tree = root.SelfAndDescendants(true).ToList();
            if (parent != null) { root.transform.m_Parent = parent; parent.m_Children.Add(root.transform); }
            bool live = parent == null || parent.gameObject.IsLive;
            if (parent == null) s_Roots.Add(root.transform);
            root.m_IsAsset = false;
            if (!live) return;
            foreach (var g in tree)
            {
                s_Objects.Add(g);
                foreach (var mb in g.m_Components.OfType<MonoBehaviour>()) s_Behaviours.Add(mb);
            }
            foreach (var g in tree)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.m_Destroyed && g.activeInHierarchy) mb.Activate();
            }
        }

        internal static void RequestQuit(int exitCode)
        {
            // As Unity does on quitting, the preferences are written to disk.
            PlayerPrefs.Save();
            QuitRequested = true;
            QuitCalled?.Invoke(exitCode);
        }

        internal static void ReportException(Exception e)
        {
            s_Exceptions.Add(e);
            Debug.LogException(e);
        }

        private static bool Runs(MonoBehaviour mb) =>
            !mb.m_Destroyed && mb.m_Started && mb.enabled && mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy;

        private static void RunPendingStarts()
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Started && !mb.m_Destroyed && mb.m_Awoken && mb.isActiveAndEnabled) mb.RunStart();
        }

        // Runs a change to the hierarchy, then Awake/OnEnable or OnDisable for each object whose activeInHierarchy changed.
        internal static void ChangeHierarchy(GameObject go, Action mutate)
        {
            var all = go.SelfAndDescendants(true).ToList();
            var before = all.Select(g => g.activeInHierarchy).ToArray();
            mutate();
            for (int i = 0; i < all.Count; i++)
            {
                var g = all[i];
                bool now = g.activeInHierarchy;
                if (now == before[i]) continue;
                foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.m_Destroyed) continue;
                    if (now) { if (g.activeInHierarchy) mb.Activate(); }
                    else mb.Deactivate(true);
                }
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object obj, float t) => s_Destroys.Add((obj, Time.time + Math.Max(0f, t)));

        private static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_Destroys.Where(d => d.due <= Time.time + 1e-6f).ToList();
                if (due.Count == 0) return;
                s_Destroys.RemoveAll(d => d.due <= Time.time + 1e-6f);
                foreach (var d in due) if (!Object.IsNull(d.obj)) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                {
                    var all = go.SelfAndDescendants(true).ToList();
                    foreach (var g in all)
                        foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToArray()) mb.Deactivate(true);
                    foreach (var g in all)
                        foreach (var mb in g.m_Components.OfType<MonoBehaviour>().ToArray())
                            if (mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, mb.Msgs.OnDestroy);
                    var t = go.transform;
                    if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else s_Roots.Remove(t);
                    foreach (var g in all) MarkDestroyed(g);
                    break;
                }
                case Transform tr:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                {
                    if (c is MonoBehaviour mb)
                    {
                        mb.Deactivate(true);
                        if (mb.m_Awoken) Messages.Call(mb, mb.Msgs.OnDestroy);
                        CancelInvoke(mb, null);
                    }
                    c.m_Destroyed = true;
                    c.m_GameObject?.m_Components.Remove(c);
                    break;
                }
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void MarkDestroyed(GameObject g)
        {
            foreach (var c in g.m_Components)
            {
                if (c is MonoBehaviour mb) { StopCoroutines(mb, null); CancelInvoke(mb, null); }
                c.m_Destroyed = true;
            }
            g.m_Destroyed = true;
        }

        private static void Compact()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            s_Roots.RemoveAll(t => t.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
            s_Invokes.RemoveAll(i => i.Done);
        }

        // ---------------------------------------------------------------- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Root = routine };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Step(Coroutine c)
        {
            c.m_LastFrame = Time.frameCount;
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { Finish(c); return; }
                var top = c.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { ReportException(e); Finish(c); return; }
                if (c.m_Done) return;
                if (!moved) { c.m_Stack.Pop(); continue; }
                object y = top.Current;
                c.m_WaitOn = null;
                switch (y)
                {
                    case null:
                        c.m_Kind = Coroutine.WaitKind.NextFrame; return;
                    case WaitForSeconds w:
                        c.m_Kind = Coroutine.WaitKind.ScaledTime; c.m_Until = Time.time + w.m_Seconds; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        c.m_Kind = Coroutine.WaitKind.Instruction; c.m_WaitOn = other; return;
                    case YieldInstruction yi:
                        c.m_Kind = yi.KeepWaiting ? Coroutine.WaitKind.Instruction : Coroutine.WaitKind.NextFrame;
                        c.m_WaitOn = yi; return;
                    case IEnumerator nested:
                        c.m_Stack.Push(nested); continue;
                    default:
                        c.m_Kind = Coroutine.WaitKind.NextFrame; return;
                }
            }
        }

        private static void Finish(Coroutine c)
        {
            if (c.m_Done) return;
            c.m_Done = true;
            c.m_Stack.Clear();
            foreach (var w in s_Coroutines.ToArray())
                if (!w.m_Done && w.m_Kind == Coroutine.WaitKind.Instruction && ReferenceEquals(w.m_WaitOn, c)) Step(w);
        }

        // Resumes, once a frame (after Update), each coroutine whose wait is over; not the ones stepped this frame.
        private static void ResumeCoroutines()
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_LastFrame >= Time.frameCount) continue;
                bool ready = c.m_Kind switch
                {
                    Coroutine.WaitKind.NextFrame => true,
                    Coroutine.WaitKind.ScaledTime => Time.time >= c.m_Until - 1e-6f,
                    _ => !(c.m_WaitOn is Coroutine) && !((YieldInstruction)c.m_WaitOn).KeepWaiting,
                };
                if (ready) Step(c);
            }
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null || c.m_Done) return;
            Finish(c);
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            var stop = s_Coroutines.Where(c => !c.m_Done && ReferenceEquals(c.m_Owner, owner) && (match == null || match(c))).ToList();
            foreach (var c in stop) { c.m_Done = true; c.m_Stack.Clear(); }
            foreach (var w in s_Coroutines.ToArray())
                if (!w.m_Done && w.m_Kind == Coroutine.WaitKind.Instruction && w.m_WaitOn is Coroutine wc && stop.Contains(wc)) Step(w);
        }

        // ---------------------------------------------------------------- invokes

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner; public string Name; public System.Reflection.MethodInfo Method;
            public float Due, Rate; public bool Done;
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            var m = Messages.Find(owner.GetType(), methodName, 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { Owner = owner, Name = methodName, Method = m, Due = Time.time + Math.Max(0f, time), Rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            foreach (var e in s_Invokes)
                if (ReferenceEquals(e.Owner, owner) && (methodName == null || e.Name == methodName)) e.Done = true;
        }

        private static void RunInvokes()
        {
            foreach (var e in s_Invokes.ToArray())
            {
                if (e.Done) continue;
                if (e.Owner.m_Destroyed) { e.Done = true; continue; }
                if (Time.time < e.Due - 1e-6f) continue;
                if (e.Rate > 0f) e.Due += e.Rate; else if (e.Rate == 0f) e.Due = Time.time; else e.Done = true;
                Messages.Call(e.Owner, e.Method);
            }
        }

        // ---------------------------------------------------------------- async operations

        private static void ProcessAsyncOperations()
        {
            foreach (var op in s_AsyncOps.ToArray())
            {
                bool done;
                try { done = op.m_Finish == null || op.m_Finish(); }
                catch (Exception e) { ReportException(e); done = true; }
                if (!done) continue;
                s_AsyncOps.Remove(op);
                op.Complete();
            }
        }
    }
}
