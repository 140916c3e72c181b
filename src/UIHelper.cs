using System.Collections;
using UnityEngine;

/// <summary>
/// Helpers for NGUI tweens, particles, labels and attached widgets.
/// </summary>
public static class UIHelper
{
	#region Public Methods
	/// <summary>
	/// Plays every tween and returns the one that ends last (largest delay plus duration), or null
	/// when there is none.
	/// </summary>
	public static UITweener play_tweens(UITweener[] tweens, bool forward = true, bool reset = false)
	{
		if (tweens == null)
		{
			return null;
		}

		UITweener longest = null;
		foreach (UITweener tween in tweens)
		{
			if (tween == null)
			{
				continue;
			}

			play_tween(tween, forward, reset);
			if (longest == null || tween.delay + tween.duration > longest.delay + longest.duration)
			{
				longest = tween;
			}
		}
		return longest;
	}

	/// <summary>
	/// With reset the tween starts over from the beginning of the chosen direction.
	/// </summary>
	public static void play_tween(UITweener tween, bool forward, bool reset = false)
	{
		if (tween == null)
		{
			return;
		}

		tween.Play(forward);
		if (reset)
		{
			tween.ResetToBeginning();
		}
	}

	public static float get_tween_duration(UITweener[] tweens)
	{
		float duration = 0f;
		if (tweens == null)
		{
			return duration;
		}

		foreach (UITweener tween in tweens)
		{
			if (tween != null)
			{
				duration = Mathf.Max(duration, tween.delay + tween.duration);
			}
		}
		return duration;
	}

	public static void play_particles(ParticleSystem[] particle_systems)
	{
		if (particle_systems == null)
		{
			return;
		}

		foreach (ParticleSystem particle_system in particle_systems)
		{
			if (particle_system != null)
			{
				particle_system.Play();
			}
		}
	}

	public static void stop_particles(ParticleSystem[] particle_systems, bool clear)
	{
		if (particle_systems == null)
		{
			return;
		}

		foreach (ParticleSystem particle_system in particle_systems)
		{
			if (particle_system == null)
			{
				continue;
			}

			particle_system.Stop();
			if (clear)
			{
				particle_system.Clear();
			}
		}
	}

	public static void set_text(UILabel[] labels, string text)
	{
		if (labels == null)
		{
			return;
		}

		foreach (UILabel label in labels)
		{
			if (label != null)
			{
				label.text = text;
			}
		}
	}

	/// <summary>
	/// Replaces whatever is attached under attach with a new instance of the widget prefab.
	/// </summary>
	public static void attach_widget(ResourceID widget_id, Transform attach)
	{
		if (attach == null || widget_id == null || !widget_id.IsValid)
		{
			return;
		}

		for (int i = attach.childCount - 1; i >= 0; i--)
		{
			Object.Destroy(attach.GetChild(i).gameObject);
		}

		MonoBehaviourSingleton<ResourceManager>.Instance.create(widget_id, attach);
	}

	/// <summary>
	/// The widget's centre in its own local space, which depends on its pivot.
	/// </summary>
	public static Vector3 local_center(UIWidget widget)
	{
		if (widget == null)
		{
			return Vector3.zero;
		}

		return new Vector3((0.5f - widget.pivotOffset.x) * widget.width, (0.5f - widget.pivotOffset.y) * widget.height, 0f);
	}

	/// <summary>
	/// The UI is drawn by the same camera as the world here, so a UI transform's world position is
	/// its position.
	/// </summary>
	public static Vector3 world_position(Transform t)
	{
		return t.position;
	}

	/// <summary>
	/// Puts the animation back on its first frame and stops it.
	/// </summary>
	public static void reset(Animation anim)
	{
		if (anim == null)
		{
			return;
		}

		anim.Rewind();
		anim.Sample();
		anim.Stop();
	}

	/// <summary>
	/// Counts the label up to "to", each frame closing frame_delta of the gap and at least one.
	/// </summary>
	public static IEnumerator incrememnt_text_coroutine(UILabel label, float from, int to, float frame_delta)
	{
		float value = from;
		while (value < to)
		{
			value = Mathf.Min(to, value + Mathf.Max(1f, (to - value) * frame_delta));
			label.text = Mathf.RoundToInt(value).ToString("N0");
			yield return null;
		}

		label.text = to.ToString("N0");
	}
	#endregion
}
