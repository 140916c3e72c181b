/*
 * Abstract product base that adds a serialized price, exposed through an overridable Price.
 */
using UnityEngine;

public abstract class ProductStandard : ProductBase
{
	#region Vars
	[SerializeField]
	protected PlayerResourceChangeData m_price;
	#endregion

	#region Properties
	public virtual PlayerResourceChangeData Price
	{
		get { return m_price; }
	}
	#endregion
}
