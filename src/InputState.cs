/// <summary>
/// None is 0, the state an InputHandler starts in; Idle and NoInput are other names for it.
/// </summary>
public enum InputState
{
	None = 0,
	Idle = None,
	NoInput = None,
	NewTouch = 1,
	Hold = 2,
	Drag = 3,
	Release = 4,
	SwipeRelease = 5,
	Disabled = 6,
}
