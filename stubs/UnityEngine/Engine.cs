// Stand-in for the Unity engine loop itself (stand-in-only API, used by the host and the tests): registered scenes
// and prefabs, the simulated clock, the frame order, the life-cycle messages (Awake, OnEnable, Start, Update ...),
// deferred destruction, scene loading and the log channel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<string> sceneNames = new List<string>();
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messageCache =
            new Dictionary<Type, Dictionary<string, MethodInfo>>();

        private static int buildDepth;
        private static int assetDepth;
        private static string pendingScene;
        private static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();

        private struct PendingDestroy
        {
            public Object target;
            public double time;
        }

        public static event Action<string> Logged;

        public static bool QuitRequested { get; internal set; }

        public static string PlayerPrefsPath { get; set; } = Path.Combine(
            UserDataFolder(), "Guitar", "PlayerPrefs.xml");

        public static string ResourcesPath { get; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Frames run so far and the simulated game time in seconds.
        internal static int FrameCount { get; private set; }
        internal static double Now { get; private set; }

        internal static int LoadedLevel { get; private set; } = -1;

        // True while a scene or prefab builder runs: nothing is woken then.
        internal static bool Building
        {
            get { return buildDepth > 0; }
        }

        // True while a prefab builder runs: the objects it makes are assets.
        internal static bool CreatingAssets
        {
            get { return assetDepth > 0; }
        }

        private static string UserDataFolder()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            return string.IsNullOrEmpty(folder) ? Path.GetTempPath() : folder;
        }

        #region Registration

        public static void RegisterScene(string name, Action builder)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                sceneNames.Add(name);
            }
            sceneBuilders[name] = builder;
        }

        public static void RegisterPrefab(string path, Func<GameObject> builder)
        {
            Resources.RegisterPrefab(path, builder);
        }

        internal static int SceneIndex(string name)
        {
            return sceneNames.IndexOf(name);
        }

        #endregion

        #region Input

        public static void PressKey(KeyCode key)
        {
            pendingKeys.Add(key);
        }

        internal static bool KeyDownThisFrame(KeyCode key)
        {
            return frameKeys.Contains(key);
        }

        #endregion

        #region Log

        internal static void Log(string line)
        {
            Action<string> logged = Logged;
            if (logged != null)
            {
                logged(line);
            }
        }

        internal static void LogException(Exception e)
        {
            Log("error: " + e);
        }

        #endregion

        #region Frames

        /// <summary>
        /// The host ends the program (the user leaves the game): active behaviours get OnApplicationQuit, and
        /// PlayerPrefs are written, as Unity does when an application quits.
        /// </summary>
        public static void Shutdown()
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>())
                {
                    if (b.awakeDone && !b.isDestroyed)
                    {
                        Send(b, "OnApplicationQuit");
                    }
                }
            }
            // This stub sends no OnDisable or OnDestroy on quit, while Unity also disables and
            // destroys the scene's objects after OnApplicationQuit.
            PlayerPrefs.Save();
        }

        public static void Step()
        {
            FrameCount++;
            // Time advances by the fixed FrameTime each frame, so after 60 steps Now is 1.0;
            // unlike Unity, frame length never varies and there is no time scale.
            Now = FrameCount * (double)FrameTime;
            frameKeys = pendingKeys;
            pendingKeys = new HashSet<KeyCode>();

            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.started && b.enabledSent && !b.isDestroyed)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            // No FixedUpdate is ever sent by this loop, unlike Unity, which calls it on its fixed
            // physics step.
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.enabledSent && !b.isDestroyed)
                {
                    Send(b, "Update");
                }
            }
            Coroutines.Resume();
            Animation.AdvanceAll(FrameTime);
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && b.enabledSent && !b.isDestroyed)
                {
                    Send(b, "LateUpdate");
                }
            }
            AudioSource.StartDue();
            RunDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadNow(scene);
            }
            frameKeys = new HashSet<KeyCode>();
        }

        public static void Run(float seconds)
        {
            double end = Now + seconds;
            while (Now < end - 1e-6)
            {
                Step();
            }
        }

        #endregion

        #region Messages

        private static MethodInfo FindMessage(Type type, string message)
        {
            Dictionary<string, MethodInfo> messages;
            if (!messageCache.TryGetValue(type, out messages))
            {
                messages = new Dictionary<string, MethodInfo>();
                messageCache[type] = messages;
            }
            MethodInfo found;
            if (messages.TryGetValue(message, out found))
            {
                return found;
            }
            int parameters = message == "OnLevelWasLoaded" ? 1 : 0;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                                                      BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            messages[message] = found;
            return found;
        }

        private static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = FindMessage(b.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Any message that returns an IEnumerator is started as a coroutine here, Awake
                // and Update included, while Unity does this only for Start and certain event
                // messages.
                System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
                if (routine != null && b.gameObject.activeInHierarchy)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        #endregion

        #region Life cycle

        internal static void Register(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !c.gameObject.isAsset)
            {
                behaviours.Add(b);
            }
        }

        // Brings the components of an object and its children in line with their active and enabled state:
        // Awake the first time the object is active, OnEnable / OnDisable as the state changes.
        internal static void Refresh(GameObject go)
        {
            if (Building || go.isAsset || go.isDestroyed)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                RefreshComponent(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            GameObject go = c.gameObject;
            if (Building || go.isAsset || go.isDestroyed || c.isDestroyed)
            {
                return;
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (!c.awakeBegun && go.activeInHierarchy)
            {
                c.awakeBegun = true;
                if (b != null)
                {
                    Send(b, "Awake");
                }
                else
                {
                    c.EngineAwake();
                }
                c.awakeDone = true;
            }
            if (!c.awakeDone || c.isDestroyed)
            {
                return;
            }
            bool shouldBeEnabled = go.activeInHierarchy && c.EnabledFlag;
            if (shouldBeEnabled && !c.enabledSent)
            {
                c.enabledSent = true;
                if (b != null)
                {
                    Send(b, "OnEnable");
                }
                else
                {
                    c.EngineEnable();
                }
            }
            else if (!shouldBeEnabled && c.enabledSent)
            {
                c.enabledSent = false;
                if (b != null)
                {
                    Send(b, "OnDisable");
                }
                else
                {
                    c.EngineDisable();
                }
            }
            if (b != null && !go.activeInHierarchy)
            {
                Coroutines.StopAll(b);
            }
        }

        // Wakes every active object of the scene that has not been woken yet, in tree order.
        private static void WakeAll()
        {
            foreach (GameObject root in roots.ToArray())
            {
                Refresh(root);
            }
        }

        // Suspends waking while Instantiate puts a copy together (no wake-up when it ends: Instantiate does that).
        internal static void Suspend()
        {
            buildDepth++;
        }

        internal static void Unsuspend()
        {
            buildDepth--;
        }

        // Runs a scene or prefab builder with waking suspended.
        internal static T Build<T>(Func<T> builder, bool assets)
        {
            buildDepth++;
            if (assets)
            {
                assetDepth++;
            }
            try
            {
                return builder();
            }
            finally
            {
                buildDepth--;
                if (assets)
                {
                    assetDepth--;
                }
                if (buildDepth == 0)
                {
                    WakeAll();
                }
            }
        }

        #endregion

        #region Roots and finding

        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                foreach (GameObject go in roots.ToArray())
                {
                    if (!go.isDestroyed)
                    {
                        yield return go;
                    }
                }
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go.isAsset && !go.isDestroyed && !roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            roots.Remove(go);
        }

        internal static void SetRootIndex(GameObject go, int index)
        {
            if (roots.Remove(go))
            {
                roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
            }
        }

        // Live objects of the scene (active ones, not prefabs), in tree order: the GameObjects or the components of
        // the given type.
        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject root in roots.ToArray())
            {
                foreach (Object o in FindLive(root, type))
                {
                    yield return o;
                }
            }
        }

        private static IEnumerable<Object> FindLive(GameObject go, Type type)
        {
            if (go.isDestroyed || !go.activeInHierarchy)
            {
                yield break;
            }
            if (type.IsInstanceOfType(go))
            {
                yield return go;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                foreach (Object o in FindLive(child.gameObject, type))
                {
                    yield return o;
                }
            }
        }

        #endregion

        #region Destroy

        internal static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroys.Add(new PendingDestroy { target = target, time = Now + Math.Max(0f, delay) });
        }

        private static void RunDestroys()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (PendingDestroy d in pendingDestroys.ToArray())
                {
                    if (d.time <= Now + 1e-6)
                    {
                        pendingDestroys.Remove(d);
                        DestroyNow(d.target);
                        any = true;
                    }
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target.isDestroyed)
            {
                return;
            }
            GameObject go = target as GameObject;
            Component component = target as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Disable(c);
                    }
                }
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        Dispose(c);
                    }
                }
                go.transform.Detach();
                roots.Remove(go);
                foreach (GameObject g in tree)
                {
                    g.isDestroyed = true;
                }
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                // Unlike Unity, which refuses to remove a component that another component on the
                // object requires through [RequireComponent], this stub removes it without that
                // check.
                Disable(component);
                Dispose(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.isDestroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, tree);
            }
        }

        private static void Disable(Component c)
        {
            if (!c.enabledSent || c.isDestroyed)
            {
                return;
            }
            c.enabledSent = false;
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Send(b, "OnDisable");
            }
            else
            {
                c.EngineDisable();
            }
        }

        private static void Dispose(Component c)
        {
            if (c.isDestroyed)
            {
                return;
            }
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                Coroutines.StopAll(b);
                if (c.awakeDone)
                {
                    Send(b, "OnDestroy");
                }
                Coroutines.StopAll(b);
                behaviours.Remove(b);
            }
            c.isDestroyed = true;
        }

        #endregion

        #region Scenes

        internal static void RequestLoad(string name)
        {
            pendingScene = name;
        }

        private static void LoadNow(string name)
        {
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.keptOnLoad)
                {
                    DestroyNow(root);
                }
            }
            LoadedLevel = SceneIndex(name);
            Build<object>(() =>
            {
                builder();
                return null;
            }, false);
            foreach (GameObject root in roots.ToArray())
            {
                if (root.keptOnLoad && !root.isDestroyed)
                {
                    foreach (MonoBehaviour b in root.GetComponentsInChildren<MonoBehaviour>())
                    {
                        if (b.awakeDone && !b.isDestroyed)
                        {
                            Send(b, "OnLevelWasLoaded", LoadedLevel);
                        }
                    }
                }
            }
            Log("scene: " + name);
        }

        #endregion
    }
}
