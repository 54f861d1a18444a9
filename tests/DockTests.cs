/*
 * Tests for the Dock module registry and two small helpers. Each test starts from a reset host
 * that holds a Dock. The static Scene helpers build that start, launch a GameScene by running one
 * frame, replay player actions and return only the output printed during them, read fields by
 * name, and check that log fragments appear in a given order. Tests register modules by adding
 * components, run Host.Frame to initialize and launch them, and then query the Dock by type,
 * interface or name, or drive a menu button with taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DockStation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// the scene, the player loop and the stand-ins are one per process, as in Unity
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Scene
{
    /// <summary> A fresh app with a Dock, as every scene of the game starts. </summary>
    public static void WithDock()
    {
        // Reset comes before the Dock is created, so the new Dock is the only object in the host,
        // with no output from an earlier test.
        Host.Reset();
        Host.Create("Dock").AddComponent<Dock>();
    }

    /// <summary> The example's scene, launched by its first frame. </summary>
    public static GameScene Launch(bool demo = false)
    {
        Host.Reset();
        var scene = new GameScene(demo);
        // One frame is what initializes and launches the modules; the first Dock test shows a
        // module still uninitialized before its first frame.
        Host.Frame();
        return scene;
    }

    /// <summary> The player's actions; what was printed meanwhile. </summary>
    public static string Do(this GameScene scene, params string[] actions)
    {
        // Recording the output count first makes the result hold only lines printed by these
        // actions. For example, with 12 lines already printed and 3 more during the actions,
        // Skip(12) leaves those 3, joined by newlines.
        int mark = Host.Output.Count;
        foreach (string action in actions) scene.Play(action);
        return string.Join("\n", Host.Output.Skip(mark));
    }

    /// <summary>
    /// Reads a possibly private field by its name, such as s_balls, and casts its value to T.
    /// </summary>
    public static T Field<T>(object target, string name)
    {
        return (T)Host.Field(target, name).GetValue(target);
    }

    public static void InOrder(string log, params string[] parts)
    {
        // Each part is searched for from just past the end of the previous match, so parts must
        // appear in the given order and may not overlap. For log "ab-cd" and parts "ab", "cd",
        // "ab" is found at 0, the search resumes at 2, and "cd" is found at 3.
        int at = 0;
        foreach (string part in parts)
        {
            int found = log.IndexOf(part, at, StringComparison.Ordinal);
            Assert.True(found >= 0, "\"" + part + "\" not found in order in:\n" + log);
            at = found + part.Length;
        }
    }
}

public class DockTests
{
    [Fact]
    public void Modules_register_in_Awake_are_initialized_then_launched_and_answer_from_what_registered()
    {
        Scene.WithDock();
        var input = Host.Create("Input").AddComponent<MInputManager>();
        var ads = Host.Create("Ads").AddComponent<MAdController>();
        // The module is already registered right after AddComponent, before any frame, but it is
        // not yet initialized.
        Assert.Same(input, Dock.GetModule<MInputManager>());
        Assert.False(input.IsInitialized);

        Host.Frame();

        Assert.True(input.IsInitialized && ads.IsInitialized);
        // All initialization output must come before the "Launch modules" step, and each module's
        // launch lines come after it.
        Scene.InOrder(string.Join("\n", Host.Output), "Start modules initialization", "[AdMob] init", "Launch modules", "GameID", "Module MAdController – Launched!");
        Assert.Same(ads, Dock.GetModule(typeof(MAdController)));
        Assert.True(Dock.CheckModuleOnBoard(typeof(MInputManager)));
        Assert.False(Dock.CheckModuleOnBoard(typeof(MShell)));
        Assert.True(Dock.CheckModuleWithInterfaceOnBoard(typeof(IADManager)));
        Assert.False(Dock.CheckModuleWithInterfaceOnBoard(typeof(IMenuManager)));
        Assert.Equal(new DockStation.Module[] { ads }, Dock.GetListModulesWithInterface<IADManager>());
        Assert.Empty(Dock.GetListModulesWithInterface<IMenuManager>());
        // Asked on behalf of ads, the interface lookup returns the one module that implements
        // IInputManager.
        Assert.Same(input, Dock.GetModuleWithInterface<IInputManager>(ads));
    }

    [Fact]
    public void A_module_whose_required_interface_no_module_offers_is_not_launched()
    {
        // No module here offers IScreensManager, which MShellScreensWithMenu needs. The Dock
        // therefore logs an error naming that interface and reports the module as not launched,
        // and the module's loading step never runs.
        Scene.WithDock();
        var shell = Host.Create("Shell").AddComponent<MShellScreensWithMenu>();
        Host.Frame();

        Assert.False(shell.IsInitialized);
        Assert.Contains(Host.Output, l => l.StartsWith("[Error]") && l.Contains("IScreensManager"));
        Assert.Contains(Host.Output, l => l.Contains("Module MShellScreensWithMenu – NOT Launched!"));
        Assert.DoesNotContain(Host.Output, l => l.Contains("LoadingStart"));
    }

    [Fact]
    public void A_module_asked_for_by_name_among_several_with_the_interface()
    {
        Scene.WithDock();
        var shell = Host.Create("Shell").AddComponent<MShell>();
        var menu = Host.Create("Menu").AddComponent<MShellScreensWithMenu>();

        // Two modules offer IMenuManager, so the name picks one of them. Asked without a name on
        // behalf of menu, the other module comes back. An unknown name yields null and an error
        // that names it.
        Assert.Same(menu, Dock.GetModuleWithInterface<IMenuManager>(shell, "MShellScreensWithMenu"));
        Assert.Same(shell, Dock.GetModuleWithInterface<IMenuManager>(menu));
        Assert.Contains(Host.Output, l => l.StartsWith("[Warning]") && l.Contains("MShellScreensWithMenu"));
        Assert.Null(Dock.GetModuleWithInterface<IMenuManager>(shell, "MGame"));
        Assert.Contains(Host.Output, l => l.StartsWith("[Error]") && l.Contains("name MGame"));
    }

    [Fact]
    public void A_menu_event_runs_its_subscribers_on_click_until_unsubscribed_or_detached()
    {
        Scene.WithDock();
        var shell = Host.Create("Shell").AddComponent<MShell>();
        var button = Host.Create("More", ui: true).AddComponent<Button>();
        Host.Add<MMoreGames>(Host.Create("More Games"), "btnMoreGames", button, "url", "market://games");
        Host.Frame();
        IMenuManager menu = shell;
        int clicks = 0;
        UnityAction count = () => clicks++;
        menu.SubscribeOnEvent("onBtnMoreGames_Click", count, shell);

        Host.Tap(button.gameObject);
        Assert.Contains("[Application] OpenURL market://games", Host.Output);
        Assert.Equal(1, clicks);
        // GetEventInvoke returns the event's combined action, so calling it runs the subscriber
        // just as a tap does.
        menu.GetEventInvoke("onBtnMoreGames_Click")();
        Assert.Equal(2, clicks);

        menu.UnsubscribeFromEvent("onBtnMoreGames_Click", count, shell);
        Host.Tap(button.gameObject);
        Assert.Equal(2, clicks);
        // Three OpenURL lines: two taps plus the direct invoke above. Unsubscribing removed only
        // the counter, not the module's own action.
        Assert.Equal(3, Host.Output.Count(l => l.Contains("OpenURL")));

        // Detaching removes the event from the button, so a later tap runs nothing.
        menu.DetachEventFromButton("onBtnMoreGames_Click", button);
        Host.Tap(button.gameObject);
        Assert.Equal(3, Host.Output.Count(l => l.Contains("OpenURL")));
    }

    [Fact]
    public void Without_a_menu_manager_the_button_gets_the_action_itself()
    {
        Scene.WithDock();
        var button = Host.Create("More", ui: true).AddComponent<Button>();
        // With no IMenuManager module present, MMoreGames puts its action on the button directly.
        Host.Add<MMoreGames>(Host.Create("More Games"), "btnMoreGames", button, "url", "market://games");
        Host.Frame();

        Host.Tap(button.gameObject);
        Assert.Contains("[Application] OpenURL market://games", Host.Output);
    }

    [Fact]
    public void Helpers_format_time_and_stay_within_range()
    {
        // 65 seconds is 1 minute 5 seconds, shown as two-digit minutes and seconds; 720 gives 12
        // minutes.
        Assert.Equal("01 : 05", 65f.ToTimeFormat());
        Assert.Equal("12 : 00", 720f.ToTimeFormat());
        for (int i = 0; i < 200; i++)
        {
            Assert.InRange(RandomEx.Range(new MinMax<float>(.5f, .9f)), .5f, .9f);
            // The int range never returns its max of 4, while the float range may return either
            // end. 200 draws make an out-of-range result likely to show up.
            Assert.InRange(RandomEx.Range(new MinMax<int>(2, 4)), 2, 3);
        }
    }
}
