// Stand-in for the Unity engine (engine not available here): renderers, materials, sprites, fonts and text
// meshes only hold their state; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Material keeps textures and colors in dictionaries keyed by property name, giving white for
    /// an unset color and null for an unset texture. The copy constructor and CloneAsset duplicate
    /// both dictionaries. Renderer's material getter swaps in such a copy on the first read after
    /// each assignment, unless the material is null.
    /// </summary>
    public class Material : Object
    {
        Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> _colors = new Dictionary<string, Color>();

        public Material(Material source)
        {
            name = source.name;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            _textures = new Dictionary<string, Texture>(source._textures);
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Material() { }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);
        public Vector2 mainTextureOffset { get; set; }

        public void SetTexture(string propertyName, Texture value) => _textures[propertyName] = value;
        public Texture GetTexture(string propertyName) => _textures.TryGetValue(propertyName, out Texture t) ? t : null;
        public void SetColor(string propertyName, Color value) => _colors[propertyName] = value;
        Color GetColor(string propertyName) => _colors.TryGetValue(propertyName, out Color c) ? c : Color.white;

        internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
    }

    public class Renderer : Component
    {
        Material _material = new Material();
        [NonSerialized] bool _ownMaterial;

        public bool enabled { get; set; } = true;

        /// <summary>This renderer's own copy of its material (made on first use, as in Unity).</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial && _material != null)
                {
                    _material = new Material(_material) { name = _material.name + " (Instance)" };
                    _ownMaterial = true;
                }
                return _material;
            }
            set { _material = value; _ownMaterial = false; }
        }

        public Material[] materials
        {
            // There is only one material slot here: the getter wraps material, and the setter
            // keeps the first element, or null for an empty array. Unity, by contrast, keeps one
            // material per submesh.
            get => new[] { material };
            set => material = value.Length > 0 ? value[0] : null;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = new Vector2(1f, 1f);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] _positions = new Vector3[2];

        public int positionCount
        {
            get => _positions.Length;
            set => Array.Resize(ref _positions, value);
        }

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position) => _positions[index] = position;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
    }

    public class Sprite : Object { }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }

        public Material material { get; set; } = new Material();

        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
    }
}
