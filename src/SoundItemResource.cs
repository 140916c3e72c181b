/*
 * Sound item that loads its clip from ResourceManager by resource id on first read and caches it.
 */
using UnityEngine;

public class SoundItemResource : SoundItemBase
{
	#region Vars
	[SerializeField]
	protected ResourceID m_resource_id;
	
	protected AudioClip m_audio_clip;
	#endregion
	
	#region Properties
	public override AudioClip AudioClip
	{
		get
		{
			// Unity's overloaded null check also triggers a reload once the cached clip has been
			// destroyed.
			if (m_audio_clip == null)
			{
				m_audio_clip = MonoBehaviourSingleton<ResourceManager>.Instance.load<AudioClip>(m_resource_id);
			}
			
			return m_audio_clip;
		}
	}
	#endregion

	#region Monobehaviour Functions
	protected override void Awake()
	{
		base.Awake();
	}
	#endregion
}
