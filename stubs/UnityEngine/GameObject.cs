// Stand-in for UnityEngine.GameObject and SendMessageOptions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// GameObjects register with EngineHost and keep a component list headed by their Transform.
	/// Activation, deactivation and destruction spread down the Transform tree and drive the
	/// MonoBehaviour life cycle, and searches, messages and cloning walk the same list and tree.
	/// </summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active_self = true;
		// Prefab assets (registered or placeholder) stay out of the scene: no life cycle, not found.
		internal bool m_asset;
		Transform m_transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true, null)
		{
		}

		internal GameObject(string name, bool active, Transform parent)
		{
			this.name = name;
			m_active_self = active;
			tag = "Untagged";
			m_transform = new Transform();
			m_transform.m_game_object = this;
			m_components.Add(m_transform);
			if (parent != null)
			{
				m_transform.m_parent = parent;
				parent.m_children.Add(m_transform);
			}
			EngineHost.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, whereas Unity throws when a tag is set that the project
		/// does not define.
		/// </summary>
		public string tag { get; set; }
		public bool activeSelf { get { return m_active_self; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_active_self)
				{
					return false;
				}
				Transform parent = m_transform.m_parent;
				return parent == null ? !m_asset : parent.gameObject.activeInHierarchy;
			}
		}

		// Active as far as the objects' own flags go, for prefab assets too.
		internal bool active_in_tree
		{
			get { return m_active_self && (m_transform.m_parent == null || m_transform.m_parent.gameObject.active_in_tree); }
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		public void SetActive(bool value)
		{
			if (value == m_active_self || m_destroyed)
			{
				return;
			}
			m_active_self = value;
			if (value)
			{
				activate_tree();
			}
			else
			{
				deactivate_tree();
			}
		}

		internal void activate_tree()
		{
			if (!activeInHierarchy)
			{
				return;
			}
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && activeInHierarchy)
				{
					mb.on_activated();
				}
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.gameObject.activate_tree();
			}
		}

		internal void deactivate_tree()
		{
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					mb.on_deactivated();
				}
			}
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.gameObject.deactivate_tree();
			}
		}

		#region Components
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			return add_component(type, true);
		}

		internal Component add_component(Type type, bool run_life_cycle)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_type) == null)
				{
					add_component(required.m_type, run_life_cycle);
				}
			}
			return attach(type, run_life_cycle);
		}

		internal Component attach(Type type, bool run_life_cycle)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_game_object = this;
			Object.fill_serializable(c, 0);
			m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				EngineHost.s_behaviours.Add(mb);
				if (run_life_cycle && activeInHierarchy)
				{
					mb.on_activated();
				}
			}
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			collect(found, false, true);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			List<T> found = new List<T>();
			collect(found, true, false);
			return found.Count > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool include_inactive = false)
		{
			List<T> found = new List<T>();
			collect(found, true, include_inactive);
			return found.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				T found = t.gameObject.active_in_tree ? t.gameObject.GetComponent<T>() : default(T);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		void collect<T>(List<T> found, bool children, bool include_inactive)
		{
			if (!include_inactive && !active_in_tree)
			{
				return;
			}
			foreach (Component c in m_components)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (Transform child in m_transform.m_children)
				{
					child.gameObject.collect(found, true, include_inactive);
				}
			}
		}
		#endregion

		#region Messages
		public void SendMessage(string method_name) { send(method_name, null, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string method_name, object value, SendMessageOptions options) { send(method_name, value, options, false); }
		public void BroadcastMessage(string method_name, SendMessageOptions options) { send(method_name, null, options, true); }

		void send(string method_name, object value, SendMessageOptions options, bool children)
		{
			if (!activeInHierarchy)
			{
				return;
			}
			List<MonoBehaviour> receivers = new List<MonoBehaviour>();
			collect(receivers, children, false);
			bool received = false;
			foreach (MonoBehaviour mb in receivers)
			{
				received |= mb.call_message(method_name, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + method_name + " has no receiver!");
			}
		}
		#endregion

		internal override void destroy_now()
		{
			if (m_destroyed)
			{
				return;
			}
			deactivate_tree();
			destroy_tree();
			Transform parent = m_transform.m_parent;
			if (parent != null)
			{
				parent.m_children.Remove(m_transform);
				m_transform.m_parent = null;
			}
		}

		void destroy_tree()
		{
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				child.gameObject.destroy_tree();
			}
			foreach (Component c in m_components.ToArray())
			{
				if (c != m_transform)
				{
					c.destroy_now();
				}
			}
			m_transform.m_destroyed = true;
			m_destroyed = true;
			EngineHost.s_objects.Remove(this);
		}
	}
}
