// Stand-in for UnityEngine (CoreModule): Texture, Texture2D, Sprite, Shader, Material, Renderer, MeshRenderer and ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    // Pixels are not kept: a texture is its name and size.
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        Texture2D() : this(1, 1) { }

        /// <summary>
        /// Unity returns one built-in texture on each read; this stub makes a new 4 x 4 texture
        /// each time, so two reads are never the same object.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4) { name = "UnityWhite" };
        public static Texture2D blackTexture => new Texture2D(4, 4) { name = "UnityBlack" };
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
    }

    public class Sprite : Object
    {
        Texture2D textureValue;
        Rect rectValue;
        Vector2 pivotValue;
        float pixelsPerUnitValue = 100;

        Sprite() { }

        public Texture2D texture => textureValue;
        public Rect rect => rectValue;
        public Rect textureRect => rectValue;
        public Vector2 pivot => pivotValue;
        public float pixelsPerUnit => pixelsPerUnitValue;
        public Bounds bounds => new Bounds(
            new Vector3((rectValue.width * 0.5f - pivotValue.x) / pixelsPerUnitValue, (rectValue.height * 0.5f - pivotValue.y) / pixelsPerUnitValue, 0),
            new Vector3(rectValue.width / pixelsPerUnitValue, rectValue.height / pixelsPerUnitValue, 0));

        // pivot is given relative to the rect (0..1), as in Unity; the property reports it in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite
            {
                textureValue = texture,
                rectValue = rect,
                pivotValue = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
                pixelsPerUnitValue = pixelsPerUnit,
            };
        }

        // A placeholder for missing art: a 100 x 100 blank sprite with the given name.
        public static Sprite CreateBlank(string name)
        {
            var s = Create(new Texture2D(100, 100) { name = name }, new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader() { }

        // Every shader name is known here: the same name gives the same shader.
        public static Shader Find(string name)
        {
            if (name == null) return null;
            // Unity returns null for a name that matches no shader in the build; this stub makes a
            // shader for any non-null name.
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static int PropertyToID(string name) => name == null ? 0 : name.GetHashCode();
    }

    // Properties are kept by name; color is "_Color" and mainTexture "_MainTex", as in Unity's built-in shaders.
    public class Material : Object
    {
        [Serializable]
        struct Property
        {
            public string name;
            public Color color;
            public Vector4 vector;
            public float number;
            public Texture texture;
        }

        Shader shaderValue;
        List<Property> properties = new List<Property>();
        int renderQueueValue = -1;
        [NonSerialized] internal Renderer instanceOwner;   // the renderer whose .material made this copy

        public Material(Shader shader)
        {
            shaderValue = shader ?? Shader.Find("Standard");
            name = "";
        }

        public Material(Material source)
        {
            shaderValue = source.shaderValue;
            properties = new List<Property>(source.properties);
            renderQueueValue = source.renderQueueValue;
            name = source.name;
        }

        Material() : this(Shader.Find("Standard")) { }

        // A placeholder for a missing material asset.
        public static Material CreateBlank(string name) => new Material(Shader.Find("Standard")) { name = name };

        public Shader shader { get => shaderValue; set => shaderValue = value; }
        public int renderQueue { get => renderQueueValue; set => renderQueueValue = value; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        int Find(string n) => properties.FindIndex(p => p.name == n);
        Property Get(string n) { int i = Find(n); return i >= 0 ? properties[i] : new Property { name = n, color = Color.white }; }
        void Put(Property p) { int i = Find(p.name); if (i >= 0) properties[i] = p; else properties.Add(p); }

        public bool HasProperty(string n) => Find(n) >= 0 || n == "_Color" || n == "_MainTex";
        public Color GetColor(string n) => Get(n).color;
        public void SetColor(string n, Color value) { var p = Get(n); p.color = value; p.vector = new Vector4(value.r, value.g, value.b, value.a); Put(p); }
        public float GetFloat(string n) => Get(n).number;
        public void SetFloat(string n, float value) { var p = Get(n); p.number = value; Put(p); }
        public int GetInt(string n) => (int)Get(n).number;
        public void SetInt(string n, int value) => SetFloat(n, value);
        public Vector4 GetVector(string n) => Get(n).vector;
        public void SetVector(string n, Vector4 value) { var p = Get(n); p.vector = value; p.color = new Color(value.x, value.y, value.z, value.w); Put(p); }
        public Texture GetTexture(string n) => Get(n).texture;
        public void SetTexture(string n, Texture value) { var p = Get(n); p.texture = value; Put(p); }

        public void CopyPropertiesFromMaterial(Material mat) => properties = new List<Property>(mat.properties);
        /// <summary>
        /// Unity records shader keywords on the material; here EnableKeyword and DisableKeyword
        /// keep nothing.
        /// </summary>
        public void EnableKeyword(string keyword) { }
        public void DisableKeyword(string keyword) { }
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        Material[] shared = new Material[1];

        public bool enabled { get => enabledValue; set => enabledValue = value; }
        public bool isVisible => enabledValue && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])shared.Clone();
            set => shared = value == null ? new Material[0] : (Material[])value.Clone();
        }

        // As in Unity, reading .material gives this renderer its own copy of the shared material
        // (made once), so changing it does not touch other renderers.
        public Material material
        {
            get
            {
                if (shared.Length == 0) shared = new Material[1];
                shared[0] = Own(shared[0]);
                return shared[0];
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < shared.Length; i++) shared[i] = Own(shared[i]);
                return (Material[])shared.Clone();
            }
            set => sharedMaterials = value;
        }

        Material Own(Material m)
        {
            if (m != null && ReferenceEquals(m.instanceOwner, this)) return m;
            var copy = m != null ? new Material(m) : new Material(Shader.Find("Standard")) { name = "Default-Material" };
            copy.name = copy.name + " (Instance)";
            copy.instanceOwner = this;
            return copy;
        }

        /// <summary>
        /// Unity gives the world-space box around the rendered geometry; here the box is centred on
        /// the transform, with the lossy scale as its size.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        [NonSerialized] bool paused;

        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1;
        public float startLifetime { get; set; } = 5;
        public float startSpeed { get; set; } = 5;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public bool isStopped => !playing;
        public bool isEmitting => playing && !paused;

        public void Play() => Play(true);
        /// <summary>
        /// Unity also plays the child systems when withChildren is true; here the flag is ignored
        /// and child systems are left unchanged.
        /// </summary>
        public void Play(bool withChildren) { playing = true; paused = false; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { playing = false; paused = false; }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { if (playing) paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        /// <summary>
        /// Unity emits count particles at once; here Emit does nothing, and Clear removes nothing
        /// because no particles are kept.
        /// </summary>
        public void Emit(int count) { }
    }
}
