// Stand-in for the game engine (UnityEngine): cameras, renderers, meshes, materials, textures,
// fonts and text meshes. Nothing is drawn: each keeps its state, and cameras do the real
// conversions between screen, viewport and world points.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        /// <summary>The part of the screen it draws to, in viewport units (0..1).</summary>
        public Rect rect = new Rect(0, 0, 1, 1);

        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }
        public float pixelWidth { get { return pixelRect.width; } }
        public float pixelHeight { get { return pixelRect.height; } }
        public float aspect { get { return pixelHeight == 0 ? 1 : pixelWidth / pixelHeight; } }

        /// <summary>The enabled camera tagged "MainCamera".</summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); } }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

        /// <summary>Camera-space direction scale: half the view's size at distance 1 (or the ortho half size).</summary>
        Vector2 HalfSize { get { float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); return new Vector2(h * aspect, h); } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector2 half = HalfSize;
            float x = (2 * v.x - 1) * half.x, y = (2 * v.y - 1) * half.y;
            Vector3 local = orthographic ? new Vector3(x, y, v.z) : new Vector3(x * v.z, y * v.z, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            Vector2 half = HalfSize;
            float d = orthographic || local.z == 0 ? 1 : local.z;
            return new Vector3((local.x / d / half.x + 1) / 2, (local.y / d / half.y + 1) / 2, local.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s)
        {
            Rect r = pixelRect;
            return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 v = ScreenToViewportPoint(s);
            Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane + 1));
            return new Ray(near, far - near);
        }
    }

    public class Renderer : Component
    {
        bool enabledFlag = true;
        Material[] mats = new Material[] { new Material((Shader)null) };

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        /// <summary>Visible while enabled and active.</summary>
        public bool isVisible { get { return enabledFlag && gameObject.activeInHierarchy; } }
        /// <summary>
        /// Reading material gives back the shared object itself. In Unity it makes and keeps a copy
        /// for this renderer, so here a change made through material also reaches every other
        /// renderer holding the same Material.
        /// </summary>
        public Material material { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }
        /// <summary>The mesh's box in world space, or a unit box at the object's position.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                Bounds local = mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
                Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                Vector3 e = local.extents;
                for (int i = 0; i < 8; i++)
                    world.Encapsulate(transform.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return world;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        Mesh meshData;
        public Mesh sharedMesh { get { return meshData; } set { meshData = value; } }
        public Mesh mesh { get { return meshData ?? (meshData = new Mesh()); } set { meshData = value; } }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];
        public Color32[] colors32 = new Color32[0];
        public int[] triangles = new int[0];

        public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; }
        public void MarkDynamic() { }
        public Bounds bounds
        {
            get
            {
                if (vertices.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
                Bounds b = new Bounds(vertices[0], Vector3.zero);
                foreach (Vector3 v in vertices) b.Encapsulate(v);
                return b;
            }
        }
        /// <summary>Joins the meshes' vertices (placed by each instance's matrix) and triangles into this one.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            // Only positions, uv and triangles are joined, into one list of triangles. Unity also
            // joins normals, colors and the other vertex data, while here this mesh keeps its
            // earlier normals and colors.
            List<Vector3> v = new List<Vector3>(); List<Vector2> u = new List<Vector2>(); List<int> t = new List<int>();
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null) continue;
                int offset = v.Count;
                v.AddRange(ci.mesh.vertices.Select(p => ci.transform.MultiplyPoint3x4(p)));
                u.AddRange(ci.mesh.uv);
                t.AddRange(ci.mesh.triangles.Select(i => i + offset));
            }
            vertices = v.ToArray(); uv = u.ToArray(); triangles = t.ToArray();
        }
    }

    public sealed class Shader : Object { }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { if (source != null) { shader = source.shader; mainTexture = source.mainTexture; color = source.color; renderQueue = source.renderQueue; name = source.name; } }
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;
        public int renderQueue = 2000;
        readonly Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; } = 64;
        public int height { get; protected set; } = 64;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public struct CharacterInfo
    {
        public float width;
        public Rect vert;
        public Rect uv;
        public bool flipped;
    }

    /// <summary>A font with plain fixed metrics: every glyph is 0.6 of the size wide.</summary>
    public sealed class Font : Object
    {
        public delegate void FontTextureRebuildCallback();
        public FontTextureRebuildCallback textureRebuildCallback;
        /// <summary>The font's own material, which shows its glyph texture.</summary>
        public Material material = new Material((Shader)null) { mainTexture = new Texture2D(256, 256) };

        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            if (size <= 0) size = 16;
            info = new CharacterInfo { width = size * 0.6f, vert = new Rect(0, -size * 0.2f, size * 0.6f, -size * 0.8f), uv = new Rect(0, 0, 1, 1) };
            // The result depends only on the character, not on RequestCharactersInTexture. Unity
            // returns false for a character not yet put into the font texture at that size and
            // style.
            return ch >= ' ' || ch == '\t';
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public TextAnchor anchor;
    }

    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
