/*
 * Static front end to the IAPManager singleton. On first access, IAPManagerInstance caches the
 * manager and subscribes private listeners to its five events. Each listener records any state it
 * tracks (PluginInitialized, IsSaleActive) and then raises the matching static event for callers.
 * Because the subscription happens lazily, the events only start arriving after some method here
 * has touched IAPManagerInstance, such as process_sales, restore_transactions, get_offer or
 * is_on_sale. Offer queries go by name: get_offer can substitute an override for a disabled offer,
 * and is_on_sale weighs a regular offer against a sale offer.
 */
using UnityEngine;
using System;

public static class IAPHelper
{
    private static IAPManager m_iap_manager_instance = null;

    //
    // events
    //
    public static event Action                          on_initialized_event;
    public static event Action<IAPOffer>                on_purchase_successful_event;
    public static event Action<string>                  on_purchase_failed_event;
    public static event Action<string>                  on_purchase_initiated_event;
    public static event Action<IIAPSale, IIAPSale>      on_active_sale_changed_event;
    
    //
    // properties
    //
    public static bool PluginInitialized { get; private set; }
    public static bool IsSaleActive      { get; private set; }
    
    //
    // accessors
    //
    private static IAPManager IAPManagerInstance
    {
        get
        {
            // The manager is fetched and the listeners are subscribed only while the cache is
            // empty, so repeated calls do not add the handlers twice.
            if (null == m_iap_manager_instance)
            {
                m_iap_manager_instance = IAPManager.Instance;
                init(m_iap_manager_instance);
            }
            return m_iap_manager_instance;
        }
    }
    
    private static void init(IAPManager iap_manager)
    {
        iap_manager.on_initialized_event            += on_initialized_listener;
        iap_manager.on_purchase_successful_event    += on_purchase_successful_listener;
        iap_manager.on_purchase_failed_event        += on_purchase_failed_listener;
        iap_manager.on_purchase_initiated_event     += on_purchase_initiated_listener;
        iap_manager.on_active_sale_changed_event    += on_active_sale_changed_listener;
    }

    public static void process_sales()
    {
        IAPManagerInstance.process_sales();
    }
    
    public static void restore_transactions()
    {
        IAPManagerInstance.restore_transactions();
    }
    
    public static IAPOffer get_offer(string offer_name, string override_name = null)
    {
        // A missing first offer logs an error and returns null without trying the override name.
        IAPOffer offer = IAPManagerInstance.get_offer_by_name(offer_name);
        if (null == offer)
        {
            Debug.LogError(string.Format("No offer for {0} in IAPManagerInstance", offer_name));
            return null;
        }
        // The override is used only when the named offer exists but is disabled. Its lookup is
        // returned as is, even if it is null or disabled itself.
        if (!offer.OfferEnabled && !string.IsNullOrEmpty(override_name))
        {
            offer = IAPManagerInstance.get_offer_by_name(override_name);
        }
        return offer;
    }
    
    /// <summary>
    /// Returns true only when the regular offer is missing or disabled and the sale offer exists
    /// and is enabled. An enabled regular offer gives false whatever the sale offer's state.
    /// </summary>
    public static bool is_on_sale(string offer_name, string sale_name)
    {
        IAPOffer current_offer = IAPManagerInstance.get_offer_by_name(offer_name);
        if (null != current_offer && current_offer.OfferEnabled)
        {
            return false;
        }
        
        IAPOffer sale_offer = IAPManagerInstance.get_offer_by_name(sale_name);
        if (null != sale_offer && sale_offer.OfferEnabled)
        {
            return true;
        }

        return false;
    }
    
    private static void on_initialized_listener()
    {
        // The flag is set before subscribers run, so they already read PluginInitialized as true.
        PluginInitialized = true;
        if (null != on_initialized_event)
        {
            on_initialized_event();
        }
    }

    private static void on_purchase_successful_listener(IAPOffer offer)
    {
        if (null != on_purchase_successful_event)
        {
            on_purchase_successful_event(offer);
        }
    }

    private static void on_purchase_failed_listener(string reason)
    {
        if (null != on_purchase_failed_event)
        {
            on_purchase_failed_event(reason);
        }
    }

    private static void on_purchase_initiated_listener(string sku)
    {
        if (null != on_purchase_initiated_event)
        {
            on_purchase_initiated_event(sku);
        }
    }

    private static void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
    {
        // A null new sale means no sale is running. The flag is updated before subscribers are
        // told, so they see the new value.
        IsSaleActive = null != new_sale;
        if (null != on_active_sale_changed_event)
        {
            on_active_sale_changed_event(old_sale, new_sale);
        }
    }
}
