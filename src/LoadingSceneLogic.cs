using UnityEngine;

/// <summary>
/// The loading scene (scene 0): marks itself shown, then loads the main scene.
/// </summary>
public class LoadingSceneLogic : MonoBehaviour
{
	#region Constants
	const int MAIN_SCENE_INDEX = 1;
	#endregion

	#region Properties
	public static bool LoadingSceneShown { get; private set; }
	#endregion

	#region Unity Methods
	void Awake()
	{
		LoadingSceneShown = true;
	}
	void Start()
	{
		Application.LoadLevel(MAIN_SCENE_INDEX);
	}
	#endregion
}
