using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera it sits on: random offsets that fade out over the duration, then the camera
/// goes back to where it was. A new shake replaces a running one.
/// </summary>
public class CameraShaker : MonoBehaviourSingleton<CameraShaker>
{
	#region Attributes
	Transform m_transform;
	Vector3 m_rest_position;
	bool m_shaking;
	#endregion

	#region Public Methods
	public void shake(float intensity, float duration)
	{
		if (intensity <= 0f || duration <= 0f)
			return;

		if (!m_shaking)
			m_rest_position = m_transform.localPosition;
		StopAllCoroutines();
		StartCoroutine(shake_coroutine(intensity, duration));
	}
	#endregion

	#region Private Methods
	IEnumerator shake_coroutine(float intensity, float duration)
	{
		m_shaking = true;
		float elapsed = 0f;
		while (elapsed < duration)
		{
			float strength = intensity * (1f - elapsed / duration);
			m_transform.localPosition = m_rest_position + new Vector3(Random.Range(-strength, strength), Random.Range(-strength, strength), 0f);
			yield return null;
			elapsed += Time.deltaTime;
		}
		m_transform.localPosition = m_rest_position;
		m_shaking = false;
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
		m_transform = transform;
	}
	#endregion
}
