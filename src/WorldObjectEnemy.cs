/*
 * Drives an enemy through the AI state components found among its children. The nested machine
 * keeps the current and previous state, ticks every state's cooldown each frame and updates the
 * current one. States report back through the on_ai_state_* and on_animation_* callbacks, which
 * choose the next state, restart a looping one, wake a resting enemy, fire a projectile or begin a
 * move. A move claims the target cells at once, and Update then glides the transform there.
 * on_spawned builds the machine; death stops it, and a reset or a won level drops it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A world object run by its child AI states. A finished state hands over to one of its weighted
/// branches; the Moving state walks the patrol waypoints or wanders, and the LaunchProjectile state
/// fires the object's ProjectileLauncherData.
/// </summary>
public class WorldObjectEnemy : WorldObjectBase
{
	#region Nested Types
	/// <summary>
	/// Holds the enemy's states and decides which one runs. At most one state is current, and a
	/// null current state means the enemy is resting.
	/// </summary>
	protected class AIStateMachine
	{
		List<AIStateBase> m_states;
		AIStateBase m_previous_state;

		public AIStateMachine(List<AIStateBase> states)
		{
			m_states = states;
		}

		public AIStateBase CurrentState { get; private set; }

		public bool has_state(AIStateType state_type)
		{
			return get_state(state_type) != null;
		}

		public AIStateBase get_state(AIStateType state_type)
		{
			return m_states.Find(x => x.AIStateType == state_type);
		}

		public void set_ai_state(AIStateType state_type, bool resume)
		{
			if (state_type == AIStateType.UsePreviousState)
			{
				// Example: after Idle, then Moving, then Hit, the previous state is Moving, so
				// UsePreviousState goes back to Moving; with no previous state it falls back to
				// Idle.
				state_type = m_previous_state != null ? m_previous_state.AIStateType : AIStateType.Idle;
			}

			AIStateBase state = get_state(state_type);
			// If the enemy has no state of that type, nothing changes: the current state keeps
			// running and the previous one is kept.
			if (state == null)
			{
				return;
			}

			// The outgoing state is stopped before the new one begins. Choosing the state that is
			// already current stops it, records it as previous and begins it again.
			if (CurrentState != null)
			{
				CurrentState.stop();
				m_previous_state = CurrentState;
			}

			CurrentState = state;
			CurrentState.begin(resume);
		}

		public void stop()
		{
			if (CurrentState != null)
			{
				CurrentState.stop();
			}
			CurrentState = null;
		}

		public void update(float delta_time)
		{
			// Cooldowns tick for every state even while none is current, so a resting enemy's
			// states still come off cooldown.
			m_states.ForEach(x => x.update_cooldown(delta_time));

			if (CurrentState != null && CurrentState.IsValid)
			{
				CurrentState.update(delta_time);
			}
		}
	}
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	List<MovementType> m_movement_types = new List<MovementType>();
	[SerializeField]
	List<IntVector2> m_waypoints = new List<IntVector2>();
	[SerializeField]
	AIVariant m_ai_variant = AIVariant.Invalid;
	[SerializeField]
	float m_move_speed = 1.5f; // cells per second
	#endregion

	#region Attributes
	protected AIStateMachine m_ai_state_machine;
	Animation m_animation;
	IntVector2 m_home;
	/// <summary>
	/// Values 0 to Waypoints.Count - 1 pick a waypoint and Waypoints.Count picks m_home. The value
	/// is -1 before the first patrol move.
	/// </summary>
	int m_waypoint_index;
	Vector3 m_move_start;
	float m_move_time;
	float m_move_duration;
	#endregion

	#region Properties
	public override WorldObjectType WorldObjectType { get { return WorldObjectType.Enemy; } }
	public AIVariant AIVariant { get { return m_ai_variant; } }
	public List<IntVector2> Waypoints { get { return m_waypoints; } }
	public Animation Animation
	{
		get
		{
			if (m_animation == null)
			{
				m_animation = GetComponentInChildren<Animation>();
			}
			return m_animation;
		}
	}
	#endregion

	#region Public Methods
	public bool has_movement(MovementType movement_type)
	{
		return m_movement_types.Contains(movement_type);
	}

	public void apply_data(WorldObjectSaveDataEnemy data)
	{
		m_ai_variant = data.AIVariant;
		m_waypoints = new List<IntVector2>(data.Waypoints);
	}

	public void set_ai_state(AIStateType state_type)
	{
		if (m_ai_state_machine != null)
		{
			m_ai_state_machine.set_ai_state(state_type, false);
		}
	}

	public override void apply_damage(DamageEventData damage_event_data)
	{
		base.apply_damage(damage_event_data);

		// A hit interrupts the current state only if the enemy survives, took positive damage, is
		// on its cells and has a Hit state. The interrupted state becomes the previous state.
		if (CurrentHP > 0 && damage_event_data.Amount > 0 && !IsTraveling && m_ai_state_machine != null && m_ai_state_machine.has_state(AIStateType.Hit))
		{
			m_ai_state_machine.set_ai_state(AIStateType.Hit, false);
		}
	}

	/// <summary>
	/// Picks the next state from the finished state's branches by weight, skipping states that are
	/// cooling down; with none to pick, the enemy idles.
	/// </summary>
	public virtual void on_ai_state_finished(AIStateBase ai_state)
	{
		// Reports from a state that is no longer current, such as one cut off by Hit, are ignored.
		if (m_ai_state_machine == null || m_ai_state_machine.CurrentState != ai_state)
		{
			return;
		}

		List<AIStateBranch> branches = ai_state.Branches != null ? ai_state.Branches.FindAll(is_branch_available) : new List<AIStateBranch>();
		// With no usable branch this gives null, and the enemy heads for Idle.
		AIStateBranch branch = branches.Count > 0 ? WeightedObjectHelper.get_random_weighted_entry(branches) : null;

		AIStateType next_state = branch != null ? branch.AIStateType : AIStateType.Idle;

		// Without a state to go to, the machine rests until a cooldown ends.
		if (next_state != AIStateType.UsePreviousState && !m_ai_state_machine.has_state(next_state))
		{
			m_ai_state_machine.stop();
		}
		else
		{
			m_ai_state_machine.set_ai_state(next_state, false);
		}
	}

	/// <summary>
	/// States that loop endlessly are not restarted by themselves.
	/// </summary>
	public void on_ai_state_loop(AIStateBase ai_state)
	{
		if (m_ai_state_machine != null && ai_state == m_ai_state_machine.CurrentState && ai_state.CurrentStatus == AIStateBase.Status.Finished)
		{
			ai_state.begin(false);
		}
	}

	/// <summary>
	/// A resting enemy takes up a state as soon as its cooldown is over.
	/// </summary>
	public void on_ai_state_cooldown(AIStateBase ai_state)
	{
		if (m_ai_state_machine != null && m_ai_state_machine.CurrentState == null && ai_state.IsValid)
		{
			m_ai_state_machine.set_ai_state(ai_state.AIStateType, false);
		}
	}

	public void on_animation_active_started(AIStateBase ai_state)
	{
		if (m_ai_state_machine == null)
		{
			return;
		}

		switch (ai_state.AIStateType)
		{
			case AIStateType.LaunchProjectile:
				ProjectileLauncherData launcher_data = GetComponent<ProjectileLauncherData>();
				if (launcher_data != null)
				{
					MonoBehaviourSingleton<ProjectileManager>.Instance.spawn(launcher_data, Center, SpawnSource.Normal);
				}
				break;

			case AIStateType.Moving:
				start_move(ai_state);
				break;
		}
	}

	public void on_animation_active_complete(AIStateBase ai_state)
	{
		// A glide still running when the animation ends snaps to the root cell, which start_move
		// has already set to the target.
		if (ai_state.AIStateType == AIStateType.Moving && m_move_duration > 0f)
		{
			m_move_duration = 0f;
			transform.position = Cells[0, 0].Position;
		}
	}
	#endregion

	#region Protected Methods
	protected override void on_spawned()
	{
		base.on_spawned();

		// Every child state is given this enemy before the machine is built, and the machine
		// starts in Idle. Without an Idle state, no state runs until a cooldown wakes one.
		List<AIStateBase> states = new List<AIStateBase>(GetComponentsInChildren<AIStateBase>());
		states.ForEach(x => x.init(this));
		m_ai_state_machine = new AIStateMachine(states);
		// Home is the spawn cell, and the index of -1 makes the first patrol move go to waypoint
		// 0.
		m_home = new IntVector2(Cells[0, 0].Column, Cells[0, 0].Row);
		m_waypoint_index = -1;
		m_ai_state_machine.set_ai_state(AIStateType.Idle, false);
	}

	protected override void on_murder(DamageEventData damage_event_data)
	{
		base.on_murder(damage_event_data);

		if (m_ai_state_machine != null)
		{
			m_ai_state_machine.stop();
		}
	}

	protected override void reset_data()
	{
		m_ai_state_machine = null;
		m_move_duration = 0f;
		base.reset_data();
	}

	protected override void fetch_dynamic_dificulty_floats()
	{
		base.fetch_dynamic_dificulty_floats();

		foreach (AIStateBase state in GetComponentsInChildren<AIStateBase>())
		{
			DynamicDifficultyFloats.AddRange(state.fetch_dynamic_difficulty_floats());
		}
	}
	#endregion

	#region Private Methods
	bool is_branch_available(AIStateBranch branch)
	{
		if (branch.AIStateType == AIStateType.UsePreviousState)
		{
			return true;
		}

		AIStateBase state = m_ai_state_machine.get_state(branch.AIStateType);
		// A state is offered only if the enemy has it, it is not cooling down and it is valid.
		return state != null && !state.IsCoolingDown && state.IsValid;
	}

	/// <summary>
	/// Claims the next cell of the patrol or of a random wander step, then glides there over the
	/// state's active animation.
	/// </summary>
	void start_move(AIStateBase ai_state)
	{
		Cell target = find_move_target();
		// No target, a state fixed in place or no cells means no move this time.
		if (target == null || ai_state.IsFixedPosition || Cells == null)
		{
			return;
		}

		m_move_start = transform.position;
		m_move_time = 0f;
		// Seconds equal world distance divided by (world units per cell times cells per second).
		// Example: two cells away at 1.5 cells per second gives 2 / 1.5 ≈ 1.33 s.
		m_move_duration = Vector3.Distance(m_move_start, target.Position) / (LevelCells.CELL_SIZE * m_move_speed);

		foreach (Cell cell in Cells)
		{
			if (cell.WorldObject == this)
			{
				cell.WorldObject = null;
				cell.IsRoot = false;
			}
		}
		// The new footprint is claimed at once, while the transform is still at the old place; the
		// glide in Update catches up. The old cells are released first, so old and new footprints
		// may overlap.
		for (int column = 0; column < NumColumns; column++)
		{
			for (int row = 0; row < NumRows; row++)
			{
				Cells[column, row] = LevelCells.get_cell(target.Column + column, target.Row + row);
				Cells[column, row].WorldObject = this;
			}
		}
		target.IsRoot = true;
	}

	Cell find_move_target()
	{
		Cell root = Cells[0, 0];

		if (has_movement(MovementType.Patrol) && m_waypoints.Count > 0)
		{
			// The patrol runs home, then each waypoint in turn, and starts over.
			m_waypoint_index = (m_waypoint_index + 1) % (m_waypoints.Count + 1);
			// With two waypoints the index runs 0, 1, 2, 0 from its start at -1, giving waypoint
			// 0, waypoint 1, home, waypoint 0.
			IntVector2 waypoint = m_waypoint_index < m_waypoints.Count ? m_waypoints[m_waypoint_index] : m_home;
			Cell target = LevelCells.get_cell(waypoint);
			// A target off the grid or without room yields null, but the index has still advanced,
			// so the next move tries the next stop.
			return (target != null && LevelCells.is_space_available(LevelCells.get_root_cell(waypoint, new IntVector2(root.Column, root.Row)), this, Mathf.Abs(waypoint.X - root.Column), Mathf.Abs(waypoint.Y - root.Row))) ? target : null;
		}

		bool eight_directions = has_movement(MovementType.EightDirectionWander);
		if (!eight_directions && !has_movement(MovementType.FourDirectionWander))
		{
			return null;
		}

		// Random.Range with int bounds excludes the upper bound, so each offset is -1, 0 or 1. In
		// four-direction mode y is drawn only when x is 0, so steps are never diagonal.
		int x = Random.Range(-1, 2);
		int y = (eight_directions || x == 0) ? Random.Range(-1, 2) : 0;
		IntVector2 step = new IntVector2(root.Column + x, root.Row + y);
		Cell step_cell = LevelCells.get_cell(step);
		// When both x and y are 0 the step is null, and the enemy stays put for this move.
		return (step_cell != null && (x != 0 || y != 0) && LevelCells.is_space_available(LevelCells.get_root_cell(step, new IntVector2(root.Column, root.Row)), this, Mathf.Abs(x), Mathf.Abs(y))) ? step_cell : null;
	}

	/// <summary>
	/// The level is won: the enemy stops acting and moving where it stands.
	/// </summary>
	void on_all_objectives_complete_listener(ObjectiveBase final_objective)
	{
		if (m_ai_state_machine != null)
		{
			m_ai_state_machine.stop();
			m_ai_state_machine = null;
		}
	}

	void Awake()
	{
		LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
	}

	void OnDestroy()
	{
		LevelBase.on_all_objectives_complete_event -= on_all_objectives_complete_listener;
	}

	void Update()
	{
		// A travelling enemy is not on its cells yet, so it neither acts nor moves.
		if (Main.IsWorldPaused || m_ai_state_machine == null || IsTraveling)
		{
			return;
		}

		m_ai_state_machine.update(Time.deltaTime);

		if (m_move_duration > 0f)
		{
			m_move_time += Time.deltaTime;
			// Vector3.Lerp clamps its fraction at 1, so the last frame lands exactly on the root
			// cell. Example: 0.67 s into a 1.33 s glide puts the enemy halfway.
			transform.position = Vector3.Lerp(m_move_start, Cells[0, 0].Position, m_move_time / m_move_duration);
			if (m_move_time >= m_move_duration)
			{
				m_move_duration = 0f;
			}
		}
	}
	#endregion
}
