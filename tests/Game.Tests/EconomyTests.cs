using System;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	static PlayerResourceManager new_resources()
	{
		EngineHost.Reset();
		PlayerResourceManager resources = new GameObject("resources").AddComponent<PlayerResourceManager>();
		resources.setup();
		resources.load();
		return resources;
	}

	[Fact]
	public void spending_more_than_held_is_refused_and_lives_refill_over_time_up_to_the_maximum()
	{
		PlayerResourceManager resources = new_resources();
		int max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value;
		int currency = resources.get_amount(PlayerResourceType.CurrencyPremium);
		Assert.False(resources.remove_amount(new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, currency + 1), PlayerResourceSource.Shop));
		Assert.Equal(currency, resources.get_amount(PlayerResourceType.CurrencyPremium));

		Assert.True(resources.remove_amount(PlayerResourceType.Lives, resources.get_amount(PlayerResourceType.Lives), PlayerResourceSource.LevelSetup));
		Assert.False(resources.remove_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelSetup));
		Assert.Equal(0, resources.get_amount(PlayerResourceType.Lives));

		EngineHost.Run(PlayerResourceManager.LIFE_REFILL_SECONDS + 1f, 10f);
		Assert.Equal(1, resources.get_amount(PlayerResourceType.Lives));

		EngineHost.Run(PlayerResourceManager.LIFE_REFILL_SECONDS * (max + 2), 60f);
		Assert.Equal(max, resources.get_amount(PlayerResourceType.Lives));
		Assert.True(resources.has_amount(PlayerResourceType.Lives, max));
	}

	[Fact]
	public void an_unpaid_purchase_grants_nothing_and_fails_and_only_a_paid_one_grants_its_currency()
	{
		PlayerResourceManager resources = new_resources();
		new GameObject("iap").AddComponent<IAPManager>();
		EngineHost.Step(0.1f);
		IAPOffer offer = IAPHelper.get_offer("CurrencyPremiumVariantOne");
		Assert.True(IAPHelper.PluginInitialized);
		int currency = resources.get_amount(PlayerResourceType.CurrencyPremium);

		int failures = 0, successes = 0;
		Action<string> on_failed = reason => failures++;
		Action<IAPOffer> on_successful = x => successes++;
		IAPHelper.on_purchase_failed_event += on_failed;
		IAPHelper.on_purchase_successful_event += on_successful;
		try
		{
			offer.purchase();
			EngineHost.Step(0.1f);
			Assert.Equal(1, failures);
			Assert.Equal(0, successes);
			Assert.Equal(currency, resources.get_amount(PlayerResourceType.CurrencyPremium));

			AppStoreBilling.approve_next_purchase();
			offer.purchase();
			EngineHost.Step(0.1f);
			Assert.Equal(1, successes);
			Assert.Equal(currency + offer.consumable_info["CurrencyPremium"], resources.get_amount(PlayerResourceType.CurrencyPremium));
		}
		finally
		{
			IAPHelper.on_purchase_failed_event -= on_failed;
			IAPHelper.on_purchase_successful_event -= on_successful;
		}
	}

	[Fact]
	public void a_sale_activates_its_offers_and_ends_when_its_time_runs_out()
	{
		EngineHost.Reset();
		new GameObject("iap").AddComponent<IAPManager>();
		SaleCurrencyPremiumBase.debug_end_early(2f);

		int changes = 0, endings = 0;
		Action<IIAPSale, IIAPSale> on_changed = (old_sale, new_sale) => changes++;
		Action on_ended = () => endings++;
		IAPHelper.on_active_sale_changed_event += on_changed;
		SaleCurrencyPremiumBase.on_currency_premium_sale_ended_event += on_ended;
		try
		{
			IAPHelper.process_sales();
			Assert.Equal(1, changes);
			Assert.True(IAPHelper.IsSaleActive);
			Assert.True(IAPHelper.is_on_sale("CurrencyPremiumVariantOne", "CurrencyPremiumSaleOne"));
			Assert.Same(IAPHelper.get_offer("CurrencyPremiumSaleOne"), IAPHelper.get_offer("CurrencyPremiumVariantOne", "CurrencyPremiumSaleOne"));

			EngineHost.Run(3f, 0.5f);
			Assert.Equal(1, endings);
			// The A/B rule still holds, so a fresh half-hour sale follows.
			Assert.True(SaleCurrencyPremiumBase.TimeRemainingSeconds > 1000f);
		}
		finally
		{
			IAPHelper.on_active_sale_changed_event -= on_changed;
			SaleCurrencyPremiumBase.on_currency_premium_sale_ended_event -= on_ended;
		}
	}

	[Fact]
	public void a_finished_video_grants_its_reward_once_and_an_aborted_one_none()
	{
		EngineHost.Reset();
		GCSponsorPay sponsor_pay = new GameObject("sponsor pay").AddComponent<GCSponsorPay>();
		GCVideoAds video_ads = new GameObject("video ads").AddComponent<GCVideoAds>();
		video_ads.setup();

		int rewards = 0, aborts = 0;
		Action<int> on_completed = points => rewards++;
		Action on_aborted = () => aborts++;
		GCVideoAds.on_video_completed_event += on_completed;
		GCVideoAds.on_video_aborted_event += on_aborted;
		try
		{
			SponsorPay.SponsorPayPlugin.AdsWatchedToEnd = false;
			video_ads.show_video();
			EngineHost.Run(20f, 0.5f);
			Assert.Equal(0, rewards);
			Assert.Equal(1, aborts);

			SponsorPay.SponsorPayPlugin.AdsWatchedToEnd = true;
			video_ads.show_video();
			EngineHost.Run(20f, 0.5f);
			Assert.Equal(1, rewards);
		}
		finally
		{
			SponsorPay.SponsorPayPlugin.AdsWatchedToEnd = true;
			GCVideoAds.on_video_completed_event -= on_completed;
			GCVideoAds.on_video_aborted_event -= on_aborted;
		}
	}
}
