/*
 * Checks the popup and screen stacks, input locking, an icon widget, prefab lookup and event
 * unsubscription on a bare scene rather than the full game. setup resets EngineHost, gives Main a
 * camera through its non-public setter and creates the UI, screen, tutorial and popup managers. It
 * then steps the engine once, and each test makes its own GameObjects. Static hooks such as the
 * popup events and the prefab mapping field are restored in finally blocks.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class UITests
{
	/// <summary>
	/// An empty subclass that gives the tests a concrete ScreenBase to create.
	/// </summary>
	public class TestScreen : ScreenBase
	{
	}

	static T make<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// The managers the popups and screens report to. Every test leaves their stacks empty.
	/// </summary>
	static PopupManager setup()
	{
		EngineHost.Reset();
		// Camera has a non-public setter, so it is set by reflection. GetSetMethod(true) also
		// returns non-public accessors.
		typeof(Main).GetProperty("Camera").GetSetMethod(true).Invoke(null, new object[] { make<Camera>("camera") });
		make<UIManager>("ui");
		make<ScreenManager>("screens");
		make<TutorialManager>("tutorials");
		PopupManager popups = make<PopupManager>("popups");
		// One 0.1-second step lets the new managers run their start-up before a test uses them.
		EngineHost.Step(0.1f);
		return popups;
	}

	[Fact]
	public void show_and_dismiss_raise_the_popup_events_in_order_and_tombstoning_raises_none()
	{
		PopupManager popups = setup();
		List<string> events = new List<string>();
		System.Action<PopupBase> on_show = p => events.Add("show " + p.name);
		System.Action<PopupBase> on_dismiss = p => events.Add("dismiss " + p.name);
		PopupBase.on_popup_show_event += on_show;
		PopupBase.on_popup_dismiss_event += on_dismiss;
		try
		{
			PopupGenericMessage popup = make<PopupGenericMessage>("a");
			popup.show("Title", "Message");
			Assert.True(popup.IsShowing);
			// Tombstoning hides the popup without raising dismiss. The first dismiss then raises
			// it once and the second raises nothing, which leaves exactly show then dismiss.
			popup.tombstone(popups);
			Assert.False(popup.gameObject.activeSelf);
			popup.dismiss();
			popup.dismiss();

			Assert.Equal(new[] { "show a", "dismiss a" }, events);
			Assert.False(popup.IsShowing);
			Assert.False(popup.gameObject.activeSelf);
		}
		finally
		{
			PopupBase.on_popup_show_event -= on_show;
			PopupBase.on_popup_dismiss_event -= on_dismiss;
		}
	}

	[Fact]
	public void input_stays_disabled_until_the_last_request_is_released()
	{
		setup();
		PopupGenericMessage popup = make<PopupGenericMessage>("popup");
		UIButton first = make<UIButton>("first");
		UIButton second = make<UIButton>("second");
		popup.show();

		// Input locks are held per requester. While one of the two is still held, InputDisabled
		// stays true and back is refused.
		popup.disable_input(first);
		popup.disable_input(second);
		popup.enable_input(first);
		Assert.True(popup.InputDisabled);
		Assert.False(popup.navigate_backwards());

		// The delayed release takes effect after 0.5 seconds: the popup is still locked at 0.3 and
		// free at 0.7, and back then dismisses it.
		popup.enable_input(second, 0.5f);
		EngineHost.Run(0.3f, 0.1f);
		Assert.True(popup.InputDisabled);
		EngineHost.Run(0.4f, 0.1f);
		Assert.False(popup.InputDisabled);
		Assert.True(popup.navigate_backwards());
		Assert.False(popup.IsShowing);
	}

	[Fact]
	public void dismissing_the_top_screen_shows_the_screen_beneath_again()
	{
		setup();
		ScreenManager screens = MonoBehaviourSingleton<ScreenManager>.Instance;
		TestScreen map = make<TestScreen>("map");
		TestScreen login = make<TestScreen>("login");

		map.show();
		login.show();
		// Showing login hides map, and Main.Camera is off while any screen is up. It turns back on
		// once no screen is active.
		Assert.False(map.IsShowing);
		Assert.False(Main.Camera.enabled);

		screens.navigate_backwards();
		Assert.False(login.IsShowing);
		Assert.True(map.IsShowing);

		map.dismiss();
		Assert.False(screens.is_any_active());
		Assert.True(Main.Camera.enabled);
	}

	[Fact]
	public void popups_stack_and_the_one_beneath_returns_when_the_top_one_is_dismissed()
	{
		PopupManager popups = setup();
		PopupGenericMessage below = make<PopupGenericMessage>("below");
		PopupGenericMessage top = make<PopupGenericMessage>("top");

		below.show();
		top.show();
		Assert.False(below.IsShowing);

		MonoBehaviourSingleton<UIManager>.Instance.navigate_backwards();
		Assert.False(top.IsShowing);
		Assert.True(below.IsShowing);
		Assert.True(popups.is_any_active());

		below.dismiss();
		Assert.False(popups.is_any_active());
	}

	[Fact]
	public void an_icon_centres_on_the_texture_it_shows()
	{
		setup();
		UITexture texture = make<UITexture>("icon");
		texture.pivotOffset = Vector2.zero;
		texture.width = 40;
		// With a zero pivot offset and a width of 40, Center's x is half the width, 20.
		Assert.Equal(new Vector3(20f, 50f, 0f), texture.gameObject.AddComponent<WidgetIcon2D>().Center.localPosition);
	}

	[Fact]
	public void a_prefab_asked_for_before_the_references_are_set_up_is_none()
	{
		// The static s_prefab_mappings is set to null to stand for references not yet set up, and
		// its earlier value is put back in finally.
		FieldInfo mappings = typeof(UIPrefabReferences).GetField("s_prefab_mappings", BindingFlags.Static | BindingFlags.NonPublic);
		object set_up = mappings.GetValue(null);
		mappings.SetValue(null, null);
		try
		{
			Assert.Null(UIPrefabReferences.instantiate<PopupPaused>());
		}
		finally
		{
			mappings.SetValue(null, set_up);
		}
	}

	[Fact]
	public void destroyed_widgets_stop_listening_to_the_game_s_events()
	{
		setup();
		WidgetFacebook facebook = make<WidgetFacebook>("facebook");
		WidgetPowerUp power_up = make<WidgetPowerUp>("power up");
		// listens checks whether the widget is subscribed to the named static event. Destroying
		// the GameObject must remove both subscriptions.
		Assert.True(HostSteps.listens(typeof(GCFacebookManager), "on_login_complete_event", facebook));
		Assert.True(HostSteps.listens(typeof(PlayerResource), "on_power_up_changed_event", power_up));

		UnityEngine.Object.DestroyImmediate(facebook.gameObject);
		UnityEngine.Object.DestroyImmediate(power_up.gameObject);
		Assert.False(HostSteps.listens(typeof(GCFacebookManager), "on_login_complete_event", facebook));
		Assert.False(HostSteps.listens(typeof(PlayerResource), "on_power_up_changed_event", power_up));
	}
}
