/*
 * Captures a placed world object as its common base part plus one part for each optional feature
 * it turns out to have: enemy behaviour, a loot entry, a projectile launcher, dynamic-difficulty
 * data, a facing direction and spawnable lists. Each part is built in the constructor only when
 * the object has that feature; parts it lacks stay null, except the direction, which keeps Down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snapshot of one object placed in a level, with the data of its optional components.
/// </summary>
[Serializable]
public class WorldObjectSaveData : WorldObjectSaveDataCommon
{
	#region Editor Serialized Fields
	[SerializeField]
	WorldObjectSaveDataEnemy m_enemy_data;
	[SerializeField]
	WorldObjectSaveDataLoot m_loot_data;
	[SerializeField]
	WorldObjectSaveDataProjectile m_projectile_data;
	[SerializeField]
	WorldObjectSaveDataDynamicDifficulty m_dynamic_difficulty_data;
	[SerializeField]
	WorldObjectAnisotropic.Direction m_anisotropic_direction = WorldObjectAnisotropic.Direction.Down;
	[SerializeField]
	List<WorldObjectSaveDataSpawnable> m_spawnable_data;
	#endregion

	public WorldObjectSaveData(WorldObjectBase world_object) : base(world_object)
	{
		// The type tests use as, so a subclass of WorldObjectEnemy or WorldObjectAnisotropic also
		// saves that part.
		WorldObjectEnemy enemy = world_object as WorldObjectEnemy;
		if (enemy != null)
		{
			m_enemy_data = new WorldObjectSaveDataEnemy(enemy);
		}

		LootTableEntryData loot_data = world_object.GetComponent<LootTableEntryData>();
		if (loot_data != null)
		{
			m_loot_data = new WorldObjectSaveDataLoot(loot_data);
		}

		ProjectileLauncherData launcher_data = world_object.GetComponent<ProjectileLauncherData>();
		if (launcher_data != null)
		{
			m_projectile_data = new WorldObjectSaveDataProjectile(launcher_data);
		}

		if (world_object.DynamicWorldObjectTableEntryData != null)
		{
			m_dynamic_difficulty_data = new WorldObjectSaveDataDynamicDifficulty(world_object.DynamicWorldObjectTableEntryData);
		}

		WorldObjectAnisotropic anisotropic = world_object as WorldObjectAnisotropic;
		if (anisotropic != null)
		{
			m_anisotropic_direction = anisotropic.AnisotropicDirection;
		}

		IWorldObjectSpawner spawner = world_object as IWorldObjectSpawner;
		// A spawner whose SpawnableData is null saves null, not an empty list.
		if (spawner != null && spawner.SpawnableData != null)
		{
			// ConvertAll builds a new list, wrapping each entry in its own
			// WorldObjectSaveDataSpawnable.
			m_spawnable_data = spawner.SpawnableData.ConvertAll(x => new WorldObjectSaveDataSpawnable(x));
		}
	}

	#region Properties
	public WorldObjectSaveDataEnemy EnemyData { get { return m_enemy_data; } }
	public WorldObjectSaveDataLoot LootData { get { return m_loot_data; } }
	public WorldObjectSaveDataProjectile ProjectileData { get { return m_projectile_data; } }
	public WorldObjectSaveDataDynamicDifficulty DynamicDifficultyData { get { return m_dynamic_difficulty_data; } }
	public WorldObjectAnisotropic.Direction AnisotropicDirection { get { return m_anisotropic_direction; } }
	public List<WorldObjectSaveDataSpawnable> SpawnableData { get { return m_spawnable_data; } }
	#endregion
}
