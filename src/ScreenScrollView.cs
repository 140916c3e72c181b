/*
 * Displays a long data array in a vertical NGUI scroll view using a fixed set of widgets: as the
 * view scrolls, the widget at one end is moved to the other end and repopulated with the next
 * item. Awake gathers the panel, grid and widgets, then calls setup_data (where subclasses fill
 * m_data), setup_widgets and setup_display, in that order. Whenever the scroll view's local
 * position changes, Update has evaluate_widget_positions recycle widgets and
 * calculate_closest_widget track the widget nearest m_center. The snapping and centering
 * coroutines move the view themselves and finish in line_up_transforms_coroutine, which blocks
 * input until the alignment is done.
 */
using UnityEngine;

public abstract class ScreenScrollView : ScreenBase
{
	/// <summary>
	/// Extra distance past m_limit required before shifting back when a cell is taller than the
	/// panel.
	/// </summary>
	private const float DEAD_ZONE	= 2.0f;

	[SerializeField] protected UIScrollView	m_scroll_view	= null;
	[SerializeField] protected Transform	m_center		= null;
	[SerializeField] protected Transform	m_offset		= null;

	[SerializeField] protected float	m_spring_power	= 0.0f;
	/// <summary>
	/// Local y threshold for recycling; shift_widgets moves it by one cell height on each shift, so
	/// it follows the edge of the current window.
	/// </summary>
	[SerializeField] protected float	m_limit			= 0.0f;

	protected ISortable[]		m_data					= null;
	protected WidgetScrollable[]m_widgets				= null;
	protected Transform[]		m_widget_transforms		= null;
	protected UIPanel			m_panel					= null;
	protected UIGrid			m_widget_grid			= null;
	protected UICenterOnChild	m_center_on_child		= null;
	protected WidgetScrollable	m_closest_widget		= null;
	protected Transform			m_widget_grid_transform	= null;

	private Transform			m_scroll_view_transform	= null;
	private ISortable			m_snap_target			= null;
	private Vector3				m_last_position			= Vector3.zero;
	private Vector2				m_default_clip_offset	= Vector2.zero;
	private int					m_cell_height			= 0;
	private int					m_num_data				= 0;
	private int					m_num_widgets			= 0;
	/// <summary>
	/// Index in m_data of the item shown by m_widgets[0]; the visible window is m_scroll_index to
	/// m_scroll_index + m_num_widgets - 1.
	/// </summary>
	private int					m_scroll_index			= 0;
	/// <summary>
	/// Either +1 or -1; it multiplies the cell-height step in snap_to_target_coroutine.
	/// </summary>
	private int					m_scan_direction		= 0;
	private bool				m_is_line_up_active		= false;
	
	//--------------------------------------------------
	public override void refresh()
	{
		for (int i = 0; i < m_num_widgets; i++)
		{
			m_widgets[i].refresh();
		}
	}

	//--------------------------------------------------
	protected override void toggle_additional_input(bool available)
	{
		m_scroll_view.enabled = available;
	}

	//--------------------------------------------------
	protected virtual void setup_data()
	{
	}

	//--------------------------------------------------
	protected void setup_widgets()
	{
		// Restores the scroll view's local transform and the clip offset captured in Awake, so the
		// list starts again from the first item.
		NGUITools.SetActive(m_widgets, true);
		GameHelper.reset_locals(m_scroll_view_transform);
		m_panel.clipOffset		= m_default_clip_offset;
		m_widget_grid.Reposition();
		m_scroll_index			= 0;
		// A null m_data counts as empty, so every widget is populated with null.
		m_num_data				= (m_data != null) ? m_data.Length : 0;
		m_num_widgets			= m_widgets.Length;
		m_widget_transforms		= new Transform[m_num_widgets];
		// Re-sorts the widgets by GameObject name, so that widget i gets data item i; widgets
		// beyond the data count get null.
		System.Array.Sort(m_widgets, delegate(WidgetScrollable x, WidgetScrollable y)
		{
			return (x.name.CompareTo(y.name));
		});

		for (int i = 0; i < m_num_widgets; i++)
		{
			m_widgets[i].populate((i < m_num_data) ? m_data[i] : null);
			m_widget_transforms[i] = m_widgets[i].transform;
		}

		// Records the start position so Update does not treat the reset as a scroll.
		m_last_position = m_scroll_view_transform.localPosition;
	}

	//--------------------------------------------------
	protected virtual void setup_display()
	{
	}
	
	//--------------------------------------------------
	protected WidgetScrollable get_widget(ISortable data)
	{
		// Matches by reference and returns null when the item is not in the current window.
		return System.Array.Find(m_widgets, delegate(WidgetScrollable x)
		{
			return (x.Data == data);
		});
	}

	//--------------------------------------------------
	protected WidgetScrollable get_widget(int data_index)
	{
		// Indexes m_data directly, so the index must be within range.
		return get_widget(m_data[data_index]);
	}

	//--------------------------------------------------
	protected System.Collections.IEnumerator center_on_transform_coroutine(Transform target)
	{
		// Does nothing when the target lies above the center but the last window is already
		// showing past the bottom limit, or when it lies below the center but the first window is
		// already at the top limit; otherwise it lines m_center up with the target.
		if (target.position.y >= m_center.position.y)
		{
			if (m_scroll_view_transform.localPosition.y < m_limit - m_cell_height &&
				m_scroll_index + m_num_widgets == m_num_data)
			{
				yield break;
			}
		}

		if (target.position.y <= m_center.position.y)
		{
			if (m_scroll_view_transform.localPosition.y >= m_limit && m_scroll_index == 0)
			{
				yield break;
			}
		}
	
		yield return StartCoroutine(line_up_transforms_coroutine(m_center, target));
	}

	//--------------------------------------------------
	protected System.Collections.IEnumerator snap_to_data_coroutine(ISortable data)
	{
		// Data not present in m_data ends the snap at once.
		if (System.Array.IndexOf(m_data, data) < 0)
		{
			yield break;
		}
		
		m_snap_target = null;

		// Refreshes m_closest_widget from the current positions before it is read.
		calculate_closest_widget();

		if (m_closest_widget.Data != m_snap_target)
		{
			// The scan starts toward later items; snap_to_target_coroutine reverses it at either
			// end of m_data.
			m_scan_direction	= -1;
			m_snap_target		= data;
			yield return StartCoroutine(snap_to_target_coroutine());
		}
	}

	//--------------------------------------------------
	protected System.Collections.IEnumerator snap_to_target_coroutine()
	{
		// Each pass moves the view one cell and moves the clip offset the opposite way, so the
		// visible area stays fixed. It then calls Update to recycle widgets and find the closest
		// one, and waits one physics step. For example, with a 100-unit cell and direction -1, y
		// drops by 100 and clipOffset.y rises by 100.
		while (m_closest_widget.Data != m_snap_target)
		{
			int index = System.Array.IndexOf(m_data, m_closest_widget.Data);
			
			// Index 0 turns the scan toward later data; the last index turns it back toward
			// earlier data, because lower y advances the window.
			if (index == 0)
			{
				m_scan_direction = -1;
			}
			else if (index == (m_data.Length - 1))
			{
				m_scan_direction = 1;
			}
			
			float dy = m_cell_height * m_scan_direction;
			m_scroll_view_transform.localPosition += new Vector3(0, dy, 0);
			m_panel.clipOffset -= new Vector2(0, dy);
			
			Update();
			
			yield return new WaitForFixedUpdate();
			
			// After Update has stored m_last_position, this 1-unit nudge makes the position differ
			// from it, so the next frame's Update evaluates again.
			m_scroll_view_transform.localPosition+= new Vector3(0, 1.0f, 0);
			m_panel.clipOffset -= new Vector2(0, 1.0f);
		}

		m_snap_target = null;

		// Once the target is the closest widget, it is aligned with m_offset.
		yield return StartCoroutine(line_up_transforms_coroutine(m_offset, m_closest_widget.transform));
	}

	//--------------------------------------------------
	//move scroll view transform and UIPanel so that widgets neither jump nor 
	//"flip" back to another position
	private void move_scroll_view_transform(float dy)
	{
		float y				= m_scroll_view_transform.localPosition.y;
		// The move is made in world space. The clip offset is then corrected by the change in
		// local y, however the parent scale maps one to the other. For example, local y going from
		// 0 to -50 adds 50 to clipOffset.y.
		m_scroll_view_transform.position += new Vector3(0, dy, 0);
		
		m_panel.clipOffset	+= new Vector2(0, y - m_scroll_view_transform.localPosition.y);
		
		evaluate_widget_positions();
	}

	//--------------------------------------------------
	private void evaluate_widget_positions()
	{
		float scroll_view_y		= m_scroll_view_transform.localPosition.y;
		
		// At most one shift happens per call. When a cell is taller than the panel, the window
		// moves forward once the view is more than one cell below m_limit, and back once it is
		// DEAD_ZONE above it. Otherwise the thresholds sit half a cell either side of m_limit
		// minus half the panel height. For example, with limit 0, panel 400 and cell 100, it
		// shifts forward below -250 and back above -150.
		if (m_cell_height > m_panel.height)
		{
			if (scroll_view_y < (m_limit - m_cell_height) &&
				(m_scroll_index + m_num_widgets) < m_num_data)
			{
				shift_widgets(true);
			}
			else if (scroll_view_y >= (m_limit + DEAD_ZONE) && m_scroll_index > 0)
			{
				shift_widgets(false);
			}
		}
		else
		{
			if (scroll_view_y < (m_limit - (m_panel.height * 0.5f) - (m_cell_height * 0.5f)) &&
				(m_scroll_index + m_num_widgets) < m_num_data)
			{
				shift_widgets(true);
			}
			else if (scroll_view_y > ((m_limit - (m_panel.height * 0.5f)) + (m_cell_height * 0.5f)) &&
					 m_scroll_index > 0)
			{
				shift_widgets(false);
			}
		}

		m_last_position = m_scroll_view_transform.localPosition;
	}

	//--------------------------------------------------
	private void shift_widgets(bool end)
	{
		// Forward (end true) recycles the first widget as the last, and backward does the reverse.
		// The widget moves by the height of the whole widget set, and m_limit moves one cell.
		int step					= end ? 1 : -1;
		m_scroll_index				+= step;
		WidgetScrollable widget		= m_widgets[end ? 0 : m_num_widgets - 1];
		Transform transform			= m_widget_transforms[end ? 0 : m_num_widgets - 1];
		m_limit						-= m_cell_height * step;
		transform.localPosition		+= new Vector3(0, m_cell_height * m_num_widgets, 0) * step;
		
		// For example, with 5 widgets and the index going from 3 to 4, the recycled widget gets
		// m_data[8].
		widget.populate(m_data[m_scroll_index + (end ? m_num_widgets - 1 : 0)]);
		
		//shifting existing widget array accordingly
		for (int i = (end ? 0 : m_num_widgets - 1); end ? i < m_num_widgets - 1 : i > 0; i += step)
		{
			m_widgets[i]			= m_widgets[i + step];
			m_widget_transforms[i]	= m_widgets[i + step].transform;
		}
		
		m_widgets[end ? m_num_widgets - 1 : 0]				= widget;
		m_widget_transforms[end ? m_num_widgets - 1 : 0]	= transform;
	}

	//--------------------------------------------------
	private void calculate_closest_widget()
	{
		float best_distance			= float.MaxValue;
		WidgetScrollable best		= null;
		
		for (int i = 0; i < m_widgets.Length; i++)
		{
			// Inactive widgets are skipped. If none are active, m_closest_widget keeps its
			// previous value.
			if (!m_widgets[i].gameObject.activeSelf)
			{
				continue;
			}

			float distance			= Mathf.Abs(m_center.position.y - m_widgets[i].Center.position.y);
			
			if (distance < best_distance)
			{
				best_distance		= distance;
				best				= m_widgets[i];
			}
		}
		
		if (best != null)
		{
			m_closest_widget = best;
		}
	}

	//--------------------------------------------------
	private System.Collections.IEnumerator line_up_transforms_coroutine(Transform destination, Transform source)
	{
		// A second call made while an alignment is running returns at once instead of queuing.
		if (m_is_line_up_active)
		{
			yield break;
		}
		m_is_line_up_active = true;
		
		disable_input(this);
		
		yield return new WaitForFixedUpdate();
		
		// Moves by the whole world y gap in one step after a physics step, then creeps
		// Time.deltaTime world units per step until the two transforms have crossed.
		float delta = destination.position.y - source.transform.position.y;
		
		move_scroll_view_transform(delta);
		
		bool above = destination.position.y > source.transform.position.y;
		
		// Creeps the rest of the way if the move fell short.
		while (m_is_line_up_active)
		{
			if (above && destination.position.y <= source.transform.position.y)
			{
				break;
			}
			else if (!above && destination.position.y >= source.transform.position.y)
			{
				break;
			}
			
			move_scroll_view_transform(Time.deltaTime * (above ? 1.0f : -1.0f));
			
			yield return new WaitForFixedUpdate();
		}
		
		enable_input(this);
		
		m_is_line_up_active = false;
	}

	//--------------------------------------------------
	protected virtual void Update()
	{
		// Skips all work while the position is approximately unchanged, so widgets are only
		// evaluated after real movement.
		if (m_scroll_view_transform == null ||
			MathHelper.approximately(m_scroll_view_transform.localPosition, m_last_position))
		{
			return;
		}

		evaluate_widget_positions();
		
		calculate_closest_widget();
	}

	//--------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		m_scroll_view_transform			= m_scroll_view.transform;
		
		// setup_data runs after the scroll view transform is cached but before the panel, grid and
		// widgets are looked up.
		setup_data();
		
		m_panel							= m_scroll_view.GetComponent<UIPanel>();
		m_default_clip_offset			= m_panel.clipOffset;
		m_widget_grid					= m_scroll_view.GetComponentInChildren<UIGrid>();
		m_widget_grid_transform			= m_widget_grid.transform;
		m_widgets						= SortingHelper.get_sorted_component_list<WidgetScrollable>(m_scroll_view);
		m_center_on_child				= m_scroll_view.GetComponentInChildren<UICenterOnChild>();
		// Uses the floor of the absolute grid cell height, so a cellHeight of -120.5 gives 120.
		m_cell_height					= Mathf.FloorToInt(Mathf.Abs(m_widget_grid.cellHeight));
		
		setup_widgets();
		
		setup_display();
	}
}
