/// <summary>
/// The UI layer a flyoff is drawn in.
/// </summary>
public enum FlyoffDepth
{
	Popups = 0,
	Screens = 1,
	World = 2,
}
