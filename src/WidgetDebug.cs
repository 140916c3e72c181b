using UnityEngine;

/// <summary>
/// Debug overlay buttons for development builds.
/// </summary>
public class WidgetDebug : MonoBehaviour
{
	#region Public Methods
	public void on_save_click()
	{
		MonoBehaviourSingleton<Main>.Instance.debug_save();
	}

	/// <summary>
	/// Unlocks the level after the current one.
	/// </summary>
	public void on_next_level_click()
	{
		LevelManager level_manager = MonoBehaviourSingleton<LevelManager>.Instance;
		level_manager.debug_set_current_progression_index(level_manager.CurrentProgressionIndex + 1);
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		NGUITools.SetActive(this, Debug.isDebugBuild);
	}
	#endregion
}
