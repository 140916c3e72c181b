using UnityEngine;

/// <summary>
/// Holds the toasts. Each toast's listeners are set up once; toasts stay hidden until one shows
/// itself.
/// </summary>
public class Toaster : MonoBehaviour
{
	#region Attributes
	ToastBase[] m_toasts;
	#endregion

	#region Public Methods
	/// <summary>
	/// The counter of that resource inside a toast, shown or not, or null.
	/// </summary>
	public WidgetPlayerResource get_widget(PlayerResourceType type)
	{
		foreach (WidgetPlayerResource widget in GetComponentsInChildren<WidgetPlayerResource>(true))
		{
			if (widget.ResourceType == type)
			{
				return widget;
			}
		}
		return null;
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		m_toasts = GetComponentsInChildren<ToastBase>(true);
		foreach (ToastBase toast in m_toasts)
		{
			toast.setup_listeners();
		}
	}

	/// <summary>
	/// Runs after the toasts' own Awake, which some use to subscribe.
	/// </summary>
	void Start()
	{
		foreach (ToastBase toast in m_toasts)
		{
			NGUITools.SetActive(toast, false);
		}
	}
	#endregion
}
