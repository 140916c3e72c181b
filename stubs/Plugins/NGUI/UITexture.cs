// Stand-in for NGUI's UITexture: a texture as plain state.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}
