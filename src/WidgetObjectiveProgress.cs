/*
 * Shows the current level's objective icon and progress text. Awake finds the child icon widget
 * and subscribes to level-setup and objective events. OnEnable and level setup rebuild both the
 * icon and the label from LevelManager's current level. Progress and completion events only
 * rewrite the label, using the objective that raised the event.
 */
using UnityEngine;

public class WidgetObjectiveProgress : MonoBehaviour 
{
	#region Private Serialized Variables

	[SerializeField] private UILabel m_label_progress = null;

	#endregion
	
	#region Private Non-Serialized Variables

	private WidgetObjectiveIcon m_widget_objective_icon = null;
	
	#endregion

	#region Main Methods
	
	public void on_click()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelObjective>().show();
	}
	
	private void refresh()
	{
		m_widget_objective_icon.populate(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType);
		// Only the first objective of the level is shown here, and CurrentLevel must already be
		// set when this runs.
		m_label_progress.text = StringDefinitions.build_progress(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel.Objectives[0]);
	}
	
	#endregion
	
	#region Listener

	private void on_level_setup_complete_listener()
	{
		refresh();
	}
	
	private void on_objective_progress_change_listener(ObjectiveBase objective)
	{
		// The label follows whichever objective raised the event, which is not necessarily
		// Objectives[0].
		m_label_progress.text = StringDefinitions.build_progress(objective);
	}

	private void on_objective_completed_listener(ObjectiveBase objective)
	{
		m_label_progress.text = StringDefinitions.build_progress(objective);
	}
	
	#endregion
	
	#region Monobehaviour Methods

	private void OnEnable()
	{
		refresh();
	}

	private void Awake()
	{
		m_widget_objective_icon = GetComponentInChildren<WidgetObjectiveIcon>();
		
		LevelManager.on_level_setup_complete_event += on_level_setup_complete_listener;
		ObjectiveBase.on_objective_completed_event += on_objective_completed_listener;
		ObjectiveBase.on_objective_progress_change_event += on_objective_progress_change_listener;
	}
	
	#endregion
}
