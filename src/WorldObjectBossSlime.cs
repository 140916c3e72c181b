/*
 * Implements a boss slime that splits in two. When a hit leaves its HP above zero but at or below
 * a configured threshold, it enters the split AI state. When that state finishes, it saves its
 * remaining HP and deals friendly-fire damage of that amount to itself. On death it disables its
 * collider, stops its AI and spawns up to two doppelgangers, one searching right and one searching
 * left along its row. Each doppelganger starts with the saved HP, and the two are linked as
 * siblings when both appear. The doppelganger save data is taken from the spawnable list in
 * apply_sub_class_data and reused for both spawns.
 */
using UnityEngine;

public class WorldObjectBossSlime : WorldObjectBossSlimeBase
{
    /// <summary>
    /// Caps the cells tested by one doppelganger search, so a search ends even if it never reaches
    /// the grid edge.
    /// </summary>
    private const int MAX_FIND_SPOT_ITERATIONS = 238;

    [SerializeField]
    private int m_hp_split_up_threshold = 0;

    /// <summary>
    /// Set in on_murder, so hits that land while the split is under way do not start the split
    /// state again.
    /// </summary>
    private bool m_is_splitting_up = false;
    private WorldObjectSaveDataSpawnable m_doppelganger_spawnable_data = null;

    /// <summary>
    /// HP left just before the self-inflicted hit, passed to each doppelganger as its starting HP.
    /// </summary>
    private int m_hp_before_spliting = 0;

    public override WorldObjectType WorldObjectType
    {
    	get { return WorldObjectType.BossSlime; }
    }

    public override void apply_damage(DamageEventData damage_event_data)
    {
        base.apply_damage(damage_event_data);

        if (m_is_splitting_up)
            return;

        if (CurrentHP <= 0)
            return;

        if (CurrentHP > m_hp_split_up_threshold)
            return;

		if (!m_can_split)
			return;

        // Enters the state named Split in the base mapping. The rest of the split happens in
        // on_ai_state_finished once this state reports finished.
        if (m_ai_state_machine != null)
            m_ai_state_machine.set_ai_state(AIStateType.E, false);
    }

	public override void on_ai_state_finished(AIStateBase ai_state)
	{
		base.on_ai_state_finished(ai_state);
		if (ai_state.AIStateType == AIStateType.E)
		{
			// Saved before the hit below can change CurrentHP, because the doppelgangers are
			// seeded with this value in find_spot_and_spawn_doppelganger.
			m_hp_before_spliting = CurrentHP;

			DamageEventData damage_event_data = new DamageEventData
			{
				Culprit = this,
				Amount = CurrentHP,
				DamageType = DamageType.FriendlyFire
			};

			// Re-enters the apply_damage override above, whose guards decide whether anything
			// further happens.
			apply_damage(damage_event_data);
		}
	}

    protected override void reset_data()
    {
        // Turns back on the collider that on_murder switches off when splitting.
        Collider.enabled = true;
        m_is_splitting_up = false;
        m_doppelganger_spawnable_data = null;
        m_hp_before_spliting = 0;
        base.reset_data();
    }

    protected override bool apply_sub_class_data(WorldObjectSaveData data)
    {
        base.apply_sub_class_data(data);

        if(m_spawnable_data == null)
            return true;

        // May stay null if no doppelganger entry exists; then find_spot_and_spawn_doppelganger
        // spawns nothing.
        m_doppelganger_spawnable_data = m_spawnable_data.Find(x => x.WorldObjectType == WorldObjectType.BossSlimeDoppelganger);

        return true;
    }

    protected override void on_murder(DamageEventData damage_event_data)
    {
        base.on_murder(damage_event_data);

		if (!m_can_split)
			return;

        // Only bosses that have a split state get this far. The body stops colliding and its AI
        // stops while the doppelgangers are spawned.
        Collider.enabled = false;

        if(m_ai_state_machine != null)
            m_ai_state_machine.stop();

        m_is_splitting_up = true;

        Cell search_cell = LevelCells.get_cell(Position);

        int column_index_from_left = search_cell.Column;
        // Columns left free to the right of the boss, from the grid's width less its own width. For
        // example, a 3-wide boss at column 4 gives 14-3-4 = 7.
        int column_index_from_right = LevelCells.NUM_COLUMNS - NumColumns - search_cell.Column;

        WorldObjectBossSlimeDoppelganger left_doppelganger = null;
        WorldObjectBossSlimeDoppelganger right_doppelganger = null;

        // The side with fewer free columns is searched first. For example, with 2 columns free on
        // the left and 7 on the right, the leftward search (-1 column) runs before the rightward
        // one.
        if (column_index_from_left > column_index_from_right)
        {
            left_doppelganger = find_spot_and_spawn_doppelganger(new IntVector2(1, 0));
            right_doppelganger = find_spot_and_spawn_doppelganger(new IntVector2(-1, 0));
        }
        else
        {
            right_doppelganger = find_spot_and_spawn_doppelganger(new IntVector2(-1, 0));
            left_doppelganger = find_spot_and_spawn_doppelganger(new IntVector2(1, 0));
        }

        // Siblings are linked only when both spawns succeed; a lone doppelganger keeps a null
        // Sibling.
        if (left_doppelganger != null && right_doppelganger != null)
        {
            left_doppelganger.Sibling = right_doppelganger;
            right_doppelganger.Sibling = left_doppelganger;
        }

        return;

    }
    /// <summary>
    /// Bosses without a split state spawn minions on every qualifying hit. Splitting bosses stop
    /// spawning minions once their HP is at or below the split threshold.
    /// </summary>
    protected override bool should_spawn_minions()
    {
		if(!m_can_split)
			return true;

        return (CurrentHP > m_hp_split_up_threshold);
    }

    /// <summary>
    /// Walks from search_start one direction step at a time, stopping at the grid edge (a null
    /// cell) or after MAX_FIND_SPOT_ITERATIONS cells. Each available cell becomes the candidate and
    /// the walk continues, so the result is the furthest free cell before the first Occupied cell
    /// met after a candidate exists. Returns null if no cell is ever free.
    /// </summary>
    private Cell find_doppelganger_spot(IntVector2 search_start, Footprint footprint, IntVector2 direction, bool should_make_space)
    {
        IntVector2 spawn_point = new IntVector2(search_start.X, search_start.Y);

        Cell cell = null;

        int total_iterations = 0;

        while (total_iterations < MAX_FIND_SPOT_ITERATIONS)
        {
            total_iterations++;

            Cell test_cell = LevelCells.get_cell(spawn_point);
            if (test_cell == null)
                break;

            CellAvailability cell_availability = LevelCells.is_space_available(test_cell, footprint);

            if (cell_availability == CellAvailability.Available)
            {
                cell = test_cell;
                spawn_point.X += direction.X;
                spawn_point.Y += direction.Y;
            }
            else
            {
                // Once a free cell is held, an Occupied cell ends the run; other unavailable
                // states are stepped over.
                if (cell_availability == CellAvailability.Occupied && cell != null)
                    break;

                // In make-space mode, it kills what it can in a footprint-sized block at this cell
                // and returns the cell at once if that frees it.
                if(should_make_space)
                {
                    // For example, a footprint 2 columns by 2 rows at column 5, row 3 gives bounds
                    // of columns 5 to 7 and rows 3 to 5.
                    CellBounds furthest_occupied_cell_bounds = new CellBounds
                    {
                        MinColumn = test_cell.Column,
                        MinRow = test_cell.Row,
                        MaxColumn = test_cell.Column + WorldObjectVisualDefinition.NUM_COLUMNS[footprint],
                        MaxRow = test_cell.Row + WorldObjectVisualDefinition.NUM_ROWS[footprint]
                    };

                    LevelCells.operate_on_cells(furthest_occupied_cell_bounds, attemp_to_make_space);

                    cell_availability = LevelCells.is_space_available(test_cell, footprint);

                    if (cell_availability == CellAvailability.Available)
                        return test_cell;
                }

                spawn_point.X += direction.X;
                spawn_point.Y += direction.Y;
            }
        }

        return cell;
    }

    /// <summary>
    /// Callback for operate_on_cells; tries both the current object and the pending object of each
    /// cell.
    /// </summary>
    private void attemp_to_make_space(Cell cell)
    {
        attempt_to_murder_world_object(cell.WorldObject);
        attempt_to_murder_world_object(cell.PendingWorldObject);
    }

    /// <summary>
    /// Spares other doppelgangers, so the second search cannot kill the first one spawned, and
    /// spares invulnerable objects. Every other object takes damage equal to its own current HP.
    /// </summary>
    private void attempt_to_murder_world_object(WorldObjectBase world_object)
    {
        if (world_object == null)
            return;

        if(world_object.WorldObjectType == WorldObjectType.BossSlimeDoppelganger)
            return;

        if (world_object.Vitality == Vitality.Invulnerable)
            return;

        DamageEventData damage_event_data = new DamageEventData
        {
            Culprit = this,
            Amount = world_object.CurrentHP
        };

        world_object.apply_damage(damage_event_data);
    }

    /// <summary>
    /// Searches from the boss's own cell, first without clearing anything, then with make-space as
    /// a fallback. The chosen cell is written into the shared doppelganger save data, so the second
    /// call overwrites the first spawn position. Returns null when there is no data or no cell, or
    /// when the spawned object is not a doppelganger.
    /// </summary>
    private WorldObjectBossSlimeDoppelganger find_spot_and_spawn_doppelganger(IntVector2 spawn_direction)
    {
        if (m_doppelganger_spawnable_data == null)
            return null;

        Cell cell = LevelCells.get_cell(Position);

        IntVector2 search_start = new IntVector2(cell.Column, cell.Row);

        Cell spawning_cell = find_doppelganger_spot(search_start, m_doppelganger_spawnable_data.Footprint, spawn_direction, false);

        if (spawning_cell == null)
            spawning_cell = find_doppelganger_spot(search_start, m_doppelganger_spawnable_data.Footprint, spawn_direction, true);


        if (spawning_cell != null)
        {
            m_doppelganger_spawnable_data.SpawnColumn = spawning_cell.Column;
            m_doppelganger_spawnable_data.SpawnRow = spawning_cell.Row;

            WorldObjectBase wo = MonoBehaviourSingleton<WorldObjectManager>.Instance.spawn_world_object(m_doppelganger_spawnable_data);

            WorldObjectBossSlimeDoppelganger doppleganger = wo as WorldObjectBossSlimeDoppelganger;

            if (doppleganger != null)
            {
                // The doppelganger travels from the boss's visual position and receives the boss's
                // minion data and the HP saved before the split.
                doppleganger.setup(VisualTransform.position, m_minion_spawnable_data, m_hp_before_spliting);
                return doppleganger;
            }
        }

        return null;
    }

}
