/*
 * A premium-currency product whose designer-set variant picks the store offer names. Variants 101
 * and up are packs with a plain name and an empty sale name.
 */
using System;
using UnityEngine;

[Serializable]
public class ProductIAPCurrencyPremium : ProductIAP
{
	public enum Variant
	{
		Invalid = 0,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5,
		Six = 6,
		PackOne = 101
	}

	private const string OFFER_KEY = "CurrencyPremium";

	[SerializeField]
	private Variant m_variant;

	public Variant ProductVariant
	{
		get
		{
			return m_variant;
		}
	}

	public override PlayerResourceType PlayerResourceType
	{
		get
		{
			return PlayerResourceType.CurrencyPremium;
		}
	}

	protected override string OfferName
	{
		get
		{
			// For example, One gives CurrencyPremiumVariantOne and PackOne gives
			// CurrencyPremiumPackOne. These format strings repeat the base class template
			// constants.
			bool flag = (int)ProductVariant >= 101;
			return string.Format(flag ? "{0}{1}" : "{0}Variant{1}", PlayerResourceType.CurrencyPremium.ToString(), ProductVariant.ToString());
		}
	}

	protected override string SaleName
	{
		get
		{
			bool flag = (int)ProductVariant >= 101;
			// Two gives CurrencyPremiumSaleTwo, while packs get an empty sale name.
			return (!flag) ? string.Format("{0}Sale{1}", PlayerResourceType.CurrencyPremium.ToString(), ProductVariant.ToString()) : string.Empty;
		}
	}

	protected override string OfferKey
	{
		get
		{
			return "CurrencyPremium";
		}
	}
}
