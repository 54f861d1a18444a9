/*
 * Base for input sources. Subclasses claim axis names in Awake, and in Start the device registers
 * with the shared MInputManager, which reads those names through axies. After that the subclass
 * pushes values and events to the manager through SetAxisValue and SetAxisEventOn.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class MInputDeviceBase : MonoBehaviour
{
    protected static MInputManager inputManager;

    List<string> axies_;
    public List<string> axies
    {
        get
        {
            // Returns a copy, so callers cannot add names to or remove names from the claimed
            // list.
            return axies_.GetRange(0,axies_.Count);
        }
    }

    /// <summary>
    /// Subclasses must call base.Awake before ClaimAxis, because the list is created here.
    /// </summary>
    protected virtual void Awake()
    {
        axies_ = new List<string>();
    }

    protected virtual void Start()
    {
        if (!inputManager)
        {
            inputManager = DockStation.Dock.GetModule<MInputManager>();

            if (!inputManager)
            {
                Debug.LogErrorFormat("{0}: The module {1} don't exist!",GetType().Name,typeof(MInputManager).Name);
                return;
            }
        }
        
        inputManager.RegisterInputDevice(this);
    }

    protected void ClaimAxis(string axisName)
    {
        // A name claimed twice is kept once and only logged, so the manager links the device to
        // that axis a single time.
        if (axies_.Contains(axisName))
        {
            Debug.LogWarningFormat("{0}: The axis with name {1} alredy exist!", GetType().Name, axisName);
            return;
        }

        axies_.Add(axisName);
    }

    protected void SetAxisValue(string axisName, float value)
    {
        // Goes straight to the manager, so the axis must already exist there.
        inputManager.SetAxis(axisName,value);
    }

    protected void SetAxisEventOn(string axisName,string eventName)
    {
        inputManager.SetAxisEventOn(axisName,eventName);
    }

    public virtual void SetDeviceValue(string axisName, float value)
    {
    }
}
