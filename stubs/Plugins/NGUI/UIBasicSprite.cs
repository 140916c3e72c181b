// Stand-in for NGUI's UIBasicSprite: the shared base of UISprite and UITexture.
public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
	}

	public Type type = Type.Simple;
}
