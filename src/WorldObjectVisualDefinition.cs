/*
 * Two lookup tables give the width and height in cells of each footprint.
 */
using System.Collections.Generic;

/// <summary>
/// Size in cells of each footprint.
/// </summary>
public static class WorldObjectVisualDefinition
{
	#region Constants
	/// <summary>
	/// Each name reads columns x rows, so _2x3 is 2 columns wide and 3 rows tall. Indexing with a
	/// footprint not listed, such as Invalid, throws KeyNotFoundException.
	/// </summary>
	public static readonly Dictionary<Footprint, int> NUM_COLUMNS = new Dictionary<Footprint, int>
	{
		{ Footprint._1x1, 1 }, { Footprint._1x2, 1 }, { Footprint._2x1, 2 }, { Footprint._2x2, 2 },
		{ Footprint._2x3, 2 }, { Footprint._3x2, 3 }, { Footprint._3x3, 3 },
	};
	public static readonly Dictionary<Footprint, int> NUM_ROWS = new Dictionary<Footprint, int>
	{
		{ Footprint._1x1, 1 }, { Footprint._1x2, 2 }, { Footprint._2x1, 1 }, { Footprint._2x2, 2 },
		{ Footprint._2x3, 3 }, { Footprint._3x2, 2 }, { Footprint._3x3, 3 },
	};
	#endregion
}
