using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything placed on the level grid. It stands on NumColumns x NumRows cells from its bottom-left
/// cell, starts with (int)Vitality HP and dies when that runs out. Pooled by ResourceID.
/// </summary>
public abstract class WorldObjectBase : MonoBehaviour, IPoolResource
{
	#region Events
	public static event Action<DamageEventData> on_world_object_damage_event;
	public static event Action<DamageEventData> on_world_object_murder_complete_event;
	public static event Action<WorldObjectBase> on_world_object_spawned_complete_event;
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	Footprint m_footprint = Footprint._1x1;
	[SerializeField]
	Vitality m_vitality = Vitality.One;
	[SerializeField]
	VisualVariant m_visual_variant = VisualVariant.Invalid;
	[SerializeField]
	Transform m_visual_transform = null;
	[SerializeField]
	bool m_should_doom_on_lethal_damage = false;
	[SerializeField]
	int m_score = 100;
	[SerializeField]
	VisualEffectMurderType m_visual_effect_murder = VisualEffectMurderType.Default;
	[SerializeField]
	SoundType m_sound_murder = SoundType.MurderDefault;
	#endregion

	#region Attributes
	bool m_is_spawned;
	int m_resource_id = -1;
	Collider2D m_collider;
	#endregion

	#region Properties
	public abstract WorldObjectType WorldObjectType { get; }
	public virtual int CurrentHP { get; protected set; }
	public Vitality Vitality { get { return m_vitality; } }
	public int Score { get { return m_score; } }
	public VisualVariant VisualVariant { get { return m_visual_variant; } }
	public int ResourceID { get { return m_resource_id; } set { m_resource_id = value; } }
	public Cell[,] Cells { get; private set; }
	public int CellCount { get { return Cells != null ? Cells.Length : 0; } }
	public int NumColumns { get { return WorldObjectVisualDefinition.NUM_COLUMNS[m_footprint]; } }
	public int NumRows { get { return WorldObjectVisualDefinition.NUM_ROWS[m_footprint]; } }
	/// <summary>
	/// The centre of the bottom-left cell.
	/// </summary>
	public Vector3 Position { get { return transform.position; } }
	/// <summary>
	/// The centre of the whole footprint.
	/// </summary>
	public Vector3 Center { get { return Position + new Vector3(NumColumns - 1, NumRows - 1, 0f) * LevelCells.CELL_SIZE * 0.5f; } }
	public Transform VisualTransform { get { return m_visual_transform != null ? m_visual_transform : transform; } }
	/// <summary>
	/// On the object itself, where the ball's collision handling looks for the object.
	/// </summary>
	public Collider2D Collider
	{
		get
		{
			if (m_collider == null)
			{
				m_collider = GetComponent<Collider2D>();
			}
			return m_collider;
		}
	}
	public bool IsBoss { get { return WorldObjectType >= WorldObjectType.BossMinotaur && WorldObjectType <= WorldObjectType.BossYeti; } }
	public bool IsTraveling { get; private set; }
	public bool ShouldDoomOnLethalDamage { get { return m_should_doom_on_lethal_damage; } }
	public DynamicWorldObjectTableEntryData DynamicWorldObjectTableEntryData { get { return GetComponent<DynamicWorldObjectTableEntryData>(); } }
	protected List<DynamicDifficultyFloat> DynamicDifficultyFloats { get; private set; }
	#endregion

	#region Public Methods
	public virtual bool can_be_damaged(DamageEventData damage_event_data)
	{
		return m_is_spawned && m_vitality != Vitality.Invulnerable;
	}

	public virtual void apply_damage(DamageEventData damage_event_data)
	{
		if (!can_be_damaged(damage_event_data))
		{
			return;
		}

		damage_event_data.Victim = this;
		// Lethal amounts such as int.MaxValue stop at zero; heals stop at the maximum.
		CurrentHP = Mathf.Min(CurrentHP - Mathf.Min(damage_event_data.Amount, CurrentHP), (int)m_vitality);

		if (on_world_object_damage_event != null)
		{
			on_world_object_damage_event(damage_event_data);
		}

		if (CurrentHP <= 0)
		{
			murder(damage_event_data);
		}
	}

	/// <summary>
	/// Kills the object outright, whatever its HP.
	/// </summary>
	public void doom(DamageType damage_type)
	{
		if (!m_is_spawned || m_vitality == Vitality.Invulnerable)
		{
			return;
		}

		murder(new DamageEventData { Victim = this, Amount = CurrentHP, DamageType = damage_type });
	}

	/// <summary>
	/// While travelling the object is only a reservation on its cells and cannot be hit.
	/// </summary>
	public void start_traveling()
	{
		IsTraveling = true;
		set_cells(Cells, null, this);
		if (Collider != null)
		{
			Collider.enabled = false;
		}
	}

	public void stop_traveling()
	{
		if (!IsTraveling)
		{
			return;
		}

		IsTraveling = false;
		if (m_is_spawned)
		{
			set_cells(Cells, this, null);
			transform.position = Cells[0, 0].Position;
		}
		if (Collider != null)
		{
			Collider.enabled = true;
		}
	}

	public WorldObjectSaveData generate_save_data()
	{
		return new WorldObjectSaveData(this);
	}

	public bool is_matching_data(WorldObjectSaveData data)
	{
		return data != null && CellCount > 0 && data.WorldObjectType == WorldObjectType && data.Column == Cells[0, 0].Column && data.Row == Cells[0, 0].Row;
	}

	/// <summary>
	/// Takes the saved settings of a placed or spawned object before it is spawned.
	/// </summary>
	public void apply_save_data(WorldObjectSaveDataCommon data, WorldObjectSaveDataEnemy enemy_data, WorldObjectSaveDataLoot loot_data, WorldObjectSaveDataProjectile projectile_data)
	{
		m_vitality = data.Vitality;
		m_visual_variant = data.VisualVariant;

		SpriteRenderer sprite_renderer = GetComponentInChildren<SpriteRenderer>();
		if (sprite_renderer != null)
		{
			Vector3 scale = sprite_renderer.transform.localScale;
			scale.x = Mathf.Abs(scale.x) * (data.Flipped ? -1f : 1f);
			sprite_renderer.transform.localScale = scale;
		}

		WorldObjectEnemy enemy = this as WorldObjectEnemy;
		if (enemy != null && enemy_data != null)
		{
			enemy.apply_data(enemy_data);
		}

		LootTableEntryData loot_entry_data = GetComponent<LootTableEntryData>();
		if (loot_entry_data != null && loot_data != null && loot_data.IsValid)
		{
			loot_entry_data.apply_data(loot_data);
		}

		ProjectileLauncherData launcher_data = GetComponent<ProjectileLauncherData>();
		if (launcher_data != null && projectile_data != null && projectile_data.IsValid)
		{
			launcher_data.apply_data(projectile_data);
		}

		WorldObjectSaveData world_object_data = data as WorldObjectSaveData;
		if (world_object_data != null)
		{
			DynamicWorldObjectTableEntryData table_entry_data = DynamicWorldObjectTableEntryData;
			if (table_entry_data != null && world_object_data.DynamicDifficultyData != null && world_object_data.DynamicDifficultyData.IsValid)
			{
				table_entry_data.apply_data(world_object_data.DynamicDifficultyData);
			}

			if (!apply_sub_class_data(world_object_data))
			{
				Debug.LogWarning(name + " could not apply its saved data");
			}
		}
	}

	/// <summary>
	/// Puts the object on its cells from the root cell, at full HP.
	/// </summary>
	public void spawn(Cell root)
	{
		Cells = new Cell[NumColumns, NumRows];
		for (int column = 0; column < NumColumns; column++)
		{
			for (int row = 0; row < NumRows; row++)
			{
				Cells[column, row] = LevelCells.get_cell(root.Column + column, root.Row + row);
			}
		}
		set_cells(Cells, this, null);
		root.IsRoot = true;
		transform.position = root.Position;
		gameObject.SetActive(true);

		m_is_spawned = true;
		CurrentHP = (int)m_vitality;
		on_spawned();

		if (on_world_object_spawned_complete_event != null)
		{
			on_world_object_spawned_complete_event(this);
		}
	}

	/// <summary>
	/// Takes the object off the grid without a death, as when the level is left.
	/// </summary>
	public void despawn()
	{
		if (m_is_spawned)
		{
			m_is_spawned = false;
			release_cells();
		}

		reset_data();

		if (ResourceID >= 0)
		{
			MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
		}
		else
		{
			// Off at once, as a pooled object would be, so no collision of this frame reaches it.
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}
	#endregion

	#region Protected Methods
	protected void murder(DamageEventData damage_event_data)
	{
		if (!m_is_spawned)
		{
			return;
		}

		m_is_spawned = false;
		damage_event_data.Victim = this;
		CurrentHP = 0;

		// The cells are free before the subclasses react, so whatever they spawn may use them.
		release_cells();
		MonoBehaviourSingleton<WorldObjectManager>.Instance.remove_world_object(this);

		on_murder(damage_event_data);

		if (damage_event_data.DamageType != DamageType.FriendlyFire && m_score > 0)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.LevelScore, m_score, PlayerResourceSource.WorldObject);
		}

		LootTableEntryData loot_entry_data = GetComponent<LootTableEntryData>();
		if (loot_entry_data != null && loot_entry_data.PendingLootEntry != null)
		{
			MonoBehaviourSingleton<LootManager>.Instance.spawn_loot(loot_entry_data.PendingLootEntry, Center);
		}

		if (on_world_object_murder_complete_event != null)
		{
			on_world_object_murder_complete_event(damage_event_data);
		}

		despawn();
	}

	protected virtual void on_murder(DamageEventData damage_event_data)
	{
		MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_murder, Center);
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_murder);
	}

	/// <summary>
	/// Registers the object's difficulty values, so subclasses read them only after calling base.
	/// </summary>
	protected virtual void on_spawned()
	{
		DynamicDifficultyFloats = new List<DynamicDifficultyFloat>();
		fetch_dynamic_dificulty_floats();
		MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.register(this, DynamicDifficultyFloats);
	}

	protected virtual void reset_data()
	{
		if (DynamicDifficultyFloats != null)
		{
			DynamicDifficultyFloats.ForEach(x => { if (x != null) x.reset(this); });
		}
		IsTraveling = false;
		Cells = null;
		if (Collider != null)
		{
			Collider.enabled = true;
		}
	}

	/// <summary>
	/// Subclasses read their own fields from the saved data; false means the data did not fit.
	/// </summary>
	protected virtual bool apply_sub_class_data(WorldObjectSaveData data)
	{
		return true;
	}

	protected virtual void fetch_dynamic_dificulty_floats()
	{
		ProjectileLauncherData launcher_data = GetComponent<ProjectileLauncherData>();
		if (launcher_data != null)
		{
			DynamicDifficultyFloats.AddRange(launcher_data.fetch_dynamic_dificulty_floats());
		}
	}
	#endregion

	#region Private Methods
	void release_cells()
	{
		if (Cells == null)
		{
			return;
		}

		foreach (Cell cell in Cells)
		{
			if (cell == null)
			{
				continue;
			}
			if (cell.WorldObject == this)
			{
				cell.WorldObject = null;
				cell.IsRoot = false;
			}
			if (cell.PendingWorldObject == this)
			{
				cell.PendingWorldObject = null;
			}
		}
	}

	static void set_cells(Cell[,] cells, WorldObjectBase world_object, WorldObjectBase pending_world_object)
	{
		if (cells == null)
		{
			return;
		}

		foreach (Cell cell in cells)
		{
			if (cell != null)
			{
				cell.WorldObject = world_object;
				cell.PendingWorldObject = pending_world_object;
			}
		}
	}
	#endregion
}
