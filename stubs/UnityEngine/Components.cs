// Stand-in for the game engine's rendering and audio types (not the real engine): they hold their values;
// nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public bool isVisible => enabled && go.activeInHierarchy;

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set
            {
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
            }
        }

        /// <summary>The first access gives this renderer its own copy of the shared material, as the engine does.</summary>
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    Material shared = sharedMaterial;
                    sharedMaterial = shared is null ? new Material((Shader)null) : new Material(shared) { name = shared.name + " (Instance)" };
                    instanced = true;
                }
                return mats[0];
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material[] materials
        {
            get
            {
                if (mats.Length == 0) return new[] { material };
                return (Material[])mats.Clone();
            }
            set
            {
                sharedMaterials = value;
                instanced = true;
            }
        }

        /// <summary>A unit box through the object's scale and rotation.</summary>
        public Bounds bounds => Collider.Box(transform, Vector3.zero, Vector3.one);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public int renderQueue => 2000;
        public bool isSupported => true;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        int queue = -1;

        public Material() : this((Shader)null) { }

        public Material(Shader shader)
        {
            this.shader = shader;
            color = Color.white;
        }

        public Material(Material source)
        {
            shader = source.shader;
            queue = source.queue;
            props = new Dictionary<string, object>(source.props);
            name = source.name;
        }

        public Shader shader { get; set; }

        public int renderQueue
        {
            get { return queue >= 0 ? queue : shader?.renderQueue ?? 2000; }
            set { queue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public bool HasProperty(string propertyName) => true;
        public void SetColor(string propertyName, Color value) => props[propertyName] = value;
        public Color GetColor(string propertyName) => props.TryGetValue(propertyName, out object v) && v is Color c ? c : Color.white;
        public void SetFloat(string propertyName, float value) => props[propertyName] = value;
        public float GetFloat(string propertyName) => props.TryGetValue(propertyName, out object v) && v is float f ? f : 0f;
        public void SetVector(string propertyName, Vector4 value) => props[propertyName] = value;
        public Vector4 GetVector(string propertyName) => props.TryGetValue(propertyName, out object v) && v is Vector4 f ? f : Vector4.zero;
        public void SetTexture(string propertyName, Texture value) => props[propertyName] = value;
        public Texture GetTexture(string propertyName) => props.TryGetValue(propertyName, out object v) ? v as Texture : null;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
        public float mipMapBias { get; set; }
    }

    /// <summary>Holds its size and the bytes loaded into it; no pixels are decoded.</summary>
    public class Texture2D : Texture
    {
        internal byte[] data;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            mipmapCount = mipmap ? 1 + (int)Math.Log(Math.Max(1, Math.Max(width, height)), 2) : 1;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }

        public TextureFormat format { get; private set; }
        public int mipmapCount { get; private set; }

        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "white" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "black" };

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            return bytes != null && bytes.Length > 0;
        }

        public void Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>Screen mapping of the stand-in: an orthographic view of height 2*orthographicSize around the camera.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = Color.black;
        public float aspect => Screen.width / (float)Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>The enabled camera tagged MainCamera, else the first enabled one; one is made if there is none.</summary>
        public static Camera main
        {
            get
            {
                List<Camera> cams = Engine.FindComponents<Camera>(false).Where(c => c.enabled).ToList();
                Camera cam = cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
                if (!(cam is null)) return cam;
                var g = new GameObject("Main Camera") { tag = "MainCamera" };
                return g.AddComponent<Camera>();
            }
        }

        public static Camera[] allCameras => Engine.FindComponents<Camera>(false).Where(c => c.enabled).ToArray();

        float PixelsPerUnit => Screen.height / (2f * (orthographicSize > 0f ? orthographicSize : 5f));

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float k = PixelsPerUnit;
            return new Vector3(l.x * k + Screen.width / 2f, l.y * k + Screen.height / 2f, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float k = PixelsPerUnit;
            var l = new Vector3((s.x - Screen.width / 2f) / k, (s.y - Screen.height / 2f) / k, s.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 WorldToViewportPoint(Vector3 p) => ScreenToViewportPoint(WorldToScreenPoint(p));
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(ViewportToScreenPoint(v));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                length = frequency > 0 ? lengthSamples / (float)frequency : 0f
            };
        }
    }

    /// <summary>There is no audio device: a clip "plays" for its length (or until stopped when looping).</summary>
    public class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }

        public bool isPlaying => playing && !(clip is null) && (loop || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            playing = !(clip is null);
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = false;
        public void Pause() => playing = false;
        public void PlayOneShot(AudioClip oneShot) { }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
