/// <summary>
/// Follows the player's current state for the A/B tests: the showing UI's class name, "Level"
/// during play, or null.
/// </summary>
public static class ABTestManager
{
	#region Properties
	public static string CurrentState { get; private set; }
	#endregion

	#region Public Methods
	public static void advance_to_state(string state)
	{
		CurrentState = state;
	}
	#endregion
}
