using System;

/// <summary>
/// The name an offer action is known by in the offer configuration and in consumable_info.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class IAPOfferActionNameAttribute : Attribute
{
	public string Name { get; private set; }

	public IAPOfferActionNameAttribute(string name)
	{
		Name = name;
	}
}
