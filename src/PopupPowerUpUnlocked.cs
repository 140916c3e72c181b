/*
 * Announces a power-up whose required progression index equals the current one. check_status takes
 * the first match from PowerUpManager into Pending unless its per-type suppress flag is saved.
 * show_if_pending shows it when no popup or tutorial is active. Dismissing saves the flag, so each
 * resource type is announced once.
 */
using UnityEngine;

public class PopupPowerUpUnlocked : PopupPowerUpProduct
{
	//Static Variables
	private const string	SUPPRESS_SAVE_KEY	= "PopupPowerUpUnlocked::Suppress{0}";

	//Properties
	public static PowerUpBase	Pending			{ get; set; }

	//Static Functions
	public static void check_status()
	{
		// Cleared first so an entry from an earlier check never survives a failed match.
		Pending										= null;
		PowerUpBase	power_up						= MonoBehaviourSingleton<PowerUpManager>.Instance.PowerUps.Find(x => x.RequiredProgressionIndex == MonoBehaviourSingleton<LevelManager>.Instance.CurrentProgressionIndex);
		if (power_up == null)
			return;

		if (SaveSystem.get_bool(string.Format(SUPPRESS_SAVE_KEY, power_up.PlayerResourceType.ToString())))
			return;

		Pending										= power_up;
	}

	public static bool show_if_pending()
	{
		if ((Pending == null) || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPowerUpUnlocked>().show(Pending);
		Pending										= null;
		return true;
	}

	//Event Handlers
	protected override void on_show_start()
	{
		base.on_show_start();

		// Replaces the description the base set with the resource display name.
		m_label_description.text						= StringDefinitions.DISPLAY_NAMES_PLAYER_RESOURCE[m_power_up.PlayerResourceType];
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		SaveSystem.set_bool(string.Format(SUPPRESS_SAVE_KEY, m_power_up.PlayerResourceType.ToString()), true);
	}
}
