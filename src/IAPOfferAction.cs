using UnityEngine;

/// <summary>
/// One effect of a store offer, made by IAPManager from the name in its IAPOfferActionName and
/// set up from the offer's configuration.
/// </summary>
public abstract class IAPOfferAction : MonoBehaviour
{
	/// <summary>
	/// False when the value does not fit; the action is then left out of the offer.
	/// </summary>
	public abstract bool initialize(string val);

	/// <summary>
	/// Grants the effect once the store reports the offer paid.
	/// </summary>
	public abstract void unlock_from_purchase();
}
