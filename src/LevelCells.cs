using System;
using UnityEngine;

/// <summary>
/// The 14 x 17 grid of cells the world objects stand on. Column 0, row 0 is the bottom-left cell;
/// its centre lies half a cell inside ORIGIN, the grid's bottom-left corner.
/// </summary>
public static class LevelCells
{
	#region Constants
	public const int NUM_COLUMNS = 14;
	public const int NUM_ROWS = 17;
	public const float CELL_SIZE = 0.75f;
	public static readonly Vector3 ORIGIN = new Vector3(-NUM_COLUMNS * CELL_SIZE * 0.5f, -3f, 0f);
	#endregion

	#region Attributes
	static Cell[,] s_cells;
	#endregion

	#region Properties
	static Cell[,] Cells
	{
		get
		{
			if (s_cells == null)
			{
				s_cells = new Cell[NUM_COLUMNS, NUM_ROWS];
				for (int column = 0; column < NUM_COLUMNS; column++)
				{
					for (int row = 0; row < NUM_ROWS; row++)
					{
						s_cells[column, row] = new Cell(column, row, ORIGIN + new Vector3(column + 0.5f, row + 0.5f, 0f) * CELL_SIZE);
					}
				}
			}
			return s_cells;
		}
	}
	#endregion

	#region Public Methods
	public static bool is_in_bounds(int column, int row)
	{
		return column >= 0 && column < NUM_COLUMNS && row >= 0 && row < NUM_ROWS;
	}

	public static Cell get_cell(int column, int row)
	{
		return is_in_bounds(column, row) ? Cells[column, row] : null;
	}

	public static Cell get_cell(IntVector2 coordinates)
	{
		return coordinates != null ? get_cell(coordinates.X, coordinates.Y) : null;
	}

	public static Cell get_cell(Vector3 position)
	{
		return get_cell(Mathf.FloorToInt((position.x - ORIGIN.x) / CELL_SIZE), Mathf.FloorToInt((position.y - ORIGIN.y) / CELL_SIZE));
	}

	public static Cell get_cell(Vector2 position)
	{
		return get_cell((Vector3)position);
	}

	public static Cell get_cell_under_mouse()
	{
		Camera camera = Camera.main;
		return camera != null ? get_cell(camera.ScreenToWorldPoint(Input.mousePosition)) : null;
	}

	/// <summary>
	/// The bottom-left cell of the block spanned by two corners.
	/// </summary>
	public static Cell get_root_cell(IntVector2 a, IntVector2 b)
	{
		return get_cell(Mathf.Min(a.X, b.X), Mathf.Min(a.Y, b.Y));
	}

	public static WorldObjectBase get_world_object(int column, int row)
	{
		Cell cell = get_cell(column, row);
		return cell != null ? cell.WorldObject : null;
	}

	/// <summary>
	/// Whether a footprint rooted at the cell fits on the grid and meets no other object, placed or
	/// arriving.
	/// </summary>
	public static CellAvailability is_space_available(Cell root, Footprint footprint)
	{
		if (root == null || !WorldObjectVisualDefinition.NUM_COLUMNS.ContainsKey(footprint))
		{
			return CellAvailability.OutOfBounds;
		}

		return check_space(root.Column, root.Row, WorldObjectVisualDefinition.NUM_COLUMNS[footprint], WorldObjectVisualDefinition.NUM_ROWS[footprint], null);
	}

	/// <summary>
	/// Whether the enemy can sweep from the root cell across columns x rows more cells than its own
	/// size; the enemy's own cells do not block it.
	/// </summary>
	public static bool is_space_available(Cell root, WorldObjectEnemy enemy, int columns, int rows)
	{
		if (root == null || enemy == null)
		{
			return false;
		}

		return check_space(root.Column, root.Row, columns + enemy.NumColumns, rows + enemy.NumRows, enemy) == CellAvailability.Available;
	}

	public static void operate_on_cells(int min_column, int max_column, int min_row, int max_row, Action<Cell> operation)
	{
		for (int column = Mathf.Max(min_column, 0); column <= Mathf.Min(max_column, NUM_COLUMNS - 1); column++)
		{
			for (int row = Mathf.Max(min_row, 0); row <= Mathf.Min(max_row, NUM_ROWS - 1); row++)
			{
				operation(Cells[column, row]);
			}
		}
	}

	public static void operate_on_cells(CellBounds bounds, Action<Cell> operation)
	{
		operate_on_cells(bounds.MinColumn, bounds.MaxColumn - 1, bounds.MinRow, bounds.MaxRow - 1, operation);
	}

	/// <summary>
	/// Every cell at most radius columns and rows away from the centre.
	/// </summary>
	public static void operate_on_cells(Cell center, int radius, Action<Cell> operation)
	{
		if (center == null)
		{
			return;
		}

		operate_on_cells(center.Column - radius, center.Column + radius, center.Row - radius, center.Row + radius, operation);
	}

	/// <summary>
	/// Empties every cell, as when a level is loaded or left.
	/// </summary>
	public static void clear()
	{
		operate_on_cells(0, NUM_COLUMNS - 1, 0, NUM_ROWS - 1, x => { x.WorldObject = null; x.PendingWorldObject = null; x.IsRoot = false; });
	}
	#endregion

	#region Private Methods
	static CellAvailability check_space(int column, int row, int columns, int rows, WorldObjectBase ignored)
	{
		if (!is_in_bounds(column, row) || !is_in_bounds(column + columns - 1, row + rows - 1))
		{
			return CellAvailability.OutOfBounds;
		}

		for (int c = column; c < column + columns; c++)
		{
			for (int r = row; r < row + rows; r++)
			{
				Cell cell = Cells[c, r];
				if ((cell.WorldObject != null && cell.WorldObject != ignored) || (cell.PendingWorldObject != null && cell.PendingWorldObject != ignored))
				{
					return CellAvailability.Occupied;
				}
			}
		}

		return CellAvailability.Available;
	}
	#endregion
}
