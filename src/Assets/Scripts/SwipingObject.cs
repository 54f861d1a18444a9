/*
 * Moves a UI element through three timed phases and then destroys it. It eases from pointFrom to
 * pointShow0, drifts linearly to pointShow1, then eases out to pointAway. Update accumulates
 * elapsed time and picks the phase by comparing that time against the running sums of the phase
 * durations.
 */
using UnityEngine;

public class SwipingObject : MonoBehaviour
{
    public float speedFast;

    public float speedSlow;

    public float timeCome;

    public float timeShow;

    public float timeOut;

    public Transform pointFrom;

    public Transform pointShow0;

    public Transform pointShow1;

    public Transform pointAway;

    public AnimationCurve speedDecrease;

    public AnimationCurve speedIncrease;

    private float time;

    private RectTransform rect;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Disabling the object also destroys it, so it cannot be paused and reused.
    /// </summary>
    private void OnDisable()
    {
        Destroy(gameObject);
    }

    private void Update()
    {
        time += Time.deltaTime;
        if (time <= timeCome)
        {
            rect.localPosition = Vector2.Lerp(pointFrom.localPosition, pointShow0.localPosition, speedDecrease.Evaluate(Mathf.Clamp01(time / timeCome)));
        }
        else if (time <= timeCome + timeShow)
        {
            rect.localPosition = Vector2.Lerp(pointShow0.localPosition, pointShow1.localPosition, (time - timeCome) / timeShow);
        }
        else if (time <= timeCome + timeShow + timeOut)
        {
            rect.localPosition = Vector2.Lerp(pointShow1.localPosition, pointAway.localPosition, speedIncrease.Evaluate(Mathf.Clamp01((time - timeCome - timeShow) / timeOut)));
        }
        // This check is kept apart from the phase branches. For example, with timeCome 0.5,
        // timeShow 1 and timeOut 0.5, destruction happens on the first frame after time passes 2.
        if (time > timeCome + timeShow + timeOut)
        {
            Destroy(gameObject);
        }
    }
}
