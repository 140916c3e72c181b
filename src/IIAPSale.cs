/// <summary>
/// The handle of a sale, passed to the listeners of IAPManager.on_active_sale_changed_event.
/// </summary>
public interface IIAPSale
{
	string SaleName { get; }
}
