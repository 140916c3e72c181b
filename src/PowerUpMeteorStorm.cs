/*
 * Rains a set number of meteors on the level grid, picking each target cell at random by weight,
 * with a random delay between drops and a faded upper background while the storm runs. Activation
 * starts a coroutine and returns false. The coroutine spawns until its count is used up, its pass
 * cap is reached, or a quit or all-objectives-complete event zeroes the count. It then waits until
 * no meteor is in flight, restores the background and calls on_activate_complete. Cell weights are
 * read live from each cell's current occupant.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpMeteorStorm : PowerUpBase
{
    [SerializeField]
    private Transform m_temp_object_container;

    [SerializeField]
    private ResourceID[] m_meteor_resource_ids;

    [SerializeField]
    private int m_meteor_count;

    [SerializeField]
    private float m_min_spawn_delay;

    [SerializeField]
    private float m_max_spawn_delay;

    [SerializeField]
    private int m_indestructable_weight;

    [SerializeField]
    private WorldObjectTypeWeight[] m_weights;

    [SerializeField]
    private float m_boss_hp_threshold;

    [SerializeField]
    private float m_min_meteor_speed;

    [SerializeField]
    private float m_max_meteor_speed;

    private int m_meteors_to_spawn;

    public override PlayerResourceType PlayerResourceType
    {
        get { return PlayerResourceType.PowerUpMeteorStorm; }
    }

    protected override bool on_activate()
    {
        // With nothing to spawn, activation returns true at once instead of starting the
        // coroutine.
        if (m_meteor_count <= 0)
        {
            return true;
        }

        StartCoroutine(spawn_meteors_coroutine());
        return false;
    }

    private List<WeightedCell> build_cell_list()
    {
        // Every cell of the level grid, column by column.
        List<WeightedCell> weighted_cells = new List<WeightedCell>(LevelCells.NUM_COLUMNS * LevelCells.NUM_ROWS);

        for (int column = 0; column < LevelCells.NUM_COLUMNS; column++)
        {
            for (int row = 0; row < LevelCells.NUM_ROWS; row++)
            {
                weighted_cells.Add(new WeightedCell(this, LevelCells.get_cell(column, row)));
            }
        }

        return weighted_cells;
    }

    private void spawn_meteor(WeightedCell target_cell)
    {
        ResourceID random_resource_id = GameHelper.get_random_entry(m_meteor_resource_ids);

        PowerUpMeteor meteor = ResourceManager.Instance.create<PowerUpMeteor>(
            random_resource_id, m_temp_object_container, false
        );

        if (meteor == null)
        {
            return;
        }

        // Speed is random between the configured bounds; a duration of 0 means the meteor did not
        // launch, so the cell is left untouched.
        float duration = meteor.spawn(target_cell.Cell, Random.Range(m_min_meteor_speed, m_max_meteor_speed));

        if (duration > 0f)
        {
            // Marks the cell taken for exactly the meteor's flight time, then frees it again.
            target_cell.Available = false;

            GameHelper.wait_while_paused(this, () =>
            {
                target_cell.Available = true;
            },
            duration, true);
        }
    }

    private IEnumerator spawn_meteors_coroutine()
    {
        List<WeightedCell> weighted_cells = build_cell_list();
        LevelManager.Instance.toggle_faded_background_upper(true);

        m_meteors_to_spawn = m_meteor_count;

        // Caps loop passes: the counter is decremented before the check, so a count of 3 allows at
        // most 5 passes, after which the storm ends even if meteors are left unspawned.
        int max_iterations = m_meteor_count * 2;

        while(m_meteors_to_spawn > 0)
        {
            // Safety check!
            max_iterations--;
            if (max_iterations == 0)
            {
                break;
            }

            // Only wait on subsequent spawn attempts.
            if (m_meteors_to_spawn < m_meteor_count)
            {
                yield return new WaitForSeconds(Random.Range(m_min_spawn_delay, m_max_spawn_delay));
            }

            while(Main.IsWorldPaused)
            {
                yield return new WaitForEndOfFrame();
            }

            // A null pick spawns nothing and leaves the count unchanged, so it is retried, but it
            // still uses up one pass of the cap.
            WeightedCell weighted_cell = WeightedObjectHelper.get_random_weighted_entry(weighted_cells);

            if (weighted_cell != null)
            {
                m_meteors_to_spawn--;
                spawn_meteor(weighted_cell);
            }
        }

        // The counter is static, so this also waits on meteors from any other source.
        while (PowerUpMeteor.NumActiveMeteors > 0)
        {
            yield return new WaitForEndOfFrame();
        }

        LevelManager.Instance.toggle_faded_background_upper(false);

        on_activate_complete();
    }

    private void on_level_quit_listener(LevelQuitSource source)
    {
        // Stopping the coroutine means the background reset and on_activate_complete at its end do
        // not run from this path.
        StopAllCoroutines();
        m_meteors_to_spawn = 0;
    }

    private void on_all_objectives_complete_listener(ObjectiveBase objective)
    {
        // Zeroing the count ends the spawn loop at its next check; meteors already falling still
        // land before completion.
        m_meteors_to_spawn = 0;
    }

    private void Awake()
    {
        LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
        LevelManager.on_level_quit_event += on_level_quit_listener;
    }

    [System.Serializable]
    private class WorldObjectTypeWeight
    {
        [SerializeField]
        private int m_weight;

        [SerializeField]
        private WorldObjectType m_world_object_type = WorldObjectType.Invalid;

        public WorldObjectType WorldObjectType
        {
            get { return m_world_object_type; }
        }

        public int Weight
        {
            get { return m_weight; }
        }
    }

    private class WeightedCell : IWeightedObject
    {
        private PowerUpMeteorStorm m_power_up;

        public WeightedCell(PowerUpMeteorStorm power_up, Cell cell)
        {
            m_power_up = power_up;
            Available = true;
            Cell = cell;
        }

        public bool Available { get; set; }

        public Cell Cell { get; set; }

        public int Weight
        {
            get
            {
                // Empty and invulnerable cells share one configured weight.
                if (Cell.WorldObject == null ||
                    Cell.WorldObject.Vitality == Vitality.Invulnerable)
                {
                    return m_power_up.m_indestructable_weight;
                }

                WorldObjectBase world_object = Cell.WorldObject;

                // Skips bosses whose CurrentHP divided by their Vitality value is under the
                // threshold: 30 over 100 against 0.5 gives 0.3, so the weight is 0.
                if (world_object.IsBoss && (float)world_object.CurrentHP / (float)world_object.Vitality < m_power_up.m_boss_hp_threshold)
                {
                    return 0;
                }

                // Uses the first entry whose type matches the occupant; types not listed get
                // weight 0.
                WorldObjectTypeWeight weight = System.Array.Find<WorldObjectTypeWeight>(m_power_up.m_weights, x =>
                {
                    return x.WorldObjectType == world_object.WorldObjectType;
                });

                if (weight == null)
                {
                    return 0;
                }

                return weight.Weight;
            }
        }
    }
}
