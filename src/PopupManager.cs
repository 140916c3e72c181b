/*
 * Central popup controller. It creates each popup type once on demand under m_popups_root and
 * caches it. It also keeps a stack of shown popups, driven by the PopupBase show and dismiss
 * events: it tombstones the previous top when a new popup appears and re-shows it when the top
 * closes, and it keeps the faded background on while the stack is non-empty. Pending popups are
 * retried after dismissals, screens, toasts and logins. The web-redirect flow for the offer wall
 * and video ads works like this: dismiss everything, check connectivity, then pause the world with
 * a spinner until a provider callback or a timeout. Results go either to the requester or to
 * process_points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupManager : MonoBehaviourSingleton<PopupManager>
{
	/// <summary>
	/// This save flag records that the premium-currency sale popup has been seen. It is set on that
	/// popup's dismissal and cleared when a sale ends or on login without an active sale.
	/// </summary>
	private const string POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY 	= "PopupManager::PopupSaleCurrencyPremiumViewed";

	[SerializeField] private Transform 	m_popups_root 			= null;
	[SerializeField] private UISprite	m_loading_spinner		= null;
	/// <summary>
	/// This is the number of seconds the spinner waits for a provider callback. With 0, the wait
	/// loop never runs, so a video redirect immediately shows the video-not-ready popup.
	/// </summary>
	[SerializeField] private float		m_web_redirect_timeout 	= 0.0f;

	/// <summary>
	/// Holds one instance per popup type, keyed by the type argument given to get&lt;T&gt;.
	/// </summary>
	private Dictionary<System.Type, PopupBase>  m_popups 			= new Dictionary<System.Type, PopupBase>();
	/// <summary>
	/// Popups in show order; the last entry is the top, which receives back navigation and input
	/// toggling.
	/// </summary>
	private List<PopupBase>						m_popup_stack 		= new List<PopupBase>();
	private UIBase 								m_web_redirect_requester = null;
	private bool								m_pending_popups_coroutine_active = false;
	private bool								m_waiting_for_web_redirect = false;

	//----------------------------------------------------------------------
	public T get<T>() 
		where T : PopupBase
	{
		PopupBase popup = null;
		if(!m_popups.TryGetValue(typeof(T), out popup))
		{
			// When instantiation fails, get returns null and nothing is cached, so the next call
			// tries again.
			popup = instantiate_popup<T>();
		}
		return popup as T;
	}
	
	public bool is_active<T>()
		where T : PopupBase
	{		
		return MonoBehaviourSingleton<UIManager>.Instance.is_active<T>(m_popups_root);
	}

	public bool is_any_active()
	{
		// The stack is checked first; if nothing there is showing, UIManager scans m_popups_root
		// for any active popup.
		foreach(PopupBase popup in m_popup_stack)
		{
			if(popup.IsShowing)
			{
				return true;
			}
		}
		return is_active<PopupBase>();
	}

	public PopupBase debug_get_top_popup()
	{
		// Outside debug builds this returns null even when popups are open.
		if(Debug.isDebugBuild && m_popup_stack.Count > 0)
		{
			return m_popup_stack[m_popup_stack.Count-1];
		}
		return null;
	}

	public bool toggle_input_top_popup(MonoBehaviour requester, bool enable)
	{
		// Returns false, and toggles nothing, when no popup is open; the requester is passed
		// through to the popup's enable or disable call.
		if(m_popup_stack.Count > 0)
		{
			PopupBase popup = m_popup_stack[m_popup_stack.Count-1];
			if(enable)
			{
				popup.enable_input(requester);
			}
			else
			{
				popup.disable_input(requester);
			}
			return true;
		}
		return false;
	}

	public void web_redirect(UIBase requester, WebRedirectDestination destination, WebRedirectSource source)
	{
		// The requester and the last destination and source are stored before dispatch, because
		// the timeout coroutine and the provider listeners read them later. Unsupported
		// destinations clear the requester so that no later callback reaches it.
		m_web_redirect_requester 			 = requester;
		GameHelper.LastWebRedirectDestination = destination;
		GameHelper.LastWebRedirectSource 	  = source;

		switch(destination)
		{
			case WebRedirectDestination.Tapjoy:			StartCoroutine(prep_for_web_redirect(show_tapjoy)); 		break;
			case WebRedirectDestination.VideoProvider:	StartCoroutine(prep_for_web_redirect(show_video_provider)); break;
			default:
				m_web_redirect_requester = null;
				break;
		}
	}

	public void show_pending_popups()
	{
		// Because this is called from many listeners, it does nothing while any popup or tutorial
		// is active and only acts once the UI is idle.
		if(is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return;
		}
		StartCoroutine(show_pending_popups_coroutine());
	}

	public void navigate_backwards()
	{
		if(m_popup_stack.Count > 0)
		{
			m_popup_stack[m_popup_stack.Count-1].navigate_backwards();
		}
	}

	public void dismiss_all(System.Action on_complete = null)
	{
		StartCoroutine(dismiss_all_coroutine(on_complete));
	}

	//----------------------------------------------------------------------
	private IEnumerator dismiss_all_coroutine(System.Action on_complete = null)
	{
		yield return new WaitForFixedUpdate(); // so we can detect if anything was shown now and change behavior

		// The loop ends only as on_popup_dismiss_listener removes entries. Each pass waits one
		// fixed update after dismissing before it looks at the new top.
		while(m_popup_stack.Count > 0)
		{	
			PopupBase popup = m_popup_stack.last();

			// Stops at the first top popup whose input is disabled, leaving it and everything under
			// it open; on_complete is then never called.
			if(popup.InputDisabled)
			{
				yield break;
			}

			popup.dismiss();
			yield return new WaitForFixedUpdate();
		}

		if(null != on_complete)
		{
			on_complete();
		}
	}

	//----------------------------------------------------------------------
	private IEnumerator show_pending_popups_coroutine()
	{
		// The body has no yield before the flag is reset, so StartCoroutine runs it to completion
		// in one call; the flag blocks a nested start made while the list is being processed.
		if(m_pending_popups_coroutine_active)
		{
			yield break;
		}
		m_pending_popups_coroutine_active = true;

		// The show_if_pending checks run in this fixed order on every pass.
		PopupUnlockLevelComplete.show_if_pending();
		PopupStoryProgression.show_if_pending();
		PopupPowerUpUnlocked.show_if_pending();
		PopupStarterPack.show_if_pending();
		PopupSaleCurrencyPremium.show_if_pending();
		PopupPlayerResourceOffer.show_if_pending();
		PopupFacebookShare.show_if_pending();
		PopupRateUs.show_if_pending();

		m_pending_popups_coroutine_active = false;
	}

	private bool inform_web_redirect_requester(int points = 0)
	{
		// Each redirect is reported to its requester at most once, because the requester is
		// cleared after the call. Callers stop when this returns true and skip process_points.
		if(null == m_web_redirect_requester)
		{
			return false;
		}

		bool res = m_web_redirect_requester.on_web_redirect_complete(points);
		m_web_redirect_requester = null;

		return res;
	}

	private IEnumerator prep_for_web_redirect(System.Action on_success)
	{
		// If dismiss_all_coroutine stops early on a popup with disabled input, the redirect still
		// goes on.
		yield return StartCoroutine(dismiss_all_coroutine());

		if(!NetworkStateManager.isConnected)
		{
			// When offline, the background, timeout and provider call are all skipped.
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoInternet>().show();
			yield break;
		}

		MonoBehaviourSingleton<UIManager>.Instance.enable_faded_background(this);
		// StartCoroutine runs the timeout coroutine up to its first yield, which sets
		// m_waiting_for_web_redirect before on_success calls the provider. A callback that arrives
		// immediately can therefore still clear the flag.
		StartCoroutine(web_redirect_timeout_coroutine());

		on_success();
	}

	private IEnumerator web_redirect_timeout_coroutine()
	{
		// Pausing and unpausing both use this object as the key, so the calls must stay paired.
		Main.pause_world(this);
		NGUITools.SetActive(m_loading_spinner, true);

		m_waiting_for_web_redirect = true;
		float timeout = m_web_redirect_timeout;
		// The wait ends either when a provider listener or an application resume clears the flag,
		// or when the accumulated Time.deltaTime reaches m_web_redirect_timeout.
		while(timeout > 0.0f && m_waiting_for_web_redirect)
		{
			yield return new WaitForFixedUpdate();
			timeout -= Time.deltaTime;
		}

		NGUITools.SetActive(m_loading_spinner, false);
		Main.unpause_world(this);

		// A flag that is still set means the wait timed out. Only VideoProvider reacts with a
		// popup; a Tapjoy timeout shows nothing.
		if(m_waiting_for_web_redirect)
		{
			switch(GameHelper.LastWebRedirectDestination)
			{
				case WebRedirectDestination.VideoProvider: 	MonoBehaviourSingleton<PopupManager>.Instance.get<PopupVideoNotReady>().show(); break;
			}
		}

		m_waiting_for_web_redirect = false;

		// If a popup is showing, the faded background is left to the popup stack. Otherwise
		// pending popups get a chance, and the background is turned off only if nothing appeared
		// after one fixed update.
		if(is_active<PopupBase>())
		{
			yield break;
		}

		show_pending_popups();

		yield return new WaitForFixedUpdate();
		if(is_active<PopupBase>())
		{
			yield break;
		}

		MonoBehaviourSingleton<UIManager>.Instance.disable_faded_background(this);
	}

	private void show_tapjoy()
	{
		// In the editor the provider is not called. After 0.5 seconds a confirmation popup appears
		// whose confirm or decline answer runs the provider listeners through the editor_ handlers
		// below. Its title and message must match the strings those handlers compare.
		if(Application.isEditor)
		{
			GameHelper.wait_to_call(this, ()=> {
				get<PopupConfirmation>().show("Offer Wall", "Did you complete\nan offer?");
			}, 0.5f);

			return;
		}

		MonoBehaviourSingleton<GCTapjoy>.Instance.show_offers();
	}

	private void show_video_provider()
	{

		if(Application.isEditor)
		{
			GameHelper.wait_to_call(this, ()=> {
				get<PopupConfirmation>().show("Video Ad", "Did you watch\nthe video ad?");
			}, 0.5f);

			return;
		}

		MonoBehaviourSingleton<GCVideoAds>.Instance.show_video();
	}

	//----------------------------------------------------------------------
	private void on_popup_show_listener(PopupBase popup)
	{
		// Re-showing a popup that is already in the stack, as on_popup_dismiss_listener does for
		// the new top, does not push it again. Only a new popup tombstones the previous top.
		if(null != popup && !m_popup_stack.Contains(popup))
		{
			if(m_popup_stack.Count > 0)
			{
				m_popup_stack[m_popup_stack.Count-1].tombstone(this);
			}

			m_popup_stack.Add(popup);
		}

		// The background is turned on when the stack holds exactly one popup, that is, when the
		// first popup opens.
		if(m_popup_stack.Count == 1)
		{
			MonoBehaviourSingleton<UIManager>.Instance.enable_faded_background(this);
		}
	}

	private void on_popup_dismiss_listener(PopupBase popup)
	{
		if(null != popup && m_popup_stack.Contains(popup))
		{
			m_popup_stack.Remove(popup);
			if(m_popup_stack.Count > 0)
			{
				// The revealed popup is shown again; its show event is ignored for stacking
				// because it is still in the list.
				m_popup_stack[m_popup_stack.Count-1].show();
			}
		}

		if(m_popup_stack.Count == 0)
		{
			MonoBehaviourSingleton<UIManager>.Instance.disable_faded_background(this);
		}

		// The sale is marked as viewed whenever that popup dismisses, whether or not it was in the
		// stack.
		if(popup is PopupSaleCurrencyPremium)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, true);
		}

		// A garbage collection is forced on every dismissal, after which pending popups are
		// retried.
		System.GC.Collect();
		show_pending_popups();
	}

	private T instantiate_popup<T>()
		where T : PopupBase
	{
		PopupBase popup = UIPrefabReferences.instantiate<T>(true);

		if(null == popup)
		{
			return null;
		}

		// The popup is parented under m_popups_root so that the UIManager scans in is_active find
		// it.
		GameHelper.add_child_to_parent(popup.transform, m_popups_root);
		m_popups[typeof(T)] = popup;

		return popup as T;
	}

	//----------------------------------------------------------------------
	private void on_load_game_state_started_listener()
	{
		dismiss_all();

		// Pending flags are cleared so that popups queued for the previous game state do not
		// appear after loading.
		PopupStarterPack.Pending = false;
		PopupSaleCurrencyPremium.Pending = false;
		PopupPlayerResourceOffer.PendingOptions = default(PopupPlayerResourceOffer.Options);
		PopupFacebookShare.PendingOptions = default(PopupFacebookShare.Options);
	}

	private void on_toast_dismiss_tweens_finished_listener(ToastBase toast)
	{
		show_pending_popups();
	}

	private void on_level_celebration_complete_listener()
	{
		get<PopupLevelWon>().show();
	}

	private void on_level_lock_unlocked_listener(LevelLock level_lock)
	{
		PopupUnlockLevelComplete.Pending = true;
	}

	private void on_level_bootstrap_listener()
	{
		get<PopupBootstrap>().show();
	}

	private void on_level_setup_complete_listener()
	{
		get<PopupLevelObjective>().show();
	}

	private void on_player_resource_overflow_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{
		get<PopupGenericMessage>().show("Error", string.Format("You've maxed your resource!\n\n{0}", StringDefinitions.DESCRIPTIONS_PLAYER_RESOURCE[resource_type]));
	}

	private void on_ball_state_changed_listener(BallState state)
	{
		// Ball losses are ignored outside a level and during the win celebration.
		if(null == MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel || LevelCelebration.IsPlaying)
		{
			return;
		}

		if(BallState.Lost == state)
		{
			// This applies only when no LevelBalls remain. If the lightning ball is still locked,
			// the player loses. Otherwise the popup depends on objective progress: at or above
			// PopupSoClose.OBJECTIVE_PERCENT the so-close popup is offered, and below it the
			// out-of-balls popup.
			if(!MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.LevelBalls, 1))
			{
				if(!MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(PlayerResourceType.PowerUpLightningBall).IsUnlocked)
				{
					get<PopupLevelLose>().show();
				}
				else if(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ObjectivesProgress >= PopupSoClose.OBJECTIVE_PERCENT)
				{
					get<PopupSoClose>().show();
				}
				else
				{
					get<PopupOutOfBalls>().show();
				}
			}
		}
	}

	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		show_pending_popups();
	}

	private void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
	{
		// When a sale ends, the viewed flag is reset so that the next sale will show its popup
		// again.
		if(null == new_sale)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false);
			return;
		}

		if(!SaveSystem.get_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY))
		{
			PopupSaleCurrencyPremium.Pending = true;
			// An unseen sale is marked pending. It is shown now only if no popup is open;
			// otherwise show_pending_popups shows it later.
			if(!is_active<PopupBase>())
			{
				PopupSaleCurrencyPremium.show_if_pending();
			}
		}
	}

	private void on_application_resume_listener(bool is_new_session_on_return)
	{
		// Clearing the flag lets the timeout loop end on its next fixed step after the app
		// returns.
		m_waiting_for_web_redirect = false;
	}

	private void on_login_listener()
	{
		if(!IAPHelper.IsSaleActive)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false);
		}

		show_pending_popups();
	}

	private void on_no_tapjoy_offers_completed_listener()
	{
		m_waiting_for_web_redirect = false;

		if(inform_web_redirect_requester(0))
		{
			return;
		}

		// When suppressed, a zero-point result stores no offer result at all.
		if(PopupPlayerResourceOffer.is_cancelled_suppressed(PlayerResourceType.CurrencyPremium))
		{
			return;
		}

		process_points(PlayerResourceType.CurrencyPremium, 0, PlayerResourceSource.Invalid);
	}

	private void on_tapjoy_award_points_listener(int points)
	{
		m_waiting_for_web_redirect = false;

		if(inform_web_redirect_requester(points))
		{
			return;
		}

		// don't suppress Tapjoy
		process_points(PlayerResourceType.CurrencyPremium, points, PlayerResourceSource.AdOfferWall);
	}

	private void on_video_aborted_listener()
	{
		m_waiting_for_web_redirect = false;

		if(inform_web_redirect_requester(0))
		{
			return;
		}

		if(PopupPlayerResourceOffer.is_cancelled_suppressed(PlayerResourceType.CurrencyPremium))
		{
			return;
		}

		process_points(PlayerResourceType.CurrencyPremium, 0, PlayerResourceSource.Invalid);
	}
	
	private void on_video_completed_listener(int points)
	{
		// The points argument reaches only a requester. The default path instead grants the
		// A/B-configured reward amount.
		m_waiting_for_web_redirect = false;

		if(inform_web_redirect_requester(points))
		{
			return;
		}

		process_points(PlayerResourceType.CurrencyPremium, ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value, PlayerResourceSource.AdVideo);
	}

	private void process_points(PlayerResourceType resource_type, int points, PlayerResourceSource source)
	{
		// Only positive amounts are added, but a result is always stored. For example, 0 points
		// gives Success = false and Amount = 0 for PopupPlayerResourceOffer.
		if(points > 0)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(resource_type, points, source);
		}

		PopupPlayerResourceOffer.PendingOptions = new PopupPlayerResourceOffer.Options {
			Success 		= (points > 0),
			ResourceType 	= resource_type,
			Amount 			= points
		};
	}

	private void editor_on_popup_confirmation_confirm_listener(string title, string message)
	{
		// Confirming in the editor simulates a reward of 1 point.
		if(title == "Offer Wall" && message == "Did you complete\nan offer?")
		{
			on_tapjoy_award_points_listener(1);
		}
		else if(title == "Video Ad" && message == "Did you watch\nthe video ad?")
		{
			on_video_completed_listener(1);
		}
	}

	private void editor_on_popup_confirmation_decline_listener(string title, string message)
	{
		// Declining in the editor simulates an abort or an empty offer wall.
		if(title == "Offer Wall" && message == "Did you complete\nan offer?")
		{
			on_no_tapjoy_offers_completed_listener();
		}
		else if(title == "Video Ad" && message == "Did you watch\nthe video ad?")
		{
			on_video_aborted_listener();
		}
	}

	private void on_starter_pack_initialized_listener()
	{
		PopupStarterPack.Pending = true;
	}

	//----------------------------------------------------------------------
	private void Start()
	{
		// All listeners are attached here, so events raised before Start are not seen.
		BallManager.on_ball_state_changed_event 						+= on_ball_state_changed_listener;
		GCVideoAds.on_video_aborted_event 								+= on_video_aborted_listener;
		GCVideoAds.on_video_completed_event 							+= on_video_completed_listener;
		GCTapjoy.on_no_tapjoy_offers_completed_event 					+= on_no_tapjoy_offers_completed_listener;
		GCTapjoy.on_tapjoy_award_points_event							+= on_tapjoy_award_points_listener;
		IAPHelper.on_active_sale_changed_event 							+= on_active_sale_changed_listener;
		LevelCelebration.on_level_celebration_complete_event 			+= on_level_celebration_complete_listener;
		LevelLock.on_level_lock_unlocked_event 							+= on_level_lock_unlocked_listener;
		LevelManager.on_level_bootstrap_event 							+= on_level_bootstrap_listener;
		LevelManager.on_level_setup_complete_event 						+= on_level_setup_complete_listener;
		Main.on_login_event 											+= on_login_listener;
		PlayerResource.on_resource_overflow_event 						+= on_player_resource_overflow_listener;
		PopupBase.on_popup_show_event 									+= on_popup_show_listener;
		PopupBase.on_popup_dismiss_event 								+= on_popup_dismiss_listener;
		PopupConfirmation.editor_on_popup_confirmation_confirm_event 	+= editor_on_popup_confirmation_confirm_listener;
		PopupConfirmation.editor_on_popup_confirmation_decline_event 	+= editor_on_popup_confirmation_decline_listener;
		SaveSystem.on_load_game_state_started_event 					+= on_load_game_state_started_listener;
		ScreenBase.on_screen_dismiss_event 								+= on_screen_dismiss_listener;
		SessionManager.OnApplicationResumeEvent 						+= on_application_resume_listener;
		StarterPack.on_starter_pack_initialized_event 					+= on_starter_pack_initialized_listener;
		ToastBase.on_dismiss_tweens_finished_event 						+= on_toast_dismiss_tweens_finished_listener;
	}

	//----------------------------------------------------------------------
	private void Awake()
	{
		// Instance is assigned in Awake so that other components can use it from their own Start.
		MonoBehaviourSingleton<PopupManager>.Instance = this;
	}
}
