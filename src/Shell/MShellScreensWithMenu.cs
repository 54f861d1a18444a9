using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DockStation;

/// <summary>
/// Screen flow runs start, then loading, then game. Each step sends its directive to core only when
/// core is set.
/// </summary>
public class MShellScreensWithMenu : MShell
{
    // Кнопки
    [SerializeField] Button btnStart;  // кнопка Start!
    [SerializeField] Button btnExit;   // кнопка Quit

    // Global screens
    [SerializeField] public GameObject screenStart;   // стартовый экран, на кнопку Старт!
    [SerializeField] public GameObject screenLoading; // экран загрузочки
    [SerializeField] public GameObject screenGame;    // экран игры

    // в Кошелёк Событий
    private const string DIR_STARTSCREEN = "OnStartScreen"; //    в Кошелёк событий: переняли стартовый экран  
    private const string DIR_LOADINGSTART = "LoadingStart"; //     в Кошелёк событий: отправили на сцену загрузки
    private const string DIR_ONLOADING = "OnLoading"; //            в Кошелёк событий: на сцене загрузки
    private const string DIR_LOADINGABORT = "LoadingAbort"; //     в Кошелёк событий: отменили загрузку  
    private const string DIR_LOADINGFINISH = "LoadingFinished"; //  в Кошелёк событий: завершили загрузку
    private const string DIR_GAMELAUNCH = "GameLaunch"; //          в Кошелёк событий: запустили геймплей
    private const string DIR_GAMEABORT = "GameAbort"; //          в Кошелёк событий: идём на основную страницу

    // Подключаемые модули
    private IADManager adManager;
    private IMenuManager menuManager;
    private IScreensManager screensManager;
    private ICore core;

    // Важные Переменные
    public const string EVENTNAME_BTN_START = "onBtnStart_Click";
    public const string EVENTNAME_BTN_EXIT = "onBtnExit_Click";
    public const string EVENTNAME_BTN_BACK = "onBtnBack_Click";

    //// диапазоны загрузки плавной
    static MinMax<float> LOADING_I = new MinMax<float>(.5f, .9f); // задержка перед началом
    /// <summary>
    /// Each loading pause is drawn from 0.5–0.9 s, so the loading screen lasts 1.0–1.8 s in total
    /// unless isFastLoading is set.
    /// </summary>
    static MinMax<float> LOADING_II = new MinMax<float>(.5f, .9f); // задержка преред окончанием

    // DEVELOPER's options
    [Header("Developer's options")]
    [SerializeField, Tooltip("Loading screen takes 0 sec")] public bool isFastLoading = true;
    /// <summary>
    /// Both options default to true. Launch then goes straight into loading, and loading finishes
    /// within the same frame.
    /// </summary>
    [SerializeField, Tooltip("Auto click Start button when launched")] public bool isAutoStartClick = true;

    public override string[] ListOfCoreDirectives
    {
        get
        {
            return new string[]
            {
                DIR_STARTSCREEN,
                DIR_LOADINGSTART,
                DIR_ONLOADING,
                DIR_LOADINGFINISH,
                DIR_LOADINGABORT,
                DIR_GAMELAUNCH,
                DIR_GAMEABORT
            };
        }
    }

    protected override void Awake()
    {
        base.Awake();

        lstOptionalInterfacesModules.Add(typeof(IADManager));
        lstOptionalInterfacesModules.Add(typeof(IMenuManager));
        // Only IScreensManager is required. The ad module may be absent, hence the null checks on
        // adManager.
        lstRequiredInterfacesModules.Add(typeof(IScreensManager));
    }

    protected override bool Initialization()
    {
        bool baseInited = base.Initialization();

        menuManager = GetModuleWithInterface<IMenuManager>();
        screensManager = GetModuleWithInterface<IScreensManager>();
        adManager = GetModuleWithInterface<IADManager>();
        // If coreComponent does not implement ICore, core stays null and no directives are sent.
        core = coreComponent as ICore;

        TryRegisterButtonEventInMenuManager(menuManager, EVENTNAME_BTN_START, btnStart, BtnStart_Click);
        TryRegisterButtonEventInMenuManager(menuManager, EVENTNAME_BTN_EXIT, btnExit, BtnExit_Click);

        // Button registration does not affect the result; only base initialization does.
        return baseInited;
    }

    public override void LaunchModule()
    {
        base.LaunchModule();

        // The start screen is shown first, even when auto-start moves on to loading right away.
        StartScreenShow();
        if (adManager != null)
            adManager.ShowBanner("default", "default");

        if (isAutoStartClick)
            BtnStart_Click();
    }

    public void BtnStart_Click()
    {
        screensManager.SetScreen(screenLoading, true);
        LoadingStart();
    }

    public void BtnRestart_Click()
    {
        GameAbort();
        // GameAbort runs first, so core receives GameAbort before LoadingStart.
        BtnStart_Click();
    }

    public void BtnExit_Click()
    {
        KeyEscBehavior();
    }

    private void StartScreenShow()
    {
        screensManager.SetScreen(screenStart, true);  // стартовый экран
        if (core != null)
            core.SendDirective(DIR_STARTSCREEN); //   в Кошелёк событий: переняли стартовый экран                        
    }

    private void LoadingStart()
    {
        DebugMessage("called LoadingStart()");

        if (core != null)
            core.SendDirective(DIR_LOADINGSTART); //  в Кошелёк событий: отправили на сцену загрузки

        // Started by name so that LoadingAbort can stop it with StopCoroutine("LoadingProcess").
        // Renaming the method breaks both calls.
        StartCoroutine("LoadingProcess");
    }

    private IEnumerator LoadingProcess()
    {
        if (!isFastLoading)
            yield return new WaitForSeconds(RandomEx.Range(LOADING_I));

        OnLoading();

        if (!isFastLoading)
            yield return new WaitForSeconds(RandomEx.Range(LOADING_II));

        LoadingFinish();
    }

    private void OnLoading()
    {
        DebugMessage("called OnLoading()");

        if (core != null)
            core.SendDirective(DIR_ONLOADING); //  в Кошелёк событий: на сцене загрузки

        if (adManager != null)
            adManager.ShowInterstitial("random");
    }

    /// <summary>
    /// Прерывание окна загрузки и возврат на стартовый экран
    /// </summary>
    private void LoadingAbort()
    {
        DebugMessage("called LoadingAbort()");

        StopCoroutine("LoadingProcess"); //прекращаем корутину

        StartScreenShow();

        if (core != null)
            core.SendDirective(DIR_LOADINGABORT);  // в Кошелёк событий: отменили загрузку  
    }

    private void LoadingFinish()
    {
        DebugMessage("called LoadingFinish()");

        // LoadingFinished is sent before the game screen appears, and GameLaunch after it.
        if (core != null)
            core.SendDirective(DIR_LOADINGFINISH);     //  в Кошелёк событий: завершили загрузку                               

        screensManager.SetScreen(screenGame, true);  //   игровой экран 
        if (core != null)
            core.SendDirective(DIR_GAMELAUNCH);        //   в Кошелёк событий: запустили геймплей         
    }

    private void GameAbort()
    {
        DebugMessage("called GameAbort()");

        StartScreenShow();

        if (core != null)
            core.SendDirective(DIR_GAMEABORT); //  в Кошелёк событий: игра выгружена. Идём на главный экран.
    }

    protected override void KeyEscBehavior()
    {
        // The start screen is tested first. Both abort branches show the start screen, so testing
        // it after them could also quit on the same press.
        if (screensManager.GetCurrentScreen() == screenStart)
            ExitApplication();

        if (screensManager.GetCurrentScreen() == screenLoading)
            LoadingAbort();

        if (screensManager.GetCurrentScreen() == screenGame)
        {
            GameAbort();
            // Leaving the game shows an interstitial. Aborting the loading screen does not.
            if (adManager != null)
                adManager.ShowInterstitial("random");
        }
    }
}
