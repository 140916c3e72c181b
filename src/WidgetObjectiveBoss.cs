/*
 * Displays boss health as a row of pips, one pip per point of the bosses' combined vitality. Awake
 * must run first: it seeds the pip list with the left, center and right template sprites and
 * subscribes to damage and kill events. init checks that the level is a boss level, gets the total
 * HP from fetch_boss_hp, trims or clones pips to match vitality, sizes the background and grid,
 * and then calls refresh. refresh re-reads the HP, plays heal particles when HP has risen, colors
 * the visible pips by HP fraction and hides the pips beyond current HP.
 */
using System.Collections.Generic;
using UnityEngine;

public class WidgetObjectiveBoss : MonoBehaviour
{
	#region Private Serialized Variables
	
	[SerializeField] private Color m_color_low = Color.white;
	[SerializeField] private Color m_color_mid = Color.white;
	[SerializeField] private Color m_color_high = Color.white;
	[SerializeField] private GameObject m_node_heal = null;
	[SerializeField] private UIGrid m_grid = null;
	
	[SerializeField] private UISprite m_pip_background = null;
	[SerializeField] private UISprite m_pip_left = null;
	[SerializeField] private UISprite m_pip_center = null;
	[SerializeField] private UISprite m_pip_right = null;
	
	[SerializeField] private float m_percent_low = 0f;
	[SerializeField] private float m_percent_mid = 0f;
	
	[SerializeField] private int m_pip_width_center = 0;
	[SerializeField] private int m_pip_width_end = 0;
	
	#endregion

	#region Private Non-Serialized Variables
	
	private ParticleSystem[] m_particle_systems_heal = null;
	
	private List<UISprite> m_pips = null;
	
	private int m_current_hp = 0;
	private int m_vitality = 0;
	
	#endregion
	
	#region Main

	public void refresh()
	{
		int current_hp	= 0;
		
		// Vitality is re-read on every refresh, but the pip count is only rebuilt by init.
		fetch_boss_hp(out current_hp, out m_vitality);
		
		if (m_vitality == 0)
		{
			NGUITools.SetActive(this, false);
			return;
		}
		
		// HP rising between refreshes counts as a heal; the effect moves to the highest pip now
		// lit, so going from 3 to 5 HP places it on pip index 4.
		if (current_hp > m_current_hp)
		{
			// heal
			m_node_heal.transform.position = m_pips[current_hp - 1].transform.position;
			UIHelper.play_particles(m_particle_systems_heal);
		}
		
		m_current_hp = current_hp;
		
		// Example with m_percent_low 0.25 and m_percent_mid 0.5: 3 of 10 HP gives 0.3, which is
		// above low and not above mid, so the pips use the mid color.
		float percent_hp = m_current_hp / (float)m_vitality;
		
		Color pip_color = m_color_high;
		if (percent_hp <= m_percent_low)
		{
			pip_color = m_color_low;
		}
		else if (percent_hp <= m_percent_mid)
		{
			pip_color = m_color_mid;
		}
		
		for (int i = 0; i < m_pips.Count; i++)
		{
			// A pip shows only when i < current HP; with 3 HP, pips 0 to 2 show and the rest are
			// hidden.
			if (i > (m_current_hp - 1))
			{
				NGUITools.SetActive(m_pips[i], false);
			}
			else
			{
				NGUITools.SetActive(m_pips[i], true);
				
				// GetComponentsInChildren includes the pip's own sprite at index 0, so index 1 is
				// the first child sprite, which is the one that gets tinted.
				m_pips[i].GetComponentsInChildren<UISprite>()[1].color = pip_color;
			}
		}
	}
	
	public void init()
	{
		if (MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevel == null ||
			MonoBehaviourSingleton<LevelManager>.Instance.CurrentLevelDefinition.LevelType != LevelType.DestroyBoss)
		{
			NGUITools.SetActive(this, false);
			return;
		}
		
		NGUITools.SetActive(this, true);
		
		fetch_boss_hp(out m_current_hp, out m_vitality);
		
		if (m_vitality == 0)
		{
			NGUITools.SetActive(this, false);
			return;
		}
		
		// Start Clean
		int num_pips	= m_vitality;
		// This goes negative when more pips are needed; the loop below then does nothing and the
		// for loop adds pips instead.
		int pips_left 	= m_pips.Count - num_pips;
		
		// This pop is not destroyed, so the right cap from Awake is not lost; the for loop appends
		// m_pip_right again as the last pip. With 3 seeded pips and vitality 5, two remain, then
		// two center clones and the right cap are added.
		GameHelper.pop<UISprite>(m_pips);
		while (pips_left-- > 0)
		{
			UISprite pip = GameHelper.pop<UISprite>(m_pips);
			pip.transform.parent = null;
			GameHelper.destroy_object(pip);
		}
		
		// The two end caps plus center widths for the rest; ends of 20 and centers of 10 with 5
		// pips give 40 + 30 = 70.
		m_pip_background.width = (m_pip_width_end * 2) + ((num_pips - 2) * m_pip_width_center);
		m_grid.cellWidth = m_pip_width_center;
		
		for (int i = 0; i < num_pips; i++)
		{
			if (i >= m_pips.Count)
			{
				m_pips.Add(i >= (num_pips - 1) ? m_pip_right : GameHelper.clone<UISprite>(m_pip_center, true));
			}
			
			NGUITools.SetActive(m_pips[i], true);
		
			// Zero-padded names such as "07" keep the pips in index order when sorted by name.
			m_pips[i].name = i.ToString("00");
			
			m_pips[i].GetComponentsInChildren<UISprite>()[1].color = m_color_high;
			// Only the first and last pips use the end width, which matches the background width
			// computed above.
			m_pips[i].width = (i == 0 || i == num_pips - 1 ? m_pip_width_end : m_pip_width_center);
		}
		
		m_grid.Reposition();
		
		refresh();
	}
	
	/// <summary>
	/// Sums CurrentHP and Vitality over every boss. Bosses of type BossSlimeDoppelganger are
	/// counted only once in total, so several copies add the HP of the first copy only. Returns 0
	/// and 0 when there are no bosses.
	/// </summary>
	private void fetch_boss_hp(out int current_hp, out int vitality)
	{
		current_hp = 0;
		vitality = 0;
		
		bool slime_doppelganger_added = false;
		
		List<WorldObjectBase> bosses = MonoBehaviourSingleton<WorldObjectManager>.Instance.get_bosses();
		foreach (WorldObjectBase boss in bosses)
		{
			if (boss.WorldObjectType == WorldObjectType.BossSlimeDoppelganger)
			{
				// Only add the first instance
				if (slime_doppelganger_added)
				{
					continue;
				}
				
				current_hp	+= boss.CurrentHP;
				vitality 	+= (int)boss.Vitality;
				
				slime_doppelganger_added = true;
			}
			else
			{
				current_hp	+= boss.CurrentHP;
				vitality 	+= (int)boss.Vitality;
			}
		}
	}
	
	// Listener
    private void parse_damage_event_data(DamageEventData damage_event_data)
	{
		WorldObjectBase woBase = damage_event_data.Victim as WorldObjectBase;
		
		// Only hits on a boss change the pips; other victims, and victims that are not
		// WorldObjectBase, are ignored.
		if (woBase == null || !woBase.IsBoss)
        {
            // disregard
            return;
        }
		
		refresh();
	}

	private void on_world_object_damage_listener(DamageEventData damage_event_data)
	{
		parse_damage_event_data(damage_event_data);
	}
	
	private void on_world_object_murder_complete_listener(DamageEventData damage_event_data)
	{
		parse_damage_event_data(damage_event_data);
	}
	
	#endregion
	
	#region Main Methods
	
	private void Awake()
	{
		m_pips = new List<UISprite>(30);
		
		m_pips.Add(m_pip_left);
		m_pips.Add(m_pip_center);
		m_pips.Add(m_pip_right);
		
		m_particle_systems_heal = m_node_heal.GetComponentsInChildren<ParticleSystem>();
		
		UIHelper.stop_particles(m_particle_systems_heal, true);
		
		WorldObjectBase.on_world_object_damage_event += on_world_object_damage_listener;
		WorldObjectBase.on_world_object_murder_complete_event += on_world_object_murder_complete_listener;
	}

	#endregion
}
