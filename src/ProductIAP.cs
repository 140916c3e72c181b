/*
 * A product sold through the app store via IAPHelper. Subclasses supply the normal offer name, the
 * sale offer name and the key to look up in the offer's consumable_info. Offer, price and sale
 * state are looked up again on each access. finalize_purchase only starts the store purchase. The
 * base bookkeeping runs later, when IAPHelper reports success for this product's offer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class ProductIAP : ProductBase
{
	protected const string OFFER_ID_TEMPLATE = "{0}Variant{1}";

	protected const string OFFER_ID_PACK_TEMPLATE = "{0}{1}";

	protected const string OFFER_ID_SALE_TEMPLATE = "{0}Sale{1}";

	protected abstract string OfferKey { get; }

	protected abstract string OfferName { get; }

	protected abstract string SaleName { get; }

	public string DisplayPrice
	{
		get
		{
			return Offer.Price;
		}
	}

	public IAPOffer Offer
	{
		get
		{
			return IAPHelper.get_offer(OfferName, SaleName);
		}
	}

	public override bool IsOnSale
	{
		get
		{
			return IAPHelper.is_on_sale(OfferName, SaleName);
		}
	}

	public virtual int Amount
	{
		get
		{
			// Returns 0 when there is no offer and -1 when the offer lacks the key, and Appraisal
			// multiplies whatever comes back.
			if (Offer == null)
			{
				return 0;
			}
			Dictionary<string, int> consumable_info = Offer.consumable_info;
			int value = 0;
			if (!consumable_info.TryGetValue(OfferKey, out value))
			{
				return -1;
			}
			return value;
		}
	}

	public virtual float Appraisal
	{
		get
		{
			float appraisal = Amount * MonoBehaviourSingleton<ProductManager>.Instance.calculate_price_per_currency_premium();
			foreach (GiftWithPurchase gift in Gifts)
			{
				appraisal += gift.appraise();
			}
			return appraisal;
		}
	}

	public virtual PlayerResourceType PlayerResourceType
	{
		get
		{
			return PlayerResourceType.Invalid;
		}
	}

	public override void on_setup()
	{
		base.on_setup();
		// on_setup must be called before store successes reach this product. Each call adds
		// another subscription.
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
	}

	public override void finalize_purchase()
	{
		Offer.purchase();
	}

	public float get_percent_free()
	{
		if (!IsOnSale)
		{
			return 0f;
		}
		IAPOffer sale_offer = IAPHelper.get_offer(SaleName);
		if (sale_offer == null)
		{
			return 0f;
		}
		IAPOffer normal_offer = IAPHelper.get_offer(OfferName);
		if (normal_offer == null)
		{
			return 0f;
		}
		int sale_amount = 0;
		Dictionary<string, int> consumable_info = sale_offer.consumable_info;
		if (!consumable_info.TryGetValue(OfferKey, out sale_amount))
		{
			return 0f;
		}
		int normal_amount = 0;
		consumable_info = normal_offer.consumable_info;
		if (!consumable_info.TryGetValue(OfferKey, out normal_amount))
		{
			return 0f;
		}
		// Gives the extra amount as a fraction of the normal amount, e.g. a sale of 120 against a
		// normal 100 gives 0.2.
		return (float)(sale_amount - normal_amount) / normal_amount;
	}

	private void on_purchase_successful_listener(IAPOffer offer)
	{
		// The comparison is with the current Offer, which is the sale or normal offer depending on
		// the sale state at callback time.
		if (!(offer != Offer))
		{
			on_purchase_successful();
		}
	}

	protected virtual void on_purchase_successful()
	{
		base.finalize_purchase();
	}
}
