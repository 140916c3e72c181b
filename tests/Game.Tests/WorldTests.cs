/*
 * Tests how world objects take damage and die, how the level cell grid reports free space, and how
 * world positions map to cells. setup_world resets the shared static engine and cell grid, then
 * builds the manager components; add_brick places bricks on cells before load_world_objects
 * registers them. The static state is why every test that builds objects starts with setup_world.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests that drive it share one collection and run one at a time.
[Collection("Engine")]
public class WorldTests
{
	static WorldObjectManager setup_world()
	{
		// Clears the static state left by an earlier test so that its objects and cells cannot
		// leak into this one.
		EngineHost.Reset();
		LevelCells.clear();
		GameObject managers = new GameObject("managers");
		managers.AddComponent<DynamicDifficultyManager>();
		managers.AddComponent<PlayerResourceManager>();
		managers.AddComponent<VisualEffectsManager>();
		managers.AddComponent<SoundManager>();
		// The manager shares one object with the other managers and is the only one handed back.
		return managers.AddComponent<WorldObjectManager>();
	}

	// A brick set in the level on a cell, as the level editor leaves it; vitality is its inspector value.
	static WorldObjectBrick add_brick(LevelBase level, int column, int row, Vitality vitality)
	{
		WorldObjectBrick brick = new GameObject("brick").AddComponent<WorldObjectBrick>();
		brick.gameObject.AddComponent<BoxCollider2D>();
		// Looks the field up on WorldObjectBase, not on the brick's own type, because reflection
		// does not find a base class's private fields through a derived type.
		typeof(WorldObjectBase).GetField("m_vitality", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(brick, vitality);
		brick.transform.parent = level.transform;
		brick.transform.position = LevelCells.get_cell(column, row).Position;
		return brick;
	}

	[Fact]
	public void damage_and_death_follow_vitality()
	{
		WorldObjectManager manager = setup_world();
		LevelBase level = new GameObject("level").AddComponent<LevelBase>();
		WorldObjectBrick brick = add_brick(level, 2, 3, Vitality.Three);
		WorldObjectBrick wall = add_brick(level, 4, 3, Vitality.Invulnerable);
		// Only after this call are the level's bricks known to the manager and to LevelCells.
		manager.load_world_objects(level);
		DamageEventData murdered = null;
		System.Action<DamageEventData> listener = x => murdered = x;
		// The event is static, so the finally block must unsubscribe or the listener would outlive
		// the test.
		WorldObjectBase.on_world_object_murder_complete_event += listener;
		try
		{
			Assert.Equal(1, manager.get_spawned_object_count(Vitality.One));
			// HP starts at the vitality value: 3 - 2 leaves 1, and the -5 that follows heals only
			// back up to 3.
			brick.apply_damage(new DamageEventData { Amount = 2 });
			Assert.Equal(1, brick.CurrentHP);
			brick.apply_damage(new DamageEventData { Amount = -5 });
			Assert.Equal(3, brick.CurrentHP);

			// An invulnerable wall survives both maximum damage and doom_world_object, raises no
			// murder event and keeps its cell.
			wall.apply_damage(new DamageEventData { Amount = int.MaxValue });
			manager.doom_world_object(wall, DamageType.Impact);
			Assert.Null(murdered);
			Assert.Same(wall, LevelCells.get_world_object(4, 3));

			// Exactly 3 damage at 3 HP kills the brick, clears cell (2, 3) and lowers the spawned
			// count.
			brick.apply_damage(new DamageEventData { Amount = 3 });
			Assert.Same(brick, murdered.Victim);
			Assert.Null(LevelCells.get_world_object(2, 3));
			Assert.Equal(0, manager.get_spawned_object_count(Vitality.One));
		}
		finally
		{
			WorldObjectBase.on_world_object_murder_complete_event -= listener;
		}
	}

	[Fact]
	public void footprints_need_free_cells_inside_the_grid()
	{
		WorldObjectManager manager = setup_world();
		LevelBase level = new GameObject("level").AddComponent<LevelBase>();
		WorldObjectBrick brick = add_brick(level, 5, 5, Vitality.One);
		manager.load_world_objects(level);

		Assert.Equal(CellAvailability.Occupied, LevelCells.is_space_available(LevelCells.get_cell(4, 4), Footprint._2x2));
		Assert.Equal(CellAvailability.Available, LevelCells.is_space_available(LevelCells.get_cell(6, 5), Footprint._2x2));
		Assert.Equal(CellAvailability.Available, LevelCells.is_space_available(LevelCells.get_cell(12, 15), Footprint._2x2));
		// Column 13 is the last column, since get_cell(14, 0) is null, so a 2x2 footprint anchored
		// there spills past the grid.
		Assert.Equal(CellAvailability.OutOfBounds, LevelCells.is_space_available(LevelCells.get_cell(13, 0), Footprint._2x2));

		// An object on its way to its cell still holds it.
		brick.start_traveling();
		Assert.Null(LevelCells.get_world_object(5, 5));
		Assert.Equal(CellAvailability.Occupied, LevelCells.is_space_available(LevelCells.get_cell(4, 4), Footprint._2x2));
	}

	[Fact]
	public void cells_are_found_by_world_position()
	{
		// Uses only the fixed grid geometry, so no world setup is needed.
		Cell cell = LevelCells.get_cell(3, 7);
		Assert.Same(cell, LevelCells.get_cell(cell.Position));
		Assert.Same(cell, LevelCells.get_cell((Vector2)cell.Position + new Vector2(0.3f, -0.3f)));
		// Lookup picks the nearest cell: an offset of 0.3 stays in column 3, but 0.45 lands in
		// column 4.
		Assert.Same(LevelCells.get_cell(4, 7), LevelCells.get_cell(cell.Position + new Vector3(0.45f, 0f, 0f)));
		Assert.Equal(0.75f, LevelCells.get_cell(4, 8).Position.y - cell.Position.y, 4);
		Assert.Same(LevelCells.get_cell(13, 16), LevelCells.get_cell(LevelCells.ORIGIN + new Vector3(10.49f, 12.74f, 0f)));
		Assert.Null(LevelCells.get_cell(LevelCells.ORIGIN + new Vector3(-0.01f, 1f, 0f)));
		Assert.Null(LevelCells.get_cell(14, 0));
	}
}
