/*
 * Popup that dismisses itself after the serialized delay each time its show starts.
 */
using UnityEngine;

public class PopupTimed : PopupBase
{
	[SerializeField]		private float		m_dismiss_delay		= 0;

	//Parent Overrides
	protected override void on_show_start()
	{
		base.on_show_start();
		GameHelper.wait_to_call(this, dismiss, m_dismiss_delay);
	}
}
