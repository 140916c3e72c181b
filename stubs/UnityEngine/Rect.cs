// Stands in for UnityEngine.Rect: position and size of a rectangle.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;
	}
}
