/*
 * Moves a world object along a path from Options.StartPoint to where the object stood when
 * start_traveling ran, then times its spawn. The caller calls start_traveling once and
 * update_traveling each frame with the elapsed time, acting on the status it returns. One timer
 * serves both phases and is reset at arrival.
 */
using UnityEngine;

/// <summary>
/// Flies a freshly spawned world object from a start point to its own cell, then counts down its
/// spawn time. update_traveling reports TravelComplete once, on arrival, and SpawnComplete when
/// the spawn time is over.
/// </summary>
public class WorldObjectTraveler
{
	#region Nested Types
	public class Options
	{
		public Vector3 StartPoint;
		public float TravelTime;
		public float SpawnTime;
		public PathType PathType = PathType.Bezier;
		public WorldObjectBase TravelingObject;
	}

	public enum TravelStatus
	{
		Invalid = -1,
		Idle = 0,
		Traveling = 1,
		TravelComplete = 2,
		Spawning = 3,
		SpawnComplete = 4,
	}
	#endregion

	#region Attributes
	Options m_options;
	TravelStatus m_status = TravelStatus.Idle;
	Vector3 m_end_point;
	Vector3 m_control_point;
	float m_time;
	#endregion

	public WorldObjectTraveler(Options options)
	{
		m_options = options;
	}

	#region Properties
	public WorldObjectBase TravelingWorldObject { get { return m_options.TravelingObject; } }
	public float SpawnTime { get { return m_options.SpawnTime; } }
	#endregion

	#region Public Methods
	public void start_traveling()
	{
		if (TravelingWorldObject == null)
		{
			return;
		}

		m_end_point = TravelingWorldObject.Position;
		// The bezier arcs upwards by half the distance travelled.
		m_control_point = (m_options.StartPoint + m_end_point) * 0.5f + Vector3.up * Vector3.Distance(m_options.StartPoint, m_end_point) * 0.5f;
		m_time = 0f;
		m_status = TravelStatus.Traveling;
		TravelingWorldObject.transform.position = m_options.StartPoint;
	}

	public void end_traveling()
	{
		m_status = TravelStatus.Idle;
	}

	public TravelStatus update_traveling(float delta_time)
	{
		if (TravelingWorldObject == null)
		{
			return m_status;
		}

		m_time += delta_time;

		if (m_status == TravelStatus.Traveling)
		{
			// A TravelTime of 0 or less arrives on the first update.
			float t = m_options.TravelTime > 0f ? Mathf.Clamp01(m_time / m_options.TravelTime) : 1f;
			TravelingWorldObject.transform.position = evaluate(t);

			if (t < 1f)
			{
				return TravelStatus.Traveling;
			}

			// The timer restarts at arrival, so SpawnTime counts from there and any time past the
			// arrival is dropped.
			m_time = 0f;
			m_status = TravelStatus.Spawning;
			return TravelStatus.TravelComplete;
		}

		// A SpawnTime of 0 completes on the update after arrival.
		if (m_status == TravelStatus.Spawning && m_time >= m_options.SpawnTime)
		{
			m_status = TravelStatus.SpawnComplete;
		}

		return m_status;
	}
	#endregion

	#region Private Methods
	Vector3 evaluate(float t)
	{
		if (m_options.PathType != PathType.Bezier)
		{
			return Vector3.Lerp(m_options.StartPoint, m_end_point, t);
		}

		// A quadratic bezier built from nested lerps. Example: from (0,0,0) to (4,0,0) the control
		// point is (2,2,0), and at t = 0.5 the object is at (2,1,0).
		return Vector3.Lerp(Vector3.Lerp(m_options.StartPoint, m_control_point, t), Vector3.Lerp(m_control_point, m_end_point, t), t);
	}
	#endregion
}
