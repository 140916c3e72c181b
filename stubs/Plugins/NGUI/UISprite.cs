// Stand-in for NGUI's UISprite: an atlas and a sprite name as plain state.
public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}
