/*
 * Keeps the list of live world objects and the prefab table used to make them. load_world_objects
 * and spawn_world_object both create an object from a ResourceID under the temp container, apply
 * its save data, list it and call its spawn on a cell, in that order. Queries filter or scan the
 * live list, and dooming works on copies of it. Quitting a level or loading another despawns
 * everything and clears LevelCells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the level's world objects on the cells, spawns new ones from the (type, footprint)
/// prefab table, keeps every live one and answers queries about them.
/// </summary>
public class WorldObjectManager : MonoBehaviourSingleton<WorldObjectManager>
{
	#region Nested Types
	/// <summary>
	/// One row of the prefab table; rows are matched on type and footprint together.
	/// </summary>
	[Serializable]
	class WorldObjectResourceID
	{
		[SerializeField]
		WorldObjectType m_world_object_type = WorldObjectType.Invalid;
		[SerializeField]
		Footprint m_footprint = Footprint.Invalid;
		[SerializeField]
		ResourceID m_resource_id = null;

		public WorldObjectType WorldObjectType { get { return m_world_object_type; } }
		public Footprint Footprint { get { return m_footprint; } }
		public ResourceID ResourceID { get { return m_resource_id; } }
	}
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	Transform m_temp_object_container = null;
	[SerializeField]
	List<WorldObjectResourceID> m_resource_ids = new List<WorldObjectResourceID>();
	#endregion

	#region Attributes
	/// <summary>
	/// Every object placed or spawned here and not yet removed. 256 is only the starting capacity.
	/// </summary>
	List<WorldObjectBase> m_world_objects = new List<WorldObjectBase>(256);
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
		LevelManager.on_level_quit_event += on_level_quit_listener;
	}

	void OnDestroy()
	{
		LevelManager.on_level_quit_event -= on_level_quit_listener;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Clears the grid, then spawns the level's saved objects and places the objects already set
	/// in it (a level opened in the editor) on the cells under them.
	/// </summary>
	public void load_world_objects(LevelBase level)
	{
		// Clearing first despawns the previous level's objects and empties the cells before
		// anything is placed.
		clear_world_objects();

		foreach (WorldObjectSaveData data in level.WorldObjects)
		{
			// This runs before ResourceID is read, so whatever it changes in data reaches both the
			// creation and apply_save_data.
			if (data.DynamicDifficultyData != null && data.DynamicDifficultyData.IsValid)
			{
				MonoBehaviourSingleton<DynamicDifficultyManager>.Instance.apply_dynamic_world_object(data);
			}

			Cell cell = LevelCells.get_cell(data.Column, data.Row);
			// A position off the grid skips creation; both that case and a failed creation only
			// log a warning.
			WorldObjectBase world_object = (cell != null) ? create_world_object(data.ResourceID) : null;
			if (world_object == null)
			{
				Debug.LogWarning("Unable to place " + data.WorldObjectType + " at " + data.Column + ", " + data.Row);
				continue;
			}

			// Save data is applied before spawn, so the object is set up by the time it takes its
			// cell.
			world_object.apply_save_data(data, data.EnemyData, data.LootData, data.ProjectileData);
			add_world_object(world_object, cell);
		}

		foreach (WorldObjectBase world_object in level.GetComponentsInChildren<WorldObjectBase>())
		{
			Cell cell = LevelCells.get_cell(world_object.Position);
			if (cell != null)
			{
				add_world_object(world_object, cell);
			}
		}
	}

	public WorldObjectBase spawn_world_object(WorldObjectSaveDataSpawnable data)
	{
		Cell cell = LevelCells.get_cell(data.SpawnColumn, data.SpawnRow);
		// Returns null, creating nothing, when the spawn cell is off the grid.
		WorldObjectBase world_object = (cell != null) ? create_world_object(data.ResourceID) : null;
		if (world_object == null)
		{
			return null;
		}

		world_object.apply_save_data(data, data.EnemyData, data.LootData, data.ProjectileData);
		add_world_object(world_object, cell);
		return world_object;
	}

	/// <summary>
	/// Called by a dying object before its death is announced.
	/// </summary>
	public void remove_world_object(WorldObjectBase world_object)
	{
		m_world_objects.Remove(world_object);
	}

	public List<WorldObjectBase> get_world_objects(WorldObjectType world_object_type)
	{
		return m_world_objects.FindAll(x => x.WorldObjectType == world_object_type);
	}

	public List<WorldObjectBase> get_bosses()
	{
		return m_world_objects.FindAll(x => x.IsBoss);
	}

	public WorldObjectBase get_world_object(WorldObjectSaveData data)
	{
		return m_world_objects.Find(x => x.is_matching_data(data));
	}

	/// <summary>
	/// The nearest object of at least the given vitality within max_angle degrees of the direction.
	/// </summary>
	public WorldObjectBase get_closest_object(Vector3 position, Vector2 direction, Vitality min_vitality, float max_angle)
	{
		// Example: 45 degrees gives a cosine of about 0.707, so only objects within 45 degrees
		// pass, while 180 gives -1 and accepts every direction. Only x and y count, and a zero
		// direction normalizes to zero, which passes only at 90 degrees or more.
		float min_cos = Mathf.Cos(max_angle * Mathf.Deg2Rad);
		return find_closest(position, x => x.Vitality >= min_vitality && Vector2.Dot(direction.normalized, ((Vector2)(x.Center - position)).normalized) >= min_cos);
	}

	public WorldObjectBase get_closest_object(Vector3 position, WorldObjectType world_object_type)
	{
		return find_closest(position, x => x.WorldObjectType == world_object_type);
	}

	/// <summary>
	/// Objects of at least this vitality; the ones left to destroy when given One.
	/// </summary>
	public int get_spawned_object_count(Vitality min_vitality)
	{
		// Vitality compares by its enum values, so every vitality at or above min_vitality is
		// counted.
		return m_world_objects.FindAll(x => x.Vitality >= min_vitality).Count;
	}

	public void doom_world_object(WorldObjectBase world_object, DamageType damage_type)
	{
		if (world_object != null)
		{
			world_object.doom(damage_type);
		}
	}

	public void doom_world_objects(List<WorldObjectBase> world_objects, DamageType damage_type)
	{
		// A copy, since deaths change the lists they are listed in.
		new List<WorldObjectBase>(world_objects).ForEach(x => doom_world_object(x, damage_type));
	}

	public void doom_all_world_objects(DamageType damage_type)
	{
		// Passes the live list, which doom_world_objects copies before dooming.
		doom_world_objects(m_world_objects, damage_type);
	}

	public ResourceID fetch_resource_id(WorldObjectType world_object_type, Footprint footprint)
	{
		// The first matching row wins; no matching row gives null.
		WorldObjectResourceID entry = m_resource_ids.Find(x => x.WorldObjectType == world_object_type && x.Footprint == footprint);
		return entry != null ? entry.ResourceID : null;
	}

	public Dictionary<Footprint, ResourceID> fetch_resource_ids(WorldObjectType world_object_type)
	{
		Dictionary<Footprint, ResourceID> resource_ids = new Dictionary<Footprint, ResourceID>();
		foreach (WorldObjectResourceID entry in m_resource_ids.FindAll(x => x.WorldObjectType == world_object_type))
		{
			// A later row with the same footprint replaces an earlier one here, whereas
			// fetch_resource_id keeps the first.
			resource_ids[entry.Footprint] = entry.ResourceID;
		}
		return resource_ids;
	}
	#endregion

	#region Private Methods
	WorldObjectBase create_world_object(ResourceID resource_id)
	{
		return MonoBehaviourSingleton<ResourceManager>.Instance.create<WorldObjectBase>(resource_id, m_temp_object_container);
	}

	void add_world_object(WorldObjectBase world_object, Cell cell)
	{
		// The object is listed before spawn, so it is already in the list while it spawns.
		m_world_objects.Add(world_object);
		world_object.spawn(cell);
	}

	WorldObjectBase find_closest(Vector3 position, Predicate<WorldObjectBase> match)
	{
		WorldObjectBase closest = null;
		float closest_distance = float.MaxValue;
		foreach (WorldObjectBase world_object in m_world_objects)
		{
			float distance = (world_object.Center - position).sqrMagnitude;
			// Squared distances sort the same as distances. Traveling objects are skipped, ties
			// keep the first found, and no match gives null.
			if (!world_object.IsTraveling && distance < closest_distance && match(world_object))
			{
				closest = world_object;
				closest_distance = distance;
			}
		}
		return closest;
	}

	void clear_world_objects()
	{
		// Despawns from a copy, so the list may change during despawn. The list and the cells are
		// emptied afterwards.
		new List<WorldObjectBase>(m_world_objects).ForEach(x => x.despawn());
		m_world_objects.Clear();
		LevelCells.clear();
	}

	void on_level_quit_listener(LevelQuitSource source)
	{
		clear_world_objects();
	}
	#endregion
}
