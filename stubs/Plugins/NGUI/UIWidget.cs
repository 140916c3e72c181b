// Stand-in for NGUI's UIWidget: size, colour and owning panel as plain state. No drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	public Color color = Color.white;
	/// <summary>
	/// Where the transform sits on the widget: (0, 0) bottom left to (1, 1) top right.
	/// </summary>
	public Vector2 pivotOffset = new Vector2(0.5f, 0.5f);
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;

	protected UIPanel mPanel;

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

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = NGUITools.FindInParents<UIPanel>(transform);
			}
			return mPanel;
		}
	}

	/// <summary>
	/// Called after reparenting: the widget looks up its panel again.
	/// </summary>
	public void ParentHasChanged()
	{
		mPanel = null;
	}

	/// <summary>
	/// Sets the widget to the native size of what it shows. No art is loaded here, so the size it
	/// has is taken as native.
	/// </summary>
	public void MakePixelPerfect()
	{
	}
}
