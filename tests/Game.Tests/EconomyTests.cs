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
	public void spending_more_than_held_is_refused_and_lives_refill_no_further_than_the_maximum()
	{
		PlayerResourceManager resources = new_resources();
		int max = ABVariables.PLAYER_RESOURCE_LIVES_MAX.Value;
		int currency = resources.get_amount(PlayerResourceType.CurrencyPremium);
		Assert.False(resources.remove_amount(new PlayerResourceChangeData(PlayerResourceType.CurrencyPremium, currency + 1), PlayerResourceSource.Shop));
		Assert.Equal(currency, resources.get_amount(PlayerResourceType.CurrencyPremium));

		Assert.True(resources.remove_amount(PlayerResourceType.Lives, resources.get_amount(PlayerResourceType.Lives), PlayerResourceSource.LevelSetup));
		Assert.False(resources.remove_amount(PlayerResourceType.Lives, 1, PlayerResourceSource.LevelSetup));
		Assert.Equal(0, resources.get_amount(PlayerResourceType.Lives));

		EngineHost.Run(PlayerResourceManager.LIFE_REFILL_SECONDS * (max + 2), 60f);
		Assert.Equal(max, resources.get_amount(PlayerResourceType.Lives));
		Assert.True(resources.has_amount(PlayerResourceType.Lives, max));
	}
}
