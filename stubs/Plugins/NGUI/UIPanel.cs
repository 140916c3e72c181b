// Stand-in for NGUI's UIPanel: the clip region and offset as plain state. No drawing.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>
	/// Width and height of the clip region.
	/// </summary>
	public Vector2 clipSize = new Vector2(300f, 200f);
	public Vector2 clipOffset = Vector2.zero;

	public float height
	{
		get { return clipSize.y; }
	}
}
