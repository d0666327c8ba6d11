// Stands in for UnityEngine.Resources: prefabs and data from JSON files, placeholders for art; also builds scene layouts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Load&lt;GameObject&gt;: a prefab template from ResourcesRoot/path.json; a ScriptableObject: the same file's public
    /// fields; any other asset (Sprite, Texture, Font, AudioClip): one blank placeholder per path, named after it.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
        static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            NumberHandling = JsonNumberHandling.AllowReadingFromString,
            Converters = { new JsonStringEnumConverter() }
        };
        static readonly JsonDocumentOptions docOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };
        static Dictionary<string, Type> componentTypes;
        static bool gameLoaded;

        /// <summary>Null for a missing prefab or data file.</summary>
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        static Object Load(string path, Type type)
        {
            if (cache.TryGetValue((type, path), out Object o) && o != null)
            {
                return o;
            }
            string file = Path.Combine(EngineHost.ResourcesRoot, path + ".json");
            bool isData = type == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(type);
            if (isData && !File.Exists(file))
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), docOptions);
                EngineHost.prefabDepth++;
                try
                {
                    o = Build(new[] { doc.RootElement })[0];
                }
                finally
                {
                    EngineHost.prefabDepth--;
                }
                if (!doc.RootElement.TryGetProperty("name", out _))
                {
                    o.name = Path.GetFileName(path);
                }
            }
            else if (isData)
            {
                o = (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, json);
                o.name = Path.GetFileName(path);
            }
            else
            {
                // Every other asset type gets a new blank instance named after the path, even when
                // nothing exists at that path; Unity's Resources.Load returns null for a missing
                // asset.
                o = (Object)Activator.CreateInstance(type, true);
                o.name = path;
            }
            cache[(type, path)] = o;
            return o;
        }

        /// <summary>A scene layout file: {"objects": [node, ...]}, built into the live scene.</summary>
        internal static void BuildScene(string path)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), docOptions);
            Build(doc.RootElement.GetProperty("objects").EnumerateArray());
        }

        /// <summary>Builds the file's nodes as roots; references are set once all exist, Awakes after that.</summary>
        static List<GameObject> Build(IEnumerable<JsonElement> nodes)
        {
            var roots = new List<GameObject>();
            var late = new List<Action>();
            EngineHost.Defer(() =>
            {
                foreach (JsonElement n in nodes)
                {
                    roots.Add(Node(n, null, roots, late));
                }
                late.ForEach(a => a());
            });
            return roots;
        }

        static GameObject Node(JsonElement n, Transform parent, List<GameObject> roots, List<Action> late)
        {
            n.TryGetProperty("components", out JsonElement comps);
            bool hasComps = comps.ValueKind == JsonValueKind.Object;
            bool ui = parent is RectTransform || (hasComps && comps.TryGetProperty("RectTransform", out _));
            string name = n.TryGetProperty("name", out JsonElement nm) ? nm.GetString() : null;
            GameObject go = null;
            if (n.TryGetProperty("prefab", out JsonElement p))
            {
                GameObject prefab = Load<GameObject>(p.GetString());
                if (prefab == null)
                {
                    Debug.LogError("No prefab " + p.GetString());
                }
                else
                {
                    go = Object.Instantiate(prefab, parent);
                    go.name = name ?? prefab.name;
                }
            }
            if (go == null)
            {
                go = new GameObject(name ?? "GameObject", ui);
                go.transform.Attach(parent);
            }
            if (n.TryGetProperty("tag", out JsonElement tag))
            {
                go.tag = tag.GetString();
            }
            if (n.TryGetProperty("layer", out JsonElement layer))
            {
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            }
            if (n.TryGetProperty("active", out JsonElement active))
            {
                go.activeSelf = active.GetBoolean();
            }
            if (hasComps)
            {
                foreach (JsonProperty c in comps.EnumerateObject())
                {
                    Type type = ComponentType(c.Name);
                    if (type == null)
                    {
                        Debug.LogError("No component type " + c.Name);
                        continue;
                    }
                    Component comp = typeof(Transform).IsAssignableFrom(type) ? go.AddComponent(type)
                        : go.components.FirstOrDefault(x => x.GetType() == type) ?? go.AddComponent(type);
                    foreach (JsonProperty m in c.Value.EnumerateObject())
                    {
                        if (m.Value.ValueKind == JsonValueKind.Object && m.Value.TryGetProperty("ref", out _))
                        {
                            late.Add(() => Set(comp, m, roots));
                        }
                        else
                        {
                            Set(comp, m, roots);
                        }
                    }
                }
            }
            if (n.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Node(child, go.transform, roots, late);
                }
            }
            return go;
        }

        /// <summary>Sets a public field or property by name.</summary>
        static void Set(Component comp, JsonProperty m, List<GameObject> roots)
        {
            Type t = comp.GetType();
            FieldInfo f = t.GetField(m.Name, BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo p = f != null ? null
                : t.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == m.Name && x.CanWrite);
            if (f == null && p == null)
            {
                Debug.LogError(t.Name + " has no settable member " + m.Name);
                return;
            }
            try
            {
                object v = Value(m.Value, f?.FieldType ?? p.PropertyType, roots);
                if (f != null)
                {
                    f.SetValue(comp, v);
                }
                else
                {
                    p.SetValue(comp, v);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(t.Name + "." + m.Name + ": " + ex.Message);
            }
        }

        static object Value(JsonElement v, Type type, List<GameObject> roots)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("ref", out JsonElement r))
            {
                GameObject g = Named(roots, r.GetString());
                if (g == null)
                {
                    Debug.LogError("No object " + r.GetString() + " for a reference");
                    return null;
                }
                return type == typeof(GameObject) ? g : (object)g.GetComponent(type);
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(F(v, "x"), F(v, "y"));
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(F(v, "x"), F(v, "y"), F(v, "z"));
            }
            if (type == typeof(Color))
            {
                return new Color(F(v, "r"), F(v, "g"), F(v, "b"), v.TryGetProperty("a", out JsonElement a) ? a.GetSingle() : 1);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return Load(v.GetString(), type);
            }
            if (type == typeof(string))
            {
                return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            }
            return v.Deserialize(type, json);
        }

        static float F(JsonElement v, string n) => v.TryGetProperty(n, out JsonElement e) ? e.GetSingle() : 0;

        /// <summary>The first object of that name, depth-first.</summary>
        static GameObject Named(IEnumerable<GameObject> list, string name)
        {
            foreach (GameObject g in list)
            {
                GameObject found = g.name == name ? g : Named(g.transform.children.Select(t => t.gameObject), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>A component class by simple name, from the engine and every assembly built on it.</summary>
        static Type ComponentType(string name)
        {
            if (componentTypes == null || !componentTypes.ContainsKey(name))
            {
                if (!gameLoaded)
                {
                    gameLoaded = true;
                    try
                    {
                        Assembly.Load("Assembly-CSharp");
                    }
                    catch (IOException)
                    {
                    }
                }
                Assembly stubs = typeof(Object).Assembly;
                componentTypes = new Dictionary<string, Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a == stubs || a.GetReferencedAssemblies().Any(x => x.Name == stubs.GetName().Name))
                    {
                        foreach (Type t in a.GetTypes())
                        {
                            if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                            {
                                componentTypes.TryAdd(t.Name, t);
                            }
                        }
                    }
                }
            }
            return componentTypes.TryGetValue(name, out Type type) ? type : null;
        }
    }
}
