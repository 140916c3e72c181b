/*
 * Timed popup that states the current level's objective. The text is built from the level type and
 * the kingdom type for the level's index. Each designer-set visual mapping whose level type
 * matches is turned on and has its clip played, and every other mapping's visual is turned off.
 */
using System;
using UnityEngine;

/*============================================================================*/
/* PopupLevelObjective                                                        */
/*============================================================================*/

public class PopupLevelObjective : PopupTimed
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/
	
	[SerializeField] private PopupLevelObjective.VisualMapping[] m_mappings;
	[SerializeField] private Animation m_animation;
	[SerializeField] private UILabel m_label_objective;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	[Serializable]
	private class VisualMapping
	{
		[SerializeField] private GameObject m_visual;
		[SerializeField] private AnimationClip m_animation_clip;
		/// <summary>
		/// Defaults to LevelType.Invalid, so a mapping left unset in the inspector matches only an
		/// Invalid level type.
		/// </summary>
		[SerializeField] private LevelType m_level_type = LevelType.Invalid;

		public GameObject Visual
		{
			get{return m_visual;}
		}
		
		public LevelType LevelType
		{
			get{return m_level_type;}
		}

		public AnimationClip AnimationClip
		{
			get{return m_animation_clip;}
		}
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	protected override void on_show_start()
	{
		base.on_show_start();

		// Stopping first ends any clip still running from an earlier show.
		m_animation.Stop();

		LevelType type = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType;
		m_label_objective.text = StringDefinitions.build_description(type, MonoBehaviourSingleton<KingdomManager>.Instance.get_kingdom_type(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Index));

		foreach(VisualMapping mapping in m_mappings)
		{
			if(mapping.LevelType == type)
			{
				mapping.Visual.SetActive(true);

				// The clip is played by name, so it must be registered on m_animation. If several
				// mappings match, the last one's clip is left playing.
				m_animation.Play(mapping.AnimationClip.name);
			}
			else
			{
				// Non-matching visuals are switched off explicitly, so ones from a previous level
				// type do not stay visible.
				mapping.Visual.SetActive(false);
			}
		}
	}
}
