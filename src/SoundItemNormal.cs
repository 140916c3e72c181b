/*
 * Sound item that supplies its one serialized clip.
 */
using UnityEngine;

public class SoundItemNormal : SoundItemBase
{
	#region Vars
	[SerializeField]
	private AudioClip m_audio_clip;
	#endregion
	
	#region Properties
	public override AudioClip AudioClip
	{
		get { return m_audio_clip; }
	}
	#endregion
}
