using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tutorial overlay. It holds the world paused while it shows and closes on its dismiss button
/// or back. Subclasses register, in a static register(), the first encounter that shows them:
/// a power-up's activation, or a level being set up (its type or its world objects).
/// </summary>
public abstract class TutorialBase : UIBase
{
	#region Events
	public static event Action<TutorialBase> on_tutorial_dismiss_event;
	#endregion

	#region Attributes
	/// <summary>
	/// Keyed by tutorial type, so registering again replaces the trigger.
	/// </summary>
	static Dictionary<Type, Action<PowerUpBase>> s_power_up_triggers = new Dictionary<Type, Action<PowerUpBase>>();
	static Dictionary<Type, Action> s_level_triggers = new Dictionary<Type, Action>();
	#endregion

	#region Public Methods
	public void on_dismiss_click()
	{
		dismiss();
	}
	/// <summary>
	/// Runs every registered power-up trigger (TutorialManager calls it on an activation).
	/// </summary>
	public static void check_power_up_triggers(PowerUpBase power_up)
	{
		foreach (Action<PowerUpBase> trigger in new List<Action<PowerUpBase>>(s_power_up_triggers.Values))
			trigger(power_up);
	}
	/// <summary>
	/// Runs every registered level trigger (TutorialManager calls it once a level is set up).
	/// </summary>
	public static void check_level_triggers()
	{
		foreach (Action trigger in new List<Action>(s_level_triggers.Values))
			trigger();
	}
	#endregion

	#region Protected Methods
	protected static void register_power_up<T>(PlayerResourceType power_up_type) where T : TutorialBase
	{
		s_power_up_triggers[typeof(T)] = power_up =>
		{
			if (power_up.PlayerResourceType == power_up_type)
				MonoBehaviourSingleton<TutorialManager>.Instance.show<T>();
		};
	}
	protected static void register_level_type<T>(LevelType level_type) where T : TutorialBase
	{
		register_level<T>(() => MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType == level_type);
	}
	/// <summary>
	/// Shows T when the level holds a world object of the type that matches (null: any).
	/// </summary>
	protected static void register_world_object<T>(WorldObjectType world_object_type, Predicate<WorldObjectBase> match = null) where T : TutorialBase
	{
		register_level<T>(() => MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(world_object_type).Exists(x => x != null && (match == null || match(x))));
	}
	protected static void register_level<T>(Func<bool> condition) where T : TutorialBase
	{
		s_level_triggers[typeof(T)] = () =>
		{
			if (!MonoBehaviourSingleton<TutorialManager>.Instance.was_shown<T>() && condition())
				MonoBehaviourSingleton<TutorialManager>.Instance.show<T>();
		};
	}
	protected static bool is_in_kingdom(KingdomType kingdom_type)
	{
		return MonoBehaviourSingleton<KingdomManager>.Instance.get_kingdom_type(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Index) == kingdom_type;
	}
	protected static bool fires(WorldObjectBase world_object, ProjectileDirection direction)
	{
		ProjectileLauncherData launcher = world_object.GetComponentInChildren<ProjectileLauncherData>();
		return launcher != null && launcher.ProjectileDirection == direction;
	}
	#endregion

	#region UIBase
	protected override void on_show_start()
	{
		base.on_show_start();
		Main.pause_world(this);
	}
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		Main.unpause_world(this);
	}
	protected override void on_dismiss_complete()
	{
		base.on_dismiss_complete();
		if (on_tutorial_dismiss_event != null)
			on_tutorial_dismiss_event(this);
	}
	/// <summary>
	/// A tutorial stays up until it is dismissed.
	/// </summary>
	protected override bool verify_tombstone_request(MonoBehaviour requester)
	{
		return false;
	}
	#endregion
}
