using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creates the HUDs and the toaster, puts up the first screens, routes the back key and keeps the
/// faded background up while any requester needs it.
/// </summary>
public class UIManager : MonoBehaviourSingleton<UIManager>
{
	#region Constants
	public static readonly Dictionary<PlayerResourceType, string> PLAYER_RESOURCE_SPRITE_NAMES = new Dictionary<PlayerResourceType, string>()
	{
		{ PlayerResourceType.CurrencyPremium, "IconCurrencyPremium" },
		{ PlayerResourceType.LevelBalls, "IconLevelBalls" },
		{ PlayerResourceType.LevelScore, "IconLevelScore" },
		{ PlayerResourceType.Lives, "IconLives" },
	};
	#endregion

	#region Editor Serialized Fields
	[SerializeField] Transform m_huds_root;
	/// <summary>
	/// Holds pooled UI, such as the kingdom maps, while it is not in use.
	/// </summary>
	[SerializeField] Transform m_cache_root;
	[SerializeField] GameObject m_faded_background;
	#endregion

	#region Attributes
	HUDBottom m_hud_bottom;
	List<MonoBehaviour> m_faded_background_requests = new List<MonoBehaviour>();
	#endregion

	#region Properties
	public static HUDTop HUDTop { get; private set; }
	public static Toaster Toaster { get; private set; }
	public static Transform CacheRoot { get { return MonoBehaviourSingleton<UIManager>.Instance.m_cache_root; } }
	#endregion

	#region Public Methods
	public void setup()
	{
		MonoBehaviourSingleton<UIPrefabReferences>.Instance.setup();

		HUDTop = instantiate<HUDTop>();
		m_hud_bottom = instantiate<HUDBottom>();
		Toaster = instantiate<Toaster>();

		NGUITools.SetActive(m_faded_background, false);
		InputHandler.on_android_back_button_event += navigate_backwards;
	}

	/// <summary>
	/// The map goes up under the login screen, so playing from the login screen reveals the map.
	/// </summary>
	public void show()
	{
		HUDTop.show();
		m_hud_bottom.show();
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenMap>().show();
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenLogin>().show();
	}

	/// <summary>
	/// True when any T under root is active, shown or not.
	/// </summary>
	public bool is_active<T>(Transform root) where T : Component
	{
		if (root == null)
		{
			return false;
		}

		foreach (T ui in root.GetComponentsInChildren<T>(true))
		{
			if (ui.gameObject.activeInHierarchy)
			{
				return true;
			}
		}
		return false;
	}

	public void enable_faded_background(MonoBehaviour requester)
	{
		if (requester == null || m_faded_background_requests.Contains(requester))
		{
			return;
		}

		m_faded_background_requests.Add(requester);
		NGUITools.SetActive(m_faded_background, true);
	}

	public void disable_faded_background(MonoBehaviour requester)
	{
		if (!m_faded_background_requests.Remove(requester))
		{
			return;
		}

		NGUITools.SetActive(m_faded_background, m_faded_background_requests.Count > 0);
	}

	/// <summary>
	/// A bare e-mail address opens as a mail link.
	/// </summary>
	public void open_url(string url)
	{
		if (string.IsNullOrEmpty(url))
		{
			return;
		}

		if (url.Contains("@") && !url.Contains(":"))
		{
			url = "mailto:" + url;
		}

		Application.OpenURL(url);
	}

	/// <summary>
	/// Back goes to a showing tutorial first, then to the top popup, then to the HUD during a level,
	/// then to the top screen.
	/// </summary>
	public void navigate_backwards()
	{
		TutorialManager tutorials = MonoBehaviourSingleton<TutorialManager>.Instance;
		if (tutorials != null && tutorials.navigate_backwards())
		{
			return;
		}

		if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active())
		{
			MonoBehaviourSingleton<PopupManager>.Instance.navigate_backwards();
			return;
		}

		if (m_hud_bottom != null && m_hud_bottom.navigate_backwards())
		{
			return;
		}

		MonoBehaviourSingleton<ScreenManager>.Instance.navigate_backwards();
	}
	#endregion

	#region Private Methods
	T instantiate<T>() where T : MonoBehaviour
	{
		T ui = UIPrefabReferences.instantiate<T>(true);
		GameHelper.add_child_to_parent(ui.transform, m_huds_root);
		return ui;
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		MonoBehaviourSingleton<UIManager>.Instance = this;
	}
	#endregion
}
