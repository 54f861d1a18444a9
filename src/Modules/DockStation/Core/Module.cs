using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DockStation
{
    /// <summary>
    /// Модуль док-станции. Регистрируется в Awake, инициализируется и запускается док-станцией в её Start.
    /// </summary>
    public class Module : MonoBehaviour
    {
        /// <summary> Интерфейсы модулей, без которых модуль не запускается </summary>
        protected List<Type> lstRequiredInterfacesModules;
        /// <summary> Интерфейсы модулей, без которых модуль обойдётся </summary>
        protected List<Type> lstOptionalInterfacesModules;

        protected bool bInitialized;

        /// <summary> Параметры сборки: вид поля ("string", "float", "bool") -> имя поля -> значение </summary>
        protected Dictionary<string, Dictionary<string, object>> dicUpdates;

        public string Name
        {
            get { return GetType().Name; }
        }

        public bool IsInitialized
        {
            get { return bInitialized; }
        }

        protected virtual void Awake()
        {
            // сначала листы, чтобы наследники могли в них добавлять
            lstRequiredInterfacesModules = new List<Type>();
            lstOptionalInterfacesModules = new List<Type>();

            Dock.RegistrateModule(this);
        }

        protected void RegisterInterfaces(params Type[] interfacesTypes)
        {
            Dock.RegistrateInterfaces(interfacesTypes, this);
        }

        /// <summary>
        /// Вызывается док-станцией, когда все модули зарегистрированы.
        /// </summary>
        public void InitializeModule()
        {
            bInitialized = Initialization();
        }

        protected virtual bool Initialization()
        {
            bool result = true;

            foreach (Type interfaceType in lstRequiredInterfacesModules)
            {
                if (!Dock.CheckModuleWithInterfaceOnBoard(interfaceType))
                {
                    Debug.LogError("Module " + Name + ": required module with interface " + interfaceType.Name + " is not on board!", this);
                    result = false;
                }
            }

            foreach (Type interfaceType in lstOptionalInterfacesModules)
            {
                if (!Dock.CheckModuleWithInterfaceOnBoard(interfaceType))
                    Debug.LogWarning("Module " + Name + ": optional module with interface " + interfaceType.Name + " is not on board.", this);
            }

            return result;
        }

        public virtual void LaunchModule()
        {
        }

        protected T GetModuleWithInterface<T>(string moduleName = "")
        {
            return Dock.GetModuleWithInterface<T>(this, moduleName);
        }

        /// <summary>
        /// Событие кнопки через менеджер меню, а без него действие прямо на кнопку.
        /// </summary>
        protected void TryRegisterButtonEventInMenuManager(IMenuManager menuManager, string eventName, Button button, UnityAction action)
        {
            if (menuManager != null)
            {
                menuManager.RegistrateEvent(eventName, this);
                menuManager.SubscribeOnEvent(eventName, action, this);

                if (button)
                    menuManager.AttachEventToButton(eventName, button);
            }
            else if (button)
            {
                button.onClick.AddListener(action);
            }
        }

        protected void DebugMessage(string message)
        {
            Debug.Log("Module " + Name + ": " + message, this);
        }

        protected void DebugMessage(string format, params object[] args)
        {
            DebugMessage(string.Format(format, args));
        }

        /// <summary>
        /// Наследник кладёт в dicUpdates новые значения своих полей.
        /// </summary>
        protected virtual void DoUpdateParameters()
        {
        }

        /// <summary>
        /// Применение параметров сборки (PreBuildConfig) к полям модуля.
        /// </summary>
        public void UpdateParameters()
        {
            dicUpdates = new Dictionary<string, Dictionary<string, object>>();

            DoUpdateParameters();

            foreach (KeyValuePair<string, Dictionary<string, object>> kind in dicUpdates)
            {
                foreach (KeyValuePair<string, object> parameter in kind.Value)
                {
                    FieldInfo field = null;
                    for (Type type = GetType(); field == null && type != null; type = type.BaseType)
                        field = type.GetField(parameter.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

                    if (field == null)
                        Debug.LogError("Module " + Name + ": there is no " + kind.Key + " field \"" + parameter.Key + "\"!", this);
                    else
                        field.SetValue(this, parameter.Value);
                }
            }
        }
    }
}
