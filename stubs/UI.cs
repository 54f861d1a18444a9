// Stand-in for Unity's events, UI and event system (not Unity): only what src/ calls; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c.Equals(call)); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    [RequireComponent(typeof(RectTransform))]
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    [RequireComponent(typeof(RectTransform))]
    public class RawImage : MonoBehaviour
    {
        Material material_;
        public Texture texture;

        /// <summary>
        /// Makes and keeps a new Material on first read; Unity's RawImage instead gives its default
        /// UI material when none has been assigned.
        /// </summary>
        public Material material { get { return material_ ?? (material_ = new Material()); } }

        public void SetNativeSize()
        {
            if (texture) ((RectTransform)transform).sizeDelta = new Vector2(texture.width, texture.height);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class CanvasGroup : MonoBehaviour { }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    [RequireComponent(typeof(RectTransform))]
    public class Toggle : MonoBehaviour
    {
        public class ToggleEvent : UnityEvent<bool> { }

        ToggleGroup group_;
        bool isOn_;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return group_; }
            set
            {
                if (group_) group_.toggles.Remove(this);
                group_ = value;
                if (value) value.toggles.Add(this);
            }
        }

        /// <summary> A change is sent to onValueChanged; one turned on turns the others of its group off. </summary>
        public bool isOn
        {
            get { return isOn_; }
            set
            {
                if (value == isOn_) return;
                isOn_ = value;
                if (value && group_)
                    foreach (Toggle other in group_.toggles.Where(t => t != this).ToArray()) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerDown, PointerUp, Drag, EndDrag }

    public class BaseEventData
    {
        /// <summary>
        /// Does nothing in this stub; in Unity, Use marks the event data as used, so its used
        /// property then reads true.
        /// </summary>
        public void Use() { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary> An event the host delivers runs the entries of its kind. </summary>
        internal void Deliver(EventTriggerType type, BaseEventData data)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == type) entry.callback.Invoke(data);
        }
    }
}
