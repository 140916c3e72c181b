/*
 * Checks core helpers on small fixtures: a delayed callback that must not count paused time,
 * weighted random picks that must skip zero weights, and sorting of plain objects and of
 * components by several keys. The tests that build GameObjects call EngineHost.Reset first, and
 * EngineHost.Run drives the frames that advance the delay. The other tests call the helpers
 * directly and need no host.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CoreTests
{
	/// <summary>
	/// An empty component that gives a GameObject something to add, and that serves as the host or
	/// root passed to the helpers.
	/// </summary>
	class Host : MonoBehaviour { }

	/// <summary>
	/// The weight is a plain settable value, so each test sets the exact weights it checks,
	/// including zero.
	/// </summary>
	class Weighted : IWeightedObject
	{
		public int Weight { get; set; }
	}

	/// <summary>
	/// Three independent sort keys, set per entry so that each SortType gives a different order.
	/// </summary>
	class Sortable : ISortable
	{
		public string DisplayName { get; set; }
		public string ObjectName { get; set; }
		public int SortWeight { get; set; }
	}

	[Fact]
	public void wait_while_paused_does_not_advance_while_the_world_is_paused()
	{
		EngineHost.Reset();
		Host host = new GameObject("host").AddComponent<Host>();
		bool called = false;
		GameHelper.wait_while_paused(host, () => called = true, 1f);

		// Five seconds of paused frames, five times the delay, must not fire the callback.
		Main.pause_world(host);
		EngineHost.Run(5f, 0.1f);
		Assert.False(called);

		Main.unpause_world(host);
		EngineHost.Run(0.8f, 0.1f);
		Assert.False(called);
		// 0.8 s plus 0.3 s gives 1.1 s of unpaused time, which passes the 1 s delay. Only time
		// spent while unpaused counts.
		EngineHost.Run(0.3f, 0.1f);
		Assert.True(called);
	}

	[Fact]
	public void weighted_picks_never_take_a_weight_of_zero()
	{
		Weighted[] entries = { new Weighted { Weight = 0 }, new Weighted { Weight = 3 }, new Weighted { Weight = 0 }, new Weighted { Weight = 1 } };
		// The picks are random, so the loop makes many draws and alternates between the array
		// helper and the list helper, 50 times each. Two of the four entries weigh zero and must
		// never be returned.
		for (int i = 0; i < 100; i++)
		{
			Weighted pick = i % 2 == 0 ? WeightedObjectHelper.get_random_object(entries) : WeightedObjectHelper.get_random_weighted_entry(new List<Weighted>(entries));
			Assert.True(pick.Weight > 0);
		}
		// When every entry weighs zero nothing can be picked, and the helper returns null.
		Assert.Null(WeightedObjectHelper.get_random_object(new[] { new Weighted { Weight = 0 } }));
	}

	[Fact]
	public void sorting_orders_by_weight_and_names_keeping_ties_and_components_by_object_name()
	{
		Sortable a = new Sortable { DisplayName = "Bravo", ObjectName = "z", SortWeight = 2 };
		Sortable b = new Sortable { DisplayName = "Alpha", ObjectName = "y", SortWeight = 1 };
		Sortable c = new Sortable { DisplayName = "Charlie", ObjectName = "x", SortWeight = 1 };
		Sortable[] entries = { a, b, c };

		// Sorting by weight ascending puts b and c (weight 1) before a (weight 2). b stays ahead
		// of c, as in the input, so equal weights keep their order.
		SortingHelper.sort(entries, SortType.Weight);
		Assert.Equal(new[] { b, c, a }, entries);
		List<Sortable> list = new List<Sortable>(entries);
		// Alpha, Bravo, Charlie gives b, a, c. The object names x, y, z then give c, b, a, and
		// SortType.None leaves that order untouched.
		SortingHelper.sort(list, SortType.DisplayName);
		Assert.Equal(new[] { b, a, c }, list);
		SortingHelper.sort(list, SortType.ObjectName);
		Assert.Equal(new[] { c, b, a }, list);
		SortingHelper.sort(list, SortType.None);
		Assert.Equal(new[] { c, b, a }, list);

		EngineHost.Reset();
		Host root = new GameObject("root").AddComponent<Host>();
		// The children are added out of order (02, 00, 01), so only the sort can put them in the
		// expected order. The root's own component is in the result too, after Pip02.
		foreach (string name in new[] { "Pip02", "Pip00", "Pip01" })
			GameHelper.add_child<Host>(root, name);
		Host[] children = SortingHelper.get_sorted_component_list<Host>(root);
		Assert.Equal(new[] { "Pip00", "Pip01", "Pip02", "root" }, Array.ConvertAll(children, x => x.gameObject.name));
	}
}
