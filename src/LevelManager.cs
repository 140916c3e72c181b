/*
 * Keeps the ordered list of level definitions and the player's saved progression index, and moves
 * levels through pending, current and previous states. prep_level creates the level object or, for
 * unlock levels, a LevelLock; load_pending_level then promotes the pending pair to current in a
 * coroutine that sets up world objects, takes a life and starts music. Static events announce each
 * stage, and the listeners subscribed in Awake advance progression when the frontier level is
 * completed or its lock opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;

public class LevelManager : MonoBehaviourSingleton<LevelManager>
{
	#region Public Events
	
		public static event Action on_level_bootstrap_event;

		public static event Action<int, int> on_level_progression_event;

		public static event Action on_level_setup_start_event;

		public static event Action on_level_setup_complete_event;

		public static event Action<LevelQuitSource> on_level_quiting_event;

		public static event Action<LevelQuitSource> on_level_quit_event;

	#endregion
	
	#region Private Serialized Variables

		[SerializeField] private Transform		    m_temp_object_container					= null;
		[SerializeField] private EdgeCollider2D	    m_edge_left								= null;
		[SerializeField] private EdgeCollider2D	    m_edge_right							= null;
		[SerializeField] private EdgeCollider2D	    m_edge_top								= null;
		[SerializeField] private BoxCollider2D	    m_fail_zone								= null;
		[SerializeField] private GameObject		    m_faded_background_upper				= null;
		[SerializeField] private GameObject		    m_faded_background_lower				= null;
		[SerializeField] private List<LevelTypeRequirement> m_level_type_requirements			= null;
		[SerializeField] private List<LevelDefinition>		m_level_definitions					= null;
		
	#endregion
	
	#region Private Variables
	
		private LevelCelebration 	m_level_celebration = null;
		private LevelDefinition  	m_level_definition_bootstrap;

	#endregion

	#region Private Constants

		private const string MAX_LEVEL_SAVE_KEY = "LevelManager::MaxLevelCompleted";

	#endregion

    #region Public Accessors

		public LevelDefinition	CurrentLevelDefinition
		{
			get;
			private set;
		}

        public LevelBase        CurrentLevel
        {
            get;
            private set;
        }

        public LevelDefinition  PendingLevelDefinition
        {
            get;
            private set;
        }

        public LevelBase        PendingLevel
        {
            get;
            private set;
        }

        public LevelDefinition  PreviousLevelDefinition
        {
            get;
            private set;
        }

		public LevelLock		LevelLock
		{
			get;
			private set;
		}

		public int				CurrentProgressionIndex
		{
			// Index of the first level not yet completed; it equals the list count once every
			// level is done.
			get { return SaveSystem.get_int(MAX_LEVEL_SAVE_KEY, 0); }
			private set { SaveSystem.set_int(MAX_LEVEL_SAVE_KEY, value); }
		}

		public int				ScoreTiersEarned
		{
			get
			{
				int tiers = 0;
				// Adds the score tier, cast to int, of each level before the progression index, so
				// the index must not exceed the list count.
				for (int i = 0; i < CurrentProgressionIndex; i++)
				{
					tiers += (int)m_level_definitions[i].ScoreTier;
				}
				
				return tiers;
			}
		}

		public bool				IsPlayingCurrentLevel
		{
			get
			{
				// True only when the level being played is the frontier level, not a replay of an
				// earlier one.
				return CurrentLevelDefinition != null && CurrentLevelDefinition.Index == CurrentProgressionIndex;
			}
		}

		public LevelCelebration	LevelCelebration
		{
			get
			{
				if (m_level_celebration == null)
				{
					m_level_celebration = GetComponentInChildren<LevelCelebration>();
				}
				return m_level_celebration;
			}
		}

		public List<LevelDefinition> LevelDefinitions
		{
			get { return m_level_definitions; }
		}

		public EdgeCollider2D EdgeLeft
		{
			get { return m_edge_left; }
		}

		public EdgeCollider2D EdgeRight
		{
			get { return m_edge_right; }
		}

		public EdgeCollider2D EdgeTop
		{
			get { return m_edge_top; }
		}

		public BoxCollider2D FailZone
		{
			get { return m_fail_zone; }
		}

	#endregion

	public string[] get_level_definition_names()
	{
		string[] names = new string[m_level_definitions.Count];
		for (int i = 0; i < m_level_definitions.Count; i++)
		{
			names[i] = m_level_definitions[i].DisplayName;
		}
		
		return names;
	}

	public void toggle_faded_background_upper(bool active)
	{
		if (m_faded_background_upper != null)
		{
			m_faded_background_upper.SetActive(active);
		}
	}

	public void toggle_faded_background_lower(bool active)
	{
		if (m_faded_background_lower != null)
		{
			m_faded_background_lower.SetActive(active);
		}
	}

	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public void debug_set_current_progression_index(int index)
	{
		// Clamped to the last level, so a debug jump can never reach the all-complete index equal
		// to the list count.
		index = Mathf.Clamp(index, 0, m_level_definitions.Count - 1);
		if (index > CurrentProgressionIndex)
		{
			debug_increment_current_progression_index(index);
		}
		else if (index < CurrentProgressionIndex)
		{
			debug_decrement_current_progression_index(index);
		}
	}

	public bool is_level_type_available(LevelType level_type, int index)
	{
		// Find returns the first requirement for the type. A type with no requirement is always
		// available; one requiring 5 is unavailable at index 4.
		LevelTypeRequirement requirement = m_level_type_requirements.Find(x => x.LevelType == level_type);
		if (requirement == null)
		{
			return true;
		}
		
		return requirement.RequiredProgressionIndex <= index;
	}

	/// <summary>
	/// Applies any remote level order, sorts by weight, then gives each definition its list index
	/// and a display number that counts only non-unlock levels from 1. For types [Normal, Normal,
	/// UnlockLevel, Normal] this gives 1, 2, -1, 3.
	/// </summary>
	public void setup()
	{
		update_sort_weights();
		SortingHelper.sort(m_level_definitions, SortType.Weight);

		int index = 1;
		for (int i = 0; i < m_level_definitions.Count; i++)
		{
			m_level_definitions[i].setup(i, (m_level_definitions[i].LevelType == LevelType.UnlockLevel ? -1 : index));
			if (m_level_definitions[i].LevelType != LevelType.UnlockLevel)
			{
				index++;
			}
		}

		// The bounds check skips this once every level is complete. Preparing a frontier unlock
		// level creates its LevelLock so that its timer starts.
		if (CurrentProgressionIndex < m_level_definitions.Count && m_level_definitions[CurrentProgressionIndex].LevelType == LevelType.UnlockLevel)
		{
			prep_level( m_level_definitions[CurrentProgressionIndex] );
		}
	}

	public void quit_level(LevelQuitSource source)
	{
		if (CurrentLevel == null)
		{
			return;
		}

		// The quitting event is raised while CurrentLevel still exists; the quit event is raised
		// only after teardown.
		if (on_level_quiting_event != null)
			on_level_quiting_event(source);

        GameHelper.destroy_object(CurrentLevel);
        PreviousLevelDefinition = CurrentLevelDefinition;
        CurrentLevel = null;
        CurrentLevelDefinition = null;

		MonoBehaviourSingleton<SoundManager>.Instance.stop_music();

        toggle_faded_background_upper(false);
        toggle_faded_background_lower(false);

		System.GC.Collect();

		if (on_level_quit_event != null)
			on_level_quit_event(source);
    }

	public void prep_level(LevelDefinition level_definition)
	{
		// Preparing the same definition again keeps the existing objects. A null definition only
		// clears PendingLevelDefinition and leaves the earlier pending objects in place.
		if (PendingLevelDefinition == level_definition)
		{
			return;
		}
		
		PendingLevelDefinition = level_definition;
		if (PendingLevelDefinition == null)
		{
			return;
		}

        GameHelper.destroy_object(PendingLevel);
		GameHelper.destroy_object(LevelLock);
		LevelLock = null;

		// Unlock levels produce only a LevelLock and real levels only a LevelBase, so a null
		// LevelLock after this call means a playable level was prepared.
		if (level_definition.LevelType == LevelType.UnlockLevel)
		{
			LevelLock = MonoBehaviourSingleton<ResourceManager>.Instance.create<LevelLock>(PendingLevelDefinition.ResourceID, m_temp_object_container);
			if (LevelLock != null)
			{
				LevelLock.setup(PendingLevelDefinition.UniqueID);
			}
		}
		else
		{
			PendingLevel = MonoBehaviourSingleton<ResourceManager>.Instance.create<LevelBase>(PendingLevelDefinition.ResourceID, m_temp_object_container);
		}
	}

	[Conditional("UNITY_EDITOR")]
	public void editor_prep_level(LevelBase level)
	{
		if (m_level_definition_bootstrap == null)
		{
			// Built once, with an index equal to the list count and display number -1, so it sits
			// past every real level.
			m_level_definition_bootstrap = new LevelDefinition();
			m_level_definition_bootstrap.setup(m_level_definitions.Count, -1);
		}

		PendingLevelDefinition                = m_level_definition_bootstrap;
		PendingLevel                          = level;
		PendingLevel.transform.parent         = m_temp_object_container;

		if (on_level_bootstrap_event != null)
			on_level_bootstrap_event();
	}

    public void load_pending_level()
    {
        // Both parts must be prepared; otherwise the call does nothing.
        if (PendingLevel == null || PendingLevelDefinition == null)
        {
            return;
        }

		StartCoroutine(set_current_level_coroutine());
    }

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	void debug_increment_current_progression_index(int index)
	{
		// Walks forward one level at a time, marking each playable level as scored at tier One
		// with that tier's required score. The progression event is raised with +1 at every step.
		while (CurrentProgressionIndex < index)
		{
			prep_level(m_level_definitions[CurrentProgressionIndex]);
			if (LevelLock == null)
			{
				PendingLevelDefinition.ScoreTier           = ScoreTier.One;
				PendingLevelDefinition.Score               = PendingLevel.ScoreDefinition.get_required_score(PendingLevelDefinition.ScoreTier);
			}
			
			CurrentProgressionIndex++;

			if (on_level_progression_event != null)
				on_level_progression_event(CurrentProgressionIndex, 1);
		}
	}
	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	void debug_decrement_current_progression_index(int index)
	{
		while (CurrentProgressionIndex > index)
		{
			// The index is decremented before use, so the level being un-completed is the one
			// prepared and reset to no tier and score 0.
			prep_level(m_level_definitions[--CurrentProgressionIndex]);
			if (LevelLock == null)
			{
				PendingLevelDefinition.ScoreTier           = ScoreTier.Invalid;
				PendingLevelDefinition.Score               = 0;
			}

			if (on_level_progression_event != null)
				on_level_progression_event(CurrentProgressionIndex, -1);
		}
	}

	IEnumerator set_current_level_coroutine()
	{
		if (on_level_setup_start_event != null)
			on_level_setup_start_event();
		yield return new WaitForSeconds(0.1f);

        // The pending pair moves to current only after the short delay, after listeners have seen
        // the start event. A second load asked for within the delay finds it taken and stops.
        if (PendingLevel == null || PendingLevelDefinition == null)
            yield break;

        CurrentLevelDefinition = PendingLevelDefinition;
        CurrentLevel = PendingLevel;
        PendingLevelDefinition = null;
        PendingLevel = null;

		// World objects are loaded into the level before its own setup runs, and a life is taken
		// for every level started.
		MonoBehaviourSingleton<WorldObjectManager>.Instance.load_world_objects(CurrentLevel);
        CurrentLevel.setup();

        MonoBehaviourSingleton<PlayerResourceManager>.Instance.remove_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelSetup);

		// The second delay lets the asset unload queued for the next frame happen before the
		// forced collection.
		MonoBehaviourSingleton<ResourceManager>.Instance.unload_unused_assets_next_frame();
		yield return new WaitForSeconds(0.1f);

		System.GC.Collect();
        MonoBehaviourSingleton<SoundManager>.Instance.play_music(SoundType.MusicGameplay00);

		if (on_level_setup_complete_event != null)
			on_level_setup_complete_event();
    }

	/// <summary>
	/// Reads the remote order as one unique id per line and gives each matching definition its line
	/// number as its sort weight, so "a\nb\nc" weights a, b and c as 0, 1 and 2. Every id is
	/// checked before any weight is written, so an empty value, a count mismatch (a trailing
	/// newline adds an empty line) or an unknown id leaves the order unchanged.
	/// </summary>
	private void update_sort_weights()
	{
		if (string.IsNullOrEmpty(ABVariables.LEVEL_ORDER.Value))
		{
			return;
		}

		string[] level_order = ABVariables.LEVEL_ORDER.Value.Split(new char[] { '\n' });
		if (level_order.Length != m_level_definitions.Count)
		{
			return;
		}
		for (int i = 0; i < level_order.Length; i++)
		{
			LevelDefinition level = m_level_definitions.Find(p => p.UniqueID == level_order[i]);
			if (level == null)
			{
				return;
			}
		}
		for (int i = 0; i < level_order.Length; i++)
		{
			LevelDefinition level = m_level_definitions.Find(p => p.UniqueID == level_order[i]);
			level.SortWeight = i;
		}
	}

	#region Custom Events
	
		void on_all_objectives_complete_listener(ObjectiveBase final_objective)
		{
			// Adds back one life, matching the one taken at setup. Progression advances only when
			// the frontier level is completed, so replays do not move it.
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelComplete);

			if (CurrentLevelDefinition.Index == CurrentProgressionIndex)
			{
				CurrentProgressionIndex++;
				if (on_level_progression_event != null)
					on_level_progression_event(CurrentProgressionIndex, 1);
			}
		}

		void on_level_celebration_complete_listener()
		{
			CurrentLevelDefinition.score_level();
		}

		void on_level_lock_unlocked_listener(LevelLock level_lock)
		{
			// Uses the pending definition, which prep_level set when it created this lock, and
			// advances only if that level is the frontier.
			if (PendingLevelDefinition.Index == CurrentProgressionIndex)
			{
				CurrentProgressionIndex++;
				GameHelper.destroy_object(LevelLock);
				if (on_level_progression_event != null)
					on_level_progression_event(CurrentProgressionIndex, 1);
			}
		}
		
	#endregion

    void Awake()
    {
		// Registers this instance and subscribes the listeners that drive progression and scoring.
		MonoBehaviourSingleton<LevelManager>.Instance = this;

        LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
        LevelCelebration.on_level_celebration_complete_event += on_level_celebration_complete_listener;
		LevelLock.on_level_lock_unlocked_event += on_level_lock_unlocked_listener;
    }

	[Serializable]
	private class LevelTypeRequirement
	{
		[SerializeField] private int       m_required_progression_index = 0;
		[SerializeField] private LevelType m_level_type                 = LevelType.Invalid;

		public LevelType LevelType
		{
			get { return m_level_type; }
		}

		public int RequiredProgressionIndex
		{
			get { return m_required_progression_index; }
		}
	}
}
