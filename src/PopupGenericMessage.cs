/*
 * Popup that shows a title and a message. The show overload opens the popup and then writes the
 * texts. A null title label is skipped, and the message goes through UIHelper.set_text to the
 * label array.
 */
using UnityEngine;

/*============================================================================*/
/* PopupGenericMessage                                                        */
/*============================================================================*/

public class PopupGenericMessage : PopupBase
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/
	
	[SerializeField] protected UILabel m_title_label;
	
	[SerializeField] protected UILabel[] m_message_label;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/	

	public void show(string title, string message)
	{
		// The texts are written after show() returns.
		show();
		
		if(m_title_label != null)
			m_title_label.text = title;
		
		UIHelper.set_text(m_message_label, message);
	}
}
