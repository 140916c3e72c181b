/*
 * Opens the level-complete popup as soon as this timed popup starts dismissing.
 */
using UnityEngine;

public class PopupLevelWon : PopupTimed
{
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelComplete>().show();
	}
}
