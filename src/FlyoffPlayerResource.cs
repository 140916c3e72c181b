/*
 * Resource-carrying flyoff that adds, during registration, its resource mapping when one is set
 * and its bonus flag when enabled.
 */
using UnityEngine;

public class FlyoffPlayerResource : FlyoffBase
{
	[SerializeField] protected bool m_is_bonus;
	[SerializeField] protected PlayerResourceType m_player_resource_type = PlayerResourceType.Invalid;
	
	protected override void register()
	{
		base.register();
		if (m_player_resource_type != PlayerResourceType.Invalid)
		{
			// GetType() registers the concrete subclass, matching the keys FlyoffManager uses.
			MonoBehaviourSingleton<FlyoffManager>.Instance.register_resource(GetType(), m_player_resource_type);
		}
		if (m_is_bonus)
		{
			MonoBehaviourSingleton<FlyoffManager>.Instance.register_bonus(GetType());
		}
	}
}
