// Stands in for UnityEngine.BoxCollider2D: an axis-aligned box of the given size.
namespace UnityEngine
{
	public sealed class BoxCollider2D : Collider2D
	{
		private Vector2 m_size = Vector2.one;

		public Vector2 size { get { return m_size; } set { m_size = value; } }

		/// <summary>
		/// This stub's box never turns and has no edge radius, whereas Unity's BoxCollider2D
		/// rotates with its transform and its edgeRadius rounds the corners.
		/// </summary>
		internal override void get_rect(out Vector2 min, out Vector2 max)
		{
			Vector3 scale = world_scale();
			Vector2 half = new Vector2(Mathf.Abs(m_size.x * scale.x), Mathf.Abs(m_size.y * scale.y)) * 0.5f;
			Vector2 center = world_point(offset);
			min = center - half;
			max = center + half;
		}

		internal override Vector2 closest_point(Vector2 p)
		{
			Vector2 min, max;
			get_rect(out min, out max);
			return new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
		}

		// Out through the nearest face.
		internal override Vector2 inside_normal(Vector2 p)
		{
			Vector2 min, max;
			get_rect(out min, out max);
			float left = p.x - min.x, right = max.x - p.x, bottom = p.y - min.y, top = max.y - p.y;
			float nearest = Mathf.Min(Mathf.Min(left, right), Mathf.Min(bottom, top));
			if (nearest == top)
			{
				return Vector2.up;
			}
			if (nearest == bottom)
			{
				return -Vector2.up;
			}
			return nearest == right ? Vector2.right : -Vector2.right;
		}
	}
}
