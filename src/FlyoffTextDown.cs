/*
 * Downward text flyoff: it mirrors FlyoffTextUp's test, taking the shifted path when the target is
 * at or above the origin.
 */
using UnityEngine;

public class FlyoffTextDown : FlyoffTextUp
{
	public override void play(Choreography.Options options)
	{
		if (m_path_default == null)
		{
			build_paths();
		}
		
		// End, when set, is read as a Transform.
		if (options.BezierOptions.End != null &&
			(options.BezierOptions.End as Transform).position.y >= options.ChoreographyOrigin.transform.position.y)
		{
			m_bezier.Points = m_path_shifted;
		}
		else
		{
			m_bezier.Points = m_path_default;
		}
		
		base.play(options);
	}
}
