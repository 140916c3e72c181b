/*
 * Hands collected loot's resource changes and screen position to on_loot_acquired_event listeners.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootEventData
{
	#region Properties
	public List<PlayerResourceChangeData> PlayerResources { get; set; }
	public Vector2 ScreenPosition { get; set; }
	#endregion
}
