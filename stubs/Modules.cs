// Stand-in for the Unity engine's modules (not Unity): time, input, log, application, audio, physics, camera.
// Sound, pictures and physics are not simulated: a sound prints a line, a rigidbody keeps what it was given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public enum KeyCode { None, Escape, Space, LeftShift, LeftControl, A, D, S, W, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9 }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get { return Host.Step; } }
        public static float unscaledDeltaTime { get { return Host.Step; } }
        public static int frameCount { get; internal set; }
    }

    /// <summary> What the host sets: keys and mouse button 0 this frame, pointer, accelerometer, orientation. </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported down, whereas Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

        internal static void EndFrame()
        {
            down.Clear();
            mouseDown = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null) { Host.Print("[Log] " + message); }
        public static void LogWarning(object message, Object context = null) { Host.Print("[Warning] " + message); }
        public static void LogError(object message, Object context = null) { Host.Print("[Error] " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Application
    {
        internal static bool quit;

        public static void Quit()
        {
            Host.Print("[Application] Quit");
            quit = true;
        }

        /// <summary>
        /// This prints the address instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Host.Print("[Application] OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this run, whereas Unity's PlayerPrefs keeps them on the
        /// device between runs.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Resources
    {
        /// <summary> Every live T, of the scene and of the prefabs. </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            // Only components on GameObjects are found here, whereas Unity's version also returns
            // assets such as clips and textures.
            return Loop.objects.SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    /// <summary> A named blank placeholder. </summary>
    public class AudioClip : Object { }

    public class AudioSource : MonoBehaviour
    {
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip)
        {
            Host.Print(string.Format("[Audio] {0}: {1}, pitch {2:F2}", name, clip ? clip.name : "no clip", pitch));
        }
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;
        public Vector3 force, torque;

        public void AddForce(Vector3 force, ForceMode mode) { this.force += force; }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { this.torque += torque; }
    }

    public class Collider : Component { }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Animator : MonoBehaviour
    {
        public void SetTrigger(string name) { Host.Print("[Animator] " + this.name + ": " + name); }
    }

    public class Camera : MonoBehaviour
    {
        public static Camera main
        {
            get { return Loop.objects.Where(g => g.inScene && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c); }
        }

        /// <summary> A plain mapping: a 90° view along the camera's forward axis, z metres away. </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float half = Screen.height / 2f;
            // The camera's own field of view and the screen's aspect are not used here, whereas
            // Unity's projection uses both.
            var local = new Vector3((position.x - Screen.width / 2f) / half * position.z, (position.y - half) / half * position.z, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    public static class RectTransformUtility
    {
        /// <summary> Without a camera (an overlay canvas) the world point is the screen point. </summary>
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
    }

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary> One stand-in device; a fixed 640x480 frame once played (16x16 before, as in Unity). </summary>
    public class WebCamTexture : Texture
    {
        bool played;

        public WebCamTexture() : this(devices[0].name) { }
        public WebCamTexture(string deviceName) { name = deviceName; }

        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Stand-in Camera" } }; } }
        public bool isPlaying { get; private set; }
        public override int width { get { return played ? 640 : 16; } }
        public override int height { get { return played ? 480 : 16; } }

        public void Play() { Set(played = true, "Play"); }
        public void Pause() { Set(false, "Pause"); }
        public void Stop() { Set(false, "Stop"); }

        void Set(bool playing, string what)
        {
            isPlaying = playing;
            Host.Print("[WebCam] " + name + ": " + what);
        }
    }
}
