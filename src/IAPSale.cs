using System;
using UnityEngine;

/// <summary>
/// A sale IAPManager checks in process_sales: while should_activate holds it is the active sale
/// and the offers tied to its name are flipped.
/// </summary>
public abstract class IAPSale : MonoBehaviour, IIAPSale
{
	#region Properties
	public string SaleName
	{
		get { return ((IAPSaleNameAttribute)Attribute.GetCustomAttribute(GetType(), typeof(IAPSaleNameAttribute))).Name; }
	}
	#endregion

	#region Public Methods
	public abstract bool should_activate();

	public void activate()
	{
		activate_internal();
	}

	public void deactivate()
	{
		deactivate_internal();
	}
	#endregion

	#region Protected Methods
	protected abstract void activate_internal();
	protected abstract void deactivate_internal();
	#endregion
}
