using UnityEngine;
using System.Collections;
using System;
using System.Diagnostics;

/// <summary>
/// Half-hour premium-currency sale whose remaining time is saved, so it carries over between
/// sessions.
/// </summary>
public abstract class SaleCurrencyPremiumBase : IAPSale
{
	#region Save Keys
	const string TIME_REMAINING_SECONDS_SAVE_KEY = "SaleCurrencyPremium::TimeRemainingSeconds";
	#endregion

	#region Static Events
	public static event Action on_currency_premium_sale_started_event;
	public static event Action on_currency_premium_sale_ended_event;
	#endregion
	
	#region Consts
	const float DEACTIVATION_COROUTINE_POLL_RATE = 1.0f; // In seconds.
	const float SALE_DURATION_SECONDS = 1800.0f; // In seconds.
	#endregion
	
	#region Properties
	/// <summary>
	/// Only decreases while the poll coroutine runs, so time the app spends closed is not
	/// subtracted.
	/// </summary>
	public static float TimeRemainingSeconds
	{
		get { return SaveSystem.get_float(TIME_REMAINING_SECONDS_SAVE_KEY, 0.0f); }
		private set { SaveSystem.set_float(TIME_REMAINING_SECONDS_SAVE_KEY, value); }
	}
	#endregion

	[Conditional("DEBUG"), Conditional("UNITY_EDITOR")]
	public static void debug_apply_conditions()
	{
	}
	[Conditional("UNITY_EDITOR"), Conditional("DEBUG")]
	public static void debug_end_early(float seconds)
	{
		TimeRemainingSeconds = seconds;
	}

	#region Static Functions
	public static bool are_sale_conditions_met()
	{
		// If the sale was already active last, keep it active until the timer runs out.
		if (TimeRemainingSeconds > 0.0f)
		{
			return true;
		}

		// With no time left, a new sale starts only when the remote test value enables it.
		return ABVariables.SALE_ACTIVATION_CURRENCY_PREMIUM.Value;
	}
	#endregion

	#region Abstract Functions
	public override bool should_activate()
	{
		return are_sale_conditions_met();
	}
	
	protected override void activate_internal()
	{
		// Only activate the timer if it is has not started (i.e. this is the first time it's being activated in 30 minutes.
		if (TimeRemainingSeconds <= 0.0f)
		{
			// Start Timer.
			TimeRemainingSeconds = SALE_DURATION_SECONDS;
			
			if (on_currency_premium_sale_started_event != null)
			{
				on_currency_premium_sale_started_event();
			}
		}
		
		// Start checking for deactivation.
		StopAllCoroutines();
		// Runs after StopAllCoroutines, so only one loop decrements the timer.
		StartCoroutine(check_for_deactivation_coroutine());
	}
	protected override void deactivate_internal()
	{
	}
	#endregion

	#region Coroutines
	private IEnumerator check_for_deactivation_coroutine()
	{
		while (TimeRemainingSeconds > 0.0f)
		{
			// Each pass subtracts a whole second, whatever time actually elapsed.
			yield return new WaitForSeconds(DEACTIVATION_COROUTINE_POLL_RATE);

			// We are subtracting in seconds.
			TimeRemainingSeconds -= 1.0f;
		}

		// Listeners run before the timer is zeroed and sales are processed again.
		if (on_currency_premium_sale_ended_event != null)
		{
			on_currency_premium_sale_ended_event();
		}

		// The loop can leave a negative value, so the timer is set to exactly 0.
		TimeRemainingSeconds = 0.0f;

		IAPHelper.process_sales();
	}
	#endregion
}
