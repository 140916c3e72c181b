using UnityEngine;

/// <summary>
/// A sound held for as long as something runs (an AI state): play starts it, looping if set,
/// and stop ends it. It goes quiet while the world is paused.
/// </summary>
public class SoundEffectController : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField] AudioClip m_audio_clip;
	[SerializeField] float m_volume = 1f;
	[SerializeField] bool m_loop = false;
	#endregion

	#region Attributes
	AudioSource m_audio_source;
	float m_paused_time = -1f;
	#endregion

	#region Public Methods
	public void play()
	{
		if (m_audio_clip == null || MonoBehaviourSingleton<SoundManager>.Instance.MuteSFX)
			return;

		if (m_audio_source == null)
			m_audio_source = gameObject.AddComponent<AudioSource>();
		m_audio_source.clip = m_audio_clip;
		m_audio_source.volume = m_volume;
		m_audio_source.loop = m_loop;
		m_audio_source.Play();
		m_paused_time = -1f;
	}
	public void stop()
	{
		m_paused_time = -1f;
		if (m_audio_source != null)
			m_audio_source.Stop();
	}
	#endregion

	#region Event Handlers
	void on_world_pause_listener()
	{
		if (m_audio_source == null || !m_audio_source.isPlaying)
			return;

		m_paused_time = m_audio_source.time;
		m_audio_source.Pause();
	}
	void on_world_unpause_listener()
	{
		if (m_paused_time < 0f)
			return;

		m_audio_source.Play();
		m_audio_source.time = m_paused_time;
		m_paused_time = -1f;
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		Main.on_world_pause_event += on_world_pause_listener;
		Main.on_world_unpause_event += on_world_unpause_listener;
	}
	void OnDestroy()
	{
		Main.on_world_pause_event -= on_world_pause_listener;
		Main.on_world_unpause_event -= on_world_unpause_listener;
	}
	#endregion
}
