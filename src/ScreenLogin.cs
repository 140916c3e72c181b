/*
 * Login screen whose buttons open the Facebook info, connecting and settings popups, or dismiss
 * the screen to play; back navigation opens the quit popup instead of leaving.
 */
using UnityEngine;
using Soomla.Profile;
using FullInspector;

public class ScreenLogin : ScreenBase {
	// Public (inspector).
	[SerializeField] private UILabel m_star_label;
	// Event handlers.
	public void on_facebook_info_click() {
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookInfo>().show();
	}
	public void on_login_click() {
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupFacebookConnecting>().show();
	}
	public void on_play_click() {
		dismiss();
	}
	public void on_settings_click() {
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupSettings>().show();
	}
	// UIBase.
	public override bool navigate_backwards() {
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuitGame>().show();
		return true;
	}
	// UIHelper.
	protected override void on_show_start() {
		base.on_show_start();
		// Shows the earned score tiers against three times the last level definition's
		// DisplayIndex; 57 earned with a DisplayIndex of 40 reads "57 / 120".
		m_star_label.text = string.Format("{0} / {1}",
			MonoBehaviourSingleton<LevelManager>.Instance.ScoreTiersEarned,
			GameHelper.last(MonoBehaviourSingleton<LevelManager>.Instance.LevelDefinitions).DisplayIndex * 3);
	}
}
