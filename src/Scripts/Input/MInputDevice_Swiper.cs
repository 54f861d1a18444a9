/*
 * Turns pointer drags on a UI element into axis values. On its first Update it adds an
 * EventTrigger whose down, drag and up callbacks record positions and a pressed flag. Each frame
 * swiperControlling turns those positions into an accumulated value and a per-frame deltaValue.
 * While a swipe is active, SetAxises sends them to the manager, scaled. Begin and end events go to
 * every claimed axis, and pointer moves inside the dead-zone radius around the element's centre
 * are not counted.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup), typeof(RectTransform))]
public class MInputDevice_Swiper : MInputDeviceBase
{
    private GameObject swiperGameObject;

    [Header("X Axis Name:")]
    public string axisX = "horizontal";
    [Header("Y Axis Name:")]
    public string axisY = "vertical";
    /// <summary>
    /// The delta names default to the same names as axisX and axisY, so ClaimAxis warns about them.
    /// If both useValues and useDeltaValues are on, the delta is written second and is what the
    /// axis ends up holding.
    /// </summary>
    [Header("Delta X Axis Name:")]
    public string axisDX = "horizontal";
    [Header("Delta Y Axis Name:")]
    public string axisDY = "vertical";

    [Header("Parameters:")]
    public Vector2 scaleFactor = new Vector2(0.25f, 0.25f);
    public bool useValues = true;
    public bool useDeltaValues = false;
    public float swiperCenterDeadZoneRadius = 5;
    public float swiperMaximumAbsValue = 100;
    /// <summary>
    /// Passed to Vector2.SmoothDamp as its smoothing time, so larger values make the post-release
    /// coasting last longer.
    /// </summary>
    public float swiperResetPosSpeed = 0.2f;
    public bool isSmoothResetPosition = false;

    [Header("Outputs:")]
    public float input;

    [SerializeField] private Vector2 deltaValue;
    [SerializeField] private Vector2 value;

    RectTransform swiperRect = null;
    CanvasGroup swiperCanvasGroup = null;
    private Vector2 swiperTempPosition = new Vector2();
    private Vector2 swiperNewPosition = new Vector2();

    private bool isActive = false;
    private bool swiperPressed = false;
    private bool swiperPressedOld = false;

    private Vector2 swiperCenter;
    private Vector2 swiperTouchPos;
    private Vector2 swiperStartPosition;

    private Vector2 resetVelocity = new Vector2();

    EventTrigger eventTrigger;
    const string EVENTNAME_ONBEGIN = "onBegin";
    const string EVENTNAME_ONEND = "onEnd";

    protected override void Awake()
    {
        base.Awake();

        ClaimAxis(axisX);
        ClaimAxis(axisY);
        ClaimAxis(axisDX);
        ClaimAxis(axisDY);
    }

    void Update()
    {
        // Setup is lazy, so the event triggers exist only from the first frame the component
        // updates.
        if (!swiperRect)
        {
            swiperInit();
        }

        swiperControlling();

        // isActive stays true after release until the end branch of swiperControlling clears it.
        // Values keep being sent while a smooth reset decays.
        if (isActive)
        {
            SetAxises();
        }
    }

    void SetAxises()
    {
        input = GetSwiperInput();

        if (useValues)
        {
            SetAxisValue(axisX, value.x * scaleFactor.x);
            SetAxisValue(axisY, value.y * scaleFactor.y);
        }

        if (useDeltaValues)
        {
            SetAxisValue(axisDX, deltaValue.x * scaleFactor.x);
            SetAxisValue(axisDY, deltaValue.y * scaleFactor.y);
        }
    }

    void swiperInit()
    {
        swiperGameObject = gameObject;
        swiperRect = swiperGameObject.GetComponent<RectTransform>();
        swiperCanvasGroup = swiperGameObject.GetComponent<CanvasGroup>();
        // This is a world position. The pointer-down handler replaces it with a screen point
        // before any drag is measured.
        swiperCenter = swiperRect.position;

        swiperEventsInit();
    }

    void swiperEventsInit()
    {
        eventTrigger = swiperGameObject.AddComponent<EventTrigger>();

        EventTrigger.TriggerEvent triggerDown = new EventTrigger.TriggerEvent();
        triggerDown.AddListener((data) =>
        {
            PointerEventData pData = (PointerEventData)data;
            data.Use();

            isActive = true;
            swiperPressed = true;

            // Converted to screen space so it can be compared with pData.position, which is in
            // screen pixels.
            swiperCenter = RectTransformUtility.WorldToScreenPoint(pData.pressEventCamera, swiperRect.position);

            // The start, previous and current positions all reset to the press point, so the first
            // frame's delta is zero.
            swiperTempPosition = swiperStartPosition = swiperTouchPos = pData.position;
        });

        eventTrigger.triggers.Add(new EventTrigger.Entry()
        {
            callback = triggerDown,
            eventID = EventTriggerType.PointerDown
        });

        EventTrigger.TriggerEvent triggerDrag = new EventTrigger.TriggerEvent();
        triggerDrag.AddListener((data) =>
        {
            PointerEventData pData = (PointerEventData)data;
            data.Use();

            swiperTouchPos = pData.position;
        });

        eventTrigger.triggers.Add(new EventTrigger.Entry()
        {
            callback = triggerDrag,
            eventID = EventTriggerType.Drag
        });

        // One callback serves both EndDrag and PointerUp, so either event ends the press.
        EventTrigger.TriggerEvent triggerUp = new EventTrigger.TriggerEvent();
        triggerUp.AddListener((data) =>
        {
            swiperPressed = false;
        });

        eventTrigger.triggers.Add(new EventTrigger.Entry()
        {
            callback = triggerUp,
            eventID = EventTriggerType.EndDrag
        });

        eventTrigger.triggers.Add(new EventTrigger.Entry()
        {
            callback = triggerUp,
            eventID = EventTriggerType.PointerUp
        });
    }

    public float GetSwiperInput()
    {
        // For example, a start of (0,0) and a current position of (30,40) with a maximum of 100
        // give 50 / 100 = 0.5. The result is not clamped, so a 200-pixel drag gives 2, and the
        // dead zone does not affect it.
        return Vector2.Distance(swiperNewPosition, swiperStartPosition) / swiperMaximumAbsValue;
    }

    public void swiperControlling()
    {
        // If the RectTransform or CanvasGroup is missing, the object is deactivated and nothing is
        // processed.
        if (!swiperCanvasGroup || !swiperRect)
        {
            if (swiperGameObject)
            {
                swiperGameObject.SetActive(false);
            }

            return;
        }

        if (!swiperGameObject.activeSelf)
        {
            swiperGameObject.SetActive(true);
        }

        if (swiperPressed)
        {
            swiperNewPosition = swiperTouchPos;

            // With a radius of 5, a touch 3 pixels from the centre adds nothing. Because
            // swiperTempPosition still advances, that motion is dropped rather than carried over
            // to a later frame.
            if (Vector2.Distance(swiperTouchPos, swiperCenter) > swiperCenterDeadZoneRadius)
            {

                deltaValue = (swiperNewPosition - swiperTempPosition);
                value += deltaValue;
            }

            swiperTempPosition = swiperNewPosition;

            // Fires onBegin once per press, on the first pressed frame.
            if (!swiperPressedOld)
            {
                SetAllAxisEventOn(EVENTNAME_ONBEGIN);
                swiperPressedOld = true;
            }
        }
        else
        {
            // With smooth reset on, deltaValue eases toward zero after release and keeps being
            // added to value, so the output coasts. Once its squared length is 0.1 or less, the
            // end branch runs on a later frame.
            if (isSmoothResetPosition && (deltaValue.sqrMagnitude > 0.1f))
            {
                deltaValue = Vector2.SmoothDamp(deltaValue, Vector2.zero, ref resetVelocity, swiperResetPosSpeed, float.PositiveInfinity, Time.deltaTime);
                value += deltaValue;
            }
            else if (isActive)
            {
                // The end branch fires onEnd, zeroes all state, sends the zeros once through
                // SetAxises and then stops sending by clearing isActive.
                SetAllAxisEventOn(EVENTNAME_ONEND);
                swiperPressedOld = false;
                resetVelocity = Vector2.zero;
                deltaValue = Vector2.zero;
                value = Vector2.zero;

                SetAxises();
                isActive = false;
            }
        }
    }

    void SetAllAxisEventOn(string eventName)
    {
        foreach (string axis in axies)
        {
            SetAxisEventOn(axis, eventName);
        }
    }

    void OnDisable()
    {
        // A press still in progress is closed with onEnd, since the up events will not reach a
        // disabled component.
        if (swiperPressed)
        {
            SetAllAxisEventOn(EVENTNAME_ONEND);
            swiperPressedOld = false;
            swiperPressed = false;

            isActive = false;
        }

        input = 0f;
    }
}
