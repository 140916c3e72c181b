/*
 * Shows a level-unlock notice once Pending is set, only on the map screen with no popup or
 * tutorial active, then clears Pending.
 */
using UnityEngine;

public class PopupUnlockLevelComplete : PopupBase
{
	//Properties
	public static bool		Pending		{ get; set; }

	//Static Functions
	public static bool show_if_pending()
	{
		if (!Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		if (!MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMap>())
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupUnlockLevelComplete>().show();
		Pending						= false;
		return true;
	}
}
