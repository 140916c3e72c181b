/*
 * Base toast behaviour. play_tweens activates the toast, plays its tweens and calls
 * on_show_tweens_finished after the longest one ends. Subclasses may then start waiting_coroutine,
 * which counts m_remaining_wait down in half-second steps, holds while pause requests are
 * outstanding, and then calls dismiss. dismiss plays the tweens with the false flag; after the
 * longest one it deactivates the toast and raises on_dismiss_tweens_finished_event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class ToastBase : MonoBehaviour
{
	[SerializeField] protected UITweener[]	m_tweens		= null;
	[SerializeField] protected float		m_wait_duration	= 0.0f;

	protected Transform	m_transform			= null;
	protected float		m_remaining_wait	= 0.0f;
	protected int		m_pause_requests	= 0;
	
	public static event System.Action<ToastBase> on_dismiss_tweens_finished_event;
	
	//--------------------------------------------------
	public void pause()
	{
		// A counter, so nested pause and unpause calls balance out; it never goes below zero.
		m_pause_requests = Mathf.Max(0, m_pause_requests + 1);
	}

	//--------------------------------------------------
	public void unpause()
	{
		m_pause_requests = Mathf.Max(0, m_pause_requests - 1);
	}

	//--------------------------------------------------
	public virtual void dismiss()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		
		// Clears all pause requests so that no hold outlives the dismissal.
		m_pause_requests		= 0;
		UITweener longest_tween = UIHelper.play_tweens(m_tweens, false);
		
		if (longest_tween != null)
		{
			// The wait is the longest tween's duration plus its delay. If no tween is returned, no
			// callback is scheduled and the object stays active.
			GameHelper.wait_to_call(this, on_dismiss_tweens_finished, longest_tween.duration + longest_tween.delay);
		}
	}

	//--------------------------------------------------
	public virtual void on_click()
	{
		dismiss();
	}
	
	//--------------------------------------------------
	public virtual void setup_listeners()
	{
	}

	//--------------------------------------------------
	protected virtual void on_show_tweens_finished()
	{
		// Puts each tweened transform at its final state: locals reset, and position tweens placed
		// at their end point. MarkAsChanged is sent so that NGUI widgets redraw.
		foreach (UITweener tw in m_tweens)
		{
			Transform t = tw.transform;
			
			GameHelper.reset_locals(t);
			
			TweenPosition pos = tw as TweenPosition;
			
			if (pos != null)
			{
				t.localPosition = pos.to;
			}
			
			t.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
		}
	}

	//--------------------------------------------------
	protected virtual void on_dismiss_tweens_finished()
	{
		NGUITools.SetActive(gameObject, false);
		
		if (on_dismiss_tweens_finished_event != null)
		{
			on_dismiss_tweens_finished_event(this);
		}
	}

	//--------------------------------------------------
	protected void play_tweens()
	{
		NGUITools.SetActive(gameObject, true);
		
		UITweener longest_tween = UIHelper.play_tweens(m_tweens);
		
		if (longest_tween != null)
		{
			GameHelper.wait_to_call(this, on_show_tweens_finished, longest_tween.duration + longest_tween.delay);
		}
	}

	//--------------------------------------------------
	protected IEnumerator waiting_coroutine()
	{
		// wait for all pause requests to be resolved before starting wait timer
		while (m_pause_requests > 0)
		{
			yield return new WaitForEndOfFrame();
		}
		
		while (m_remaining_wait > 0)
		{
			// Waits at most half a second per pass, then subtracts 0.5, so 1.2 seconds waits 0.5,
			// 0.5 and then 0.2. Other code can change m_remaining_wait while this runs.
			yield return new WaitForSeconds(System.Math.Min(m_remaining_wait, 0.5f));
			
			// wait for additional pause requests to be resolved before continuing
			while (m_pause_requests > 0)
			{
				yield return new WaitForEndOfFrame();
			}
			
			m_remaining_wait = Mathf.Max(0, m_remaining_wait - 0.5f);
			
			// any one-off events that should occur while waiting
			yield return StartCoroutine(on_wait());
		}

		dismiss();
	}

	//--------------------------------------------------
	protected virtual IEnumerator on_wait()
	{
		yield break;
	}

	//--------------------------------------------------
	protected virtual void Awake()
	{
		m_transform = transform;
	}
}
