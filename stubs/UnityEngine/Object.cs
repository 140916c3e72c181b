// Stand-in for UnityEngine.Object: naming, destruction, cloning (Instantiate) and scene look-ups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Unity's null rules come from is_null: a destroyed object equals null and converts to false.
	/// Destroy goes through EngineHost's queue, while DestroyImmediate runs destroy_now at once.
	/// Instantiate copies the whole GameObject hierarchy and maps each original object and
	/// component to its copy. It then copies fields through that map and only afterwards activates
	/// the copy.
	/// </summary>
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool a_null = is_null(a), b_null = is_null(b);
			if (a_null || b_null)
			{
				return a_null && b_null;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !is_null(o); }

		public override bool Equals(object o) { return (o == null && m_destroyed) || ReferenceEquals(this, o); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		internal static bool is_null(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static void Destroy(Object o) { Destroy(o, 0f); }

		public static void Destroy(Object o, float t)
		{
			if (!is_null(o))
			{
				EngineHost.queue_destroy(o, t);
			}
		}

		public static void DestroyImmediate(Object o)
		{
			if (!is_null(o))
			{
				o.destroy_now();
			}
		}

		internal virtual void destroy_now() { m_destroyed = true; }

		public static Object Instantiate(Object original)
		{
			return clone(original);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.s_objects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result.SetValue(found[i], i);
			}
			return (Object[])result;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return (T[])FindObjectsOfType(typeof(T));
		}

		#region Cloning
		static Object clone(Object original)
		{
			if (is_null(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			// Only GameObjects and Components can be cloned here. Any other Object fails this cast
			// with InvalidCastException, whereas Unity also clones assets such as
			// ScriptableObjects.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = clone_objects(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = source.transform.position;
			copy.transform.rotation = source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Behaviour)
				{
					((Behaviour)pair.Value).m_enabled = ((Behaviour)pair.Key).m_enabled;
				}
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					copy_fields(pair.Key, pair.Value, map);
				}
			}
			copy.activate_tree();
			return map[original];
		}

		static GameObject clone_objects(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.m_active_self, parent);
			copy.layer = source.layer;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.m_components)
			{
				if (!(c is Transform))
				{
					map[c] = copy.attach(c.GetType(), false);
				}
			}
			foreach (Transform child in source.transform.m_children)
			{
				clone_objects(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		// Unity copies serialized fields (engine components keep all their state); references to
		// objects inside the cloned hierarchy are redirected to their copies.
		static void copy_fields(object source, object target, Dictionary<Object, Object> map)
		{
			bool engine = source.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = source.GetType(); t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour))
				{
					break;
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engine || is_serialized(f))
					{
						object value;
						if (copy_value(f.GetValue(source), f.FieldType, map, 0, out value))
						{
							f.SetValue(target, value);
						}
					}
				}
			}
		}

		internal static bool is_serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		internal static bool is_serializable_class(Type type)
		{
			return type.IsClass && !type.IsAbstract && !type.IsArray && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && (type.Namespace == null || !type.Namespace.StartsWith("System"));
		}

		// The serializer builds a class without a parameterless constructor without running one.
		internal static object new_serializable(Type type)
		{
			return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		// As Unity's loader does, no serialized field of a [Serializable] class is left null (a few levels deep).
		internal static void fill_serializable(object target, int depth)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (depth < 3 && is_serialized(f) && is_serializable_class(f.FieldType) && f.GetValue(target) == null)
					{
						object value = new_serializable(f.FieldType);
						f.SetValue(target, value);
						fill_serializable(value, depth + 1);
					}
				}
			}
		}

		static bool copy_value(object value, Type type, Dictionary<Object, Object> map, int depth, out object copy)
		{
			copy = value;
			if (value == null || value is string || type.IsPrimitive || type.IsEnum)
			{
				return true;
			}
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				if (map.TryGetValue(o, out mapped))
				{
					copy = mapped;
				}
				return true;
			}
			if (depth > 8)
			{
				return false;
			}
			Type vt = value.GetType();
			if (vt.IsArray)
			{
				Array source = (Array)value;
				Type et = vt.GetElementType();
				Array target = Array.CreateInstance(et, source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object element;
					copy_value(source.GetValue(i), et, map, depth + 1, out element);
					target.SetValue(element, i);
				}
				copy = target;
				return true;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList target = (IList)Activator.CreateInstance(vt);
				Type et = vt.GetGenericArguments()[0];
				foreach (object item in source)
				{
					object element;
					copy_value(item, et, map, depth + 1, out element);
					target.Add(element);
				}
				copy = target;
				return true;
			}
			if (vt.IsValueType || vt.Assembly == typeof(Object).Assembly)
			{
				return true;
			}
			if (is_serializable_class(vt))
			{
				object target = new_serializable(vt);
				for (Type t = vt; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object element;
						if (is_serialized(f) && copy_value(f.GetValue(value), f.FieldType, map, depth + 1, out element))
						{
							f.SetValue(target, element);
						}
					}
				}
				copy = target;
				return true;
			}
			return false;
		}
		#endregion
	}
}
