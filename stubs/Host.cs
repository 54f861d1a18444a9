// The host's part (not Unity, not the game): what the example and the tests need to drive a scene built with
// the stand-in as the engine and a scene file would: frames, a scene file's values, taps, drags, keys, contacts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using admob;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary> Seconds a frame. </summary>
        public const float Step = 0.02f;

        /// <summary> Every line printed since the app started. </summary>
        public static readonly List<string> Output = new List<string>();

        public static bool Quit { get { return Application.quit; } }

        /// <summary> An exception was logged. </summary>
        public static bool Errors { get { return Loop.errors; } }

        public static void Print(string line)
        {
            Output.Add(line);
            Console.WriteLine(line);
        }

        /// <summary> A fresh start of the app on a fresh device: an empty scene, time 0, no input, no prefs. </summary>
        public static void Reset()
        {
            foreach (GameObject g in Loop.objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            Loop.objects.Clear();
            Loop.coroutines.Clear();
            Loop.pending.Clear();
            Loop.later.Clear();
            Loop.errors = Application.quit = Advertisement.isInitialized = false;
            Time.time = Time.frameCount = 0;
            Input.held.Clear();
            Input.EndFrame();
            Input.mousePosition = Input.acceleration = Vector3.zero;
            Input.deviceOrientation = DeviceOrientation.Unknown;
            PlayerPrefs.ints.Clear();
            Admob.instance = null;
            Output.Clear();
        }

        public static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) Loop.Frame();
        }

        public static void Wait(float seconds) { Frame((int)Math.Ceiling(seconds / Step - 1e-3)); }

        /// <summary> An object of the project's assets: out of the scene, never awoken. </summary>
        public static GameObject Prefab(string name) { return new GameObject(name, false); }

        /// <summary> A scene object under parent; a UI one has a RectTransform. </summary>
        public static GameObject Create(string name, GameObject parent = null, bool ui = false, string tag = "Untagged")
        {
            var go = new GameObject(name, parent == null || parent.inScene) { tag = tag };
            if (ui) go.AddComponent<RectTransform>();
            if (parent != null) go.transform.SetParent(parent.transform);
            return go;
        }

        /// <summary> A script with the values its scene file gives it (field name, value, ...), set before its Awake. </summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            return (T)go.AddComponent(typeof(T), c =>
            {
                for (int i = 0; i < fields.Length; i += 2) Set(c, (string)fields[i], fields[i + 1]);
            });
        }

        public static void Set(object target, string field, object value) { Field(target, field).SetValue(target, value); }

        /// <summary> A field of the script or of its base classes, private ones too, as a scene file names them. </summary>
        public static FieldInfo Field(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Loop.Fields);
                if (f != null) return f;
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary> The newest active scene object of that name. </summary>
        public static GameObject Find(string name)
        {
            return Loop.objects.LastOrDefault(g => g.inScene && g.activeInHierarchy && g.name == name);
        }

        /// <summary> The newest scene object that has a T. </summary>
        public static T Newest<T>() where T : Component
        {
            return Loop.objects.Where(g => g.inScene).Select(g => g.GetComponent<T>()).LastOrDefault(c => c);
        }

        public static void Pointer(GameObject go, EventTriggerType type, Vector2 position)
        {
            var data = new PointerEventData { position = position };
            foreach (EventTrigger t in go.components.OfType<EventTrigger>().ToArray()) Run(() => t.Deliver(type, data));
        }

        /// <summary> A tap on a button: pressed, released and clicked. </summary>
        public static void Tap(GameObject go)
        {
            Vector2 at = go.transform.position;
            Pointer(go, EventTriggerType.PointerDown, at);
            Pointer(go, EventTriggerType.PointerUp, at);
            Button button = go.GetComponent<Button>();
            if (button) Run(button.onClick.Invoke);
        }

        /// <summary> A key goes down (for this frame, and held) or is released. </summary>
        public static void Key(KeyCode key, bool down)
        {
            if (down && Input.held.Add(key)) Input.down.Add(key);
            if (!down) Input.held.Remove(key);
        }

        /// <summary> The pointer moves to position; mouse button 0 goes down in the next frame when down. </summary>
        public static void Mouse(Vector2 position, bool down)
        {
            Input.mousePosition = position;
            Input.mouseDown |= down;
        }

        /// <summary> The physics' part: other hits target. </summary>
        public static void Collide(GameObject target, GameObject other)
        {
            target.SendMessage("OnCollisionEnter", new Collision { gameObject = other });
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Loop.Fail(e); }
        }
    }
}
