/*
 * Holds an array of screen objects and shows at most one of them at a time. Screens are collected
 * from objects whose tag matches the module and whose name is "Screen" followed by an index, which
 * fixes their slot. SetScreen hides every screen, shows the chosen index and raises
 * onScreen_Change, and the IScreensManager methods route to it.
 */
using UnityEngine;
using DockStation;

public class MScreensSwitcher : Module, IScreensManager
{
    public GameObject[] goScreen;
    /// <summary>
    /// Starts at 0 and is set by SetScreen even when the index is out of range.
    /// </summary>
    private int currentScreenIndex;

    /// <summary>
    /// Get количество экранов
    /// </summary>
    public int getScreensCount
    {
        get { return goScreen.Length; }
    }

    /// <summary>
    /// Get текущий экран
    /// </summary>
    public GameObject currentScreen
    {
        // Returns null when the index is past the end of the array.
        get { return goScreen.Length > currentScreenIndex ? goScreen[currentScreenIndex] : null; }
    }

    public delegate void MScreensSwitcherScreenChangeEventHandler(ScreenSet screen);
    public event MScreensSwitcherScreenChangeEventHandler onScreen_Change;

    public struct ScreenSet
    {
        public GameObject gameObject;
        public int index;

        public ScreenSet(GameObject gameObject, int index)
        {
            this.gameObject = gameObject;
            this.index = index;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        RegisterInterfaces(new System.Type[] { typeof(IScreensManager) });
    }

    /// <summary>
    /// Автоматическое добивание списка подходящими объектами.
    /// </summary>
    public void Reset()
    {
        if (goScreen == null)
        {
            goScreen = new GameObject[0];
        }

        var allObj = GameObject.FindGameObjectsWithTag(GetType().Name);
        foreach (GameObject gm in allObj)
        {
            // A name such as "Screen 2" splits into "Screen" and "2", so the object goes in slot
            // 2, growing the array to 3 if it is shorter. The part after the space must parse as
            // an integer.
            string[] s = gm.name.Split(new char[] { ' ' });
            if (s[0] == "Screen")
            {
                int i = int.Parse(s[1]);
                if (goScreen.Length < i + 1)
                {
                    System.Array.Resize(ref goScreen, i + 1);
                }
                // Reset fills only empty slots, keeping screens that are already assigned.
                if (goScreen[i] == null)
                {
                    goScreen[i] = gm;
                    Debug.Log(string.Format("Module {0}: Screen \"{1}\" attached", Name, gm.name));
                }
            }
        }
    }

    protected override bool Initialization()
    {
        bool returnValue = base.Initialization();

        // Uses Name as the tag and, unlike Reset, overwrites a slot that is already filled.
        var allObj = GameObject.FindGameObjectsWithTag(Name);
        foreach (GameObject gm in allObj)
        {
            string[] s = gm.name.Split(new char[] { ' ' });
            if (s[0] == "Screen")
            {
                int i = int.Parse(s[1]);
                if (goScreen.Length < i + 1)
                {
                    System.Array.Resize(ref goScreen, i + 1);
                }
                goScreen[i] = gm;
            }
        }

        if (goScreen.Length == 0)
        {
            // This is only a warning; the result still comes from base.Initialization.
            Debug.LogWarning(string.Format("Module {0}: There is no screens for switching!", Name));
        }

        return returnValue;
    }

    /// <summary>
    /// Включить экран по объекту 
    /// </summary>
    public void SetScreen(GameObject screen)
    {
        // An object not in the array changes nothing and raises no event.
        for (int i = 0; i < goScreen.Length; i++)
        {
            if (goScreen[i] == screen)
            {
                SetScreen(i);
                return;
            }
        }
    }

    /// <summary>
    /// Включить экран по индексу
    /// </summary>
    public void SetScreen(int number)
    {
        // With three screens, SetScreen(5) hides all three and raises the event with a null object
        // and index 5.
        currentScreenIndex = number;
        foreach (GameObject screen in goScreen)
        {
            if (screen != null)
                screen.SetActive(false);
        }
        if (goScreen.Length > number && goScreen[number] != null)
        {
            goScreen[number].SetActive(true);
        }

        // The event is null while nobody is subscribed.
        if (onScreen_Change != null)
        {
            onScreen_Change(new ScreenSet(currentScreen, number));
        }
    }

    void IScreensManager.SetScreen(GameObject screen, bool value)
    {
        // Passing false returns to screen 0, whichever object was given.
        if (value)
            SetScreen(screen);
        else
            SetScreen(0);
    }

    GameObject IScreensManager.GetCurrentScreen()
    {
        return currentScreen;
    }

    GameObject[] IScreensManager.GetAllScreens()
    {
        return goScreen;
    }
}
