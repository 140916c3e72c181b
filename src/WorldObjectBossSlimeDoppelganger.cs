/*
 * Drives a doppelganger spawned by a splitting boss. setup starts it traveling from the boss's
 * visual position. FixedUpdate advances that travel, switches to the spawn animation on arrival
 * and drops the helper once spawning completes. Every doppelganger reads and writes one static HP
 * value, so damage to one shows on all. A hit that would bring that value to zero first murders
 * the linked sibling.
 */
using UnityEngine;

public class WorldObjectBossSlimeDoppelganger : WorldObjectBossSlimeBase
{
    [SerializeField]
    private AnimationControllerSimple m_animation_travel = null;
    [SerializeField]
    private AnimationControllerSimple m_animation_spawn = null;

    /// <summary>
    /// Helper for this object's own flight; it is null once spawning completes or after a reset.
    /// </summary>
    private WorldObjectTraveler m_traveling_helper = null;

    private WorldObjectBossSlimeDoppelganger m_sibling = null;
    public WorldObjectBossSlimeDoppelganger Sibling
    {
        get { return m_sibling; }
        set { m_sibling = value; }
    }

    [SerializeField]
    private float m_travel_time = 1.0f;

    [SerializeField]
    private float m_spawn_time = 1.0f;

    public override WorldObjectType WorldObjectType
    {
        get { return WorldObjectType.BossSlimeDoppelganger; }
    }

    /// <summary>
    /// A single value shared by every doppelganger; each setup call overwrites it with its starting
    /// HP.
    /// </summary>
    static int s_current_doppleganger_hp = 0;

    public override int CurrentHP
    {
        get 
        {
            return s_current_doppleganger_hp;
        }
        protected set 
        {
            // Values above the integer value of Vitality are ignored, leaving the shared HP
            // unchanged.
            if (value > (int)Vitality)
                return;

            s_current_doppleganger_hp = value;
        }
    }

    protected override void on_spawned()
    {
        base.on_spawned();

        if (Animation != null && m_animation_travel != null)
        {
            m_animation_travel.play_animation(Animation, m_travel_time);
        }
    }

    public override void apply_damage(DamageEventData damage_event_data)
    {
        // Checked before the base damage using the predicted HP, so the sibling dies first. For
        // example, with shared HP 10, a hit of 10 murders the sibling and then applies the hit
        // here.
        if (CurrentHP - damage_event_data.Amount <= 0 && Sibling != null)
        {
            Sibling.murder_doppelganger(this);
        }

        base.apply_damage(damage_event_data);
    }
    
    /// <summary>
    /// Called by the boss right after spawning. It gives this doppelganger its own minion save data
    /// built from the boss's, then sets the shared HP.
    /// </summary>
    public void setup(Vector3 start_point, WorldObjectSaveDataSpawnable minion_spawnable_data, int starting_hp)
    {
        travel_to_spawn(start_point);

		m_minion_spawnable_data = new WorldObjectSaveDataSpawnable(minion_spawnable_data);

		CurrentHP = starting_hp;
    }

    protected override void fetch_dynamic_dificulty_floats()
    {
        base.fetch_dynamic_dificulty_floats();
    }

    protected override void reset_data()
    {
        // Clears the link so a reset doppelganger no longer murders its former partner.
        Sibling = null;
        m_traveling_helper = null;
        base.reset_data();
    }

    /// <summary>
    /// Murders this doppelganger directly with friendly-fire type, naming the sibling that is dying
    /// as culprit.
    /// </summary>
    void murder_doppelganger(WorldObjectBossSlimeDoppelganger culprit)
    {
        DamageEventData damage_event_data = new DamageEventData
        {
            Culprit = culprit,
            Victim = this,
            DamageType = DamageType.FriendlyFire
        };

        murder(damage_event_data);
    }

    void travel_to_spawn(Vector3 start_point)
    {
        setup_and_start_traveling_helper(start_point);

        start_traveling();
    }

    void setup_and_start_traveling_helper(Vector3 start_point)
    {
        WorldObjectTraveler.Options traveling_object_options = new WorldObjectTraveler.Options
        {
            StartPoint = start_point,
            TravelTime = m_travel_time,
            PathType = PathType.Linear,
            SpawnTime = m_spawn_time,
            TravelingObject = this
        };

        m_traveling_helper = new WorldObjectTraveler(traveling_object_options);

        if(m_traveling_helper != null)
        {
            m_traveling_helper.start_traveling();
        }
    }

    /// <summary>
    /// Base updates (absorb and minion travel) run first; this object's own travel runs only after
    /// spawning and while a helper exists.
    /// </summary>
    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (Main.IsWorldPaused)
            return;

        if (!m_has_spawned)
            return;

        if (m_traveling_helper == null)
            return;

        WorldObjectTraveler.TravelStatus travel_status = m_traveling_helper.update_traveling(Time.deltaTime);
        if (travel_status == WorldObjectTraveler.TravelStatus.TravelComplete)
        {
            if (Animation != null && m_animation_spawn != null)
            {
                m_animation_spawn.play_animation(Animation, m_spawn_time);
                // The helper stays until it reports SpawnComplete on a later step.
                return;
            }
        }

        if (travel_status == WorldObjectTraveler.TravelStatus.SpawnComplete)
        {
            m_traveling_helper.TravelingWorldObject.stop_traveling();
            m_traveling_helper = null;
        }
    }
}
