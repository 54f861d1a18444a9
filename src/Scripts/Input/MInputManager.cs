/*
 * Central registry of named axes. Each axis holds its latest value, the devices that claimed it,
 * its value subscribers and its per-event subscriber lists. Devices push values through SetAxis,
 * which stores the value and calls every value subscriber at once; SetAxisEventOn calls that
 * event's callbacks. Requests that arrive before bInitialized is set are queued and replayed in
 * LaunchModule, and an axis is created by whichever registration names it first.
 */
using DockStation;
using System;
using System.Collections.Generic;
using UnityEngine;

// Clase que gestiona las distintas formas de control.
public class MInputManager : Module, IInputManager
{
    // Clase interna para gestionar los distintos ejes y sus configuraciones.
    [Serializable]
    private class Axis
    {
        public string name;
        public float value;
        public List<SubscriberOnAxis> subscribersOnAxisValues;
        public List<MInputDeviceBase> inputDevices;
        /// <summary>
        /// Keyed by event name. CheckAxisEvent creates each list the first time the event is
        /// raised, subscribed to or unsubscribed from.
        /// </summary>
        public Dictionary<string, List<SubscriberOnEvent>> dicSubscribersOnEvents;

        public Axis(string name)
        {
            Debug.LogFormat("Axis \"{0}\" created!", name);
            this.name = name;
            value = 0;
            
            subscribersOnAxisValues = new List<SubscriberOnAxis>();

            inputDevices = new List<MInputDeviceBase>();
            dicSubscribersOnEvents = new Dictionary<string, List<SubscriberOnEvent>>();
        }
    }

    // Clase interna para gestionar el envío de valores a los suscriptores.
    private class SubscriberOnAxis
    {
        public string axisName;
        public Action<string, float> callback;
        /// <summary>
        /// Unsubscription matches on this object only, so every callback registered with the same
        /// subscriber on an axis is removed together.
        /// </summary>
        public UnityEngine.Object subscriber;

        public SubscriberOnAxis(string axisName, Action<string, float> callback, UnityEngine.Object subscriber)
        {
            this.axisName = axisName;
            this.callback = callback;
            this.subscriber = subscriber;
        }
    }

    // Clase interna para gestionar el envío de eventos a los suscriptores.
    private class SubscriberOnEvent
    {
        public string axisName;
        public string eventName;
        public Action callback;
        public UnityEngine.Object subscriber;

        public SubscriberOnEvent(string axisName, string eventName, Action callback, UnityEngine.Object subscriber)
        {
            this.axisName = axisName;
            this.eventName = eventName;
            this.callback = callback;
            this.subscriber = subscriber;
        }
    }

    /// <summary>
    /// Created in Initialization, while the queues are created in Awake so they can accept requests
    /// before initialization.
    /// </summary>
    private Dictionary<string, Axis> axises;
    /// <summary>
    /// Names already warned about in GetAxis, so each missing name is logged once. Registering the
    /// axis later removes the name from this list.
    /// </summary>
    private List<string> lstMissingAxies;
    private Queue<MInputDeviceBase> qAskRegistrationDevice;
    private Queue<SubscriberOnAxis> qAskRegistrationOnAxis;
    private Queue<SubscriberOnEvent> qAskRegistrationOnEvent;

    protected override void Awake()
    {
        base.Awake();

        qAskRegistrationDevice = new Queue<MInputDeviceBase>();
        qAskRegistrationOnAxis = new Queue<SubscriberOnAxis>();
        qAskRegistrationOnEvent = new Queue<SubscriberOnEvent>();

        RegisterInterfaces(typeof(IInputManager));
    }

    protected override bool Initialization()
    { 
        bool returnValue;

        returnValue = base.Initialization();

        axises = new Dictionary<string, Axis>();
        lstMissingAxies = new List<string>();

        return returnValue;
    }

    public override void LaunchModule()
    {
        // Devices are replayed first, then value subscribers, then event subscribers. Within each
        // queue the order of arrival is kept.
        while (qAskRegistrationDevice.Count > 0)
        {
            DoDeviceRegistration(qAskRegistrationDevice.Dequeue());
        }

        while (qAskRegistrationOnAxis.Count > 0)
        {
            DoSubscriberOnAxisRegistration(qAskRegistrationOnAxis.Dequeue());
        }

        while (qAskRegistrationOnEvent.Count > 0)
        {
            DoSubscribeOnEvent(qAskRegistrationOnEvent.Dequeue());
        }
    }

    /* SECTION : Claims & Subscribe (Axies - Input Devices - Subscribers - Events) */

    // Procesa el registro del dispositivo de entrada en los distintos ejes que lo comprenden.
    public void RegisterInputDevice(MInputDeviceBase inputDevice)
    {
        if (!bInitialized)
        {
            qAskRegistrationDevice.Enqueue(inputDevice);
            return;
        }

        DoDeviceRegistration(inputDevice);
    }

    private void DoDeviceRegistration(MInputDeviceBase inputDevice)
    {
        foreach (string axisName in inputDevice.axies)
        {
            if (!axises.ContainsKey(axisName))
            {
                axises.Add(axisName, new Axis(axisName));
            }

            axises[axisName].inputDevices.Add(inputDevice);

            if (lstMissingAxies.Contains(axisName))
            {
                lstMissingAxies.Remove(axisName);
            }
        }
    }

    // Registra un suscriptor al axis indicado para recibir su valor actual.
    private void SubscribeOnAxis(string axisName, Action<string, float> callback, UnityEngine.Object subscriber)
    {
        SubscriberOnAxis subscriberOnAxis = new SubscriberOnAxis(axisName, callback, subscriber);

        if (!bInitialized)
        {
            qAskRegistrationOnAxis.Enqueue(subscriberOnAxis);
            return;
        }

        DoSubscriberOnAxisRegistration(subscriberOnAxis);
    }

    // Formalidad de SubscribeOnAxis.
    public void SubscribeController(MControllerBase controller)
    {
        // The controller's SetAxisValue becomes the callback and the controller itself becomes the
        // key for later removal. A controller listing a name twice is subscribed twice.
        foreach (string axisName in controller.axies)
        {
            SubscribeOnAxis(axisName, controller.SetAxisValue, controller);
        }
    }

    private void DoSubscriberOnAxisRegistration(SubscriberOnAxis subscriber)
    {
        string axisName = subscriber.axisName;
        if (!axises.ContainsKey(axisName))
        {
            axises.Add(axisName, new Axis(axisName));
        }

        axises[axisName].subscribersOnAxisValues.Add(subscriber);

        if (lstMissingAxies.Contains(axisName))
        {
            lstMissingAxies.Remove(axisName);
        }
    }

    // Formalidad de UnsubscribeFromAxis.
    public void UnsubscribeController(MControllerBase controller)
    {
        foreach (string axisName in controller.axies)
        {
            UnsubscribeFromAxis(axisName, controller);
        }
    }

    // Remueve los suscritores de el axis en referencia.
    public void UnsubscribeFromAxis(string axisName, UnityEngine.Object subscriber)
    {
        // The axis must already exist. An unknown name throws KeyNotFoundException from the
        // dictionary indexer.
        Axis axis = axises[axisName];
        for (int i = 0; i < axis.subscribersOnAxisValues.Count; i++)
        {
            if (axis.subscribersOnAxisValues[i].subscriber == subscriber)
            {
                // Decrementing i keeps the loop on the element that shifted into the removed slot,
                // so consecutive matches are all removed.
                axis.subscribersOnAxisValues.RemoveAt(i--);
            }
        }
    }

    /* END SECTION */

    /* SECTION : Axis Values & Events */

    // Setea el valor del eje en referencia y actualiza el estado de los suscriptores.
    public void SetAxis(string axisName, float value)
    {
        // Same precondition as UnsubscribeFromAxis. Subscribers are called synchronously in
        // subscription order, even when the value has not changed.
        axises[axisName].value = value;

        foreach (SubscriberOnAxis subscriber in axises[axisName].subscribersOnAxisValues)
        {
            subscriber.callback(axisName, value);
        }
    }

    // Obtiene el valor del eje en referencia y backlogea en caso de error (eje inexistente).
    public float GetAxis(string axisName)
    {
        // An unknown axis reads as 0, and the warning is shown only once per name.
        if (!axises.ContainsKey(axisName))
        {
            if (!lstMissingAxies.Contains(axisName))
            {
                Debug.LogWarningFormat("{0}: The Axis {1} don't exist!", GetType().Name, axisName);
                lstMissingAxies.Add(axisName);
            }

            return 0;
        }

        return axises[axisName].value;
    }

    private void CheckAxisEvent(string axisName, string eventName)
    {
        Axis axis = axises[axisName];

        // Creating an empty list here lets an event be raised before anyone subscribes. The axis
        // itself must already exist.
        if (!axis.dicSubscribersOnEvents.ContainsKey(eventName))
        {
            axis.dicSubscribersOnEvents.Add(eventName, new List<SubscriberOnEvent>());
            DebugMessage("Event \"{0}\" created for axis \"{1}\"!", eventName, axisName);
        }
    }

    // Realiza la llamada al evento en referencia.
    public void SetAxisEventOn(string axisName, string eventName)
    {
        CheckAxisEvent(axisName, eventName);

        // Callbacks run synchronously in subscription order.
        foreach (SubscriberOnEvent subscriber in axises[axisName].dicSubscribersOnEvents[eventName])
        {
            subscriber.callback();
        }
    }

    // Registra un suscriptor al evento indicado.
    public void SubscribeOnEvent(string axisName, string eventName, Action callback, UnityEngine.Object subscriber)
    {
        SubscriberOnEvent subscriberOnEvent = new SubscriberOnEvent(axisName, eventName, callback, subscriber);

        if (!bInitialized)
        {
            qAskRegistrationOnEvent.Enqueue(subscriberOnEvent);
            return;
        }

        DoSubscribeOnEvent(subscriberOnEvent);
    }

    private void DoSubscribeOnEvent(SubscriberOnEvent subscriber)
    {
        string axisName = subscriber.axisName;
        string eventName = subscriber.eventName;

        // Subscribing creates the axis if needed, whereas raising or removing an event on an
        // unknown axis throws.
        if (!axises.ContainsKey(axisName))
        {
            axises.Add(axisName, new Axis(axisName));
        }

        Axis axis = axises[axisName];

        CheckAxisEvent(axisName, eventName);

        axis.dicSubscribersOnEvents[eventName].Add(subscriber);
    }

    // Remueve los suscriptores del evento en referencia.
    private void UnsubscribeFromEvent(string axisName, string eventName, UnityEngine.Object subscriber)
    {
        // Also creates an empty event list as a side effect if none existed.
        CheckAxisEvent(axisName, eventName);
        Axis axis = axises[axisName];
        for (int i = 0; i < axis.dicSubscribersOnEvents[eventName].Count; i++)
        {
            if (axis.dicSubscribersOnEvents[eventName][i].subscriber == subscriber)
            {
                axis.dicSubscribersOnEvents[eventName].RemoveAt(i--);
            }
        }
    }

    /* END SECTION */

    /* Implementation of IInputManager. */

    float IInputManager.GetAxisValue(string axisName)
    {
        return GetAxis(axisName);
    }

    void IInputManager.SubscribeOnAxis(string axisName, Action<string, float> callback, UnityEngine.Object subscriber)
    {
        SubscribeOnAxis(axisName, callback, subscriber);
    }

    void IInputManager.UnsubscribeFromAxis(string axisName, UnityEngine.Object subscriber)
    {
        UnsubscribeFromAxis(axisName, subscriber);
    }

    void IInputManager.SubscribeOnEvent(string axisName, string eventName, Action callback, UnityEngine.Object subscriber)
    {
        SubscribeOnEvent(axisName, eventName, callback, subscriber);
    }

    /// <summary>
    /// This private method is reachable only through the interface.
    /// </summary>
    void IInputManager.UnsubscribeFromEvent(string axisName, string eventName, UnityEngine.Object subscriber)
    {
        UnsubscribeFromEvent(axisName, eventName, subscriber);
    }
}
