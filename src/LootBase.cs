/*
 * Moves a loot drop down the screen each frame until the paddle collects it, it falls past the
 * fail zone, or the level's objectives are all done. A non-null entry marks the drop as live;
 * collecting grants the entry's resources, plays a sound, raises an event and then removes the
 * drop, either to its pool or by destroying it.
 */
using System;
using UnityEngine;

/// <summary>
/// A dropped reward falling towards the paddle; the paddle acquires it on contact and its
/// resources go to the player.
/// </summary>
public class LootBase : MonoBehaviour, IPoolResource
{
	#region Events
	public static event Action<LootEventData> on_loot_acquired_event;
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	float m_fall_speed = 3f;
	[SerializeField]
	SoundType m_sound_acquire = SoundType.LootScore00;
	#endregion

	#region Attributes
	/// <summary>
	/// Null when the drop is not live, which makes Update and acquire do nothing.
	/// </summary>
	LootTable.Entry m_entry;
	int m_resource_id = -1;
	#endregion

	#region Properties
	public int ResourceID { get { return m_resource_id; } set { m_resource_id = value; } }
	#endregion

	#region Public Methods
	public void setup(LootTable.Entry entry, Vector3 position)
	{
		m_entry = entry;
		transform.position = position;
		gameObject.SetActive(true);
	}

	public void acquire()
	{
		// Keeps a second contact from granting the same loot twice after removal.
		if (m_entry == null)
		{
			return;
		}

		m_entry.PlayerResources.ForEach(x => MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(x, PlayerResourceSource.Loot));
		MonoBehaviourSingleton<SoundManager>.Instance.play_sound(m_sound_acquire);

		if (on_loot_acquired_event != null)
		{
			// The screen position is read before remove, while the transform is still in place.
			on_loot_acquired_event(new LootEventData { PlayerResources = m_entry.PlayerResources, ScreenPosition = GameHelper.screen_position(transform, Vector3.zero) });
		}

		remove();
	}
	#endregion

	#region Private Methods
	void remove()
	{
		m_entry = null;
		// A non-negative ResourceID sends the object back to the ResourceManager pool; the default
		// -1 destroys it.
		if (m_resource_id >= 0)
		{
			MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void Update()
	{
		if (m_entry == null || Main.IsWorldPaused)
		{
			return;
		}

		// At the default speed of 3 and 60 frames a second, this moves 0.05 units per frame.
		transform.position += Vector3.down * m_fall_speed * Time.deltaTime;

		// Missed by the paddle.
		if (transform.position.y < MonoBehaviourSingleton<LevelManager>.Instance.FailZone.transform.position.y)
		{
			remove();
		}
	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// Loot still falling when the level is won leaves with it, as the projectiles do.
	/// </summary>
	void on_all_objectives_complete_listener(ObjectiveBase objective)
	{
		// Pooled or already removed drops stay subscribed but have no entry, so they are skipped.
		if (m_entry != null)
		{
			remove();
		}
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		LevelBase.on_all_objectives_complete_event += on_all_objectives_complete_listener;
	}

	void OnDestroy()
	{
		LevelBase.on_all_objectives_complete_event -= on_all_objectives_complete_listener;
	}
	#endregion
}
