using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets by ResourceID through ResourceRecords, creates instances under a parent, and pools
/// returned instances per id for the next create.
/// </summary>
public class ResourceManager : MonoBehaviourSingleton<ResourceManager>
{
	#region Attributes
	Dictionary<int, Object> m_loaded = new Dictionary<int, Object>();
	Dictionary<int, List<GameObject>> m_pools = new Dictionary<int, List<GameObject>>();
	bool m_unload_pending = false;
	#endregion

	#region Properties
	/// <summary>
	/// Pooled instances wait under Main's recycling bin, or here when it has none.
	/// </summary>
	Transform PoolRoot
	{
		get
		{
			Main main = MonoBehaviourSingleton<Main>.Instance;
			return (main != null && main.RecyclingBin != null) ? main.RecyclingBin : transform;
		}
	}
	#endregion

	#region Public Methods
	public GameObject load_prefab(ResourceID resource_id)
	{
		return load<GameObject>(resource_id);
	}
	public T load<T>(ResourceID resource_id) where T : Object
	{
		string path = ResourceRecords.Instance.get_path(resource_id);
		if (path == null)
			return null;

		Object asset;
		if (!m_loaded.TryGetValue(resource_id.ID, out asset) || asset == null || !(asset is T))
		{
			asset = Resources.Load(path, typeof(T));
			m_loaded[resource_id.ID] = asset;
		}
		return asset as T;
	}
	/// <summary>
	/// A pooled or new instance under parent with its T; activate false leaves it inactive.
	/// </summary>
	public T create<T>(ResourceID resource_id, Transform parent, bool activate = true) where T : Component
	{
		GameObject instance = create(resource_id, parent, activate);
		return instance != null ? instance.GetComponent<T>() : null;
	}
	public GameObject create(ResourceID resource_id, Transform parent)
	{
		return create(resource_id, parent, true);
	}
	/// <summary>
	/// Takes the instance back into the pool of its ResourceID, inactive.
	/// </summary>
	public void return_to_pool(IPoolResource resource)
	{
		Component component = resource as Component;
		if (component == null)
			return;

		GameObject instance = component.gameObject;
		instance.SetActive(false);
		instance.transform.parent = PoolRoot;
		get_pool(resource.ResourceID).Add(instance);
	}
	public void unload_unused_assets_next_frame()
	{
		if (m_unload_pending)
			return;

		m_unload_pending = true;
		StartCoroutine(unload_unused_assets_coroutine());
	}
	#endregion

	#region Private Methods
	GameObject create(ResourceID resource_id, Transform parent, bool activate)
	{
		if (resource_id == null || !resource_id.IsValid)
			return null;

		GameObject prefab = load_prefab(resource_id);
		if (prefab == null)
			return null;

		GameObject instance = take_from_pool(resource_id.ID);
		if (instance == null)
		{
			instance = Object.Instantiate(prefab) as GameObject;
			instance.name = prefab.name;
		}

		instance.transform.parent = parent;
		instance.transform.localPosition = prefab.transform.localPosition;
		instance.transform.localRotation = prefab.transform.localRotation;
		instance.transform.localScale = prefab.transform.localScale;

		foreach (IPoolResource pooled in instance.GetComponents<IPoolResource>())
			pooled.ResourceID = resource_id.ID;

		instance.SetActive(activate);
		return instance;
	}
	/// <summary>
	/// Instances destroyed while pooled are skipped.
	/// </summary>
	GameObject take_from_pool(int id)
	{
		List<GameObject> pool = get_pool(id);
		while (pool.Count > 0)
		{
			GameObject instance = GameHelper.pop(pool);
			if (instance != null)
				return instance;
		}
		return null;
	}
	List<GameObject> get_pool(int id)
	{
		List<GameObject> pool;
		if (!m_pools.TryGetValue(id, out pool))
		{
			pool = new List<GameObject>();
			m_pools[id] = pool;
		}
		return pool;
	}
	IEnumerator unload_unused_assets_coroutine()
	{
		yield return null;

		m_unload_pending = false;
		foreach (List<GameObject> pool in m_pools.Values)
			pool.RemoveAll(x => x == null);
		Resources.UnloadUnusedAssets();
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
	}
	#endregion
}
