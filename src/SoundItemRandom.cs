/*
 * Sound item whose clip GameHelper.get_random_entry picks from a serialized array on each read.
 */
using UnityEngine;

public class SoundItemRandom : SoundItemBase
{
	#region Vars
	[SerializeField]
	private AudioClip[] m_audio_clips;
	#endregion
	
	#region Properties
	public override AudioClip AudioClip
	{
		get { return GameHelper.get_random_entry(m_audio_clips); }
	}
	#endregion
}
