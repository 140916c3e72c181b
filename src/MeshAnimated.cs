using UnityEngine;

/// <summary>
/// An animated mesh that can be moved under other objects (projectiles) and back.
/// </summary>
public class MeshAnimated : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField] Animation m_animation;
	#endregion

	#region Attributes
	Transform m_transform;
	#endregion

	#region Properties
	public Animation Animation
	{
		get
		{
			if (m_animation == null)
				m_animation = GetComponentInChildren<Animation>();
			return m_animation;
		}
	}
	public Transform Transform
	{
		get
		{
			if (m_transform == null)
				m_transform = transform;
			return m_transform;
		}
	}
	#endregion
}
