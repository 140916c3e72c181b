/*
 * Base for objectives that report Progress from 0 to 1. Subclasses call set_dirty when something
 * relevant happens. That queues one deferred check_for_completion, which raises the progress event
 * when the value changes. At 1 it instead removes listeners and raises the completion event a
 * single time.
 */
using System.Diagnostics;
using UnityEngine;

public abstract class ObjectiveBase : MonoBehaviour
{
	#region Events
	public static event System.Action<ObjectiveBase> on_objective_progress_change_event;
	public static event System.Action<ObjectiveBase> on_objective_completed_event;
	#endregion

	#region Attributes
	/// <summary>
	/// True while a check is queued, so several events before it runs queue only one check.
	/// </summary>
	bool m_dirty;
	float m_previous_progress;
	#endregion
	
	#region Properties
	/// <summary>
	/// Holds the last object reported; earlier objects in the same batch are overwritten.
	/// </summary>
	public WorldObjectBase DirtyInstigator { get; private set; }
	public abstract float Progress { get; }
	#endregion

	#region Public Interface
	public abstract void setup();
	#endregion

	#region Debug
	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public abstract void debug_complete();
	#endregion

	#region Helpers
	protected void check_for_completion()
	{
		m_dirty = false;
		float progress = Progress;

		// After progress reaches 1 nothing fires again, and an unchanged value is ignored; both
		// use exact float comparison.
		if (m_previous_progress == 1f || m_previous_progress == progress)
			return;

		m_previous_progress = progress;

		if (progress == 1f)
			finalize();
		else if (on_objective_progress_change_event != null)
			on_objective_progress_change_event(this);
	}
	protected void set_dirty(WorldObjectBase world_object)
	{
		DirtyInstigator = world_object;

		if (m_dirty)
			return;

		m_dirty = true;
		// Deferred through GameHelper.wait_to_call with zero delay instead of checking
		// immediately.
		GameHelper.wait_to_call(this, check_for_completion, 0f, false);
	}
	void finalize()
	{
		remove_listeners();
		if (on_objective_completed_event != null)
			on_objective_completed_event(this);
	}

	protected abstract void remove_listeners();
	void OnDestroy()
	{
		// The listeners are static events, so they must be detached when the objective is
		// destroyed.
		remove_listeners();
	}
	#endregion
}
