/// <summary>
/// An instance ResourceManager pools; ResourceID is the id of the prefab it came from.
/// </summary>
public interface IPoolResource
{
	int ResourceID { get; set; }
}
