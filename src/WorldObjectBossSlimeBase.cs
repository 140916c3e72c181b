/*
 * Provides base behaviour for boss slimes and their doppelgangers. When hit for positive damage
 * while alive and not traveling, the boss may start a coroutine that spawns minions near a grid
 * point lying opposite the hit direction. Each minion flies from the contact point to its cell.
 * FixedUpdate drives that travel and, on a cooldown, a chance to absorb nearby minions.
 * apply_sub_class_data supplies the spawnable list and minion data. on_spawned then calls
 * init_data, which enables absorb and split only if the AI state machine has the matching states.
 * init_data also subscribes the projectile listener, which reset_data later unsubscribes.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class WorldObjectBossSlimeBase : WorldObjectEnemy, IWorldObjectSpawner
{
	/// <summary>
	/// Gives readable names to AIStateType values, including the letter-named states used for
	/// intro, absorb and split.
	/// </summary>
	public enum AIStateTypeMapping
	{
		Invalid				= AIStateType.Invalid,
		Idle 				= AIStateType.Idle,
		UsePreviousState	= AIStateType.UsePreviousState,
		Moving				= AIStateType.Moving,
		LaunchProjectile	= AIStateType.LaunchProjectile,
		Hit					= AIStateType.Hit,
		Taunt				= AIStateType.Taunt,
		RecoverLaunchProjectile = AIStateType.RecoverLaunchProjectile,

		Intro				= AIStateType.I,
		AbsorbProc			= AIStateType.D,
		Split				= AIStateType.E,
	}

    [SerializeField]
    protected List<WorldObjectSaveDataSpawnable> m_spawnable_data = null;

    public List<WorldObjectSaveDataSpawnable> SpawnableData
    {
        get { return m_spawnable_data; }
    }

    [SerializeField]
    private int m_radius_spawn_search = 1;

    [SerializeField]
    private List<IntVector2> m_points_spawn_search = null;


    [SerializeField]
    private int m_minion_spawn_num = 1;
    
    [SerializeField]
    private float m_minion_spawn_delay = 1.0f;

    [SerializeField]
    private float m_minion_travel_time = 1.0f;
    
    [SerializeField]
    private float m_minion_spawn_time = 1.0f;

    [SerializeField]
    private int m_max_minions_to_absorb = 0;

    [SerializeField]
    private AnimationControllerSimple m_minion_animation_travel = null;

    [SerializeField]
    private AnimationControllerSimple m_minion_animation_spawn = null;

    [SerializeField]
    private DynamicDifficultyFloat m_absorb_radius = null;

    [SerializeField]
    private DynamicDifficultyFloat m_absorb_chance = null;

    [SerializeField]
    private DynamicDifficultyFloat m_absorb_cooldown = null;

    [SerializeField]
    private VisualEffectMiscellaneousType m_visual_effect_heal = VisualEffectMiscellaneousType.Invalid;
    
    /// <summary>
    /// Set after init_data has run in on_spawned; absorbing waits for it.
    /// </summary>
    protected bool m_has_spawned = false;

    /// <summary>
    /// Set in init_data from the AI states present, and cleared in reset_data.
    /// </summary>
    protected bool m_can_split = false;
    protected bool m_can_absorb = false;
    protected WorldObjectSaveDataSpawnable m_minion_spawnable_data = null;
    
    public float AbsorbRadius
    {
        get { return m_absorb_radius.Value; }
    }

    private float m_absorb_cooldown_current = 0.0f;

    private Vector3 m_latest_contact_point = Vector3.zero;
    /// <summary>
    /// Travel helpers for minions still flying to their cells; advanced in FixedUpdate and killed
    /// when the boss is murdered.
    /// </summary>
    private List<WorldObjectTraveler> m_traveling_minions = new List<WorldObjectTraveler>(10);
    /// <summary>
    /// Scratch list that add_available_cell refills for each minion.
    /// </summary>
    private List<Cell> m_available_cells = new List<Cell>(10);
    
    public void setup_minion_spawnable_data()
    {
        if(m_spawnable_data != null)
        {
            // Leaves the minion data null when there is no Enemy entry, which stops minion
            // spawning.
            m_minion_spawnable_data = m_spawnable_data.Find(x => x.WorldObjectType == WorldObjectType.Enemy);
        }
    }

    /// <summary>
    /// Negative amounts are heals: they show the heal effect and spawn nothing. Each qualifying hit
    /// starts its own coroutine, so rapid hits can run several spawns at once.
    /// </summary>
    public override void apply_damage(DamageEventData damage_event_data)
    {

        base.apply_damage(damage_event_data);
        
        if (IsTraveling)
            return;

        if (damage_event_data.Amount < 0)
        {
            MonoBehaviourSingleton<VisualEffectsManager>.Instance.spawn_visual_effect(m_visual_effect_heal, Center);
            return;
        }

        if (CurrentHP <= 0)
            return;

        if (should_spawn_minions())
            StartCoroutine(spawn_minions_coroutine(damage_event_data));

    }

    protected override void fetch_dynamic_dificulty_floats()
    {
        base.fetch_dynamic_dificulty_floats();

        // absorb
        DynamicDifficultyFloats.Add(m_absorb_radius);
        // Registers the three absorb values alongside the base values in the dynamic difficulty
        // list.
        DynamicDifficultyFloats.Add(m_absorb_chance);
        DynamicDifficultyFloats.Add(m_absorb_cooldown);
    }

    protected override bool apply_sub_class_data(WorldObjectSaveData data)
    {
        base.apply_sub_class_data(data);

        m_spawnable_data = data.SpawnableData;

        setup_minion_spawnable_data();

        return true;
    }

    protected override void on_spawned()
    {
        base.on_spawned();

        init_data();

        m_has_spawned = true;
    }

    protected override void on_murder(DamageEventData damage_event_data)
    {
        base.on_murder(damage_event_data);

        murder_all_traveling_minions();
    }

    protected virtual void init_data()
    {
        if(m_minion_animation_travel != null)
            m_minion_animation_travel.init();

        if(m_minion_animation_spawn != null)
            m_minion_animation_spawn.init();

        // The first absorb attempt comes after one full cooldown.
        m_absorb_cooldown_current = m_absorb_cooldown.Value;

        if (m_ai_state_machine != null)
        {
            if(m_ai_state_machine.has_state(AIStateType.D)) // absorb proc
                m_can_absorb = true;

            if (m_ai_state_machine.has_state(AIStateType.E)) // split
                m_can_split = true;
        }

		// Subscribed here and removed in reset_data, so a reset object stops receiving projectile
		// events.
		ProjectileBase.on_projectile_target_reached_event += on_projectile_target_reached_listener;
    }

    protected override void reset_data()
    {
        m_has_spawned = false;
        m_can_split = false;
        m_can_absorb = false;
        m_minion_spawnable_data = null;
        m_latest_contact_point = Vector3.zero;

        if (m_traveling_minions != null)
            m_traveling_minions.Clear();

        if (m_available_cells != null)
            m_available_cells.Clear();

        m_absorb_cooldown_current = 0.0f;

		ProjectileBase.on_projectile_target_reached_event -= on_projectile_target_reached_listener;

		base.reset_data();
    }

    protected virtual bool should_spawn_minions()
    {
        return true;
    }


    /// <summary>
    /// Walks the list backwards so RemoveAt keeps the remaining indices valid. A traveler that
    /// finishes its travel switches its enemy to the spawn animation and stays listed until it
    /// reports SpawnComplete. Returns false for an empty list; otherwise returns true once every
    /// entry has been removed.
    /// </summary>
    protected bool update_traveling_list(List<WorldObjectTraveler> traveling_list, AnimationControllerSimple spawn_animation, float delta_time)
    {
        if (traveling_list.Count == 0)
            return false;

        for (int i = traveling_list.Count - 1; i >= 0; i--)
        {
            WorldObjectTraveler traveling_helper = traveling_list[i];
            
            WorldObjectBase traveling_wo = traveling_helper.TravelingWorldObject;
            if (traveling_wo == null)
                continue;

            WorldObjectTraveler.TravelStatus travel_status = traveling_helper.update_traveling(Time.deltaTime);
            if (travel_status == WorldObjectTraveler.TravelStatus.TravelComplete)
            {
                WorldObjectEnemy traveling_enemy = traveling_wo as WorldObjectEnemy;
                if (traveling_enemy != null)
                {
                    traveling_enemy.stop_traveling();
                    if (traveling_enemy.Animation != null && spawn_animation != null)
                    {
                        spawn_animation.play_animation(traveling_enemy.Animation, traveling_helper.SpawnTime);
                        // Skips the removal check for this step; the entry leaves the list on a
                        // later SpawnComplete.
                        continue;
                    }
                }
            }

            if (travel_status == WorldObjectTraveler.TravelStatus.SpawnComplete)
            {
                traveling_list.RemoveAt(i);
            }
        }

        return traveling_list.Count == 0;
    }

    /// <summary>
    /// Gathers enemies that are not traveling and lie within AbsorbRadius, orders them into
    /// LaunchProjectile, and puts the boss into its absorb state if at least one was chosen.
    /// </summary>
    private void absorb_minions()
    {
        List<WorldObjectBase> enemies = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_world_objects(WorldObjectType.Enemy);

        List<WorldObjectEnemy> minions_to_absorb = new List<WorldObjectEnemy>(10);
        
        int num_to_absorb = 0;

        foreach (WorldObjectBase wo in enemies)
        {
            WorldObjectEnemy enemy = wo as WorldObjectEnemy;
            if (enemy == null)
                continue;

            if (enemy.IsTraveling)
                continue;

            // Scaling the offset shrinks the effective radius. With AbsorbRadius 4, an enemy 3.5
            // away counts as about 4.67 and is skipped, while one 2.9 away counts as about 3.87
            // and is taken.
            Vector3 diff = (enemy.Center - Center) * 1.3333334f;

            if(diff.sqrMagnitude < AbsorbRadius * AbsorbRadius)
            {
                num_to_absorb++;

                // The counter rises before the check, so at most m_max_minions_to_absorb are kept;
                // with a limit of 3, the fourth match ends the loop.
                if(num_to_absorb > m_max_minions_to_absorb)
                    break;
                minions_to_absorb.Add(enemy);
            }
        }
        
        foreach (WorldObjectEnemy minion in minions_to_absorb)
        {
            minion.set_ai_state(AIStateType.LaunchProjectile);
        }

        if (m_ai_state_machine != null && minions_to_absorb.Count > 0)
            m_ai_state_machine.set_ai_state(AIStateType.D /*Absorb Proc*/, false);
    }


    /// <summary>
    /// Ends every travel helper and deals int.MaxValue damage to each traveling object. The whole
    /// list is then cleared, including entries whose object was null.
    /// </summary>
    private void murder_all_traveling_minions()
    {
        for (int i = m_traveling_minions.Count - 1; i >= 0; i--)
        {
            WorldObjectTraveler traveler = m_traveling_minions[i];

            traveler.end_traveling();
            
            WorldObjectBase world_object = traveler.TravelingWorldObject;
            if (world_object == null)
                continue;

            world_object.stop_traveling();

            DamageEventData damage_event_data = new DamageEventData
            {
                Culprit = this,
                Amount = int.MaxValue
            };

            world_object.apply_damage(damage_event_data);
        }

        m_traveling_minions.Clear();
    }

    /// <summary>
    /// Callback for operate_on_cells that keeps cells where the minion footprint fits; it adds
    /// nothing while the minion data is null.
    /// </summary>
    private void add_available_cell(Cell cell)
    {
        if (cell == null)
            return;

        if (m_minion_spawnable_data == null)
            return;

        if (LevelCells.is_space_available(cell, m_minion_spawnable_data.Footprint) == CellAvailability.Available)
            m_available_cells.Add(cell);
    }

    /// <summary>
    /// Picks the search point whose direction from the boss's root cell best matches
    /// eject_direction, with ties going to the later point. If every point lies behind the boss
    /// (negative dot product), it falls back to the nearest point. For example, an eject direction
    /// of (1,0) with points right, up and left gives dot products 1, 0 and -1, so the right point
    /// wins.
    /// </summary>
    private bool find_minion_search_spawn_point(Vector3 eject_direction, out IntVector2 found_search_point)
    {
        found_search_point = new IntVector2(0, 0);

        if (m_points_spawn_search == null)
            return false;

        if (m_points_spawn_search.Count == 0)
            return false;

        if (CellCount == 0)
            return false;

        Cell area_cell = Cells[0, 0];

        if (!area_cell.IsRoot)
            return false;
        
        eject_direction.Normalize();

        Vector2 center_position = area_cell.Position;
        
        // Starting at 0 lets a point at exactly 90 degrees still count as a match.
        float highest_dot_product = 0.0f;
        float lowest_distance = float.MaxValue;

        IntVector2 closest_search_point = new IntVector2(0, 0);
        bool found_point = false;

        foreach (IntVector2 search_point in m_points_spawn_search)
        {
            Cell search_cell = LevelCells.get_cell(search_point);
            // Points off the grid are ignored; if every point is off the grid, the result is (0,0)
            // and true is still returned.
            if (search_cell == null)
                continue;

            Vector2 search_position = search_cell.Position;

            Vector2 search_position_diff = search_position - center_position;

            float distance_squared = search_position_diff.sqrMagnitude;

            search_position_diff.Normalize();

            if(distance_squared < lowest_distance)
            {
                closest_search_point = search_point;
                lowest_distance = distance_squared;
            }

            float dot_product = Vector2.Dot(eject_direction, search_position_diff);

            if (dot_product < 0)
                continue;

            if (dot_product < highest_dot_product)
                continue;

            highest_dot_product = dot_product;
            found_search_point = search_point;
            found_point = true;
        }

        if(!found_point)
            found_search_point = closest_search_point;

        return true;

    }

    private void update_absorb_minions(float delta_time)
    {
        if (!m_has_spawned)
            return;

        if (!m_can_absorb)
            return;

        if (MonoBehaviourSingleton<BallManager>.Instance.BallState != BallState.InPlay)
            return;

        m_absorb_cooldown_current -= delta_time;
        if (m_absorb_cooldown_current < 0.0f)
        {
            // The cooldown restarts after each expiry whether or not the roll succeeds. With a
            // cooldown of 5 and a chance of 0.3, there is a 30% try about every 5 seconds while
            // CurrentHP is below the integer value of Vitality.
            if (Random.value <= m_absorb_chance.Value && CurrentHP < (int)Vitality)
            {
                absorb_minions();
            }
            m_absorb_cooldown_current = m_absorb_cooldown.Value;
        }

    }

    /// <summary>
    /// Waits out any world pause, then requires both the hit direction and the contact point. The
    /// search point is chosen once and reused for every minion. Each minion takes a random free
    /// cell within m_radius_spawn_search of that point, spawns there and travels from the contact
    /// point.
    /// </summary>
    private IEnumerator spawn_minions_coroutine(DamageEventData damage_event_data)
    {
        while (Main.IsWorldPaused)
        {
            yield return new WaitForFixedUpdate();
        }

        if (!damage_event_data.Direction.HasValue || !damage_event_data.ContactPoint.HasValue)
        {
            yield break;
        }

        IntVector2 spawn_point_search_start;
        // The negated hit direction is used, so minions come out on the side opposite the
        // direction the hit travelled.
        if (!find_minion_search_spawn_point(-damage_event_data.Direction.Value, out spawn_point_search_start))
        {
            yield break;
        }

        for (int i = 0; i < m_minion_spawn_num; ++i)
        {
            Cell start_search_cell = LevelCells.get_cell(spawn_point_search_start);
            if (start_search_cell == null)
                break;

            m_available_cells.Clear();

            LevelCells.operate_on_cells(start_search_cell, m_radius_spawn_search, add_available_cell);

            // A minion with no free cell is skipped without the delay, so the next attempt runs at
            // once.
            if (m_available_cells.Count == 0)
                continue;

            int random_available_cell_index = Random.Range(0, m_available_cells.Count);
            Cell available_cell = m_available_cells[random_available_cell_index];

            if (available_cell == null)
                continue;

            if (m_minion_spawnable_data == null)
                continue;

            m_latest_contact_point = damage_event_data.ContactPoint.Value;

            // Written into the shared minion save data, so each spawn overwrites the previous
            // position.
            m_minion_spawnable_data.SpawnColumn = available_cell.Column;
            m_minion_spawnable_data.SpawnRow = available_cell.Row;

            WorldObjectBase minion_world_object = MonoBehaviourSingleton<WorldObjectManager>.Instance.spawn_world_object(m_minion_spawnable_data);

            if (minion_world_object != null)
            {
                minion_world_object.start_traveling();

                WorldObjectTraveler.Options traveling_object_options = new WorldObjectTraveler.Options
                {
                    StartPoint = m_latest_contact_point,
                    TravelTime = m_minion_travel_time,
                    SpawnTime = m_minion_spawn_time,
                    TravelingObject = minion_world_object
                };

                WorldObjectTraveler new_traveling_object = new WorldObjectTraveler(traveling_object_options);

                new_traveling_object.start_traveling();

                m_traveling_minions.Add(new_traveling_object);
            }

            yield return new WaitForSeconds(m_minion_spawn_delay);
        }
    }

	/// <summary>
	/// Forwards any projectile whose target is this object's VisualTransform to the projectile's
	/// hit handling; all other projectiles are ignored.
	/// </summary>
	private void on_projectile_target_reached_listener(ProjectileBase projectile)
	{
		if (projectile == null)
			return;
		if (projectile.Target == null)
			return;
		if (projectile.Target != VisualTransform)
			return;
		projectile.on_hit_world_object(this);
	}

	/// <summary>
	/// Both updates stop while the world is paused; the doppelganger subclass overrides this and
	/// calls it first.
	/// </summary>
	protected virtual void FixedUpdate()
	{
		if (Main.IsWorldPaused)
			return;

		update_absorb_minions(Time.deltaTime);
		update_traveling_list(m_traveling_minions, m_minion_animation_spawn, Time.deltaTime);
	}
}
