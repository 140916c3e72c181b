/*
 * Text flyoff that keeps two copies of its bezier path, the original and one moved so that its end
 * sits where it began, and plays the shifted one when the target is at or below the origin.
 */
using UnityEngine;

public class FlyoffTextUp : FlyoffBase
{
	protected Vector3[] m_path_default;
	protected Vector3[] m_path_shifted;
	
	public override void play(Choreography.Options options)
	{
		// Must run before Points is first replaced, since it copies whatever Points holds then.
		if (m_path_default == null)
		{
			build_paths();
		}
		
		if (options.BezierOptions.End != null &&
			(options.BezierOptions.End as Transform).position.y <= options.ChoreographyOrigin.transform.position.y)
		{
			m_bezier.Points = m_path_shifted;
		}
		else
		{
			m_bezier.Points = m_path_default;
		}
		
		base.play(options);
	}
	
	protected void build_paths()
	{
		// Offset is first point minus last: for points (0,0),(0,1),(0,2) it is (0,-2), giving the
		// shifted path (0,-2),(0,-1),(0,0).
		Vector3 offset = m_bezier.Points[0] - m_bezier.Points[m_bezier.Points.Length-1];
		m_path_default = new Vector3[m_bezier.Points.Length];
		m_path_shifted = new Vector3[m_bezier.Points.Length];
		for (int i = 0; i < m_bezier.Points.Length; i++)
		{
			m_path_default[i] = m_bezier.Points[i];
			m_path_shifted[i] = m_bezier.Points[i] + offset;
		}
	}
}
