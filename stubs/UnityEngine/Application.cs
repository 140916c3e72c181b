// Stand-in for UnityEngine.Application, RuntimePlatform, NetworkReachability and SystemInfo: a
// played Android build. Quit and OpenURL are recorded in EngineHost for the host to read; OpenURL is printed.
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2,
	}

	public static class Application
	{
		static string s_persistent_data_path;

		/// <summary>Set by the host (a folder per run or test); by default a folder of this process under the temp folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (s_persistent_data_path == null)
				{
					s_persistent_data_path = Path.Combine(Path.GetTempPath(), "unity-stand-in-" + Process.GetCurrentProcess().Id);
				}
				return s_persistent_data_path;
			}
			set { s_persistent_data_path = value; }
		}

		/// <summary>Set by the host while it plays Unity's editor for the level editor.</summary>
		public static bool isEditor { get; set; }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; }
		public static int loadedLevel { get; private set; }

		/// <summary>Settable by the host to play without a network.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			EngineHost.OpenedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		public static void LoadLevel(int index)
		{
			loadedLevel = index;
		}

		public static void CaptureScreenshot(string file_name, int super_size)
		{
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
	}
}
