using UnityEngine;

/// <summary>
/// One clip played on a given Animation, stretched to a requested duration, with a flag that says
/// whether the clip pins its object in place while it plays.
/// </summary>
public class AnimationControllerSimple : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField] AnimationClip m_animation_clip;
	/// <summary>
	/// Seconds the clip takes when no duration is asked for; 0 or less keeps the clip's length.
	/// </summary>
	[SerializeField] float m_duration = -1f;
	[SerializeField] bool m_fixed_position = false;
	#endregion

	#region Attributes
	string m_clip_name;
	float m_clip_length = -1f;
	#endregion

	#region Properties
	public float AnimationClipLength
	{
		get
		{
			if (m_clip_length < 0f)
				init();
			return m_clip_length;
		}
	}
	public float Duration { get { return m_duration > 0f ? m_duration : AnimationClipLength; } }
	#endregion

	#region Public Methods
	/// <summary>
	/// Reads the clip's name and length once.
	/// </summary>
	public void init()
	{
		m_clip_name = m_animation_clip == null ? null : m_animation_clip.name;
		m_clip_length = m_animation_clip == null ? 0f : m_animation_clip.length;
	}
	/// <summary>
	/// Plays the clip over duration seconds (-1: Duration). Returns whether the object stays
	/// fixed in place meanwhile.
	/// </summary>
	public bool play_animation(Animation animation, float duration = -1f)
	{
		if (animation == null || m_animation_clip == null)
			return m_fixed_position;
		if (m_clip_length < 0f)
			init();

		if (animation[m_clip_name] == null)
			animation.AddClip(m_animation_clip, m_clip_name);

		if (duration <= 0f)
			duration = Duration;
		animation[m_clip_name].speed = (duration > 0f && m_clip_length > 0f) ? m_clip_length / duration : 1f;
		animation.Play(m_clip_name);
		return m_fixed_position;
	}
	#endregion
}
