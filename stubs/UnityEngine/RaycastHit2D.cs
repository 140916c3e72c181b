// Stands in for UnityEngine.RaycastHit2D: the first collider a Physics2D cast meets.
namespace UnityEngine
{
	public struct RaycastHit2D
	{
		internal Collider2D m_collider;
		internal Vector2 m_point;
		internal Vector2 m_normal;
		internal Vector2 m_centroid;
		internal float m_fraction;

		public Collider2D collider { get { return m_collider; } }
		// The point of the collider's surface that was met.
		public Vector2 point { get { return m_point; } }
		public Vector2 normal { get { return m_normal; } }
		// Where the cast circle's centre was at that moment.
		public Vector2 centroid { get { return m_centroid; } }
		// How far along the cast, 0 to 1.
		public float fraction { get { return m_fraction; } }
	}
}
