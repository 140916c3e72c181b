using System;
using UnityEngine;

/// <summary>
/// The celebration's explosion, set off once per count by LevelCelebration on its object.
/// </summary>
public class LevelCelebrationExplosion : MonoBehaviour
{
	#region Events
	public static event Action on_level_celebration_explosion_start_event;
	#endregion

	#region Editor Serialized Fields
	/// <summary>
	/// A Celebration_Explosion variant, rolled once per explosion.
	/// </summary>
	[SerializeField]
	LootTableEntryData m_loot;
	#endregion

	#region Public Interface
	public void explode(Vector3 position)
	{
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.EventCelebrationExplosion00);
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(VisualEffectMurderType.Explosion_01, position);
		LevelCelebration.grant_loot(m_loot);

		if (on_level_celebration_explosion_start_event != null)
			on_level_celebration_explosion_start_event();
	}
	#endregion
}
