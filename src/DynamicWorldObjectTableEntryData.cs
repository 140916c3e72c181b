using UnityEngine;

/// <summary>
/// Marks a placed object as dynamic: at load its type and vitality are picked from the
/// DynamicDifficultyManager table of this variant.
/// </summary>
public class DynamicWorldObjectTableEntryData : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField]
	DynamicWorldObjectTableVariant m_variant = DynamicWorldObjectTableVariant.A;
	#endregion

	#region Properties
	public DynamicWorldObjectTableVariant DynamicWorldObjectTableVariant { get { return m_variant; } }
	#endregion

	#region Public Methods
	public void apply_data(WorldObjectSaveDataDynamicDifficulty data)
	{
		m_variant = data.DynamicWorldObjectTableVariant;
	}
	#endregion
}
