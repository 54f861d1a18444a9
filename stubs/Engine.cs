// Stand-in for the Unity engine (not Unity): the object model and the player loop that src/ runs on.
// Only the members that src/ calls, written from those callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string name_;

        public virtual string name { get { return name_; } set { name_ = value; } }

        // a destroyed object is == null and false, as in Unity
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return a ? ReferenceEquals(a, b) : !b; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object Clone() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (obj) Loop.pending.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>
        /// The body is empty: nothing is kept, unlike Unity, where the object survives the loading
        /// of another scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>
        /// The original is cast to GameObject, so passing a component throws here; Unity clones
        /// that component's whole GameObject and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Loop.Copy((GameObject)(Object)original, null, map);
            copy.name += "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            foreach (Object clone in map.Values)
                for (Type t = clone.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Loop.Fields))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(clone) is Object v && map.ContainsKey(v))
                            f.SetValue(clone, map[v]);
            foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>().ToArray())
                if (b.gameObject.activeInHierarchy) Loop.Awake(b);
            return (T)(Object)copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Loop.objects.Add(this);
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// Every scene object reports a scene named "Main" and every other object an empty name;
        /// Unity gives the name of the scene the object is actually in.
        /// </summary>
        public SceneManagement.Scene scene { get { return new SceneManagement.Scene(inScene ? "Main" : string.Empty); } }

        public bool activeSelf { get { return active; } }

        internal void SetActiveSilently(bool value) { active = value; }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal IEnumerable<GameObject> ActiveTree()
        {
            return new[] { this }.Concat(transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.gameObject.ActiveTree()));
        }

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            GameObject[] tree = ActiveTree().ToArray();
            active = value;
            if (was && !value)
                foreach (MonoBehaviour b in tree.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
                    if (b.awoken) Loop.Send(b, "OnDisable");
            if (!was && activeInHierarchy && inScene)
                foreach (MonoBehaviour b in ActiveTree().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray())
                    if (!b.awoken) Loop.Awake(b);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T), null);
        }

        /// <summary> The scene file's values go in through deserialize, before Awake. </summary>
        internal Component AddComponent(Type type, Action<Component> deserialize)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.types)
                    if (GetComponent(t) == null) AddComponent(t, null);

            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                Transform old = transform;
                transform = new RectTransform { gameObject = this, localPosition = old.localPosition, localRotation = old.localRotation };
                transform.SetParent(old.parent);
                foreach (Transform child in old.children.ToArray()) child.SetParent(transform);
                old.SetParent(null);
                components[0] = transform;
                return transform;
            }

            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Loop.Serialize(c);
            if (deserialize != null) deserialize(c);
            if (c is MonoBehaviour b && inScene && activeInHierarchy) Loop.Awake(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && c) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c);
        }

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject g in ActiveTree())
                if (g.GetComponent<T>() is T t && t != null) return t;
            return default(T);
        }

        /// <summary> Calls the method on every script of the object, as the engine's messages do. </summary>
        public void SendMessage(string methodName, object value = null)
        {
            // A missing method is skipped in silence here; Unity's SendMessage by default logs an
            // error when no script has it, and it does not send to inactive objects, while this
            // stub sends to them.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
                Loop.Send(b, methodName, value == null ? new object[0] : new[] { value });
        }

        /// <summary>
        /// A tag that no object carries gives an empty array in this stub; Unity throws when the
        /// tag is not defined in the project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Loop.objects.Where(g => g && g.inScene && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parent_;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get { return parent_; } set { SetParent(value); } }

        public void SetParent(Transform value)
        {
            if (parent_ != null) parent_.children.Remove(this);
            parent_ = value;
            if (value != null) value.children.Add(this);
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.position + parent_.rotation * localPosition; }
            set { localPosition = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * (value - parent_.position); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        /// <summary> Moves in the object's own space. </summary>
        public void Translate(Vector3 translation) { position += rotation * translation; }

        /// <summary> Turns in the object's own space. </summary>
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Loop.Start(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return Loop.Start(this, (IEnumerator)Loop.Method(GetType(), methodName, 0).Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Loop.coroutines.Where(c => c.owner == this && c.method == methodName)) c.done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal float resumeAt;
        internal int frame;
        internal bool endOfFrame, done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    namespace SceneManagement
    {
        public struct Scene
        {
            public string name;
            public Scene(string name) { this.name = name; }
        }
    }

    /// <summary> The player loop: the scene's objects, their messages, coroutines and destroys. </summary>
    internal static class Loop
    {
        internal const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<Object, float>> pending = new List<KeyValuePair<Object, float>>();
        /// <summary> What a plug-in hands back to the main thread, run at the next frame's start. </summary>
        internal static readonly List<Action> later = new List<Action>();
        internal static bool errors;

        internal static MethodInfo Method(Type type, string name, int args)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(Fields).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) return m;
            }
            return null;
        }

        internal static void Fail(Exception e)
        {
            errors = true;
            string at = (e.StackTrace ?? string.Empty).Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
        }

        /// <summary> A message to a script: an exception is logged and the frame goes on. </summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), message, args.Length);
            if (m == null) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Fail(e.InnerException); }
        }

        internal static void Awake(MonoBehaviour b)
        {
            b.awoken = true;
            Send(b, "Awake");
        }

        /// <summary> As Unity's serializer does: null serialized strings, arrays and lists become empty. </summary>
        internal static void Serialize(Component c)
        {
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
                    if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
                    else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                    else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                        f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
        }

        internal static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            if (source.transform is RectTransform) copy.AddComponent(typeof(RectTransform), null);
            copy.SetActiveSilently(source.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Skip(1))
            {
                var clone = (Component)c.Clone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour b) b.awoken = b.started = false;
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            bool more = false;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Fail(e); }
            object y = more ? c.routine.Current : null;
            c.done |= !more;
            c.frame = Time.frameCount;
            c.endOfFrame = y is WaitForEndOfFrame;
            c.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }

        static void Step(bool endPass)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (c.done || c.endOfFrame != endPass || (!endPass && (c.frame == Time.frameCount || Time.time < c.resumeAt - 1e-4f)))
                    continue;
                Resume(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return objects.ToArray().SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>();
        }

        static bool Live(MonoBehaviour b)
        {
            return b && b.awoken && b.gameObject.inScene && b.gameObject.activeInHierarchy;
        }

        /// <summary> One frame: Start, Update, coroutines, then the destroys that are due. </summary>
        internal static void Frame()
        {
            Time.frameCount++;
            Time.time += Host.Step;
            foreach (Action action in later.ToArray())
            {
                later.Remove(action);
                try { action(); }
                catch (Exception e) { Fail(e); }
            }
            foreach (MonoBehaviour b in Running())
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in Running())
                if (b.started && Live(b)) Send(b, "Update");
            Step(false);
            Step(true);
            foreach (KeyValuePair<Object, float> p in pending.ToArray())
                if (p.Value <= Time.time + 1e-4f)
                {
                    pending.Remove(p);
                    Kill(p.Key);
                }
            Input.EndFrame();
        }

        internal static void Kill(Object o)
        {
            if (!o) return;
            var g = o as GameObject;
            Component[] parts = g != null ? g.components.ToArray() : new[] { (Component)o };
            bool active = (g ?? ((Component)o).gameObject).activeInHierarchy;
            foreach (MonoBehaviour b in parts.OfType<MonoBehaviour>())
            {
                if (b.awoken && active) Send(b, "OnDisable");
                if (b.awoken) Send(b, "OnDestroy");
            }
            foreach (Component c in parts)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            if (g == null) return;
            foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
            g.destroyed = true;
            g.transform.SetParent(null);
            objects.Remove(g);
        }
    }
}
