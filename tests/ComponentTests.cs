/*
 * Tests that drive the dock's modules and UI scripts on the host stub: each test sets up a fresh
 * scene, adds components, steps frames and then checks axis values, printed lines, fields and
 * transforms. Host.Create makes scene objects, so a script's Awake runs inside AddComponent or
 * Host.Add, while Start, and with it the dock's initialization and launch of modules, waits for
 * the next Host.Frame. This is why most tests step a frame before they subscribe or assert.
 * InputScene and Ads build a dock scene with the module under test.
 */
using System;
using System.Linq;
using DockStation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    static IInputManager InputScene()
    {
        Scene.WithDock();
        return Host.Create("Input").AddComponent<MInputManager>();
    }

    [Fact]
    public void The_input_manager_joins_devices_queued_before_launch_and_passes_values_and_events_on()
    {
        Host.Reset();
        Input.acceleration = new Vector3(0.5f, 0, 0);
        // The accelerometer module wakes, and so registers with Dock, before the Dock object
        // exists; the test checks that it still joins at launch.
        Host.Create("Phone").AddComponent<MInputDevice_Acceleration>();
        Host.Create("Dock").AddComponent<Dock>();
        var manager = Host.Create("Input").AddComponent<MInputManager>();
        IInputManager input = manager;
        var cube = Host.Create("Cube").AddComponent<MController_Simple>();
        float got = 0;
        int begins = 0;
        input.SubscribeOnAxis("horizontal", (axis, value) => got = value, cube);
        input.SubscribeOnEvent("horizontal", "onBegin", () => begins++, cube);

        // One frame runs every Start, so the launch log lines and the first axis value come out of
        // this single frame.
        Host.Frame();
        Scene.InOrder(string.Join("\n", Host.Output), "Launch modules", "Axis \"horizontal\" created!");
        Assert.Equal(0.5f, input.GetAxisValue("horizontal"));
        Assert.Equal(0.5f, got);
        // The cube's velocity follows the axis: 0.5 of acceleration on x gives velocity (0.5, 0,
        // 0).
        Assert.Equal(new Vector3(0.5f, 0, 0), Scene.Field<Vector3>(cube, "velocity"));
        manager.SetAxisEventOn("horizontal", "onBegin");
        Assert.Equal(1, begins);

        input.UnsubscribeFromAxis("horizontal", cube);
        input.UnsubscribeFromEvent("horizontal", "onBegin", cube);
        // Destroy only queues the cube; the stub's frame kills it after Update and coroutines, so
        // it still updates nowhere in the next two frames but its fields stay readable.
        UnityEngine.Object.Destroy(cube.gameObject);
        Input.acceleration = new Vector3(0.9f, 0, 0);
        Host.Frame(2);
        // Raising onBegin again after unsubscribing must leave begins at 1.
        manager.SetAxisEventOn("horizontal", "onBegin");
        Assert.Equal(0.5f, got);
        Assert.Equal(1, begins);
        Assert.Equal(0.5f, Scene.Field<Vector3>(cube, "velocity").x);
        // The device still feeds the manager after the subscriber is gone, so the axis reads the
        // new 0.9.
        Assert.Equal(0.9f, input.GetAxisValue("horizontal"));
        Assert.False(Host.Errors);
    }

    [Fact]
    public void An_axis_no_one_claimed_reads_0_and_warns_once()
    {
        IInputManager input = InputScene();
        Host.Frame();
        Assert.Equal(0f, input.GetAxisValue("lift"));
        Assert.Equal(0f, input.GetAxisValue("lift"));
        // Two reads of the unclaimed axis must give exactly one warning line.
        Assert.Single(Host.Output, l => l.StartsWith("[Warning]") && l.Contains("lift"));
    }

    [Fact]
    public void The_swiper_gives_scaled_values_and_deltas_and_begin_and_end()
    {
        IInputManager input = InputScene();
        GameObject panel = Host.Create("Swiper", ui: true);
        // Host.Add sets these fields before the swiper's Awake, as a scene file would.
        Host.Add<MInputDevice_Swiper>(panel, "useDeltaValues", true, "axisDX", "dx", "axisDY", "dy");
        Host.Frame();
        int begins = 0, ends = 0;
        input.SubscribeOnEvent("horizontal", "onBegin", () => begins++, panel.transform);
        input.SubscribeOnEvent("horizontal", "onEnd", () => ends++, panel.transform);

        Host.Pointer(panel, EventTriggerType.PointerDown, new Vector2(100, 100));
        Host.Frame();
        Assert.Equal(1, begins);
        Host.Pointer(panel, EventTriggerType.Drag, new Vector2(140, 100));
        Host.Frame();
        Host.Pointer(panel, EventTriggerType.Drag, new Vector2(140, 120));
        Host.Frame();
        // After a 40 px drag on x and then 20 px on y from the press at (100, 100), horizontal and
        // vertical read 10 and 5; dx is 0 because the last drag moved only y, and dy 5 is that
        // step's 20 px on the same scale.
        Assert.Equal(new[] { 10f, 5f, 0f, 5f }, new[] { "horizontal", "vertical", "dx", "dy" }.Select(input.GetAxisValue));

        Host.Pointer(panel, EventTriggerType.PointerUp, new Vector2(140, 120));
        Host.Frame();
        Assert.Equal(1, ends);
        // Release ends the swipe: one onEnd, and every axis, deltas too, back to 0.
        Assert.Equal(new[] { 0f, 0f, 0f, 0f }, new[] { "horizontal", "vertical", "dx", "dy" }.Select(input.GetAxisValue));
    }

    [Fact]
    public void A_smooth_swiper_slides_on_after_release_before_it_ends()
    {
        IInputManager input = InputScene();
        GameObject panel = Host.Create("Swiper", ui: true);
        Host.Add<MInputDevice_Swiper>(panel, "isSmoothResetPosition", true);
        Host.Frame();
        int ends = 0;
        input.SubscribeOnEvent("horizontal", "onEnd", () => ends++, panel.transform);
        Host.Pointer(panel, EventTriggerType.PointerDown, new Vector2(100, 100));
        Host.Frame();
        Host.Pointer(panel, EventTriggerType.Drag, new Vector2(140, 100));
        Host.Frame();

        Host.Pointer(panel, EventTriggerType.PointerUp, new Vector2(140, 100));
        Host.Frame();
        // One frame after release there is no onEnd yet and the value is not reset; 60 more frames
        // are 1.2 s at 0.02 s a frame.
        Assert.Equal(0, ends);
        Assert.True(input.GetAxisValue("horizontal") > 10f);
        Host.Frame(60);
        Assert.Equal(1, ends);
        Assert.Equal(0f, input.GetAxisValue("horizontal"));
    }

    [Fact]
    public void Keyboard_keys_with_the_default_bindings_set_their_axes_while_held()
    {
        IInputManager input = InputScene();
        GameObject keys = Host.Create("Keys");
        // The object is inactive, so AddComponent skips Awake; the stub delivers Reset to the
        // inactive object first, and Awake runs only at SetActive(true).
        keys.SetActive(false);
        keys.AddComponent<MInputDevice_Standalone>();
        keys.SendMessage("Reset");
        keys.SetActive(true);
        Host.Frame();

        Host.Key(KeyCode.D, true);
        Host.Key(KeyCode.W, true);
        Host.Frame(3);
        // Held D and W give the full 1 on horizontal and deep; releasing D zeroes only horizontal,
        // and A gives −1.
        Assert.Equal(1f, input.GetAxisValue("horizontal"));
        Assert.Equal(1f, input.GetAxisValue("deep"));
        Host.Key(KeyCode.D, false);
        Host.Frame();
        Assert.Equal(0f, input.GetAxisValue("horizontal"));
        Assert.Equal(1f, input.GetAxisValue("deep"));
        Host.Key(KeyCode.A, true);
        Host.Frame();
        Assert.Equal(-1f, input.GetAxisValue("horizontal"));
    }

    [Fact]
    public void The_accelerometer_reaches_its_three_axes_every_frame()
    {
        IInputManager input = InputScene();
        var phone = Host.Create("Phone").AddComponent<MInputDevice_Acceleration>();
        Input.acceleration = new Vector3(1f, 0.5f, -1f);
        Host.Frame();
        Assert.Equal(new[] { 1f, 0.5f, -1f }, new[] { "horizontal", "vertical", "deep" }.Select(input.GetAxisValue));
        Input.acceleration = new Vector3(0.2f, 0, 0);
        Host.Frame();
        Assert.Equal(0.2f, input.GetAxisValue("horizontal"));
        phone.correction = new Vector3(-2f, 1f, 1f);
        Host.Frame();
        // With acceleration x at 0.2, the expected −0.4 is 0.2 × −2, the correction's x.
        Assert.Equal(-0.4f, input.GetAxisValue("horizontal"));
    }

    [Fact]
    public void A_simple_controller_moves_and_turns_by_its_axes_each_frame()
    {
        InputScene();
        var cube = Host.Create("Cube").AddComponent<MController_Simple>();
        Host.Frame();
        var manager = Dock.GetModule<MInputManager>();
        manager.SetAxis("yaw", 1f);
        // 45 frames of yaw at 1 must turn the cube 90°, which is 2° a frame.
        Host.Frame(45);
        manager.SetAxis("yaw", 0f);
        manager.SetAxis("deep", 1f);
        // After the 90° turn the local forward axis points along world x, so 5 frames of deep move
        // the cube 1 unit on x and none on z.
        Host.Frame(5);
        Assert.Equal(90f, cube.transform.localEulerAngles.y, 2);
        Assert.Equal(1f, cube.transform.position.x, 3);
        Assert.Equal(0f, cube.transform.position.z, 3);
    }

    static MAdController Ads(params object[] fields)
    {
        Scene.WithDock();
        return Host.Add<MAdController>(Host.Create("Ads"), fields);
    }

    [Fact]
    public void The_ad_manager_shows_each_kind_of_ad_from_each_provider()
    {
        IADManager ads = Ads("idBaner", "ban", "idInterstitial", "int");
        Host.Frame(2);
        // Two frames after the setup, the provider and banner position lists are checked.
        Assert.Equal(new[] { "admob", "unity" }, ads.GetADProviders());
        Assert.Equal(new[] { "Top", "Bottom", "TopLeft", "TopRight", "BottomLeft", "BottomRight" }, ads.GetBannerPositions());

        Host.Output.Clear();
        foreach (string provider in new[] { "admob", "unity", "default" })
        {
            // Each provider is called with one frame in between; "default" is expected to show an
            // AdMob interstitial.
            ads.ShowInterstitial(provider);
            Host.Frame();
        }
        Scene.InOrder(string.Join("\n", Host.Output), "[AdMob] interstitial shown", "[Unity Ads] interstitial shown", "[AdMob] interstitial shown");
        ads.ShowInterstitial("random");
        Host.Frame();
        // "random" shows one more interstitial, from either provider, for 4 in all.
        Assert.Equal(4, Host.Output.Count(l => l.EndsWith("interstitial shown")));

        int rewards = 0;
        ads.ShowRewardInterstitial(() => rewards++, "unity");
        // The Unity Ads reward shows at once, with no frame; the AdMob one pays only after a
        // frame, giving 2 rewards.
        Assert.Contains("[Unity Ads] rewardedVideo shown", Host.Output);
        ads.ShowRewardInterstitial(() => rewards++, "admob");
        Host.Frame();
        Assert.Equal(2, rewards);

        ads.ShowBanner("TopLeft", "default");
        ads.HideBanner();
        Scene.InOrder(string.Join("\n", Host.Output), "banner defaultBanner shown at position 1", "banner defaultBanner removed");

        ads.ResetIDs();
        var controller = Dock.GetModule<MAdController>();
        // Both ids are joined, so one check proves that ResetIDs emptied both.
        Assert.Equal("", Scene.Field<string>(controller, "idBaner") + Scene.Field<string>(controller, "idInterstitial"));
    }

    [Fact]
    public void A_random_ad_never_comes_from_a_provider_of_priority_zero()
    {
        // 0u boxes a uint to match the field, because Host.Set assigns through reflection and does
        // not convert an int.
        IADManager ads = Ads("priorityAdMob", 0u);
        Host.Frame();
        Host.Output.Clear();
        // 30 random draws with AdMob at priority 0 must all go to Unity Ads.
        for (int i = 0; i < 30; i++) ads.ShowInterstitial("random");
        Assert.Equal(30, Host.Output.Count(l => l == "[Unity Ads] interstitial shown"));
        Assert.DoesNotContain("[AdMob] interstitial shown", Host.Output);
    }

    [Fact]
    public void A_rewarded_ad_falls_back_to_AdMob_when_Unity_Ads_is_not_ready_and_pays_once_closed()
    {
        IADManager ads = Ads();
        bool paid = false;
        ads.ShowRewardInterstitial(() => paid = true, "unity");
        Host.Frame();
        // The first frame does not pay; only after the second does the AdMob interstitial stand in
        // and pay.
        Assert.False(paid);

        Host.Frame();
        Assert.True(paid);
        Assert.Contains("[AdMob] interstitial shown", Host.Output);
        Assert.DoesNotContain(Host.Output, l => l.Contains("rewardedVideo"));
    }

    [Fact]
    public void With_the_timer_on_a_Unity_ad_comes_every_showAdTime_seconds()
    {
        IADManager ads = Ads("showAdTime", 1f);
        Host.Frame();
        // 3 s without any shown ad brings no Unity ad, so the timer does not run yet.
        Host.Wait(3);
        Assert.DoesNotContain("[Unity Ads] interstitial shown", Host.Output);

        ads.ShowInterstitial("admob");
        Host.Wait(0.9f);
        Assert.DoesNotContain("[Unity Ads] interstitial shown", Host.Output);
        // Wait(0.9) is 45 frames and Wait(2) is 100, so 2.9 s after the AdMob ad the 1 s timer
        // gives two Unity ads.
        Host.Wait(2f);
        Assert.Equal(2, Host.Output.Count(l => l == "[Unity Ads] interstitial shown"));

        Host.Set(Dock.GetModule<MAdController>(), "isShowUnityAdInTimer", false);
        Host.Wait(3);
        // With the timer switched off, 3 more seconds add none.
        Assert.Equal(2, Host.Output.Count(l => l == "[Unity Ads] interstitial shown"));
    }

    [Fact]
    public void A_swiping_object_runs_each_stage_in_its_own_time_then_is_destroyed()
    {
        Host.Reset();
        GameObject canvas = Host.Create("Canvas", ui: true);
        Func<string, float, Transform> point = (name, x) =>
        {
            Transform t = Host.Create(name, canvas, true).transform;
            t.localPosition = new Vector3(x, 0, 0);
            return t;
        };
        GameObject card = Host.Create("Card", canvas, true);
        // Points lie at x 0, 100, 200 and 300 with linear curves; come, show and leave last 0.2,
        // 0.4 and 0.2 s.
        Host.Add<SwipingObject>(card, "timeCome", 0.2f, "timeShow", 0.4f, "timeOut", 0.2f,
            "pointFrom", point("From", 0), "pointShow0", point("Show 0", 100), "pointShow1", point("Show 1", 200), "pointAway", point("Away", 300),
            "speedDecrease", AnimationCurve.Linear(0, 0, 1, 1), "speedIncrease", AnimationCurve.Linear(0, 0, 1, 1));

        Host.Frame(5);
        // 5 frames are 0.1 s, half of the 0.2 s come, so x is about 50.
        Assert.InRange(card.transform.localPosition.x, 49f, 51f);
        Host.Frame(15);
        // At 0.4 s the come has ended at 100 and the show is halfway from 100 to 200, so x is
        // about 150.
        Assert.InRange(card.transform.localPosition.x, 149f, 151f);
        Host.Frame(15);
        // At 0.7 s the show has ended at 200 and the leave is halfway to 300, so x is about 250.
        Assert.InRange(card.transform.localPosition.x, 249f, 251f);
        Host.Frame(6);
        // At 0.82 s all 0.8 s have passed and the card is destroyed, so the Object bool conversion
        // gives false.
        Assert.False(card);
    }

    [Fact]
    public void A_toggle_group_sends_the_chosen_value_and_takes_a_value_silently()
    {
        Host.Reset();
        GameObject level = Host.Create("Level", ui: true);
        level.SetActive(false);
        // The group is added to an inactive object, so the listener is attached before its Awake,
        // which runs at SetActive(true).
        var group = level.AddComponent<ToggleGroupBehavior>();
        string got = null;
        group.onValueChanged.AddListener(v => got = v);
        level.SetActive(true);
        Toggle[] toggles = new[] { "easy", "normal", "hard" }.Select(v =>
        {
            var toggle = Host.Create(v, ui: true).AddComponent<Toggle>();
            group.AddToggleToGroup(toggle, v);
            return toggle;
        }).ToArray();

        toggles[1].isOn = true;
        // Switching a toggle on sends that toggle's value, and switching on another turns the rest
        // off.
        Assert.Equal("normal", got);
        toggles[2].isOn = true;
        Assert.Equal("hard", got);
        Assert.Equal("hard", group.value);
        Assert.Equal(new[] { false, false, true }, toggles.Select(t => t.isOn));

        got = null;
        // Setting value moves the toggles without calling the listener, and an unknown value turns
        // them all off.
        group.value = "easy";
        Assert.Equal(new[] { true, false, false }, toggles.Select(t => t.isOn));
        Assert.Equal("easy", group.value);
        Assert.Null(got);
        group.value = "extreme";
        Assert.Equal(new[] { false, false, false }, toggles.Select(t => t.isOn));
        Assert.Null(got);
    }
}
