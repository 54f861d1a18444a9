/*
 * Declares a registry of named menu events: registering them, binding them to UI buttons,
 * subscribing UnityAction handlers per subscriber object, and fetching an event's invoker.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public interface IMenuManager
{
	void RegistrateEvent(string eventName, UnityEngine.Object registrator);

	void AttachEventToButton(string eventName, Button button);

	void DetachEventFromButton(string eventName, Button button);

	void SubscribeOnEvent(string eventName, UnityAction action, UnityEngine.Object subscriber);

	void UnsubscribeFromEvent(string eventName, UnityAction action, UnityEngine.Object subscriber);

	UnityAction GetEventInvoke(string eventName);
}
