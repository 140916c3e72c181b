/// <summary>
/// Idle is 0, the state a BallManager starts in.
/// </summary>
public enum BallState
{
	Invalid = -1,
	Idle = 0,
	Unavailable = 1,
	PendingLaunch = 2,
	DirectLaunch = 3,
	InverseLaunch = 4,
	LaunchError = 5,
	InPlay = 6,
	Lost = 7,
}
