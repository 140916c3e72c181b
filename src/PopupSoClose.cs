/// <summary>
/// Reuses PopupOutOfBalls unchanged, adding only a public float constant.
/// </summary>
public class PopupSoClose : PopupOutOfBalls
{
	public const float		OBJECTIVE_PERCENT		= 0.9f;
}
