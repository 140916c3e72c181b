/*
 * Wraps an integer id that the inspector can serialize, with -1 meaning no resource;
 * ResourceRecords maps it to a path.
 */
using System;
using UnityEngine;

/// <summary>
/// An inspector-pickable handle to an asset listed in ResourceRecords; -1 is none.
/// </summary>
[Serializable]
public class ResourceID
{
	#region Constants
	public const int INVALID_ID = -1;
	#endregion

	#region Editor Serialized Fields
	[SerializeField]
	int m_id = INVALID_ID;
	#endregion

	#region Properties
	public int ID { get { return m_id; } }
	public bool IsValid { get { return m_id != INVALID_ID; } }
	#endregion

	#region Constructors
	public ResourceID()
	{
	}
	public ResourceID(int id)
	{
		m_id = id;
	}
	public ResourceID(ResourceID copy)
	{
		// Copying null yields an invalid id instead of throwing.
		m_id = copy == null ? INVALID_ID : copy.m_id;
	}
	#endregion

	public override string ToString()
	{
		// Just the number, -1 when invalid.
		return m_id.ToString();
	}
}
