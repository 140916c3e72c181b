// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: one pointer (mouse button 0 and
// touch 0) and key presses, fed by EngineHost and read during the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// EngineHost queues pointer events and key presses. begin_frame applies them so that at most
	/// one Began or Ended shows per frame, end_frame clears the one-frame flags, and reset empties
	/// everything.
	/// </summary>
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
	}

	public enum KeyCode
	{
		Return = 13,
		Escape = 27,
		P = 112,
		KeypadEnter = 271,
		F12 = 293,
		RightControl = 305,
		Menu = 319,
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static List<KeyValuePair<TouchPhase, Vector2>> s_pending = new List<KeyValuePair<TouchPhase, Vector2>>();
		static List<KeyCode> s_pending_keys = new List<KeyCode>();
		static List<KeyCode> s_keys = new List<KeyCode>();
		static bool s_pressed, s_down, s_up;
		static Touch s_touch;

		public static bool multiTouchEnabled { get; set; }
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount { get { return s_pressed || s_up ? 1 : 0; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
		/// <summary>
		/// This is true in the same frame as GetKeyDown, because a press here has no separate
		/// release; Unity reports the frame in which the key is let go.
		/// </summary>
		public static bool GetKeyUp(KeyCode key) { return s_keys.Contains(key); }

		public static Touch GetTouch(int index)
		{
			if (index != 0 || touchCount == 0)
			{
				throw new System.ArgumentException("Index out of bounds.");
			}
			return s_touch;
		}

		internal static void queue(TouchPhase phase, Vector2 screen)
		{
			s_pending.Add(new KeyValuePair<TouchPhase, Vector2>(phase, screen));
		}

		internal static void press(KeyCode key)
		{
			s_pending_keys.Add(key);
		}

		// Applies the queued events; a release queued behind a touch of the same frame waits a frame.
		internal static void begin_frame()
		{
			s_keys.AddRange(s_pending_keys);
			s_pending_keys.Clear();
			s_touch.phase = TouchPhase.Stationary;
			while (s_pending.Count > 0)
			{
				KeyValuePair<TouchPhase, Vector2> e = s_pending[0];
				bool wait = e.Key == TouchPhase.Began ? s_pressed || s_up : e.Key == TouchPhase.Ended && s_down;
				if (wait)
				{
					break;
				}
				s_pending.RemoveAt(0);
				if (e.Key != TouchPhase.Began && !s_pressed)
				{
					continue;
				}
				if (e.Key != TouchPhase.Ended)
				{
					s_touch.position = e.Value;
					mousePosition = e.Value;
				}
				if (e.Key == TouchPhase.Began)
				{
					s_pressed = s_down = true;
				}
				else if (e.Key == TouchPhase.Ended)
				{
					s_pressed = false;
					s_up = true;
				}
				s_touch.phase = s_down ? TouchPhase.Began : s_up ? TouchPhase.Ended : TouchPhase.Moved;
			}
		}

		internal static void end_frame()
		{
			s_down = s_up = false;
			s_keys.Clear();
		}

		internal static void reset()
		{
			s_pending.Clear();
			s_pending_keys.Clear();
			s_keys.Clear();
			s_pressed = s_down = s_up = false;
			s_touch = new Touch();
			mousePosition = Vector3.zero;
			multiTouchEnabled = false;
		}
	}
}
