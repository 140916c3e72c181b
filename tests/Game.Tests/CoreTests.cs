using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests
{
	class Host : MonoBehaviour { }

	class Weighted : IWeightedObject
	{
		public int Weight { get; set; }
	}

	class Sortable : ISortable
	{
		public string DisplayName { get; set; }
		public string ObjectName { get; set; }
		public int SortWeight { get; set; }
	}

	[Fact]
	public void saved_state_survives_a_reload_from_disk_and_unsaved_changes_do_not()
	{
		EngineHost.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));
		DateTime date = new DateTime(2024, 5, 6, 7, 8, 9);
		SaveSystem.set_int("CoreTests::Int", 7);
		SaveSystem.set_float("CoreTests::Float", 2.5f);
		SaveSystem.set_bool("CoreTests::Bool", true);
		SaveSystem.set_date("CoreTests::Date", date);
		SaveSystem.save_game_state("CoreTests");

		SaveSystem.set_int("CoreTests::Int", 99);
		SaveSystem.delete_key("CoreTests::Date");
		SaveSystem.set_int("CoreTests::Unsaved", 1);

		bool? success = null;
		Action<bool> on_finished = x => success = x;
		SaveSystem.on_load_game_state_finished_event += on_finished;
		SaveSystem.load_game_state();
		SaveSystem.on_load_game_state_finished_event -= on_finished;

		Assert.True(success);
		Assert.Equal(7, SaveSystem.get_int("CoreTests::Int"));
		Assert.Equal(2.5f, SaveSystem.get_float("CoreTests::Float"));
		Assert.True(SaveSystem.get_bool("CoreTests::Bool"));
		Assert.Equal(date, SaveSystem.get_date("CoreTests::Date"));
		Assert.False(SaveSystem.has_key("CoreTests::Unsaved"));
		Assert.Equal(-3, SaveSystem.get_int("CoreTests::Unsaved", -3));
	}

	[Fact]
	public void wait_while_paused_does_not_advance_while_the_world_is_paused()
	{
		EngineHost.Reset();
		Host host = new GameObject("host").AddComponent<Host>();
		bool called = false;
		GameHelper.wait_while_paused(host, () => called = true, 1f);

		Main.pause_world(host);
		EngineHost.Run(5f, 0.1f);
		Assert.False(called);

		Main.unpause_world(host);
		EngineHost.Run(0.8f, 0.1f);
		Assert.False(called);
		EngineHost.Run(0.3f, 0.1f);
		Assert.True(called);
	}

	[Fact]
	public void weighted_picks_never_take_a_weight_of_zero_and_take_every_positive_weight()
	{
		Weighted[] entries = { new Weighted { Weight = 0 }, new Weighted { Weight = 3 }, new Weighted { Weight = 0 }, new Weighted { Weight = 1 } };
		Dictionary<Weighted, int> picks = new Dictionary<Weighted, int>();
		for (int i = 0; i < 400; i++)
		{
			Weighted pick = i % 2 == 0 ? WeightedObjectHelper.get_random_object(entries) : WeightedObjectHelper.get_random_weighted_entry(new List<Weighted>(entries));
			picks[pick] = picks.ContainsKey(pick) ? picks[pick] + 1 : 1;
		}

		Assert.False(picks.ContainsKey(entries[0]));
		Assert.False(picks.ContainsKey(entries[2]));
		Assert.True(picks[entries[1]] > picks[entries[3]]);
		Assert.True(picks[entries[3]] > 0);
		Assert.Null(WeightedObjectHelper.get_random_object(new[] { new Weighted { Weight = 0 } }));
	}

	[Fact]
	public void sorting_orders_by_weight_and_names_keeping_ties_and_components_by_object_name()
	{
		Sortable a = new Sortable { DisplayName = "Bravo", ObjectName = "z", SortWeight = 2 };
		Sortable b = new Sortable { DisplayName = "Alpha", ObjectName = "y", SortWeight = 1 };
		Sortable c = new Sortable { DisplayName = "Charlie", ObjectName = "x", SortWeight = 1 };
		Sortable[] entries = { a, b, c };

		SortingHelper.sort(entries, SortType.Weight);
		Assert.Equal(new[] { b, c, a }, entries);
		List<Sortable> list = new List<Sortable>(entries);
		SortingHelper.sort(list, SortType.DisplayName);
		Assert.Equal(new[] { b, a, c }, list);
		SortingHelper.sort(list, SortType.ObjectName);
		Assert.Equal(new[] { c, b, a }, list);
		SortingHelper.sort(list, SortType.None);
		Assert.Equal(new[] { c, b, a }, list);

		EngineHost.Reset();
		Host root = new GameObject("root").AddComponent<Host>();
		foreach (string name in new[] { "Pip02", "Pip00", "Pip01" })
			GameHelper.add_child<Host>(root, name);
		Host[] children = SortingHelper.get_sorted_component_list<Host>(root);
		Assert.Equal(new[] { "Pip00", "Pip01", "Pip02", "root" }, Array.ConvertAll(children, x => x.gameObject.name));
	}

	[Fact]
	public void a_resume_is_a_new_session_only_after_a_long_pause()
	{
		EngineHost.Reset();
		List<bool> resumes = new List<bool>();
		Action<bool> on_resume = x => resumes.Add(x);
		SessionManager.OnApplicationResumeEvent += on_resume;

		EngineHost.ApplicationPause(true);
		EngineHost.Run(60f, 30f);
		EngineHost.ApplicationPause(false);

		EngineHost.ApplicationPause(true);
		EngineHost.Run(SessionManager.NEW_SESSION_SECONDS + 30f, 30f);
		EngineHost.ApplicationPause(false);
		SessionManager.OnApplicationResumeEvent -= on_resume;

		Assert.Equal(new[] { false, true }, resumes);
	}
}
