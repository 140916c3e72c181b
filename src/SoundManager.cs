using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound items under this object by SoundType: effects as one-shots, one music track
/// with fades and ducking. Sounds that pause with the world are cut when it pauses and are not
/// started while it is paused. The mute flags are saved.
/// </summary>
public class SoundManager : MonoBehaviourSingletonVersioned<SoundManager>
{
	#region Constants
	const string MUTE_MUSIC_SAVE_KEY = "SoundManager::MuteMusic";
	const string MUTE_SFX_SAVE_KEY = "SoundManager::MuteSFX";
	#endregion

	#region Editor Serialized Fields
	[SerializeField] float m_music_volume = 1f;
	/// <summary>
	/// Share of the music volume kept while ducked.
	/// </summary>
	[SerializeField] float m_music_duck_volume = 0.3f;
	[SerializeField] float m_music_fade_time = 0.5f;
	#endregion

	#region Attributes
	Dictionary<SoundType, SoundItemBase> m_sound_items;
	AudioSource m_music_source;
	AudioSource m_sfx_source;
	AudioSource m_sfx_world_source;
	SoundItemBase m_music_item;
	MusicState m_music_state = MusicState.Stopped;
	float m_music_level;
	float m_music_level_target;
	float m_music_fade_speed;
	float m_music_paused_time;
	bool m_mute_music;
	bool m_mute_sfx;
	#endregion

	#region Properties
	public override int SystemVersion { get { return 1; } }
	protected override string SystemSaveKey { get { return "SoundManager"; } }
	public bool MuteMusic
	{
		get { return m_mute_music; }
		set { m_mute_music = value; m_music_source.mute = value; }
	}
	public bool MuteSFX
	{
		get { return m_mute_sfx; }
		set { m_mute_sfx = value; m_sfx_source.mute = value; m_sfx_world_source.mute = value; }
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Indexes the sound items under this object; the first item of a type wins.
	/// </summary>
	public void setup()
	{
		m_sound_items = new Dictionary<SoundType, SoundItemBase>();
		foreach (SoundItemBase item in GetComponentsInChildren<SoundItemBase>(true))
		{
			if (!m_sound_items.ContainsKey(item.SoundType))
				m_sound_items.Add(item.SoundType, item);
		}
	}
	public override void load()
	{
		base.load();
		MuteMusic = SaveSystem.get_bool(MUTE_MUSIC_SAVE_KEY, false);
		MuteSFX = SaveSystem.get_bool(MUTE_SFX_SAVE_KEY, false);
	}
	public override void save()
	{
		base.save();
		SaveSystem.set_bool(MUTE_MUSIC_SAVE_KEY, m_mute_music);
		SaveSystem.set_bool(MUTE_SFX_SAVE_KEY, m_mute_sfx);
	}
	/// <summary>
	/// Plays an effect after delay seconds. A play sooner than the item's delay between plays
	/// after the last one is skipped.
	/// </summary>
	public void play_sound(SoundType sound_type, float delay = 0f)
	{
		SoundItemBase item = get_item(sound_type);
		if (item == null || m_mute_sfx || (item.PauseWithWorld && Main.IsWorldPaused))
			return;
		if (Time.time - item.LastPlayTime < item.DelayBetweenPlays)
			return;

		item.LastPlayTime = Time.time;
		if (delay > 0f)
			GameHelper.wait_to_call(this, () => play_item(item), delay);
		else
			play_item(item);
	}
	/// <summary>
	/// Fades the track in from from_position seconds. The track already playing is left alone
	/// unless force is set.
	/// </summary>
	public void play_music(SoundType sound_type, bool loop = true, float from_position = 0f, bool force = false)
	{
		SoundItemBase item = get_item(sound_type);
		if (item == null)
			return;
		if (!force && item == m_music_item && m_music_state != MusicState.Stopped && m_music_state != MusicState.FadingOut)
			return;

		AudioClip clip = item.AudioClip;
		if (clip == null)
			return;

		m_music_item = item;
		m_music_source.clip = clip;
		m_music_source.loop = loop;
		m_music_source.Play();
		m_music_source.time = from_position;
		m_music_level = 0f;
		fade_music(1f, m_music_fade_time, MusicState.FadingIn);
	}
	/// <summary>
	/// Fades the music out over fade_time seconds (-1 for the default fade), or stops it at once.
	/// </summary>
	public void stop_music(bool fade_out = true, float fade_time = -1f)
	{
		if (m_music_state == MusicState.Stopped)
			return;

		if (!fade_out || fade_time == 0f)
		{
			halt_music();
			return;
		}
		fade_music(0f, fade_time < 0f ? m_music_fade_time : fade_time, MusicState.FadingOut);
	}
	/// <summary>
	/// Holds the music where it is until the world unpauses.
	/// </summary>
	public void pause_music()
	{
		if (m_music_state == MusicState.Stopped || m_music_state == MusicState.Paused)
			return;

		m_music_paused_time = m_music_source.time;
		m_music_source.Pause();
		m_music_state = MusicState.Paused;
	}
	public void duck_music(float fade_time)
	{
		if (m_music_state != MusicState.Stopped && m_music_state != MusicState.FadingOut)
			fade_music(m_music_duck_volume, fade_time, MusicState.Ducking);
	}
	public void lift_music(float fade_time)
	{
		if (m_music_state != MusicState.Stopped && m_music_state != MusicState.FadingOut)
			fade_music(1f, fade_time, MusicState.Lifting);
	}
	#endregion

	#region Private Methods
	SoundItemBase get_item(SoundType sound_type)
	{
		if (m_sound_items == null)
			setup();

		SoundItemBase item;
		return m_sound_items.TryGetValue(sound_type, out item) ? item : null;
	}
	void play_item(SoundItemBase item)
	{
		// Random and sequential items give another clip on each read.
		AudioClip clip = item.AudioClip;
		if (clip == null)
			return;

		(item.PauseWithWorld ? m_sfx_world_source : m_sfx_source).PlayOneShot(clip, item.Volume);
	}
	void fade_music(float level, float fade_time, MusicState state)
	{
		m_music_level_target = level;
		m_music_fade_speed = fade_time > 0f ? Mathf.Abs(level - m_music_level) / fade_time : float.MaxValue;
		m_music_state = state;
		update_music(0f);
	}
	void halt_music()
	{
		m_music_source.Stop();
		m_music_item = null;
		m_music_state = MusicState.Stopped;
	}
	void update_music(float delta_time)
	{
		switch (m_music_state)
		{
			case MusicState.Playing:
				if (!m_music_source.isPlaying)
					halt_music();
				return;
			case MusicState.FadingIn:
			case MusicState.FadingOut:
			case MusicState.Ducking:
			case MusicState.Lifting:
				m_music_level = Mathf.MoveTowards(m_music_level, m_music_level_target, m_music_fade_speed * delta_time);
				m_music_source.volume = m_music_item.Volume * m_music_volume * m_music_level;
				if (m_music_level != m_music_level_target)
					return;

				if (m_music_state == MusicState.FadingOut)
					halt_music();
				else
					m_music_state = m_music_state == MusicState.Ducking ? MusicState.Ducked : MusicState.Playing;
				return;
		}
	}
	#endregion

	#region Event Handlers
	void on_world_pause_listener()
	{
		m_sfx_world_source.Stop();
	}
	void on_world_unpause_listener()
	{
		if (m_music_state != MusicState.Paused)
			return;

		m_music_source.Play();
		m_music_source.time = m_music_paused_time;
		m_music_state = MusicState.Playing;
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
		m_music_source = gameObject.AddComponent<AudioSource>();
		m_sfx_source = gameObject.AddComponent<AudioSource>();
		m_sfx_world_source = gameObject.AddComponent<AudioSource>();
		Main.on_world_pause_event += on_world_pause_listener;
		Main.on_world_unpause_event += on_world_unpause_listener;
	}
	void OnDestroy()
	{
		Main.on_world_pause_event -= on_world_pause_listener;
		Main.on_world_unpause_event -= on_world_unpause_listener;
	}
	void Update()
	{
		update_music(Time.deltaTime);
	}
	#endregion
}
