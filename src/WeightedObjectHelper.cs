using System.Collections.Generic;

/// <summary>
/// Weighted random picks; an entry of weight 0 or less is never picked.
/// </summary>
public static class WeightedObjectHelper
{
	#region Public Methods
	public static T get_random_object<T>(T[] entries) where T : IWeightedObject
	{
		return pick(entries);
	}
	public static T get_random_weighted_entry<T>(List<T> entries) where T : IWeightedObject
	{
		return pick(entries);
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Default when no entry has a positive weight.
	/// </summary>
	static T pick<T>(IList<T> entries) where T : IWeightedObject
	{
		if (entries == null)
			return default(T);

		int total = 0;
		foreach (T entry in entries)
			if (entry != null && entry.Weight > 0)
				total += entry.Weight;
		if (total <= 0)
			return default(T);

		int roll = UnityEngine.Random.Range(0, total);
		foreach (T entry in entries)
		{
			if (entry == null || entry.Weight <= 0)
				continue;
			if (roll < entry.Weight)
				return entry;
			roll -= entry.Weight;
		}
		return default(T);
	}
	#endregion
}
