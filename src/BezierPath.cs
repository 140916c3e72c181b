using System;
using UnityEngine;

/// <summary>
/// Moves a target along one Bezier curve through the authored points, from T_Start to T_End of the
/// curve over the path's duration (scaled by the share of the curve covered). Points are local to
/// this transform; a Start moves the curve so that this transform's origin sits there, and an End
/// bends it so its last point lands there.
/// </summary>
public class BezierPath : MonoBehaviour
{
	#region Editor Serialized Fields
	[SerializeField] Vector3[] m_points = new Vector3[0];
	[SerializeField] float m_duration = 1f;
	[SerializeField] Transform m_target;
	#endregion

	#region Attributes
	Options m_options;
	bool m_playing;
	float m_time;
	float m_t_start;
	float m_t_end;
	float m_play_duration;
	bool m_self_moving;
	Vector3 m_play_position;
	Vector3 m_start;
	Vector3 m_end;
	Vector3[] m_shape;
	Vector3[] m_curve;
	Vector3[] m_scratch;
	#endregion

	#region Properties
	public Vector3[] Points { get { return m_points; } set { m_points = value; } }
	public Transform Target { get { return m_target != null ? m_target : transform; } set { m_target = value; } }
	/// <summary>
	/// Seconds to cover the whole curve.
	/// </summary>
	public float Duration { get { return m_duration; } }
	#endregion

	#region Public Methods
	/// <summary>
	/// Places the target at T_Start and starts moving; with T_End equal to T_Start it only places
	/// it. OnFinishedEvent fires once, when T_End is reached.
	/// </summary>
	public void play(Options options)
	{
		m_options = options;
		m_t_start = Mathf.Clamp01(options.T_Start);
		m_t_end = Mathf.Clamp01(options.T_End);
		m_play_duration = m_duration * Mathf.Abs(m_t_end - m_t_start);
		m_time = 0f;

		// A target that carries the path would drag the curve along, so the curve is taken as it
		// is now; otherwise it follows this transform (a scrolling map).
		m_self_moving = transform.IsChildOf(Target);
		m_play_position = transform.position;
		build_shape();
		if (options.Start != null)
			m_start = get_position(options.Start);
		if (options.End != null)
			m_end = get_position(options.End);

		m_playing = true;
		if (options.OnPlayEvent != null)
			options.OnPlayEvent();

		move(0f);
		if (m_play_duration <= 0f)
			finish();
	}
	#endregion

	#region Private Methods
	void build_shape()
	{
		int count = Mathf.Max(2, m_points == null ? 0 : m_points.Length);
		m_shape = new Vector3[count];
		m_curve = new Vector3[count];
		m_scratch = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			// With fewer than two points the curve is a line between start and end.
			Vector3 point = (m_points == null || m_points.Length == 0) ? Vector3.zero : m_points[Mathf.Min(i, m_points.Length - 1)];
			m_shape[i] = transform.TransformPoint(point);
		}
	}
	void update_curve()
	{
		int last = m_curve.Length - 1;
		Vector3 shift = m_self_moving ? Vector3.zero : transform.position - m_play_position;
		if (m_options.Start != null)
			shift = m_start - m_play_position;
		for (int i = 0; i <= last; i++)
			m_curve[i] = m_shape[i] + shift;

		if (m_options.End == null)
			return;

		if (m_options.IsEndMoving)
			m_end = get_position(m_options.End);
		// The correction grows along the points, so the start stays and the end lands on End.
		Vector3 correction = m_end - m_curve[last];
		for (int i = 1; i <= last; i++)
			m_curve[i] += correction * ((float)i / last);
	}
	Vector3 evaluate(float t)
	{
		Array.Copy(m_curve, m_scratch, m_curve.Length);
		for (int level = m_scratch.Length - 1; level > 0; level--)
		{
			for (int i = 0; i < level; i++)
				m_scratch[i] += (m_scratch[i + 1] - m_scratch[i]) * t;
		}
		return m_scratch[0];
	}
	void move(float progress)
	{
		update_curve();
		float t = Mathf.Lerp(m_t_start, m_t_end, progress);
		Vector3 position = evaluate(t);
		Target.position = position;

		if (!m_options.FaceNextPoint)
			return;

		float step = m_t_end >= m_t_start ? 0.01f : -0.01f;
		Vector3 direction = evaluate(Mathf.Clamp01(t + step)) - position;
		if (t + step > 1f || t + step < 0f)
			direction = position - evaluate(Mathf.Clamp01(t - step));
		if (direction.sqrMagnitude > 0f)
			Target.rotation = Quaternion.AngleAxis(Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg, Vector3.forward);
	}
	void finish()
	{
		m_playing = false;
		Action on_finished = m_options.OnFinishedEvent;
		m_options.OnFinishedEvent = null;
		if (on_finished != null)
			on_finished();
	}
	static Vector3 get_position(object point)
	{
		Transform point_transform = point as Transform;
		if (point_transform != null)
			return point_transform.position;
		Component component = point as Component;
		if (component != null)
			return component.transform.position;
		GameObject game_object = point as GameObject;
		if (game_object != null)
			return game_object.transform.position;
		if (point is Vector2)
			return (Vector2)point;
		return (Vector3)point;
	}
	#endregion

	#region Unity Methods
	void Update()
	{
		if (!m_playing)
			return;

		m_time += Time.deltaTime;
		float progress = Mathf.Clamp01(m_time / m_play_duration);
		move(progress);
		if (progress >= 1f)
			finish();
	}
	#endregion

	/// <summary>
	/// Start and End are a Transform (or other scene object), a Vector3 or a Vector2.
	/// </summary>
	public struct Options
	{
		public object Start;
		public object End;
		public bool IsEndMoving;
		public float T_Start;
		public float T_End;
		public bool FaceNextPoint;
		public Action OnPlayEvent;
		public Action OnFinishedEvent;
	}
}
