/*
 * Shared base for popups. When a popup starts to show, it plays the designer-set show tweens. Once
 * the returned tween's delay and duration have passed, it resets each tweened transform and
 * refreshes its widgets. The end of show and of dismiss is announced through two static events,
 * and the completion hooks are sealed, so subclasses cannot replace them. Tombstone requests are
 * accepted from PopupManager alone. A purchase confirmation dismisses this popup and hands the
 * purchase callback to a PopupConfirmation.
 */
using System;
using UnityEngine;

/*============================================================================*/
/* PopupBase                                                                  */
/*============================================================================*/

public abstract class PopupBase : UIBase
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/
	
	[SerializeField] protected UITweener[] m_show_tweens;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/	

	public static event Action<PopupBase> on_popup_show_event;
	public static event Action<PopupBase> on_popup_dismiss_event;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	protected override void on_show_start()
	{
		base.on_show_start();

		// Only the tween returned here decides when the reset runs. When the array gives none
		// back, nothing is scheduled.
		UITweener tween = UIHelper.play_tweens(m_show_tweens, true);

		if(tween != null)
		{
			// The extra 0.01 seconds places the call just after the tween ends. For example, delay
			// 0.2 and duration 0.5 schedule it at 0.71 seconds.
			GameHelper.wait_to_call(this, on_show_tweens_complete, tween.delay + tween.duration + 0.01f);
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		UIHelper.stop_particles(m_particle_systems, true);
	}
	
	protected sealed override void on_show_complete()
	{
		if(on_popup_show_event != null)
		{
			on_popup_show_event(this);
		}
	}
	
	protected sealed override void on_dismiss_complete()
	{
		base.on_dismiss_complete();

		if(on_popup_dismiss_event != null)
		{
			on_popup_dismiss_event(this);
		}
	}
	
	protected sealed override bool verify_tombstone_request(MonoBehaviour requester)
	{
		// Requests from any other component are refused.
		return requester is PopupManager;
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	protected virtual void purchase()
	{
	}

	protected virtual void confirm_purchase(string product, PlayerResourceChangeData price)
	{
		// This popup closes before the confirmation opens. Confirming then runs purchase, which
		// subclasses override to do the buying.
		dismiss();

		string description = String.Format("Purchase {0} for {1}?", product, StringDefinitions.build_string(price));

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupConfirmation>().show("Purchase", description, purchase);
	}

	protected override void on_timer_complete()
	{
		base.on_timer_complete();
		
		dismiss();
	}

	private void on_show_tweens_complete()
	{
		foreach(UITweener tween in m_show_tweens)
		{
			Transform transform = tween.transform;
		
			GameHelper.reset_locals(transform);
			// DontRequireReceiver lets objects without a MarkAsChanged method pass silently
			// instead of logging an error.
			transform.BroadcastMessage("MarkAsChanged", SendMessageOptions.DontRequireReceiver);
		}
	}
}
