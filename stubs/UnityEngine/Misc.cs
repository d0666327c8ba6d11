// Stands in for Unity's cameras, canvas, renderers, materials, art assets and audio source (mostly stored values).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Perspective unless orthographic; the screen is 1280x720.</summary>
    public sealed class Camera : Behaviour
    {
        const float W = 1280, H = 720;

        /// <summary>The first active, enabled camera tagged MainCamera.</summary>
        public static Camera main =>
            GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public float fieldOfView { get; set; } = 60;

        public bool orthographic { get; set; }

        public float depth { get; set; }

        public RenderTexture targetTexture { get; set; }

        /// <summary>Pixels from the focal length of half the screen height.</summary>
        float Focal => H / 2 / (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            if (orthographic)
            {
                return position;
            }
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(W / 2 + l.x / l.z * Focal, H / 2 + l.y / l.z * Focal, l.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var d = new Vector3((pos.x - W / 2) / Focal, (pos.y - H / 2) / Focal, 1);
            return new Ray(transform.position, transform.rotation * d);
        }

        /// <summary>An orthographic (UI) camera gives screen pixels back; a perspective one the point at depth z.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            if (orthographic)
            {
                return position;
            }
            var d = new Vector3((position.x - W / 2) / Focal, (position.y - H / 2) / Focal, 1) * position.z;
            return transform.position + transform.rotation * d;
        }
    }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }

    /// <summary>Holds a shared material; reading material gives the renderer its own copy first.</summary>
    public class Renderer : Component
    {
        Material own;

        public Material sharedMaterial { get; set; } = new Material();

        public Material material => own ?? (own = new Material(sharedMaterial));
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        internal Material()
        {
        }

        internal Material(Material source)
        {
            name = source.name;
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color { get; set; } = Color.white;

        public Texture mainTexture => textures.TryGetValue("_MainTex", out Texture t) ? t : null;

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }
    }

    public class Texture : Object
    {
        internal Texture()
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }

        public Bounds bounds { get; } = new Bounds(Vector3.zero, Vector3.one);
    }

    public sealed class Font : Object
    {
        internal Font()
        {
        }
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    /// <summary>Records what it plays; no sound.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public float volume { get; set; } = 1;

        public bool isPlaying { get; private set; }

        /// <summary>For the host's screen print: the last clip played by PlayOneShot, and how many were played.</summary>
        public AudioClip lastOneShot { get; private set; }

        public int oneShotCount { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volume)
        {
            lastOneShot = clip;
            oneShotCount++;
        }
    }
}
