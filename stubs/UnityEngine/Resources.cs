// Stand-in for UnityEngine.Resources (and AsyncOperation): prefabs the host registered, else blank
// placeholders. A placeholder prefab is a GameObject named after the path's last segment that
// carries the MonoBehaviour of that name when one exists; its null serialized Component (and
// GameObject) fields get blank children carrying that component, null arrays and lists are empty.
// Other asset types come back as a blank asset of the asked type. Prefabs stay out of the scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
	}

	public static class Resources
	{
		static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
		static Dictionary<string, Type> s_behaviour_types = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			return Load(path, typeof(GameObject));
		}

		public static Object Load(string path, Type type)
		{
			string key = type == typeof(GameObject) ? path : path + "|" + type.FullName;
			Object asset;
			if (!s_assets.TryGetValue(key, out asset) || asset == null)
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (key == path)
				{
					asset = placeholder_prefab(name);
				}
				else
				{
					asset = (Object)Activator.CreateInstance(type, true);
					asset.name = name;
				}
				s_assets[key] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static void UnloadAsset(Object asset)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_assets))
			{
				if (ReferenceEquals(pair.Value, asset) && !(asset is GameObject))
				{
					s_assets.Remove(pair.Key);
				}
			}
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		internal static void register(string path, GameObject prefab)
		{
			if (prefab.transform.m_parent != null)
			{
				prefab.transform.SetParent(null);
			}
			prefab.deactivate_tree();
			prefab.m_asset = true;
			prefab.m_active_self = true;
			s_assets[path] = prefab;
		}

		internal static void reset()
		{
			s_assets.Clear();
		}

		static GameObject placeholder_prefab(string name)
		{
			GameObject prefab = new GameObject(name, true, null);
			prefab.m_asset = true;
			Type type = behaviour_type(name);
			if (type != null)
			{
				fill(prefab.add_component(type, false), 0);
			}
			return prefab;
		}

		static Type behaviour_type(string name)
		{
			Type found;
			if (!s_behaviour_types.TryGetValue(name, out found))
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types;
					}
					foreach (Type t in types)
					{
						if (t != null && t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
						{
							found = t;
						}
					}
				}
				s_behaviour_types[name] = found;
			}
			return found;
		}

		// Blank values for the null serialized fields, as the serializer leaves them; components a few levels deep.
		static void fill(object target, int depth)
		{
			Component owner = target as Component;
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					object value = f.GetValue(target);
					if (!Object.is_serialized(f) || value != null && !Object.is_serializable_class(ft))
					{
						continue;
					}
					if (ft == typeof(string))
					{
						f.SetValue(target, "");
					}
					else if (ft.IsArray)
					{
						f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
					}
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
					{
						f.SetValue(target, Activator.CreateInstance(ft));
					}
					else if (owner != null && depth < 3 && ft != target.GetType() && (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract))
					{
						GameObject child = new GameObject(f.Name, true, owner.transform);
						if (ft == typeof(GameObject) || ft == typeof(Transform))
						{
							f.SetValue(target, ft == typeof(GameObject) ? (object)child : child.transform);
						}
						else
						{
							Component c = child.add_component(ft, false);
							f.SetValue(target, c);
							fill(c, depth + 1);
						}
					}
					else if (value != null && depth < 3)
					{
						fill(value, depth + 1);
					}
				}
			}
		}
	}
}
