/*
 * Turns events raised by other game systems (ball state, popups, level flow, power-ups, purchases,
 * tutorials, notifications, video ads and social actions) into MetricEventData records, each with
 * an event name, one or two category strings and a string-to-string field dictionary. setup
 * subscribes the listeners to those systems' static events and seeds a global progression index
 * field; it reads LevelManager.Instance, so that manager must exist first. Every record goes
 * through track_event, which holds records in a static queue until
 * on_advertiser_id_obtained_listener initializes Metrics and flushes the queue in arrival order;
 * after that, records are passed straight on. Level events share the DDM counters cached when a
 * level finishes setup, and UI dismiss events rely on the show times recorded per UI type.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

/// <summary>
/// Mediator/Adapter to access <see cref="Metrics"/>, a generic analytics implementation.
/// This class manages its own event queue.
/// Events will be queued until the advertiser id becomes available.
/// Once it's available all events in the queue will be sent.
/// After that events will be sent as soon as they are created.
/// This class also contains all the event field key creation.
/// </summary>
public class GameMetrics : MonoBehaviourSingleton<GameMetrics>
{
	/// <summary>
	/// Passed to ABTestManager.advance_to_state when a level finishes setup; UI shows pass the UI
	/// type name instead, and dismisses and level ends pass null.
	/// </summary>
	private const string STATE_LEVEL                  = "Level";

	/// <summary>
	/// Category strings passed to MetricEventData right after the event name; Facebook is also
	/// reused as a resource source name below.
	/// </summary>
	private const string SUBTYPE_1_FACEBOOK           = "Facebook";
	private const string SUBTYPE_1_FEEDBACK           = "Feedback";
	private const string SUBTYPE_1_FUNNELS            = "Funnels";
	private const string SUBTYPE_1_RESOURCES          = "Resources";
	private const string SUBTYPE_1_MONETIZATION       = "Monetization";
	private const string SUBTYPE_1_UI                 = "UI";
	private const string SUBTYPE_1_GAMEPLAY           = "Gameplay";
	private const string SUBTYPE_1_PROGRESSION        = "Progression";
	
	/// <summary>
	/// Second-level category strings passed after a SUBTYPE_1 value, for example UI then HUD for
	/// the plus-button events.
	/// </summary>
	private const string SUBTYPE_2_HUD                = "HUD";
	private const string SUBTYPE_2_NAVIGATION         = "Navigation";
	private const string SUBTYPE_2_TUTORIAL           = "Tutorial";
	
	/// <summary>
	/// Keys for the per-event field dictionaries; a key can hold only one value per event, so a
	/// later write to the same key replaces the earlier one.
	/// </summary>
	private const string DATA_KEY_AMOUNT              = "Amount";
	private const string DATA_KEY_ID                  = "ID";
	private const string DATA_KEY_LEVEL               = "Level";
	private const string DATA_KEY_NAME                = "Name";
	private const string DATA_KEY_PACKAGE             = "Package";
	private const string DATA_KEY_PLAYER_RESOURCE     = "Resource";
	private const string DATA_KEY_SALE                = "Sale";
	private const string DATA_KEY_SOURCE              = "Source";
	private const string DATA_KEY_TIME                = "Time";
	private const string DATA_KEY_TYPE                = "Type";
	
	/// <summary>
	/// Gameplay and level-progress field keys; ProgressionIndex is set as global event data rather
	/// than per event, and the last three hold the cached DDM counters.
	/// </summary>
	private const string DATA_KEY_BOUNCES             = "Bounces";
	private const string DATA_KEY_BALLS_LOST          = "BallsLost";
	private const string DATA_KEY_GEMS          	  = "Gems";
	private const string DATA_KEY_PROGRESSION_INDEX   = "ProgressionIndex";
	private const string DATA_KEY_COMPLETED           = "Completed";
	private const string DATA_KEY_LAUNCHES            = "Launches";
	private const string DATA_KEY_FAILS               = "Fails";
	private const string DATA_KEY_ASSIST_POINTS        = "AssistPoints";

	/// <summary>
	/// Maps resource types to the names used both as field values (power-up type, purchased
	/// resource, notification reward) and as field keys in record_collected_loot; a type missing
	/// from this map makes the power-up, purchase and notification listeners return without
	/// tracking.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> PLAYER_RESOURCE_NAME = new Dictionary<PlayerResourceType, string>
	{
		{ PlayerResourceType.CurrencyPremium             , "CurrencyPremium"          },
		{ PlayerResourceType.LevelBalls                  , "LevelBalls"               },
		{ PlayerResourceType.LevelScore                  , "LevelScore"               },
		{ PlayerResourceType.Lives                       , "Lives"                    },
		{ PlayerResourceType.PowerUpExplosiveBarrel      , "PowerUpExplosiveBarrel"   },
		{ PlayerResourceType.PowerUpFireball             , "PowerUpFireball"          },
		{ PlayerResourceType.PowerUpMultiBall            , "PowerUpMultiBall"         },
		{ PlayerResourceType.PowerUpLightningBall        , "PowerUpLightningBall"     },
		{ PlayerResourceType.PowerUpMagnetPaddle         , "PowerUpMagnetPaddle"      },
		{ PlayerResourceType.PowerUpMeteorStorm          , "PowerUpMeteorStorm"       },
		{ PlayerResourceType.PowerUpMagicMissile         , "PowerUpMagicMissile"      },
		{ PlayerResourceType.PowerUpLevelBalls           , "PowerUpLevelBalls"        },
		{ PlayerResourceType.PowerUpSlowField            , "PowerUpSlowField"         }
	};
	
	/// <summary>
	/// Maps each resource change source to a name; Facebook and Tutorial reuse the subtype
	/// constants, so those sources share the category spelling.
	/// </summary>
	private static readonly Dictionary<PlayerResourceSource, string> PLAYER_RESOURCE_CHANGE_SOURCE = new Dictionary<PlayerResourceSource, string>
	{
		{ PlayerResourceSource.AdOfferWall               , "OfferWall"                },
		{ PlayerResourceSource.AdVideo                   , "VideoAd"                  },
		{ PlayerResourceSource.BallLaunch                , "BallLaunch"               },
		{ PlayerResourceSource.DebugMenu                 , "DebugMenu"                },
		{ PlayerResourceSource.Facebook                  , SUBTYPE_1_FACEBOOK         },
		{ PlayerResourceSource.IAP                       , "IAP"                      },
		{ PlayerResourceSource.LevelSetup                , "LevelSetup"               },
		{ PlayerResourceSource.LevelAbandoned            , "LevelAbandon"             },
		{ PlayerResourceSource.LevelComplete             , "LevelComplete"            },
		{ PlayerResourceSource.LevelFailed               , "LevelFailed"              },
		{ PlayerResourceSource.LevelRetry                , "LevelRetry"               },
		{ PlayerResourceSource.LifeRegen                 , "LifeRegen"                },
		{ PlayerResourceSource.Loot                      , "Loot"                     },
		{ PlayerResourceSource.Notifications             , "Notifications"            },
		{ PlayerResourceSource.Objective                 , "Objective"                },
		{ PlayerResourceSource.OutOfBalls                , "OutOfBalls"               },
		{ PlayerResourceSource.PowerUpActivation         , "PowerUpActivation"        },
		{ PlayerResourceSource.Shop                      , "Shop"                     },
		{ PlayerResourceSource.Tutorial                  , SUBTYPE_2_TUTORIAL         },
		{ PlayerResourceSource.UnlockLevel               , "UnlockLevel"              },
		{ PlayerResourceSource.WorldObject               , "WorldObject"              }
	};
	
	/// <summary>
	/// Event names for completed tutorials, keyed by exact runtime type;
	/// on_tutorial_dismiss_listener looks up GetType(), so a subclass of a listed tutorial does not
	/// match and is not tracked.
	/// </summary>
	private static readonly Dictionary<Type, string> TUTORIAL_METRICS = new Dictionary<Type, string>
	{
		{ typeof(TutorialPowerUpExplosiveBarrel)        , "TutorialExplosiveBarrel"  },
		{ typeof(TutorialPowerUpFireball)               , "TutorialFireball"         },
		{ typeof(TutorialPowerUpLightningBall)          , "TutorialLightningBall"    },
		{ typeof(TutorialPowerUpMagnetPaddle)           , "TutorialMagnetPaddle"     },
		{ typeof(TutorialPowerUpMeteorStorm)            , "TutorialMeteorStorm"      },
		
		{ typeof(TutorialLevelTypeDestroyAll)           , "TutorialDestroyAll"       },
		{ typeof(TutorialLevelTypeDestroyBoss)          , "TutorialDestroyBoss"      },
		{ typeof(TutorialLevelTypeDestroyMinions)       , "TutorialDestroyMinions"   },
		{ typeof(TutorialLevelTypeDestroyTargets)       , "TutorialDestroyTargets"   },
		{ typeof(TutorialLevelTypeRescueTargets)        , "TutorialRescueTargets"    },
		
		{ typeof(TutorialWorldObjectAirJet)             , "TutorialAirJet"           },
		{ typeof(TutorialWorldObjectAnisotropic)        , "TutorialAnisotropic"      },
		{ typeof(TutorialWorldObjectElemental)          , "TutorialElemental"        },
		{ typeof(TutorialWorldObjectExplosive)          , "TutorialExplosiveObject"  },
		{ typeof(TutorialWorldObjectLock)               , "TutorialLock"             },
		{ typeof(TutorialWorldObjectSpawnerMushroom)    , "TutorialSpawnerMushroom"  },
		{ typeof(TutorialWorldObjectSpawnerDesert)      , "TutorialSpawnerDesert"    },
		{ typeof(TutorialWorldObjectSwitch)             , "TutorialSwitch"           },
		{ typeof(TutorialWorldObjectTurretDumbfire)     , "TutorialTurretDumbfire"   },
		{ typeof(TutorialWorldObjectTurretHoming)       , "TutorialTurretHoming"     },
		{ typeof(TutorialInputGesture)                  , "TutorialInputGesture"     }
	};
	
	/// <summary>
	/// Names an activation type; on_power_up_activation_complete_listener uses the name as the
	/// event's second category.
	/// </summary>
	private static readonly Dictionary<PowerUpActivationType, string> POWER_UP_ACTIVATION_TYPE = new Dictionary<PowerUpActivationType, string>
	{
		{ PowerUpActivationType.PreLevel				, "PreLevel"				},
		{ PowerUpActivationType.PreLaunch 				, "PreLaunch"				},
		{ PowerUpActivationType.Loot					, "Loot"					}
	};
	
	/// <summary>
	/// Static, so events tracked before any instance has run setup are held here too; records leave
	/// in the order they were added.
	/// </summary>
	private static Queue<MetricEventData> s_event_queue = new Queue<MetricEventData>();
	
	/// <summary>
	/// Set only after Metrics.initialize has run with the advertiser id; until then track_event
	/// queues every record.
	/// </summary>
	private static bool s_metrics_initialized = false;
	/// <summary>
	/// When true, track_event queues even after initialization, and send_queued_events returns
	/// without flushing.
	/// </summary>
	private static bool s_is_queueing_events = false;
	
	/// <summary>
	/// The three m_current_* counters are copied from DynamicDifficultyManager by cache_ddm_values
	/// at level setup, so later level events report the values read at that moment.
	/// </summary>
	private int m_current_assist_points;
	
	private int m_current_level_num_fails;
	
	private int m_current_level_num_launches;
	
	/// <summary>
	/// Show time per UI type name, written by on_ui_base_show and read by on_ui_base_dismiss;
	/// showing the same type again overwrites the earlier time, and a dismiss needs a prior show of
	/// that type to find an entry.
	/// </summary>
	private Dictionary<string, float> m_ui_show_time = new Dictionary<string, float>();

	/// <summary>
	/// Adds standard event metric listeners.
	/// </summary>
	public void setup()
	{
		// Initializes the generic Metric class after we get the Advertiser Id.
		try
		{
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
		}
		catch (Exception)
		{
		}
		
		// Each += adds another delegate, so setup is meant to run once; a second call would make
		// every listener fire twice per event.
		BallManager.on_ball_state_changed_event			+= on_ball_state_changed_listener;
		GameNotificationManager.on_game_notification_processed_event
														+= on_game_notification_processed_listener;
		GCFacebookManager.on_app_request_completed_event
														+= on_app_request_completed_listener;
		GCVideoAds.on_video_completed_event				+= on_video_completed_listener;
		HUDTop.on_add_currency_premium_click_event		+= on_add_currency_premium_click_listener;
		LevelManager.on_level_setup_complete_event		+= on_level_setup_complete_listener;
		LevelManager.on_level_quiting_event				+= on_level_quiting_listener;
		LevelManager.on_level_progression_event         += on_level_progression_listener;
		PopupBase.on_popup_show_event					+= on_popup_show_listener;
		PopupBase.on_popup_dismiss_event				+= on_popup_dismiss_listener;
		PopupRateUs.on_rate_us_clicked_event			+= on_rate_us_clicked_listener;
		PopupSettings.on_feedback_click_event			+= on_feedback_click_listener;
		PowerUpBase.on_power_up_activation_complete_event
														+= on_power_up_activation_complete_listener;
		ProductBase.on_purchased_event					+= on_product_purchased_listener;
		SocialManager.on_highest_app_user_friend_count_changed_event
														+= on_highest_app_user_friend_count_changed_listener;
		SocialManager.on_post_to_feed_event				+= on_post_to_feed_listener;
		TutorialBase.on_tutorial_dismiss_event			+= on_tutorial_dismiss_listener;
		
		// Seeds the progression index attached to every event; on_level_progression_listener
		// replaces it whenever the index changes.
		Metrics.add_global_event_data(DATA_KEY_PROGRESSION_INDEX,
									  LevelManager.Instance.CurrentProgressionIndex.ToString());
	}

	/// <summary>
	/// Tracks an event and sends it to the configured analytics provider,
	/// or queues it until the provider is initialized.
	/// </summary>
	public static void track_event(MetricEventData data)
	{
		// Both conditions must hold to send directly; any other state adds the record to the
		// static queue for send_queued_events.
		if (s_metrics_initialized && !s_is_queueing_events)
		{
			Metrics.track_event(data);
		}
		else
		{
			s_event_queue.Enqueue(data);
		}
	}

	/// <summary>
	/// Attempts to store the level fails, launches, and assist points
	/// </summary>
	private void cache_ddm_values()
	{
		// Read once when a level finishes setup; record_level_values copies these cached values
		// rather than reading the manager again.
		m_current_assist_points = DynamicDifficultyManager.Instance.CurrentLevelAssistPoints;
		m_current_level_num_fails = DynamicDifficultyManager.Instance.CurrentLevelNumFails;
		m_current_level_num_launches = DynamicDifficultyManager.Instance.CurrentLevelNumLaunches;
	}
	
	/// <summary>
	/// Attempts to record common values related to a level event.
	/// Existing values in <paramref name="data"/> will be overriden or ignored.
	/// </summary>
	/// <param name="include_ddm_values">Flag indicating if the values from DDM should be appended</param>
	private void record_level_values(Dictionary<string, string> data, bool include_ddm_values)
	{
		// Both keys are always written, so any earlier Level or Completed value in the dictionary
		// is replaced; the completion count comes from Statistics for the current level
		// definition.
		data[DATA_KEY_LEVEL] = LevelManager.Instance.CurrentLevelDefinition.ObjectName;
		data[DATA_KEY_COMPLETED] = Statistics.get_times_completed(LevelManager.Instance.CurrentLevelDefinition).ToString();
		
		// Callers pass true only when the played level is the player's current progression level,
		// so replays of earlier levels omit Fails, Launches and AssistPoints.
		if (include_ddm_values)
		{
			data[DATA_KEY_FAILS] = m_current_level_num_fails.ToString();
			data[DATA_KEY_LAUNCHES] = m_current_level_num_launches.ToString();
			data[DATA_KEY_ASSIST_POINTS] = m_current_assist_points.ToString();
		}

	}
	
	/// <summary>
	/// Attempts to record common loot types collected during a level.
	/// Existing values in <paramref name="data"/> will be overriden or ignored.
	/// </summary>
	private void record_collected_loot(Dictionary<string, string> data)
	{
		// Uses resource names as keys, so a level with 3 premium currency pickups adds the field
		// CurrencyPremium with the value "3"; only these four loot types are recorded.
		data[PLAYER_RESOURCE_NAME[PlayerResourceType.CurrencyPremium]]
			= Statistics.get_num_loot_acquired_current_level(PlayerResourceType.CurrencyPremium).ToString();

		data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpMagicMissile]]
			= Statistics.get_num_loot_acquired_current_level(PlayerResourceType.PowerUpMagicMissile).ToString();
		
		data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpMultiBall]]
			= Statistics.get_num_loot_acquired_current_level(PlayerResourceType.PowerUpMultiBall).ToString();
		
		data[PLAYER_RESOURCE_NAME[PlayerResourceType.PowerUpSlowField]]
			= Statistics.get_num_loot_acquired_current_level(PlayerResourceType.PowerUpSlowField).ToString();
	}
	
	/// <summary>
	/// Builds the log text of the event in the debug environment.
	/// </summary>
	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	private void log(MetricEventData data)
	{
		// Builds Primary/Secondary/Tertiary/EventName by prepending in reverse order, so a record
		// with primary UI, secondary Navigation and name ShowUI reads "UI/Navigation/ShowUI".
		string log = data.EventName;
		
		// int.MaxValue marks a record without a value, so ": value" is appended only for other
		// values, giving for example "ShowUI: 5".
		if (data.Value != int.MaxValue)
		{
			log += ": " + data.Value;
		}
		
		if ( !string.IsNullOrEmpty(data.TertiaryType) )
		{
			log = data.TertiaryType + "/" + log;
		}
		
		if ( !string.IsNullOrEmpty(data.SecondaryType) )
		{
			log = data.SecondaryType + "/" + log;
		}
		
		if ( !string.IsNullOrEmpty(data.PrimaryType) )
		{
			log = data.PrimaryType + "/" + log;
		}
		
		log = "GameMetics: New Event - " + log;
		
		// Each field is appended as " {key: value} " inside brackets, in the dictionary's
		// enumeration order.
		if (data.AdditionalData != null && data.AdditionalData.Count > 0)
		{
			log += " [ ";
			
			foreach (KeyValuePair<string, string> pair in data.AdditionalData)
			{
				log += " {" + pair.Key + ": " + pair.Value + "} ";
			}
			
			log += " ]";
		}
		
		// Editor output is wrapped in a rich-text color tag; device builds keep plain text.
		if (Application.isEditor)
		{
			log = "<color=olive>" + log + "</color>";
		}

		System.GC.Collect();
	}
	
	/// <summary>
	/// Logs balls lost
	/// </summary>
	private void on_ball_state_changed_listener(BallState state)
	{
		// Don't track ball loss outside of a level or while the level celebration is playing.
		if (LevelManager.Instance.CurrentLevel == null || LevelCelebration.IsPlaying)
		{
			// Ball loss is counted only inside a level and outside the celebration.
			return;
		}
		
		// Log on ball returned as parallel balls will mask a true ball lost via returned listener.
		if (state != BallState.PendingLaunch && state != BallState.LaunchError)
		{
			return;
		}
		
		// A ball counts as lost only when fewer balls remain than the level started with: with 5
		// starting balls, 4 remaining is tracked and 5 returns early.
		int numBalls = PlayerResourceManager.Instance.get_amount(PlayerResourceType.LevelBalls);
		
		if (numBalls >= LevelManager.Instance.CurrentLevel.StartingBalls)
		{
			return;
		}
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		// The event carries the paddle bounce count from BallManager at the moment the ball was
		// returned.
		data[DATA_KEY_BOUNCES] = BallManager.Instance.PaddleBounces.ToString();
		
		track_event(new MetricEventData("BallLost", SUBTYPE_1_GAMEPLAY, data));
	}

	/// <summary>
	/// Tracks when a popup is shown
	/// </summary>
	private void on_popup_show_listener(PopupBase popup)
	{
		// ShowUI is tracked for every popup before a failed-level popup also produces LevelFailed,
		// so both records are queued in that order.
		on_ui_base_show(popup);
		
		if (popup is PopupLevelFailed)
		{
			on_level_failed();
		}
	}
	
	/// <summary>
	/// Tracks when a popup is dismissed
	/// </summary>
	private void on_popup_dismiss_listener(PopupBase popup)
	{
		on_ui_base_dismiss(popup);
	}
	
	/// <summary>
	/// Tracks when a ui element is shown
	/// </summary>
	private void on_ui_base_show(UIBase ui_base)
	{
		// The full type name identifies the UI in the Name field, the show-time map and the AB
		// test state, so two instances of one type share a single entry.
		string ui_class_name = ui_base.GetType().ToString();
		m_ui_show_time[ui_base.GetType().ToString()] = Time.time;
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = ui_class_name;
		// Outside a level the Level field is an empty string rather than being omitted.
		data[DATA_KEY_LEVEL] = LevelManager.Instance.CurrentLevel == null
							 ? string.Empty : LevelManager.Instance.CurrentLevelDefinition.ObjectName;
		// The premium currency balance is reported under the Gems key at the moment of showing.
		data[DATA_KEY_GEMS] = PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium).ToString();
		
		track_event(new MetricEventData("ShowUI", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, data));
		ABTestManager.advance_to_state(ui_class_name);
	}
	
	/// <summary>
	/// Tracks when a ui is dismissed
	/// </summary>
	private void on_ui_base_dismiss(UIBase ui_base)
	{
		string ui_class_name = ui_base.GetType().ToString();
		// Seconds on screen, truncated by the int cast: shown at 10.0 and dismissed at 13.7 gives
		// "3"; this lookup finds no entry if the type was never shown.
		int time = (int)(Time.time - m_ui_show_time[ui_class_name]);
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_NAME] = ui_class_name;
		data[DATA_KEY_LEVEL] = LevelManager.Instance.CurrentLevel == null ?
			string.Empty : LevelManager.Instance.CurrentLevelDefinition.ObjectName;
		data[DATA_KEY_TIME] = time.ToString();
		
		track_event(new MetricEventData("DismissUI", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, data));
		ABTestManager.advance_to_state(null);
	}
	
	/// <summary>
	/// Tracks the fail state
	/// </summary>
	private void on_level_failed()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Bounces here come from Paddle, unlike BallLost, which reads BallManager.
		data[DATA_KEY_BOUNCES] = Paddle.Instance.BallBounces.ToString();
		
		// record as ddm values
		record_level_values( data, LevelManager.Instance.IsPlayingCurrentLevel );
		record_collected_loot(data);
		
		track_event(new MetricEventData("LevelFailed", SUBTYPE_1_PROGRESSION, data));
		ABTestManager.advance_to_state(null);
	}
	
	/// <summary>
	/// Tracks the game start state
	/// </summary>
	private void on_level_setup_complete_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// DDM values are left out here because they are only cached after this event, on the last
		// line of this method.
		record_level_values(data, false);
		
		track_event(new MetricEventData("LevelStarted", SUBTYPE_1_PROGRESSION, data));
		ABTestManager.advance_to_state(STATE_LEVEL);
		
		// Caching after LevelStarted means LevelFailed, LevelCompleted and LevelQuit report the
		// counters as they stood at level setup.
		cache_ddm_values();
	}
	
	/// <summary>
	/// Tracks level completion and
	/// manual exit from a level
	/// </summary>
	private void on_level_quiting_listener(LevelQuitSource source)
	{
		// Only LevelComplete and Manual quit sources produce events; every source still clears the
		// AB test state at the end.
		if (source == LevelQuitSource.LevelComplete)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data[DATA_KEY_BALLS_LOST] = BallManager.Instance.LostBallCount.ToString();
			data[DATA_KEY_BOUNCES] = Paddle.Instance.BallBounces.ToString();
			
			// this level was the level that was played this session.
			record_level_values(data,
								LevelManager.Instance.CurrentLevelDefinition.Index
								== LevelManager.Instance.CurrentProgressionIndex - 1);
			record_collected_loot(data);
			
			track_event(new MetricEventData("LevelCompleted", SUBTYPE_1_PROGRESSION, data));
		}
		
		if (source == LevelQuitSource.Manual)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			
			// A manual quit records no bounces or lost balls, only the level fields and loot
			// counts.
			record_level_values( data, LevelManager.Instance.IsPlayingCurrentLevel);
			record_collected_loot(data);
			
			track_event(new MetricEventData("LevelQuit", SUBTYPE_1_PROGRESSION, data));
		}
		
		ABTestManager.advance_to_state(null);
	}
	
	/// <summary>
	/// Tracks level progressions
	/// </summary>
	private void on_level_progression_listener( int current_index, int delta )
	{
		// Replaces the global field with the new index; the delta argument is not part of the
		// record.
		Metrics.add_global_event_data( DATA_KEY_PROGRESSION_INDEX, current_index.ToString() );
	}

	/// <summary>
	/// Tracks Add Currency Premium button press from the HUDTop
	/// </summary>
	private void on_add_currency_premium_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Amount is the premium balance when the button was pressed, not an amount added.
		data[DATA_KEY_AMOUNT] = PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium).ToString();
		
		track_event(new MetricEventData("GemPlusButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, data));
	}
	
	/// <summary>
	/// Tracks Add Lives button press from the HUDTop
	/// </summary>
	private void on_add_lives_click_listener()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Reports both the current lives and premium currency balances.
		data[DATA_KEY_AMOUNT] = PlayerResourceManager.Instance.get_amount(PlayerResourceType.Lives).ToString();
		data[DATA_KEY_GEMS] = PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium).ToString();
		
		track_event(new MetricEventData("LivesPlusButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, data));
	}
	
	/// <summary>
	/// Tracks Power Up Activation listener
	/// </summary>
	private void on_power_up_activation_complete_listener(PowerUpBase power_up)
	{
		// Loot activations are skipped before either map lookup; an unmapped resource or
		// activation type also ends the method without tracking.
		if (power_up.PowerUpActivationType == PowerUpActivationType.Loot)
		{
			return;
		}
		
		string power_up_type = null;
		if (!PLAYER_RESOURCE_NAME.TryGetValue(power_up.PlayerResourceType, out power_up_type))
		{
			return;
		}
		
		string activation_source = null;
		if (!POWER_UP_ACTIVATION_TYPE.TryGetValue(power_up.PowerUpActivationType, out activation_source))
		{
			return;
		}
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		data[DATA_KEY_TYPE] = power_up_type;
		data[DATA_KEY_LEVEL] = LevelManager.Instance.CurrentLevelDefinition.ObjectName;
		
		// The activation name becomes the second category, for example UI then PreLaunch.
		track_event(new MetricEventData("PowerUpActivated", SUBTYPE_1_UI, activation_source, data));
	}
	
	/// <summary>
	/// Prebuilt Product Purchase Event Triggers
	/// </summary>
	private void on_product_purchased_listener(ProductBase product)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();

		// A product of this type is reported as a resource purchase; the IAP check below is
		// separate, so data is shared between both blocks.
		ProductStandardPlayerResource productSpr = product as ProductStandardPlayerResource;
		if (productSpr != null)
		{
			string resourceType = null;
			if (!PLAYER_RESOURCE_NAME.TryGetValue(productSpr.Amount.PlayerResourceType, out resourceType))
			{
				return;
			}
			
			// The package is named from the variant's numeric value, so variant value 2 gives
			// "Tier2".
			data[DATA_KEY_PACKAGE] = "Tier" + (int)productSpr.ProductVariant;
			// Sum of the current balance of the price's resource and the price's ChangeAmount: a
			// balance of 30 with a ChangeAmount of 20 gives "50".
			data[DATA_KEY_AMOUNT]
				= (PlayerResourceManager.Instance.get_amount(productSpr.Price.PlayerResourceType)
					+ productSpr.Price.ChangeAmount).ToString();
				
			data[DATA_KEY_PLAYER_RESOURCE] = resourceType;
			data[DATA_KEY_LEVEL] = LevelManager.Instance.CurrentLevel == null ? string.Empty
								 : LevelManager.Instance.CurrentLevelDefinition.ObjectName;
			
			track_event(new MetricEventData("Purchase", SUBTYPE_1_RESOURCES, data));
		}
		
		ProductIAPCurrencyPremium productIap = product as ProductIAPCurrencyPremium;
		if (productIap != null)
		{
			// Relies on enum order: PackOne and every variant declared after it count as
			// starter packs.
			if (productIap.ProductVariant >= ProductIAPCurrencyPremium.Variant.PackOne)
			{
				// Current premium balance minus the pack amount: 150 gems with a pack of 100 gives
				// "50".
				data[DATA_KEY_AMOUNT] =
					(PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium)
					 - productIap.Amount).ToString();
				
				track_event(new MetricEventData("PurchaseStarterPack", SUBTYPE_1_MONETIZATION, data));
			}
			else
			{
				// bool.ToString writes "True" or "False"; the package name uses the variant's
				// numeric value, so value 1 gives "Variant1".
				data[DATA_KEY_SALE] = productIap.IsOnSale.ToString();
				data[DATA_KEY_PACKAGE] = "Variant" + (int)productIap.ProductVariant;
				data[DATA_KEY_AMOUNT]
					= (PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium)
						- productIap.Amount).ToString();
				
				track_event(new MetricEventData("PurchaseGems", SUBTYPE_1_MONETIZATION, data));
			}
		}
	}
	
	/// <summary>
	/// Prebuilt Tutorial Completed Event Triggers
	/// </summary>
	private void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		string event_name = null;
		if (!TUTORIAL_METRICS.TryGetValue(tutorial.GetType(), out event_name))
		{
			return;
		}
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Total play time rounded up to whole seconds, so 12.2 seconds gives "13".
		data[DATA_KEY_TIME] = Mathf.CeilToInt(Main.PlayTimeSeconds).ToString();
		
		track_event(new MetricEventData(event_name, SUBTYPE_1_FUNNELS, SUBTYPE_2_TUTORIAL, data));
	}

	/// <summary>
	/// Prebuilt Contact Us Event Trigger
	/// </summary>
	private void on_feedback_click_listener()
	{
		track_event(new MetricEventData("ContactUs", SUBTYPE_1_FEEDBACK));
	}
	
	/// <summary>
	/// Prebuilt Rate Game Event Trigger
	/// </summary>
	private void on_rate_us_clicked_listener()
	{
		track_event(new MetricEventData("RateGame", SUBTYPE_1_FEEDBACK));
	}
	
	/// <summary>
	/// Logs notifications shown
	/// </summary>
	private void on_game_notification_processed_listener(GameNotificationBase notif)
	{
		// Defaults are kept for a notification with no positive reward: Resource "Null" and Amount
		// "1".
		string resource_type = "Null";
		string resource_amount = "1";
		
		if (notif.PlayerResource.ChangeAmount > 0)
		{
			resource_amount = notif.PlayerResource.ChangeAmount.ToString();
			// A positive reward of a type missing from PLAYER_RESOURCE_NAME ends the method
			// without tracking.
			if (!PLAYER_RESOURCE_NAME.TryGetValue(notif.PlayerResource.PlayerResourceType, out resource_type))
			{
				return;
			}
		}
		
		Dictionary<string, string> data = new Dictionary<string, string>();
		// The notification type's enum name becomes the Name field, and the event uses the literal
		// categories Local and Notifications.
		data[DATA_KEY_NAME] = notif.NotificationType.ToString();
		data[DATA_KEY_PLAYER_RESOURCE] = resource_type;
		data[DATA_KEY_AMOUNT] = resource_amount;
		
		track_event(new MetricEventData("Local", "Notifications", data));
	}
	
	/// <summary>
	/// Logs when user watches a video and receives a reward
	/// </summary>
	private void on_video_completed_listener(int points)
	{
		// Only a completion with no pending web redirect source is tracked, and the Amount reports
		// the configured AB reward value.
		if (GameHelper.LastWebRedirectSource == WebRedirectSource.Undefined)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data[DATA_KEY_AMOUNT] = ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value.ToString();
			track_event(new MetricEventData("VideoAdCompleted", SUBTYPE_1_MONETIZATION, data));
		}
	}

	/// <summary>
	/// Logs when request completes
	/// </summary>
	private void on_app_request_completed_listener(List<string> friends, string id)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Amount is the number of friends in the completed request.
		data[DATA_KEY_AMOUNT] = friends.Count.ToString();
		
		track_event(new MetricEventData("InvitesSent", SUBTYPE_1_FACEBOOK, data));
	}

	/// <summary>
	/// Logs when user achieves a friend count milestone 
	/// </summary>
	private void on_highest_app_user_friend_count_changed_listener(int delta)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Amount is the change in the highest friend count as passed by SocialManager.
		data[DATA_KEY_AMOUNT] = delta.ToString();
		
		track_event(new MetricEventData("FriendsAdded", SUBTYPE_1_FACEBOOK, data));
	}
	
	/// <summary>
	/// Logs when user posts to feed 
	/// </summary>
	private void on_post_to_feed_listener(FeedPostType type)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// The post type's enum name identifies what was shared.
		data[DATA_KEY_NAME] = type.ToString();
		
		track_event(new MetricEventData("Share", SUBTYPE_1_FACEBOOK, data));
	}

	/// <summary>
	/// Callback for when a valid advertiser id becomes available.
	/// </summary>
	/// <param name="id">advertiser ID device identifier</param>
	private void on_advertiser_id_obtained_listener(string id)
	{
		// Initialization must come before the flag is set and the queue is flushed, so queued
		// records reach an initialized Metrics.
		Metrics.initialize(id, true);
		s_metrics_initialized = true;
		send_queued_events();
	}
	
	/// <summary>
	/// Sends all the MetricEventData objects in s_event_queue
	/// </summary>
	private void send_queued_events()
	{
		// Does nothing before initialization or while queueing is on, so records stay in the queue
		// until a later call.
		if (!s_metrics_initialized || s_is_queueing_events)
		{
			return;
		}
		
		while (s_event_queue.Count > 0)
		{
			// Each dequeued record goes back through track_event, which sends it directly now that
			// the flag is set; records keep their original order.
			track_event(s_event_queue.Dequeue());
		}
	}
	
	/// <summary>
	/// MonoBehaviour Method
	/// </summary>
	private void Awake()
	{
		Instance = this;

		// Check to make sure we have key->value pairs for each change source.
		if ((System.Enum.GetValues(typeof(PlayerResourceSource)).Length - 1) != PLAYER_RESOURCE_CHANGE_SOURCE.Count)
		{
		}
	}
}
