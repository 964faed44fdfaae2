// Stand-in for Unity's renderer components (Renderer, SpriteRenderer, MeshRenderer, LineRenderer, SpriteMask): plain, they hold what the game sets and draw nothing.
namespace UnityEngine
{
    public enum SpriteMaskInteraction { None = 0, VisibleInsideMask = 1, VisibleOutsideMask = 2 }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

        private Material m_SharedMaterial;
        private bool m_OwnMaterial;
        private readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        /// <summary>As in Unity, reading this gives the renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnMaterial)
                {
                    m_SharedMaterial = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material((Shader)null);
                    m_OwnMaterial = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_OwnMaterial = true; }
        }

        /// <summary>
        /// The block is only stored here and handed back by GetPropertyBlock; nothing reads it when
        /// drawing, as nothing is drawn.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) => m_Block.CopyFrom(properties);
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(m_Block);
    }

    public class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Vector2 m_Size;
        private bool m_SizeSet;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get; set; } = Color.white;
        public SpriteMaskInteraction maskInteraction { get; set; }
        /// <summary>The drawn size; the sprite's own size until the game sets one.</summary>
        public Vector2 size
        {
            get => m_SizeSet || m_Sprite == null ? m_Size : m_Sprite.rect.size / m_Sprite.pixelsPerUnit;
            set { m_Size = value; m_SizeSet = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public int positionCount
        {
            get => m_Positions.Length;
            set => System.Array.Resize(ref m_Positions, Mathf.Max(0, value));
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
