using UnityEngine;

/// <summary>
/// Grid-aware fixes for contacts with world objects, so balls do not bounce off the seams between
/// neighbouring objects.
/// </summary>
public static class CollisionHelper
{
	#region Constants
	/// <summary>
	/// How far behind the contact point, against the normal, the hit cell is looked up.
	/// </summary>
	const float CELL_PROBE_DEPTH = LevelCells.CELL_SIZE * 0.25f;
	#endregion

	#region Public Methods
	/// <summary>
	/// The cell of the hit object under the contact point, or the object's nearest cell.
	/// </summary>
	public static Cell get_collision_cell(Collision2D collision)
	{
		ContactPoint2D contact = collision.contacts[0];
		return get_hit_cell(collision.gameObject.GetComponent<WorldObjectBase>(), contact.point, contact.normal);
	}

	public static Vector2 fix_world_object_normal(WorldObjectBase world_object, Collision2D collision, Vector3 velocity)
	{
		ContactPoint2D contact = collision.contacts[0];
		return fix_normal(world_object, contact.point, contact.normal, velocity);
	}

	public static Vector2 fix_world_object_normal(WorldObjectBase world_object, RaycastHit2D hit, Vector2 direction)
	{
		return fix_normal(world_object, hit.point, hit.normal, direction);
	}
	#endregion

	#region Private Methods
	static Cell get_hit_cell(WorldObjectBase world_object, Vector2 point, Vector2 normal)
	{
		Cell cell = LevelCells.get_cell(point - normal * CELL_PROBE_DEPTH);
		if (world_object == null || world_object.Cells == null || (cell != null && cell.WorldObject == world_object))
		{
			return cell;
		}

		Cell closest = null;
		foreach (Cell candidate in world_object.Cells)
		{
			if (candidate != null && (closest == null || ((Vector2)candidate.Position - point).sqrMagnitude < ((Vector2)closest.Position - point).sqrMagnitude))
			{
				closest = candidate;
			}
		}
		return closest != null ? closest : cell;
	}

	/// <summary>
	/// Snaps the normal to an axis. A normal that points into a neighbouring object is a seam, so
	/// the other axis is used. The result always faces against the velocity.
	/// </summary>
	static Vector2 fix_normal(WorldObjectBase world_object, Vector2 point, Vector2 normal, Vector2 velocity)
	{
		Vector2 fixed_normal = MathHelper.nearest_axis(normal);
		Cell cell = get_hit_cell(world_object, point, normal);

		if (cell != null)
		{
			WorldObjectBase neighbour = LevelCells.get_world_object(cell.Column + Mathf.RoundToInt(fixed_normal.x), cell.Row + Mathf.RoundToInt(fixed_normal.y));
			if (neighbour != null && neighbour.Collider != null && neighbour.Collider.enabled)
			{
				fixed_normal = (fixed_normal.x != 0f) ? new Vector2(0f, -Mathf.Sign(velocity.y)) : new Vector2(-Mathf.Sign(velocity.x), 0f);
			}
		}

		if (Vector2.Dot(fixed_normal, velocity) > 0f)
		{
			fixed_normal = -fixed_normal;
		}

		return fixed_normal;
	}
	#endregion
}
