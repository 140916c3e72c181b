using UnityEngine;

/// <summary>
/// The store and platform of the build; neither flag means Google Play.
/// </summary>
public static class Platforms
{
	#region Properties
	public static bool IsiOS { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
	/// <summary>
	/// Amazon builds define AMAZON.
	/// </summary>
	public static bool IsAmazon
	{
		get
		{
#if AMAZON
			return true;
#else
			return false;
#endif
		}
	}
	#endregion
}
