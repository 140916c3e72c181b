/// <summary>
/// A block of cells; the minimums are included and the maximums are not.
/// </summary>
public struct CellBounds
{
	public int MinColumn;
	public int MinRow;
	public int MaxColumn;
	public int MaxRow;
}
