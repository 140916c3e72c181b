/*
 * Quit confirmation: the quit button shows an in-progress display, disables this popup's input and
 * asks the application to quit.
 */
using UnityEngine;
using System.Collections;

public class PopupQuitGame : PopupBase
{
	//Members
	[SerializeField]		private GameObject		m_display_transaction_in_progress	= null;

	//Public Functions
	public void on_quit_game_click()
	{
		NGUITools.SetActive(m_display_transaction_in_progress, true);
		disable_input(this);
		Application.Quit();
	}

	private IEnumerator quit_coroutine()
	{
		yield return new WaitForFixedUpdate();
		MonoBehaviourSingleton<AdManager>.Instance.show_interstitial_and_quit(on_quit_cancelled);
	}

	private void on_quit_cancelled()
	{
		NGUITools.SetActive(m_display_transaction_in_progress, false);
		enable_input(this);
		dismiss();
	}
}
