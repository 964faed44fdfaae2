// Stand-in for Unity's UnityEngine.RectTransform (plain): the size of a UI rectangle; its anchored position is the owning object's local position.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        internal Transform m_Owner;

        public Vector2 sizeDelta { get; set; }

        public Vector2 anchoredPosition
        {
            get { var p = m_Owner != null ? m_Owner.localPosition : localPosition; return new Vector2(p.x, p.y); }
            set
            {
                if (m_Owner != null) m_Owner.localPosition = new Vector3(value.x, value.y, m_Owner.localPosition.z);
                else localPosition = new Vector3(value.x, value.y, localPosition.z);
            }
        }
    }
}
