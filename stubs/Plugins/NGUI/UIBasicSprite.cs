// Stand-in for NGUI's UIBasicSprite: the shared base of UISprite and UITexture.
public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	public Type type = Type.Simple;
}
