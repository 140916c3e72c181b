// Stand-in for NGUI's UILabel: the text as plain state.
public class UILabel : UIWidget
{
	public string text = string.Empty;
}
