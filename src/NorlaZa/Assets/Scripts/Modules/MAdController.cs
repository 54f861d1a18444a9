/*
 * Wraps AdMob and Unity Ads behind IADManager: string requests from other modules are mapped to
 * provider enums and routed to interstitial, rewarded or banner calls. Only the first instance
 * survives and persists across scenes, and it fixes the default interstitial and rewarded handlers
 * in Awake. Initialization starts AdMob with the configured unit ids and preloads an interstitial,
 * LaunchModule starts Unity Ads, and DoUpdateParameters reads ids, frequency and banner position
 * from the prebuild config. Each interstitial request rearms a countdown that Update uses to show
 * a Unity interstitial again after showAdTime seconds, and a provider that is not ready falls back
 * to AdMob.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using admob;

public class MAdController : DockStation.Module, IADManager
{
    public enum ADProvider
    {
        AdMob,
        UnityAD
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }

    System.Action show_Interstitial_default;
    System.Action<System.Action> show_rewarded_default;
    /// <summary>
    /// Translates this class's banner positions into AdMob position codes; every AdPosition value
    /// has an entry, so the lookup in ShowBanner finds a code for any position.
    /// </summary>
    Dictionary<AdPosition, int> adPosition_AdMob=new Dictionary<AdPosition, int>()
    {
        { AdPosition.TopLeft, admob.AdPosition.TOP_LEFT},
        { AdPosition.Top, admob.AdPosition.TOP_CENTER},
        { AdPosition.TopRight, admob.AdPosition.TOP_RIGHT},
        { AdPosition.BottomLeft, admob.AdPosition.BOTTOM_LEFT},
        { AdPosition.Bottom, admob.AdPosition.BOTTOM_CENTER},
        { AdPosition.BottomRight, admob.AdPosition.BOTTOM_RIGHT}
    };

    /// <summary>
    /// Handed to callers as the accepted provider names; an entry can only be resolved if
    /// dicStringToProvider holds the same key.
    /// </summary>
    [SerializeField] string[] adProviders = new string[] { "admob", "unity" };
    Dictionary<string, ADProvider> dicStringToProvider = new Dictionary<string, ADProvider>()
    {
        { "admob", ADProvider.AdMob },//the first entry in adProviders
        { "unity", ADProvider.UnityAD },//the 2 entry in adProviders
    };

    [Header("General Settings")]
    [SerializeField] bool isShowUnityAdInTimer = true;
    [SerializeField] float showAdTime = 120f;
    /// <summary>
    /// A negative value means the repeat timer is idle; interstitial requests set it to showAdTime
    /// and Update counts it down.
    /// </summary>
    float curTimeShowAd = -1f;

    [SerializeField] ADProvider default_Banner_provider;
    [SerializeField] ADProvider default_Interstitial_provider;
    [SerializeField] ADProvider default_Reward_provider = ADProvider.UnityAD;

    static MAdController inst;

    [Header("AdMob Settings")]
    [SerializeField] AdPosition defaultBannerPosition = AdPosition.Bottom;
    [SerializeField] string idBaner;
    [SerializeField] string idInterstitial;
    /// <summary>
    /// Set when an AdMob interstitial was requested before one had loaded, so the next load event
    /// shows it.
    /// </summary>
    bool showIntafterLoad;

    [Header("AD Priority")]
    [SerializeField] uint priorityAdMob = 1;
    [SerializeField] uint priorityUnityAD = 1;

    /// <summary>
    /// Pending reward callbacks, each run once and then cleared: the Unity one on a finished video,
    /// the AdMob one when the interstitial closes.
    /// </summary>
    System.Action action_rewarded_UnityAD;
    System.Action action_rewarded_AdMob;

    public bool isTest;

    //--------------------------------------------------------------------
    //
    //--------------------------------------------------------------------
    #region INTERFACES

    string[] IADManager.GetADProviders()
    {
        return adProviders;
    }

    void IADManager.ShowInterstitial(string provider)
    {
        // Besides the provider names, the strings "default" and "random" are accepted; any other
        // string is only logged.
        Debug.Log("Ad request. prov=" + provider, this);
        //dynamic
        if (dicStringToProvider.ContainsKey(provider)) ShowInterstitial(dicStringToProvider[provider]);
        //default
        else if (provider == "default") _Show_Interstitial_Default();
        //random
        else if (provider == "random") ShowInterstitial(true);
    }

    /// <summary>
    /// Routed like ShowInterstitial, but "default" goes to the rewarded default handler, and
    /// onSuccess waits for the chosen provider's finish or close event.
    /// </summary>
    void IADManager.ShowRewardInterstitial(System.Action onSuccess, string provider)
    {
        //dynamic
        if (dicStringToProvider.ContainsKey(provider)) ShowInterstitial(onSuccess, dicStringToProvider[provider]);
        //default
        else if (provider == "default") ShowInterstitial(onSuccess, false);
        //random
        else if (provider == "random") ShowInterstitial(onSuccess, true);
    }

    string[] IADManager.GetBannerPositions()
    {
        return Enum.GetNames(typeof(AdPosition));
    }

    void IADManager.ShowBanner(string position, string provider)
    {
        // position must be "default" or an exact AdPosition name, because Enum.Parse throws on
        // anything else; an unknown provider keeps the default one.
        var _position = defaultBannerPosition;
        var _provider = default_Banner_provider;

        //position
        if (position != "default") _position = (AdPosition)Enum.Parse(typeof(AdPosition), position);
        //provider
        if (provider != "default" && dicStringToProvider.ContainsKey(provider)) _provider = dicStringToProvider[provider];

        ShowBanner(_position, _provider);
    }



    void IADManager.HideBanner(string provider)
    {
        var _provider = default_Banner_provider;

        //provider
        if (provider != "default" && dicStringToProvider.ContainsKey(provider)) _provider = dicStringToProvider[provider];

        HideBanner(_provider);
    }

    void IADManager.ResetIDs()
    {
        ClearIDs();
    }

    #endregion

    //--------------------------------------------------------------------
    #region CUSTOM METHODS

    public void ClearIDs()
    {
        idBaner = idInterstitial = string.Empty;
    }

    //by default
    public void ShowInterstitial(bool random = true)
    {
        if (random) _Show_Interstitial_Random();
        else _Show_Interstitial_Default();
    }

    public void ShowInterstitial(ADProvider provider)
    {
        DebugMessage("ShowInterstitial. provider = {0}", provider);

        switch (provider)
        {
            case ADProvider.AdMob: _Show_Interstitial_AdMob(); break;
            case ADProvider.UnityAD: _Show_Interstitial_UnityAD(); break;
            default: _Show_Interstitial_Default(); break;
        }
    }

    //by default
    public void ShowInterstitial(System.Action onSuccess, bool random = false)
    {
        if (random) _Show_RewardedAd_Random(onSuccess);
        else _Show_RewardedAd_Default(onSuccess);
    }

    public void ShowInterstitial(System.Action onSuccess, ADProvider provider)
    {
        switch (provider)
        {
            case ADProvider.AdMob: _Show_RewardedAd_AdMob(onSuccess); break;
            case ADProvider.UnityAD: _Show_RewardedAd_UnityAD(onSuccess); break;
            default: _Show_RewardedAd_Default(onSuccess); break;
        }
    }

    //banners
    public void ShowBanner(AdPosition position, ADProvider provider)
    {
        switch (provider)
        {
            // Only AdMob draws banners, under the name "defaultBanner", which HideBanner uses to
            // remove it; other providers only log a warning.
            case ADProvider.AdMob: Admob.Instance().showBannerRelative(AdSize.SmartBanner, adPosition_AdMob[position], 0, "defaultBanner"); break;
            default: Debug.LogWarningFormat("There is no banner from {0}", provider); break;
        }
    }
    public void ShowBanner()
    {
        ShowBanner(defaultBannerPosition, default_Banner_provider);
    }
    public void ShowBanner(AdPosition position)
    {
        ShowBanner(position, default_Banner_provider);
    }

    public void ShowBanner(ADProvider provider)
    {
        ShowBanner(defaultBannerPosition, provider);
    }

    public void HideBanner(ADProvider provider)
    {
        switch (provider)
        {
            case ADProvider.AdMob: Admob.Instance().removeBanner("defaultBanner"); break;
            default: Debug.LogWarningFormat("There is no banner from {0}", provider); break;
        }
    }

    /// <summary>
    /// Values outside the enum fall back to AdMob for interstitials and to Unity Ads for rewarded
    /// videos.
    /// </summary>
    void SetupDefaultProviders()
    {
        //interstitial
        switch (default_Interstitial_provider)
        {
            case ADProvider.AdMob: show_Interstitial_default = _Show_Interstitial_AdMob; break;
            case ADProvider.UnityAD: show_Interstitial_default = _Show_Interstitial_UnityAD; break;
            default: show_Interstitial_default = _Show_Interstitial_AdMob; break;
        }

        //reward
        switch (default_Reward_provider)
        {
            case ADProvider.AdMob: show_rewarded_default = _Show_RewardedAd_AdMob; break;
            case ADProvider.UnityAD: show_rewarded_default = _Show_RewardedAd_UnityAD; break;
            default: show_rewarded_default = _Show_RewardedAd_UnityAD; break;
        }
    }

    #endregion

    //--------------------------------------------------------------------
    //
    //--------------------------------------------------------------------
    #region BASE METHODS

    protected override void Awake()
    {
        base.Awake();
        RegisterInterfaces(typeof(IADManager));

        // A duplicate instance destroys its own object, so only the first one keeps the default
        // handlers and outlives scene loads.
        if (inst != null && inst != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            inst = this;

            SetupDefaultProviders();
        }
    }

    protected override bool Initialization()
    {
        bool ret = base.Initialization();

        //init admob
        Admob.Instance().initAdmob(idBaner, idInterstitial);
        Admob.Instance().setTesting(isTest);

        // The event handler is attached before the first load so the onAdLoaded event for that
        // load is received.
        InitInterstitial();

        return ret;
    }

    public override void LaunchModule()
    {
        // After the base launch, Unity Ads is initialized only if it is not already, using the
        // game id already set on Advertisement.
        base.LaunchModule();

        //init Ad
        if (!Advertisement.isInitialized) Advertisement.Initialize(Advertisement.gameId);
        DebugMessage("GameID: {0} — isInitialized: {1}", Advertisement.gameId, Advertisement.isInitialized);
    }

    protected override void DoUpdateParameters()
    {
        base.DoUpdateParameters();

        //strings
        var dicString = new Dictionary<string, object>() 
        { 
            { "idBaner", DockStation.PreBuildConfig.GetParameter(DockStation.PreBuildConfig.KEYS.AD_ID_ADMOB_BANNER, this, string.Empty) },
            { "idInterstitial", DockStation.PreBuildConfig.GetParameter(DockStation.PreBuildConfig.KEYS.AD_ID_ADMOB_INTERSTITIAL, this, string.Empty) }
        };

        //floats
        float showAdTime = float.Parse(DockStation.PreBuildConfig.GetParameter(DockStation.PreBuildConfig.KEYS.AD_INTERSTITIAL_FREQUENCY, this, "0"));
        // showAdTime here is a local parsed with float.Parse, which throws on non-numeric text; a
        // missing value gives 0, which also turns the Unity timer off below.
        var dicFloat = new Dictionary<string, object>() { { "showAdTime", showAdTime } };

        //bools
        var dicBool = new Dictionary<string, object>() { { "isShowUnityAdInTimer", showAdTime > 0 } };

        // The three groups are queued in dicUpdates by value type, each keyed by field name.
        dicUpdates.Add("string", dicString);
        dicUpdates.Add("float", dicFloat);
        dicUpdates.Add("bool", dicBool);

        //position
        string position = DockStation.PreBuildConfig.GetParameter(DockStation.PreBuildConfig.KEYS.AD_BANNER_POSITION, this, string.Empty);
        string[] names = Enum.GetNames(typeof(AdPosition));
        // The banner position is applied only when the config value exactly matches an AdPosition
        // name; empty or unknown values keep the serialized default.
        int index = Array.IndexOf(names, position);
        if (!string.IsNullOrEmpty(position) && index >= 0)
        {
            defaultBannerPosition = (AdPosition)Enum.Parse(typeof(AdPosition), position);
            DebugMessage("Parameter \"{0}\" set to \"{1}\"", "defaultBannerPosition", position);
        }

        DebugMessage("Parameter \"{0}\" set to \"{1}\"", "idBaner", idBaner);
        DebugMessage("Parameter \"{0}\" set to \"{1}\"", "idInterstitial", idInterstitial);
    }

    #endregion

    //--------------------------------------------------------------------
    #region PRIVATE METHODS
    void InitInterstitial()
    {
        Admob.Instance().interstitialEventHandler += onAdMobInterstitialEvent;
        LoadInterstitial_AdMob();
    }

    void LoadInterstitial_AdMob()
    {
        Admob.Instance().loadInterstitial();
    }

    void onAdMobInterstitialEvent(string eventName, string msg)
    {
        DebugMessage("handler onAdmobEvent---" + eventName + "   " + msg);

        // A pending request is served as soon as an interstitial loads, and the flag is cleared on
        // every load event either way.
        if (eventName == AdmobEvent.onAdLoaded)
        {
            if (showIntafterLoad) _Show_Interstitial_AdMob();
            showIntafterLoad = false;
        }

        // The AdMob reward runs once when the ad closes, whether or not it was watched to the end.
        if (eventName == AdmobEvent.onAdClosed && action_rewarded_AdMob != null)
        {
            action_rewarded_AdMob();
            action_rewarded_AdMob = null;
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            // Only a finished video pays out the stored callback; skipped and failed results just
            // log.
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                //reward
                if (action_rewarded_UnityAD != null)
                {
                    action_rewarded_UnityAD();
                    action_rewarded_UnityAD = null;
                }

                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    void Update()
    {
        //show unity ad in timer
        if (isShowUnityAdInTimer && curTimeShowAd > 0)
        {
            // Unscaled time keeps the countdown running while Time.timeScale is 0; showing the
            // Unity interstitial rearms it, so with showAdTime 120 an ad follows every 120 seconds
            // after the first request. A showAdTime of 0 or less leaves the timer idle.
            curTimeShowAd -= Time.unscaledDeltaTime;
            if (curTimeShowAd <= 0) _Show_Interstitial_UnityAD();
        }
    }

    #endregion

    //--------------------------------------------------------------------
    //
    //--------------------------------------------------------------------
    #region COMPLETION

    void _Show_Interstitial_Default()
    {
        curTimeShowAd = showAdTime;

        if (show_Interstitial_default != null) show_Interstitial_default();
    }

    void _Show_Interstitial_AdMob()
    {
        curTimeShowAd = showAdTime;

        // When an ad is ready it is shown and the next one is preloaded at once; otherwise a load
        // starts and onAdMobInterstitialEvent shows the ad when it arrives.
        if (Admob.Instance().isInterstitialReady())
        {
            Admob.Instance().showInterstitial();
            LoadInterstitial_AdMob();
        }
        else
        {
            LoadInterstitial_AdMob();
            showIntafterLoad = true;
        }
    }

    void _Show_Interstitial_UnityAD()
    {
        curTimeShowAd = showAdTime;

        // Falls back to AdMob when Unity Ads has no ad ready.
        if (Advertisement.IsReady()) Advertisement.Show();
        else _Show_Interstitial_AdMob();
    }

    void _Show_Interstitial_Random()
    {
        curTimeShowAd = showAdTime;

        List<System.Action> lstAction = new List<Action>();
        List<int> lstPriority = new List<int>();

        lstAction.Add(_Show_Interstitial_AdMob);
        lstPriority.Add((int)priorityAdMob);

        lstAction.Add(_Show_Interstitial_UnityAD);
        lstPriority.Add((int)priorityUnityAD);


        // Weighted draw: randSumm is uniform over 1..summ and the first provider whose running
        // total reaches it wins. With weights AdMob 3 and Unity 1, summ is 4; draws 1 to 3 pick
        // AdMob and 4 picks Unity. If both weights are 0, Range(1, 1) returns 1, no total reaches
        // it and nothing is shown.
        int summ = 0;
        foreach (var intSumm in lstPriority) summ += intSumm;
        int randSumm = UnityEngine.Random.Range(1, summ + 1);

        int adSumm = 0;
        int index = 0;
        for (; index < lstPriority.Count; index++)
        {
            adSumm += lstPriority[index];

            if (randSumm <= adSumm && lstPriority[index] != 0)
            {
                lstAction[index]();
                break;
            }
        }
    }

    void _Show_RewardedAd_Random(System.Action onSuccess)
    {
        curTimeShowAd = showAdTime;

        List<System.Action<System.Action>> lstAction = new List<Action<System.Action>>();
        List<int> lstPriority = new List<int>();

        lstAction.Add(_Show_RewardedAd_AdMob);
        lstPriority.Add((int)priorityAdMob);

        lstAction.Add(_Show_RewardedAd_UnityAD);
        lstPriority.Add((int)priorityUnityAD);


        // Same weighted draw as the interstitial case, passing onSuccess to the chosen rewarded
        // handler.
        int summ = 0;
        foreach (var intSumm in lstPriority) summ += intSumm;
        int randSumm = UnityEngine.Random.Range(1, summ + 1);

        int adSumm = 0;
        int index = 0;
        for (; index < lstPriority.Count; index++)
        {
            adSumm += lstPriority[index];

            if (randSumm <= adSumm && lstPriority[index] != 0)
            {
                lstAction[index](onSuccess);
                break;
            }
        }
    }
    
    void _Show_RewardedAd_Default(System.Action onSuccess)
    {
        if (show_rewarded_default != null) show_rewarded_default(onSuccess);
    }

    void _Show_RewardedAd_AdMob(System.Action onSuccess)
    {
        // The callback is held until AdMob reports the interstitial closed.
        action_rewarded_AdMob = onSuccess;
        _Show_Interstitial_AdMob();
    }

    void _Show_RewardedAd_UnityAD(System.Action onSuccess)
    {
        // Uses the "rewardedVideo" placement; if it is not ready, the AdMob path, which rewards on
        // close, is used instead.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            action_rewarded_UnityAD = onSuccess;
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else _Show_RewardedAd_AdMob(onSuccess);
    }
    #endregion
}
