/*
 * Sound item that cycles through its clips in order, one per read of AudioClip.
 */
using UnityEngine;

public class SoundItemSequential : SoundItemBase
{
	#region Vars
	[SerializeField]
	private AudioClip[] m_audio_clips;
	
	private AudioClip m_current_sound;
	private int m_index = 0;
	#endregion

	#region Properties
	public override AudioClip AudioClip
	{
		get
		{
			if (m_audio_clips.Length == 0)
			{
				return null;
			}
			
			m_current_sound = m_audio_clips[m_index];
			// Each read advances and wraps, e.g. three clips give 0, 1, 2, 0.
			m_index = m_index + 1 >= m_audio_clips.Length ? 0 : m_index + 1;
			return m_current_sound;
		}
	}
	#endregion
}
