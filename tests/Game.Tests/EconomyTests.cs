/*
 * Checks that a spend larger than the premium currency held is refused and changes nothing.
 */
using UnityEngine;
using Xunit;

public class EconomyTests
{
	[Fact]
	public void spending_more_than_held_is_refused_and_leaves_the_amount()
	{
		EngineHost.Reset();
		PlayerResourceManager resources = new GameObject("resources").AddComponent<PlayerResourceManager>();
		// setup, then load, in that order, before any amount is read.
		resources.setup();
		resources.load();
		int currency = resources.get_amount(PlayerResourceType.CurrencyPremium);
		// currency + 1 is one more than is held, so the call returns false.
		Assert.False(resources.remove_amount(new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, currency + 1), PlayerResourceSource.Shop));
		Assert.Equal(currency, resources.get_amount(PlayerResourceType.CurrencyPremium));
	}
}
