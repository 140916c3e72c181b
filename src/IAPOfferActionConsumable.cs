/// <summary>
/// An offer action that grants an amount each time it is bought; the offer lists the amount in its
/// consumable_info under the action's name.
/// </summary>
public abstract class IAPOfferActionConsumable : IAPOfferAction
{
	public abstract int get_num_consumables();
}
