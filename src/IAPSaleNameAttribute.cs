using System;

/// <summary>
/// The name a sale is known by in the offer configuration.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class IAPSaleNameAttribute : Attribute
{
	public string Name { get; private set; }

	public IAPSaleNameAttribute(string name)
	{
		Name = name;
	}
}
