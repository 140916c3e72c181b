/*
 * Applies a damage effect to every ball when activated and keeps it active until the ball state
 * changes away from InPlay, at which point it deactivates itself. It listens to BallManager from
 * Awake onward.
 */
using System;
using UnityEngine;

/// <summary>
/// Gives the balls in play an effect and its damage until the ball state leaves InPlay.
/// </summary>
public class PowerUpBall : PowerUpBase
{
	/// <summary>
	/// Flags, so both effects combine as 3.
	/// </summary>
	[Flags]
	public enum EffectType
	{
		None = 0,
		Fireball = 1,
		LightningBall = 2,
	}

	#region Editor Serialized Fields
	[SerializeField]
	PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
	[SerializeField]
	EffectType m_effect = EffectType.None;
	[SerializeField]
	int m_damage = 1;
	#endregion

	#region Attributes
	bool m_active;
	#endregion

	#region Properties
	public override PlayerResourceType PlayerResourceType { get { return m_player_resource_type; } }
	public override bool IsActive { get { return m_active; } }
	public EffectType Effect { get { return m_effect; } }
	public int Damage { get { return m_damage; } }
	#endregion

	#region Public Interface
	public override void deactivate()
	{
		base.deactivate();
		m_active = false;
	}
	#endregion

	#region Helpers
	protected override bool on_activate()
	{
		m_active = true;
		// Only balls present at activation are reached; FindObjectsOfType skips inactive objects.
		foreach (Ball ball in FindObjectsOfType(typeof(Ball)))
			ball.apply_power_up(this);
		return true;
	}

	void on_ball_state_changed_listener(BallState state)
	{
		// Ignored while inactive, so state changes between uses do nothing.
		if (m_active && state != BallState.InPlay)
			deactivate();
	}

	void Awake()
	{
		BallManager.on_ball_state_changed_event += on_ball_state_changed_listener;
	}
	#endregion
}
