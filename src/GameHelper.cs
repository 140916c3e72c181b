using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coroutine timers (plain and pause-aware), list and hierarchy helpers, and the last web redirect.
/// </summary>
public static class GameHelper
{
	#region Properties
	public static WebRedirectDestination LastWebRedirectDestination { get; set; }
	public static WebRedirectSource LastWebRedirectSource { get; set; }
	#endregion

	#region Static Constructor
	static GameHelper()
	{
		LastWebRedirectSource = WebRedirectSource.Undefined;
	}
	#endregion

	#region Timers
	/// <summary>
	/// Calls back after delay seconds; a delay of zero or less waits for the next frame.
	/// </summary>
	public static void wait_to_call(MonoBehaviour host, Action callback, float delay = 0f, bool ignore_time_scale = false)
	{
		host.StartCoroutine(wait_to_call_coroutine(callback, delay, ignore_time_scale));
	}
	/// <summary>
	/// Calls back once seconds have passed while the world was not paused.
	/// </summary>
	public static void wait_while_paused(MonoBehaviour host, Action callback, float seconds, bool ignore_time_scale = false)
	{
		host.StartCoroutine(wait_while_paused_coroutine(callback, seconds, ignore_time_scale));
	}
	/// <summary>
	/// Moves the transform from one point to the other over duration; the move halts while the world is paused.
	/// </summary>
	public static IEnumerator lerp_position_coroutine(Transform target, Vector3 from, Vector3 to, float duration)
	{
		float elapsed = 0f;
		target.position = from;
		while (elapsed < duration)
		{
			yield return null;
			if (!Main.IsWorldPaused)
				elapsed += Time.deltaTime;
			target.position = Vector3.Lerp(from, to, Mathf.Clamp01(elapsed / duration));
		}
		target.position = to;
	}
	#endregion

	#region Lists
	/// <summary>
	/// Removes and returns the last entry, or default when the list is empty.
	/// </summary>
	public static T pop<T>(List<T> list)
	{
		if (list == null || list.Count == 0)
			return default(T);

		T last_entry = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return last_entry;
	}
	public static T last<T>(this List<T> list)
	{
		return (list == null || list.Count == 0) ? default(T) : list[list.Count - 1];
	}
	public static bool is_index_valid<T>(this IList<T> list, int index)
	{
		return list != null && index >= 0 && index < list.Count;
	}
	public static T get_random_entry<T>(T[] entries)
	{
		if (entries == null || entries.Length == 0)
			return default(T);

		return entries[UnityEngine.Random.Range(0, entries.Length)];
	}
	/// <summary>
	/// The entry nearest to origin within max_distance, or null.
	/// </summary>
	public static T calculate_closest<T>(Vector3 origin, List<T> entries, float max_distance) where T : Component
	{
		T closest = null;
		float closest_distance = max_distance;
		foreach (T entry in entries)
		{
			if (entry == null)
				continue;

			float distance = Vector3.Distance(origin, entry.transform.position);
			if (distance <= closest_distance)
			{
				closest = entry;
				closest_distance = distance;
			}
		}
		return closest;
	}
	#endregion

	#region Dates
	/// <summary>
	/// The calendar day a date counts for when checking in.
	/// </summary>
	public static DateTime convert_to_check_in_date(this DateTime date)
	{
		return date.Date;
	}
	#endregion

	#region Hierarchy
	public static void reset_locals(Transform target)
	{
		target.localPosition = Vector3.zero;
		target.localRotation = Quaternion.identity;
		target.localScale = Vector3.one;
	}
	public static void add_child_to_parent(Transform child, Transform parent, bool reset = true)
	{
		child.parent = parent;
		if (parent != null)
			child.gameObject.layer = parent.gameObject.layer;
		if (reset)
			reset_locals(child);
	}
	/// <summary>
	/// Creates a named child object under parent and returns its T.
	/// </summary>
	public static T add_child<T>(Component parent, string name) where T : Component
	{
		GameObject child = new GameObject(name);
		add_child_to_parent(child.transform, parent.transform, true);

		T component = child.GetComponent<T>();
		if (component != null)
			return component;
		// A bare MonoBehaviour cannot be added; a plain host stands in for it.
		if (typeof(T).IsAbstract || typeof(T) == typeof(MonoBehaviour))
			return child.AddComponent<ChildHost>() as T;
		return child.AddComponent<T>();
	}
	/// <summary>
	/// Copies the object of source; keep_parent places the copy beside the source.
	/// </summary>
	public static T clone<T>(T source, bool keep_parent) where T : Component
	{
		GameObject copy = UnityEngine.Object.Instantiate(source.gameObject) as GameObject;
		copy.name = source.gameObject.name;
		if (keep_parent)
		{
			add_child_to_parent(copy.transform, source.transform.parent, false);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
		}
		return copy.GetComponent<T>();
	}
	/// <summary>
	/// Returns the live T when one exists, otherwise instantiates the prefab.
	/// </summary>
	public static T instantiate_singleton<T>(GameObject prefab) where T : MonoBehaviour
	{
		T existing = UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
		if (existing != null)
			return existing;

		GameObject instance = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (instance == null)
			return null;

		instance.name = prefab.name;
		return instance.GetComponent<T>();
	}
	public static void destroy_object(Component target)
	{
		if (target == null)
			return;

		UnityEngine.Object.Destroy(target.gameObject);
	}
	public static void destroy_component(Component target)
	{
		if (target == null)
			return;

		UnityEngine.Object.Destroy(target);
	}
	public static Vector2 screen_position(Transform target, Vector3 offset)
	{
		return Camera.main.WorldToScreenPoint(target.position + offset);
	}
	#endregion

	#region Private Methods
	static IEnumerator wait_to_call_coroutine(Action callback, float delay, bool ignore_time_scale)
	{
		if (delay <= 0f)
		{
			yield return null;
		}
		else if (ignore_time_scale)
		{
			float end_time = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < end_time)
				yield return null;
		}
		else
		{
			yield return new WaitForSeconds(delay);
		}

		callback();
	}
	static IEnumerator wait_while_paused_coroutine(Action callback, float seconds, bool ignore_time_scale)
	{
		float elapsed = 0f;
		float last_real_time = Time.realtimeSinceStartup;
		do
		{
			yield return null;
			float real_delta = Time.realtimeSinceStartup - last_real_time;
			last_real_time = Time.realtimeSinceStartup;
			if (!Main.IsWorldPaused)
				elapsed += ignore_time_scale ? real_delta : Time.deltaTime;
		}
		while (elapsed < seconds);

		callback();
	}
	#endregion

	/// <summary>
	/// The component add_child gives when a bare MonoBehaviour is asked for.
	/// </summary>
	class ChildHost : MonoBehaviour
	{
	}
}
