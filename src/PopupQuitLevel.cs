/*
 * Confirms abandoning a level; both the quit button and back navigation end the level as abandoned
 * and show the map screen.
 */
using UnityEngine;

public class PopupQuitLevel : PopupBase
{
	public void on_quit_click()
	{
		dismiss();
		quit_level();
	}

	public override bool navigate_backwards()
	{
		// Back navigation quits only when the base accepted it.
		if (!base.navigate_backwards())
			return false;

		quit_level();
		return true;
	}

	private void quit_level()
	{
		MonoBehaviourSingleton<LevelManager>.Instance.quit_level(LevelQuitSource.LevelAbandoned);
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
	}

}
