/*
 * Shows a message, and optionally an icon, then dismisses it after the given duration or the
 * serialized default.
 */
using UnityEngine;

public class ToastMessage : ToastBase
{
	[SerializeField] UISprite	m_icon		= null;
	[SerializeField] UILabel	m_message	= null;
	
	//--------------------------------------------------
	public void show(string message, float wait_duration = -1.0f, string sprite_name = null)
	{
		StopAllCoroutines();
		
		m_remaining_wait	= (wait_duration > 0.0f) ? wait_duration : m_wait_duration;
		m_message.text		= message;

		// Without a sprite name, the icon keeps its previous sprite.
		if (m_icon != null && !string.IsNullOrEmpty(sprite_name))
		{
			m_icon.spriteName = sprite_name;
		}
		
		play_tweens();
	}

	//--------------------------------------------------
	protected override void on_show_tweens_finished()
	{
		base.on_show_tweens_finished();
		
		StartCoroutine(waiting_coroutine());
	}
}
