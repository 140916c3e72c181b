using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deterministic orders for child components and ISortable data.
/// </summary>
public static class SortingHelper
{
	#region Public Methods
	/// <summary>
	/// The T components under root ordered by object name; equal names keep hierarchy order.
	/// </summary>
	public static T[] get_sorted_component_list<T>(Component root, bool include_inactive = true) where T : Component
	{
		List<T> components = new List<T>(root.GetComponentsInChildren<T>(include_inactive));
		stable_sort(components, (x, y) => string.CompareOrdinal(x.gameObject.name, y.gameObject.name));
		return components.ToArray();
	}
	/// <summary>
	/// Orders the entries in place by the key; SortType.None leaves them as they are.
	/// </summary>
	public static void sort<T>(IList<T> entries, SortType sort_type) where T : ISortable
	{
		if (entries == null)
			return;

		Comparison<T> comparison = null;
		switch (sort_type)
		{
		case SortType.DisplayName:	comparison = (x, y) => string.CompareOrdinal(x.DisplayName, y.DisplayName); break;
		case SortType.ObjectName:	comparison = (x, y) => string.CompareOrdinal(x.ObjectName, y.ObjectName); break;
		case SortType.Weight:		comparison = (x, y) => x.SortWeight.CompareTo(y.SortWeight); break;
		default:					return;
		}

		List<T> sorted = new List<T>(entries);
		stable_sort(sorted, comparison);
		for (int i = 0; i < sorted.Count; i++)
			entries[i] = sorted[i];
	}
	#endregion

	#region Private Methods
	static void stable_sort<T>(List<T> entries, Comparison<T> comparison)
	{
		// Insertion sort: equal entries never swap.
		for (int i = 1; i < entries.Count; i++)
		{
			T entry = entries[i];
			int j = i - 1;
			while (j >= 0 && comparison(entries[j], entry) > 0)
			{
				entries[j + 1] = entries[j];
				j--;
			}
			entries[j + 1] = entry;
		}
	}
	#endregion
}
