using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Throws a barrel from the paddle at the closest destroyable world object above it; after the
/// flight it blows up, damaging every world object within m_radius cells of the impact.
/// </summary>
public class PowerUpExplosiveBarrel : PowerUpBase
{
	#region Editor Serialized Fields
	[SerializeField]
	float m_travel_time = 0.5f;
	[SerializeField]
	float m_max_angle = 90f;
	[SerializeField]
	int m_radius = 1;
	[SerializeField]
	int m_damage = 2;
	#endregion

	#region Properties
	public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpExplosiveBarrel; } }
	#endregion

	#region Public Interface
	public override void deactivate()
	{
		StopAllCoroutines();
		base.deactivate();
	}
	#endregion

	#region Helpers
	protected override bool on_activate()
	{
		Vector3 origin = Paddle.Instance.LaunchTransformCenter.position;
		WorldObjectBase target = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_closest_object(origin, Vector2.up, Vitality.One, m_max_angle);
		// Nothing to hit: the barrel is spent at once.
		if (target == null)
			return true;

		Vector3 impact = target.Center;
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectMiscellaneousType.PowerUpExplosiveBarrelProjectile, origin);
		GameHelper.wait_while_paused(this, () => explode(impact), m_travel_time);
		return false;
	}

	void explode(Vector3 impact)
	{
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectMurderType.Explosion_01, impact);

		List<WorldObjectBase> victims = new List<WorldObjectBase>();
		Cell center = LevelCells.get_cell(impact);
		if (center != null)
		{
			LevelCells.operate_on_cells(center, m_radius, cell =>
			{
				if (cell.WorldObject != null && !victims.Contains(cell.WorldObject))
					victims.Add(cell.WorldObject);
			});
		}

		foreach (WorldObjectBase victim in victims)
			victim.apply_damage(new DamageEventData() { Culprit = this, Amount = m_damage, DamageType = DamageType.Projectile });

		on_activate_complete();
	}
	#endregion
}
