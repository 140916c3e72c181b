using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A position that runs along a point list over a duration at constant speed (LinearUniform);
/// Loop repeats, other wrap modes stop at the end.
/// </summary>
public class PathBaseSimple
{
	#region Attributes
	WrapMode m_wrap_mode;
	List<Vector3> m_points = new List<Vector3>();
	List<float> m_distances = new List<float>();
	float m_duration;
	float m_time;
	#endregion

	#region Properties
	/// <summary>
	/// Share of the path covered, 0 to 1, after wrapping.
	/// </summary>
	public float RawT { get; private set; }
	#endregion

	#region Constructors
	public PathBaseSimple(PathType path_type, WrapMode wrap_mode)
	{
		m_wrap_mode = wrap_mode;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Time in seconds from the start of the path.
	/// </summary>
	public void set_time(float time)
	{
		m_time = time;
	}
	/// <summary>
	/// Takes a copy of the points and returns the position at the current time.
	/// </summary>
	public Vector3 set_points(List<Vector3> points, float duration)
	{
		m_points.Clear();
		m_points.AddRange(points);
		m_duration = duration;

		// Distance from the first point to each point, for the constant-speed mapping.
		m_distances.Clear();
		float distance = 0f;
		for (int i = 0; i < m_points.Count; i++)
		{
			if (i > 0)
				distance += Vector3.Distance(m_points[i - 1], m_points[i]);
			m_distances.Add(distance);
		}
		return evaluate();
	}
	public Vector3 update(float delta_time)
	{
		m_time += delta_time;
		return evaluate();
	}
	#endregion

	#region Private Methods
	Vector3 evaluate()
	{
		float raw = m_duration > 0f ? m_time / m_duration : 1f;
		RawT = m_wrap_mode == WrapMode.Loop ? raw - Mathf.FloorToInt(raw) : Mathf.Clamp01(raw);

		if (m_points.Count == 0)
			return Vector3.zero;

		float distance = RawT * m_distances[m_distances.Count - 1];
		for (int i = 1; i < m_points.Count; i++)
		{
			if (distance > m_distances[i] && i < m_points.Count - 1)
				continue;

			float length = m_distances[i] - m_distances[i - 1];
			return Vector3.Lerp(m_points[i - 1], m_points[i], length > 0f ? (distance - m_distances[i - 1]) / length : 1f);
		}
		return m_points[0];
	}
	#endregion
}
