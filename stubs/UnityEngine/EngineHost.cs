// EngineHost has no Unity counterpart: it is the host's side of the engine stand-in. The host
// (or a test) drives the player loop one frame at a time, feeds input, registers prefabs and
// resets everything between runs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> s_destroy_queue = new List<KeyValuePair<Object, float>>();
		static float s_fixed_accumulator;

		/// <summary>Set when the game calls Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Every address the game passed to Application.OpenURL, in order.</summary>
		public static List<string> OpenedUrls { get; private set; } = new List<string>();

		/// <summary>The colours the gizmos drew with, in order, until the host clears the list.</summary>
		public static List<Color> GizmoColors { get; private set; } = new List<Color>();

		/// <summary>Destroys every object and clears time, input and registered prefabs (the game saves through its own
		/// SaveSystem file, so there is no PlayerPrefs memory to clear).</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.m_destroyed && go.transform.m_parent == null)
				{
					go.destroy_now();
				}
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_destroy_queue.Clear();
			s_fixed_accumulator = 0f;
			QuitRequested = false;
			OpenedUrls.Clear();
			GizmoColors.Clear();
			Application.isEditor = false;
			Time.reset();
			Input.reset();
			Resources.reset();
			Random.InitState(Random.DEFAULT_SEED);
			drop_destroyed_listeners();
		}

		/// <summary>
		/// A scene that is torn down in a running process leaves its objects subscribed to the game's static events;
		/// the handlers whose target was destroyed are taken off, so the next run starts clean.
		/// </summary>
		static void drop_destroyed_listeners()
		{
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.IsDynamic || assembly.FullName.StartsWith("System") || assembly.FullName.StartsWith("Microsoft"))
					continue;
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (System.Reflection.ReflectionTypeLoadException) { continue; }
				foreach (Type type in types)
				{
					if (type.ContainsGenericParameters)
						continue;
					foreach (System.Reflection.FieldInfo field in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
					{
						Delegate handlers = typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral && !field.IsInitOnly ? field.GetValue(null) as Delegate : null;
						if (handlers == null)
							continue;
						Delegate kept = handlers;
						foreach (Delegate handler in handlers.GetInvocationList())
						{
							Object target = handler.Target as Object;
							if (!ReferenceEquals(target, null) && target == null)
								kept = Delegate.Remove(kept, handler);
						}
						if (kept != handlers)
							field.SetValue(null, kept);
					}
				}
			}
		}

		/// <summary>Runs one frame of dt seconds (unscaled).</summary>
		public static void Step(float dt)
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += dt;
			float scaled = dt * Time.timeScale;
			float frame_time = Time.time + scaled;
			Input.begin_frame();

			run_starts();
			s_fixed_accumulator += scaled;
			while (s_fixed_accumulator >= Time.fixedDeltaTime * 0.9999f && Time.fixedDeltaTime > 0f)
			{
				s_fixed_accumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				run_starts();
				send_all("FixedUpdate");
				Physics2D.Step();
				resume(Coroutine.Wait.Fixed);
			}

			Time.time = frame_time;
			Time.deltaTime = scaled;
			run_starts();
			send_all("Update");
			resume(Coroutine.Wait.Frame);
			resume(Coroutine.Wait.Seconds);
			Animation.advance_all(scaled);
			send_all("LateUpdate");
			resume(Coroutine.Wait.EndOfFrame);
			process_destroy_queue();
			AudioSource.advance_all(scaled);
			Input.end_frame();
		}

		/// <summary>Steps frames of dt seconds until the given time has passed.</summary>
		public static void Run(float seconds, float dt)
		{
			for (float t = 0f; t < seconds - dt * 0.001f; t += dt)
			{
				Step(Math.Min(dt, seconds - t));
			}
		}

		public static void ApplicationPause(bool paused)
		{
			broadcast("OnApplicationPause", paused);
		}

		public static void Quit()
		{
			broadcast("OnApplicationQuit", null);
		}

		public static void TouchBegin(Vector2 screen) { Input.queue(TouchPhase.Began, screen); }
		public static void TouchMove(Vector2 screen) { Input.queue(TouchPhase.Moved, screen); }
		public static void TouchEnd() { Input.queue(TouchPhase.Ended, Vector2.zero); }
		public static void KeyPress(KeyCode key) { Input.press(key); }

		/// <summary>Makes Resources.Load(path) return the prefab. The prefab leaves the scene (no updates, not found)
		/// and its root becomes active, as a Unity prefab is: build it inactive so its own Awake does not run.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			Resources.register(path, prefab);
		}

		#region Player loop
		internal static void queue_destroy(Object o, float delay)
		{
			s_destroy_queue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		static void process_destroy_queue()
		{
			foreach (KeyValuePair<Object, float> pair in s_destroy_queue.ToArray())
			{
				if (pair.Value <= Time.time)
				{
					s_destroy_queue.Remove(pair);
					Object.DestroyImmediate(pair.Key);
				}
			}
		}

		static void run_starts()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_started && mb.m_awoken && mb.isActiveAndEnabled)
				{
					mb.m_started = true;
					mb.call_message("Start", null);
				}
			}
		}

		static void send_all(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started && mb.isActiveAndEnabled)
				{
					mb.call_message(message, null);
				}
			}
		}

		static void broadcast(string message, object value)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_destroyed && mb.gameObject.activeInHierarchy)
				{
					mb.call_message(message, value);
				}
			}
		}

		static void resume(Coroutine.Wait wait)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done || c.m_wait != wait)
				{
					continue;
				}
				if ((wait == Coroutine.Wait.Frame || wait == Coroutine.Wait.Seconds) && c.m_wait_frame >= Time.frameCount)
				{
					continue;
				}
				if (wait == Coroutine.Wait.Seconds && Time.time < c.m_until)
				{
					continue;
				}
				c.advance();
			}
		}
		#endregion
	}
}
