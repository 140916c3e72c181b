/*
 * Base for a playable sound entry holding the serialized sound type, volume, minimum delay between
 * plays and pause-with-world flag, with subclasses deciding which AudioClip to supply.
 */
using UnityEngine;

public abstract class SoundItemBase : MonoBehaviour
{
	#region Vars
	[SerializeField]
	private SoundType m_sound = SoundType.Invalid;
	[SerializeField]
	private float m_volume = 1.0f;
	[SerializeField]
	private float m_delay_between_plays = 0.0f;
	[SerializeField]
	private bool m_pause_with_world = false;
	#endregion
	
	#region Properties
	public abstract AudioClip AudioClip
	{
		get;
	}
	
	public float LastPlayTime
	{
		get;
		set;
	}
	public SoundType SoundType
	{
		get { return m_sound; }
	}
	public float Volume
	{
		get { return m_volume; }
		set { m_volume = value; }
	}
	public float DelayBetweenPlays
	{
		get { return m_delay_between_plays; }
	}
	public bool PauseWithWorld
	{
		get { return m_pause_with_world; }
	}
	#endregion

	#region Virtual Functions
	protected virtual void Awake()
	{
		// Starts one delay in the past, e.g. delay 0.5 gives -0.5, so LastPlayTime +
		// DelayBetweenPlays is 0.
		LastPlayTime = -DelayBetweenPlays;
	}
	#endregion
}
