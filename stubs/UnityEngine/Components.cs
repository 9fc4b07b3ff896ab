// Stand-in for the game engine's rendering and audio types (not the real engine): they hold their values;
// nothing is drawn or played.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, ETC_RGB4 = 34 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public enum FilterMode { Point = 0, Bilinear = 1 }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;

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

        public Material[] materials
        {
            get
            {
                if (mats.Length == 0) return new[] { material };
                return (Material[])mats.Clone();
            }
            set
            {
                mats = value == null ? new Material[0] : (Material[])value.Clone();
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
    }

    public class Material : Object
    {
        int queue = -1;

        public Material() : this((Shader)null) { }
        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            queue = source.queue;
            color = source.color;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        /// <summary>-1 until set: then the shader's default queue (2000).</summary>
        public int renderQueue
        {
            get { return queue >= 0 ? queue : 2000; }
            set { queue = value; }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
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
        }

        public TextureFormat format { get; private set; }


        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            return bytes != null && bytes.Length > 0;
        }
    }

    /// <summary>Screen mapping of the stand-in: an orthographic view of height 2*orthographicSize around the camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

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
    }

    /// <summary>There is no audio device: it holds its values; nothing plays, so Stop has nothing to stop.</summary>
    public class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }

        public void Stop() { }
    }
}
