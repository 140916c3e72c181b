// Stands in for UnityEngine.Rigidbody2D: a body moved by MovePosition; Physics2D.Step carries out
// the move, sweeping the body's circle colliders. No forces.
namespace UnityEngine
{
	public sealed class Rigidbody2D : Component
	{
		internal bool m_has_move;
		internal Vector2 m_move_target;

		public Vector2 position
		{
			get { return transform.position; }
		}

		public void MovePosition(Vector2 position)
		{
			m_move_target = position;
			m_has_move = true;
		}
	}
}
