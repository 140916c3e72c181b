/*
 * Scene singleton that maps UI, flyoff and tutorial component types to the inspector-assigned
 * ResourceID of their prefab, so callers create a prefab by naming its component type. setup
 * builds the table from the serialized fields, publishes it in a static field, then invokes the
 * static register method of each tutorial type in it. The static instantiate methods load the
 * prefab through ResourceManager and either hand it to GameHelper.instantiate_singleton or clone
 * it, optionally parenting the clone under an anchor. Until setup has run, every instantiate call
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;

/*============================================================================*/
/* UIPrefabReferences                                                         */
/*============================================================================*/

public class UIPrefabReferences : MonoBehaviourSingleton<UIPrefabReferences>
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/

	[SerializeField] private ResourceID m_flyoff_popup_currency_premium_00;
	/// <summary>
	/// Each field is read only by setup; a new field has no effect until setup adds an entry keyed
	/// by its component type.
	/// </summary>
	[SerializeField] private ResourceID m_flyoff_popup_currency_premium_01;
	[SerializeField] private ResourceID m_flyoff_screen_currency_premium;
	[SerializeField] private ResourceID m_flyoff_screen_level_ball;
	[SerializeField] private ResourceID m_flyoff_screen_level_score_00;
	[SerializeField] private ResourceID m_flyoff_screen_level_score_01;
	[SerializeField] private ResourceID m_flyoff_screen_level_score_02;
	[SerializeField] private ResourceID m_flyoff_text_down;
	[SerializeField] private ResourceID m_flyoff_text_down_paddle;
	[SerializeField] private ResourceID m_flyoff_text_up;
	[SerializeField] private ResourceID m_hud_bottom;
	[SerializeField] private ResourceID m_hud_top;
	[SerializeField] private ResourceID m_popup_bootstrap;
	[SerializeField] private ResourceID m_popup_currency_premium;
	[SerializeField] private ResourceID m_popup_facebook_connected;
	[SerializeField] private ResourceID m_popup_facebook_connecting;
	[SerializeField] private ResourceID m_popup_facebook_info;
	[SerializeField] private ResourceID m_popup_facebook_inbox;
	[SerializeField] private ResourceID m_popup_facebook_invite;
	[SerializeField] private ResourceID m_popup_facebook_send;
	[SerializeField] private ResourceID m_popup_generic_message;
	[SerializeField] private ResourceID m_popup_level_complete;
	[SerializeField] private ResourceID m_popup_level_failed;
	[SerializeField] private ResourceID m_popup_level_lose;
	[SerializeField] private ResourceID m_popup_level_objective;
	[SerializeField] private ResourceID m_popup_level_ready;
	[SerializeField] private ResourceID m_popup_level_won;
	[SerializeField] private ResourceID m_popup_lives;
	[SerializeField] private ResourceID m_popup_no_internet;
	[SerializeField] private ResourceID m_popup_out_of_balls;
	[SerializeField] private ResourceID m_popup_paused;
	[SerializeField] private ResourceID m_popup_power_up_pre_launch;
	[SerializeField] private ResourceID m_popup_power_up_pre_level;
	[SerializeField] private ResourceID m_popup_power_up_tip;
	[SerializeField] private ResourceID m_popup_power_up_unlocked;
	[SerializeField] private ResourceID m_popup_purchased_failed;
	[SerializeField] private ResourceID m_popup_purchase_successful;
	[SerializeField] private ResourceID m_popup_quit_game;
	[SerializeField] private ResourceID m_popup_quit_level;
	[SerializeField] private ResourceID m_popup_rate_us;
	[SerializeField] private ResourceID m_popup_settings;
	[SerializeField] private ResourceID m_popup_so_close;
	[SerializeField] private ResourceID m_popup_special_offer;
	[SerializeField] private ResourceID m_popup_story_progression;
	[SerializeField] private ResourceID m_popup_unlock_level;
	[SerializeField] private ResourceID m_popup_unlock_level_complete;
	[SerializeField] private ResourceID m_screen_login;
	[SerializeField] private ResourceID m_screen_map;
	[SerializeField] private ResourceID m_toaster;
	[SerializeField] private ResourceID m_tutorial_power_up_explosive_barrel;
	[SerializeField] private ResourceID m_tutorial_power_up_fireball;
	[SerializeField] private ResourceID m_tutorial_power_up_lightning_ball;
	[SerializeField] private ResourceID m_tutorial_power_up_magnet_paddle;
	[SerializeField] private ResourceID m_tutorial_power_up_meteor_storm;
	/// <summary>
	/// These entries become table keys that register_tutorials scans for TutorialBase subclasses.
	/// </summary>
	[SerializeField] private ResourceID m_tutorial_level_type_destroy_all;
	[SerializeField] private ResourceID m_tutorial_level_type_destroy_boss;
	[SerializeField] private ResourceID m_tutorial_level_type_destroy_minions;
	[SerializeField] private ResourceID m_tutorial_level_type_destroy_targets;
	[SerializeField] private ResourceID m_tutorial_level_type_rescue_targets;
	[SerializeField] private ResourceID m_tutorial_world_object_air_jet;
	[SerializeField] private ResourceID m_tutorial_world_object_anisotropic;
	[SerializeField] private ResourceID m_tutorial_world_object_elemental;
	[SerializeField] private ResourceID m_tutorial_world_object_explosive;
	[SerializeField] private ResourceID m_tutorial_world_object_lock;
	[SerializeField] private ResourceID m_tutorial_world_object_spawner_mushroom;
	[SerializeField] private ResourceID m_tutorial_world_object_spawner_desert;
	[SerializeField] private ResourceID m_tutorial_world_object_switch;
	[SerializeField] private ResourceID m_tutorial_world_object_turret_dumbfire;
	[SerializeField] private ResourceID m_tutorial_world_object_turret_homing;
	[SerializeField] private ResourceID m_tutorial_input_gesture;
	[SerializeField] private ResourceID m_widget_debug;
	/// <summary>
	/// These later fields sit outside the alphabetical run, but lookups are by type, so field order
	/// never matters.
	/// </summary>
	[SerializeField] private ResourceID m_popup_confirmation;
	[SerializeField] private ResourceID m_popup_facebook_share;
	[SerializeField] private ResourceID m_popup_player_resource_offer;
	[SerializeField] private ResourceID m_popup_sale_currency_premium;
	[SerializeField] private ResourceID m_popup_starter_pack;
	[SerializeField] private ResourceID m_popup_video_not_ready;
	[SerializeField] private ResourceID m_popup_watch_videos;
	[SerializeField] private ResourceID m_flyoff_popup_points;
	[SerializeField] private ResourceID m_flyoff_popup_points_bonus;
	[SerializeField] private ResourceID m_flyoff_power_up;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	private static Dictionary<Type, ResourceID> s_prefab_mappings = null;

	/// <summary>
	/// Returns null when setup has not run, when T has no entry, or when the prefab fails to load.
	/// Lookup uses the exact type, so a subclass of a mapped type does not find its parent's
	/// prefab.
	/// </summary>
	public static T instantiate<T>(bool singleton = true) where T : MonoBehaviour
	{
		// Try to find the mapping.
		ResourceID resource_id = null;

		// The null check covers calls made before setup publishes the table.
		if(s_prefab_mappings == null || !s_prefab_mappings.TryGetValue(typeof(T), out resource_id))
		{ 
			return default(T);
		}

		// Try to load the prefab.
		GameObject prefab = MonoBehaviourSingleton<ResourceManager>.Instance.load_prefab(resource_id);

		// Unity overloads == for its objects, so a missing or destroyed prefab also counts as null
		// here.
		if(prefab == null)
		{
			return default(T);
		}

		// Instantiate the prefab.
		if(singleton)
		{
			// singleton defaults to true, so callers get the GameHelper.instantiate_singleton path
			// unless they pass false.
			return GameHelper.instantiate_singleton<T>(prefab);
		}

		// Object.Instantiate returns an Object, so the clone is cast back to GameObject; a failed
		// cast gives null.
		GameObject instance = UnityEngine.Object.Instantiate(prefab.gameObject) as GameObject;

		if(instance == null)
		{
			return default(T);
		}
		
		// GetComponent searches only the clone's root object, so a prefab whose T sits on a child
		// returns null.
		return instance.GetComponent<T>();
	}
	
	/// <summary>
	/// Always clones, never the singleton path, so repeated calls with the same anchor add one more
	/// instance each time.
	/// </summary>
	public static T instantiate<T>(Transform anchor) where T : MonoBehaviour
	{
		// Try to instantiate the prefab.
		T instance = instantiate<T>(false);
		
		// A failed clone or a root without T returns null, and nothing gets parented.
		if(instance == null)
		{
			return default(T);
		}
		
		// Anchor the instance.
		instance.transform.parent = anchor;
		// Setting transform.parent keeps the world transform, so GameHelper.reset_locals is then
		// applied to place the instance relative to the anchor.
		GameHelper.reset_locals(instance.transform);
		
		return instance;
	}
	
	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	public void setup()
	{
		// The table is filled in a local dictionary and published only when complete, so no lookup
		// sees a half-built table from this call.
		Dictionary<Type, ResourceID> prefab_mappings = new Dictionary<Type, ResourceID>();

		// Dictionary.Add throws ArgumentException on a duplicate key, so each type may be listed
		// once. Calling setup again builds a fresh table rather than adding to the old one.
		prefab_mappings.Add(typeof(FlyoffPopupCurrencyPremium00), m_flyoff_popup_currency_premium_00);
		prefab_mappings.Add(typeof(FlyoffPopupCurrencyPremium01), m_flyoff_popup_currency_premium_01);
		prefab_mappings.Add(typeof(FlyoffScreenCurrencyPremium), m_flyoff_screen_currency_premium);
		prefab_mappings.Add(typeof(FlyoffScreenLevelBall), m_flyoff_screen_level_ball);
		prefab_mappings.Add(typeof(FlyoffScreenLevelScore00), m_flyoff_screen_level_score_00);
		prefab_mappings.Add(typeof(FlyoffScreenLevelScore01), m_flyoff_screen_level_score_01);
		prefab_mappings.Add(typeof(FlyoffScreenLevelScore02), m_flyoff_screen_level_score_02);
		prefab_mappings.Add(typeof(FlyoffTextDown), m_flyoff_text_down);
		prefab_mappings.Add(typeof(FlyoffTextDownPaddle), m_flyoff_text_down_paddle);
		prefab_mappings.Add(typeof(FlyoffTextUp), m_flyoff_text_up);
		prefab_mappings.Add(typeof(HUDBottom), m_hud_bottom);
		prefab_mappings.Add(typeof(HUDTop), m_hud_top);
		// Popup entries are keyed by their own class, which is the typeof(T) that instantiate<T>
		// looks up.
		prefab_mappings.Add(typeof(PopupBootstrap), m_popup_bootstrap);
		prefab_mappings.Add(typeof(PopupCurrencyPremium), m_popup_currency_premium);
		prefab_mappings.Add(typeof(PopupFacebookConnected), m_popup_facebook_connected);
		prefab_mappings.Add(typeof(PopupFacebookConnecting), m_popup_facebook_connecting);
		prefab_mappings.Add(typeof(PopupFacebookInfo), m_popup_facebook_info);
		prefab_mappings.Add(typeof(PopupFacebookInbox), m_popup_facebook_inbox);
		prefab_mappings.Add(typeof(PopupFacebookInvite), m_popup_facebook_invite);
		prefab_mappings.Add(typeof(PopupFacebookSend), m_popup_facebook_send);
		prefab_mappings.Add(typeof(PopupGenericMessage), m_popup_generic_message);
		prefab_mappings.Add(typeof(PopupLevelComplete), m_popup_level_complete);
		prefab_mappings.Add(typeof(PopupLevelFailed), m_popup_level_failed);
		prefab_mappings.Add(typeof(PopupLevelLose), m_popup_level_lose);
		prefab_mappings.Add(typeof(PopupLevelObjective), m_popup_level_objective);
		prefab_mappings.Add(typeof(PopupLevelReady), m_popup_level_ready);
		prefab_mappings.Add(typeof(PopupLevelWon), m_popup_level_won);
		prefab_mappings.Add(typeof(PopupLives), m_popup_lives);
		prefab_mappings.Add(typeof(PopupNoInternet), m_popup_no_internet);
		prefab_mappings.Add(typeof(PopupOutOfBalls), m_popup_out_of_balls);
		prefab_mappings.Add(typeof(PopupPaused), m_popup_paused);
		prefab_mappings.Add(typeof(PopupPowerUpPreLaunch), m_popup_power_up_pre_launch);
		prefab_mappings.Add(typeof(PopupPowerUpPreLevel), m_popup_power_up_pre_level);
		prefab_mappings.Add(typeof(PopupPowerUpTip), m_popup_power_up_tip);
		prefab_mappings.Add(typeof(PopupPowerUpUnlocked), m_popup_power_up_unlocked);
		prefab_mappings.Add(typeof(PopupPurchaseFailed), m_popup_purchased_failed);
		prefab_mappings.Add(typeof(PopupPurchaseSuccessful), m_popup_purchase_successful);
		prefab_mappings.Add(typeof(PopupQuitGame), m_popup_quit_game);
		prefab_mappings.Add(typeof(PopupQuitLevel), m_popup_quit_level);
		prefab_mappings.Add(typeof(PopupRateUs), m_popup_rate_us);
		prefab_mappings.Add(typeof(PopupSettings), m_popup_settings);
		prefab_mappings.Add(typeof(PopupSoClose), m_popup_so_close);
		prefab_mappings.Add(typeof(PopupSpecialOffer), m_popup_special_offer);
		prefab_mappings.Add(typeof(PopupStoryProgression), m_popup_story_progression);
		prefab_mappings.Add(typeof(PopupUnlockLevel), m_popup_unlock_level);
		prefab_mappings.Add(typeof(PopupUnlockLevelComplete), m_popup_unlock_level_complete);
		// Screens are resolved the same way as popups.
		prefab_mappings.Add(typeof(ScreenLogin), m_screen_login);
		prefab_mappings.Add(typeof(ScreenMap), m_screen_map);
		prefab_mappings.Add(typeof(Toaster), m_toaster);
		// register_tutorials scans the whole table for tutorial types, not just these lines.
		prefab_mappings.Add(typeof(TutorialPowerUpExplosiveBarrel), m_tutorial_power_up_explosive_barrel);
		prefab_mappings.Add(typeof(TutorialPowerUpFireball), m_tutorial_power_up_fireball);
		prefab_mappings.Add(typeof(TutorialPowerUpLightningBall), m_tutorial_power_up_lightning_ball);
		prefab_mappings.Add(typeof(TutorialPowerUpMagnetPaddle), m_tutorial_power_up_magnet_paddle);
		prefab_mappings.Add(typeof(TutorialPowerUpMeteorStorm), m_tutorial_power_up_meteor_storm);
		prefab_mappings.Add(typeof(TutorialLevelTypeDestroyAll), m_tutorial_level_type_destroy_all);
		prefab_mappings.Add(typeof(TutorialLevelTypeDestroyBoss), m_tutorial_level_type_destroy_boss);
		prefab_mappings.Add(typeof(TutorialLevelTypeDestroyMinions), m_tutorial_level_type_destroy_minions);
		prefab_mappings.Add(typeof(TutorialLevelTypeDestroyTargets), m_tutorial_level_type_destroy_targets);
		prefab_mappings.Add(typeof(TutorialLevelTypeRescueTargets), m_tutorial_level_type_rescue_targets);
		prefab_mappings.Add(typeof(TutorialWorldObjectAirJet), m_tutorial_world_object_air_jet);
		prefab_mappings.Add(typeof(TutorialWorldObjectAnisotropic), m_tutorial_world_object_anisotropic);
		prefab_mappings.Add(typeof(TutorialWorldObjectElemental), m_tutorial_world_object_elemental);
		prefab_mappings.Add(typeof(TutorialWorldObjectExplosive), m_tutorial_world_object_explosive);
		prefab_mappings.Add(typeof(TutorialWorldObjectLock), m_tutorial_world_object_lock);
		prefab_mappings.Add(typeof(TutorialWorldObjectSpawnerMushroom), m_tutorial_world_object_spawner_mushroom);
		prefab_mappings.Add(typeof(TutorialWorldObjectSpawnerDesert), m_tutorial_world_object_spawner_desert);
		prefab_mappings.Add(typeof(TutorialWorldObjectSwitch), m_tutorial_world_object_switch);
		prefab_mappings.Add(typeof(TutorialWorldObjectTurretDumbfire), m_tutorial_world_object_turret_dumbfire);
		prefab_mappings.Add(typeof(TutorialWorldObjectTurretHoming), m_tutorial_world_object_turret_homing);
		prefab_mappings.Add(typeof(TutorialInputGesture), m_tutorial_input_gesture);
		prefab_mappings.Add(typeof(WidgetDebug), m_widget_debug);
		// Later entries follow the same rule of one field per type.
		prefab_mappings.Add(typeof(PopupConfirmation), m_popup_confirmation);
		prefab_mappings.Add(typeof(PopupFacebookShare), m_popup_facebook_share);
		prefab_mappings.Add(typeof(PopupPlayerResourceOffer), m_popup_player_resource_offer);
		prefab_mappings.Add(typeof(PopupSaleCurrencyPremium), m_popup_sale_currency_premium);
		prefab_mappings.Add(typeof(PopupStarterPack), m_popup_starter_pack);
		prefab_mappings.Add(typeof(PopupVideoNotReady), m_popup_video_not_ready);
		prefab_mappings.Add(typeof(PopupWatchVideos), m_popup_watch_videos);
		prefab_mappings.Add(typeof(FlyoffPopupPoints), m_flyoff_popup_points);
		prefab_mappings.Add(typeof(FlyoffPopupPointsBonus), m_flyoff_popup_points_bonus);
		prefab_mappings.Add(typeof(FlyoffPowerUp), m_flyoff_power_up);

		// Assigning the static field swaps the whole table at once.
		s_prefab_mappings = prefab_mappings;

		// Registration runs after publishing, so any register method that calls instantiate
		// already finds the new table.
		register_tutorials();
	}

	/// <summary>
	/// With [Conditional("UNITY_EDITOR")], calls to validate are compiled only where that symbol is
	/// defined. It enumerates s_prefab_mappings, so setup must have run first.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	private void validate()
	{
		foreach(KeyValuePair<Type, ResourceID> mapping in s_prefab_mappings)
		{
			string type = mapping.Key.ToString();
			string path = ResourceRecords.Instance.get_path(mapping.Value);
			// The resource name is the text after the last slash; with no slash, LastIndexOf gives
			// -1 and the whole path is kept. For a path ending in /PopupLives this gives
			// PopupLives, compared with the type's ToString.
			string resource = path.Substring(path.LastIndexOf('/') + 1);

			if(!type.Equals(resource))
			{
			}
		}
	}

	private void register_tutorials()
	{
		foreach(KeyValuePair<Type, ResourceID> mapping in s_prefab_mappings)
		{
			// IsSubclassOf is false for TutorialBase itself, so only derived types are considered.
			if(mapping.Key.IsSubclassOf(typeof(TutorialBase)))
			{
				// GetMethod with only a name finds a public method named exactly register, and
				// throws AmbiguousMatchException if the type has overloads of it.
				MethodInfo register_method = mapping.Key.GetMethod("register");
                
				if(register_method != null)
				{
					// The call passes a null target and no arguments, so register must be static
					// and take no parameters, or Invoke throws.
					register_method.Invoke(null, null);
				}
			}
		}
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/
	
	private void Awake()
	{
		// Registers this component as the MonoBehaviourSingleton instance, so other code can reach
		// setup through Instance.
		MonoBehaviourSingleton<UIPrefabReferences>.Instance = this;
	}
}
