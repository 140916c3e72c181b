// Stand-in for NGUI's UIGrid: lays its active children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	/// <summary>
	/// Cells per line; 0 keeps every cell on one line.
	/// </summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Places each active child, in child order, at its cell: lines run right from the grid's origin.
	/// </summary>
	public void Reposition()
	{
		Transform t = transform;
		int x = 0;
		int y = 0;

		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf)
			{
				continue;
			}

			float z = child.localPosition.z;
			child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);

			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
