/*
 * Base class for shop products. It holds designer-set display data and counts purchases split by
 * whether the product was on sale. The counts and last-purchase dates are stored under keys
 * prefixed by the object's ToString. finalize_purchase grants attached gifts, updates the sale or
 * non-sale record and raises on_purchased_event. These records persist only when save is called.
 */
using System;
using UnityEngine;

public abstract class ProductBase : MonoBehaviour, ISortable
{
	[SerializeField]
	private ResourceID m_widget_id;

	[SerializeField]
	private string m_display_name;

	[SerializeField]
	private int m_sort_weight;

	[SerializeField]
	private bool m_best_deal;

	[SerializeField]
	private bool m_most_popular;

	public static Action<ProductBase> on_purchased_event = null;

	private GiftWithPurchase[] m_gifts;

	public int NumPurchasesNoSale { get; private set; }

	public int NumPurchasesSale { get; private set; }

	public DateTime LastPurchaseDateNoSale { get; private set; }

	public DateTime LastPurchaseDateSale { get; private set; }

	public ResourceID WidgetID
	{
		get
		{
			return m_widget_id;
		}
	}

	public virtual string DisplayName
	{
		get
		{
			return m_display_name;
		}
	}

	public bool BestDeal
	{
		get
		{
			return m_best_deal;
		}
	}

	public bool MostPopular
	{
		get
		{
			return m_most_popular;
		}
	}

	public int SortWeight
	{
		get
		{
			return m_sort_weight;
		}
	}

	/// <summary>
	/// The save keys below are built from this, so renaming the object changes every key and leaves
	/// stored counts behind.
	/// </summary>
	public string ObjectName
	{
		get
		{
			return ToString();
		}
	}

	public int NumPurchases
	{
		get
		{
			return NumPurchasesNoSale + NumPurchasesSale;
		}
	}

	public DateTime LastPurchaseDate
	{
		get
		{
			// Returns the later of the two dates; on a tie it returns the sale date, which is the
			// same value.
			return LastPurchaseDateNoSale > LastPurchaseDateSale ? LastPurchaseDateNoSale : LastPurchaseDateSale;
		}
	}

	public GiftWithPurchase[] Gifts
	{
		get
		{
			if (m_gifts == null)
			{
				// The gifts are fetched once and cached, so gift components added later are not
				// seen.
				m_gifts = GetComponents<GiftWithPurchase>();
			}
			return m_gifts;
		}
	}

	public virtual bool IsOnSale
	{
		get
		{
			return false;
		}
	}

	private string NumPurchasesNoSaleSaveKey
	{
		get
		{
			return ObjectName + "::NumPurchases";
		}
	}

	private string NumPurchasesSaleSaveKey
	{
		get
		{
			return ObjectName + "::NumPurchasesSale";
		}
	}

	private string LastPurchaseDateNoSaleSaveKey
	{
		get
		{
			return ObjectName + "::LastPurchaseDateNoSale";
		}
	}

	private string LastPurchaseDateSaleSaveKey
	{
		get
		{
			return ObjectName + "::LastPurchaseDateSale";
		}
	}

	/// <summary>
	/// Only premium currency maps to Shop; every other type gets Invalid.
	/// </summary>
	public static PlayerResourceSource get_shop_source(PlayerResourceChangeData change)
	{
		if (change.PlayerResourceType == PlayerResourceType.CurrencyPremium)
		{
			return PlayerResourceSource.Shop;
		}
		return PlayerResourceSource.Invalid;
	}

	public virtual void finalize_purchase()
	{
		foreach (GiftWithPurchase gift in Gifts)
		{
			gift.activate();
		}
		// Sale state is read at the moment of finalizing, so that sale status decides which record
		// is updated.
		if (IsOnSale)
		{
			NumPurchasesSale++;
			LastPurchaseDateSale = Main.LastConfirmedDate;
		}
		else
		{
			NumPurchasesNoSale++;
			LastPurchaseDateNoSale = Main.LastConfirmedDate;
		}
		if (on_purchased_event != null)
		{
			on_purchased_event(this);
		}
	}

	public virtual void on_setup()
	{
	}

	public virtual void load()
	{
		NumPurchasesNoSale = SaveSystem.get_int(NumPurchasesNoSaleSaveKey, 0);
		NumPurchasesSale = SaveSystem.get_int(NumPurchasesSaleSaveKey, 0);
		// A missing date loads as default(DateTime), which reads as never purchased.
		LastPurchaseDateNoSale = SaveSystem.get_date(LastPurchaseDateNoSaleSaveKey, default(DateTime));
		LastPurchaseDateSale = SaveSystem.get_date(LastPurchaseDateSaleSaveKey, default(DateTime));
	}

	public void save()
	{
		SaveSystem.set_int(NumPurchasesNoSaleSaveKey, NumPurchasesNoSale);
		SaveSystem.set_int(NumPurchasesSaleSaveKey, NumPurchasesSale);
		SaveSystem.set_date(LastPurchaseDateNoSaleSaveKey, LastPurchaseDateNoSale);
		SaveSystem.set_date(LastPurchaseDateSaleSaveKey, LastPurchaseDateSale);
	}
}
