/*
 * Runs a level editor in the Unity editor: it tracks the brush (object type, footprint, vitality
 * and kingdom), the cell under the mouse and a selected enemy, and draws grid gizmos showing where
 * the brush or an enemy patrol could be placed. The Brush and ActiveCell values are cached on
 * first read, and IsPlacementValid is computed only when ActiveCell refills that cache, so
 * clear_actives must run before the next read for changes to show. On Awake the canvas either
 * hands a child LevelBase to LevelManager after a short delay or deactivates itself.
 */
using UnityEngine;
using System;
using System.Diagnostics;

/// <summary>
/// Use to build levels.
/// </summary>
public class LevelEditorCanvas : MonoBehaviourSingleton<LevelEditorCanvas>
{
	#region Private Serialized Variables
	
		[SerializeField] private Transform       m_temp_object_container    = null;
		[SerializeField] private Transform       m_temp_manager_container   = null;
		[SerializeField] private WorldObjectType m_world_object_type;
		[SerializeField] private KingdomType     m_kingdom_type             = KingdomType.Invalid;
		[SerializeField] private Footprint       m_footprint                = Footprint.Invalid;
		[SerializeField] private Vitality        m_vitality                 = Vitality.One;
		[SerializeField] private bool            m_maintain_focus           = false;
		[SerializeField] private LevelEditorMode m_editor_mode              = LevelEditorMode.Design;

	#endregion
	
	#region Private Variables
	
		/// <summary>
		/// Cached result of the Brush lookup, cleared only by clear_actives. A null lookup is not
		/// cached, so Brush retries it on every read.
		/// </summary>
		private ResourceID active_brush;
		private Cell       active_cell;

		private WorldObjectEnemy selected_enemy;
		/// <summary>
		/// Grid column and row of the selected enemy's cell, taken when SelectedEnemy is set. It is
		/// the start of the enemy's path before any waypoint exists.
		/// </summary>
		private IntVector2 selected_enemy_coords;

	#endregion

	#region Private Constants

		/// <summary>
		/// These match the literal bounds 0..13 and 0..16 passed to operate_on_cells in
		/// OnDrawGizmosSelected, so the three places must change together.
		/// </summary>
		private const int   GRID_COLUMNS = 14;
		private const int   GRID_ROWS    = 17;
		private const float CELL_SIZE    = 0.75f;

	#endregion

	#region Accessors
	
		public bool IsPlacementValid
		{
			get; private set;
		}

		/// <summary>
		/// The first read after clear_actives fetches the cell under the mouse and recomputes
		/// IsPlacementValid against the brush settings at that moment. Later reads return the same
		/// cell even if the mouse has moved.
		/// </summary>
		public Cell ActiveCell
		{
			get
			{
				if (active_cell == null)
				{
					active_cell = LevelCells.get_cell_under_mouse();
					IsPlacementValid = is_placement_valid(active_cell);
				}
				
				return active_cell;
			}
		}

		public KingdomType KingdomType
		{
			get { return m_kingdom_type; }
			set { m_kingdom_type = value; }
		}

		public WorldObjectType WorldObjectType
		{
			get { return m_world_object_type; }
			set
			{
				m_world_object_type = value;
				// Any type at or past Tile_Background, or Invalid, is forced to Brick. The cached
				// Brush is not refreshed here, so call clear_actives afterwards.
				if (m_world_object_type >= WorldObjectType.Tile_Background || m_world_object_type == WorldObjectType.Invalid)
				{
					m_world_object_type = WorldObjectType.Brick;
				}
			}
		}

		public Footprint Footprint
		{
			get { return m_footprint; }
			set
			{
				m_footprint = value;
				if (m_footprint == Footprint.Invalid)
				{
					m_footprint = Footprint._1x1;
				}
			}
		}

		public Vitality Vitality
		{
			get { return m_vitality; }
			set { m_vitality = value; }
		}

		/// <summary>
		/// Looks up the resource for the current object type and footprint through
		/// WorldObjectManager. Setting WorldObjectType or Footprint does not clear this cache.
		/// </summary>
		public ResourceID Brush
		{
			get
			{
				if (active_brush == null)
				{
					active_brush = MonoBehaviourSingleton<WorldObjectManager>.Instance.fetch_resource_id(m_world_object_type, m_footprint);
				}
				
				return active_brush;
			}
		}

		public Transform WorldObjectContainer
		{
			get { return m_temp_object_container; }
		}

		public Transform ManagerContainer
		{
			get { return m_temp_manager_container; }
		}

		public bool MaintainFocus
		{
			get { return m_maintain_focus; }
			set { m_maintain_focus = value; }
		}

		public LevelEditorMode LevelEditorMode
		{
			get { return m_editor_mode; }
			set { m_editor_mode = value; }
		}

		public WorldObjectEnemy SelectedEnemy
		{
			get
			{
				return selected_enemy;
			}
			set
			{
				selected_enemy = value;
				if (selected_enemy == null)
				{
					selected_enemy_coords = null;
				}
				else
				{
					// The enemy's world position is mapped to its grid cell, so the stored coords
					// are column and row, not world units.
					Cell enemy_cell = LevelCells.get_cell(selected_enemy.transform.position);
					selected_enemy_coords = new IntVector2(enemy_cell.Column, enemy_cell.Row);
				}
			}
		}

	#endregion

	public void clear_actives()
	{
		active_brush = null;
		active_cell  = null;
	}

	/// <summary>
	/// Steps the footprint one enum value at a time in the chosen direction until it finds one that
	/// the resource table for the current object type contains. If none is found before passing
	/// _Invalid or _Last, the original footprint is restored. The field is written directly, so the
	/// Footprint setter's Invalid fallback and the Brush cache are both bypassed.
	/// </summary>
	public void change_footprint(bool down)
	{
		Footprint        original = m_footprint;
		var              table    = MonoBehaviourSingleton<WorldObjectManager>.Instance.fetch_resource_ids(m_world_object_type);
		
		do 
		{
			m_footprint += down ? -1 : +1;
			// The key is checked before the loop bound, so the boundary value reached on the last
			// step is still tested once.
			if (table.ContainsKey(m_footprint))
			{
				return;
			}

		} while (m_footprint > Footprint._Invalid && m_footprint < Footprint._Last);

		m_footprint = original;
	}

	/// <summary>
	/// Moves vitality one step and stays within Invulnerable..Bottomless, so a step past either end
	/// has no effect.
	/// </summary>
	public void change_vitality(bool down)
	{
		if (down)
		{
			if (m_vitality > Vitality.Invulnerable)
			{
				m_vitality--;
			}
		}
		else
		{
			if (m_vitality < Vitality.Bottomless)
			{
				m_vitality++;
			}
		}
	}

	/// <summary>
	/// A cell fails if it is null or if the kingdom has no visual for the current brush. In Enemy
	/// mode it checks a patrol leg; otherwise it checks that the footprint fits on free space and
	/// that the cell holds no object.
	/// </summary>
	public bool is_placement_valid(Cell cell)
	{
		if (cell == null) { return false; }

		if (!has_visual_definition())
		{
			return false;
		}

		if (LevelEditorMode == LevelEditorMode.Enemy)
		{
			if (SelectedEnemy == null)
			{
				return false;
			}

			int  waypoint_count  = SelectedEnemy.Waypoints.Count;
			// The new leg starts at the last waypoint, or at the enemy's own cell when there are
			// no waypoints yet.
			IntVector2 start     = (waypoint_count > 0 ? SelectedEnemy.Waypoints[waypoint_count - 1] : selected_enemy_coords);
			IntVector2 end       = new IntVector2(cell.Column, cell.Row);

			// Legs must be straight. For example, start (2,5) and end (2,9) share X and pass on to
			// the space check, while (2,5) to (4,9) fails here.
			if (end.X != start.X && end.Y != start.Y)
			{
				return false;
			}

			Cell root = LevelCells.get_root_cell(start, end);
			// For (2,5) to (2,9) this gives columns 0 and rows 4, the span that is checked from
			// the root cell for the enemy's size.
			int columns = Mathf.Abs(end.X - start.X);
			int rows    = Mathf.Abs(end.Y - start.Y);

			return LevelCells.is_space_available(root, SelectedEnemy, columns, rows);
		}

		return LevelCells.is_space_available(cell, m_footprint) == CellAvailability.Available && cell.WorldObject == null;
	}

	public bool has_visual_definition()
	{
		return MonoBehaviourSingleton<KingdomManager>.Instance.has_visual_definition(m_kingdom_type, m_world_object_type, m_footprint, m_vitality);
	}

	/// <summary>
	/// Keeps the current vitality if it has a visual. Otherwise it tries each Vitality in the order
	/// Enum.GetValues returns and stops at the first one with a visual, falling back to
	/// Invulnerable when none has one.
	/// </summary>
	public void find_first_available_resource()
	{
		if (has_visual_definition())
		{
			return;
		}

		foreach (Vitality vitality in Enum.GetValues(typeof(Vitality)))
		{
			m_vitality = vitality;
			if (has_visual_definition())
			{
				return;
			}
		}

		m_vitality = Vitality.Invulnerable;
	}

	/// <summary>
	/// Unity calls this while the object is selected in the editor. It draws the full board grid,
	/// outlines dynamic objects in Design mode, then draws either the enemy box and patrol path or
	/// the brush footprint at the cell under the mouse.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Color draw_color = (LevelEditorMode == LevelEditorMode.Art ? Color.cyan : Color.white);

		draw_grid(draw_color, LevelCells.get_cell(0, 0).Position, GRID_COLUMNS, GRID_ROWS);

		if (Brush == null)
		{
			// Stepping the footprint down changes what the uncached Brush looks up, so the Brush
			// read below may now succeed.
			change_footprint(true);
		}

		if (LevelEditorMode == LevelEditorMode.Design)
		{
			LevelCells.operate_on_cells(0, 13, 0, 16, draw_dynamic_cell);
		}

		if (Brush == null || ActiveCell == null)
		{
			return;
		}

		if (LevelEditorMode == LevelEditorMode.Enemy)
		{
			if (SelectedEnemy != null)
			{
				Gizmos.color = Color.green;
				// The enemy's Position is the centre of its first cell, so half of (cells - 1) is
				// added to reach the block's centre. A 2x3 enemy shifts by (0.375, 0.75) and gets
				// a box of 1.5 by 2.25.
				Vector3 inspector_position = SelectedEnemy.Position + new Vector3(SelectedEnemy.NumColumns - 1, SelectedEnemy.NumRows - 1) * CELL_SIZE * 0.5f;
				Gizmos.DrawWireCube(inspector_position, new Vector3(SelectedEnemy.NumColumns * CELL_SIZE, SelectedEnemy.NumRows * CELL_SIZE));

				draw_patrol_path();
			}
		}
		else
		{
			draw_color = (LevelEditorMode == LevelEditorMode.Art ? Color.blue : (IsPlacementValid ? Color.green : Color.red));
			// Art mode draws a blue outline only; other modes draw a filled green or red footprint
			// depending on IsPlacementValid.
			draw_grid(draw_color, ActiveCell.Position, WorldObjectVisualDefinition.NUM_COLUMNS[m_footprint], WorldObjectVisualDefinition.NUM_ROWS[m_footprint], (LevelEditorMode != LevelEditorMode.Art));
		}
	}

	/// <summary>
	/// Only for patrolling enemies: draws each stored leg in green, chaining from the enemy's cell
	/// through the waypoints. It then previews the leg to the cell under the mouse, green or red if
	/// straight, or a red enemy-sized box at that cell if not.
	/// </summary>
	void draw_patrol_path()
	{
		if (SelectedEnemy == null || !SelectedEnemy.has_movement(MovementType.Patrol))
		{
			return;
		}

		IntVector2 start    = selected_enemy_coords;

		foreach (IntVector2 end in SelectedEnemy.Waypoints)
		{
			if (!LevelCells.is_in_bounds(end.X, end.Y))
			{
				// The first out-of-bounds waypoint ends the drawing, so neither the rest of the
				// legs nor the preview leg is drawn.
				return;
			}

			draw_path_segment(Color.green, start, end);
			start = end;
		}
		IntVector2 ending    = new IntVector2(ActiveCell.Column, ActiveCell.Row);

		if (ending.X == start.X || ending.Y == start.Y)
		{
			Color color            = IsPlacementValid ? Color.green : Color.red;

			draw_path_segment(color, start, ending);
		}
		else
		{
			draw_grid(Color.red, ActiveCell.Position, SelectedEnemy.NumColumns, SelectedEnemy.NumRows, true);
		}
	}

	/// <summary>
	/// Fills the whole area the enemy sweeps along a leg: the distance plus the enemy's size. A 1x2
	/// enemy moving from (2,5) to (2,9) covers 1 column and 6 rows from the root cell.
	/// </summary>
	private void draw_path_segment(Color color, IntVector2 start, IntVector2 end)
	{
		Cell   root      = LevelCells.get_root_cell(start, end);
		int    columns   = Mathf.Abs(end.X - start.X) + SelectedEnemy.NumColumns;
		int    rows      = Mathf.Abs(end.Y - start.Y) + SelectedEnemy.NumRows;

		draw_grid(color, root.Position, columns, rows, true);
	}

	void draw_dynamic_cell(Cell cell)
	{
		if (cell.WorldObject == null || cell.WorldObject.DynamicWorldObjectTableEntryData == null)
		{
			return;
		}

		draw_grid(Color.magenta, cell.Position, cell.WorldObject.NumColumns, cell.WorldObject.NumRows, true);
	}

	void draw_grid(Color color, Vector3 origin, int columns, int rows, bool fill = false)
	{
		int i;
		
		Gizmos.color = color;
		
		Vector3 xmin = new Vector3(origin.x - CELL_SIZE * 0.5f, origin.y - CELL_SIZE * 0.5f, 0f); 
		Vector3 xmax = xmin + (Vector3.up * CELL_SIZE * rows);
		
		for (i = 0; i <= columns; i++)
		{
			Gizmos.DrawLine(xmin, xmax);
			xmin.x += CELL_SIZE;
			xmax.x += CELL_SIZE;
		}
		
		xmin = new Vector3(origin.x - CELL_SIZE * 0.5f, origin.y - CELL_SIZE * 0.5f, 0f); 
		xmax = xmin + (Vector3.right * CELL_SIZE * columns);
		
		for (i = 0; i <= rows; i++)
		{
			Gizmos.DrawLine(xmin, xmax);
			xmin.y += CELL_SIZE;
			xmax.y += CELL_SIZE;
		}

		if (fill)
		{
			Gizmos.color = new Color(color.r, color.g, color.b, 0.33f);
			Gizmos.DrawCube(origin + new Vector3(columns - 1, rows - 1) * CELL_SIZE * 0.5f, new Vector3(columns * CELL_SIZE, rows * CELL_SIZE));
		}
	}

	/// <summary>
	/// The attribute removes calls to this method from builds without UNITY_EDITOR.
	/// </summary>
	[Conditional("UNITY_EDITOR")]
	void boot_strap_level(LevelBase level)
	{
		MonoBehaviourSingleton<LevelManager>.Instance.editor_prep_level(level);
		gameObject.SetActive(false);
	}

	void Awake()
	{
		if (Application.isEditor)
		{
			LevelBase level = GetComponentInChildren<LevelBase>();
			if (level != null)
			{
				// Inside the editor, a child level is handed to LevelManager through
				// GameHelper.wait_to_call with a 0.2 delay, and the canvas is then deactivated. In
				// every other case it deactivates at once.
				GameHelper.wait_to_call(this, () => { boot_strap_level(level); }, 0.2f, false);
				return;
			}
		}
		
		gameObject.SetActive(false);
	}
}
