/*
 * End-to-end tests of the example game. Each builds a fresh GameScene and drives it with scripted
 * taps, key presses, touches, swipes, waits, goals and saves. The tests check screen switching,
 * the loading-then-game flow, the Escape path back to the start screen and out of the app, ball
 * throws and their lifetime, scoring and the goalkeeper's motion. They also check build parameters
 * read from environment variables, the privacy prompt and the camera view. Assertions read the
 * printed output, the active flags of the screens, components found by object name, and private
 * fields read by name.
 */
using System;
using System.Linq;
using DockStation;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    static int Balls()
    {
        // FindObjectsOfTypeAll also returns objects that belong to no scene; the filter on the
        // scene name keeps only balls placed in play.
        return Resources.FindObjectsOfTypeAll<Rigidbody>().Count(r => r.gameObject.scene.name != string.Empty);
    }

    [Fact]
    public void Screens_are_found_by_tag_and_name_and_one_is_shown_at_a_time()
    {
        GameScene scene = Scene.Launch();
        var switcher = Dock.GetModule<MScreensSwitcher>();
        Assert.Equal(scene.screens, switcher.goScreen);
        int changed = -1;
        switcher.onScreen_Change += s => changed = s.index;

        // Only the chosen index stays active, and the change event reports the new index.
        switcher.SetScreen(2);
        Assert.Equal(new[] { false, false, true }, scene.screens.Select(s => s.activeSelf));
        Assert.Equal(2, changed);
        ((IScreensManager)switcher).SetScreen(scene.screens[1], true);
        Assert.Same(scene.screens[1], ((IScreensManager)switcher).GetCurrentScreen());
        Assert.Equal(1, changed);
        // Index 3 is past the three screens. All of them are hidden and there is no current
        // screen, yet the change event still reports 3.
        switcher.SetScreen(3);
        Assert.Equal(3, changed);
        Assert.Null(((IScreensManager)switcher).GetCurrentScreen());
        Assert.DoesNotContain(scene.screens, s => s.activeSelf);

        scene.screens.ToList().ForEach(s => s.SetActive(true));
        switcher.goScreen = null;
        // Reset refills the cleared goScreen with the same screens in the same order.
        switcher.Reset();
        Assert.Equal(scene.screens, switcher.goScreen);
    }

    [Fact]
    public void Start_loads_with_waits_then_plays_and_Escape_leads_back_and_out()
    {
        GameScene scene = Scene.Launch(demo: true);
        Assert.True(scene.screens[0].activeSelf);
        // The demo start shows the start screen before the default banner is shown.
        Scene.InOrder(string.Join("\n", Host.Output), "ON START SCREEN", "[AdMob] banner defaultBanner shown");
        Assert.Equal(scene.shell.ListOfCoreDirectives, ((ICore)scene.core).GetListOfUsedDirectives());

        // After Start and 0.9 seconds the loading screen, index 1, is showing. One more second
        // reaches the game screen, index 2.
        string log = scene.Do("tap Start", "wait 0.9");
        Assert.True(scene.screens[1].activeSelf);
        log += scene.Do("wait 1");
        Assert.True(scene.screens[2].activeSelf);
        Scene.InOrder(log, "LOADING STARTED", "LOADING IN PROCESS", "LOADING FINISHED", "GAME LAUNCHED");

        // Escape in the game returns to the start screen, aborts the game and requests an
        // interstitial. Escape on the start screen then quits.
        log = scene.Do("key Escape");
        Assert.True(scene.screens[0].activeSelf);
        Scene.InOrder(log, "ON START SCREEN", "GAME ABORTED", "Ad request. prov=random");
        Assert.Contains("interstitial shown", log);
        Assert.False(Host.Quit);
        scene.Do("key Escape");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void Escape_while_loading_aborts_to_the_start_screen_and_stops_the_throws()
    {
        GameScene scene = Scene.Launch();
        // The 2-second wait after Escape shows that loading does not go on in the background.
        string log = scene.Do("tap Start", "key Escape", "wait 2");

        Assert.True(scene.screens[0].activeSelf);
        Scene.InOrder(log, "LOADING ABORTED", "[WebCam] Stand-in Camera: Pause");
        Assert.DoesNotContain("LOADING IN PROCESS", log);
        Assert.False(Host.Errors);

        // Escaping just before loading ends and then touching must throw no ball and raise no
        // error.
        scene.Do("tap Start", "wait 0.95", "key Escape", "touch 540 960");
        Assert.False(Host.Errors);
        Assert.Equal(0, Balls());
    }

    [Fact]
    public void Exit_acts_as_Escape_Restart_starts_again_and_auto_start_clicks_Start()
    {
        GameScene scene = Scene.Launch();
        // Restart aborts the running game and starts loading again, which shows screen 1.
        string log = scene.Do("tap Start", "wait 2", "tap Restart");
        Scene.InOrder(log, "GAME LAUNCHED", "GAME ABORTED", "LOADING STARTED");
        Assert.True(scene.screens[1].activeSelf);
        scene.Do("key Escape", "tap Exit");
        Assert.True(Host.Quit);

        Host.Reset();
        scene = new GameScene(false);
        // The flag is set before the first frame, so launching clicks Start by itself.
        Host.Set(scene.shell, "isAutoStartClick", true);
        Host.Frame();
        Assert.True(scene.screens[1].activeSelf);
    }

    [Fact]
    public void The_AR_game_re_creates_the_model_counts_shots_and_scores_goals()
    {
        GameScene scene = Scene.Launch();
        var game = (MGame_Stage)scene.core;
        GameObject model = Scene.Field<GameObject>(game, "model");
        Assert.False(model.activeSelf);

        scene.Do("tap Start", "wait 2");
        GameObject newModel = Scene.Field<GameObject>(game, "model");
        // A destroyed UnityEngine.Object tests false, so the old model was destroyed and replaced
        // by an active one at z 9.
        Assert.False(model);
        Assert.True(newModel.activeSelf);
        Assert.Equal(9f, newModel.transform.position.z);

        scene.Do("touch 540 960");
        // One touch throws one ball and counts one shot in s_balls.
        Assert.Equal(1, Scene.Field<int>(game, "s_balls"));
        string log = scene.Do("goal");
        int score = int.Parse(Host.Find("Score").GetComponent<Text>().text);
        Assert.Contains(score, new[] { 10, 15, 20, 25 });
        Assert.Contains("[Audio] Ball(Clone): goal", log);
        // A scored ball loses its tag, so it can't score again.
        Assert.Equal("Untagged", Host.Newest<Rigidbody>().tag);

        scene.Do("touch 540 960");
        Rigidbody missed = Host.Newest<Rigidbody>();
        log = scene.Do("key Escape");
        Assert.Contains("[WebCam] Stand-in Camera: Pause", log);
        scene.Do("tap Start", "wait 2");
        // Starting again destroys the ball that was left in play and resets the score to 0.
        Assert.False(missed);
        Assert.Equal("0", Host.Find("Score").GetComponent<Text>().text);
    }

    [Fact]
    public void A_swipe_does_not_throw_a_touch_does_and_every_50th_ball_shows_an_ad()
    {
        GameScene scene = Scene.Launch();
        var game = (MGame_Stage)scene.core;
        scene.Do("tap Start", "wait 2");

        scene.Do("swipe 100 100 600 800");
        Assert.Equal(0, Balls());
        // With s_balls at 48, the next throw makes 49 and shows no ad, and the one after makes 50
        // and requests an ad.
        Host.Set(game, "s_balls", 48);
        Assert.DoesNotContain("Ad request", scene.Do("touch 540 960"));
        Assert.Contains("Ad request. prov=random", scene.Do("touch 540 960"));
        Assert.Equal(50, Scene.Field<int>(game, "s_balls"));
        Assert.Equal(2, Balls());
    }

    [Fact]
    public void A_throw_waits_then_launches_a_ball_at_the_clicked_point_that_lives_5_seconds()
    {
        GameScene scene = Scene.Launch();
        scene.Do("tap Start", "wait 2", "touch 540 960");
        Host.Mouse(new Vector2(540, 960), true);
        // The first ball appears within 4 frames of the touch. The button held since then throws a
        // second ball 2 frames later.
        Host.Frame(4);
        Assert.Equal(1, Balls());
        Host.Frame(2);
        Assert.Equal(2, Balls());

        Rigidbody ball = Host.Newest<Rigidbody>();
        Assert.Equal(new Vector3(0, 0, 5), ball.force);
        Assert.Equal(new Vector3(15, 0, 0), ball.torque);
        Assert.InRange(ball.GetComponent<AudioSource>().pitch, 0.85f, 1.3f);
        Assert.Equal(2, Host.Output.Count(l => l == "[Animator] Main Camera: Fire"));
        // The ball still exists 4.9 seconds on and is gone by 5 seconds.
        Host.Wait(4.9f);
        Assert.True(ball);
        Host.Wait(0.1f);
        Assert.False(ball);
    }

    [Fact]
    public void A_save_drops_the_ball_with_a_sound_and_a_goal_still_counts_only_through_both_triggers()
    {
        GameScene scene = Scene.Launch();
        scene.Do("tap Start", "wait 2", "touch 540 960");
        Rigidbody ball = Host.Newest<Rigidbody>();

        string log = scene.Do("save");
        // A save retags the ball as dropped and plays either a kick or a bump sound.
        Assert.Equal("ball DROPED", ball.tag);
        Assert.Matches(@"\[Audio\] Ball\(Clone\): (kick|bump), pitch", log);

        // SendMessage calls OnTriggerEnter on the gate directly, as if the ball entered only this
        // one trigger. That alone does not score.
        scene.gateOut.gameObject.SendMessage("OnTriggerEnter", ball.GetComponentInChildren<Collider>());
        Host.Frame();
        Assert.Equal("0", Host.Find("Score").GetComponent<Text>().text);
        scene.Do("goal");
        Assert.NotEqual("0", Host.Find("Score").GetComponent<Text>().text);
    }

    [Fact]
    public void The_goalkeeper_moves_to_and_fro_between_minus_2_and_2()
    {
        GameScene scene = Scene.Launch();
        scene.Do("tap Start", "wait 2");
        Transform keeper = Host.Newest<Vratar>().transform;
        float min = 9, max = -9;
        // Over 200 frames the keeper never leaves the range from -2 to 2 and gets within 0.1 of
        // each end, so it really moves back and forth.
        for (int i = 0; i < 200; i++)
        {
            Host.Frame();
            Assert.InRange(keeper.position.x, -2f, 2f);
            min = Math.Min(min, keeper.position.x);
            max = Math.Max(max, keeper.position.x);
        }
        Assert.True(min < -1.9f && max > 1.9f);
    }

    [Fact]
    public void The_build_parameters_reach_the_ads_and_More_Games()
    {
        string[] keys = Enum.GetNames(typeof(PreBuildConfig.KEYS));
        string[] values = { "market://dev?id=1", "ban-1", "int-1", "30", "Top" };
        try
        {
            // Values are set in the order of the KEYS names, so this array must follow that order.
            for (int i = 0; i < keys.Length; i++) Environment.SetEnvironmentVariable(keys[i], values[i]);
            Host.Reset();
            var scene = new GameScene(false);
            // The preprocess step runs after the scene is built and before its first frame, so the
            // modules start with the values it applied.
            PreBuildConfig.OnPreprocessBuild();
            Host.Frame();

            var ads = Dock.GetModule<MAdController>();
            Assert.Equal("ban-1", Scene.Field<string>(ads, "idBaner"));
            Assert.Equal("int-1", Scene.Field<string>(ads, "idInterstitial"));
            Assert.Equal(30f, Scene.Field<float>(ads, "showAdTime"));
            Assert.True(Scene.Field<bool>(ads, "isShowUnityAdInTimer"));
            Assert.Contains("[AdMob] banner defaultBanner shown at position 2", Host.Output);
            Assert.Contains("[Application] OpenURL market://dev?id=1", scene.Do("tap More Games"));
        }
        finally
        {
            // Setting each variable to null removes it. Because finally runs even when an
            // assertion fails, later tests in this process never see these values.
            foreach (string key in keys) Environment.SetEnvironmentVariable(key, null);
        }
    }

    [Fact]
    public void The_privacy_policy_shows_until_accepted_and_buttons_sound()
    {
        GameScene scene = Scene.Launch();
        Assert.True(Host.Find("Policy"));
        Assert.Contains("[Application] OpenURL http://", scene.Do("tap Read Policy"));

        // Accepting plays the button-down sound before the button-up sound, stores PrivacyPolicy
        // as 1 and removes the prompt's buttons.
        string log = scene.Do("tap Accept");
        Scene.InOrder(log, "[Audio] Sound Manager: button down", "[Audio] Sound Manager: button up");
        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyPolicy"));
        Assert.Null(Host.Find("Read Policy"));

        Host.Reset();
        // With the stored acceptance set before the scene is built, the prompt is absent at once,
        // without a frame.
        PlayerPrefs.SetInt("PrivacyPolicy", 1);
        new GameScene(false);
        Assert.Null(Host.Find("Policy"));

        Host.Reset();
        scene = new GameScene(false);
        // Declining the policy quits the app.
        scene.Do("tap Decline");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void The_camera_view_plays_the_webcam_and_turns_with_the_device()
    {
        Host.Reset();
        var scene = new GameScene(false);
        // Turning the device before the first frame must raise no error.
        scene.Do("turn LandscapeLeft");
        Assert.False(Host.Errors);
        var view = Dock.GetModule<MDeviceCameraView>();
        Assert.Contains("[WebCam] Stand-in Camera: Play", Host.Output);
        Assert.Same(view.webCamTexture, scene.cameraView.GetComponentInChildren<RawImage>().texture);
        Assert.True(view.webCamTexture.isPlaying);

        scene.Do("turn Portrait");
        // Portrait uses a 480 by 640 reference and turns the camera image to 270 degrees;
        // LandscapeRight uses 640 by 480 and 180 degrees.
        Assert.Equal(new Vector2(480, 640), scene.cameraView.GetComponent<CanvasScaler>().referenceResolution);
        Assert.Equal(new Vector3(0, 0, 270), view.imgCam.transform.localEulerAngles);
        scene.Do("turn LandscapeRight");
        Assert.Equal(new Vector2(640, 480), scene.cameraView.GetComponent<CanvasScaler>().referenceResolution);
        Assert.Equal(new Vector3(0, 0, 180), view.imgCam.transform.localEulerAngles);
        Assert.Contains("LandscapeRight", Host.Find("Camera Info").GetComponent<Text>().text);

        ((IDeviceCameraView)view).Show(false);
        Assert.False(view.webCamTexture.isPlaying);
        ((IDeviceCameraView)view).Stop();
        Assert.Equal("[WebCam] Stand-in Camera: Stop", Host.Output.Last());
    }
}
