/*
 * Level-failed popup that shows the current level's name and objective. Quitting, by button or by
 * back navigation, quits the level with the LevelFailed source and shows the map. Retry needs a
 * life. Without one, it opens the lives popup and stays open. With one, it dismisses, quits with
 * LevelRetry, preps LevelManager's previous level definition and opens the level-ready popup.
 * Every dismissal stops the music.
 */
using System;
using UnityEngine;

/*============================================================================*/
/* PopupLevelFailed                                                           */
/*============================================================================*/

public class PopupLevelFailed : PopupBase
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/
	
	[SerializeField] private UILabel m_label_title;
	[SerializeField] private UILabel m_label_objective;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	public void on_quit_click()
	{
		dismiss();

		quit_level();
	}
	
	public override bool navigate_backwards()
	{
		if(!base.navigate_backwards())
		{
			return false;
		}

		// The level is quit only when the base accepted going back.
		quit_level();
		return true;
	}

	public void on_retry_click()
	{
		// With no life available, the popup stays open behind the lives popup.
		if(!MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(PlayerResourceType.Lives, 1))
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLives>().show();
		}
		else
		{
			dismiss();

			// The quit comes before prep_level, and the retry uses PreviousLevelDefinition rather
			// than CurrentLevelDefinition.
			MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.LevelRetry);
			MonoBehaviourSingleton<LevelManager>.Instance.prep_level(MonoBehaviourSingleton<LevelManager>.Instance.PreviousLevelDefinition);

			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelReady>().show();
		}
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	protected override void on_show_start()
	{
		base.on_show_start();

		m_label_title.text = MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.DisplayName;
		// The objective combines the level type with the kingdom type stored for the level's
		// index.
		m_label_objective.text = StringDefinitions.build_description(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType,
			MonoBehaviourSingleton<KingdomManager>.Instance.get_kingdom_type(MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.Index));

	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// The music stops as soon as closing starts, on every path that dismisses.
		MonoBehaviourSingleton<SoundManager>.Instance.stop_music(true, 0.0f);
	}

	private void quit_level()
	{
		// Level Manager
		MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.LevelFailed);
			
		// Screens
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
	}
}
