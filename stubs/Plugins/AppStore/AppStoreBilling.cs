// Stands in for the app-store billing services (Google Play, App Store, Amazon). No network and no
// payment: every purchase answers "not paid". Only a test's own call to approve_next_purchase lets
// the next purchase be paid. The store keeps what was paid and not consumed, for restores.
using System;
using System.Collections.Generic;

public static class AppStoreBilling
{
	static int s_approved_purchases;
	static List<string> s_owned = new List<string>();

	public static void initialize(Action on_ready)
	{
		PluginCallbacks.post(on_ready);
	}

	/// <summary>Answers (paid, reason) on the next frame.</summary>
	public static void purchase(string product_id, Action<bool, string> on_answer)
	{
		bool paid = s_approved_purchases > 0;
		if (paid)
		{
			s_approved_purchases--;
			s_owned.Add(product_id);
		}
		PluginCallbacks.post(() => on_answer(paid, paid ? null : "Payment was not made"));
	}

	public static void consume(string product_id)
	{
		s_owned.Remove(product_id);
	}

	public static void restore_transactions(Action<string[]> on_restored)
	{
		string[] owned = s_owned.ToArray();
		PluginCallbacks.post(() => on_restored(owned));
	}

	/// <summary>For tests only: the next purchase is answered paid.</summary>
	public static void approve_next_purchase()
	{
		s_approved_purchases++;
	}
}
