using UnityEngine;

/// <summary>
/// Shows the stars of a score tier. The tier with priority, the last one earned, plays its tweens
/// and sound.
/// </summary>
public class WidgetScoreTier : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField] GameObject[] m_displays_star_active;
	[SerializeField] GameObject[] m_displays_star_inactive;
	[SerializeField] UITweener[] m_tweens_priority;
	#endregion

	#region Public Methods
	/// <summary>
	/// Star i is lit when the tier's value is above i, so tier Two lights stars 0 and 1.
	/// </summary>
	public void populate(ScoreTier tier, bool has_priority)
	{
		for (int i = 0; i < m_displays_star_active.Length; i++)
		{
			NGUITools.SetActive(m_displays_star_active[i], (int)tier > i);
			if (GameHelper.is_index_valid(m_displays_star_inactive, i))
			{
				NGUITools.SetActive(m_displays_star_inactive[i], (int)tier <= i);
			}
		}

		if (has_priority && tier > ScoreTier.Zero)
		{
			UIHelper.play_tweens(m_tweens_priority, true, true);
			MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.WidgetScoreTier00);
		}
	}
	#endregion
}
