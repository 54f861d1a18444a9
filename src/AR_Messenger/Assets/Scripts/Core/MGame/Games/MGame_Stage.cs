/*
 * Drives one ball-throwing stage from string directives: SendDirective routes each of the seven
 * names below to a handler that toggles the camera feed, the model and swipe input. OnLoading
 * resets the stage by respawning or moving the model, destroying tagged balls, zeroing the
 * counters and subscribing swipe handlers, while LoadingAbort removes the subscriptions and
 * disables the throw system. Initialization wires the ThrowSystem and Gate callbacks to the
 * counters, so each shot and goal lands in s_balls and s_goals, which Update shows and
 * Increase_Balls uses to pace interstitial ads.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class MGame_Stage : MGame
{
    //--------------------------------------------------------------------
    // DIRECTIVES Fields
    //--------------------------------------------------------------------
    const string DIR_STARTSCREEN = "OnStartScreen";
    const string DIR_LOADINGSTART = "LoadingStart";
    const string DIR_ONLOADING = "OnLoading";
    const string DIR_LOADINGABORT = "LoadingAbort";
    const string DIR_LOADINGFINISH = "LoadingFinished";
    const string DIR_GAMELAUNCH = "GameLaunch";
    const string DIR_GAMEABORT = "GameAbort";

    [SerializeField]
    GameObject modelPrefab;
    [SerializeField]
    GameObject model;
    [SerializeField]
    Transform spawnPoint;
    [SerializeField]
    bool doReInstatinateModel;

    //--------------------------------------------------------------------
    // MODULES Fields
    //--------------------------------------------------------------------
    IDeviceCameraView deviceCameraView;

    [SerializeField]
    Text txt_scores;
    int s_balls = 0;
    int s_goals = 0;
    [SerializeField]
    ThrowSystem throwSystem;
    [SerializeField]
    Gate gate;

    IInputManager inputManager;
    IADManager adManager;

    //input
    const string SWIPER_AXIS_X = "horizontal";
    const string SWIPER_AXIS_Y = "vertical";

    /// <summary>
    /// Builds a new array on every read; its entries must match the constants that SendDirective
    /// compares against.
    /// </summary>
    public override string[] listOfCoreDirectives
    {
        get
        {
            return new string[]
            {
            DIR_STARTSCREEN
            ,DIR_LOADINGSTART
            ,DIR_ONLOADING
            ,DIR_LOADINGFINISH
            ,DIR_LOADINGABORT
            ,DIR_GAMELAUNCH
            ,DIR_GAMEABORT
            };
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // The camera view is registered as optional, so GetModuleWithInterface may return null for
        // it, and every use below checks for null first.
        lstOptionalInterfacesModules.Add(typeof(IDeviceCameraView));
    }

    protected override bool Initialization()
    {
        inputManager = this.GetModuleWithInterface<IInputManager>(string.Empty);

        deviceCameraView = this.GetModuleWithInterface<IDeviceCameraView>(string.Empty);
        adManager = this.GetModuleWithInterface<IADManager>(string.Empty);

        // Both serialized references are dereferenced directly and must be assigned; after this,
        // each shot calls Increase_Balls and each goal calls Increase_Goals.
        throwSystem.onShot = Increase_Balls;
        gate.onGate = Increase_Goals;

        return base.Initialization();
    }

    public override void LaunchModule()
    {
        base.LaunchModule();

        //Show cam device for Recording
        if (deviceCameraView != null) deviceCameraView.Show(true);
    }

    //--------------------------------------------------------------------
    //
    //--------------------------------------------------------------------
    #region METHODS

    protected override void SendDirective(string directive)
    {
        // The base class handles the directive first, then at most one local handler runs; unknown
        // names match nothing here.
        base.SendDirective(directive);

        if (directive == DIR_STARTSCREEN) OnStartScreen();
        else if (directive == DIR_LOADINGSTART) LoadingStart();
        else if (directive == DIR_ONLOADING) OnLoading();
        else if (directive == DIR_LOADINGABORT) LoadingAbort();
        else if (directive == DIR_LOADINGFINISH) LoadingFinish();
        else if (directive == DIR_GAMELAUNCH) GameLaunch();
        else if (directive == DIR_GAMEABORT) GameAbort();
    }

    void OnStartScreen()
    {
        DebugMessage("ON START SCREEN");

        model.SetActive(false);
    }

    void LoadingStart()
    {
        DebugMessage("LOADING STARTED");

        if (deviceCameraView != null) deviceCameraView.Show(true);
    }

    void OnLoading()
    {
        DebugMessage("LOADING IN PROCESS");

        // With re-instantiation on, the old model is destroyed and a fresh copy of modelPrefab is
        // spawned at spawnPoint with the prefab's own rotation; otherwise the existing model is
        // only moved back.
        if (doReInstatinateModel)
        {
            if (model) Destroy(model);
            model = Instantiate(modelPrefab, spawnPoint.position, modelPrefab.transform.rotation);
        }

        if (model) model.transform.position = spawnPoint.position;

        //clear test balls
        var gos = GameObject.FindGameObjectsWithTag("ball");
        foreach (var go in gos)
        {
            Destroy(go);
        }

        gos = GameObject.FindGameObjectsWithTag("ball DROPED");
        foreach (var go in gos)
        {
            Destroy(go);
        }

        // The counters restart at zero, so the every-50th-shot ad pacing also restarts with the
        // round.
        s_balls = 0;
        s_goals = 0;

        //activate throw system
        inputManager.SubscribeOnAxis(SWIPER_AXIS_X, SwiperMoved, this);//throw ball
        // Any movement on either axis turns throwing off through SwiperMoved, and the end of a
        // horizontal swipe turns it back on through OnSwiperEnd.
        inputManager.SubscribeOnAxis(SWIPER_AXIS_Y, SwiperMoved, this);//reserve
        inputManager.SubscribeOnEvent(SWIPER_AXIS_X, "onEnd", OnSwiperEnd, this);
    }

    void LoadingAbort()
    {
        DebugMessage("LOADING ABORTED");

        if (deviceCameraView != null) deviceCameraView.Show(false);
        throwSystem.isEnabled = false;

        //de activate throw system
        inputManager.UnsubscribeFromAxis(SWIPER_AXIS_X, this);//throw ball
        inputManager.UnsubscribeFromAxis(SWIPER_AXIS_Y, this);//reserve
        inputManager.UnsubscribeFromEvent(SWIPER_AXIS_X, "onBegin", this);
        inputManager.UnsubscribeFromEvent(SWIPER_AXIS_X, "onEnd", this);
    }

    void LoadingFinish()
    {
        DebugMessage("LOADING FINISHED");

        model.SetActive(true);
    }

    void GameLaunch()
    {
        DebugMessage("GAME LAUNCHED");
    }

    void GameAbort()
    {
        DebugMessage("GAME ABORTED");

        if (deviceCameraView != null) deviceCameraView.Show(false);
    }

    #endregion

    //--------------------------------------------------------------------
    // Gameplay
    //--------------------------------------------------------------------
    #region Gameplay

    void OnSwiperEnd()
    {
        throwSystem.isEnabled = true;
    }

    void SwiperMoved(string axisName, float value)
    {
        // Zero readings are ignored so an idle axis does not switch throwing off.
        if (value != 0) throwSystem.isEnabled = false;
    }

    void Update()
    {
        if (txt_scores) txt_scores.text = string.Format("{0}", s_goals);
    }

    //--------------------------------------------------------------------
    public void Increase_Balls()
    {
        s_balls++;

        // Requests an interstitial from a weighted random provider on every 50th shot, e.g. the
        // 50th and 100th ball; nothing happens when no ad module was found.
        if (adManager != null && s_balls%50==0) adManager.ShowInterstitial("random");
    }

    public void Increase_Goals()
    {
        // The integer Random.Range excludes its upper bound, so the multiplier is 2 to 5 and a
        // goal adds 10, 15, 20 or 25 points.
        s_goals += 5 * UnityEngine.Random.Range(2, 6);
    }

    #endregion
}
