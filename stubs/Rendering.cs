// Stand-in for Unity's Camera, renderers, materials, textures, fonts, TextMesh, colliders and immediate-mode GUI;
// not rebuilt, only what the project calls. They keep what is set on them and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Camera : Behaviour
    {
        [NonSerialized] RenderTexture source;

        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public RenderTexture targetTexture { get; set; }
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        // The first enabled camera tagged "MainCamera" on an active object, as in Unity.
        public static Camera main => EngineHost.SceneObjects().Where(go => go.CompareTag("MainCamera") && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // The mapping of an orthographic camera looking along +z.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (orthographicSize * aspect) * pixelWidth / 2 + pixelWidth / 2f,
                (p.y - c.y) / orthographicSize * pixelHeight / 2 + pixelHeight / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * 2 / pixelWidth * orthographicSize * aspect,
                c.y + (p.y - pixelHeight / 2f) * 2 / pixelHeight * orthographicSize, c.z + p.z);
        }

        internal RenderTexture Source()
        {
            if (source == null || source.width != pixelWidth || source.height != pixelHeight)
            {
                source = new RenderTexture(pixelWidth, pixelHeight, 24);
            }
            return source;
        }
    }

    public class Renderer : Component
    {
        Material mat;

        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        /// <summary>
        /// The material that is set is handed back itself, and a fresh one is made only when none
        /// is set, unlike Unity, where this getter gives the renderer its own copy of the shared
        /// material.
        /// </summary>
        public Material material { get => mat ??= new Material(Shader.Find("Standard")); set => mat = value; }
        public Bounds localBounds { get; set; }
        /// <summary>
        /// The local size is scaled but rotation is ignored, unlike Unity, whose bounds are the
        /// world box that encloses the rotated renderer.
        /// </summary>
        public Bounds bounds => new Bounds(transform.TransformPoint(localBounds.center), Vector3.Scale(localBounds.size, transform.lossyScale));
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>
        /// Every name gives a new Shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                ids[name] = id = ids.Count + 1;
            }
            return id;
        }
    }

    public class Material : Object
    {
        Dictionary<int, object> values = new Dictionary<int, object>();

        public Material(Shader shader) { this.shader = shader; }
        Material() { }

        public Shader shader { get; set; }
        public void SetFloat(int id, float value) => values[id] = value;
        public void SetInt(int id, int value) => values[id] = (float)value;
        public void SetTexture(string name, Texture value) => values[Shader.PropertyToID(name)] = value;
        public void SetVectorArray(int id, Vector4[] values) => this.values[id] = values.ToArray();
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        Texture2D() { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        RenderTexture() { }
    }

    public class Sprite : Object { }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
    }
}
