// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: messages found by reflection
// (private ones too), the life-cycle flags and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Components hand look-ups and messages to their GameObject. MonoBehaviour finds message
	/// methods by name through reflection, caches them per type and runs Awake, OnEnable, OnDisable
	/// and OnDestroy as activation changes. A started coroutine is listed on its behaviour and in
	/// EngineHost, and its first step runs at once.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_game_object;

		public GameObject gameObject { get { return m_game_object; } }
		public Transform transform { get { return m_game_object.transform; } }
		public override string name { get { return m_game_object.name; } set { m_game_object.name = value; } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_game_object.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_game_object.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool include_inactive = false) { return m_game_object.GetComponentsInChildren<T>(include_inactive); }
		public void SendMessage(string method_name) { m_game_object.SendMessage(method_name); }
		public void BroadcastMessage(string method_name, SendMessageOptions options) { m_game_object.BroadcastMessage(method_name, options); }

		internal override void destroy_now()
		{
			m_game_object.m_components.Remove(this);
			m_destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (value == m_enabled)
				{
					return;
				}
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && !m_destroyed && gameObject.activeInHierarchy)
				{
					if (value)
					{
						mb.on_activated();
					}
					else
					{
						mb.on_deactivated();
					}
				}
			}
		}

		/// <summary>
		/// This is internal here, while Unity's Behaviour exposes isActiveAndEnabled publicly.
		/// </summary>
		internal bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		internal bool m_awoken;
		internal bool m_started;
		bool m_enable_sent;
		internal List<Coroutine> m_coroutines = new List<Coroutine>();


		#region Life cycle
		internal void on_activated()
		{
			if (!m_awoken)
			{
				m_awoken = true;
				call_message("Awake", null);
			}
			if (enabled && !m_enable_sent && !m_destroyed && gameObject.activeInHierarchy)
			{
				m_enable_sent = true;
				call_message("OnEnable", null);
			}
		}

		internal void on_deactivated()
		{
			if (m_enable_sent)
			{
				m_enable_sent = false;
				call_message("OnDisable", null);
			}
			if (!gameObject.activeInHierarchy)
			{
				StopAllCoroutines();
			}
		}

		internal override void destroy_now()
		{
			if (m_destroyed)
			{
				return;
			}
			on_deactivated();
			if (m_awoken)
			{
				call_message("OnDestroy", null);
			}
			StopAllCoroutines();
			EngineHost.s_behaviours.Remove(this);
			base.destroy_now();
		}

		static MethodInfo[] find_methods(Type type, string method_name)
		{
			Dictionary<string, MethodInfo[]> by_name;
			if (!s_methods.TryGetValue(type, out by_name))
			{
				by_name = new Dictionary<string, MethodInfo[]>();
				s_methods[type] = by_name;
			}
			MethodInfo[] found;
			if (!by_name.TryGetValue(method_name, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour) && list.Count == 0; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == method_name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
						{
							list.Add(m);
						}
					}
				}
				found = list.ToArray();
				by_name[method_name] = found;
			}
			return found;
		}

		// Calls the message method (with the value when it takes one); an IEnumerator result runs as a coroutine.
		internal bool call_message(string method_name, object value)
		{
			MethodInfo[] methods = find_methods(GetType(), method_name);
			MethodInfo chosen = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					chosen = m;
					break;
				}
				if (ps.Length == 0 && chosen == null)
				{
					chosen = m;
				}
			}
			if (chosen == null)
			{
				return false;
			}
			try
			{
				object result = chosen.Invoke(this, chosen.GetParameters().Length == 1 ? new object[] { value } : null);
				IEnumerator routine = result as IEnumerator;
				if (routine != null)
				{
					StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}
		#endregion

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, null);
			m_coroutines.Add(c);
			EngineHost.s_coroutines.Add(c);
			c.advance();
			return c;
		}

		public Coroutine StartCoroutine(string method_name)
		{
			foreach (MethodInfo m in find_methods(GetType(), method_name))
			{
				if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && m.GetParameters().Length == 0)
				{
					IEnumerator routine = (IEnumerator)m.Invoke(this, null);
					Coroutine c = StartCoroutine(routine);
					if (c != null)
					{
						c.m_method_name = method_name;
					}
					return c;
				}
			}
			Debug.LogError("Coroutine '" + method_name + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(string method_name)
		{
			foreach (Coroutine c in m_coroutines.ToArray())
			{
				if (c.m_method_name == method_name)
				{
					c.stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_coroutines.ToArray())
			{
				c.stop();
			}
		}
		#endregion
	}
}
