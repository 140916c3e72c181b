/*
 * Points popup flyoff that finds its child particle systems on the first show and stops and clears
 * them on finish, so a pooled instance starts clean.
 */
using UnityEngine;

public class FlyoffPopupPoints : FlyoffBase
{
	private ParticleSystem[] m_particle_systems;
	
	protected override void on_show()
	{
		base.on_show();
		if (m_particle_systems == null)
		{
			// The true argument includes inactive children; on_finished relies on this having run.
			m_particle_systems = GetComponentsInChildren<ParticleSystem>(true);
		}
	}
	
	protected override bool on_finished()
	{
		foreach (var particle_system in m_particle_systems)
		{
			particle_system.Stop();
			particle_system.Clear();
		}
		
		return base.on_finished();
	}
}
