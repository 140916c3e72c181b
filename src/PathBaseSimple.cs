using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A position that runs along a point list over a duration: Linear gives each segment the same
/// time, LinearUniform moves at constant speed, Bezier runs one curve through the points as
/// control points. Loop and PingPong repeat; other wrap modes stop at the end.
/// </summary>
public class PathBaseSimple
{
	#region Attributes
	PathType m_path_type;
	WrapMode m_wrap_mode;
	List<Vector3> m_points = new List<Vector3>();
	List<float> m_distances = new List<float>();
	Vector3[] m_scratch = new Vector3[0];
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
		m_path_type = path_type;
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
		m_scratch = new Vector3[m_points.Count];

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
		switch (m_wrap_mode)
		{
			case WrapMode.Loop:
				raw -= Mathf.FloorToInt(raw);
				break;
			case WrapMode.PingPong:
				raw -= Mathf.FloorToInt(raw / 2f) * 2f;
				raw = raw > 1f ? 2f - raw : raw;
				break;
			default:
				raw = Mathf.Clamp01(raw);
				break;
		}
		RawT = raw;

		if (m_points.Count == 0)
			return Vector3.zero;
		if (m_points.Count == 1)
			return m_points[0];

		switch (m_path_type)
		{
			case PathType.Bezier:
				return evaluate_bezier(raw);
			case PathType.LinearUniform:
				return evaluate_distance(raw * m_distances[m_distances.Count - 1]);
			default:
				return evaluate_segment(raw * (m_points.Count - 1));
		}
	}
	/// <summary>
	/// position is a segment index plus the share of that segment, e.g. 1.5 is halfway from point 1 to 2.
	/// </summary>
	Vector3 evaluate_segment(float position)
	{
		int index = Mathf.Min(Mathf.FloorToInt(position), m_points.Count - 2);
		return lerp(m_points[index], m_points[index + 1], position - index);
	}
	Vector3 evaluate_distance(float distance)
	{
		for (int i = 1; i < m_points.Count; i++)
		{
			if (distance > m_distances[i] && i < m_points.Count - 1)
				continue;

			float length = m_distances[i] - m_distances[i - 1];
			return lerp(m_points[i - 1], m_points[i], length > 0f ? (distance - m_distances[i - 1]) / length : 1f);
		}
		return m_points[0];
	}
	Vector3 evaluate_bezier(float t)
	{
		m_points.CopyTo(m_scratch);
		for (int level = m_scratch.Length - 1; level > 0; level--)
		{
			for (int i = 0; i < level; i++)
				m_scratch[i] = lerp(m_scratch[i], m_scratch[i + 1], t);
		}
		return m_scratch[0];
	}
	static Vector3 lerp(Vector3 from, Vector3 to, float t)
	{
		return from + (to - from) * Mathf.Clamp01(t);
	}
	#endregion
}
