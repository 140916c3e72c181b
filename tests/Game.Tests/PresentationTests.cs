/*
 * Checks a Bezier path that moves a transform, and the kingdom lookup by level index. Both tests
 * reset the host and add components to new GameObjects. Kingdom definitions get their private
 * fields set by reflection before the manager's setup runs.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class PresentationTests
{
	static void set_field(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Builds a definition that covers level indices min to max; the lookups below show that both
	/// ends are inclusive.
	/// </summary>
	static KingdomDefinition kingdom(KingdomType type, int level_index_min, int level_index_max)
	{
		KingdomDefinition definition = new KingdomDefinition();
		set_field(definition, "m_kingdom_type", type);
		set_field(definition, "m_level_index_min", level_index_min);
		set_field(definition, "m_level_index_max", level_index_max);
		return definition;
	}

	[Fact]
	public void a_bezier_path_ends_at_its_end_point_and_finishes_once()
	{
		EngineHost.Reset();
		BezierPath path = new GameObject("path").AddComponent<BezierPath>();
		path.Points = new Vector3[] { Vector3.zero, new Vector3(0f, 4f, 0f), new Vector3(4f, 4f, 0f) };
		Transform target = new GameObject("target").transform;
		path.Target = target;
		int finished = 0;
		// End replaces the last point (4, 4, 0) as the place where the path finishes. With T_End
		// at 1, the test expects the finish between 0.5 s and 1.5 s of run time.
		BezierPath.Options options = new BezierPath.Options { End = new Vector3(10f, 0f, 0f), T_End = 1f };
		options.OnFinishedEvent += () => finished++;

		path.play(options);
		// play puts the target on the first point at once, before any frame runs.
		Assert.True(target.position.magnitude < 0.001f);
		EngineHost.Run(0.5f, 0.02f);
		Assert.Equal(0, finished);
		// Halfway through, the path has bent up toward (0, 4, 0), so y is above 0.5.
		Assert.True(target.position.y > 0.5f);

		// After 1.5 s in all, past the finish, the target sits on End rather than on the last
		// point. The extra frames do not fire the event a second time.
		EngineHost.Run(1f, 0.02f);
		Assert.True((target.position - new Vector3(10f, 0f, 0f)).magnitude < 0.001f);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void kingdoms_are_found_by_level_index_in_level_order()
	{
		EngineHost.Reset();
		KingdomManager kingdoms = new GameObject("kingdoms").AddComponent<KingdomManager>();
		kingdoms.KingdomDefinitions.Add(kingdom(KingdomType.Mushroom, 30, 61));
		kingdoms.KingdomDefinitions.Add(kingdom(KingdomType.Forest, 0, 29));
		// The definitions are added out of level order. After setup, Forest (0 to 29) comes first,
		// so setup orders them by level.
		kingdoms.setup();

		Assert.Equal(KingdomType.Forest, kingdoms.KingdomDefinitions[0].KingdomType);
		// 29 and 30 lie on either side of the boundary. 62 is past the last range (which ends at
		// 61), so no kingdom holds it.
		Assert.Equal(KingdomType.Forest, kingdoms.get_kingdom_type(29));
		Assert.Equal(KingdomType.Mushroom, kingdoms.get_kingdom_type(30));
		Assert.Equal(KingdomType.Invalid, kingdoms.get_kingdom_type(62));
	}
}
