/// <summary>
/// A displayable data record that scroll views list and SortingHelper orders.
/// </summary>
public interface ISortable
{
	string DisplayName { get; }
	string ObjectName { get; }
	int SortWeight { get; }
}
