/*
 * Yes/no popup on top of the generic message popup. show stores a callback that the confirm button
 * runs, after dismissing the popup if the designer flag is set. The decline button and back
 * navigation only dismiss. In the editor, both answers are also reported through static events,
 * carrying the title text and the first message label's text.
 */
using System;
using UnityEngine;

/*============================================================================*/
/* PopupConfirmation                                                          */
/*============================================================================*/

public class PopupConfirmation : PopupGenericMessage
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/
	
	[SerializeField] private bool m_dismiss_on_confirm;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/	
	
	protected System.Action m_on_confirm;
	
	/*========================================================================*/
	/* EVENTS                                                                 */
	/*========================================================================*/
	
	public static event Action<string, string> editor_on_popup_confirmation_confirm_event;
	public static event Action<string, string> editor_on_popup_confirmation_decline_event;
	
	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/
	
	public void show(string title, string message, System.Action on_confirm)
	{
		// on_show_start clears m_on_confirm, so the callback is stored after showing; stored
		// earlier, it could be wiped by the show start.
		show(title, message);
		
		m_on_confirm = on_confirm;
	}
	
	public virtual void on_confirm_click()
	{
		// With the flag off, the popup stays open after confirming, and closing is left to the
		// callback or the player.
		if(m_dismiss_on_confirm)
		{
			dismiss();
		}
		
		if(m_on_confirm != null)
		{
			// The callback stays stored after running, so another confirm press while the popup is
			// open runs it again.
			m_on_confirm();
		}
		
		if(UnityEngine.Application.isEditor && editor_on_popup_confirmation_confirm_event != null)
		{
			// Only element 0 of the message labels is reported.
			editor_on_popup_confirmation_confirm_event(m_title_label.text, m_message_label[0].text);
		}
	}
	
	public virtual void on_decline_click()
	{		
		dismiss();
		
		if(UnityEngine.Application.isEditor && editor_on_popup_confirmation_decline_event != null)
		{
			editor_on_popup_confirmation_decline_event(m_title_label.text, m_message_label[0].text);
		}
	}
	
	public override bool navigate_backwards()
	{
		// If the base refuses to go back, the popup is left untouched and false is returned.
		if(!base.navigate_backwards())
		{
			return false;
		}
		
		on_decline_click();
		return true;
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	protected override void on_show_start()
	{
		base.on_show_start();

		// Any popup shown through the two-argument show starts with no callback left from an
		// earlier use.
		m_on_confirm = null;
	}
}
