// Stand-in for NGUI's UIWidget: size and colour as plain state. No drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource
	{
		Free,
	}

	public Color color = Color.white;
	/// <summary>
	/// Where the transform sits on the widget: (0, 0) bottom left to (1, 1) top right.
	/// </summary>
	public Vector2 pivotOffset = new Vector2(0.5f, 0.5f);
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); }
	}

	/// <summary>
	/// Called after reparenting. No panel is cached or drawn here, so there is nothing to look up again.
	/// </summary>
	public void ParentHasChanged()
	{
	}

	/// <summary>
	/// Sets the widget to the native size of what it shows. No art is loaded here, so the size it
	/// has is taken as native.
	/// </summary>
	public void MakePixelPerfect()
	{
	}
}
