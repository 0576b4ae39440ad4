// Stand-in for Unity's renderers, materials, meshes, particles, cameras and physics raycasts (not the engine): plain state, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Shader : Object
    {
        static Dictionary<string, int> s_Ids = new Dictionary<string, int>();
        internal static Dictionary<int, float> s_GlobalFloats = new Dictionary<int, float>();
        public static int PropertyToID(string name)
        {
            if (!s_Ids.TryGetValue(name, out int id)) s_Ids[name] = id = s_Ids.Count + 1;
            return id;
        }
        public static void SetGlobalFloat(int nameID, float value) { s_GlobalFloats[nameID] = value; }
        internal static void Clear() { s_GlobalFloats.Clear(); }
    }

    public class Texture : Object { }
    public class Texture2D : Texture
    {
        // A blank 1x1 PNG: nothing is ever drawn.
        public byte[] EncodeToPNG()
        {
            return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        }
    }
    public static class ScreenCapture
    {
        /// <summary>
        /// This gives a new, empty texture rather than the rendered frame that Unity captures.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(); }
    }
    /// <summary>
    /// This body is empty, unlike Unity, where WarmUp prepares the collection's shader variants.
    /// </summary>
    public class ShaderVariantCollection : Object { public void WarmUp() { } }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        [SerializeField] internal List<int> m_Keys = new List<int>();
        [SerializeField] internal List<Color> m_Colors = new List<Color>();
        [SerializeField] internal List<float> m_Floats = new List<float>();
        [SerializeField] internal List<Texture> m_Textures = new List<Texture>();
        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; color = source.color;
            m_Keys.AddRange(source.m_Keys); m_Colors.AddRange(source.m_Colors); m_Floats.AddRange(source.m_Floats); m_Textures.AddRange(source.m_Textures);
        }
        int Slot(int id)
        {
            int i = m_Keys.IndexOf(id);
            if (i >= 0) return i;
            m_Keys.Add(id); m_Colors.Add(Color.white); m_Floats.Add(0); m_Textures.Add(null);
            return m_Keys.Count - 1;
        }
        public void SetColor(int nameID, Color value) { m_Colors[Slot(nameID)] = value; }
        public void SetFloat(int nameID, float value) { m_Floats[Slot(nameID)] = value; }
        public float GetFloat(int nameID) { return m_Floats[Slot(nameID)]; }
        public void SetTexture(int nameID, Texture value) { m_Textures[Slot(nameID)] = value; }
    }

    public class Mesh : Object
    {
        internal List<Vector3> vertices = new List<Vector3>();
        internal List<Color> colors = new List<Color>();
        internal List<Vector2> uv = new List<Vector2>();
        internal List<int> triangles = new List<int>();
        public void Clear() { vertices.Clear(); colors.Clear(); uv.Clear(); triangles.Clear(); }
        public void SetVertices(List<Vector3> v) { vertices = new List<Vector3>(v); }
        public void SetColors(List<Color> c) { colors = new List<Color>(c); }
        public void SetUVs(int channel, List<Vector2> u) { uv = new List<Vector2>(u); }
        public void SetTriangles(List<int> t, int submesh) { triangles = new List<int>(t); }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        /// <summary>
        /// The stored mesh itself is returned, and an empty one is made when none is set, unlike
        /// Unity, where the first read gives the filter its own copy of the shared mesh.
        /// </summary>
        public Mesh mesh { get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; } }
    }

    public enum MotionVectorGenerationMode { Object, ForceNoMotion }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public MotionVectorGenerationMode motionVectorGenerationMode = MotionVectorGenerationMode.Object;
        public LightProbeUsage lightProbeUsage = LightProbeUsage.BlendProbes;
        public ReflectionProbeUsage reflectionProbeUsage = ReflectionProbeUsage.BlendProbes;
        public Material[] sharedMaterials = new Material[1];
        bool m_Instanced;
        public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; } }
        // Like Unity, the first use of material/materials gives this renderer its own copies; the arrays go in and out as copies.
        public Material material { get { return materials.Length > 0 ? materials[0] : null; } set { sharedMaterial = value; m_Instanced = true; } }
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    sharedMaterials = sharedMaterials.Select(m => m == null ? new Material((Shader)null) : new Material(m)).ToArray();
                    m_Instanced = true;
                }
                return (Material[])sharedMaterials.Clone();
            }
            set { sharedMaterials = (Material[])value.Clone(); m_Instanced = true; }
        }
        /// <summary>
        /// The box is centred on the transform's position and sized by its lossy scale, with no
        /// mesh involved, unlike Unity, which uses the bounds of what is rendered.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        // A handle onto its particle system, as in Unity.
        public struct MainModule
        {
            internal ParticleSystem m_System;
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
        }
        [SerializeField] internal MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        public bool playOnAwake = true;
        // A played system runs for one second, then stops.
        float m_Time = -1f;
        public MainModule main { get { return new MainModule { m_System = this }; } }
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.m_Time = 0; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_Time = -1; }
        internal override void OnEngineEnable() { if (playOnAwake) m_Time = 0; }
        internal override void OnEngineDisable() { m_Time = -1; }
        internal override void OnEngineFrame()
        {
            if (m_Time < 0) return;
            m_Time += Time.deltaTime;
            if (m_Time >= 1f) m_Time = -1;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        internal virtual float Hit(Ray ray) { return -1; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override float Hit(Ray ray)
        {
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            // Because tmin starts at 0, a ray whose origin is inside the box hits at distance 0,
            // unlike Unity, where Physics.Raycast does not detect a collider the ray starts
            // inside.
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] * 0.5f;
                if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > half) return -1; continue; }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override float Hit(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = ray.origin - transform.TransformPoint(center);
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - r * r, disc = b * b - c;
            if (disc < 0) return -1;
            float t = -b - (float)Math.Sqrt(disc);
            // When the origin is inside the sphere the near root is negative, so the exit point is
            // returned as a hit, unlike Unity, where such a collider is not detected.
            if (t < 0) t = -b + (float)Math.Sqrt(disc);
            return t;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        internal Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in Engine.AllComponents().OfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c.Hit(ray);
                if (t >= 0 && t <= maxDistance && t < hitInfo.distance) hitInfo = new RaycastHit { distance = t, point = ray.GetPoint(t), collider = c };
            }
            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
        public bool orthographic;
        public static Camera main
        {
            get { return Engine.AllComponents().OfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera"); }
        }
        int pixelWidth { get { return Screen.width; } }
        int pixelHeight { get { return Screen.height; } }
        float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        Vector2 Half { get { float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); return new Vector2(h * aspect, h); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 h = Half;
            float k = orthographic ? 1f : l.z;
            return new Vector3((l.x / (k * h.x) + 1) * 0.5f * pixelWidth, (l.y / (k * h.y) + 1) * 0.5f * pixelHeight, l.z);
        }
        internal Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 h = Half;
            float k = orthographic ? 1f : position.z;
            Vector3 l = new Vector3((position.x / pixelWidth * 2 - 1) * h.x * k, (position.y / pixelHeight * 2 - 1) * h.y * k, position.z);
            return transform.position + transform.rotation * l;
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return orthographic ? new Ray(near, transform.forward) : new Ray(near, near - transform.position);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
    public enum LightProbeUsage { Off, BlendProbes }
    public enum ReflectionProbeUsage { Off, BlendProbes }
}
