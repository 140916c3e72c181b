using UnityEngine;

/// <summary>
/// The parameters of a show, such as a flyoff: the path it travels, the origin its text rises
/// from, the text, and the delay before it starts.
/// </summary>
public static class Choreography
{
	/// <summary>
	/// A value copy: each copy keeps its own delay.
	/// </summary>
	public struct Options
	{
		public BezierPath.Options BezierOptions;
		public Transform ChoreographyOrigin;
		public string Text;
		public float ShowDelay;
	}
}
