using UnityEngine;

/// <summary>
/// One hit: who dealt it, who took it and how. A negative Amount heals.
/// </summary>
public class DamageEventData
{
	#region Properties
	public MonoBehaviour Culprit { get; set; }
	public MonoBehaviour Victim { get; set; }
	public int Amount { get; set; }
	public DamageType DamageType { get; set; }
	public Vector3? Direction { get; set; }
	public Vector2? Normal { get; set; }
	public Vector3? ContactPoint { get; set; }
	#endregion
}
