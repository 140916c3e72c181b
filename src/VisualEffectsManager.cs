using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns effects by their VisualEffect*Type, at a point or stuck to a transform. Each type's
/// prefab is listed under the enum's name and value, e.g. "VisualEffectImpactType.WorldEdge";
/// instances come from and go back to ResourceManager's pools.
/// </summary>
public class VisualEffectsManager : MonoBehaviourSingleton<VisualEffectsManager>
{
	#region Editor Serialized Fields
	[SerializeField] List<Entry> m_effects = new List<Entry>();
	#endregion

	#region Attributes
	Dictionary<string, ResourceID> m_resource_ids;
	#endregion

	#region Public Methods
	public VisualEffect spawn_visual_effect(VisualEffectImpactType type, Vector3 position)
	{
		return type == VisualEffectImpactType.Invalid ? null : spawn(type, position, null);
	}
	public VisualEffect spawn_visual_effect(VisualEffectMurderType type, Vector3 position)
	{
		return type == VisualEffectMurderType.Invalid ? null : spawn(type, position, null);
	}
	public VisualEffect spawn_visual_effect(VisualEffectMiscellaneousType type, Vector3 position)
	{
		return type == VisualEffectMiscellaneousType.Invalid ? null : spawn(type, position, null);
	}
	/// <summary>
	/// The effect follows attach_point until its life span is over.
	/// </summary>
	public VisualEffect spawn_visual_effect(VisualEffectStatusType type, Transform attach_point)
	{
		return type == VisualEffectStatusType.Invalid || attach_point == null ? null : spawn(type, attach_point.position, attach_point);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Null when the type has no prefab listed or it cannot be made.
	/// </summary>
	VisualEffect spawn(Enum type, Vector3 position, Transform parent)
	{
		if (m_resource_ids == null)
		{
			m_resource_ids = new Dictionary<string, ResourceID>();
			foreach (Entry entry in m_effects)
				m_resource_ids[entry.Type] = entry.ResourceID;
		}

		ResourceID resource_id;
		if (!m_resource_ids.TryGetValue(type.GetType().Name + "." + type, out resource_id) || resource_id == null || !resource_id.IsValid)
			return null;

		VisualEffect effect = MonoBehaviourSingleton<ResourceManager>.Instance.create<VisualEffect>(resource_id, parent != null ? parent : transform);
		if (effect == null)
			return null;

		effect.ResourceID = resource_id.ID;
		effect.transform.position = position;
		effect.gameObject.SetActive(true);
		effect.play();
		return effect;
	}
	#endregion

	#region Unity Methods
	void Awake()
	{
		Instance = this;
	}
	#endregion

	[Serializable]
	public class Entry
	{
		[SerializeField] string m_type = "";
		[SerializeField] ResourceID m_resource_id = null;

		public string Type { get { return m_type; } }
		public ResourceID ResourceID { get { return m_resource_id; } }
	}
}
