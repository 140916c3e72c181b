/*
 * On activation grants the configured number of level balls through PlayerResourceManager, tagged
 * as a power-up activation.
 */
using UnityEngine;

/// <summary>
/// Adds NumBalls level balls.
/// </summary>
public class PowerUpLevelBalls : PowerUpBase
{
	#region Editor Serialized Fields
	/// <summary>
	/// Defaults to one extra ball per activation.
	/// </summary>
	[SerializeField]
	int m_num_balls = 1;
	#endregion

	#region Properties
	public override PlayerResourceType PlayerResourceType { get { return PlayerResourceType.PowerUpLevelBalls; } }
	public int NumBalls { get { return m_num_balls; } }
	#endregion

	#region Helpers
	protected override bool on_activate()
	{
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.LevelBalls, m_num_balls, PlayerResourceSource.PowerUpActivation);
		// Returns true on every activation.
		return true;
	}
	#endregion
}
