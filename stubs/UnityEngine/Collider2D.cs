// Stands in for UnityEngine.Collider2D: the base of the 2D shapes that Physics2D tests. Shapes are
// scaled by the transform's scale and placed by its position, rotation and the offset; boxes stay
// axis-aligned. 2D colliders hold at every depth, so their bounds span all z.
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		private Vector2 m_offset = Vector2.zero;
		private bool m_is_trigger;

		public bool isTrigger { get { return m_is_trigger; } set { m_is_trigger = value; } }
		public Vector2 offset { get { return m_offset; } set { m_offset = value; } }

		public Rigidbody2D attachedRigidbody
		{
			get { return gameObject.GetComponentInParent<Rigidbody2D>(); }
		}

		public Bounds bounds
		{
			get
			{
				Vector2 min, max;
				get_rect(out min, out max);
				Vector3 center = (min + max) * 0.5f;
				center.z = transform.position.z;
				Vector2 size = max - min;
				return new Bounds(center, new Vector3(size.x, size.y, float.PositiveInfinity));
			}
		}

		internal bool is_live
		{
			get { return this != null && enabled && gameObject.activeInHierarchy; }
		}

		// The point of the shape nearest to p, p itself when p is inside.
		internal abstract Vector2 closest_point(Vector2 p);
		// The outward normal for a point on or inside the shape.
		internal abstract Vector2 inside_normal(Vector2 p);
		internal abstract void get_rect(out Vector2 min, out Vector2 max);

		internal Vector2 world_point(Vector2 local)
		{
			return transform.TransformPoint(local);
		}

		internal Vector3 world_scale()
		{
			return transform.lossyScale;
		}
	}
}
