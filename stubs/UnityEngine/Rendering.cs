// Stand-in for Unity's rendering components (nothing is drawn): Renderer, SpriteRenderer, Sprite, LineRenderer,
// Material and ParticleSystem keep the state the game sets and report bounds from sprite sizes and scales.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        private readonly Vector2 worldSize;

        // Stand-in only: a blank sprite of the given size in world units.
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            worldSize = size;
        }

        /// <summary>
        /// These bounds are always centred on the origin, as for a centre pivot, whereas Unity's
        /// sprite bounds are offset by the sprite's pivot.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(worldSize.x, worldSize.y, 0f)); }
        }
    }

    public class Material : Object
    {
        public Material(Material source)
        {
            name = source.name;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
        }

        // Stand-in only: a blank material (Unity makes materials from shaders, which the stand-in does not have).
        public Material()
        {
            name = "Material";
        }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material m_Material;

        public Material material
        {
            get
            {
                // The same Material object is handed out on every call and is shared with whoever
                // assigned it, whereas Unity's renderer.material gives a copy that belongs to this
                // renderer alone; this stub makes a blank one only when none is set.
                if (m_Material == null)
                {
                    m_Material = new Material();
                }
                return m_Material;
            }
            set { m_Material = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // The sprite's size times the lossy scale, centred on the world position.
        public override Bounds bounds
        {
            get
            {
                Vector3 size = m_Sprite != null ? m_Sprite.bounds.size : Vector3.zero;
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position,
                    new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)));
            }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField]
        private List<Vector3> m_Positions = new List<Vector3>();

        public void SetVertexCount(int count)
        {
            while (m_Positions.Count < count)
            {
                m_Positions.Add(Vector3.zero);
            }
            if (m_Positions.Count > count)
            {
                m_Positions.RemoveRange(count, m_Positions.Count - count);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_Positions.Count)
            {
                m_Positions[index] = position;
            }
        }
    }

    public class ParticleSystem : Component
    {
        [SerializeField]
        private float m_EmissionRate = 10f;
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public float emissionRate
        {
            set { m_EmissionRate = value; }
        }

        /// <summary>
        /// Only this system's flag is set and nothing is emitted, whereas Unity's Play() also
        /// starts child particle systems by default.
        /// </summary>
        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        internal override void EngineDisable()
        {
            playing = false;
        }
    }
}
