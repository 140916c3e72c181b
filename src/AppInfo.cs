/// <summary>
/// Facts about this build.
/// </summary>
public class AppInfo
{
	#region Constants
	/// <summary>
	/// Read through Version; StringDefinitions shows it as "Version 1.0".
	/// </summary>
	const float VERSION = 1.0f;
	#endregion

	#region Attributes
	static AppInfo s_instance;
	#endregion

	#region Properties
	/// <summary>
	/// Made on first read and shared after that.
	/// </summary>
	public static AppInfo Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new AppInfo();
			return s_instance;
		}
	}
	public float Version { get { return VERSION; } }
	#endregion
}
