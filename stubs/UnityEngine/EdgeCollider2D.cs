// Stands in for UnityEngine.EdgeCollider2D: a line through its points.
namespace UnityEngine
{
	/// <summary>
	/// Treats the points as a world-space polyline for its bounding box, nearest point and nearest
	/// segment's left-hand normal.
	/// </summary>
	public sealed class EdgeCollider2D : Collider2D
	{
		private Vector2[] m_points = new Vector2[] { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

		public Vector2[] points { get { return (Vector2[])m_points.Clone(); } set { m_points = (Vector2[])value.Clone(); } }

		internal override void get_rect(out Vector2 min, out Vector2 max)
		{
			min = world_point(m_points[0] + offset);
			max = min;
			for (int i = 1; i < m_points.Length; i++)
			{
				Vector2 p = world_point(m_points[i] + offset);
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
			}
		}

		internal override Vector2 closest_point(Vector2 p)
		{
			int segment;
			return closest_point(p, out segment);
		}

		// A point on the line: the side of the nearest segment's left-hand normal.
		internal override Vector2 inside_normal(Vector2 p)
		{
			int segment;
			closest_point(p, out segment);
			Vector2 d = world_point(m_points[segment + 1] + offset) - world_point(m_points[segment] + offset);
			return new Vector2(-d.y, d.x).normalized;
		}

		private Vector2 closest_point(Vector2 p, out int segment)
		{
			Vector2 best = world_point(m_points[0] + offset);
			float best_distance = float.MaxValue;
			segment = 0;
			for (int i = 0; i + 1 < m_points.Length; i++)
			{
				Vector2 a = world_point(m_points[i] + offset);
				Vector2 ab = world_point(m_points[i + 1] + offset) - a;
				float length = ab.sqrMagnitude;
				float t = length > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / length) : 0f;
				Vector2 q = a + ab * t;
				float distance = (p - q).sqrMagnitude;
				if (distance < best_distance)
				{
					best_distance = distance;
					best = q;
					segment = i;
				}
			}
			return best;
		}
	}
}
