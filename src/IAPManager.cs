using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the offers and sales of IAPOfferConfiguration, buys offers through the app store and
/// unlocks them only when the store reports them paid, and keeps the active sale.
/// </summary>
public class IAPManager : MonoBehaviourSingleton<IAPManager>
{
	#region Events
	/// <summary>
	/// A listener added after the store answered hears at once.
	/// </summary>
	public event Action on_initialized_event
	{
		add
		{
			m_on_initialized += value;
			if (m_store_ready)
			{
				value();
			}
		}
		remove { m_on_initialized -= value; }
	}
	public event Action<IAPOffer> on_purchase_successful_event;
	public event Action<string> on_purchase_failed_event;
	public event Action<string> on_purchase_initiated_event;
	public event Action<IIAPSale, IIAPSale> on_active_sale_changed_event;
	#endregion

	#region Attributes
	private Action m_on_initialized;
	private Dictionary<string, IAPOffer> m_offers = new Dictionary<string, IAPOffer>();
	private List<IAPSale> m_sales = new List<IAPSale>();
	private IAPSale m_active_sale;
	private bool m_store_ready;
	#endregion

	#region Unity Methods
	/// <summary>
	/// Offers exist from Awake; the store answers on a later frame.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		initialize();
	}
	#endregion

	#region Public Methods
	public IAPOffer get_offer_by_name(string offer_name)
	{
		IAPOffer offer;
		m_offers.TryGetValue(offer_name, out offer);
		return offer;
	}

	/// <summary>
	/// The first sale whose rule holds becomes, or stays, the active one.
	/// </summary>
	public void process_sales()
	{
		IAPSale old_sale = m_active_sale;
		m_active_sale = m_sales.Find(x => x.should_activate());

		if (old_sale != null && old_sale != m_active_sale)
		{
			old_sale.deactivate();
		}
		foreach (IAPOffer offer in m_offers.Values)
		{
			offer.refresh(m_active_sale);
		}
		if (m_active_sale != null)
		{
			m_active_sale.activate();
		}

		if (old_sale != m_active_sale && on_active_sale_changed_event != null)
		{
			on_active_sale_changed_event(old_sale, m_active_sale);
		}
	}

	public void purchase(IAPOffer offer)
	{
		if (!m_store_ready || !offer.OfferEnabled)
		{
			raise_purchase_failed("The store cannot sell " + offer.Name + " now");
			return;
		}

		if (on_purchase_initiated_event != null)
		{
			on_purchase_initiated_event(offer.Name);
		}
		AppStoreBilling.purchase(offer.Name, (paid, reason) => on_purchase_answered(offer, paid, reason));
	}

	/// <summary>
	/// Unlocks again what the store still holds as bought (offers that were never consumed).
	/// </summary>
	public void restore_transactions()
	{
		AppStoreBilling.restore_transactions(on_transactions_restored);
	}
	#endregion

	#region Private Methods
	private void initialize()
	{
		Dictionary<string, Type> action_types = new Dictionary<string, Type>();
		Dictionary<string, Type> sale_types = new Dictionary<string, Type>();
		foreach (Type type in typeof(IAPManager).Assembly.GetTypes())
		{
			IAPOfferActionNameAttribute action = (IAPOfferActionNameAttribute)Attribute.GetCustomAttribute(type, typeof(IAPOfferActionNameAttribute));
			IAPSaleNameAttribute sale = (IAPSaleNameAttribute)Attribute.GetCustomAttribute(type, typeof(IAPSaleNameAttribute));
			if (action != null)
			{
				action_types[action.Name] = type;
			}
			if (sale != null)
			{
				sale_types[sale.Name] = type;
			}
		}

		foreach (string sale_name in IAPOfferConfiguration.SALES)
		{
			m_sales.Add((IAPSale)gameObject.AddComponent(sale_types[sale_name]));
		}

		foreach (IAPOfferConfiguration.Offer definition in IAPOfferConfiguration.OFFERS)
		{
			IAPOffer offer = new IAPOffer(this, definition);
			// The actions sit on a child named after the offer, so their warnings name it.
			GameObject holder = new GameObject(definition.Name);
			holder.transform.parent = transform;
			for (int i = 0; i + 1 < definition.Actions.Length; i += 2)
			{
				IAPOfferAction action = (IAPOfferAction)holder.AddComponent(action_types[definition.Actions[i]]);
				if (action.initialize(definition.Actions[i + 1]))
				{
					offer.add_action(definition.Actions[i], action);
				}
			}
			m_offers[definition.Name] = offer;
		}

		AppStoreBilling.initialize(on_store_ready);
	}

	private void raise_purchase_failed(string reason)
	{
		if (on_purchase_failed_event != null)
		{
			on_purchase_failed_event(reason);
		}
	}
	#endregion

	#region Event Listeners
	private void on_store_ready()
	{
		m_store_ready = true;
		if (m_on_initialized != null)
		{
			m_on_initialized();
		}
	}

	private void on_purchase_answered(IAPOffer offer, bool paid, string reason)
	{
		if (!paid)
		{
			raise_purchase_failed(reason);
			return;
		}

		offer.unlock_from_purchase();
		// A consumable is used up at once, so the store can sell it again and restores nothing.
		if (offer.consumable_info.Count > 0)
		{
			AppStoreBilling.consume(offer.Name);
		}
		if (on_purchase_successful_event != null)
		{
			on_purchase_successful_event(offer);
		}
	}

	private void on_transactions_restored(string[] offer_names)
	{
		foreach (string offer_name in offer_names)
		{
			IAPOffer offer = get_offer_by_name(offer_name);
			if (offer != null)
			{
				offer.unlock_from_purchase();
			}
		}
	}
	#endregion
}
