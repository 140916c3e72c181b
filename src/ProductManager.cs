/*
 * Keeps the shop's catalogue of resource products and premium-currency IAP products, found as
 * child components, and answers queries over them by type, variant and purchase state. setup must
 * run first: it collects and prepares the products, orders them by weight, sets up the starter
 * pack and subscribes to sale and purchase events. Those events drive two saved values: whether
 * the current premium-currency sale saw a purchase, and how many sales in a row ended without one.
 * load and save pass straight through to every product.
 */
using UnityEngine;
using System;

public class ProductManager : MonoBehaviourSingleton<ProductManager>
{
	#region Save Keys
	const string NUM_SALES_IGNORED_SAVE_KEY = "ProductManager::NumSalesIgnored";
	const string UTILIZED_LAST_SALE_SAVE_KEY = "ProductManager::UtilizedLastSale";
	#endregion

	#region Vars
	/// <summary>
	/// Filled by setup; until then these are null and the Array queries below throw
	/// ArgumentNullException.
	/// </summary>
	private ProductStandardPlayerResource[] m_products_standard_player_resource;
	private ProductIAPCurrencyPremium[] m_products_iap_currency_premium;
	#endregion

	#region Properties
	public int NumSalesIgnored
	{
		// Stored through SaveSystem rather than in a field, so the streak survives restarts.
		get { return SaveSystem.get_int(NUM_SALES_IGNORED_SAVE_KEY, 0); }
		private set { SaveSystem.set_int(NUM_SALES_IGNORED_SAVE_KEY, value); }
	}
	public bool UtilizedLastSale
	{
		get { return SaveSystem.get_bool(UTILIZED_LAST_SALE_SAVE_KEY, false); }
		private set { SaveSystem.set_bool(UTILIZED_LAST_SALE_SAVE_KEY, value); }
	}

	public ProductStandardPlayerResource[] ProductsStandardPowerUp
	{
		// Relies on enum order: keeps resource types declared after PowerUpInvalid.
		get { return Array.FindAll(m_products_standard_player_resource, x => x.Amount.PlayerResourceType > PlayerResourceType.PowerUpInvalid); }
	}
	public ProductStandardPlayerResource[] ProductsStandardCurrencyLives
	{
		// Keeps resource types declared after Coins in the enum.
		get { return Array.FindAll(m_products_standard_player_resource, x => x.Amount.PlayerResourceType > PlayerResourceType.Coins); }
	}

	public ProductIAPCurrencyPremium[] ProductsIAPCurrencyPremium
	{
		// Variants declared before PackOne are single currency products; PackOne and later are
		// packs, split by the >= in the next property.
		get { return Array.FindAll(m_products_iap_currency_premium, x => x.ProductVariant < ProductIAPCurrencyPremium.Variant.PackOne); }
	}
	public ProductIAPCurrencyPremium[] ProductsIAPCurrencyPremiumPack
	{
		get { return Array.FindAll(m_products_iap_currency_premium, x => x.ProductVariant >= ProductIAPCurrencyPremium.Variant.PackOne); }
	}
	public ProductIAPCurrencyPremium[] ProductsIAPCurrencyPremiumOnSale
	{
		get { return Array.FindAll(m_products_iap_currency_premium, x => x.IsOnSale); }
	}

	public bool HasPurchasedProductIAP
	{
		// True once any premium-currency product has at least one recorded purchase.
		get { return Array.Find(m_products_iap_currency_premium, x => x.NumPurchases > 0) != null; }
	}
	public bool HasPurchasedStarterPack
	{
		get { return get_product(ProductIAPCurrencyPremium.Variant.PackOne).NumPurchases > 0; }
	}
	#endregion

	public void setup()
	{
		// Only components under this object's hierarchy become products; on_setup runs on each
		// before the sort, and the weight order set here is the order every FindAll query returns.
		m_products_standard_player_resource = GetComponentsInChildren<ProductStandardPlayerResource>();
		m_products_iap_currency_premium = GetComponentsInChildren<ProductIAPCurrencyPremium>();

		Array.ForEach(m_products_standard_player_resource, x => x.on_setup());
		Array.ForEach(m_products_iap_currency_premium, x => x.on_setup());

		SortingHelper.sort(m_products_standard_player_resource, SortType.Weight);
		SortingHelper.sort(m_products_iap_currency_premium, SortType.Weight);

		// StarterPack.init later reads HasPurchasedProductIAP, which needs the arrays filled
		// above.
		StarterPack.Instance.setup();

		// Listeners.
		SaleCurrencyPremiumBase.on_currency_premium_sale_started_event += on_currency_premium_sale_started_listener;
		SaleCurrencyPremiumBase.on_currency_premium_sale_ended_event += on_currency_premium_sale_ended_listener;
		ProductBase.on_purchased_event += on_product_purchased_listener;
	}

	/// <summary>
	/// Sums NumPurchases over the array whose element type equals T exactly; any other T,
	/// subclasses included, gives 0.
	/// </summary>
	public int num_purchases<T>() where T : ProductBase
	{
		int count = 0;
		
		ProductBase[] products = null;
		if (typeof(T) == typeof(ProductStandardPlayerResource))
		{
			products = m_products_standard_player_resource;
		}
		else if (typeof(T) == typeof(ProductIAPCurrencyPremium))
		{
			products = m_products_iap_currency_premium;
		}
		
		if (products != null)
		{
			foreach (ProductBase product in products)
			{
				count += product.NumPurchases;
			}
		}

		return count;
	}

	public ProductStandardPlayerResource get_product(PlayerResourceType resource_type, ProductStandardPlayerResource.Variant variant)
	{
		return Array.Find(m_products_standard_player_resource, x => x.Amount.PlayerResourceType == resource_type && x.ProductVariant == variant);
	}
	public ProductStandardPlayerResource[] get_products(PlayerResourceType resource_type)
	{
		return Array.FindAll(m_products_standard_player_resource, x => x.Amount.PlayerResourceType == resource_type);
	}
	public ProductStandardPlayerResource[] get_products(PowerUpBase power_up)
	{
		return Array.FindAll(m_products_standard_player_resource, x => x.Amount.PlayerResourceType == power_up.PlayerResourceType);
	}

	public ProductIAPCurrencyPremium get_product(ProductIAPCurrencyPremium.Variant variant)
	{
		return Array.Find(m_products_iap_currency_premium, x => x.ProductVariant == variant);
	}

	/// <summary>
	/// Price of one premium currency unit, taken from the Variant.One product.
	/// </summary>
	public float calculate_price_per_currency_premium()
	{
		ProductIAPCurrencyPremium product = get_product(ProductIAPCurrencyPremium.Variant.One);
		return calculate_price_per_product_iap(product);
	}
	private float calculate_price_per_product_iap(ProductIAP product)
	{
		// A missing product or a zero amount returns 0 instead of dividing by zero.
		if (product == null || product.Amount == 0)
		{
			return 0.0f;
		}
		
		// In the editor a fixed 1.99 stands in for the store price, e.g. Amount 100 gives 0.0199.
		if (Application.isEditor)
		{
			return 1.99f / product.Amount;
		}

		float display_price;
		// DisplayPrice must parse as a plain float; a string float.TryParse rejects, such as one
		// carrying a currency symbol, yields 0. E.g. "4.99" over Amount 500 gives about 0.00998.
		if (!float.TryParse(product.DisplayPrice, out display_price))
		{
			return 0.0f;
		}
		
		return display_price / product.Amount;
	}

	/// <summary>
	/// Picks the product of type T with the latest LastPurchaseDate, ties keeping the earlier entry
	/// in weight order, and returns null when that latest date is still default(DateTime).
	/// </summary>
	public T get_last_product_purchased<T>() where T : ProductBase
	{
		T[] products = get_products<T>();
		
		T chosen_product = null;
		foreach (T product in products)
		{
			if (chosen_product == null || product.LastPurchaseDate > chosen_product.LastPurchaseDate)
			{
				chosen_product = product;
			}
		}

		if (chosen_product.LastPurchaseDate.Equals(default(System.DateTime)))
		{
			return null;
		}

		return chosen_product;
	}

	#region Helpers
	private T[] get_products<T>() where T : ProductBase
	{
		if (typeof(T) == typeof(ProductStandardPlayerResource))
		{
			// Casting through object lets the concrete array be returned as T[], which succeeds
			// because T equals its element type here.
			return (object)m_products_standard_player_resource as T[];
		}
		else if (typeof(T) == typeof(ProductIAPCurrencyPremium))
		{
			return (object)m_products_iap_currency_premium as T[];
		}
		
		return null;
	}
	#endregion

	#region Event Listeners
	/// <summary>
	/// A new sale starts unused until a premium-currency purchase marks it.
	/// </summary>
	private void on_currency_premium_sale_started_listener()
	{
		UtilizedLastSale = false;
	}
	private void on_currency_premium_sale_ended_listener()
	{
		// Ignored sales accumulate from one sale to the next, and a used sale clears the streak;
		// e.g. two ignored sales then a used one give 1, 2, 0.
		if (!UtilizedLastSale)
		{
			++NumSalesIgnored;
		}
		else
		{
			NumSalesIgnored = 0;
		}
	}
	#endregion

	#region Product Listeners
	public void on_product_purchased_listener(ProductBase product)
	{
		// Only premium-currency purchases made while IAPHelper reports an active sale count as
		// using it; standard products never touch the counters.
		if (IAPHelper.IsSaleActive && product is ProductIAPCurrencyPremium)
		{
			NumSalesIgnored = 0;
			UtilizedLastSale = true;
		}
	}
	#endregion

	#region Save/Load
	public void load()
	{
		Array.ForEach(m_products_standard_player_resource, x => x.load());
		Array.ForEach(m_products_iap_currency_premium, x => x.load());
	}

	public void save()
	{
		Array.ForEach(m_products_standard_player_resource, x => x.save());
		Array.ForEach(m_products_iap_currency_premium, x => x.save());
	}
	#endregion

	#region Monobehaviour Functions
	private void Awake()
	{
		// Registers this component as the singleton instance when Unity wakes it.
		MonoBehaviourSingleton<ProductManager>.Instance = this;
	}
	#endregion
}
