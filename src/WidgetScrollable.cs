using UnityEngine;

/// <summary>
/// A recyclable cell of ScreenScrollView: it is bound to one data entry at a time through populate.
/// </summary>
public abstract class WidgetScrollable : MonoBehaviour
{
	#region Editor Serialized Fields
	/// <summary>
	/// The point the scroll view lines up when snapping; the widget itself when unset.
	/// </summary>
	[SerializeField] protected Transform m_center;
	#endregion

	#region Properties
	public abstract ISortable Data { get; }

	public Transform Center
	{
		get { return (m_center != null) ? m_center : transform; }
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Binds the widget to data; null hides it.
	/// </summary>
	public abstract void populate(object data);

	public abstract void refresh();
	#endregion
}
