/*
 * Two-step chooser shown before a pending level loads. The first press sets the kingdom type for
 * the pending level's index and redraws the buttons as a level-type list. The second press sets
 * the pending level's type and dismisses, and dismissing loads the pending level. A button's index
 * in the list sorted once in Awake is what maps it to a kingdom definition or a LevelType value,
 * so the sorted button order must line up with that data. m_kingdom_set records which step is
 * current.
 */
using System;
using UnityEngine;

/*============================================================================*/
/* PopupBootstrap                                                             */
/*============================================================================*/

public class PopupBootstrap : PopupBase
{
	/*========================================================================*/
	/* DESIGNER                                                               */
	/*========================================================================*/
	
	[SerializeField] private UILabel m_label_description;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	private UIButton[] m_button_list;
	/// <summary>
	/// False during the kingdom step and true after a kingdom is picked; nothing here sets it back
	/// to false.
	/// </summary>
	private bool m_kingdom_set;

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	public void on_button_click()
	{
		// The pressed button is found by comparing each entry with UIButton.current, and its index
		// i selects the data.
		for(int i = 0; i < m_button_list.Length; i++)
		{
			if(m_button_list[i] == UIButton.current)
			{
				if(m_kingdom_set == false)
				{
					m_kingdom_set = true;
					MonoBehaviourSingleton<KingdomManager>.Instance.set_bootstrap_kingdom_type(MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition.Index, MonoBehaviourSingleton<KingdomManager>.Instance.KingdomDefinitions[i].KingdomType);

					refresh();
					break;
				}

				// Enum.GetValues orders values by their numeric value, so button i gets the i-th
				// LevelType in that order.
				MonoBehaviourSingleton<LevelManager>.Instance.PendingLevelDefinition.LevelType = (LevelType)Enum.GetValues(typeof(LevelType)).GetValue(i);
				dismiss();
				break;
			}
		}
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/

	protected override void on_show_start()
	{
		base.on_show_start();

		refresh();
	}
	
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();

		// Every dismissal loads the pending level, with whatever choices were made by then.
		MonoBehaviourSingleton<LevelManager>.Instance.load_pending_level();
	}
	
	protected override void Awake()
	{
		base.Awake();
	
		// refresh and on_button_click both index into this sorted list.
		m_button_list = SortingHelper.get_sorted_component_list<UIButton>(this);
	}

	/*========================================================================*/
	/*                                                                        */
	/*========================================================================*/
	
	private void refresh()
	{
		m_label_description.text = (m_kingdom_set ? "Level Type" : "Kingdom Type");

		Array level_type_values = Enum.GetValues(typeof(LevelType));
		
		for(int i = 0; i < m_button_list.Length; i++)
		{
			// All buttons are hidden first; only those with data behind them are shown again.
			NGUITools.SetActive(m_button_list[i], false);

			if(m_kingdom_set)
			{
				// All LevelType values except the last two get a button; with six values, buttons
				// 0 to 3 show.
				if(i < level_type_values.Length - 2)
				{					
					NGUITools.SetActive(m_button_list[i], true);
					m_button_list[i].GetComponentInChildren<UILabel>().text = level_type_values.GetValue(i).ToString();
				}
			}
			else if(i < MonoBehaviourSingleton<KingdomManager>.Instance.KingdomDefinitions.Count - 1)
			{		
				// In the kingdom step, every kingdom definition except the last gets a button;
				// with five definitions, buttons 0 to 3 show.
				NGUITools.SetActive(m_button_list[i], true);
				m_button_list[i].GetComponentInChildren<UILabel>().text = MonoBehaviourSingleton<KingdomManager>.Instance.KingdomDefinitions[i].KingdomType.ToString();
			}
		}
	}
}
