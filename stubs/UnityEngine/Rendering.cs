// Stand-ins for UnityEngine's rendering types: Renderer, SpriteRenderer, LineRenderer,
// TrailRenderer, Material, Texture, Texture2D and ParticleSystem. Nothing is drawn; they
// keep the state the game sets and reads.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public int sortingOrder;
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public sealed class LineRenderer : Renderer
	{
		List<Vector3> m_positions = new List<Vector3>();

		public void SetVertexCount(int count)
		{
			while (m_positions.Count < count)
			{
				m_positions.Add(Vector3.zero);
			}
			m_positions.RemoveRange(count, m_positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class Material : Object
	{
		Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public void SetFloat(string property, float value) { m_floats[property] = value; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		// No particles are simulated, so there are none to remove.
		public void Clear() { }
	}
}
