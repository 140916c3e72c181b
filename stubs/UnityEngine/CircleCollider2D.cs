// Stands in for UnityEngine.CircleCollider2D: a circle scaled by the larger of the x and y scales.
namespace UnityEngine
{
	/// <summary>
	/// Gives the collider's world centre and radius to the stub's bounds, nearest-point and
	/// outward-direction queries.
	/// </summary>
	public sealed class CircleCollider2D : Collider2D
	{
		private float m_radius = 0.5f;

		public float radius { get { return m_radius; } set { m_radius = value; } }

		internal Vector2 world_center
		{
			get { return world_point(offset); }
		}

		internal float world_radius
		{
			get
			{
				Vector3 scale = world_scale();
				return m_radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
			}
		}

		internal override void get_rect(out Vector2 min, out Vector2 max)
		{
			Vector2 extent = Vector2.one * world_radius;
			min = world_center - extent;
			max = world_center + extent;
		}

		internal override Vector2 closest_point(Vector2 p)
		{
			Vector2 center = world_center;
			float r = world_radius;
			Vector2 d = p - center;
			return d.sqrMagnitude <= r * r ? p : center + d.normalized * r;
		}

		internal override Vector2 inside_normal(Vector2 p)
		{
			Vector2 d = p - world_center;
			return d.sqrMagnitude > 1E-12f ? d.normalized : Vector2.up;
		}
	}
}
