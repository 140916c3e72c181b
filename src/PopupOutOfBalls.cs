/// <summary>
/// Offers ball products when the player runs out during a level. Declining, by the button or by
/// back navigation, opens the level-lose popup. Buying the first listed product while the popup is
/// showing activates every gifted power-up from that purchase and closes it. Other purchases, or
/// purchases made while hidden, are ignored.
/// </summary>
public class PopupOutOfBalls : PopupProducts
{
	public void on_decline_click()
	{
		dismiss();
		decline_product();
	}

	public override bool navigate_backwards()
	{
		if(!base.navigate_backwards())
		{
			return false;
		}

		decline_product();

		return true;
	}

	protected override void fetch_products()
	{
		m_products = MonoBehaviourSingleton<ProductManager>.Instance.get_products(PlayerResourceType.LevelBalls);
	}

	protected override void setup_listeners ()
	{
		base.setup_listeners ();

		ProductBase.on_purchased_event += on_purchase_listener;
	}

	private void decline_product()
	{
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupLevelLose>().show();
	}

	private void on_purchase_listener(ProductBase product)
	{
		if(!IsShowing)
		{
			return;
		}

		if(product != m_products[0])
		{
			return;
		}

		foreach(GiftWithPurchase gift in product.Gifts)
		{
			foreach(PlayerResourceChangeData change in gift.PowerUps)
			{
				PowerUpBase pu = MonoBehaviourSingleton<PowerUpManager>.Instance.get_power_up(change.PlayerResourceType);
				if(pu != null){
					pu.activate ();
				}
				
			}
		}

		dismiss();
	}
}
