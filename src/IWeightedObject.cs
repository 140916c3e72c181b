/// <summary>
/// An entry of a random pick; its chance is its share of the total weight.
/// </summary>
public interface IWeightedObject
{
	int Weight { get; }
}
