/*
 * Declares named-axis input: reading an axis value, and subscribing or unsubscribing callbacks for
 * axis changes or named events, keyed by a subscriber object.
 */
using System;
using UnityEngine;

public interface IInputManager
{
	float GetAxisValue(string axisName);

	void SubscribeOnAxis(string axisName, Action<string, float> callback, UnityEngine.Object subscriber);

	void UnsubscribeFromAxis(string axisName, UnityEngine.Object subscriber);

	void SubscribeOnEvent(string axisName, string eventName, Action callback, UnityEngine.Object subscriber);

	void UnsubscribeFromEvent(string axisName, string eventName, UnityEngine.Object subscriber);
}
