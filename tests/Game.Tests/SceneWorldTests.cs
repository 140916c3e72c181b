using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Enemies, projectiles and the boss, loot and the level editor, played on the host's scene.
[Collection("Engine")]
public class SceneWorldTests
{
	const float STEP = 1f / 60f;

	#region Helpers
	static void start_host()
	{
		HostScene.start(Path.Combine(Path.GetTempPath(), "scene-world-" + Guid.NewGuid().ToString("N")));
		// The save's load closes every popup shown before it.
		EngineHost.Run(0.1f, STEP);
	}

	/// <summary>The host's first level whose saved objects hold one of this type.</summary>
	static LevelDefinition level_with(WorldObjectType type)
	{
		foreach (LevelDefinition definition in (List<LevelDefinition>)HostScene.get(MonoBehaviourSingleton<LevelManager>.Instance, "m_level_definitions"))
		{
			GameObject prefab = Resources.Load(ResourceRecords.Instance.get_path(definition.ResourceID)) as GameObject;
			LevelBase level = prefab != null ? prefab.GetComponent<LevelBase>() : null;
			if (level != null && level.WorldObjects.Exists(x => x.WorldObjectType == type))
				return definition;
		}
		return null;
	}

	/// <summary>Plays the level from its ready popup, closes what shows on top and launches the ball.</summary>
	static void play(LevelDefinition definition)
	{
		MonoBehaviourSingleton<LevelManager>.Instance.prep_level(definition);
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelReady>().show();
		EngineHost.Step(STEP);
		Assert.True(Program.click("on_play_click"));
		EngineHost.Run(1f, STEP);
		Assert.NotNull(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel);
		for (int i = 0; i < 10 && HostScene.showing_ui().Exists(x => x is PopupBase || x is TutorialBase); i++)
		{
			HostScene.showing_ui().FindAll(x => x is PopupBase || x is TutorialBase).ForEach(x => x.dismiss());
			EngineHost.Run(0.5f, STEP);
		}
		launch();
	}

	static void launch()
	{
		Program.run_command("touch 320 800");
		Program.run_command("drag 330 800");
		Program.run_command("release");
		Assert.Equal(BallState.InPlay, MonoBehaviourSingleton<BallManager>.Instance.BallState);
	}

	static StatusEffectController paddle_status()
	{
		return (StatusEffectController)HostScene.get(MonoBehaviourSingleton<Paddle>.Instance, "m_status_effects");
	}

	/// <summary>Steps until the condition holds, relaunching a lost ball; false when time runs out.</summary>
	static bool run_until(Func<bool> condition, float seconds, bool relaunch = true)
	{
		for (float t = 0f; t < seconds; t += STEP)
		{
			if (condition())
				return true;
			if (relaunch && MonoBehaviourSingleton<BallManager>.Instance.BallState == BallState.PendingLaunch)
				launch();
			EngineHost.Step(STEP);
		}
		return condition();
	}

	static List<WorldObjectBase> world_objects(WorldObjectType type)
	{
		return MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(type);
	}

	/// <summary>A ball's hit from below at the object's centre.</summary>
	static void hit(WorldObjectBase world_object, int amount)
	{
		world_object.apply_damage(new DamageEventData { Amount = amount, Direction = Vector3.up, Normal = -Vector2.up, ContactPoint = world_object.Center });
	}

	/// <summary>A world object from the host's prefab for that ResourceID, set on the grid.</summary>
	static T place<T>(int resource_id, int column, int row, Vitality? vitality = null) where T : WorldObjectBase
	{
		GameObject prefab = (GameObject)Resources.Load(ResourceRecords.Instance.get_path(new ResourceID(resource_id)));
		T world_object = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<T>();
		if (vitality.HasValue)
			HostScene.set(world_object, "m_vitality", vitality.Value);
		world_object.spawn(LevelCells.get_cell(column, row));
		return world_object;
	}

	/// <summary>The level editor opened from the host over one of its levels, with that level's kingdom art.</summary>
	static LevelEditorCanvas level_editor(int level)
	{
		start_host();
		// Outside Unity's editor the canvas switches itself off.
		Assert.False(new GameObject("LevelEditorCanvas").AddComponent<LevelEditorCanvas>().gameObject.activeSelf);
		Program.run_command("editor " + level);
		return UnityEngine.Object.FindObjectOfType<LevelEditorCanvas>();
	}

	/// <summary>The pointer over a cell, read again by the canvas; the gizmos' colour as the host shows it.</summary>
	static string point_at(int column, int row)
	{
		Vector3 pointer = Camera.main.WorldToScreenPoint(LevelCells.get_cell(column, row).Position);
		Program.run_command("touch " + (int)pointer.x + " " + (int)pointer.y);
		Program.run_command("click clear_actives");
		string shown = HostScene.describe();
		Program.run_command("release");
		return shown.Substring(shown.IndexOf("LevelEditorCanvas"));
	}
	#endregion

	[Fact]
	public void a_turret_fires_at_the_paddle_and_its_stun_applies_then_expires()
	{
		start_host();
		List<ProjectileBase> fired = new List<ProjectileBase>();
		Action<ProjectileBase> listener = x => fired.Add(x);
		ProjectileManager.on_projectile_spawned_event += listener;
		try
		{
			play(level_with(WorldObjectType.Enemy));
			WorldObjectBase turret = world_objects(WorldObjectType.Enemy)[0];

			Assert.True(run_until(() => fired.Count > 0, 5f));
			Assert.Equal(ProjectileType.Turret_00, fired[0].ProjectileType);
			Assert.True(fired[0].Velocity.y < 0f);
			Assert.Equal(Mathf.Sign(MonoBehaviourSingleton<Paddle>.Instance.transform.position.x - turret.Center.x), Mathf.Sign(fired[0].Velocity.x));

			// Balls shoot some shots down; one gets through.
			Assert.True(run_until(() => paddle_status().is_active(StatusEffectType.Stun), 20f));
			Assert.True(run_until(() => !paddle_status().is_active(StatusEffectType.Stun), 2f));

			// Shots aimed at where the paddle stood leave no target marker behind.
			ProjectileLauncherData launcher = turret.GetComponent<ProjectileLauncherData>();
			HostScene.set(launcher, "m_projectile_target_type", ProjectileTargetType.PlayerPositionAtLaunch);
			ProjectileManager projectiles = MonoBehaviourSingleton<ProjectileManager>.Instance;
			for (int i = 0; i < 3; i++)
				Assert.NotNull(projectiles.spawn(launcher, turret.Center, SpawnSource.Normal));
			Assert.Empty((List<GameObject>)HostScene.get(projectiles, "m_active_targets"));
		}
		finally
		{
			ProjectileManager.on_projectile_spawned_event -= listener;
		}
	}

	[Fact]
	public void a_ball_shoots_down_a_projectile()
	{
		start_host();
		play(level_with(WorldObjectType.Enemy));
		Ball ball = UnityEngine.Object.FindObjectOfType<Ball>();
		ProjectileBase projectile = MonoBehaviourSingleton<ProjectileManager>.Instance.spawn(ProjectileType.Turret_00, new ProjectileSpawnPayload { Origin = ball.Position + new Vector3(0f, 1.5f), Direction = -Vector2.up, Speed = 1f, Rotation = Quaternion.identity });
		DamageEventData shot = null;
		Action<DamageEventData> listener = x => shot = x;
		ProjectileBase.on_projectile_apply_damage_event += listener;
		try
		{
			Assert.True(run_until(() => !projectile.gameObject.activeSelf, 2f));
			Assert.Same(projectile, shot.Victim);
			Assert.Same(ball, shot.Culprit);
			// Destroyed, it listens to the level no more.
			Assert.True(HostSteps.listens(typeof(LevelBase), "on_all_objectives_complete_event", projectile));
			UnityEngine.Object.DestroyImmediate(projectile.gameObject);
			Assert.False(HostSteps.listens(typeof(LevelBase), "on_all_objectives_complete_event", projectile));
		}
		finally
		{
			ProjectileBase.on_projectile_apply_damage_event -= listener;
		}
	}

	[Fact]
	public void the_slime_boss_throws_minions_splits_in_two_and_is_beaten()
	{
		start_host();
		bool won = false;
		Action<ObjectiveBase> listener = x => won = true;
		LevelBase.on_all_objectives_complete_event += listener;
		try
		{
			play(level_with(WorldObjectType.BossSlime));
			LevelBase level = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel;
			WorldObjectBase boss = world_objects(WorldObjectType.BossSlime)[0];
			Vector3 boss_position = boss.Position;
			Assert.Equal(5, boss.CurrentHP);
			Assert.Contains("boss pips lit 5", HostScene.describe());

			// A hit throws a minion from the contact point to a free cell below; the HUD's boss pips follow the HP.
			hit(boss, 1);
			EngineHost.Step(STEP);
			Assert.Contains("boss pips lit 4", HostScene.describe());
			WorldObjectBase minion = world_objects(WorldObjectType.Enemy)[0];
			Assert.True(minion.IsTraveling);
			Assert.True(run_until(() => !minion.IsTraveling, 2f));
			Assert.True(minion.Position.y < boss_position.y);
			// The objectives follow the boss alone: a minion's landing or fall counts for nothing.
			hit(minion, 1);
			EngineHost.Step(STEP);
			Assert.Equal(0f, level.ObjectivesProgress);

			// At the split threshold the split state runs first; when it ends two copies share the HP left.
			hit(boss, boss.CurrentHP - 2);
			EngineHost.Step(STEP);
			Assert.Empty(world_objects(WorldObjectType.BossSlimeDoppelganger));
			Assert.True(run_until(() => world_objects(WorldObjectType.BossSlimeDoppelganger).Count == 2, 2f));
			Assert.Empty(world_objects(WorldObjectType.BossSlime));
			Assert.Equal(0.5f, level.ObjectivesProgress);
			List<WorldObjectBase> copies = world_objects(WorldObjectType.BossSlimeDoppelganger);
			Assert.True(run_until(() => !copies[0].IsTraveling && !copies[1].IsTraveling, 2f));
			Assert.True(copies[0].Position.x < boss_position.x != copies[1].Position.x < boss_position.x);
			Assert.True(copies[0].CurrentHP > 0 && copies[0].CurrentHP <= 2);

			// Damage to one copy is damage to both; the killing blow takes both down.
			WorldObjectEnemy turret = place<WorldObjectEnemy>(406, 0, 16, Vitality.Three);
			hit(copies[0], copies[0].CurrentHP - 1);
			Assert.Equal(1, copies[1].CurrentHP);
			hit(copies[1], 1);
			Assert.Empty(world_objects(WorldObjectType.BossSlimeDoppelganger));
			EngineHost.Step(STEP);
			Assert.True(won);
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<FlyoffScreenLevelScore02>());

			// Won: the enemies left fire no more.
			EngineHost.Run(5f, STEP);
			Assert.True(turret.CurrentHP > 0);
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<ProjectileBase>());
		}
		finally
		{
			LevelBase.on_all_objectives_complete_event -= listener;
		}
	}

	[Fact]
	public void a_boss_whose_level_holds_no_copy_splits_into_none()
	{
		start_host();
		play(level_with(WorldObjectType.BossSlime));
		WorldObjectBase boss = world_objects(WorldObjectType.BossSlime)[0];
		HostScene.set(boss, "m_doppelganger_spawnable_data", null);
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			hit(boss, boss.CurrentHP - 2);
			Assert.True(run_until(() => world_objects(WorldObjectType.BossSlime).Count == 0, 3f));
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.DoesNotContain("Exception", printed.ToString());
		Assert.Empty(world_objects(WorldObjectType.BossSlimeDoppelganger));
	}

	[Fact]
	public void a_destroyed_turret_drops_its_rolled_loot_and_the_paddle_collects_it()
	{
		start_host();
		play(level_with(WorldObjectType.Enemy));
		WorldObjectBase turret = world_objects(WorldObjectType.Enemy)[0];
		LootTableEntryData loot_data = turret.GetComponent<LootTableEntryData>();
		Assert.NotNull(loot_data.PendingLootEntry);
		Assert.True(loot_data.improve_pending_loot(PlayerResourceType.CurrencyPremium));
		LootTable.Entry entry = loot_data.PendingLootEntry;
		PlayerResourceChangeData reward = entry.PlayerResources[0];
		Assert.Equal(PlayerResourceType.CurrencyPremium, reward.PlayerResourceType);
		PlayerResourceManager resources = MonoBehaviourSingleton<PlayerResourceManager>.Instance;
		int before = resources.get_amount(reward.PlayerResourceType);
		LootEventData acquired = null;
		Action<LootEventData> listener = x => acquired = x;
		List<FlyoffBase> flyoffs = new List<FlyoffBase>();
		Action<FlyoffBase> flyoff_listener = x => flyoffs.Add(x);
		LootBase.on_loot_acquired_event += listener;
		FlyoffBase.on_dismiss_event += flyoff_listener;
		try
		{
			turret.doom(DamageType.Impact);
			Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<FlyoffScreenLevelScore01>());
			Assert.True(run_until(() => acquired != null, 6f, false));
			Assert.Same(entry.PlayerResources, acquired.PlayerResources);
			Assert.Equal(before + reward.ChangeAmount, resources.get_amount(PlayerResourceType.CurrencyPremium));
			// The currency flies to the HUD counter, which then shows the new total.
			WidgetPlayerResource counter = UIManager.HUDTop.get_widget(PlayerResourceType.CurrencyPremium);
			Assert.True(run_until(() => flyoffs.Exists(x => x is FlyoffScreenCurrencyPremium) && !counter.Paused && counter.DisplayValue == before + reward.ChangeAmount, 6f, false));
		}
		finally
		{
			LootBase.on_loot_acquired_event -= listener;
			FlyoffBase.on_dismiss_event -= flyoff_listener;
		}
	}

	[Fact]
	public void loot_still_falling_when_the_level_is_won_leaves_with_it()
	{
		start_host();
		play(MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions[0]);
		LootTable.Entry entry = new LootTable.Entry();
		HostScene.set(entry, "m_player_resources", new List<PlayerResourceChangeData> { new PlayerResourceChangeData(PlayerResourceType.LevelBalls, 1) });
		MonoBehaviourSingleton<LootManager>.Instance.spawn_loot(entry, new Vector3(-3f, 4f));
		world_objects(WorldObjectType.Brick).ForEach(x => x.doom(DamageType.Impact));
		EngineHost.Step(STEP);
		Assert.Equal(1f, MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.ObjectivesProgress);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<LootBase>());
	}

	[Fact]
	public void the_level_editor_places_a_brush_only_on_free_cells_its_kingdom_has_art_for()
	{
		// Level 1: three 2x1 bricks in column 6, rows 0 to 2; the Forest has art for bricks of vitality One.
		LevelEditorCanvas editor = level_editor(1);
		editor.WorldObjectType = WorldObjectType.Tile_Background;
		editor.Footprint = Footprint.Invalid;
		Assert.Equal(WorldObjectType.Brick, editor.WorldObjectType);
		Assert.Equal(Footprint._1x1, editor.Footprint);
		Assert.Equal(400, editor.Brush.ID);

		// Vitality Two has no art here: the first vitality with art is taken.
		editor.Vitality = Vitality.Two;
		Assert.False(editor.is_placement_valid(LevelCells.get_cell(5, 5)));
		Program.run_command("click find_first_available_resource");
		Assert.Equal(Vitality.One, editor.Vitality);
		Assert.True(editor.is_placement_valid(LevelCells.get_cell(5, 5)));
		Assert.False(editor.is_placement_valid(LevelCells.get_cell(7, 1)));
		Assert.False(editor.is_placement_valid(null));

		// Footprints step to the next one with a prefab and stop at the last.
		Program.run_command("click change_footprint false");
		Assert.Equal(Footprint._1x2, editor.Footprint);
		editor.Footprint = Footprint._2x2;
		Program.run_command("click change_footprint false");
		Assert.Equal(Footprint._2x2, editor.Footprint);
		Program.run_command("click clear_actives");
		Assert.Equal(403, editor.Brush.ID);
		Assert.False(editor.is_placement_valid(LevelCells.get_cell(5, 2)));
		Assert.False(editor.is_placement_valid(LevelCells.get_cell(13, 0)));
		Assert.True(editor.is_placement_valid(LevelCells.get_cell(12, 15)));

		editor.Vitality = Vitality.Five;
		Program.run_command("click change_vitality false");
		Program.run_command("click change_vitality false");
		Assert.Equal(Vitality.Bottomless, editor.Vitality);
		editor.Vitality = Vitality.One;
		Program.run_command("click change_vitality true");
		Program.run_command("click change_vitality true");
		Assert.Equal(Vitality.Invulnerable, editor.Vitality);

		// The gizmos mark the cell under the pointer green where the brush fits, red where not; the art mode draws cyan and blue.
		editor.Vitality = Vitality.One;
		Assert.Contains("brush Brick _2x2 One (ResourceID 403) | cell 8, 4 | placement valid | gizmos white, green", point_at(8, 4));
		Assert.Contains("cell 5, 1 | placement invalid | gizmos white, red", point_at(5, 1));
		Program.run_command("click set_LevelEditorMode Art");
		Assert.Contains("gizmos cyan, blue", point_at(8, 4));

		// The next editor replaces this one; level 2's dynamic brick is outlined in magenta.
		Program.run_command("editor 2");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<LevelEditorCanvas>());
		Assert.Contains("gizmos white, magenta, green", point_at(8, 4));
	}

	[Fact]
	public void enemy_waypoints_run_straight_through_free_cells()
	{
		// Level 3: a turret at (6, 12) over 2x1 bricks at (2, 8), (6, 8) and (10, 8).
		LevelEditorCanvas editor = level_editor(3);
		foreach (string command in new[] { "click set_WorldObjectType Enemy", "click set_Vitality Three", "click set_LevelEditorMode Enemy" })
			Program.run_command(command);
		Assert.Contains("cell 6, 14 | placement invalid", point_at(6, 14));

		// The turret picked in the scene view: a target in its column is valid, a diagonal one or one past a brick is not.
		Vector3 pointer = Camera.main.WorldToScreenPoint(LevelCells.get_cell(6, 12).Position);
		Program.run_command("touch " + (int)pointer.x + " " + (int)pointer.y);
		Program.run_command("select");
		Program.run_command("release");
		WorldObjectEnemy turret = editor.SelectedEnemy;
		Assert.Contains("enemy 6, 12 waypoints [] | cell 6, 14 | placement valid", point_at(6, 14));
		Assert.Contains("cell 4, 10 | placement invalid", point_at(4, 10));
		Assert.Contains("cell 6, 4 | placement invalid", point_at(6, 4));

		// The next waypoint starts from the last one; the sweep must not cross an object.
		turret.Waypoints.Add(new IntVector2(8, 12));
		Assert.True(editor.is_placement_valid(LevelCells.get_cell(8, 4)));
		turret.Waypoints.Add(new IntVector2(8, 8));
		Assert.False(editor.is_placement_valid(LevelCells.get_cell(12, 8)));
		Assert.True(editor.is_placement_valid(LevelCells.get_cell(8, 0)));
	}

	[Fact]
	public void status_effects_replace_their_own_time_and_value_and_end_once()
	{
		start_host();
		StatusEffectController effects = paddle_status();
		List<StatusEffectType> removed = new List<StatusEffectType>();
		effects.on_status_effect_removed_event += removed.Add;

		Assert.Equal(StatusEffectType.Invalid, effects.apply_status_effect(StatusEffectSource.Invalid, 1f, 1f));
		Assert.Equal(StatusEffectType.Invalid, effects.apply_status_effect(StatusEffectSource.Web, 1f, 1f));
		Assert.Equal(StatusEffectType.Slow, effects.apply_status_effect(StatusEffectSource.Slime, 1f, 0.5f));
		Assert.Equal(0.5f, effects.SlowFactor, 3);
		Assert.Equal(StatusEffectType.Slow, effects.apply_status_effect(StatusEffectSource.Slime, 3f, 0.2f));
		Assert.Equal(0.8f, effects.SlowFactor, 3);
		Assert.Equal(3f, effects.remaining_time(StatusEffectType.Slow), 3);

		// Swipes shorten only effects that allow it; a paused world holds the time.
		effects.reduce_effect_times(5f, StatusEffectController.Direction.Both);
		Main.pause_world(MonoBehaviourSingleton<Paddle>.Instance);
		effects.update(5f);
		Main.unpause_world(MonoBehaviourSingleton<Paddle>.Instance);
		Assert.True(effects.is_active(StatusEffectType.Slow));

		effects.update(2.5f);
		Assert.True(effects.is_active(StatusEffectType.Slow));
		effects.update(0.5f);
		effects.update(1f);
		Assert.False(effects.is_active(StatusEffectType.Slow));
		Assert.Equal(1f, effects.SlowFactor);
		Assert.Equal(new List<StatusEffectType> { StatusEffectType.Slow }, removed);
		// A type the paddle has no effect of has no time left.
		Assert.Equal(0f, effects.remaining_time(StatusEffectType.Knockback));
	}

	[Fact]
	public void loot_is_rolled_by_weight_leaving_out_locked_power_ups()
	{
		start_host();
		LootManager loot = MonoBehaviourSingleton<LootManager>.Instance;
		LootTable table = loot.GetComponentInChildren<LootTable>();
		LootTable.Entry locked = new LootTable.Entry();
		HostScene.set(locked, "m_weight", 100);
		HostScene.set(locked, "m_player_resources", new List<PlayerResourceChangeData> { new PlayerResourceChangeData(PlayerResourceType.PowerUpMeteorStorm, 1) });
		table.Entries.Add(locked);

		LootTableEntryData data = new GameObject("loot").AddComponent<LootTableEntryData>();
		HostScene.set(data, "m_loot_table_variant", table.LootTableVariant);
		Dictionary<PlayerResourceType, int> picks = new Dictionary<PlayerResourceType, int>();
		for (int i = 0; i < 400; i++)
		{
			PlayerResourceType type = loot.get_random_entry(data).get_dominant_player_resource_type();
			picks[type] = (picks.ContainsKey(type) ? picks[type] : 0) + 1;
		}
		Assert.False(picks.ContainsKey(PlayerResourceType.PowerUpMeteorStorm));
		Assert.InRange(picks[PlayerResourceType.CurrencyPremium], 250, 350);
		Assert.Equal(400, picks[PlayerResourceType.CurrencyPremium] + picks[PlayerResourceType.LevelBalls]);

		// A data's own resource type narrows the roll; a type or table without entries gives nothing.
		HostScene.set(data, "m_player_resource_type", PlayerResourceType.LevelBalls);
		Assert.Equal(PlayerResourceType.LevelBalls, loot.get_random_entry(data).get_dominant_player_resource_type());
		Assert.False(data.improve_pending_loot(PlayerResourceType.Lives));
		HostScene.set(data, "m_loot_table_variant", LootTableVariant.Z);
		Assert.Null(loot.get_random_entry(data));
	}

	[Fact]
	public void an_anisotropic_brick_shrugs_off_hits_along_its_direction()
	{
		start_host();
		WorldObjectAnisotropic brick = place<WorldObjectAnisotropic>(405, 4, 4, Vitality.Three);
		Assert.Equal(WorldObjectAnisotropic.Direction.Down, brick.AnisotropicDirection);

		// A ball coming from below meets the brick's downward face: no damage.
		brick.apply_damage(new DamageEventData { Amount = 1, Normal = -Vector2.up });
		Assert.Equal(3, brick.CurrentHP);
		brick.apply_damage(new DamageEventData { Amount = 1, Normal = Vector2.right });
		brick.apply_damage(new DamageEventData { Amount = 1, Normal = Vector2.up });
		brick.apply_damage(new DamageEventData { Amount = 1 });
		Assert.Equal(0, brick.CurrentHP);
	}
}
