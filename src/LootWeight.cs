/*
 * Exposes a serialized integer weight through an overridable Value; setup accepts a loot object
 * and does nothing with it.
 */
using UnityEngine;

public class LootWeight : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField]
	int m_weight;
	#endregion

	#region Properties
	public virtual int Value { get { return m_weight; } }
	#endregion

	#region Public Interface
	public void setup(LootBase loot)
	{
	}
	#endregion
}
