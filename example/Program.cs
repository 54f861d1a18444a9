// The example does the host's part that the Unity engine does for the game: it builds the game's scene in code,
// wired as the scene file would be (a release build), runs the pre-build step once and plays the scene from
// typed input, one player action a line. Usage: dotnet run --project example [-- demo] < actions.txt
using System;
using System.Globalization;
using System.Linq;
using DockStation;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // The word demo anywhere among the arguments picks MGameDemo as the game core. Without it,
        // the scene runs MGame_Stage.
        var scene = new GameScene(args.Contains("demo"));
        // This runs after the scene is built, because OnPreprocessBuild applies build parameters
        // only to Module components that already sit in a named scene.
        PreBuildConfig.OnPreprocessBuild();
        // One frame runs before any input, so the first printed screen shows the scene as it
        // stands after that frame.
        Host.Frame();
        Console.WriteLine(scene.Screen());

        string line;
        // Reading stops at the end of input or once Host.Quit turns true, and any remaining lines
        // are left unread.
        while (!Host.Quit && (line = Console.ReadLine()) != null)
        {
            // Blank lines and lines that start with # are skipped without echo, so an action file
            // can hold comments.
            if (string.IsNullOrWhiteSpace(line) || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            scene.Play(line);
            Console.WriteLine(scene.Screen());
        }

        // The exit code is 1 when Host.Errors is set and 0 otherwise, so a calling script can tell
        // a failed run.
        return Host.Errors ? 1 : 0;
    }
}

/// <summary> The game's scene as its scene file would hold it, and the player's actions on it. </summary>
public class GameScene
{
    public readonly MShellScreensWithMenu shell;
    public readonly MonoBehaviour core;
    public readonly GameObject[] screens;
    public readonly GameObject swiper, cameraView;
    /// <summary>
    /// Both gates are kept so that the goal action can send the trigger to each, but the
    /// MGame_Stage core is wired only to gateOut.
    /// </summary>
    public readonly Gate gateIn, gateOut;

    public GameScene(bool demo)
    {
        Host.Create("Dock").AddComponent<Dock>();
        GameObject modules = Host.Create("Modules");
        GameObject camera = Host.Create("Main Camera", tag: "MainCamera");
        camera.AddComponent<Camera>();
        GameObject canvas = Host.Create("Canvas", ui: true);

        // the device camera's picture, behind the screens
        cameraView = Host.Create("Camera View", canvas, true);
        cameraView.AddComponent<CanvasScaler>();
        Host.Create("Camera Image", cameraView, true).AddComponent<RawImage>();
        // MDeviceCameraView gets the Camera Info text as txtInfoOut. The Camera Image with its
        // RawImage sits beside it under Camera View.
        Host.Add<MDeviceCameraView>(cameraView, "txtInfoOut", Host.Create("Camera Info", cameraView, true).AddComponent<Text>());

        // the swiper's panel covers the screen
        swiper = Host.Create("Swiper", canvas, true);
        Host.Create("Input Manager", modules).AddComponent<MInputManager>();
        swiper.AddComponent<MInputDevice_Swiper>();

        // Screen 0 holds the Start, Exit and More Games buttons, Screen 1 the Loading text, and
        // Screen 2 the Score text and Restart button. These match screenStart, screenLoading and
        // screenGame as given to the shell below.
        screens = new GameObject[3];
        for (int i = 0; i < screens.Length; i++) screens[i] = Host.Create("Screen " + i, canvas, true, "MScreensSwitcher");
        Host.Create("Screens Switcher", modules).AddComponent<MScreensSwitcher>();
        Host.Create("Loading", screens[1], true).AddComponent<Text>().text = "Loading...";
        Text score = Host.Create("Score", screens[2], true).AddComponent<Text>();

        Host.Create("Ads", modules).AddComponent<MAdController>();
        Host.Add<MMoreGames>(Host.Create("More Games Module", modules), "btnMoreGames", UIButton("More Games", screens[0]));

        // the AR world: the thrower at the camera, the gate, the goalkeeper that the game re-creates
        GameObject ball = Host.Prefab("Ball");
        // The ball carries a Rigidbody, an AudioSource and a child Ball Collider. The goal and
        // save actions use the newest Rigidbody and its child Collider.
        ball.tag = "ball";
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<AudioSource>();
        Host.Create("Ball Collider", ball).AddComponent<Collider>();
        // Host.Add is given pairs of a field name and its value, here anim and projectilePrefab.
        ThrowSystem thrower = Host.Add<ThrowSystem>(camera, "anim", camera.AddComponent<Animator>(), "projectilePrefab", ball);

        GameObject gate = Host.Create("Gate");
        gate.transform.position = new Vector3(0, 0, 10);
        // One clip array is shared by both gates.
        AudioClip[] goalClips = { Clip("goal cheer"), Clip("goal whistle") };
        // The two gates differ only in my_index: 0 for Gate In and 1 for Gate Out.
        gateIn = Host.Add<Gate>(Host.Create("Gate In", gate), "my_index", 0, "aC", goalClips);
        gateOut = Host.Add<Gate>(Host.Create("Gate Out", gate), "my_index", 1, "aC", goalClips);

        GameObject keeper = Host.Prefab("Goalkeeper");
        keeper.AddComponent<Vratar>();
        Host.Add<SoundOnCollision>(keeper, "aC", new[] { Clip("kick"), Clip("bump") });
        keeper.AddComponent<Collider>();
        Transform spawn = Host.Create("Spawn Point").transform;
        // The spawn point is at z 9, one unit in front of the gate at z 10.
        spawn.position = new Vector3(0, 0, 9);
        // A copy of the keeper stands at the spawn point from the start and is passed as model.
        // The keeper itself is passed as modelPrefab, with doReInstatinateModel set.
        GameObject model = UnityEngine.Object.Instantiate(keeper, spawn.position, Quaternion.identity);

        GameObject coreObject = Host.Create("Game", modules);
        // In demo mode the MGameDemo core gets no fields. Otherwise MGame_Stage is wired to the
        // keeper, its copy, the spawn point, the Score text, the thrower and gateOut.
        if (demo)
            core = coreObject.AddComponent<MGameDemo>();
        else
            core = Host.Add<MGame_Stage>(coreObject, "modelPrefab", keeper, "model", model, "spawnPoint", spawn,
                "doReInstatinateModel", true, "txt_scores", score, "throwSystem", thrower, "gate", gateOut);

        // The shell is given the three screens and the chosen core component, with isFastLoading
        // and isAutoStartClick both false.
        shell = Host.Add<MShellScreensWithMenu>(Host.Create("Shell", modules),
            "btnStart", UIButton("Start", screens[0]), "btnExit", UIButton("Exit", screens[0]),
            "screenStart", screens[0], "screenLoading", screens[1], "screenGame", screens[2],
            "coreComponent", core, "isFastLoading", false, "isAutoStartClick", false);
        // Restart is hooked straight to BtnRestart_Click here, while Start and Exit are passed to
        // the shell as fields.
        UIButton("Restart", screens[2]).onClick.AddListener(shell.BtnRestart_Click);

        GameObject read = Host.Create("Read Policy", canvas, true);
        read.AddComponent<Button>();
        GameObject body = Host.Create("Policy", read, true);
        body.AddComponent<Text>().text = "Please read and accept the privacy policy.";
        // Read Policy is itself a button, with the Policy body as its child; the Accept and
        // Decline buttons sit inside that body.
        Host.Add<PrivacyPolicy>(read, "body", body, "btnAccept", UIButton("Accept", body), "btnDecline", UIButton("Decline", body));

        // last, as it looks for every button of the scene
        Host.Add<MSoundManager>(Host.Create("Sound Manager"), "s_Button_Down", Clip("button down"), "s_Button_Up", Clip("button up"));
    }

    /// <summary>
    /// The name given here is the one the tap action looks up.
    /// </summary>
    static Button UIButton(string name, GameObject parent)
    {
        return Host.Create(name, parent, true).AddComponent<Button>();
    }

    static AudioClip Clip(string name)
    {
        // Each clip is blank but named, so log lines show which sound played.
        return new AudioClip { name = name };
    }

    /// <summary> One player action; runs the frames that it takes. </summary>
    public void Play(string line)
    {
        // Words are split on spaces with empty ones dropped. w[0] exists because Main skips blank
        // lines.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "tap":
                // The remaining words, joined with single spaces, form the name, so "tap More
                // Games" finds the More Games button. When nothing matches, a message is printed
                // and the frame still runs.
                string name = string.Join(" ", w.Skip(1));
                GameObject target = Host.Find(name);
                if (target) Host.Tap(target);
                else Console.WriteLine("nothing named \"" + name + "\" on the screen");
                Host.Frame();
                break;
            case "touch":
                // A touch starts and ends at the same point, so Finger makes no drag steps.
                Finger(Point(w, 1), Point(w, 1));
                break;
            case "swipe":
                // A swipe reads X0 Y0 from words 1 and 2 and X1 Y1 from words 3 and 4.
                Finger(Point(w, 1), Point(w, 3));
                break;
            case "key":
                // The key name is matched to KeyCode ignoring case, so "key escape" works. The key
                // is held for one frame and released for the next.
                KeyCode key = Enum.Parse<KeyCode>(w[1], true);
                Host.Key(key, true);
                Host.Frame();
                Host.Key(key, false);
                Host.Frame();
                break;
            case "goal":
            case "save":
                // Both actions work on the newest Rigidbody that Host.Newest returns. With none,
                // only the message and a frame follow.
                Rigidbody ball = Host.Newest<Rigidbody>();
                if (!ball) Console.WriteLine("no ball in the air");
                else if (w[0] == "save") Host.Collide(Host.Newest<Vratar>().gameObject, ball.gameObject);
                else
                {
                    // A goal sends OnTriggerEnter with the ball's child collider to Gate In first
                    // and then to Gate Out. A save instead collides the newest goalkeeper with the
                    // ball.
                    Collider collider = ball.GetComponentInChildren<Collider>();
                    gateIn.gameObject.SendMessage("OnTriggerEnter", collider);
                    gateOut.gameObject.SendMessage("OnTriggerEnter", collider);
                }
                Host.Frame();
                break;
            case "turn":
                // The orientation is set before the camera view is told its rect changed, so a
                // handler there sees the new value.
                Input.deviceOrientation = Enum.Parse<DeviceOrientation>(w[1], true);
                cameraView.SendMessage("OnRectTransformDimensionsChange");
                Host.Frame();
                break;
            case "wait":
                // Seconds are read with the invariant culture, so "wait 1.5" works under any
                // locale.
                Host.Wait(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            default:
                // An unknown action only prints this list and runs no frame.
                Console.WriteLine("actions: tap NAME, touch X Y, swipe X0 Y0 X1 Y1, key NAME, goal, save, turn ORIENTATION, wait SECONDS");
                break;
        }
    }

    static Vector2 Point(string[] w, int i)
    {
        // Reads the numbers at positions i and i+1. For example, with "swipe 100 200 300 400",
        // Point(w, 3) gives (300, 400).
        return new Vector2(float.Parse(w[i], CultureInfo.InvariantCulture), float.Parse(w[i + 1], CultureInfo.InvariantCulture));
    }

    /// <summary> A finger on the swiper's panel, dragged from one point to the other; mouse button 0 goes down at its start. </summary>
    void Finger(Vector2 from, Vector2 to)
    {
        // Mouse button 0 and PointerDown come first, then a frame. The drag moves in tenths: from
        // (0, 0) to (100, 0) it stops at 10, 20 and so on up to 100, one frame each. PointerUp is
        // followed by 0.2 seconds of waiting.
        Host.Mouse(from, true);
        Host.Pointer(swiper, EventTriggerType.PointerDown, from);
        Host.Frame();
        // Vector2's == compares within a tiny distance, so equal points skip the loop entirely.
        for (int i = 1; i <= 10 && from != to; i++)
        {
            Vector2 at = Vector2.Lerp(from, to, i / 10f);
            Host.Mouse(at, false);
            Host.Pointer(swiper, EventTriggerType.Drag, at);
            Host.Frame();
        }
        Host.Pointer(swiper, EventTriggerType.PointerUp, to);
        Host.Wait(0.2f);
    }

    /// <summary> What the screen shows: the active screen and the texts on it. </summary>
    public string Screen()
    {
        // Only Text that is active in the hierarchy, belongs to a named scene and is not empty is
        // listed, which leaves out objects outside the scene. Line breaks become " / ".
        var texts = Resources.FindObjectsOfTypeAll<Text>()
            .Where(t => t.gameObject.activeInHierarchy && t.gameObject.scene.name != string.Empty && t.text != string.Empty)
            .Select(t => " | " + t.name + ": " + t.text.Replace("\n", " / "));
        // Screens are listed by their own active flag, giving for example "[Screen] Screen 1 |
        // Loading: Loading...".
        return "[Screen] " + string.Join(", ", screens.Where(s => s.activeSelf).Select(s => s.name)) + string.Concat(texts);
    }
}
