// Stands in for the Unity player loop: the host's side (EngineHost), plus Time, Application, Debug, Input, QualitySettings, SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>The host's side: scenes, the frame loop, input, clicks. Also holds the live scene.</summary>
    public static class EngineHost
    {
        /// <summary>Scene objects (not prefab templates), in creation order.</summary>
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
        static readonly HashSet<Object> dying = new HashSet<Object>();
        static readonly Dictionary<string, string> scenes = new Dictionary<string, string>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        /// <summary>An async load takes one whole frame: it is done at the end of the first frame that starts after the request.</summary>
        static int pendingAt;
        static bool running;
        static int deferDepth;
        internal static int prefabDepth;
        /// <summary>Frames run so far.</summary>
        internal static int frame;

        /// <summary>Raised in every frame after Update (tweens, timers).</summary>
        public static event Action FrameTick;

        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Root objects of the live scene, DontDestroyOnLoad ones included, in creation order.</summary>
        public static IEnumerable<GameObject> Roots => objects.Where(o => o.transform.parent == null).ToArray();

        public static void RegisterScene(string name, string layoutJsonPath)
        {
            scenes[name] = layoutJsonPath;
        }

        /// <summary>Now: destroys every root not kept by DontDestroyOnLoad, builds the layout, runs the Awakes.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out string path))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in Roots)
            {
                if (!go.keep)
                {
                    Kill(go);
                }
            }
            Resources.BuildScene(path);
        }

        internal static void RequestScene(string name)
        {
            if (scenes.ContainsKey(name))
            {
                pendingScene = name;
                pendingAt = running ? frame + 1 : frame;
            }
            else
            {
                LoadScene(name);
            }
        }

        /// <summary>Starts, FixedUpdate, physics, Update, FrameTick, coroutines, time, then destroys and a scene load.</summary>
        public static void RunFrame()
        {
            int current = frame;
            running = true;
            Input.mouseDown = Input.mouseHeld && !Input.mouseWasHeld;
            Input.mouseWasHeld = Input.mouseHeld;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.awoken && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            FrameTick?.Invoke();
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                }
                if (!c.done && c.lastFrame != frame && Time.time >= c.resumeAt - 1e-4f)
                {
                    c.lastFrame = frame;
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            frame++;
            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                Kill(pendingDestroy[i]);
            }
            pendingDestroy.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            running = false;
            if (pendingScene != null && current >= pendingAt)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadScene(s);
            }
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && Runs(b))
                {
                    Send(b, message);
                }
            }
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held)
            {
                Input.keys.Add(key);
            }
            else
            {
                Input.keys.Remove(key);
            }
        }

        /// <summary>GetMouseButtonDown(0) is true in the first frame after held went from false to true.</summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            Input.mousePosition = position;
            Input.mouseHeld = held;
        }

        /// <summary>The fingers on the screen; none when empty.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            Input.touches = (Vector2[])positions.Clone();
        }

        /// <summary>Invokes onClick of the Button (or subclass) on go.</summary>
        public static void Click(GameObject go)
        {
            var button = go.GetComponent<UI.Button>();
            Guard(button == null ? go.name + " has no Button" : null, () => button.onClick.Invoke());
        }

        /// <summary>Invokes each entry of go's EventTrigger with that eventID.</summary>
        public static void Trigger(GameObject go, EventTriggerType type)
        {
            var trigger = go.GetComponent<EventTrigger>();
            Guard(trigger == null ? go.name + " has no EventTrigger" : null, () =>
            {
                foreach (EventTrigger.Entry e in trigger.triggers.ToArray())
                {
                    if (e.eventID == type)
                    {
                        e.callback.Invoke(new BaseEventData());
                    }
                }
            });
        }

        /// <summary>A UI object's world position, which is screen pixels.</summary>
        public static Vector3 ScreenPosition(Transform t) => t.position;

        /// <summary>Runs a handler as the engine would: an exception is logged, not thrown.</summary>
        static void Guard(string error, Action action)
        {
            if (error != null)
            {
                Debug.LogError(error);
                return;
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        /// <summary>Builds objects with Awake held back until the whole build exists (then in creation order).</summary>
        internal static void Defer(Action build)
        {
            deferDepth++;
            try
            {
                build();
            }
            finally
            {
                deferDepth--;
            }
            if (deferDepth == 0)
            {
                MonoBehaviour[] batch = pendingAwake.ToArray();
                pendingAwake.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    QueueAwake(b);
                }
            }
        }

        /// <summary>Awake now if its object is active, unless a build is under way.</summary>
        internal static void QueueAwake(MonoBehaviour b)
        {
            if (deferDepth > 0)
            {
                pendingAwake.Add(b);
            }
            else if (!b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        /// <summary>Destroys now: an object with its children, or one component; OnDestroy of each awake behaviour.</summary>
        internal static void Kill(Object o)
        {
            if (o == null || !dying.Add(o))
            {
                return;
            }
            if (o is GameObject go)
            {
                List<GameObject> all = go.Subtree();
                foreach (MonoBehaviour b in all.SelectMany(x => x.components).OfType<MonoBehaviour>().ToArray())
                {
                    if (b.awoken)
                    {
                        Send(b, "OnDestroy");
                    }
                }
                go.transform.Attach(null);
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    x.components.ForEach(c => c.destroyed = true);
                }
                objects.RemoveAll(x => x.destroyed);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
            dying.Remove(o);
        }

        /// <summary>A message by name on the class or its bases, private ones included.</summary>
        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name, args), out MethodInfo m))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                }
                methods[(type, name, args)] = m;
            }
            return m;
        }

        /// <summary>Calls a message if the behaviour has it; an exception is logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), message, arg == null ? 0 : 1);
            if (m == null)
            {
                return;
            }
            try
            {
                if (m.Invoke(b, arg == null ? null : new[] { arg }) is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException);
            }
        }

        /// <summary>A message to every behaviour on a live, active object (disabled ones included).</summary>
        internal static void SendAll(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    Send(b, message, arg);
                }
            }
        }
    }

    /// <summary>Engine time: a frame is 1/60 s.</summary>
    public static class Time
    {
        public static float deltaTime => 1 / 60f;

        public static float time => EngineHost.frame / 60f;

        public static float realtimeSinceStartup => time;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        /// <summary>Where saves go; set by the host.</summary>
        public static string persistentDataPath { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TankGame");
    }

    /// <summary>Writes to stderr.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    /// <summary>Keys, mouse and touches as the host set them for this frame.</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static Vector2[] touches = new Vector2[0];
        internal static bool mouseHeld, mouseWasHeld, mouseDown;

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount => touches.Length;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        /// <summary>Throws out of range, as Unity does.</summary>
        public static Touch GetTouch(int index) => new Touch(touches[index]);
    }

    public static class QualitySettings
    {
        internal static int level;

        public static ShadowQuality shadows { get; set; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads after one whole frame (EngineHost.RequestScene); an unregistered name logs an error.</summary>
        public static void LoadSceneAsync(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}
