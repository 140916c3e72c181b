// Stand-in for UnityEngine's coroutine types: YieldInstruction, Coroutine, WaitForSeconds,
// WaitForFixedUpdate, WaitForEndOfFrame. EngineHost resumes them at Unity's points of the frame.
using System;
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// Each Coroutine steps its IEnumerator and records what it waits on: a frame, a time, the
	/// fixed step, the end of the frame or a child routine, which resumes its parent when it ends.
	/// </summary>
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, Fixed, EndOfFrame, Child }

		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_method_name;
		internal bool m_done;
		internal Wait m_wait;
		internal int m_wait_frame;
		internal float m_until;
		Coroutine m_parent;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
		{
			m_owner = owner;
			m_routine = routine;
			m_parent = parent;
		}

		internal void advance()
		{
			if (m_done)
			{
				return;
			}
			if (Object.is_null(m_owner) || !m_owner.gameObject.activeInHierarchy)
			{
				stop();
				return;
			}
			bool more;
			try
			{
				more = m_routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				stop();
				if (m_parent != null && !m_parent.m_done && m_parent.m_wait == Wait.Child)
				{
					m_parent.advance();
				}
				return;
			}
			object current = m_routine.Current;
			m_wait_frame = Time.frameCount;
			if (current is WaitForSeconds)
			{
				m_wait = Wait.Seconds;
				m_until = Time.time + ((WaitForSeconds)current).m_seconds;
			}
			else if (current is WaitForFixedUpdate)
			{
				m_wait = Wait.Fixed;
			}
			else if (current is WaitForEndOfFrame)
			{
				m_wait = Wait.EndOfFrame;
			}
			else if (current is Coroutine && !((Coroutine)current).m_done)
			{
				m_wait = Wait.Child;
				((Coroutine)current).m_parent = this;
			}
			else if (current is IEnumerator)
			{
				m_wait = Wait.Child;
				Coroutine child = new Coroutine(m_owner, (IEnumerator)current, this);
				m_owner.m_coroutines.Add(child);
				EngineHost.s_coroutines.Add(child);
				child.advance();
			}
			else
			{
				m_wait = Wait.Frame;
			}
		}

		internal void stop()
		{
			m_done = true;
			m_owner.m_coroutines.Remove(this);
			EngineHost.s_coroutines.Remove(this);
		}
	}
}
