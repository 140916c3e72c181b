/*
 * Loops random clips on one Animation until stopped. play_random_animation restarts the loop, and
 * stop() ends it by halting every coroutine on this component.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays random clips one after another, with a random pause between them, until stopped.
/// </summary>
public class AnimationRandom : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField] Animation m_animation;
	[SerializeField] AnimationClip[] m_clips = new AnimationClip[0];
	[SerializeField] float m_pause_min = 1f;
	[SerializeField] float m_pause_max = 3f;
	#endregion

	#region Public Methods
	public void play_random_animation()
	{
		stop();
		// StartCoroutine needs an active GameObject, and an empty clip list leaves nothing to
		// pick.
		if (m_animation != null && m_clips.Length > 0 && gameObject.activeInHierarchy)
			StartCoroutine(play_coroutine());
	}
	public void stop()
	{
		StopAllCoroutines();
	}
	#endregion

	#region Private Methods
	IEnumerator play_coroutine()
	{
		while (true)
		{
			AnimationClip clip = GameHelper.get_random_entry(m_clips);
			if (clip != null)
			{
				// Clips are registered under their own name the first time they are picked, so
				// CrossFade by name can find them.
				if (m_animation[clip.name] == null)
					m_animation.AddClip(clip, clip.name);
				m_animation.CrossFade(clip.name);
			}

			float wait = (clip == null ? 0f : clip.length) + Random.Range(m_pause_min, m_pause_max);
			// The 0.1 second floor stops the loop from running every frame when the clip is null
			// and the pause range is zero or negative.
			yield return new WaitForSeconds(Mathf.Max(wait, 0.1f));
		}
	}
	#endregion
}
