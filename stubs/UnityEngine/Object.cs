// Stands in for UnityEngine.Object (null semantics, Instantiate, Destroy, Find), ScriptableObject and two attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Base of every engine object; a destroyed object compares equal to null.</summary>
    public class Object
    {
        static int counter;
        internal readonly int id = ++counter;
        internal bool destroyed;
        string objName;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objName; }
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objName = value;
                }
            }
        }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = Dead(x), yn = Dead(y);
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);

        /// <summary>The clone keeps the original's local position, rotation and scale under parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);

        /// <summary>At the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!Dead(obj))
            {
                EngineHost.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineHost.Kill(obj);
        }

        /// <summary>Keeps the target's root object through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            Transform t = (target as GameObject ?? ((Component)target).gameObject).transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            t.gameObject.keep = true;
        }

        /// <summary>Components of that type on active scene objects, disabled behaviours included, in object order.</summary>
        static IEnumerable<Component> Found(Type type) =>
            EngineHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType);

        public static Object FindObjectOfType(Type type) => Found(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type) => Found(type).ToArray<Object>();

        public static T[] FindObjectsOfType<T>() where T : Object => Found(typeof(T)).Cast<T>().ToArray();

        /// <summary>
        /// Unity's clone rule: a new object tree with new components; public fields (and the stand-ins' public
        /// properties) copied, references into the tree pointing at the copies, UnityEvents left empty.
        /// Awake runs once the whole clone exists.
        /// </summary>
        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            EngineHost.Defer(() =>
            {
                GameObject copy = CopyTree(source, parent, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyMembers(c, (Component)pair.Value, map);
                    }
                }
                copy.name = source.name + "(Clone)";
                if (place)
                {
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                }
            });
            return map[original];
        }

        static GameObject CopyTree(GameObject o, Transform parent, Dictionary<Object, Object> map)
        {
            var c = new GameObject(o.name, o.transform is RectTransform);
            c.tag = o.tag;
            c.layer = o.layer;
            c.activeSelf = o.activeSelf;
            c.transform.CopyLocal(o.transform);
            c.transform.Attach(parent);
            map[o] = c;
            map[o.transform] = c.transform;
            foreach (Component comp in o.components.Skip(1))
            {
                map[comp] = c.AddRaw(comp.GetType());
            }
            foreach (Transform child in o.transform.children.ToArray())
            {
                CopyTree(child.gameObject, c.transform, map);
            }
            return c;
        }

        static void CopyMembers(Component from, Component to, Dictionary<Object, Object> map)
        {
            // Only public instance fields are copied. Unity's Instantiate also copies private
            // fields marked SerializeField, which this stub leaves at whatever the new component's
            // constructor set.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (!f.IsInitOnly)
                    {
                        CopyValue(f.FieldType, () => f.GetValue(from), () => f.GetValue(to), v => f.SetValue(to, v), map);
                    }
                }
                // Game scripts' properties are not serialized state in Unity; the stand-ins' properties are.
                if (t.Assembly != typeof(Object).Assembly)
                {
                    continue;
                }
                foreach (PropertyInfo p in t.GetProperties(flags))
                {
                    if (p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0)
                    {
                        CopyValue(p.PropertyType, () => p.GetValue(from), () => p.GetValue(to), v => p.SetValue(to, v), map);
                    }
                }
            }
        }

        static void CopyValue(Type type, Func<object> get, Func<object> current, Action<object> set, Dictionary<Object, Object> map)
        {
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                // Unity copies a UnityEvent's persistent listeners into the clone. This stub has
                // no persistent listeners, so the clone's event never receives the original's
                // listeners and keeps only what its own initializer created, or a new empty event
                // when that was null.
                if (current() == null && !type.IsAbstract)
                {
                    set(Activator.CreateInstance(type, true));
                }
            }
            else if (Copyable(type))
            {
                set(Remap(get(), map));
            }
        }

        /// <summary>What Unity's serializer keeps: plain values, engine objects, and arrays or lists of them.</summary>
        static bool Copyable(Type t)
        {
            if (t.IsArray)
            {
                return Copyable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Copyable(t.GetGenericArguments()[0]);
            }
            // This differs from Unity's serializer in two ways. Unity copies [Serializable] plain
            // classes, which fall through to false here. Unity skips nested arrays or lists and
            // structs that are not serializable, which this check accepts.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(Remap(a.GetValue(i), map), i);
                }
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return v;
        }
    }

    /// <summary>A data asset; Resources.Load fills its public fields from JSON.</summary>
    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>AddComponent adds the required component first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }
}
