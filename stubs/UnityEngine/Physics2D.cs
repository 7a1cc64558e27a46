// Stand-in for Unity's 2D colliders, for point tests only (no physics): Collider2D and BoxCollider2D with bounds
// from size and offset times the lossy scale around the world position (no rotation).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField]
        private Vector2 m_Offset;

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, m_Offset), Vector3.zero); }
        }

        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            Bounds b = bounds;
            Vector3 min = b.min;
            Vector3 max = b.max;
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField]
        private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 centre = transform.position + Vector3.Scale(scale, offset);
                return new Bounds(centre, new Vector3(Mathf.Abs(m_Size.x * scale.x), Mathf.Abs(m_Size.y * scale.y), 0f));
            }
        }
    }
}
