/*
 * Power-up product popup that opens the level-ready popup whenever it is dismissed.
 */
using UnityEngine;

public class PopupPowerUpPreLevel : PopupPowerUpProduct
{
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelReady>().show();
	}
}
