/*
 * Base for components that receive axis values. On Start it fetches the shared MInputManager from
 * DockStation.Dock, but only if no earlier instance already stored it in the static field. It then
 * subscribes itself to every name in axies, and it unsubscribes in OnDestroy. Subclasses override
 * axies_ and SetAxisValue to choose their axes and react to values.
 */
using UnityEngine;

public class MControllerBase : MonoBehaviour
{
    protected static MInputManager mInputManager;
    protected virtual string[] axies_
    {
        get
        {
            return new string[] { };
        }
    }

    public string[] axies
    {
        get
        {
            return axies_;
        }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
        if (!mInputManager)
        {
            mInputManager = DockStation.Dock.GetModule<MInputManager>();

            if (!mInputManager)
            {
                // The lookup is retried by the next instance's Start, since the static field stays
                // null.
                Debug.LogErrorFormat("{0}: The module {1} don't exist!", GetType().Name, typeof(MInputManager).Name);
                return;
            }
        }

        mInputManager.SubscribeController(this);
    }

    public virtual void SetAxisValue(string axisName, float value)
    {
    }

    void OnDestroy()
    {
        if (mInputManager)
        {
            mInputManager.UnsubscribeController(this);
        }
    }
}
