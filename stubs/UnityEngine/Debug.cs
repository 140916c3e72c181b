// Stand-in for UnityEngine.Debug and Gizmos: log lines go to standard output; drawing only notes its colour.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
		public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration) { }
		public static void Break() { }
	}

	/// <summary>The colour is kept; a drawing notes its colour in EngineHost.GizmoColors and draws nothing.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to) { drawn(); }
		public static void DrawRay(Vector3 from, Vector3 direction) { drawn(); }
		public static void DrawCube(Vector3 center, Vector3 size) { drawn(); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { drawn(); }

		static void drawn()
		{
			if (!EngineHost.GizmoColors.Contains(color))
			{
				EngineHost.GizmoColors.Add(color);
			}
		}
	}
}
