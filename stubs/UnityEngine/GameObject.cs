// Stands in for UnityEngine's GameObject, Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A scene object: a name, a tag, a layer, an active flag and components (the Transform first).</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>False for prefab templates, which are never updated or found.</summary>
        internal readonly bool inScene;
        internal bool activeSelf = true;
        /// <summary>Kept through scene loads (DontDestroyOnLoad).</summary>
        internal bool keep;

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool ui)
        {
            this.name = name;
            Transform t = ui ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            inScene = EngineHost.prefabDepth == 0;
            if (inScene)
            {
                EngineHost.objects.Add(this);
            }
        }

        public GameObject gameObject => this;

        public Transform transform => (Transform)components[0];

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Activating wakes behaviours not yet awake; deactivating stops the coroutines below.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!inScene)
            {
                return;
            }
            if (value)
            {
                foreach (MonoBehaviour b in Subtree().SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray())
                {
                    EngineHost.QueueAwake(b);
                }
            }
            else
            {
                foreach (Coroutine c in EngineHost.coroutines)
                {
                    if (!c.owner.gameObject.activeInHierarchy)
                    {
                        c.done = true;
                    }
                }
            }
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
            {
                list.AddRange(list[i].transform.children.Select(t => t.gameObject));
            }
            return list;
        }

        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                MakeUI();
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null)
                {
                    AddComponent(r.type);
                }
            }
            return AddRaw(type);
        }

        /// <summary>Adds without RequireComponent; a scene behaviour is queued for Awake.</summary>
        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (inScene && c is MonoBehaviour b)
            {
                EngineHost.behaviours.Add(b);
                EngineHost.QueueAwake(b);
            }
            return c;
        }

        /// <summary>Replaces the Transform by a RectTransform in the same place of the tree.</summary>
        void MakeUI()
        {
            Transform old = transform;
            if (old is RectTransform)
            {
                return;
            }
            var rt = new RectTransform { go = this };
            rt.CopyLocal(old);
            rt.parentTf = old.parentTf;
            if (old.parentTf != null)
            {
                old.parentTf.children[old.parentTf.children.IndexOf(old)] = rt;
            }
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children)
            {
                child.parentTf = rt;
            }
            components[0] = rt;
            old.destroyed = true;
        }

        /// <summary>The first active scene object of that name.</summary>
        public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            EngineHost.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public string tag => go.tag;

        public T GetComponent<T>() => go.GetComponent<T>();

        /// <summary>This object first, then up the parents.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.GetComponent(typeof(T)) is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    /// <summary>A component that can be disabled: a disabled behaviour gets no Start, Update or FixedUpdate.</summary>
    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>Base of the game's scripts; the engine calls their messages by name.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Run(routine, null);

        public Coroutine StartCoroutine(string methodName) =>
            Run((IEnumerator)EngineHost.Method(GetType(), methodName, 0).Invoke(this, null), methodName);

        /// <summary>Stops only coroutines this behaviour started by that name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineHost.coroutines)
            {
                if (c.owner == this && c.byName == methodName)
                {
                    c.done = true;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
            {
                routine.done = true;
            }
        }

        /// <summary>Runs the routine to its first yield now; the engine steps it each frame after Update.</summary>
        Coroutine Run(IEnumerator routine, string name)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, byName = name, lastFrame = EngineHost.frame };
            c.stack.Push(routine);
            EngineHost.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    /// <summary>A running coroutine: a stack of iterators (nested IEnumerator yields run as sub-coroutines).</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string byName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal int lastFrame;
        internal bool done;

        internal Coroutine()
        {
        }

        internal void Step()
        {
            try
            {
                while (!done && stack.Count > 0)
                {
                    IEnumerator e = stack.Peek();
                    if (!e.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    if (e.Current is IEnumerator inner)
                    {
                        stack.Push(inner);
                        continue;
                    }
                    if (e.Current is WaitForSeconds w)
                    {
                        resumeAt = Time.time + w.seconds;
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            done = true;
        }
    }

    /// <summary>Waits engine time, counted from each yield (one instance may be yielded again).</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
