using UnityEngine;

/// <summary>
/// The look of a status effect on the paddle, such as ice or slime; it plays its remove and shake
/// effects at the paddle's attach points and returns to the pool when the effect ends.
/// </summary>
public class StatusEffectVisual : MonoBehaviour, IPoolResource
{
	#region Editor Serialized Fields
	[SerializeField]
	VisualEffectStatusType m_remove_effect = VisualEffectStatusType.Invalid;
	[SerializeField]
	VisualEffectStatusType m_shake_effect = VisualEffectStatusType.Invalid;
	[SerializeField]
	SoundType m_sound_remove = SoundType.Invalid;
	#endregion

	#region Properties
	public int ResourceID { get; set; }
	#endregion

	#region Public Methods
	/// <summary>
	/// A reset removes the visual silently; a natural end is heard.
	/// </summary>
	public void remove(bool is_reset)
	{
		if (!is_reset)
		{
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_remove);
		}

		MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
	}

	public void play_remove_effect(Transform attach_point)
	{
		play_effect(m_remove_effect, attach_point);
	}

	public void play_shake_effect(Transform attach_point)
	{
		play_effect(m_shake_effect, attach_point);
	}
	#endregion

	#region Private Methods
	void play_effect(VisualEffectStatusType effect, Transform attach_point)
	{
		if (effect != VisualEffectStatusType.Invalid && attach_point != null)
		{
			MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(effect, attach_point);
		}
	}
	#endregion
}
