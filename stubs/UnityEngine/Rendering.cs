// Stand-in for the Unity engine (no rendering): Camera (a simple perspective model), Light,
// Physics raycasts over box colliders, renderers, materials, shaders, textures (they keep their
// pixels), sprites, and the audio output read back by AudioListener.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// Read-only here and always the screen's width over its height, while in Unity the aspect
        /// can also be set.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera tagged MainCamera, else the first enabled camera.</summary>
        public static Camera main
        {
            // Falls back to the first enabled camera when none is tagged MainCamera, unlike Unity,
            // which then gives null.
            get
            {
                Camera first = null;
                foreach (var g in GameObject.all)
                    foreach (var c in g.components)
                        if (c is Camera cam && cam.isActiveAndEnabled)
                        {
                            if (g.CompareTag("MainCamera")) return cam;
                            if (first is null) first = cam;
                        }
                return first;
            }
        }

        float HalfHeight(float depth) { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * depth; }

        /// <summary>position.z is the depth in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z), hw = hh * aspect;
            var local = new Vector3((position.x / Screen.width * 2 - 1) * hw, (position.y / Screen.height * 2 - 1) * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float z = Math.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
            float hh = HalfHeight(z), hw = hh * aspect;
            return new Vector3((local.x / hw + 1) / 2 * Screen.width, (local.y / hh + 1) / 2 * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }

    public enum LightType { Spot, Directional, Point, Area }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
        public Color color { get; set; } = Color.white;
        public LightType type { get; set; } = LightType.Directional;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>Slab test in the box's local space; a ray starting inside does not hit.</summary>
        internal override bool Hit(Ray ray, out float distance)
        {
            distance = 0;
            var o = transform.InverseTransformPoint(ray.origin) - center;
            var d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float half = Math.Abs(size[i]) / 2;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half || o[i] > half) return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmin > tmax || tmin < 0) return false;
            distance = tmin;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance);
        }

        /// <summary>Every enabled collider of an active object that the ray enters within maxDistance,
        /// nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (var g in GameObject.all)
            {
                if (!g.activeInHierarchy) continue;
                foreach (var c in g.components)
                    if (c is Collider col && col.enabled && col.Hit(ray, out float dist) && dist <= maxDistance)
                        hits.Add(new RaycastHit { collider = col, distance = dist, point = ray.GetPoint(dist) });
            }
            // Hits are sorted nearest first here, while Unity gives RaycastAll hits in no
            // guaranteed order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            var hits = RaycastAll(ray, maxDistance);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
    }

    public class Renderer : Component
    {
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public void GetPropertyBlock(MaterialPropertyBlock properties) { properties.CopyFrom(block); }
        public void SetPropertyBlock(MaterialPropertyBlock properties) { block.CopyFrom(properties); }
    }

    public class MeshRenderer : Renderer { }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>The same name gives the same shader.</summary>
        public static Shader Find(string name)
        {
            lock (shaders)
            {
                // An unknown name still gives a new shader here, unlike Unity, where Shader.Find
                // gives null for a shader it cannot find.
                if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();
        T Get<T>(int id) { return values.TryGetValue(id, out var v) && v is T t ? t : default(T); }

        public void SetFloat(int nameID, float value) { values[nameID] = value; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public float GetFloat(int nameID) { return Get<float>(nameID); }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public void SetColor(int nameID, Color value) { values[nameID] = value; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public Color GetColor(int nameID) { return Get<Color>(nameID); }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public void Clear() { values.Clear(); }
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            values.Clear();
            foreach (var kv in other.values) values[kv.Key] = kv.Value;
        }
    }

    public class Material : Object
    {
        readonly MaterialPropertyBlock sheet = new MaterialPropertyBlock();

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            sheet.CopyFrom(source.sheet);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetFloat(int nameID, float value) { sheet.SetFloat(nameID, value); }
        public void SetFloat(string name, float value) { sheet.SetFloat(name, value); }
        public float GetFloat(int nameID) { return sheet.GetFloat(nameID); }
        public float GetFloat(string name) { return sheet.GetFloat(name); }
        public void SetColor(int nameID, Color value) { sheet.SetColor(nameID, value); }
        public void SetColor(string name, Color value) { sheet.SetColor(name, value); }
        public Color GetColor(int nameID) { return sheet.GetColor(nameID); }
        public Color GetColor(string name) { return sheet.GetColor(name); }
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    /// <summary>Keeps its pixels, row by row from the bottom.</summary>
    public sealed class Texture2D : Texture
    {
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// mipChain is ignored here, so no mip levels are made, unlike Unity, which builds them
        /// when it is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color32[width * height];
        }

        public TextureFormat format { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }
        public Color GetPixel(int x, int y)
        {
            // Out-of-range coordinates are always clamped here, while Unity clamps or repeats them
            // by the texture's wrap mode.
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        /// <summary>
        /// Does nothing here, as the pixels are only kept in memory, while in Unity Apply uploads
        /// the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        /// <summary>
        /// pixelsPerUnit is ignored here, though Unity uses it to set the sprite's size in world
        /// units.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>The last frame's output: OnAudioFilterRead ran on a buffer of 735 stereo samples.</summary>
        public static void GetOutputData(float[] samples, int channel)
        {
            var buf = PlayerLoop.AudioBuffer;
            for (int i = 0; i < samples.Length; i++)
                samples[i] = i * 2 + channel < buf.Length ? buf[i * 2 + channel] : 0;
        }
    }
}
