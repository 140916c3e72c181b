using UnityEngine;

/// <summary>
/// One square of the level grid. Position is the cell's centre in world space.
/// </summary>
public class Cell
{
	#region Properties
	public int Column { get; private set; }
	public int Row { get; private set; }
	public Vector3 Position { get; private set; }
	public WorldObjectBase WorldObject { get; set; }
	/// <summary>
	/// Reserved by an object still travelling to this cell.
	/// </summary>
	public WorldObjectBase PendingWorldObject { get; set; }
	/// <summary>
	/// True on the bottom-left cell of the object that occupies it.
	/// </summary>
	public bool IsRoot { get; set; }
	#endregion

	public Cell(int column, int row, Vector3 position)
	{
		Column = column;
		Row = row;
		Position = position;
	}
}
