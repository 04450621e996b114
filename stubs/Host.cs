// Stand-in for the Unity engine's player loop and scene handling, written from this project's calls.
// Host is the part a real engine keeps to itself: the program that embeds the game registers its scenes
// here, drives the frames and feeds the input. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        private static readonly List<GameObject> roots = new List<GameObject>();
        private static readonly List<Behaviour> behaviours = new List<Behaviour>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static int suspended;
        private static string pendingScene;
        private static float fixedAccumulator;

        /// <summary>Where Debug output goes; the console unless the program embedding the game sets another.</summary>
        public static Action<string> Log = Console.WriteLine;
        /// <summary>Told of every sound an AudioSource starts, since none is heard.</summary>
        public static Action<AudioSource, AudioClip> SoundPlayed = (source, clip) => { };

        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = "";

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Runs the methods marked RuntimeInitializeOnLoadMethod, as the engine does when the player starts.</summary>
        public static void Start(params Assembly[] gameAssemblies)
        {
            var methods = gameAssemblies.SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Select(m => (m, attr: m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()))
                .Where(x => x.attr != null)
                .OrderBy(x => x.attr.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? 0 : 1);
            foreach (var (m, _) in methods) Call(() => m.Invoke(null, null));
        }

        /// <summary>
        /// Builds objects as a scene file would: inspector fields can be set before anything wakes;
        /// the active objects wake when the build is done.
        /// </summary>
        public static void Build(Action build)
        {
            var before = new HashSet<GameObject>(roots);
            using (Suspend()) build();
            foreach (GameObject go in roots.ToArray()) if (!before.Contains(go)) Sync(go);
        }

        /// <summary>A prefab: an asset that Instantiate copies, never part of a scene and never woken.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        /// <summary>Loads a scene at once, as at start-up; SceneManager.LoadScene waits for the end of the frame.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in roots.ToArray()) if (!go.keepOnLoad && !go.isAsset) DestroyNow(go);
            ActiveScene = name;
            Build(scenes[name]);
        }

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pendingScene = name;
        }

        /// <summary>One frame: fixed steps, Update, coroutines, invokes, then destroys and any scene load.</summary>
        public static void Frame()
        {
            float dt = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            AudioSettings.dspTime += dt;
            Input.BeginFrame();

            float frameStart = Time.frameTime;
            fixedAccumulator += dt * Time.timeScale;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1E-06f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.time = Time.fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics2D.Step();
            }

            Time.frameTime = frameStart + dt * Time.timeScale;
            Time.time = Time.frameTime;
            Time.deltaTime = dt * Time.timeScale;
            RunStarts();
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.stopped || !c.owner || !c.owner.gameObject.Live) c.stopped = true;
                else if (c.Due) c.Step();
            }
            coroutines.RemoveAll(c => c.stopped);
            foreach (var inv in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(inv);
                if (inv.target) Send(inv.target, inv.method);
            }
            Broadcast("LateUpdate");
            Input.EndFrame();

            foreach (Object obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                string next = pendingScene;
                pendingScene = null;
                LoadScene(next);
            }
        }

        /// <summary>Destroys every object, persistent ones too, and clears the time and input, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray()) DestroyNow(go);
            roots.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            scenes.Clear();
            pendingScene = null;
            ActiveScene = "";
            fixedAccumulator = 0f;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            Application.targetFrameRate = -1;
            EventSystem.current = null;
            PlayerPrefs.Reload();
            Localization.Settings.LocalizationSettings.Reset();
        }

        /// <summary>The active scene objects of that name, root by root in creation order, each before its children.</summary>
        public static List<GameObject> FindAll(string name)
        {
            var found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Collect(root, name, found);
            return found;
        }

        private static void Collect(GameObject go, string name, List<GameObject> found)
        {
            if (!go.Live) return;
            if (go.name == name) found.Add(go);
            foreach (Transform child in go.transform.children) Collect(child.gameObject, name, found);
        }

        /// <summary>
        /// The player loses focus for that long: OnApplicationPause(true) goes to every live behaviour, no
        /// frame runs while audio time goes on, then OnApplicationPause(false).
        /// </summary>
        public static void PauseApplication(float seconds)
        {
            foreach (Behaviour b in Live<Behaviour>().ToArray()) Send(b, "OnApplicationPause", true);
            AudioSettings.dspTime += seconds;
            foreach (Behaviour b in Live<Behaviour>().ToArray()) Send(b, "OnApplicationPause", false);
        }

        public static void Press(KeyCode key) => Input.Press(key);
        public static void Release(KeyCode key) => Input.Release(key);
        public static void Scroll(float delta) => Input.scrollNext += delta;

        /// <summary>Puts the pointer over a world point, off any UI; it stays over that point as the camera moves.</summary>
        public static void PointAt(Vector2 world)
        {
            Input.pointerWorld = world;
            EventSystem.pointerOver = null;
            Input.PlacePointer();
        }

        /// <summary>Pointer enter on the object, passed up to the first parent with a handler, as the event system does.</summary>
        public static void Hover(GameObject target)
        {
            EventSystem.pointerOver = target;
            Deliver<IPointerEnterHandler>(target, h => h.OnPointerEnter(new PointerEventData(EventSystem.current)));
        }

        public static void Click(GameObject target)
        {
            if (EventSystem.pointerOver != target) Hover(target);
            Deliver<IPointerClickHandler>(target, h => h.OnPointerClick(new PointerEventData(EventSystem.current)));
        }

        private static void Deliver<T>(GameObject target, Action<T> send)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => h is Behaviour b && b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers) Call(() => send(h));
                return;
            }
        }

        internal static IDisposable Suspend()
        {
            suspended++;
            return new Resume();
        }

        private sealed class Resume : IDisposable
        {
            public void Dispose() => suspended--;
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        internal static void Register(Component c)
        {
            if (c is Behaviour b) behaviours.Add(b);
        }

        internal static IEnumerable<T> Live<T>() where T : Behaviour => behaviours.OfType<T>().Where(b => b.isActiveAndEnabled);

        /// <summary>
        /// Brings the behaviours of the object and its children in line with their state: Awake once the
        /// object is active, then OnEnable or OnDisable as they become live or stop being so.
        /// </summary>
        internal static void Sync(GameObject go)
        {
            if (suspended > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is not Behaviour b || b.destroyed) continue;
                if (!b.awoken && go.Live)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                bool shouldLive = b.awoken && b.enabled && go.Live && !b.destroyed;
                if (shouldLive == b.live) continue;
                b.live = shouldLive;
                if (!shouldLive && b is MonoBehaviour mb && !go.Live) mb.StopAllCoroutines();
                Send(b, shouldLive ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray()) Sync(child.gameObject);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                return;
            }
            if (obj is Behaviour b)
            {
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
                coroutines.ForEach(c => { if (c.owner == b) c.stopped = true; });
                invokes.RemoveAll(i => i.target == b);
            }
            obj.destroyed = true;
            if (obj is Component comp && !(obj is Transform)) comp.gameObject.components.Remove(comp);
        }

        private static void RunStarts()
        {
            foreach (Behaviour b in behaviours.ToArray())
            {
                if (b.started || !b.live || !b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        /// <summary>Newest first, as the engine tends to call behaviours of the same execution order.</summary>
        private static void Broadcast(string message)
        {
            foreach (Behaviour b in behaviours.AsEnumerable().Reverse().ToArray())
            {
                if (b.started && b.isActiveAndEnabled) Send(b, message);
            }
        }

        /// <summary>Sends a message to every behaviour of the object that has a method of that name.</summary>
        internal static void SendMessage(GameObject go, string message, params object[] args)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.isActiveAndEnabled) Send(b, message, args);
            }
        }

        /// <summary>Calls the method of that name, private ones and those declared on base classes included.</summary>
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), message);
            if (m != null) Call(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : args));
        }

        private static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message);
            }
            return messages[(type, message)] = found;
        }

        /// <summary>Runs script code; an exception is logged and the frame goes on, as in the engine.</summary>
        internal static void Call(Action action) => Call(() => { action(); return true; });

        internal static bool Call(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException { InnerException: not null } tie) e = tie.InnerException;
                string frame = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim() ?? "";
                Debug.LogError($"{e.GetType().Name}: {e.Message} {frame}");
                return false;
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        internal static float fixedTime, frameTime;

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = fixedTime = frameTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
