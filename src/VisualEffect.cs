using UnityEngine;

/// <summary>
/// A pooled effect (particles) spawned by VisualEffectsManager. It plays for its life span, time
/// that stands still while the world is paused, and then goes back to the pool.
/// </summary>
public class VisualEffect : MonoBehaviour, IPoolResource
{
	#region Editor Serialized Fields
	[SerializeField] float m_life_span = 1f;
	#endregion

	#region Properties
	public int ResourceID { get; set; }
	public float LifeSpan { get { return m_life_span; } }
	#endregion

	#region Public Methods
	public void play()
	{
		foreach (ParticleSystem particle_system in GetComponentsInChildren<ParticleSystem>(true))
		{
			particle_system.Clear();
			particle_system.Play();
		}
		StopAllCoroutines();
		GameHelper.wait_while_paused(this, on_life_span_over, m_life_span);
	}
	#endregion

	#region Private Methods
	void on_life_span_over()
	{
		foreach (ParticleSystem particle_system in GetComponentsInChildren<ParticleSystem>(true))
			particle_system.Stop();
		MonoBehaviourSingleton<ResourceManager>.Instance.return_to_pool(this);
	}
	#endregion
}
