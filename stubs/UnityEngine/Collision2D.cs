// Stands in for UnityEngine.Collision2D and ContactPoint2D: what the receiver of
// OnCollisionEnter2D learns about the other side. Normals point from the other collider toward
// the receiver.
namespace UnityEngine
{
	public struct ContactPoint2D
	{
		internal Vector2 m_point;
		internal Vector2 m_normal;

		public Vector2 point { get { return m_point; } }
		public Vector2 normal { get { return m_normal; } }
	}

	public class Collision2D
	{
		internal Collider2D m_collider;
		internal Rigidbody2D m_rigidbody;
		internal ContactPoint2D[] m_contacts;

		public Collider2D collider { get { return m_collider; } }
		// The other body's object, or the collider's when it has no body.
		public GameObject gameObject { get { return m_rigidbody != null ? m_rigidbody.gameObject : m_collider.gameObject; } }
		public ContactPoint2D[] contacts { get { return m_contacts; } }
	}
}
