using System;
using UnityEngine;

/// <summary>
/// A resource type with a signed amount: a price, a reward, a gift or a loot drop. Never changed
/// once made; a new one replaces it.
/// </summary>
[Serializable]
public class PlayerResourceChangeData
{
	#region Editor Serialized Fields
	[SerializeField]
	private PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
	[SerializeField]
	private int m_change_amount;
	#endregion

	#region Properties
	public PlayerResourceType PlayerResourceType
	{
		get { return m_player_resource_type; }
	}
	public int ChangeAmount
	{
		get { return m_change_amount; }
	}
	#endregion

	public PlayerResourceChangeData(PlayerResourceType type, int amount)
	{
		m_player_resource_type = type;
		m_change_amount = amount;
	}
}
