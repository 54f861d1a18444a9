/*
 * Keeps one scene-surviving registry of modules and the interfaces they declare, and drives their
 * two-phase startup. The first Dock to run Awake becomes the static instance and creates the
 * module list and the interface dictionary; any later Dock destroys its GameObject. Modules add
 * themselves through RegistrateModule and RegistrateInterfaces. In Start the Dock calls
 * InitializeModule on every registered module, then LaunchModule on those reporting IsInitialized.
 * Lookups match modules by exact runtime type or by registered interface.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DockStation
{
    /// <summary>
    /// Док-станция. Это первый скрипт, который нужно подключить,
    /// если вы хотите использовать наборы модулей.
    /// </summary>
    public class Dock : MonoBehaviour
    {
        /// <summary>
        /// Every static member reads this field, so a Dock must have finished Awake before any of
        /// them is called.
        /// </summary>
        private static Dock instance;
        private List<Module> lstModules;
        /// <summary>
        /// Maps an interface type to the modules registered for it, in registration order.
        /// </summary>
        private Dictionary<Type, List<Module>> dicModulesInterfaces;

        /// <summary>
        /// Апсплывающий статический метод регистрации модулей.
        /// </summary>
        /// <param name="module"></param>
        public static void RegistrateModule(Module module)
        {
            // Registering the same module again only logs an error, and the list keeps a single
            // entry.
            if (instance.lstModules.Contains(module))
                Debug.LogError("Module " + module.Name + " is alredy registered!");
            else
                instance.lstModules.Add(module);
        }

        /// <summary>
        /// Проверяет, зарегистрировался ли модуль конкретного типа.
        /// Идеально подходит для того, чтобы предупредить разработчика, что ему следует добавить
        /// в сцену определённый модуль.
        /// </summary>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        public static bool CheckModuleOnBoard(Type moduleType)
        {
            foreach (Module item in instance.lstModules)
            {
                // This is an exact type comparison: with an MShellScreensWithMenu registered,
                // asking for typeof(MShell) still returns false.
                if (item.GetType() == moduleType)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Проверяет, зарегистрировался ли модуль с конкретным интерфейсом.
        /// Идеально подходит для того, чтобы предупредить разработчика, что ему следует добавить
        /// в сцену определённый модуль.
        /// </summary>
        /// <param name="interfaceType"></param>
        /// <returns></returns>
        public static bool CheckModuleWithInterfaceOnBoard(Type interfaceType)
        {
            // Returns true once any module has registered the interface, because keys are only
            // ever added here.
            return instance.dicModulesInterfaces.ContainsKey(interfaceType);
        }

        private void Awake()
        {
            // Returning here skips InitializeDock, so the surviving Dock's lists are not replaced.
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            else
            {
                instance = this;
                // ------------------------------------ Модифицировать здесь, когда надо сохранить док-станцию между сценами  
                DontDestroyOnLoad(gameObject);
            }

            // по всем правилам сначала определить листы, а потом инициализировать остальное в методе Awake()
            InitializeDock();
        }

        private void Start()
        {
            // Only modules registered by the time this Start runs are initialized and launched,
            // and all initialization finishes before any launch.
            InitializeModules();
            LaunchModules();
        }

        /// <summary>
        /// Определение данных для списка модулей и для словаря интсрфейсов модулей
        /// </summary>
        private void InitializeDock()
        {
            lstModules = new List<Module>();
            dicModulesInterfaces = new Dictionary<Type, List<Module>>();

            Debug.Log("DockStation: Initialization Completed!" +
                "\nПриятного использования док-станции!", gameObject);

            Debug.LogWarning("DockStation: Важно! Сейчас подразумевается, что модули подключаются в единственном экземпляре. Иначе непредсказуемо!");
        }

        /// <summary>
        /// Создание экземпляров модулей.
        /// </summary>
        private void InitializeModules()
        {
            Debug.Log("DockStation: Start modules initialization." +
                "\n====================================================================== ", gameObject);

            foreach (Module module in lstModules)
            {
                module.InitializeModule();
            }

            Debug.Log("DockStation: Modules initialazed." +
                "\n=============================================================================== ", gameObject);
        }

        /// <summary>
        /// Запуск модулей, отработавших Awake
        /// </summary>
        private void LaunchModules()
        {
            Debug.Log("DockStation: Launch modules." +
                "\n================================================================================ ", gameObject);

            foreach (Module module in lstModules)
            {
                // A module whose initialization left IsInitialized false is skipped but still
                // logged as NOT launched.
                if (module.IsInitialized)
                {
                    module.LaunchModule();
                }
                Debug.Log(" >>> Module " + module.Name + " – " + (module.IsInitialized ? "" : "NOT ") + "Launched!", gameObject);
            }

            Debug.Log("DockStation: Modules launched." +
                "\n=============================================================================== ", gameObject);
        }

        /// <summary>
        /// Возвращает модуль запрашиваемого типа. 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T GetModule<T>()
        {
            T module = default(T);

            foreach (Module item in instance.lstModules)
            {
                // Matches the exact type only and takes the first hit in registration order; with
                // no match, default(T) is returned, which is null for classes.
                if (item.GetType() == typeof(T))
                {
                    // The cast goes through object because T has no constraint relating it to
                    // Module.
                    module = (T)(object)item;
                    break;
                }
            }

            return module;
        }

        public static object GetModule(Type moduleType)
        {
            // Non-generic variant with the same exact-type rule; it returns null when nothing
            // matches.
            object module = null;

            foreach (Module item in instance.lstModules)
            {
                if (item.GetType() == moduleType)
                {
                    module = item;
                    break;
                }
            }

            return module;
        }

        public static void RegistrateInterfaces(Type[] interfacesTypes, Module module)
        {
            Debug.Log(module.GetType().Name + " is registered.", module);

            foreach (Type interfaceType in interfacesTypes)
            {
                // The list for an interface is created on first use, and registering a module
                // twice for one interface adds it twice.
                if (!instance.dicModulesInterfaces.ContainsKey(interfaceType))
                    instance.dicModulesInterfaces.Add(interfaceType, new List<Module>());

                instance.dicModulesInterfaces[interfaceType].Add(module);
            }
        }

        public static T GetModuleWithInterface<T>(Module sender, string moduleName = "")
        {
            T needed = default(T);
            List<Module> supporters = GetListModulesWithInterface<T>();

            if (supporters.Count > 0)
            {
                // Without a name the first supporter is returned. For example, with supporters A,
                // B and C, A comes back and the warning lists "B, C.".
                if (string.IsNullOrEmpty(moduleName))
                {
                    needed = (T)(object)supporters[0];

                    if (supporters.Count > 1)
                    {
                        string s = "По запросу возвращён модуль " + needed.GetType().Name + ", но кроме него интерфейс " + typeof(T).Name + " есть так же у других модулей: ";

                        for (int i = 1; i < supporters.Count; i++)
                        {
                            s += supporters[i].GetType().Name;
                            if (i + 1 < supporters.Count)
                                s += ", ";
                        }

                        s += ".";

                        Debug.LogWarning(s, sender);
                    }
                }
                else
                {
                    // A named lookup compares the class name without its namespace; if none
                    // matches, an error is logged and default(T) is returned.
                    foreach (Module item in supporters)
                    {
                        if (item.GetType().Name == moduleName)
                            return (T)(object)item;
                    }

                    Debug.LogError("Module with interface " + typeof(T).Name + " and name " + moduleName + "not registered.", sender);
                }
            }

            // Also returns default(T), with no message, when no module has registered T at all.
            return needed;
        }

        public static List<Module> GetListModulesWithInterface<T>()
        {
            List<Module> supporters = new List<Module>();

            // Returns the dictionary's own list, so changes to the result change the registry; an
            // unknown interface yields a new empty list.
            if (instance.dicModulesInterfaces.ContainsKey(typeof(T)))
                supporters = instance.dicModulesInterfaces[typeof(T)];

            return supporters;
        }
    }
}
