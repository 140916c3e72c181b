// Stand-in for UnityEngine.Camera and Screen: a fixed 640 x 1136 portrait screen and an
// orthographic mapping centred on the camera's position. The default orthographicSize shows
// 12 world units across, the 14 x 17 grid of 0.75 cells (10.5 x 12.75) with a margin.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 10.65f;

		/// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
				{
					if (c.enabled && c.gameObject.tag == "MainCamera")
					{
						return c;
					}
				}
				return null;
			}
		}

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		float units_per_pixel { get { return orthographicSize * 2f / pixelHeight; } }

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			Vector3 center = transform.position;
			return new Vector3(center.x + (screen.x - pixelWidth * 0.5f) * units_per_pixel,
			                   center.y + (screen.y - pixelHeight * 0.5f) * units_per_pixel,
			                   center.z + screen.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 center = transform.position;
			return new Vector3((world.x - center.x) / units_per_pixel + pixelWidth * 0.5f,
			                   (world.y - center.y) / units_per_pixel + pixelHeight * 0.5f,
			                   world.z - center.z);
		}
	}
}
