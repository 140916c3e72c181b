/*
 * Plays the store side of the game on the host scene: lives and their refill, premium currency
 * purchases through AppStoreBilling, the sale and starter pack offers, the level lock paid for or
 * waited out, the offer wall and rewarded videos. Most tests begin on the map through start_on_map
 * and move time with run, or with pass, which lengthens the fixed step so hours of game time take
 * few frames. A purchase fails unless AppStoreBilling.approve_next_purchase was called just before
 * it, so one test can check both outcomes. Static switches on TapjoyPlugin and SponsorPayPlugin
 * are restored in finally blocks because they outlast a test.
 */
using System;
using Tapjoy;
using SponsorPay;
using UnityEngine;
using Xunit;
using static HostSteps;

/// <summary>
/// Lives, the store, sales and offers, level locks, rewarded video and the offer wall,
/// played on the host's scene as a player would.
/// </summary>
public class SceneStoreTests
{
	/// <summary>
	/// Looked up on every use, so it follows the manager created by each new start.
	/// </summary>
	static PlayerResourceManager s_resources { get { return MonoBehaviourSingleton<PlayerResourceManager>.Instance; } }

	/// <summary>Lets hours pass on the map: the fixed step grows with the frame, as no level is in play.</summary>
	static void pass(float seconds, float step)
	{
		// EngineHost.Run is given the same step. The finally puts fixedDeltaTime back to 0.02 even
		// if the run throws, because the value is global and later tests would otherwise run with
		// the long step. For example, pass(LIFE_REFILL_SECONDS + 1f, 10f) covers one refill plus a
		// second in ten-second steps.
		Time.fixedDeltaTime = step;
		try
		{
			EngineHost.Run(seconds, step);
		}
		finally
		{
			Time.fixedDeltaTime = 0.02f;
		}
	}

	static double seconds(Component ui)
	{
		// Parses m_label_timer as hours, minutes and seconds: "00:29:55" gives 0 * 3600 + 29 * 60
		// + 55 = 1795. A label without three numeric parts throws.
		string[] parts = text(ui, "m_label_timer").Split(':');
		return int.Parse(parts[0]) * 3600 + int.Parse(parts[1]) * 60 + int.Parse(parts[2]);
	}

	static T popup<T>() where T : PopupBase
	{
		// Returns the manager's popup of type T whether it is showing or not, so tests can assert
		// that IsShowing is false.
		return MonoBehaviourSingleton<PopupManager>.Instance.get<T>();
	}

	static string text(Component ui, string label)
	{
		// Find matches the child's name. A missing child or UILabel throws a
		// NullReferenceException rather than failing an assertion.
		return ui.transform.Find(label).GetComponent<UILabel>().text;
	}

	[Fact]
	public void with_no_life_left_a_level_opens_PopupLives_instead_and_a_refilled_life_closes_it()
	{
		start_on_map();
		// Removing the whole maximum leaves no lives, so click_pip(1) opens PopupLives in place of
		// PopupLevelReady.
		Assert.True(s_resources.remove_amount(PlayerResourceType.Lives, ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value, PlayerResourceSource.LevelSetup));
		Assert.True(HostScene.click_pip(1));
		Assert.True(popup<PopupLives>().IsShowing);
		Assert.False(popup<PopupLevelReady>().IsShowing);

		// One refill period plus a second restores exactly one life, and PopupLives closes by
		// itself.
		pass(PlayerResourceManager.LIFE_REFILL_SECONDS + 1f, 10f);
		Assert.Equal(1, amount(PlayerResourceType.Lives));
		Assert.False(popup<PopupLives>().IsShowing);
		Assert.True(HostScene.click_pip(1));
		Assert.True(popup<PopupLevelReady>().IsShowing);

		// The refill stops at the maximum.
		int max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value;
		// Without the cap, max + 1 refill periods would give more than max lives. For a max of 5
		// that is six periods, yet the count must stay at 5.
		pass(PlayerResourceManager.LIFE_REFILL_SECONDS * (max + 1), 60f);
		Assert.Equal(max, amount(PlayerResourceType.Lives));
	}

	[Fact]
	public void the_store_lists_its_offers_and_an_unpaid_purchase_fails_while_a_paid_one_grants_the_currency()
	{
		start_on_map();
		click("on_add_currency_premium_click");
		PopupCurrencyPremium store = popup<PopupCurrencyPremium>();
		Assert.True(store.IsShowing);
		WidgetProductIAP[] widgets = store.GetComponentsInChildren<WidgetProductIAP>();
		// The store lists six IAP widgets, with prices read from their m_label_price children.
		Assert.Equal(6, widgets.Length);
		Assert.Equal("0.99", text(widgets[0], "m_label_price"));
		Assert.Equal("99.99", text(widgets[5], "m_label_price"));

		int currency = amount(PlayerResourceType.CurrencyPremium);
		// Without approval, the purchase adds no currency and leaves NumPurchases at 0.
		// PopupPurchaseFailed shows over the store, and back returns to it.
		click("on_purchase_click");
		Assert.True(popup<PopupPurchaseFailed>().IsShowing);
		Assert.Equal(currency, amount(PlayerResourceType.CurrencyPremium));
		Assert.Equal(0, widgets[0].Product.NumPurchases);

		run("back");
		Assert.True(store.IsShowing);
		// Once approved, the first widget's product adds its Amount, counts one purchase and
		// replaces the store with PopupPurchaseSuccessful.
		AppStoreBilling.approve_next_purchase();
		click("on_purchase_click");
		Assert.Equal(currency + widgets[0].Product.Amount, amount(PlayerResourceType.CurrencyPremium));
		Assert.Equal(1, widgets[0].Product.NumPurchases);
		Assert.True(popup<PopupPurchaseSuccessful>().IsShowing);
		Assert.False(store.IsShowing);
	}

	[Fact]
	public void lives_bought_with_too_little_currency_open_the_currency_store_and_with_enough_refill_after_confirming()
	{
		start_on_map();
		int max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value;
		s_resources.remove_amount(PlayerResourceType.Lives, 2, PlayerResourceSource.LevelSetup);
		click("on_add_lives_click");
		ProductStandardPlayerResource lives = MonoBehaviourSingleton<ProductManager>.Instance.get_products(PlayerResourceType.Lives)[0];
		int price = lives.Price.ChangeAmount;
		// Two lives short, the price is in proportion to the missing lives: ceil(first price
		// variant * 2 / max). A variant of 10 and a max of 5 give ceil(4.0) = 4.
		Assert.Equal(Mathf.CeilToInt(ABVariables.PLAYER_RESOURCE_PRICES_LIVES[0].Value * 2f / max), price);

		int currency = amount(PlayerResourceType.CurrencyPremium);
		// This leaves the currency one below the price, so the purchase opens the premium store
		// and the lives stay at max - 2.
		s_resources.remove_amount(PlayerResourceType.CurrencyPremium, currency - price + 1, PlayerResourceSource.Shop);
		click("on_purchase_click");
		Assert.True(popup<PopupCurrencyPremium>().IsShowing);
		Assert.Equal(max - 2, amount(PlayerResourceType.Lives));

		// Crystals bought (a paid answer), then the lives: the success popup, filled while hidden, shows the lives.
		AppStoreBilling.approve_next_purchase();
		click("on_purchase_click");
		Assert.NotNull(popup<PopupPurchaseSuccessful>().GetComponentInChildren<WidgetProductIAP>());
		run("wait 2", "back");
		int crystals = amount(PlayerResourceType.CurrencyPremium);
		// Buying lives takes a purchase click and then a confirm click before the lives are
		// refilled and the price is taken.
		click("on_purchase_click");
		click("on_confirm_click");
		Assert.Equal(max, amount(PlayerResourceType.Lives));
		Assert.Equal(crystals - price, amount(PlayerResourceType.CurrencyPremium));
		PopupPurchaseSuccessful successful = popup<PopupPurchaseSuccessful>();
		Assert.True(successful.IsShowing);
		Assert.Null(successful.GetComponentInChildren<WidgetProductIAP>());
		Assert.Equal(lives.DisplayName, text(successful.GetComponentInChildren<WidgetProductPlayerResource>(), "m_label_title"));
		// A refill that stops at the limit raises no "maxed" message under it.
		run("back");
		// After the success popup is dismissed, no popup at all is active.
		Assert.False(MonoBehaviourSingleton<PopupManager>.Instance.is_any_active());

		// A lives product left without a variant keeps its own price.
		ProductStandardPlayerResource unpriced = new GameObject("unpriced").AddComponent<ProductStandardPlayerResource>();
		HostScene.set(unpriced, "m_amount", new PlayerResourceChangeData(PlayerResourceType.Lives, 1));
		HostScene.set(unpriced, "m_price", new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, 7));
		// Both private fields are written through HostScene.set before on_setup, so Price shows
		// what on_setup leaves in place.
		unpriced.on_setup();
		Assert.Equal(7, unpriced.Price.ChangeAmount);
	}

	[Fact]
	public void the_sale_starts_at_login_its_popup_and_the_starter_pack_count_down_and_the_pack_bought_grants_its_gifts()
	{
		start_on_map();
		Assert.True(IAPHelper.IsSaleActive);
		// At login the sale is already running, with six discounted premium products and its popup
		// pending.
		Assert.Equal(6, MonoBehaviourSingleton<ProductManager>.Instance.ProductsIAPCurrencyPremiumOnSale.Length);
		Assert.True(PopupSaleCurrencyPremium.Pending);

		// The sale popup waits for a moment with no screen up (in a level); here it is opened at once.
		PopupSaleCurrencyPremium sale = popup<PopupSaleCurrencyPremium>();
		sale.show();
		// During the sale the second widget's amount reads 825. The timer starts between 1790 and
		// 1800 seconds, and a 60-second wait lowers it by 59 to 61, which allows a second of
		// rounding either way.
		Assert.Equal("825", text(sale.GetComponentsInChildren<WidgetProductIAP>()[1], "m_label_amount"));
		double before = seconds(sale);
		Assert.InRange(before, 1790, 1800);
		run("wait 60");
		Assert.InRange(before - seconds(sale), 59, 61);
		run("back");

		// The starter pack waits while a resource is at its limit.
		Assert.True(PopupStarterPack.Pending);
		// With one life taken, no resource is at its limit, so show_pending_popups can show the
		// pack. Its eight-hour timer has already run for one to two minutes.
		s_resources.remove_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelSetup);
		MonoBehaviourSingleton<PopupManager>.Instance.show_pending_popups();
		run("wait 1");
		PopupStarterPack starter_pack = popup<PopupStarterPack>();
		Assert.True(starter_pack.IsShowing);
		Assert.InRange(seconds(starter_pack), 8 * 3600 - 120, 8 * 3600 - 60);

		// Bought, the pack grants its currency and its gifts and the offer ends.
		int currency = amount(PlayerResourceType.CurrencyPremium);
		int fireballs = amount(PlayerResourceType.PowerUpFireball);
		AppStoreBilling.approve_next_purchase();
		click("on_purchase_click");
		ProductIAPCurrencyPremium pack = MonoBehaviourSingleton<ProductManager>.Instance.get_product(ProductIAPCurrencyPremium.Variant.PackOne);
		int gift = Array.Find(pack.Gifts[0].PowerUps, x => x.PlayerResourceType == PlayerResourceType.PowerUpFireball).ChangeAmount;
		// The check is strict, so the pack must pay more currency than its Amount alone.
		Assert.True(currency + pack.Amount < amount(PlayerResourceType.CurrencyPremium));
		Assert.Equal(fireballs + gift, amount(PlayerResourceType.PowerUpFireball));
		Assert.True(MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedStarterPack);
		// A bought pack ends the StarterPack offer and closes its popup.
		Assert.False(StarterPack.Instance.is_active());
		Assert.False(starter_pack.IsShowing);
	}

	[Fact]
	public void a_running_starter_pack_is_offered_again_over_the_login_screen_at_a_restart()
	{
		string folder = new_save_folder();
		start_on_map(folder);
		// Taking a life before quitting leaves the pack's offer running when the save is loaded
		// again.
		s_resources.remove_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelSetup);
		EngineHost.Quit();

		// The start-up load closes what is showing; the pack follows the date reply and stays.
		HostScene.start(folder);
		run("wait 1");
		Assert.True(popup<PopupStarterPack>().IsShowing);
		run("wait 1");
		Assert.NotNull(showing<PopupStarterPack>());
		Assert.NotNull(showing<ScreenLogin>());
	}

	[Fact]
	public void a_sale_that_ends_unused_counts_as_ignored_and_a_premium_purchase_during_one_resets_the_count()
	{
		start_on_map();
		ProductManager products = MonoBehaviourSingleton<ProductManager>.Instance;
		// Running past the sale's remaining time in one-second steps ends it unused, which sets
		// NumSalesIgnored to 1 and UtilizedLastSale to false.
		pass(SaleCurrencyPremiumBase.TimeRemainingSeconds + 2f, 1f);
		Assert.Equal(1, products.NumSalesIgnored);
		Assert.False(products.UtilizedLastSale);
		// The A/B rule still holds, so a fresh half-hour sale follows.
		Assert.True(IAPHelper.IsSaleActive);
		Assert.True(SaleCurrencyPremiumBase.TimeRemainingSeconds > 1000f);

		AppStoreBilling.approve_next_purchase();
		// finalize_purchase is called directly on the Variant.Two product, without the store UI.
		// Half a second later the sale counts as used and the ignored count is back to 0.
		products.get_product(ProductIAPCurrencyPremium.Variant.Two).finalize_purchase();
		run("wait 0.5");
		Assert.True(products.UtilizedLastSale);
		Assert.Equal(0, products.NumSalesIgnored);
	}

	[Fact]
	public void an_unlock_level_blocks_progress_until_it_is_paid_for_or_its_timer_runs_out()
	{
		start_on_map();
		// Levels 1 and 2 done, as the debug widget's next-level button does it.
		LevelManager levels = MonoBehaviourSingleton<LevelManager>.Instance;
		// After the index is set and the scene has had half a second, click_pip(-2) opens
		// PopupUnlockLevel. Its timer starts within two seconds of ROADBLOCK_TIME_TO_WAIT.
		levels.debug_set_current_progression_index(2);
		run("wait 0.5");
		Assert.True(HostScene.click_pip(-2));
		PopupUnlockLevel unlock = popup<PopupUnlockLevel>();
		Assert.True(unlock.IsShowing);
		Assert.InRange(seconds(unlock), ABVariables.ROADBLOCK_TIME_TO_WAIT.Value - 2, ABVariables.ROADBLOCK_TIME_TO_WAIT.Value);
		int price = levels.LevelLock.Price;
		Assert.True(price > 0);

		int currency = amount(PlayerResourceType.CurrencyPremium);
		// One unit short of LevelLock.Price, unlocking sends the player to the premium store and
		// keeps the index at 2. Adding one unit makes the balance exactly the price, so unlocking
		// then leaves 0 and moves the index to 3.
		s_resources.remove_amount(PlayerResourceType.CurrencyPremium, currency - price + 1, PlayerResourceSource.Shop);
		click("on_unlock_click");
		Assert.True(popup<PopupCurrencyPremium>().IsShowing);
		Assert.Equal(2, levels.CurrentProgressionIndex);
		run("back");

		s_resources.add_amount(PlayerResourceType.CurrencyPremium, 1, PlayerResourceSource.Shop);
		click("on_unlock_click");
		Assert.Equal(3, levels.CurrentProgressionIndex);
		Assert.Equal(0, amount(PlayerResourceType.CurrencyPremium));
		Assert.True(popup<PopupUnlockLevelComplete>().IsShowing);

		// Away from the game for its day, the player finds the lock open on return.
		start_on_map();
		levels = MonoBehaviourSingleton<LevelManager>.Instance;
		levels.debug_set_current_progression_index(2);
		run("wait 0.5");
		Assert.True(HostScene.click_pip(-2));
		run("back");
		// A pause longer than the lock's wait opens the lock by the time the game has resumed for
		// two seconds, and the balance then reads 100.
		run("pause " + (ABVariables.ROADBLOCK_TIME_TO_WAIT.Value + 2));
		run("wait 2");
		Assert.Equal(3, levels.CurrentProgressionIndex);
		Assert.Equal(100, amount(PlayerResourceType.CurrencyPremium));
	}

	[Fact]
	public void offer_wall_points_become_currency_and_finished_videos_fill_the_reward_bar()
	{
		start_on_map();
		int currency = amount(PlayerResourceType.CurrencyPremium);
		try
		{
			// Points earned on the wall since the last reading are paid when the game comes back.
			run("wait 2");
			// TapPoints is a running total. Raising it by 30 and cycling a pause pays those 30
			// points as premium currency and opens PopupPlayerResourceOffer, and the finally puts
			// the total back to 0.
			TapjoyPlugin.TapPoints += 30;
			EngineHost.ApplicationPause(true);
			EngineHost.ApplicationPause(false);
			run("wait 3");
			Assert.Equal(currency + 30, amount(PlayerResourceType.CurrencyPremium));
			PopupPlayerResourceOffer offer = popup<PopupPlayerResourceOffer>();
			Assert.True(offer.IsShowing);

			run("wait 3");
			// Confirming the offer opens PopupWatchVideos with two videos to go. The first
			// finished video only moves the bar, and the second pays
			// VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.
			click("on_confirm_click");
			PopupWatchVideos videos = popup<PopupWatchVideos>();
			Assert.True(videos.IsShowing);
			Assert.Equal("2 videos to go!", text(videos, "m_label_progress"));

			click("on_watch_click");
			run("wait 5");
			Assert.True(videos.IsShowing);
			Assert.Equal("1 video to go!", text(videos, "m_label_progress"));
			Assert.Equal(currency + 30, amount(PlayerResourceType.CurrencyPremium));

			click("on_watch_click");
			run("wait 10");
			Assert.Equal(currency + 30 + ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value, amount(PlayerResourceType.CurrencyPremium));

			// The streak drops by one a minute left unwatched, however often the popup shows.
			Assert.Equal(3, HostScene.get(videos, "m_current_multiplier"));
			click("on_dismiss_click");
			// Dismissing and showing the popup again does not restart the minute. After 40 seconds
			// the multiplier is still 3, and after 70 in all it is 2.
			videos.show();
			run("wait 40");
			Assert.Equal(3, HostScene.get(videos, "m_current_multiplier"));
			run("wait 30");
			Assert.Equal(2, HostScene.get(videos, "m_current_multiplier"));
		}
		finally
		{
			TapjoyPlugin.TapPoints = 0;
		}
	}

	[Fact]
	public void with_no_video_to_show_PopupVideoNotReady_follows_and_an_aborted_video_grants_nothing()
	{
		// With no offers available, the watch click ends in PopupVideoNotReady within twelve
		// seconds.
		SponsorPayPlugin.OffersAvailable = false;
		try
		{
			start_on_map();
			int currency = amount(PlayerResourceType.CurrencyPremium);
			PopupWatchVideos videos = popup<PopupWatchVideos>();
			videos.show();
			click("on_watch_click");
			run("wait 12");
			Assert.True(popup<PopupVideoNotReady>().IsShowing);
			run("back");

			SponsorPayPlugin.OffersAvailable = true;
			// With AdsWatchedToEnd false, the video is aborted: no currency is paid, the videos
			// popup closes and PopupPlayerResourceOffer shows. Both static switches are put back
			// in finally.
			SponsorPayPlugin.AdsWatchedToEnd = false;
			videos.show();
			click("on_watch_click");
			run("wait 5");
			Assert.Equal(currency, amount(PlayerResourceType.CurrencyPremium));
			Assert.False(videos.IsShowing);
			Assert.True(popup<PopupPlayerResourceOffer>().IsShowing);
		}
		finally
		{
			SponsorPayPlugin.AdsWatchedToEnd = true;
			SponsorPayPlugin.OffersAvailable = true;
		}
	}
}
