using System;

/// <summary>
/// The held amount of one resource, kept between 0 and its limit. Every change raises the static
/// event of its type with the new amount, the change and its source.
/// </summary>
public class PlayerResource
{
	#region Events
	public static event Action<int, int, PlayerResourceSource> on_currency_premium_changed_event;
	public static event Action<int, int, PlayerResourceSource> on_level_balls_changed_event;
	public static event Action<int, int, PlayerResourceSource> on_level_score_changed_event;
	public static event Action<int, int, PlayerResourceSource> on_lives_changed_event;
	public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_power_up_changed_event;
	/// <summary>
	/// Raised when an add finds the amount already at its limit; a partial add stops at the limit
	/// quietly, as a lives refill does.
	/// </summary>
	public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_overflow_event;
	#endregion

	#region Attributes
	private readonly PlayerResourceType m_type;
	private readonly int m_limit;
	private int m_amount;
	#endregion

	#region Properties
	public int Amount
	{
		get { return m_amount; }
		// Loading sets the amount quietly.
		set { m_amount = Math.Max(0, Math.Min(m_limit, value)); }
	}
	public bool IsMaxed
	{
		get { return m_amount >= m_limit; }
	}
	#endregion

	public PlayerResource(PlayerResourceType type, int limit)
	{
		m_type = type;
		m_limit = limit;
	}

	#region Public Methods
	public void add(int amount, PlayerResourceSource source)
	{
		int added = Math.Min(amount, m_limit - m_amount);
		if (added > 0)
		{
			m_amount += added;
			raise_changed(added, source);
		}

		if (added <= 0 && amount > 0 && on_resource_overflow_event != null)
		{
			on_resource_overflow_event(m_type, m_amount, amount, source);
		}
	}

	/// <summary>
	/// Refuses, changing nothing, when more is asked than is held.
	/// </summary>
	public bool remove(int amount, PlayerResourceSource source)
	{
		if (amount < 0 || amount > m_amount)
		{
			return false;
		}

		if (amount > 0)
		{
			m_amount -= amount;
			raise_changed(-amount, source);
		}
		return true;
	}
	#endregion

	#region Private Methods
	private void raise_changed(int delta, PlayerResourceSource source)
	{
		Action<int, int, PlayerResourceSource> changed = null;
		switch (m_type)
		{
			case PlayerResourceType.CurrencyPremium:	changed = on_currency_premium_changed_event;	break;
			case PlayerResourceType.LevelBalls:			changed = on_level_balls_changed_event;			break;
			case PlayerResourceType.LevelScore:			changed = on_level_score_changed_event;			break;
			case PlayerResourceType.Lives:				changed = on_lives_changed_event;				break;
		}

		if (changed != null)
		{
			changed(m_amount, delta, source);
		}
		else if (m_type > PlayerResourceType.PowerUpInvalid && on_power_up_changed_event != null)
		{
			on_power_up_changed_event(m_type, m_amount, delta, source);
		}
	}
	#endregion
}
