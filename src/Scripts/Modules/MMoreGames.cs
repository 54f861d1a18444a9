/*
 * Module that opens a store link. During Initialization it looks up an IMenuManager and passes it,
 * with btnMoreGames and MoreGames_Show, to TryRegisterButtonEventInMenuManager; MoreGames_Show
 * opens url with Application.OpenURL. DoUpdateParameters puts a url from PreBuildConfig into the
 * "string" entry of dicUpdates.
 */
using UnityEngine;
using UnityEngine.UI;
using DockStation;

public class MMoreGames : Module
{
    [Header("MARKET URL")]
    public string url = string.Empty;

    [SerializeField]
    public Button btnMoreGames;

    IMenuManager menuManager;

    protected override void Awake()
    {
        base.Awake();

        // Lists IMenuManager as an optional dependency before Initialization looks it up.
        lstOptionalInterfacesModules.Add(typeof(IMenuManager));
    }

    protected override bool Initialization()
    {
        bool returnValue;

        returnValue = base.Initialization();

        // Captura la interfaz IMenuManager para poder controlar el panel desde este módulo.
        menuManager = GetModuleWithInterface<IMenuManager>(string.Empty);

        TryRegisterButtonEventInMenuManager(menuManager, "onBtnMoreGames_Click", btnMoreGames, MoreGames_Show);

        return returnValue;
    }

    public void MoreGames_Show()
    {
        Application.OpenURL(url);
    }

    protected override void DoUpdateParameters()
    {
        base.DoUpdateParameters();

        var dicString = new System.Collections.Generic.Dictionary<string, object>();
        dicString.Add("url", PreBuildConfig.GetParameter(PreBuildConfig.KEYS.LINK_ACCOUNT_PAGE, this, string.Empty));
        this.dicUpdates.Add("string", dicString);

        // The log prints this.url as it currently stands, which is not the value just placed in
        // dicString.
        DebugMessage("Parameter \"{0}\" set to \"{1}\"", "URL", this.url);
    }
}
