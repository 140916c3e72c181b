using System.Collections.Generic;

/// <summary>
/// A store product the player can buy: its price, whether it is on offer now, and the actions its
/// purchase unlocks.
/// </summary>
public class IAPOffer
{
	#region Attributes
	private readonly IAPManager m_manager;
	private readonly IAPOfferConfiguration.Offer m_definition;
	private readonly List<IAPOfferAction> m_actions = new List<IAPOfferAction>();
	private readonly Dictionary<string, int> m_consumable_info = new Dictionary<string, int>();
	#endregion

	#region Properties
	public string Name
	{
		get { return m_definition.Name; }
	}
	public string Price
	{
		get { return m_definition.Price; }
	}
	public bool OfferEnabled { get; private set; }
	/// <summary>
	/// Amount granted per consumable action, by action name.
	/// </summary>
	public Dictionary<string, int> consumable_info
	{
		get { return m_consumable_info; }
	}
	#endregion

	public IAPOffer(IAPManager manager, IAPOfferConfiguration.Offer definition)
	{
		m_manager = manager;
		m_definition = definition;
		OfferEnabled = definition.Enabled;
	}

	#region Public Methods
	public void purchase()
	{
		m_manager.purchase(this);
	}

	public void add_action(string action_name, IAPOfferAction action)
	{
		m_actions.Add(action);
		IAPOfferActionConsumable consumable = action as IAPOfferActionConsumable;
		if (consumable != null)
		{
			m_consumable_info[action_name] = consumable.get_num_consumables();
		}
	}

	public void unlock_from_purchase()
	{
		foreach (IAPOfferAction action in m_actions)
		{
			action.unlock_from_purchase();
		}
	}

	/// <summary>
	/// An offer tied to the active sale is flipped from its configured state.
	/// </summary>
	public void refresh(IIAPSale active_sale)
	{
		bool flipped = active_sale != null && active_sale.SaleName == m_definition.Sale;
		OfferEnabled = m_definition.Enabled != flipped;
	}
	#endregion
}
