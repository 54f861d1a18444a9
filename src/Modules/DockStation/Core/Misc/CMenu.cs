/*
 * Keeps a dictionary of named UnityEvents, each wrapped in a BDData that also records who created
 * it and text descriptions of its subscribers. Subscribing to an unknown name creates the event
 * first, with the subscriber as its creator. Buttons and callers receive the event's Invoke as a
 * listener or as a reference. Every operation reports through messageOutput. Unsubscribe, button
 * attach and detach, and GetEventInvoke index the dictionary directly, so the name must already be
 * registered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CMenu
{
    private Action<string> messageOutput;

    Dictionary<string, BDData> dicEvents;

    public CMenu()
    {
        dicEvents = new Dictionary<string, BDData>();
        // A no-op output lets every method call messageOutput without a null check.
        messageOutput = (string msg) => { }; // empty function - no messages
    }

    public CMenu(Action<string> messageOutput)
    {
        dicEvents = new Dictionary<string, BDData>();
        this.messageOutput = messageOutput;
    }

    public void RegisterEvent(string eventName, UnityEngine.Object registrator)
    {
        // A repeated name keeps the first registrator and only reports the clash.
        if (!dicEvents.ContainsKey(eventName))
        {
            messageOutput(string.Format("Created event with name \"{0}\".", eventName));
            dicEvents.Add(eventName, new BDData(registrator));
        }
        else
            messageOutput(string.Format("Event with name \"{0}\" alredy exist.", eventName));
    }

    public void SubscribeOnEvent(string eventName, UnityAction action, UnityEngine.Object subscriber)
    {
        // Если событие НЕ существует
        if (!dicEvents.ContainsKey(eventName))
        {
            RegisterEvent(eventName, subscriber);
        }
        dicEvents[eventName].AddListener(action);
        // The description reads "subscriber: Type.Method()". UnsubscribeFromEvent builds the same
        // string, so List.Remove can find it.
        dicEvents[eventName].AddSubscriber(string.Format("{0}: {1}.{2}()", subscriber, action.Method.ReflectedType, action.Method.Name));

        messageOutput(string.Format("Action \"{0}\" attached to event \"{1}\".", action.ToString(), eventName));
    }

    public void UnsubscribeFromEvent(string eventName, UnityAction action, UnityEngine.Object subscriber)
    {
        dicEvents[eventName].RemoveListener(action);
        dicEvents[eventName].RemoveSubscriber(string.Format("{0}: {1}.{2}()", subscriber, action.Method.ReflectedType, action.Method.Name));

        messageOutput(string.Format("Action \"{0}\" detached from event \"{1}\".", action.ToString(), eventName));
    }

    /// <summary>
    /// Привязка события к кнопке
    /// </summary>
    public void AttachEventToButton(string eventName, Button button)
    {
        // The button calls the event's Invoke, so every listener subscribed to this name, now or
        // later, runs on click.
        button.onClick.AddListener(dicEvents[eventName].uevent.Invoke);
        messageOutput(string.Format("Event \"{0}\" attached to button \"{1}\".", eventName, button.name));
    }

    public void DetachEventFromButton(string eventName, Button button)
    {
        button.onClick.RemoveListener(dicEvents[eventName].uevent.Invoke);
        messageOutput(string.Format("Event \"{0}\" detached from button \"{1}\".", eventName, button.name));
    }

    /// <summary>
    /// Возвращает вызов события по его имени (для создания ссылок на события)
    /// </summary>
    /// <param name="eventName">Имя события, которое нужно возвратить</param>
    /// <returns>Ссылка на вызов события</returns>
    public UnityAction GetEventInvoke(string eventName)
    {
        // Lets callers hold a reference that fires the named event without going through this
        // class.
        return dicEvents[eventName].uevent.Invoke;
    }

    public Dictionary<string, BDData> GetEventsDB()
    {
        // Returns the live dictionary, not a copy, so changes made by the caller affect this menu.
        return dicEvents;
    }

    public class BDData
    {
        /// <summary> Инициатор создания; аттачил в общий список событий; создатель контейнера событий в меню </summary> 
        public KeyValuePair<UnityEngine.Object, Type> registrator { get; private set; }

        /// <summary> Событие </summary>
        public UnityEvent uevent { get; private set; }

        /// <summary> Кто подписался на событие </summary>
        public List<string> subscribers { get; private set; }

        public BDData(UnityEngine.Object registrator)
        {
            // Stores the creating object together with its runtime type, read once when the event
            // is made.
            this.registrator = new KeyValuePair<UnityEngine.Object, Type>(registrator, registrator.GetType());
            uevent = new UnityEvent();
            subscribers = new List<string>();
        }

        public void AddSubscriber(string subscriber)
        {
            this.subscribers.Add(subscriber);
        }

        public void RemoveSubscriber(string subscriber)
        {
            // List.Remove drops only the first matching description, so duplicate subscriptions
            // leave the others in place.
            this.subscribers.Remove(subscriber);
        }

        public void AddListener(UnityAction action)
        {
            this.uevent.AddListener(action);
        }

        public void RemoveListener(UnityAction action)
        {
            this.uevent.RemoveListener(action);
        }
    }
}
