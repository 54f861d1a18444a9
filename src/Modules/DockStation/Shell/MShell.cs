/*
 * A module that registers itself under IMenuManager, owns a CMenu reporting through DebugMessage,
 * and forwards every IMenuManager call to that CMenu. Pressing Escape runs KeyEscBehavior, which
 * quits when HasReasonToExit agrees. The base versions always quit; subclasses override these
 * hooks and ListOfCoreDirectives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using DockStation;

public class MShell: Module, IMenuManager
{
    public CMenu menu; // меню

    // Components
    [SerializeField] protected MonoBehaviour coreComponent;

    #region Properties
    public virtual string[] ListOfCoreDirectives
    {
        get
        {
            // Returns a new empty array on each read, for a shell with no directives of its own.
            return new string[] { };
        }
    }
    #endregion


    protected override void Awake()
    {
        base.Awake();

        RegisterInterfaces(new Type[] { typeof(IMenuManager) });
        // The menu exists only after Awake, so IMenuManager calls must come later.
        menu = new CMenu(DebugMessage);
    }

    protected override bool Initialization()
    {
        return base.Initialization();
    }

    /// <summary>
    /// Exposes the component assigned in the Inspector as coreComponent.
    /// </summary>
    public MonoBehaviour CoreComponent
    {
        get { return coreComponent; }
    }

    public override void LaunchModule()
    {
        
    }


    protected virtual bool HasReasonToExit()
    {
        return true;
    }

    /// <summary>
    /// Выход из приложения
    /// </summary>
    public virtual void ExitApplication()
    {
        Application.Quit();
    }

    protected virtual void KeyEscBehavior()
    {
        // The base HasReasonToExit returns true, so Escape quits immediately unless a subclass
        // overrides one of these methods.
        if (HasReasonToExit())
            ExitApplication();
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            KeyEscBehavior();
    }


    void IMenuManager.RegistrateEvent(string eventName, UnityEngine.Object registrator)
    {
        menu.RegisterEvent(eventName, registrator);
    }

    void IMenuManager.AttachEventToButton(string eventName, Button button)
    {
        menu.AttachEventToButton(eventName, button);
    }

    void IMenuManager.DetachEventFromButton(string eventName, Button button)
    {
        menu.DetachEventFromButton(eventName, button);
    }

    void IMenuManager.SubscribeOnEvent(string eventName, UnityAction action, UnityEngine.Object subscriber)
    {
        menu.SubscribeOnEvent(eventName, action, subscriber);
    }

    void IMenuManager.UnsubscribeFromEvent(string eventName, UnityAction action, UnityEngine.Object subscriber)
    {
        menu.UnsubscribeFromEvent(eventName, action, subscriber);
    }

    UnityAction IMenuManager.GetEventInvoke(string eventName)
    {
        return menu.GetEventInvoke(eventName);
    }
}
