using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

interface IMenuManager
{
    void RegistrateEvent(string eventName, Object registrator);
    void SubscribeOnEvent(string eventName, UnityAction action, Object subscriber);
    void UnsubscribeFromEvent(string eventName, UnityAction action, Object subscriber);

    void AttachEventToButton(string eventName, Button button);
    void DetachEventFromButton(string eventName, Button button);

    UnityAction GetEventInvoke(string eventName);
}
