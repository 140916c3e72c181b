/*
 * Timed popup for a lost level. It plays the game-over music when shown, and as soon as it starts
 * to dismiss it opens the level-failed popup, chaining the two.
 */
using UnityEngine;

/*============================================================================*/
/* PopupLevelLose                                                             */
/*============================================================================*/

public class PopupLevelLose : PopupTimed
{
	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/
	
	protected override void on_show_start()
	{
		base.on_show_start();

		MonoBehaviourSingleton<SoundManager>.Instance.play_music(SoundType.MusicGameOver00, false);
	}
	
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		
		// Opening PopupLevelFailed here means every way this popup closes leads to it.
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelFailed>().show();
	}
}
